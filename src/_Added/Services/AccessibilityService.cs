using System;
using UnityEngine;

// The game's named colours, each with a colour-blind variant that is used when the colour-blind colours setting is on.
public class AccessibilityService : MonoBehaviour
{

	[Serializable]
	public struct NamedColor
	{
		public string Name;
		public Color Color;
		public Color ColorBlindColor;
	}

	private const string ColorBlindColorsKey = "ColorBlindColors";

	public static AccessibilityService Instance { get; private set; }

	[SerializeField]
	private NamedColor[] colors = new NamedColor[0];

	public AccessibilityService()
	{
		Instance = this;
	}

	public static AccessibilityService GetInstance() { return Instance; }
	public static AccessibilityService GetInstance2() { return Instance; }
	public static AccessibilityService Get() { return Instance; }

	public void SetColorBlindColors(bool enabled) { PlayerPrefs.SetInt(ColorBlindColorsKey, enabled ? 1 : 0); }

	public bool IsColorBlindColorsEnabled() { return PlayerPrefs.GetInt(ColorBlindColorsKey, 0) == 1; }
	public bool IsColorBlindEnabled() { return IsColorBlindColorsEnabled(); }
	public bool IsColorBlindMode() { return IsColorBlindColorsEnabled(); }
	public bool IsColorBlindModeEnabled() { return IsColorBlindColorsEnabled(); }

	// Sets color to the named colour (its colour-blind variant when allowed and the setting is on); false, and color unchanged, when there is no such colour
	public bool TryGetColor(string name, ref Color color, bool allowColorBlind)
	{
		for (int i = 0; i < colors.Length; i++)
		{
			if (colors[i].Name != name) continue;
			color = allowColorBlind && IsColorBlindColorsEnabled() ? colors[i].ColorBlindColor : colors[i].Color;
			return true;
		}
		return false;
	}

	public bool GetColorCategory(string name, ref Color color, bool allowColorBlind) { return TryGetColor(name, ref color, allowColorBlind); }
}
