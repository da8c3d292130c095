/*
 * Drives a Unity mode-selection menu. It keeps a top-level mode (tutorial, campaign or sandbox), a
 * match variant and a 1-based chapter, and rebuilds a chapter list and a mission list from that
 * mode's mission source. Selection calls go through SetMode or ApplyMode, which store the mode and
 * variant, reset the chapter, rebuild the chapter list (which then picks a chapter and fills the
 * mission list) and tell the TeamSetupScreen which mission to preselect. Refresh passes update the
 * "new" tags and the per-variant reward badges from the campaign managers' unlock progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameModeMenu : HeaderFooterScene
{
	/// <summary>
	/// Selecting sandbox first matters: rebuilding the sandbox chapter list writes "TSS" = 1, so
	/// the refresh that follows already hides the sandbox new tag.
	/// </summary>
	public void OnSandboxButtonClick()
	{
		SelectSandbox();
		RefreshNewTags();
	}

	public void OnTutorialButtonClick()
	{
		SelectTutorial();
	}

	/// <summary>
	/// The menu refresh runs before the toggle is switched on, so the toggle reflects the mode that
	/// was just stored.
	/// </summary>
	public void SelectTutorialToggle()
	{
		SelectTutorial();
		this.RefreshMenus();
		tutorialToggle.SetOn(true);
	}

	/// <summary>
	/// Goes through ApplyMode with variant None; because the mode is Sandbox, the team setup screen
	/// is sent sandbox mission 1.
	/// </summary>
	public void SelectSandboxDefault()
	{
		FilterSandboxByMode(Match.GameMode.None);
	}

	public void OnDominationCampaignMatchModeButtonClick()
	{
		FilterByMode(Match.GameMode.Domination);
	}

	public void OnEliminationCampaignButtonClick()
	{
		FilterByMode(Match.GameMode.Elimination);
	}

	[SerializeField]
	[Header("Collection")]
	private RectTransform campaignCollectionModeNewTag;

	[SerializeField]
	private RectTransform campaignCollectionModeRewardGroup;

	[SerializeField]
	private TextLabel campaignCollectionModeRewardLabel;

	[SerializeField]
	[Header("Domination")]
	private RectTransform campaignDominationModeNewTag;

	[SerializeField]
	private RectTransform campaignDominationModeRewardGroup;

	[SerializeField]
	private TextLabel campaignDominationModeRewardLabel;

	[SerializeField]
	[Header("Elimination")]
	private RectTransform campaignEliminationModeNewTag;

	[SerializeField]
	private RectTransform campaignEliminationModeRewardGroup;

	[SerializeField]
	private TextLabel campaignEliminationModeRewardLabel;

	[SerializeField]
	[Header("Menu buttons")]
	private ModeToggle tutorialToggle;

	[SerializeField]
	private ModeToggle collectionCampaignToggle;

	[SerializeField]
	private ModeToggle dominationCampaignToggle;

	[SerializeField]
	private ModeToggle eliminationCampaignToggle;

	[SerializeField]
	private ModeToggle sandboxToggle;

	[SerializeField]
	[Header("Chapter list")]
	private IntListItem chapterUIList;

	[SerializeField]
	private GameObject campaignChapterUIListElementPfb;

	[SerializeField]
	private GameObject tutorialChapterUIListElementPfb;

	[SerializeField]
	private GameObject sandboxChapterUIListElementPfb;

	[SerializeField]
	[Header("Mission list")]
	private MissionListItem missionUIList;

	[SerializeField]
	private GameObject campaignMissionUIListElementPfb;

	[SerializeField]
	private GameObject tutorialMissionUIListElementPfb;

	[SerializeField]
	private GameObject sandboxMissionUIListElementPfb;

	[SerializeField]
	[Header("New tags")]
	private RectTransform tutorialNewTag;

	[SerializeField]
	private RectTransform sandboxNewTag;

	/// <summary>
	/// Initial selection is tutorial with the Collection variant; these three fields are the state
	/// that every selection and refresh method reads.
	/// </summary>
	private MatchController2.GameMode2 mode = MatchController2.GameMode2.Tutorial;

	private Match.GameMode type = Match.GameMode.Collection;

	/// <summary>
	/// 1-based: chapter N maps to chapter list item N - 1.
	/// </summary>
	private int chapter = 1;

	/// <summary>
	/// Reused buffers: the chapter list cache is reset and refilled on each rebuild, and the
	/// mission cache is handed by ref to the data source.
	/// </summary>
	private List<int> listDataSourceCache;

	private List<Mission> missionDataSourceListCache;

	public MatchController2.GameMode2 Mode
	{
		get
		{
			return mode;
		}
	}

	public Match.GameMode Variant
	{
		get
		{
			return type;
		}
	}

	/// <summary>
	/// Only Collection, Domination and Elimination have a toggle; any other variant is still
	/// selected but no toggle is switched on.
	/// </summary>
	public void SelectCampaignVariant(Match.GameMode t_mode)
	{
		FilterByMode(t_mode);
		this.RefreshMenus();
		switch (t_mode)
		{
		case Match.GameMode.Collection:
			collectionCampaignToggle.SetOn(true);
			break;
		case Match.GameMode.Domination:
			dominationCampaignToggle.SetOn(true);
			break;
		case Match.GameMode.Elimination:
			eliminationCampaignToggle.SetOn(true);
			break;
		}
	}

	private bool FilterByMode(Match.GameMode t_type = Match.GameMode.Collection)
	{
		return SetMode(MatchController2.GameMode2.Campaign, t_type);
	}

	private bool FilterSandboxByMode(Match.GameMode t_type = Match.GameMode.Collection)
	{
		return ApplyMode(MatchController2.GameMode2.Sandbox, t_type);
	}

	/// <summary>
	/// Returns false and does nothing when mode and variant are unchanged, so repeated clicks skip
	/// the rebuild. Otherwise the chapter is reset to 1 before RefreshChapterList, which may then
	/// move it to a saved default. Tutorial and sandbox send mission 1 by mode; campaign sends
	/// mission 1 of the chosen variant.
	/// </summary>
	private bool SetMode(MatchController2.GameMode2 t_mode, Match.GameMode t_type = Match.GameMode.Collection)
	{
		if (mode == t_mode && type == t_type)
		{
			return false;
		}
		mode = t_mode;
		type = t_type;
		chapter = 1;
		RefreshChapterList();
		TeamSetupScreen instance = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		if (t_mode == MatchController2.GameMode2.Tutorial || t_mode == MatchController2.GameMode2.Sandbox)
		{
			instance.SelectMission(t_mode, 1, null);
		}
		else
		{
			instance.SelectVariantMission(t_type, MatchController2.GameMode2.Campaign, 1, null);
		}
		return true;
	}

	/// <summary>
	/// Same state change as SetMode, but it reports true even when nothing changed, and it always
	/// passes Sandbox to the team setup screen; the variant branch uses mission 0 instead of 1.
	/// </summary>
	private bool ApplyMode(MatchController2.GameMode2 t_mode, Match.GameMode t_type = Match.GameMode.Collection)
	{
		if (mode == t_mode && type == t_type)
		{
			return true;
		}
		mode = t_mode;
		type = t_type;
		chapter = 1;
		RefreshChapterList();
		TeamSetupScreen instance = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		if (t_mode == MatchController2.GameMode2.Tutorial || t_mode == MatchController2.GameMode2.Sandbox)
		{
			instance.SelectMission(MatchController2.GameMode2.Sandbox, 1, null);
		}
		else
		{
			instance.SelectVariantMission(t_type, MatchController2.GameMode2.Sandbox, 0, null);
		}
		return true;
	}

	public bool SelectTutorial()
	{
		return SetMode(MatchController2.GameMode2.Tutorial, Match.GameMode.Collection);
	}

	public void SelectTutorialMenu()
	{
		SelectTutorial();
	}

	public bool SelectSandbox()
	{
		return SetMode(MatchController2.GameMode2.Sandbox, Match.GameMode.Collection);
	}

	public bool SelectEliminationSandbox()
	{
		return SetMode(MatchController2.GameMode2.Sandbox, Match.GameMode.Elimination);
	}

	public void RequestEliminationSandbox()
	{
		SelectEliminationSandbox();
	}

	public void SelectSandboxToggle()
	{
		SelectSandbox();
		this.RefreshMenus();
		sandboxToggle.SetOn(true);
	}

	/// <summary>
	/// Same steps as SelectSandboxToggle.
	/// </summary>
	public void SelectSandboxAndShow()
	{
		SelectSandbox();
		this.RefreshMenus();
		sandboxToggle.SetOn(true);
	}

	/// <summary>
	/// Selects sandbox and refreshes like the other sandbox entry points, but leaves the sandbox
	/// toggle off.
	/// </summary>
	public void DeselectSandbox()
	{
		SelectSandbox();
		this.RefreshMenus();
		sandboxToggle.SetOn(false);
	}

	public void OnCollectionCampaignButtonClick()
	{
		FilterByMode(Match.GameMode.Collection);
	}

	public void SelectBattleRoyaleOneBot()
	{
		FilterByMode(Match.GameMode.BattleRoyale_1Bot);
	}

	public void SelectCommunityMaps()
	{
		FilterByMode(Match.GameMode.CommunityMaps);
	}

	/// <summary>
	/// Picks the manager with the largest next-unlockable value. The strict comparison keeps the
	/// earliest manager on ties, and the starting value of -1 lets the first manager with a value
	/// of 0 or more win. Example: values 0, 3, 3 choose the second manager's mode. With no
	/// managers, Collection is selected.
	/// </summary>
	public void SelectBestCampaignVariant()
	{
		Match.GameMode eGameMode = Match.GameMode.Collection;
		int num = -1;
		for (int i = 0; i < MissionStorageHub.Instance.StorageManagers.Length; i++)
		{
			CampaignManager campaignManager = MissionStorageHub.Instance.StorageManagers[i];
			int num2 = campaignManager.GetNextUnlockableMode();
			if (num2 > num)
			{
				num = num2;
				eGameMode = campaignManager.MatchMode;
			}
		}
		SelectCampaignVariant(eGameMode);
	}

	private void RefreshRewards()
	{
		UnlockCampaignMenuReward(Match.GameMode.Collection, campaignCollectionModeRewardGroup, campaignCollectionModeRewardLabel);
		UnlockCampaignMenuReward(Match.GameMode.Domination, campaignDominationModeRewardGroup, campaignDominationModeRewardLabel);
		UnlockCampaignMenuReward(Match.GameMode.Elimination, campaignEliminationModeRewardGroup, campaignEliminationModeRewardLabel);
	}

	/// <summary>
	/// The reward group is shown only when the next unlockable value is above 0; for example, 2
	/// shows the formatted chapter points configured for 2. When the value is 0 the group is hidden
	/// and the label is left unchanged.
	/// </summary>
	private void UnlockCampaignMenuReward(Match.GameMode t_gameMode, RectTransform t_gameObject, TextLabel t_label)
	{
		CampaignManager campaignManager = MissionStorageHub.Instance.FindManagerForModeStrict(t_gameMode);
		int num = campaignManager.GetNextUnlockableMode();
		bool flag = num > 0;
		UiVisibility.SetVisible(t_gameObject, flag, false, VisibilityMode.Animated);
		if (flag)
		{
			int reward = SharedConfigManager.Instance.GetCampaignChapterPoints(num);
			t_label.SetText(NumberFormatter.Format(reward));
		}
	}

	public void SelectCommunityCampaign()
	{
		FilterByMode(Match.GameMode.CommunityMaps);
	}

	/// <summary>
	/// t_force bypasses the same-chapter early return so the list item and mission list can be
	/// re-synced. The list item is taken at t_chapter - 1 because chapters start at 1.
	/// </summary>
	public void SetChapterIndex(int t_chapter, bool t_force = false)
	{
		if (!t_force && t_chapter == chapter)
		{
			return;
		}
		chapter = t_chapter;
		ChapterListItem chapterListItem = chapterUIList.GetItem(t_chapter - 1) as ChapterListItem;
		chapterListItem.SetToggleOn(true);
		RefreshMissionList();
	}

	/// <summary>
	/// Same search as SelectBestCampaignVariant, but with BattleRoyale_4Bots as the fallback when
	/// no manager is chosen.
	/// </summary>
	public void SelectBestBattleRoyaleVariant()
	{
		Match.GameMode eGameMode = Match.GameMode.BattleRoyale_4Bots;
		int num = -1;
		for (int i = 0; i < MissionStorageHub.ReadInstanceFive().ReadStorageManagers().Length; i++)
		{
			CampaignManager campaignManager = MissionStorageHub.ReadInstanceOne().ReadStorageManagers()[i];
			int num2 = campaignManager.GetNextUnlockableMode();
			if (num2 > num)
			{
				num = num2;
				eGameMode = campaignManager.ReadMatchMode();
			}
		}
		SelectCampaignVariant(eGameMode);
	}

	public void SelectSandboxWithTags()
	{
		SelectSandbox();
		RefreshAlternateNewTags();
	}

	/// <summary>
	/// Same sequence as SelectCampaignVariant.
	/// </summary>
	public void SetCampaignVariantToggles(Match.GameMode t_type)
	{
		FilterByMode(t_type);
		this.RefreshMenus();
		switch (t_type)
		{
		case Match.GameMode.Collection:
			collectionCampaignToggle.SetOn(true);
			break;
		case Match.GameMode.Domination:
			dominationCampaignToggle.SetOn(true);
			break;
		case Match.GameMode.Elimination:
			eliminationCampaignToggle.SetOn(true);
			break;
		}
	}

	/// <summary>
	/// The tutorial tag shows until every tutorial is complete. The sandbox tag shows while "TSS"
	/// is below 1, and RefreshChapterList sets it to 1 the first time sandbox is opened. Each
	/// campaign tag shows when its variant's manager reports any unlocked content.
	/// </summary>
	private void RefreshNewTags()
	{
		UiVisibility.SetVisible(tutorialNewTag, !TutorialMissionManager.Instance.AllCompleted(), false, VisibilityMode.Animated);
		UiVisibility.SetVisible(sandboxNewTag, LocalizationKeyProvider.Instance.GetInt("TSS", 0) < 1, false, VisibilityMode.Animated);
		UiVisibility.SetVisible(campaignCollectionModeNewTag, MissionStorageHub.Instance.FindManagerForModeStrict(Match.GameMode.Collection).AnyUnlocked(), false, VisibilityMode.Animated);
		UiVisibility.SetVisible(campaignDominationModeNewTag, MissionStorageHub.Instance.FindManagerForModeStrict(Match.GameMode.Domination).AnyUnlocked(), false, VisibilityMode.Animated);
		UiVisibility.SetVisible(campaignEliminationModeNewTag, MissionStorageHub.Instance.FindManagerForModeStrict(Match.GameMode.Elimination).AnyUnlocked(), false, VisibilityMode.Animated);
	}

	/// <summary>
	/// Updates the same five tags as RefreshNewTags, but reads a different key and different
	/// managers, and uses instant visibility for three of them.
	/// </summary>
	private void RefreshAlternateNewTags()
	{
		UiVisibility.SetVisible(tutorialNewTag, !TutorialMissionManager.LookupManager().AllCompleted(), false, VisibilityMode.Animated);
		UiVisibility.SetVisible(sandboxNewTag, LocalizationKeyProvider.Instance.GetInt("GM_DPV", 0) < 0, false, VisibilityMode.Instant);
		UiVisibility.SetVisible(campaignCollectionModeNewTag, MissionStorageHub.ReadInstanceOne().FindManagerForModeStrict(Match.GameMode.BattleRoyale_1Bot).AnyUnlocked(), true, VisibilityMode.Animated);
		UiVisibility.SetVisible(campaignDominationModeNewTag, MissionStorageHub.ReadInstanceFour().FindManagerByCurrentMode(Match.GameMode.None).AnyUnlocked(), false, VisibilityMode.Instant);
		UiVisibility.SetVisible(campaignEliminationModeNewTag, MissionStorageHub.ReadInstanceFive().FindManagerForMode(Match.GameMode.CommunityMaps).AnyUnlocked(), false, VisibilityMode.Instant);
	}

	/// <summary>
	/// In tutorial or sandbox the stored mode's first mission is selected; in campaign mission 1 is
	/// preselected through PreselectMission instead.
	/// </summary>
	protected override void OnShow()
	{
		base.ResumeTeamSetupAndPushPlayerData();
		TeamSetupScreen instance = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		if (mode == MatchController2.GameMode2.Tutorial || mode == MatchController2.GameMode2.Sandbox)
		{
			instance.SelectMission(mode, 1, null);
		}
		else
		{
			instance.PreselectMission(MatchController2.GameMode2.Campaign, 1, null);
		}
	}

	/// <summary>
	/// The chapter list is rebuilt last, which also resets the chapter to its default and refills
	/// the mission list.
	/// </summary>
	protected override void OnRefresh()
	{
		base.OnRefresh();
		RefreshNewTags();
		RefreshRewards();
		RefreshChapterList();
	}

	/// <summary>
	/// Mirrors OnShow, except that campaign uses SelectMission rather than PreselectMission.
	/// </summary>
	protected override void ExitTeamSetupAndPushPlayerData()
	{
		base.ExitTeamSetupAndPushPlayerData();
		TeamSetupScreen instance = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		if (mode == MatchController2.GameMode2.Tutorial || mode == MatchController2.GameMode2.Sandbox)
		{
			instance.SelectMission(mode, 1, null);
		}
		else
		{
			instance.SelectMission(MatchController2.GameMode2.Campaign, 1, null);
		}
	}

	public MatchController2.GameMode2 GetMode()
	{
		return mode;
	}

	public Match.GameMode GetVariant()
	{
		return type;
	}

	/// <summary>
	/// Chooses the row prefab by mode and fills the list with chapter numbers 1..GetHighestMode();
	/// for example, a highest value of 3 gives [1, 2, 3].
	/// </summary>
	private void RefreshChapterList()
	{
		GameObject prefab = null;
		switch (mode)
		{
		case MatchController2.GameMode2.Tutorial:
			prefab = tutorialChapterUIListElementPfb;
			break;
		case MatchController2.GameMode2.Campaign:
			prefab = campaignChapterUIListElementPfb;
			break;
		case MatchController2.GameMode2.Sandbox:
			// Marks sandbox as visited; RefreshNewTags reads this key to hide the sandbox new tag.
			LocalizationKeyProvider.Instance.SetInt("TSS", 1, true);
			prefab = sandboxChapterUIListElementPfb;
			break;
		}
		IMissionSequence dataProvider = GetDataProvider();
		int num = dataProvider.GetHighestMode();
		ListUtility.ResetList<int>(ref listDataSourceCache, null);
		for (int i = 1; i <= num; i++)
		{
			listDataSourceCache.Add(i);
		}
		chapterUIList.Fill(listDataSourceCache, prefab, true);
		int defaultValue = 1;
		// A positive feature value is used as an element index, and that mission's SlotCount
		// becomes the starting chapter. Otherwise the list opens at chapter 1.
		int num2 = FeatureConfigManager.Instance.GetFeatureValueA(mode, type);
		if (num2 > 0)
		{
			Mission mission = (dataProvider as ChapterDataSource).GetElementByIndex(num2, false) as Mission;
			if (mission != null)
			{
				defaultValue = mission.SlotCount;
			}
		}
		// Forced because SetMode has already set the chapter to 1, and an unforced call with 1
		// would return before the mission list was filled.
		SetChapterIndex(defaultValue, true);
	}

	/// <summary>
	/// Fills the mission list with the current chapter's missions, using the current mode's prefab
	/// and data source.
	/// </summary>
	private void RefreshMissionList()
	{
		GameObject prefab = null;
		switch (mode)
		{
		case MatchController2.GameMode2.Tutorial:
			prefab = tutorialMissionUIListElementPfb;
			break;
		case MatchController2.GameMode2.Campaign:
			prefab = campaignMissionUIListElementPfb;
			break;
		case MatchController2.GameMode2.Sandbox:
			prefab = sandboxMissionUIListElementPfb;
			break;
		}
		IMissionSequence dataProvider = GetDataProvider();
		dataProvider.GetMissionsForMode(chapter, ref missionDataSourceListCache);
		missionUIList.Fill(missionDataSourceListCache, prefab, true);
	}

	/// <summary>
	/// Same behaviour as SetChapterIndex.
	/// </summary>
	public void SetChapter(int t_chapter, bool t_force = false)
	{
		if (!t_force && t_chapter == chapter)
		{
			return;
		}
		chapter = t_chapter;
		ChapterListItem chapterListItem = chapterUIList.GetItem(t_chapter - 1) as ChapterListItem;
		chapterListItem.SetToggleOn(true);
		RefreshMissionList();
	}

	/// <summary>
	/// Returns the mission source for the current mode; in campaign it is the manager for the
	/// current variant. For any other mode value it returns null.
	/// </summary>
	public IMissionSequence GetDataProvider()
	{
		IMissionSequence dataProvider = null;
		switch (mode)
		{
		case MatchController2.GameMode2.Tutorial:
			dataProvider = TutorialMissionManager.Instance;
			break;
		case MatchController2.GameMode2.Campaign:
			dataProvider = MissionStorageHub.Instance.FindManagerForModeStrict(type);
			break;
		case MatchController2.GameMode2.Sandbox:
			dataProvider = SandboxMissionManager.Instance;
			break;
		}
		return dataProvider;
	}

	/// <summary>
	/// Refreshes the GameModeMenu obtained from the service locator, then updates the new tags.
	/// </summary>
	private void RefreshMenus()
	{
		ServiceLocator.Get().Open<GameModeMenu>().Refresh();
		RefreshNewTags();
	}
}
