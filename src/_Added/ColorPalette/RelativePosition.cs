using System;
using UnityEngine;

namespace ColorPalette
{

	// Where a UI element sits relative to its parent (anchors, pivot, offset), set up in the inspector
	[Serializable]
	public class RelativePosition
	{
		public Vector2 AnchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 AnchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 Pivot = new Vector2(0.5f, 0.5f);
		public Vector2 Offset;

		public void ApplyTo(RectTransform rectTransform)
		{
			if (rectTransform == null)
			{
				return;
			}
			rectTransform.anchorMin = AnchorMin;
			rectTransform.anchorMax = AnchorMax;
			rectTransform.pivot = Pivot;
			rectTransform.anchoredPosition = Offset;
		}
	}
}
