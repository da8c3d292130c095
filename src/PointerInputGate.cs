/*
 * Adjusts the pointer input module's hooks using SelectionPanel state and the AI editor's
 * visibility. Click hooks return a fixed answer for a left-button press in a given selection
 * state. Otherwise, all of them defer to base.RejectPrimaryClickWhenLocked, whatever hook they
 * override. Count hooks return fixed numbers while selection mode applies and otherwise return
 * base.HeldSlotCount. Activation hooks combine base.CanActivateNow, whether AIEditorPanel.Instance
 * is active, and AIEditorScreen.IsAIListShown from the ServiceLocator.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Opencoding.Console;
using Newtonsoft.Json;

public class PointerInputGate : BasePointerInputModule
{
    /// <summary>
    /// Dereferenced by every selection and read-only check, so it must be assigned before input
    /// arrives or those hooks throw NullReferenceException.
    /// </summary>
    public SelectionPanel InputState;

	/// <summary>
	/// Only a left press while a selection can start is let through (false). Right or middle
	/// presses fall to the base rule.
	/// </summary>
	protected override bool RejectPrimaryClickWhenLocked(PointerEventData eventData)
	{
		if (InputState.CanStartSelection() && eventData.button == PointerEventData.InputButton.Left)
		{
			return false;
		}
		return base.RejectPrimaryClickWhenLocked(eventData);
	}

	/// <summary>
	/// Checks IsSelectionModeActive rather than CanStartSelection, but uses the same base fallback
	/// as the locked case.
	/// </summary>
	protected override bool RejectPrimaryClickWhenPaused(PointerEventData eventData)
	{
		if (InputState.IsSelectionModeActive() && eventData.button == PointerEventData.InputButton.Left)
		{
			return false;
		}
		return base.RejectPrimaryClickWhenLocked(eventData);
	}

	/// <summary>
	/// Returns 2 while selection mode is active, otherwise the base HeldSlotCount.
	/// </summary>
	protected override int PausedSlotCount()
	{
		if (InputState.IsSelectionModeActive())
		{
			return 2;
		}
		return base.HeldSlotCount();
	}

	protected override bool AcceptPrimaryClickWhenReady(PointerEventData eventData)
	{
		if (InputState.IsSelectionModeVisible() && eventData.button == PointerEventData.InputButton.Left)
		{
			return true;
		}
		return base.RejectPrimaryClickWhenLocked(eventData);
	}

	/// <summary>
	/// While selection mode is visible, the ready counts are min 2, slot 3, max 5 and capacity 7.
	/// Outside it, all four return base.HeldSlotCount.
	/// </summary>
	protected override int ReadySlotCount()
	{
		if (InputState.IsSelectionModeVisible())
		{
			return 3;
		}
		return base.HeldSlotCount();
	}

	protected override int ReadyMaxCount()
	{
		if (InputState.IsSelectionModeVisible())
		{
			return 5;
		}
		return base.HeldSlotCount();
	}

	/// <summary>
	/// Comparing with b (true) is equivalent to the flag itself. The result is true when the base
	/// refuses activation, the editor panel is active or the AI list is shown; IsFlagMatchedForDrop
	/// and IsRequiredFlagMatched compute the same.
	/// </summary>
	protected override bool IsBlockedByFlagMatch()
	{
		bool b = true;
		return !base.CanActivateNow() || ((ActivatableBehaviour)AIEditorPanel.Instance).IsActive() || ServiceLocator.GetInstance().Get<AIEditorScreen>().IsAIListShown == b;
	}

	/// <summary>
	/// Unlike IsBlockedByFlagMatch, this blocks when the AI list is hidden. IsNotYetRequired uses
	/// the same expression.
	/// </summary>
	protected override bool IsBlockedByFlagMismatch()
	{
		return !base.CanActivateNow() || ((ActivatableBehaviour)AIEditorPanel.Instance).IsActive() || !ServiceLocator.GetInstance().Get<AIEditorScreen>().IsAIListShown;
	}

	/// <summary>
	/// Exact negation of IsNotInputGated: gated when the base input is closed or the panel is
	/// read-only.
	/// </summary>
	protected override bool IsGatedByInputFlag()
	{
		bool b = true;
		return !base.IsNotInputGated() || InputState.IsReadOnly == b;
	}

	/// <summary>
	/// Negation of IsBlockedByFlagMatch: activation needs base approval, an inactive editor panel
	/// and a hidden AI list. CanStartInteraction and CanContinueInteraction repeat this.
	/// </summary>
	protected override bool CanActivateNow()
	{
		return base.CanActivateNow() && !((ActivatableBehaviour)AIEditorPanel.Instance).IsActive() && !ServiceLocator.GetInstance().Get<AIEditorScreen>().IsAIListShown;
	}

	protected override bool RejectPrimaryClickOnPauseRelease(PointerEventData eventData)
	{
		if (InputState.IsSelectionModeActive() && eventData.button == PointerEventData.InputButton.Left)
		{
			return false;
		}
		return base.RejectPrimaryClickWhenLocked(eventData);
	}

	/// <summary>
	/// Input is open only if the base allows it and InputState is not read-only. IsInputOpen and
	/// IsInputOpenForDrag compute the same.
	/// </summary>
	protected override bool IsNotInputGated()
	{
		return base.IsNotInputGated() && !InputState.IsReadOnly;
	}

	protected override bool IsInputOpen()
	{
		return base.IsNotInputGated() && !InputState.IsReadOnly;
	}

	protected override bool AcceptPrimaryClickWhenArmed(PointerEventData eventData)
	{
		if (InputState.IsSelectionModeShown() && eventData.button == PointerEventData.InputButton.Left)
		{
			return true;
		}
		return base.RejectPrimaryClickWhenLocked(eventData);
	}

	protected override bool CanStartInteraction()
	{
		return base.CanActivateNow() && !((ActivatableBehaviour)AIEditorPanel.Instance).IsActive() && !ServiceLocator.GetInstance().Get<AIEditorScreen>().IsAIListShown;
	}

	protected override bool CanContinueInteraction()
	{
		return base.CanActivateNow() && !((ActivatableBehaviour)AIEditorPanel.Instance).IsActive() && !ServiceLocator.GetInstance().Get<AIEditorScreen>().IsAIListShown;
	}

	protected override bool RejectPrimaryClickWhenHeld(PointerEventData eventData)
	{
		if (InputState.CanStartSelection() && eventData.button == PointerEventData.InputButton.Left)
		{
			return false;
		}
		return base.RejectPrimaryClickWhenLocked(eventData);
	}

	protected override int ReadyCapacity()
	{
		if (InputState.IsSelectionModeVisible())
		{
			return 7;
		}
		return base.HeldSlotCount();
	}

	protected override bool IsInputOpenForDrag()
	{
		return base.IsNotInputGated() && !InputState.IsReadOnly;
	}

	protected override bool IsFlagMatchedForDrop()
	{
		bool b = true;
		return !base.CanActivateNow() || ((ActivatableBehaviour)AIEditorPanel.Instance).IsActive() || ServiceLocator.GetInstance().Get<AIEditorScreen>().IsAIListShown == b;
	}

    protected override int ReadyMinCount()
    {
        if (InputState.IsSelectionModeVisible())
		{
			return 2;
		}
		return base.HeldSlotCount();
    }

    /// <summary>
    /// Returns 2 when a selection can start. The other count hooks call base.HeldSlotCount, so they
    /// never see this override.
    /// </summary>
    protected override int HeldSlotCount()
    {
        if (InputState.CanStartSelection())
		{
			return 2;
		}
		return base.HeldSlotCount();
    }

    /// <summary>
    /// Accepts (true) a left press when a selection can start.
    /// </summary>
    protected override bool AcceptPrimaryClickWhenHeld(PointerEventData eventData)
    {
        if (InputState.CanStartSelection() && eventData.button == PointerEventData.InputButton.Left)
		{
			return true;
		}
		return base.RejectPrimaryClickWhenLocked(eventData);
    }

    protected override bool IsNotYetRequired()
    {
        return !base.CanActivateNow() || ((ActivatableBehaviour)AIEditorPanel.Instance).IsActive() || !ServiceLocator.GetInstance().Get<AIEditorScreen>().IsAIListShown;
    }

    protected override bool IsRequiredFlagMatched()
    {
        bool b = true;
		return !base.CanActivateNow() || ((ActivatableBehaviour)AIEditorPanel.Instance).IsActive() || ServiceLocator.GetInstance().Get<AIEditorScreen>().IsAIListShown == b;
    }
}
