using UnityEngine;

// The part of UiVisibility that needs ColorPalette.RelativePosition
public static partial class UiVisibility
{
	public static void ApplyRelativePosition(RectTransform target, ColorPalette.RelativePosition position)
	{
		// A null target or position leaves the transform untouched.
		if (target != null && position != null)
		{
			position.ApplyTo(target);
		}
	}
}
