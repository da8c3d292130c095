/*
 * Puts a UI element's RectTransform back to a neutral layout: unit scale, zero sizeDelta and local
 * position at the parent's origin. Every public Reset method makes the same three assignments and
 * reads nothing from its SkinTexture argument, so any of them can be called wherever a caller
 * needs this reset. The RectTransform comes from GetRectTransform on the ActivatableBehaviour
 * base. Anchors, pivot and rotation are left as they were.
 */
using UnityEngine;

public class ItemLayoutReset : ActivatableBehaviour
{
	/// <summary>
	/// Serializable, so Unity's serializer can save and edit a value of this struct when it is used
	/// as a field type; it only groups RawImage references in one array.
	/// </summary>
	[System.Serializable]
	struct RawImageGroup
	{
		public UnityEngine.UI.RawImage[] Images;
	}

	public void ResetCell(SkinPattern.SkinTexture data)
	{
		// Scale is set to one, not zero, so the element stays visible at its natural size.
		GetRectTransform().localScale = Vector3.one;
		// In Unity a zero sizeDelta makes the rect exactly as large as the area between its
		// anchors: it fills the anchor box when the anchors are stretched, and has no size when
		// they meet at a point.
		GetRectTransform().sizeDelta = Vector2.zero;
		// For example, a cell left at scale 1.2 with position (10, -4, 0) ends at scale (1, 1, 1)
		// and position (0, 0, 0).
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetView(SkinPattern.SkinTexture data)
	{
		// The three assignments are independent of each other, so their order does not change the
		// result.
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetRect(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetOffset(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetSize(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetState(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetStyle(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetFrameAll(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetLayout(SkinPattern.SkinTexture data)
	{
		// Same reset as ResetCell; the anchors are not touched even here, so layouts that depend
		// on them keep working.
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetPlacement(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetPose(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetTransform(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetPosition(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetScale(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetBounds(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetFrame(SkinPattern.SkinTexture data)
	{
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetAnchors(SkinPattern.SkinTexture data)
	{
		// Despite the name, only scale, size offset and position change; anchorMin, anchorMax and
		// pivot keep their values.
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetSlot(SkinPattern.SkinTexture data)
	{
		// Like every method here, this reset is immediate and is not animated.
		GetRectTransform().localScale = Vector3.one;
		GetRectTransform().sizeDelta = Vector2.zero;
		GetRectTransform().localPosition = Vector3.zero;
	}
}
