/*
 * Syncs a panel to a world Transform with a world offset, a second offset and extra size through
 * the inherited SyncWith, firing SkipWait only when instant is false; ConcealTransformPanel passes
 * a null Transform.
 */
using UnityEngine;

public class TransformPanelAnimator : TransformPanelBase
{
	private Animator animator;

	protected override void Awake()
	{
		base.Awake();
		animator = syncedRectTfm.GetComponent<Animator>();
	}

	public void ConcealTransformPanel()
	{
		SyncWith((Transform)null);
	}

	public void ShowSkipWaitTransform(Transform target, Vector3 worldOffset, Vector3 offset, Vector2 additionalSize, bool instant = true)
	{
		SyncWith(target, worldOffset, offset, additionalSize);
		if (!instant)
		{
			animator.SetTrigger("SkipWait");
		}
	}
}
