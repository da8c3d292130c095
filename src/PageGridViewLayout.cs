/*
 * Puts a UI element's RectTransform back to a neutral layout: unit scale, zero size offset from
 * its anchors, and the pivot at the parent's local origin. Every public method writes the same
 * three values, so the methods can be called in any order or repeatedly and the element always
 * ends in the same state. No field is kept, so there is nothing to keep in sync between calls.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each Reset method can be hooked to a different list event while sharing one outcome, so a new
/// event needs only another copy of the same three writes.
/// </summary>
public class ItemLayoutResetter : ActivatableBehaviour
{
	public void ResetAfterBind(SkinPattern.PatternInfo patternInfo)
	{
		// A scale of (1,1,1) means child sizes and positions are no longer multiplied by any
		// earlier scale.
		this.GetRectTransform().localScale = Vector3.one;
		// A zero sizeDelta makes the rect exactly as large as the span between its anchors: with
		// stretched anchors it fills that span, and with both anchors at one point it collapses to
		// 0 by 0.
		this.GetRectTransform().sizeDelta = Vector2.zero;
		// The three properties are set independently, so swapping the order of these writes gives
		// the same final layout.
		this.GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetAfterRecycle(SkinPattern.PatternInfo patternInfo)
	{
		this.GetRectTransform().localScale = Vector3.one;
		this.GetRectTransform().sizeDelta = Vector2.zero;
		this.GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetAfterSelect(SkinPattern.PatternInfo patternInfo)
	{
		this.GetRectTransform().localScale = Vector3.one;
		this.GetRectTransform().sizeDelta = Vector2.zero;
		this.GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetAfterDeselect(SkinPattern.PatternInfo patternInfo)
	{
		this.GetRectTransform().localScale = Vector3.one;
		this.GetRectTransform().sizeDelta = Vector2.zero;
		this.GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetAfterHide(SkinPattern.PatternInfo patternInfo)
	{
		this.GetRectTransform().localScale = Vector3.one;
		this.GetRectTransform().sizeDelta = Vector2.zero;
		this.GetRectTransform().localPosition = Vector3.zero;
	}

	public ItemLayoutResetter()
	{
	}

	public void ResetAfterShow(SkinPattern.PatternInfo patternInfo)
	{
		this.GetRectTransform().localScale = Vector3.one;
		this.GetRectTransform().sizeDelta = Vector2.zero;
		this.GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetAfterResize(SkinPattern.PatternInfo patternInfo)
	{
		this.GetRectTransform().localScale = Vector3.one;
		this.GetRectTransform().sizeDelta = Vector2.zero;
		this.GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetAfterScroll(SkinPattern.PatternInfo patternInfo)
	{
		this.GetRectTransform().localScale = Vector3.one;
		this.GetRectTransform().sizeDelta = Vector2.zero;
		this.GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetAfterRefresh(SkinPattern.PatternInfo patternInfo)
	{
		this.GetRectTransform().localScale = Vector3.one;
		this.GetRectTransform().sizeDelta = Vector2.zero;
		this.GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetAfterReorder(SkinPattern.PatternInfo patternInfo)
	{
		this.GetRectTransform().localScale = Vector3.one;
		this.GetRectTransform().sizeDelta = Vector2.zero;
		this.GetRectTransform().localPosition = Vector3.zero;
	}

	public void ResetAfterPool(SkinPattern.PatternInfo patternInfo)
	{
		this.GetRectTransform().localScale = Vector3.one;
		this.GetRectTransform().sizeDelta = Vector2.zero;
		this.GetRectTransform().localPosition = Vector3.zero;
	}
}
