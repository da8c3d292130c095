/*
 * Reports drags on its UI element to the handlers registered through the three On... methods. A
 * drag is let in only if the element is active, the input blocker is off, and the left button or a
 * single touch is used; the dragging flag then ties the later events to it. Each dragged call gets
 * the offset from the drag's start point in the parent's units, and a drag ends once: on release,
 * on disable or when the element stops being usable. The many small virtual checks are the hooks
 * subclasses override to change these rules.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// Turns the pointer drags on its element into drag started / dragged / ended callbacks
public class BasePointerInputModule : ActivatableBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	private Action dragStarted;
	private Action<Vector2> dragged;
	private Action dragEnded;
	private bool dragging;
	private Vector2 dragStart;

	/// <summary>
	/// Handlers accumulate; each added one is called on every later drag.
	/// </summary>
	public void OnDragStarted(Action handler)
	{
		dragStarted += handler;
	}

	public void OnDrag(Action<Vector2> handler)
	{
		dragged += handler;
	}

	public void OnDragEnded(Action handler)
	{
		dragEnded += handler;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// A rejected start leaves dragging false, so OnDrag and EndDrag ignore the rest of that
		// gesture and no callback fires.
		if (IsBlockedByFlagMatch() || !CanStartInteraction() || !IsActiveAndNotLocked()
				|| RejectPrimaryClickWhenHeld(eventData) || !IsTouchCountAllowed())
		{
			return;
		}
		dragging = true;
		// Kept so each dragged call reports the total offset from here, not the step since the
		// last event.
		dragStart = eventData.position;
		if (dragStarted != null)
		{
			dragStarted();
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!dragging)
		{
			return;
		}
		// Only the element's own state is checked again here; by default the input blocker turning
		// on mid-drag does not end the drag.
		if (!CanContinueInteraction() || IsInactiveOrNotLocked())
		{
			EndDrag();
			return;
		}
		Vector2 delta = eventData.position - dragStart;
		Transform parent = transform.parent;
		// Screen pixels are divided by the parent's x scale: a move from (100, 100) to (160, 100)
		// under a parent scaled 2 reports (30, 0); no parent, or a scale of 0 or less, leaves the
		// offset in pixels.
		float scale = parent == null ? 1f : parent.lossyScale.x;
		if (scale > 0f)
		{
			delta /= scale;
		}
		if (dragged != null)
		{
			dragged(delta);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		EndDrag();
	}

	void OnDisable()
	{
		EndDrag();
	}

	void EndDrag()
	{
		// Guard so dragEnded fires once per drag when OnEndDrag and OnDisable both run.
		if (!dragging)
		{
			return;
		}
		dragging = false;
		if (dragEnded != null)
		{
			dragEnded();
		}
	}

	bool IsTouchCountAllowed()
	{
		int touches = Input.touchCount;
		// Zero touches covers the mouse; with the defaults exactly one touch passes, and a second
		// finger rejects the drag.
		return touches == 0 || (touches >= HeldSlotCount() && touches <= ReadyMaxCount());
	}

	// May the element act at all
	protected virtual bool IsEnabled() { return isActiveAndEnabled; }
	protected virtual bool CanActivateNow() { return IsEnabled(); }
	protected virtual bool IsActiveAndNotLocked() { return IsEnabled(); }
	protected virtual bool IsActiveAndNotLockedAlt() { return IsEnabled(); }
	protected virtual bool IsActiveAndOptionOn() { return IsEnabled(); }
	protected virtual bool IsActiveAndOptionOnAlt() { return IsEnabled(); }
	protected virtual bool IsActiveAndOptionOnAltTwo() { return IsEnabled(); }
	protected virtual bool IsInactiveOrNotLocked() { return !IsEnabled(); }
	protected virtual bool IsInactiveOrOptionOn() { return !IsEnabled(); }
	protected virtual bool IsInactiveOrFlagSet() { return !IsEnabled(); }

	// Is it blocked now
	protected virtual bool IsBlockedByFlagMatch() { return !CanActivateNow(); }
	protected virtual bool IsBlockedByFlagMismatch() { return !CanActivateNow(); }
	protected virtual bool IsFlagMatchedForDrop() { return !CanActivateNow(); }
	protected virtual bool IsNotYetRequired() { return !CanActivateNow(); }
	protected virtual bool IsRequiredFlagMatched() { return !CanActivateNow(); }

	// Does the input blocker let the input through
	protected virtual bool IsNotInputGated()
	{
		InputBlocker blocker = InputBlocker.GetInstance();
		return blocker == null || !blocker.IsBlocked();
	}
	protected virtual bool IsInputOpen() { return IsNotInputGated(); }
	protected virtual bool IsInputOpenForDrag() { return IsNotInputGated(); }
	protected virtual bool IsGatedByInputFlag() { return !IsNotInputGated(); }
	protected virtual bool CanStartInteraction() { return CanActivateNow() && IsInputOpenForDrag(); }
	protected virtual bool CanContinueInteraction() { return CanActivateNow(); }

	// Which mouse button: the left one only
	protected virtual bool RejectPrimaryClickWhenLocked(PointerEventData eventData) { return eventData.button != PointerEventData.InputButton.Left; }
	protected virtual bool RejectPrimaryClickWhenPaused(PointerEventData eventData) { return RejectPrimaryClickWhenLocked(eventData); }
	protected virtual bool RejectPrimaryClickOnPauseRelease(PointerEventData eventData) { return RejectPrimaryClickWhenLocked(eventData); }
	protected virtual bool RejectPrimaryClickWhenHeld(PointerEventData eventData) { return RejectPrimaryClickWhenLocked(eventData); }
	protected virtual bool AcceptPrimaryClickWhenReady(PointerEventData eventData) { return !RejectPrimaryClickWhenLocked(eventData); }
	protected virtual bool AcceptPrimaryClickWhenArmed(PointerEventData eventData) { return !RejectPrimaryClickWhenLocked(eventData); }
	protected virtual bool AcceptPrimaryClickWhenHeld(PointerEventData eventData) { return !RejectPrimaryClickWhenLocked(eventData); }

	// How many touches: one finger
	protected virtual int HeldSlotCount() { return 1; }
	protected virtual int PausedSlotCount() { return HeldSlotCount(); }
	protected virtual int ReadySlotCount() { return HeldSlotCount(); }
	protected virtual int ReadyMinCount() { return HeldSlotCount(); }
	protected virtual int ReadyMaxCount() { return 1; }
	protected virtual int ReadyCapacity() { return ReadyMaxCount(); }
}
