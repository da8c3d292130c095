using UnityEngine;

public static class AnimatorUtil
{

	// The animator can take parameters: present, active and initialized
	public static bool IsValid(Animator animator)
	{
		return animator != null && animator.isActiveAndEnabled && animator.isInitialized;
	}

	/// <summary>
	/// IsReady and IsUsable are other names for the same IsValid test.
	/// </summary>
	public static bool IsReady(this Animator animator) { return IsValid(animator); }
	public static bool IsUsable(Animator animator) { return IsValid(animator); }
}
