using UnityEngine;
using UnityEngine.UI;

// Sizes a rect after the text of a label: its preferred size plus a margin on each side, never smaller than a minimum size
public class LabelSizePropagator : MonoBehaviour
{
	[SerializeField]
	private Text label;

	[SerializeField]
	private RectTransform target;

	[SerializeField]
	private Vector2 margin;

	[SerializeField]
	private Vector2 minSize;

	public void SetMargin(Vector2 margin)
	{
		this.margin = margin;
		Propagate();
	}

	public void SetMinSize(Vector2 minSize)
	{
		this.minSize = minSize;
		Propagate();
	}

	void LateUpdate()
	{
		Propagate();
	}

	void Propagate()
	{
		if (label == null)
		{
			label = GetComponentInChildren<Text>(true);
		}
		if (target == null)
		{
			target = transform as RectTransform;
		}
		if (label == null || target == null)
		{
			return;
		}
		float width = Mathf.Max(minSize.x, label.preferredWidth + 2f * margin.x);
		float height = Mathf.Max(minSize.y, label.preferredHeight + 2f * margin.y);
		target.sizeDelta = new Vector2(width, height);
	}
}
