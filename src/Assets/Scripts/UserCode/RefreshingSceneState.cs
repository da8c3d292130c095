/*
 * Extends the AI viewer so that its lifecycle hooks also refresh other parts of the scene. Every
 * RefreshAfter override first clears the selection through one of two base methods, then looks up
 * the AiEditorScreen from the service locator and calls RefreshView. Every ApplyFeedbackOn
 * override, and FinishLoadAI itself, passes instant and onComplete to the base FinishLoadAI and
 * then has MatchController2's instance update its debugger.
 */
using System;
using UnityEngine;

public class RefreshingSceneState: AIViewer
{
	/// <summary>
	/// Load, Init, Open, Show, Resume and Focus use ClearSelectionOnRelease; Hide, Pause and Blur
	/// use ClearSelectionIfEditable.
	/// </summary>
	public override void RefreshAfterShow()
	{
		base.ClearSelectionOnRelease   ();
		// The screen is fetched on each call rather than cached, so it is whatever the locator
		// holds at that moment.
		AiEditorScreen screen = ServiceLocator.GetInstance().Get<AiEditorScreen>   ();
		screen.RefreshView   ();
	}
	/// <summary>
	/// Enable and Disable feedback do not call their own base hooks; they run the base FinishLoadAI
	/// instead and then update the debugger.
	/// </summary>
	protected override void ApplyFeedbackOnEnable(bool instant, System.Action onComplete)
	{
		base.FinishLoadAI   (instant, onComplete);
		MatchController2.Instance   .UpdateDebugger   ();
	}
	protected override void ApplyFeedbackOnDisable(bool instant, System.Action onComplete)
	{
		base.FinishLoadAI   (instant, onComplete);
		MatchController2.Instance   .UpdateDebugger   ();
	}
	public override void RefreshAfterHide()
	{
		// Calls the inherited ClearSelectionIfEditable directly, bypassing this class's override,
		// so RefreshView runs once rather than twice.
		base.ClearSelectionIfEditable   ();
		AiEditorScreen screen = ServiceLocator.GetInstance().Get<AiEditorScreen>   ();
		screen.RefreshView   ();
	}
	public override void RefreshAfterResume()
	{
		base.ClearSelectionOnRelease   ();
		AiEditorScreen screen = ServiceLocator.GetInstance().Get<AiEditorScreen>   ();
		screen.RefreshView   ();
	}
	public override void RefreshAfterFocus()
	{
		base.ClearSelectionOnRelease   ();
		AiEditorScreen screen = ServiceLocator.GetInstance().Get<AiEditorScreen>   ();
		screen.RefreshView   ();
	}
	public override void RefreshAfterPause()
	{
		base.ClearSelectionIfEditable   ();
		AiEditorScreen screen = ServiceLocator.GetInstance().Get<AiEditorScreen>   ();
		screen.RefreshView   ();
	}
	protected override void ApplyFeedbackOnShow(bool instant, System.Action onComplete)
	{
		base.FinishLoadAI   (instant, onComplete);
		MatchController2.Instance   .UpdateDebugger   ();
	}
	protected override void ApplyFeedbackOnHide(bool instant, System.Action onComplete)
	{
		base.FinishLoadAI   (instant, onComplete);
		MatchController2.Instance   .UpdateDebugger   ();
	}
	public override void RefreshAfterLoad()
	{
		base.ClearSelectionOnRelease   ();
		AiEditorScreen screen = ServiceLocator.GetInstance().Get<AiEditorScreen>   ();
		screen.RefreshView   ();
	}
	protected override void ApplyFeedbackOnPress(bool instant, System.Action onComplete)
	{
		base.FinishLoadAI   (instant, onComplete);
		MatchController2.Instance   .UpdateDebugger   ();
	}
	public override void RefreshAfterBlur()
	{
		base.ClearSelectionIfEditable   ();
		AiEditorScreen screen = ServiceLocator.GetInstance().Get<AiEditorScreen>   ();
		screen.RefreshView   ();
	}
	/// <summary>
	/// The base. call binds to the inherited body, so this override does not call itself, and the
	/// debugger is updated after the base load logic returns.
	/// </summary>
	protected override void FinishLoadAI(bool instant, System.Action onComplete)
	{
		base.FinishLoadAI   (instant, onComplete);
		MatchController2.Instance   .UpdateDebugger   ();
	}
	public override void RefreshAfterOpen()
	{
		base.ClearSelectionOnRelease   ();
		AiEditorScreen screen = ServiceLocator.GetInstance().Get<AiEditorScreen>   ();
		screen.RefreshView   ();
	}
	protected override void ApplyFeedbackOnRelease(bool instant, System.Action onComplete)
	{
		base.FinishLoadAI   (instant, onComplete);
		MatchController2.Instance   .UpdateDebugger   ();
	}
	/// <summary>
	/// Direct callers get the base clearing plus a screen refresh; the RefreshAfter hooks never
	/// route through here.
	/// </summary>
	public override void ClearSelectionIfEditable()
	{
		base.ClearSelectionIfEditable   ();
		AiEditorScreen screen = ServiceLocator.GetInstance().Get<AiEditorScreen>   ();
		screen.RefreshView   ();
	}
	public override void RefreshAfterInit()
	{
		base.ClearSelectionOnRelease   ();
		AiEditorScreen screen = ServiceLocator.GetInstance().Get<AiEditorScreen>   ();
		screen.RefreshView   ();
	}
	protected override void ApplyFeedbackOnSelect(bool instant, System.Action onComplete)
	{
		base.FinishLoadAI   (instant, onComplete);
		MatchController2.Instance   .UpdateDebugger   ();
	}
	protected override void ApplyFeedbackOnFocus(bool instant, System.Action onComplete)
	{
		base.FinishLoadAI   (instant, onComplete);
		MatchController2.Instance   .UpdateDebugger   ();
	}
}
