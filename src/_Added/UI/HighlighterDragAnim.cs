using UnityEngine;

// The tutorial's hand that shows a drag: it moves from a start element to an end element, then again
public class HighlighterDragAnim : ActivatableBehaviour
{
	[SerializeField]
	private float duration = 1.5f;

	[SerializeField]
	private float pause = 0.5f;

	private RectTransform start;
	private RectTransform end;
	private float time;

	public void SetStart(RectTransform start)
	{
		this.start = start;
		time = 0f;
	}

	public void SetEnd(RectTransform end)
	{
		this.end = end;
		time = 0f;
	}

	protected override void Update()
	{
		base.Update();
		if (start == null || end == null)
		{
			return;
		}
		time = (time + Time.unscaledDeltaTime) % (duration + pause);
		float t = Mathf.Clamp01(time / duration);
		transform.position = Vector3.Lerp(start.position, end.position, t);
	}
}
