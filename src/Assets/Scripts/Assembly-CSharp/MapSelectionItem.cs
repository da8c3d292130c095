/*
 * Displays one BotClass as a list entry. Each bind call sets the name label and shows or hides a
 * locked tag from availability checks. Button handlers and state overrides fetch
 * BotClassSelectPanel from ServiceLocator2 on every call and pass it the bound class. Select and
 * apply-to-team handlers remove the class from the team, and info handlers set it as the slot
 * class. Text getters return either the name or a translation filled with the class's display
 * stats.
 */
using UnityEngine;

public class MapSelectionItem : ListItemBase<BotClass>
{
	[SerializeField]
	private TextLabel nameLabel;

	/// <summary>
	/// Shown or hidden by each bind variant, each with its own lock condition and animation mode.
	/// </summary>
	[SerializeField]
	private RectTransform lockedTag;

	/// <summary>
	/// Makes the same panel call as the Select handlers.
	/// </summary>
	public void OnApplyToTeamButtonClick()
	{
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.RemoveBotClassFromTeam(GetItem());
	}

	public override string GetTitle()
	{
		return GetItem().Name;
	}

	/// <summary>
	/// Calls base.RefreshState rather than this class's override, so SelectBotClass is not sent
	/// here; only AssignBotClassToSlotC reaches the panel.
	/// </summary>
	protected override void ApplyPendingState()
	{
		base.RefreshState();
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.AssignBotClassToSlotC(GetItem());
	}

	/// <summary>
	/// Like the other translated getters, this passes a key pair plus the class's display stats as
	/// the format argument.
	/// </summary>
	public override string GetTooltip()
	{
		return LanguageManager.Instance.Translate("?", "MatchTooltipDescription_Map", GetItem().GetDisplayStats());
	}

	/// <summary>
	/// The Info handlers are identical and all call SetBotClassSlot.
	/// </summary>
	public void OnInfoClicked()
	{
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.SetBotClassSlot(GetItem());
	}

	public MapSelectionItem()
		: base()
	{
	}

	public override void BindCampaignItem(BotClass item, int index)
	{
		base.BindItem(item, index);
		nameLabel.SetText(GetItem().Name, false);
		// isLocked is true when the class cannot be unlocked in the current mode, or is available
		// in Sandbox. The tag shows only when isLocked is false, and it animates in. Example: a
		// class that is unlockable now and not available in Sandbox gives false || false = false,
		// so the tag is visible.
		bool isLocked = !item.IsUnlockable(MatchController2.Instance.GameMode) || item.IsAvailable(MatchController2.GameMode2.Sandbox);
		UiVisibility.SetVisible(lockedTag, !isLocked, true, VisibilityMode.Animated);
		advancedToggle.Refresh();
	}

	/// <summary>
	/// The Select handlers are identical and all call RemoveBotClassFromTeam.
	/// </summary>
	public void OnSelectClicked()
	{
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.RemoveBotClassFromTeam(GetItem());
	}

	public void OnSelectPressed()
	{
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.RemoveBotClassFromTeam(GetItem());
	}

	public void OnSelectTapped()
	{
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.RemoveBotClassFromTeam(GetItem());
	}

	public override string GetSubtitle()
	{
		return GetItem().Name;
	}

	public override string GetHeader()
	{
		return GetItem().Name;
	}

	public override void BindMultiplayerItem(BotClass item, int index)
	{
		// Compared against isLocked, so the tag shows whenever isLocked is false.
		bool expected = true;
		base.BindItem(item, index);
		nameLabel.SetText(GetItem().Name, true);
		// True only when the class is available both in the current mode and in Campaign. If
		// either check fails, isLocked != expected holds and the tag appears instantly.
		bool isLocked = item.IsAvailable(MatchController2.Instance.GameMode) && item.IsAvailable(MatchController2.GameMode2.Campaign);
		UiVisibility.SetVisible(lockedTag, isLocked != expected, false, VisibilityMode.Instant);
		advancedToggle.Refresh();
	}

	public void OnInfoPressed()
	{
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.SetBotClassSlot(GetItem());
	}

	public override string GetMissingTitleMessage()
	{
		return LanguageManager.Instance.Translate("{0} > {1}.SetMissionIntroTitle not defined!", "BTCMC", GetItem().GetDisplayStats());
	}

