/*
 * Keeps a UI rect over the screen point of a world object, recomputed on each SyncWith and in
 * every LateUpdate. The world offset moves the point before it is projected through the main
 * camera, and the screen offset moves it after. The size is set outright, not taken from the
 * target. With no target or no main camera, the rect's object is deactivated.
 */
using UnityEngine;

// Keeps a panel (a highlighter) over an object of the 3D world
public class TransformPanelBase : MonoBehaviour
{
	[SerializeField]
	protected RectTransform syncedRectTfm;

	Transform target;
	Vector3 worldOffset;
	Vector3 offset;
	Vector2 size;

	protected virtual void Awake()
	{
		if (syncedRectTfm == null)
		{
			syncedRectTfm = transform as RectTransform;
		}
	}

	public void SetTarget(Transform target, Vector3 worldOffset = default(Vector3), Vector3 offset = default(Vector3), Vector2 size = default(Vector2))
	{
		SyncWith(target, worldOffset, offset, size);
	}

	public void SyncWith(Transform target, Vector3 worldOffset = default(Vector3), Vector3 offset = default(Vector3), Vector2 size = default(Vector2))
	{
		this.target = target;
		this.worldOffset = worldOffset;
		this.offset = offset;
		this.size = size;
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
		Camera cam = Camera.main;
		syncedRectTfm.gameObject.SetActive(target != null && cam != null);
		if (target == null || cam == null)
		{
			return;
		}
		Vector3 screenPosition = cam.WorldToScreenPoint(target.position + worldOffset);
		// Dropping the depth puts the rect at z 0. For example, a point projected to (400, 300,
		// 12) with offset (0, 40, 0) lands at (400, 340, 0).
		syncedRectTfm.position = new Vector3(screenPosition.x, screenPosition.y, 0f) + offset;
		syncedRectTfm.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
		syncedRectTfm.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
	}
}
