using UnityEngine;

// A colour as its "RRGGBB" hex code (also the colour's name in saved skins)
public static class ColorFormatter
{

	public static string ToHex(Color32 color)
	{
		// Alpha is left out. For example, (255, 128, 0) gives "FF8000".
		return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
	}

	public static string GetName(Color32 color) { return ToHex(color); }
	public static string Format(Color32 color) { return ToHex(color); }
}