	public override string GetWatchCountText()
	{
		return LanguageManager.Instance.Translate("AsynchronousMultiplayerMessageWatchCount2", "ChangeAccountDisclaimer", GetItem().GetDisplayStats());
	}

	public void OnInfoTapped()
	{
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.SetBotClassSlot(GetItem());
	}

	public override string GetClassStatsLabel()
	{
		return LanguageManager.Instance.Translate("TeamSetup", "BotClassStats", GetItem().GetDisplayStats());
	}

	public override string GetFormattedName()
	{
		return LanguageManager.Instance.Translate("CN", "</color>", GetItem().GetDisplayStats());
	}

	/// <summary>
	/// Uses the same availability condition as BindMultiplayerItem but animates the tag instead of
	/// showing it instantly.
	/// </summary>
	public override void BindItem(BotClass item, int index)
	{
		base.BindItem(item, index);
		nameLabel.SetText(GetItem().Name, true);
		bool isLocked = item.IsAvailable(MatchController2.Instance.GameMode) && item.IsAvailable(MatchController2.GameMode2.Campaign);
		UiVisibility.SetVisible(lockedTag, !isLocked, false, VisibilityMode.Animated);
		advancedToggle.Refresh();
	}

	public override string GetFooter()
	{
		return GetItem().Name;
	}

	public void OnSelectConfirmed()
	{
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.RemoveBotClassFromTeam(GetItem());
	}

	/// <summary>
	/// Calls base.RefreshState, then selects the class and adds it to the team in a single panel
	/// call.
	/// </summary>
	protected override void ApplyDefaultState()
	{
		base.RefreshState();
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.SelectBotClassAndAddToTeam(GetItem());
	}

	public override string GetCaption()
	{
		return GetItem().Name;
	}

	/// <summary>
	/// Calls base.RefreshState, so the class's own RefreshState override is skipped, then assigns
	/// the class to slot B.
	/// </summary>
	protected override void ApplyLockedState()
	{
		base.RefreshState();
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.AssignBotClassToSlotB(GetItem());
	}

	public override void BindLockedItem(BotClass item, int index)
	{
		base.BindItem(item, index);
		nameLabel.SetText(GetItem().Name, false);
		// isLocked is true when the class is unavailable in the current mode, or unlockable in
		// Campaign. Example: available now and not unlockable in Campaign gives false, so the tag
		// animates in.
		bool isLocked = !item.IsAvailable(MatchController2.Instance.GameMode) || item.IsUnlockable(MatchController2.GameMode2.Campaign);
		UiVisibility.SetVisible(lockedTag, !isLocked, true, VisibilityMode.Animated);
		advancedToggle.Refresh();
	}

	public override string GetDisclaimerText()
	{
		return LanguageManager.Instance.Translate("AsynchronousMultiplayerDisclaimer", "resolutionEngineVersion", GetItem().GetDisplayStats());
	}

	public void OnSelectRequested()
	{
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.RemoveBotClassFromTeam(GetItem());
	}

	public override void BindSandboxItem(BotClass item, int index)
	{
		base.BindItem(item, index);
		nameLabel.SetText(GetItem().Name, true);
		// Uses the same condition as BindCampaignItem but checks Campaign instead of Sandbox, and
		// the tag changes instantly.
		bool isLocked = !item.IsUnlockable(MatchController2.Instance.GameMode) || item.IsAvailable(MatchController2.GameMode2.Campaign);
		UiVisibility.SetVisible(lockedTag, !isLocked, false, VisibilityMode.Instant);
		advancedToggle.Refresh();
	}

	public void OnInfoRequested()
	{
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.SetBotClassSlot(GetItem());
	}

	public override string GetMatchListTitle()
	{
		return LanguageManager.Instance.Translate("ACM", "MultiplayerScreen.RefreshMatchList matchType={0} matchScope={1} matchMode={2} tournamentID={3}", GetItem().GetDisplayStats());
	}

	public override string GetPrefixedName()
	{
		return LanguageManager.Instance.Translate("A530M", "ML_", GetItem().GetDisplayStats());
	}

	/// <summary>
	/// Runs only when RefreshState is dispatched virtually. It selects the class on the panel after
	/// the base refresh.
	/// </summary>
	protected override void RefreshState()
	{
		base.RefreshState();
		BotClassSelectPanel botClassSelectPanel = ServiceLocator2.GetInstance().Get<BotClassSelectPanel>();
		botClassSelectPanel.SelectBotClass(GetItem());
	}
}
