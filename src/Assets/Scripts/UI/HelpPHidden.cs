/*
 * Syncs a panel to a RectTransform through the inherited SyncWith; ConcealPanel passes a null
 * target instead.
 */
using UnityEngine;

public class RectPanelAnimator : RectPanelBase
{
    private Animator animator;

	public void ShowSkipWait(RectTransform target, Vector3 offset, Vector2 additionalSize, bool instant = true)
	{
        SyncWith(target, offset, additionalSize);
		if (!instant)
		{
			animator.SetTrigger("SkipWait");
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Must run before any non-instant ShowSkipWait call, which uses this cached Animator.
		animator = syncedRectTfm.GetComponent<Animator>();
	}

	public void ConcealPanel()
	{
		SyncWith((RectTransform)null);
	}
}
