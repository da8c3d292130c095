/*
 * Supplies Mission with overridable hooks that default to doing nothing or to a fixed answer. Most
 * are hooks that write to a TextLabel and leave it untouched by default. Three describe methods
 * fall back to GetIdText, one status flag says false, and three result submitters ignore their
 * input. A subclass fills in only the text and results it needs.
 */
using System;
using System.Collections.Generic;

// Hooks that the subclasses override under their several generated names; the base does nothing more by default
public partial class Mission : StorableObject, IComparable<Mission>
{
	/// <summary>
	/// The Append hooks receive the label to add text to. The base adds nothing, so a caller must
	/// not expect the label to change unless the mission overrides the hook.
	/// </summary>
	public virtual void AppendAccountNotice(TextLabel label) { }
	public virtual void AppendAccountPrompt(TextLabel label) { }
	public virtual void AppendBotConfigDetails(TextLabel label) { }
	public virtual void AppendBotConfigText(TextLabel label) { }
	public virtual void AppendMultiplayerJoinInfo(TextLabel label) { }
	/// <summary>
	/// The describe methods return the id text by default, so a mission without an override is
	/// described by its id. They are protected, so only subclasses can call them.
	/// </summary>
	protected virtual string DescribeGoogleListener() { return GetIdText(); }
	protected virtual string DescribeMissingSlot() { return GetIdText(); }
	protected virtual string DescribePlatform() { return GetIdText(); }
	/// <summary>
	/// A false default means a mission counts as finished unless a subclass overrides this.
	/// </summary>
	public virtual bool IsNotFinished() { return false; }
	/// <summary>
	/// The visit start and end hooks, like the lettered step hooks after them, leave the label
	/// untouched by default. The letters are not contiguous, and only the ones declared here can be
	/// overridden.
	/// </summary>
	public virtual void OnMissionVisitEnd(TextLabel label) { }
	public virtual void OnMissionVisitStart(TextLabel label) { }
	public virtual void OnStepVisitC(TextLabel label) { }
	public virtual void OnStepVisitE(TextLabel label) { }
	public virtual void OnStepVisitF(TextLabel label) { }
	public virtual void OnStepVisitG(TextLabel label) { }
	public virtual void OnStepVisitH(TextLabel label) { }
	public virtual void OnStepVisitK(TextLabel label) { }
	public virtual void OnStepVisitM(TextLabel label) { }
	public virtual void OnStepVisitN(TextLabel label) { }
	public virtual void OnStepVisitP(TextLabel label) { }
	public virtual void OnStepVisitQ(TextLabel label) { }
	public virtual void OnStepVisitR(TextLabel label) { }
	public virtual void OnStepVisitS(TextLabel label) { }
	public virtual void OnStepVisitT(TextLabel label) { }
	/// <summary>
	/// The Report hooks are numbered variants of each report kind. Each is independent, so
	/// overriding one number does not change its siblings, and every one leaves the label as it was
	/// by default.
	/// </summary>
	public virtual void ReportBaseStatus2(TextLabel label) { }
	public virtual void ReportBaseStatus3(TextLabel label) { }
	public virtual void ReportChapterMission1(TextLabel label) { }
	public virtual void ReportChapterMission2(TextLabel label) { }
	public virtual void ReportDefaultMission11(TextLabel label) { }
	public virtual void ReportDefaultMission12(TextLabel label) { }
	public virtual void ReportDefaultMission13(TextLabel label) { }
	public virtual void ReportDefaultMission2(TextLabel label) { }
	public virtual void ReportDefaultMission3(TextLabel label) { }
	public virtual void ReportDefaultMission4(TextLabel label) { }
	public virtual void ReportDefaultMission5(TextLabel label) { }
	public virtual void ReportDefaultMission7(TextLabel label) { }
	public virtual void ReportDefaultMission8(TextLabel label) { }
	public virtual void ReportDefaultMission9(TextLabel label) { }
	public virtual void ReportFormattedLine2(TextLabel label) { }
	public virtual void ReportFormattedLine3(TextLabel label) { }
	public virtual void ReportFormattedLine4(TextLabel label) { }
	public virtual void ReportHeaderLine2(TextLabel label) { }
	public virtual void ReportHeaderLine3(TextLabel label) { }
	public virtual void ReportHeaderLine4(TextLabel label) { }
	public virtual void ReportMissingModeWarning(TextLabel label) { }
	public virtual void ReportMultiplayerMission4(TextLabel label) { }
	public virtual void ReportMultiplayerMission5(TextLabel label) { }
	public virtual void ReportMultiplayerMission7(TextLabel label) { }
	public virtual void ReportMultiplayerMission8(TextLabel label) { }
	public virtual void ReportMultiplayerMission9(TextLabel label) { }
	public virtual void ReportNameHidden1(TextLabel label) { }
	public virtual void ReportNameHidden2(TextLabel label) { }
	public virtual void ReportNameShown2(TextLabel label) { }
	public virtual void ReportPlayerAIWarning(TextLabel label) { }
	public virtual void ReportRegionWarning(TextLabel label) { }
	public virtual void ReportSandboxMission10(TextLabel label) { }
	public virtual void ReportSandboxMission4(TextLabel label) { }
	public virtual void ReportSandboxMission6(TextLabel label) { }
	public virtual void ReportSandboxMission8(TextLabel label) { }
	public virtual void ReportSandboxMission9(TextLabel label) { }
	public virtual void ReportSkinUnlockMigration(TextLabel label) { }
	public virtual void ReportTargetSelectorMission1(TextLabel label) { }
	public virtual void ReportTargetSelectorMission2(TextLabel label) { }
	public virtual void ReportTargetSelectorMission3(TextLabel label) { }
	public virtual void ReportTargetSelectorMission4(TextLabel label) { }
	public virtual void ReportTargetSelectorMission5(TextLabel label) { }
	/// <summary>
	/// The three submitters share one argument list: a win flag, a duration as long, and the own
	/// and opposing score. Each ignores its arguments by default, so a result goes nowhere unless
	/// the mission overrides the matching method.
	/// </summary>
	public virtual void SubmitCampaignResult(bool won, long duration, int score, int opponentScore) { }
	public virtual void SubmitLevelOutcome(bool won, long duration, int score, int opponentScore) { }
	public virtual void SubmitLevelResult(bool won, long duration, int score, int opponentScore) { }
}
