// The part of ActivatableBehaviour that needs ColorPalette.RelativePosition (apart so that the rest builds without it)
public partial class ActivatableBehaviour
{
	// Places the view relative to its parent as the config says
	public void SetRelativePosition(ColorPalette.RelativePosition relativePosition)
	{
		// Uses GetRectTransform, so a plain Transform is swapped for a RectTransform first.
		UiVisibility.ApplyRelativePosition(GetRectTransform(), relativePosition);
	}
}
