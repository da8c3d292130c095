/*
 * Shows and hides RectTransforms. GameObject and Collapse modes switch the active state, and
 * Collapse also rebuilds the parent layout. Immediate and Animated fade a CanvasGroup fully in or
 * out, and Animated also sets the Animator's "Visible" bool. Every public setter ends in
 * SetVisible, and the queries combine active state with the group's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

// Shows and hides UI elements the way the given mode says
public static partial class UiVisibility
{
	const string VisibleParameter = "Visible";

	public static void SetVisible(this RectTransform target, bool visible, bool rebuildLayout = false, VisibilityMode mode = VisibilityMode.Default)
	{
		if (target == null)
		{
			return;
		}
		switch (mode)
		{
			case VisibilityMode.GameObject:
				target.gameObject.SetActive(visible);
				break;
			case VisibilityMode.Collapse:
				target.gameObject.SetActive(visible);
				// Collapse always rebuilds, whatever the caller passed.
				rebuildLayout = true;
				break;
			case VisibilityMode.Animated:
				SetGroupVisible(target, visible);
				Animator animator = target.GetComponent<Animator>();
				if (animator != null)
				{
					animator.SetBool(VisibleParameter, visible);
				}
				break;
			default:
				SetGroupVisible(target, visible);
				break;
		}
		// Only a RectTransform parent gets its layout marked for rebuild.
		RectTransform parent = target.parent as RectTransform;
		if (rebuildLayout && parent != null)
		{
			LayoutRebuilder.MarkLayoutForRebuild(parent);
		}
	}

	static void SetGroupVisible(RectTransform target, bool visible)
	{
		// An object hidden by its active state is reactivated first, so group modes can show it.
		if (visible && !target.gameObject.activeSelf)
		{
			target.gameObject.SetActive(true);
		}
		CanvasGroup group = target.GetComponent<CanvasGroup>();
		if (group == null)
		{
			// Without a group the element already counts as fully visible, so showing needs none;
			// the first hide adds one.
			if (visible)
			{
				return;
			}
			group = target.gameObject.AddComponent<CanvasGroup>();
		}
		group.alpha = visible ? 1f : 0f;
		group.interactable = visible;
		group.blocksRaycasts = visible;
	}

	static bool IsGroupVisible(RectTransform target, VisibilityMode mode)
	{
		// In active-state modes the group's alpha is not consulted.
		if (mode == VisibilityMode.GameObject || mode == VisibilityMode.Collapse)
		{
			return true;
		}
		CanvasGroup group = target.GetComponent<CanvasGroup>();
		// Any alpha above zero counts, so an element in mid-fade is visible.
		return group == null || group.alpha > 0f;
	}

	public static bool IsVisible(RectTransform target, VisibilityMode mode)
	{
		// activeInHierarchy also needs every parent active; IsActiveSelf below checks only the
		// element's own flag.
		return target != null && target.gameObject.activeInHierarchy && IsGroupVisible(target, mode);
	}

	public static bool IsActiveSelf(RectTransform target, VisibilityMode mode)
	{
		return target != null && target.gameObject.activeSelf && IsGroupVisible(target, mode);
	}

	// Skips the transition: an animated element is switched at once
	public static void SetVisibleInstant(RectTransform target, bool visible, VisibilityMode mode)
	{
		if (mode == VisibilityMode.Animated && target != null)
		{
			Animator animator = target.GetComponent<Animator>();
			if (animator != null)
			{
				animator.SetBool(VisibleParameter, visible);
			}
			// Immediate then switches the group without touching the animator again, since it
			// already has its bool.
			mode = VisibilityMode.Immediate;
		}
		SetVisible(target, visible, false, mode);
	}

	public static void Toggle(RectTransform target, bool rebuildLayout, VisibilityMode mode)
	{
		// Based on the element's own active flag, so an element under an inactive parent still
		// flips.
		SetVisible(target, !IsActiveSelf(target, mode), rebuildLayout, mode);
	}

	public static void Show(RectTransform target, bool rebuildLayout, VisibilityMode mode)
	{
		SetVisible(target, true, rebuildLayout, mode);
	}

	public static void Hide(RectTransform target, bool rebuildLayout, VisibilityMode mode)
	{
		SetVisible(target, false, rebuildLayout, mode);
	}

	public static void SetEnabled(RectTransform target, bool visible, VisibilityMode mode)
	{
		SetVisible(target, visible, false, mode);
	}

	public static void SetActive(RectTransform target, bool visible, bool rebuildLayout, VisibilityMode mode)
	{
		SetVisible(target, visible, rebuildLayout, mode);
	}

	public static void SetActive(RectTransform target, bool visible, VisibilityMode mode)
	{
		SetEnabled(target, visible, mode);
	}

	public static void SetVisibility(RectTransform target, bool visible, bool rebuildLayout, VisibilityMode mode)
	{
		SetVisible(target, visible, rebuildLayout, mode);
	}

}
