using UnityEngine;
using UnityEngine.UI;

// Null-safe setters of UI texts, colours and fill amounts.
public static class TextUtil
{

	public static void SetText(Text label, string text)
	{
		if (label != null)
		{
			label.text = text;
		}
	}

	// Sets the label's text, formatted when arguments are given
	public static void SetText(Text label, string format, params object[] args)
	{
		// string.Format runs only when arguments are given, so a text with literal braces passes
		// through unchanged when called without arguments.
		SetText(label, args == null || args.Length == 0 ? format : string.Format(format, args));
	}

	// keepAlpha keeps the graphic's own transparency
	public static void SetColor(Graphic graphic, Color color, bool keepAlpha = false)
	{
		if (graphic == null)
		{
			return;
		}
		if (keepAlpha)
		{
			color.a = graphic.color.a;
		}
		graphic.color = color;
	}


	public static void SetFillAmount(Image image, float amount)
	{
		if (image != null)
		{
			// The fill stays within 0 to 1: 1.5 fills fully and -0.2 empties.
			image.fillAmount = Mathf.Clamp01(amount);
		}
	}

	public static void SetFillRatio(Image image, float ratio) { SetFillAmount(image, ratio); }
}
