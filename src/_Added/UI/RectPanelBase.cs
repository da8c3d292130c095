using UnityEngine;

// Keeps a panel (a highlighter) over a UI element: same place plus an offset, same size plus an extra size; hidden while it has no element to follow.
public class RectPanelBase : MonoBehaviour
{
	[SerializeField]
	protected RectTransform syncedRectTfm;

	RectTransform target;
	Vector3 offset;
	Vector2 additionalSize;

	protected virtual void Awake()
	{
		if (syncedRectTfm == null)
		{
			syncedRectTfm = transform as RectTransform;
		}
	}

	public void SetTarget(RectTransform target, Vector3 offset = default(Vector3), Vector2 additionalSize = default(Vector2))
	{
		SyncWith(target, offset, additionalSize);
	}

	public void SyncWith(RectTransform target, Vector3 offset = default(Vector3), Vector2 additionalSize = default(Vector2))
	{
		this.target = target;
		this.offset = offset;
		this.additionalSize = additionalSize;
		Sync();
	}

	protected virtual void LateUpdate()
	{
		Sync();
	}

	void Sync()
	{
		if (syncedRectTfm == null)
		{
			return;
		}
		syncedRectTfm.gameObject.SetActive(target != null);
		if (target == null)
		{
			return;
		}
		syncedRectTfm.position = target.position + offset;
		Rect rect = target.rect;
		syncedRectTfm.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.width + additionalSize.x);
		syncedRectTfm.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.height + additionalSize.y);
	}
}
