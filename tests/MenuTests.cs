using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The shared game config (server answer, PlayerPrefs "SGCS", default) and the reward maths
public class SharedConfigTests : GameTest
{

	static SharedConfigManager.SharedGameConfig Config(int version, int rewardStart, int rewardInc)
	{
		// the game's config, with another version and other rewards
		var config = Newtonsoft.Json.JsonConvert.DeserializeObject<SharedConfigManager.SharedGameConfig>(Newtonsoft.Json.JsonConvert.SerializeObject(SharedConfigManager.Instance.GetSharedConfig()));
		config.Version = version;
		config.LevelUpUnlockPointsRewardStart = rewardStart;
		config.LevelUpUnlockPointsRewardInc = rewardInc;
		config.LeaguePromotionUnlockPointsRewardStart = 2 * rewardStart;
		config.LeaguePromotionUnlockPointsRewardInc = 2 * rewardInc;
		config.CampaignChaterUnlockPointsRewardStart = 3 * rewardStart;
		config.CampaignChaterUnlockPointsRewardInc = 3 * rewardInc;
		return config;
	}

	[Fact]
	public void ServerConfigReplacesTheStoredOneOnlyWhenNewerAndGivesTheRewards()
	{
		using GameServerStub server = StartServer();
		StartGame();
		SharedConfigManager manager = SharedConfigManager.Instance;
		Assert.Equal(1, manager.GetSharedConfigVersion()); // nothing stored: the default the game ships
		Assert.Equal(10, manager.GetLevelUpUnlockPoints(2));

		manager.UpdateSharedConfigIfNewer(Config(0, 99, 99)); // older than the default: ignored
		Assert.Equal(10, manager.GetLevelUpUnlockPoints(2));
		manager.UpdateSharedConfigIfNewer(Config(4, 20, 10));

		// a restart reads the server's config back from PlayerPrefs "SGCS"
		PlayerLoop.Reset();
		StartGame();
		manager = SharedConfigManager.Instance;
		Assert.Equal(4, manager.GetSharedConfigVersion());
		Assert.Equal(40, manager.GetLevelUpUnlockPoints(4));    // 20 + (3-1)*10
		Assert.Equal(60, manager.GetLeagueRewardPoints(3));     // 40 + (2-1)*20
		Assert.Equal(120, manager.GetCampaignChapterPoints(3)); // 60 + (3-1)*30
		manager.UpdateSharedConfigIfNewer(Config(4, 1, 1));      // same version: kept
		Assert.Equal(40, manager.GetLevelUpUnlockPoints(4));
	}
}

// Through a server answer: a newer shared config replaces the stored one
public class SharedConfigServerTests : ServerTest
{

	[Fact]
	public void AServerAnswerWithANewerConfigReplacesTheStoredOne()
	{
		StartGame();
		Idle(); // the answers to the start's requests first
		int version = SharedConfigManager.Instance.GetSharedConfigVersion();
		Server.State.SharedConfig["Version"] = version + 1;
		Server.State.SharedConfig["LevelUpUnlockPointsRewardStart"] = 77;
		GameServerController.Instance.SendRequest<int>("GetPlayerDataVersion");
		Idle();
		Assert.Equal(version + 1, SharedConfigManager.Instance.GetSharedConfigVersion());
		Assert.Equal(77, SharedConfigManager.Instance.GetLevelUpUnlockPoints(2));
		Assert.Contains("\"LevelUpUnlockPointsRewardStart\":77", PlayerPrefs.GetString(SharedConfigManager.SharedConfigStorageKey));
	}
}

// Save migrations turn old saved stats and AIs into the current form
public class SaveMigrationTests : GameTest
{

	static void Migrate(GameLoader loader, string method)
	{
		typeof(GameLoader).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(loader, null);
	}

	[Fact]
	public void TheBootTurnsAnOldSaveIntoTheCurrentForm()
	{
		// an old save: Alpha stat names, a campaign result under the mission's ID, an AI with broken links
		Create<UrlBuilder>();
		LocalizationKeyProvider stats = Create<LocalizationKeyProvider>();
		stats.Load();
		stats.SetString("GameLaunchCount", "7");
		stats.SetString("Options_ToggleClick", "2");
		stats.SetString("MV_0_2_#818955", "3");
		stats.SetString("SRK", "4");
		var ai = new AiBehaviorTree("Old AI");
		AINode root = ai.NodeList[0];
		var action = new AINode(AINode.NodeType.Paused, new ColorPalette.Vector2I(0, -2)) { Action2 = AINode.ActionKind.GJNJOJBINJA };
		ai.AddNode(action, false);
		root.SubNodeIds.AddRange(new[] { action.NodeId, action.NodeId, 99 });
		ai.MigrationVersion = 0;
		Create<AIStorageManager>().Add(ai);
		PlayerLoop.Reset();

		using (GameServerStub server = StartServer())
		{
			GameLoader loader = BootScene.Create();
			// this version disabled the action the old AI uses
			AINode.ActionConfig[] actions = SharedConfigManager.Instance.GameConfig.ActionConfigs;
			actions[System.Array.FindIndex(actions, a => a.Action == AINode.ActionKind.GJNJOJBINJA)].Disabled = true;
			Assert.True(PlayerLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.RequestedScenes.Count > 0, 20000));

			stats = LocalizationKeyProvider.Instance;
			Assert.Equal("4", DeviceReporter.Instance.GetString("SRK")); // moved to the device stats
			Assert.Null(stats.GetString("SRK"));
			ai = AIStorageManager.Instance.FindByName("Old AI");
			Assert.Equal(AINode.ActionKind.CBHMODKHDHE, ai.NodeList[1].Action2); // repaired: the first action available
			Assert.Equal(new List<int> { ai.NodeList[1].NodeId }, ai.NodeList[0].SubNodeIds); // links rebuilt
			Assert.Equal(AiBehaviorTree.LatestMigrationVersion, ai.MigrationVersion);

			// a restart finds the migrations done: what they removed stays removed
			PlayerLoop.Reset();
			loader = BootScene.Create();
			Assert.True(PlayerLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.RequestedScenes.Count > 0, 20000));
			stats = LocalizationKeyProvider.Instance;
			Assert.Null(stats.GetString("SRK"));

			// the other copy of the migrations
			Migrate(loader, "RunMigrations");
			Assert.Equal("7", DeviceReporter.Instance.GetString("GL")); // renamed "GL", then moved to the device stats
			Assert.Null(stats.GetString("GL"));
			Assert.Null(stats.GetString("GameLaunchCount"));
			Assert.Null(stats.GetString("Options_ToggleClick"));
			Assert.NotNull(stats.GetString("MV_0_2_#1-1")); // the 1.3.10 mission layouts: chapter 1, level 1
			Assert.Null(stats.GetString("MV_0_2_#818955"));
		}
	}
}

// Feature gates, the unlock and purchase panels (purchases only log), DLC packs (Steam stand-in: none)
public class UnlockTests : GameTest
{
	readonly GameServerStub server = StartServer();
	readonly List<string> events = new List<string>();

	public UnlockTests()
	{
		Application.logMessageReceived += Logged;
	}

	void Logged(string text, string trace, LogType type)
	{
		if (text.StartsWith("[Analytics] ")) events.Add(text.Substring(12, text.IndexOf(' ', 12) - 12));
	}

	public override void Dispose()
	{
		Application.logMessageReceived -= Logged;
		Application.platform = RuntimePlatform.LinuxPlayer;
		base.Dispose();
		server.Dispose();
	}

	static T Field<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
	}

	// The sandbox's first arena, clicked in the solo menu
	static void PlayTheFirstArena()
	{
		GameModeMenu solo = ServiceLocator.Instance.Get<GameModeMenu>();
		Click(solo, nameof(GameModeMenu.OnSandboxButtonClick));
		Click(solo.Get<MissionListItem>("missionUIList").Items[0], nameof(LockableModeButton.OnClick));
	}

	[Fact]
	public void ALockedFeatureOpensTheUnlockPanelAndItsButtonsUnlockNothing()
	{
		Application.platform = RuntimePlatform.Android; // the platform whose features are sold
		StartGame(); // a first launch: back from the first tutorial on the solo menu
		PlayTheFirstArena();
		Assert.Equal("BasicTrainingDisclaimer", DialogService.Instance.Current.Key);
		DialogService.Instance.Cancel();
		PlayTheFirstArena(); // the sandbox is previewed for the whole first launch, with its disclaimer
		Assert.Equal("SandboxPreviewDisclaimer", DialogService.Instance.Last.Key);
		Assert.Equal(MatchController2.GameMode2.Sandbox, MatchController2.Instance.GameMode);

		PlayerLoop.Reset(); // the next launch: locked
		StartGame();
		Click(ServiceLocator.Instance.Get<MainMenuScreen>(), nameof(MainMenuScreen.OnSoloButtonClick));
		FeatureUnlockIapPanel panel = FeatureUnlockIapPanel.Instance;
		foreach (string button in new[] { nameof(FeatureUnlockIapPanel.OnUnlockFeatureButtonClick), nameof(FeatureUnlockIapPanel.OnUnlockProButtonClick), nameof(FeatureUnlockIapPanel.OnCancelButtonClick) })
		{
			PlayTheFirstArena();
			Assert.True(panel.IsShown());
			Assert.Equal("Sandbox mode", panel.Get<TextLabel>("featureTitleLabel").GetText());
			Click(panel, button);
			Assert.False(panel.IsShown());
		}
		Assert.Equal(3, events.FindAll(e => e == "FeatureUnlockIAPPanel_Show").Count);
		Assert.Contains("FeatureUnlockIAPPanel_UnlockFeatureButtonClick", events);
		Assert.Contains("FeatureUnlockIAPPanel_UnlockProButtonClick", events);
		Assert.False(FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.SandboxMode));
		Assert.Null(MatchController2.Instance.CurrentSetup);
	}

	[Fact]
	public void PointsPurchasesOnlyLogTheServerGrantsFeaturesAndSteamHasNoDlc()
	{
		Application.platform = RuntimePlatform.Android;
		StartGame();
		PlayerLoop.RunFrame();
		PointsPurchaseView view = ServiceLocator.Instance.Get<MatchStatusPanel>().GetComponentInChildren<PointsPurchaseView>(); // the footer's
		Assert.Equal("100", Field<TextLabel>(view, "pointsLabel").GetText());

		Click(view, nameof(PointsPurchaseView.OnPurchaseButtonClick)); // the store's offers
		UnlockPointsPanel points = UnlockPointsPanel.Instance;
		Assert.True(points.IsShown());
		var products = Field<StringRegistry>(points, "iapProductList");
		Assert.Equal(new[] { "points_100", "points_500" }, products.Items.ConvertAll(i => i.GetData()));
		Click(products.GetItemAt(1), nameof(ShopItemView.OnPurchaseButtonClick));
		Assert.Contains("UnlockPointsIAPPanel_IAPButtonClick", events);
		Assert.Equal(100, PageCache.Instance.GetUnlockPoints());
		Click(points, nameof(UnlockPointsPanel.OnCancelButtonClick));
		Assert.False(points.IsShown());

		// a feature the server lists as unlocked opens
		Assert.False(FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.PrivateMatches));
		ConditionGate.Instance.AddRecord(new StorableRecord("PrivateMatches"));
		Assert.True(FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.PrivateMatches));

		// premium: no ad is ever ready, so the ad button shows only when asked to, and its ad is cancelled: nothing is granted
		PremiumPanel premium = ServiceLocator.Instance.Get<PremiumPanel>();
		bool granted = false, cancelled = false;
		premium.ShowPremiumPanel(IapService.UnlockSource.PremiumButton, null, true, false, false, null, result => granted = true, () => cancelled = true);
		Click(premium, nameof(PremiumPanel.OnFreemiumButtonClick));
		Assert.False(premium.IsShown());
		Assert.True(cancelled && !granted);
		premium.ShowPremiumPanel(IapService.UnlockSource.PremiumButton, null, true, false, true, null, null);
		Assert.False(UiVisibility.IsVisible(Field<RectTransform>(premium, "adButtonContainer"), VisibilityMode.ENIINENMGNI));
		Click(premium, nameof(PremiumPanel.OnCancelButtonClick));
		Assert.False(premium.IsShown());

		// on Steam every feature is open; points are sold as DLCs in the Steam store, and Steam has none
		Application.platform = RuntimePlatform.LinuxPlayer;
		Assert.True(FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.SandboxMode));
		Click(view, nameof(PointsPurchaseView.OnPurchaseButtonClick));
		Assert.False(points.IsShown());
		Assert.StartsWith("https://store.steampowered.com/dlc/871930/", Application.lastOpenedUrl);
		DlcPackCatalog dlcs = DlcPackCatalog.Instance;
		var owned = new List<string> { "old" };
		dlcs.FillDlcAppIdsFromDefault(ref owned);
		Assert.Empty(owned);
		Assert.False(dlcs.IsCreditPackUnlocked());
	}
}

// The first tutorial mission, as a new player's first launch plays it: its steps, highlights, feature and action locks
public class TutorialTests : GameTest
{

	[Fact]
	public void TheFirstTutorialWalksItsStepsAndUnlocksTheAIEditorWhenTheEnemyIsDown()
	{
		using GameServerStub server = StartServer();
		Assert.True(Program.Start());
		PlayerLoop.RunFrames(2); // the tutorial's text stays once the scene's components have started
		TutorialManager tutorial = TutorialManager.Instance;
		AiEditorScreen screen = ServiceLocator.Instance.Get<AiEditorScreen>();
		UnityEngine.UI.Button editor = screen.Get<ActionButton>("aiEditorButton").GetComponent<UnityEngine.UI.Button>();
		TextLabel label = tutorial.Get<TextLabel>("highlighterLabel");
		Assert.True(screen.IsShown());
		Assert.Equal(TutorialMissionManager.Instance.GetFirst().ID, MatchController2.Instance.GetCurrentMission().ID);
		Assert.StartsWith("Welcome to the arena!", label.GetText());
		Assert.False(editor.interactable); // the game screen's AI editor button is locked
		Assert.True(tutorial.IsActionAvailable(AINode.ActionKind.GJNJOJBINJA));
		Assert.False(tutorial.IsActionAvailable(AINode.ActionKind.DDHFLHPNPME));

		Click(screen, nameof(AiEditorScreen.OnReadyButtonClick)); // the team the tutorial gives
		Click(tutorial, nameof(TutorialManager.OnNextButtonClick));
		Assert.Equal("Press Play to start the match.", label.GetText());
		Assert.True(InputBlocker.GetInstance().IsBlocked()); // only the play button takes a click
		Click(screen, nameof(AiEditorScreen.OnPlayButtonClick));
		Assert.True(PlayerLoop.RunUntil(() => label.GetText().StartsWith("Your bot moves"), 5000)); // after its start delay of 1 s

		Click(screen, nameof(AiEditorScreen.OnFastForwardButtonClick));
		Assert.True(PlayerLoop.RunUntil(() => label.GetText().StartsWith("Enemy destroyed!"), 2000));
		Assert.True(editor.interactable);
		Assert.True(tutorial.IsFeatureAvailable(TutorialManager.LockedFeature.AIEditor));
		Assert.False(tutorial.IsFeatureAvailable(TutorialManager.LockedFeature.BotClassSelection));
	}
}

// The settings screen (audio, toggles, quality, UI scale, language, AI reset), opened from the extras
public class SettingsTests : GameTest
{

	// The started game's settings screen, a frame after the main menu shows (the scene's Start messages run)
	static AudioAndGameSettingsScreen OpenSettings()
	{
		StartGame();
		PlayerLoop.RunFrame();
		return ShowSettings();
	}

	// The settings screen opened as a player does: the header's extras button, then the extras' settings button
	internal static AudioAndGameSettingsScreen ShowSettings()
	{
		Click(ServiceLocator.Instance.Get<MainMenuScreen>(), nameof(MainMenuScreen.OnExtrasButtonClick));
		AudioAndGameSettingsScreen screen = ServiceLocator.Instance.Get<AudioAndGameSettingsScreen>();
		Click(screen, nameof(screen.Show));
		Assert.True(screen.IsShown());
		return screen;
	}

	static T Field<T>(AudioAndGameSettingsScreen screen, string name)
	{
		return (T)typeof(AudioAndGameSettingsScreen).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(screen);
	}

	[Fact]
	public void SettingsChangedOnTheScreenAreKeptAcrossARestart()
	{
		using GameServerStub server = StartServer();
		AudioAndGameSettingsScreen screen = OpenSettings();
		Assert.True(Field<UnityEngine.UI.Toggle>(screen, "audioBGMToggle").isOn);
		StringOption qualities = Field<StringOption>(screen, "qualityList");
		Assert.Equal(new[] { "Low", "Medium", "High" }, qualities.Items.ConvertAll(i => i.GetData()));

		Click(screen, nameof(screen.OnAudioBGMSettingChanged)); // the BGM toggle, off
		Assert.False(Field<UnityEngine.UI.Scrollbar>(screen, "audioBGMVolumeScrollbar").interactable);
		Field<UnityEngine.UI.Scrollbar>(screen, "audioSFXVolumeScrollbar").value = 0.25f; // Slide would find the SFX toggle first: both call the handler
		Click(screen, nameof(screen.OnFPSCounterToggleValueChanged));
		Click(screen, nameof(screen.OnFastAIEditionToggleValueChanged));
		Click(screen, nameof(screen.OnTeamCompositionSaveSplitToggleValueChanged));
		Click(screen, nameof(screen.OnInGameBrowserToggleValueChanged));
		Click(screen, nameof(screen.OnColorBlindColorsToggleValueChanged));
		Click(screen, nameof(screen.OnMultiplayerMatchResultRevealToggleValueChanged));
		Click(qualities.GetItemAt(0), "Click");
		Click(screen, nameof(screen.OnUIScalingButtonClick), 1.25f);
		Assert.Equal(1.25f, Object.FindObjectOfType<UnityEngine.UI.CanvasScaler>().scaleFactor);
		OptionButtonItem languages = Field<OptionButtonItem>(screen, "languageList");
		Click(languages.GetItemAt(1), "Click");
		Assert.Equal("fr", LanguageManager.Instance.GetCurrentLanguage());
		Assert.Equal("Faible", qualities.GetItemAt(0).GetComponentInChildren<UnityEngine.UI.Text>().text);
		Click(screen, nameof(screen.OnCloseButtonClick));
		Assert.False(screen.IsShown());

		PlayerLoop.Reset(); // restart
		screen = OpenSettings();
		Assert.False(Field<UnityEngine.UI.Toggle>(screen, "audioBGMToggle").isOn);
		Assert.Equal(0.25f, Field<UnityEngine.UI.Scrollbar>(screen, "audioSFXVolumeScrollbar").value);
		Assert.True(Field<UnityEngine.UI.Toggle>(screen, "fpsCounterToggle").isOn);
		Assert.True(Field<UnityEngine.UI.Toggle>(screen, "fastAIEditionToggle").isOn);
		Assert.False(Field<UnityEngine.UI.Toggle>(screen, "teamCompositionSaveSplitToggle").isOn);
		Assert.False(Field<UnityEngine.UI.Toggle>(screen, "inGameBrowserToggle").isOn);
		Assert.True(Field<UnityEngine.UI.Toggle>(screen, "colorBlindColorsToggle").isOn);
		Assert.True(Field<UnityEngine.UI.Toggle>(screen, "mpMatchResultRevealToggle").isOn);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal(1.25f, Object.FindObjectOfType<UnityEngine.UI.CanvasScaler>().scaleFactor);
		Assert.Equal("fr", LanguageManager.Instance.GetCurrentLanguage());
		Assert.True(Field<OptionButtonItem>(screen, "languageList").GetItemAt(1).GetComponentInChildren<ModeToggle>().IsOn());
	}

	[Fact]
	public void ResettingThePlayersAIsAsksFirstThenRestoresTheEditorsOwn()
	{
		using GameServerStub server = StartServer();
		AudioAndGameSettingsScreen screen = OpenSettings();
		AIStorageManager ais = AIStorageManager.Instance;
		int count = ais.Count();
		ais.Remove(ais.GetFirst()); // a stock AI the player deleted in the AI editor
		Click(screen, nameof(screen.OnResetPlayerAIsButtonClick));
		Assert.Equal(count - 1, ais.Count());
		Assert.Equal("ResetPlayerAIsWarning", DialogService.Instance.Current.Key);
		Assert.StartsWith("Restore the game's default AIs?", DialogService.Instance.Current.Message);
		DialogService.Instance.Confirm();
		Assert.Equal(count, ais.Count());
	}
}

// The main menu: the home screen a launch opens (a first launch plays the first tutorial), its and the header's buttons, new tags, quit with confirm
public class MainMenuTests : GameTest
{

	static bool Tagged(MainMenuScreen menu, string tag)
	{
		return UiVisibility.IsActiveSelf(menu.Get<RectTransform>(tag), VisibilityMode.Animated);
	}

	static bool Offered(MainMenuScreen2 home, string button)
	{
		return home.Get<RectTransform>(button).gameObject.activeSelf;
	}

	[Fact]
	public void TheMenuButtonsOpenTheirScreensAndTheNewTagsGoOnceSeen()
	{
		using GameServerStub server = StartServer();
		StartGame(); // a first launch: the first tutorial, quit by the player
		PlayerLoop.RunFrame(); // the header's Start shows its tags
		TeamSetupScreen teams = ServiceLocator.Instance.Get<TeamSetupScreen>();
		GameModeMenu solo = ServiceLocator.Instance.Get<GameModeMenu>();
		MultiplayerScreen multiplayer = ServiceLocator.Instance.Get<MultiplayerScreen>();
		OptionsMenu extras = ServiceLocator.Instance.Get<OptionsMenu>();
		MainMenuScreen2 home = ServiceLocator.Instance.Get<MainMenuScreen2>();
		MainMenuScreen menu = ServiceLocator.Instance.Get<MainMenuScreen>();
		Assert.True(Offered(home, "tutorialButton")); // the training first: no campaign or multiplayer yet
		Assert.False(Offered(home, "campaignButton") || Offered(home, "multiplayerButton"));
		Assert.True(Tagged(menu, "teamSetupNewTag") && Tagged(menu, "soloNewTag") && Tagged(menu, "multiplayerNewTag") && Tagged(menu, "extrasNewTag"));

		Click(menu, nameof(MainMenuScreen.OnTeamSetupButtonClick));
		Assert.True(teams.IsShown());
		Assert.False(Tagged(menu, "teamSetupNewTag"));
		Click(menu, nameof(MainMenuScreen.OnSoloButtonClick));
		Assert.True(solo.IsShown() && !teams.IsShown() && !home.IsShown()); // one screen at a time under the header
		Assert.True(Tagged(menu, "soloNewTag")); // the tutorial is still to play
		Click(menu, nameof(MainMenuScreen.OnExtrasButtonClick));
		Assert.True(extras.IsShown());
		Assert.False(Tagged(menu, "extrasNewTag"));

		// the AI editor comes after the basic training: a disclaimer, once; multiplayer's own disclaimer, declined, leads home
		Click(menu, nameof(MainMenuScreen.OnAIEditorButtonClick));
		Assert.Equal("BasicTrainingDisclaimer", DialogService.Instance.Current.Key);
		DialogService.Instance.Cancel();
		Assert.False(ServiceLocator.Instance.Get<AIEditorScreen>().IsShown());
		Click(menu, nameof(MainMenuScreen.OnMultiplayerButtonClick));
		Assert.Equal("AsynchronousMultiplayerDisclaimer", DialogService.Instance.Current.Key);
		DialogService.Instance.Cancel(); // declined: the home screen
		Assert.True(home.IsShown() && !extras.IsShown());

		// quit asks first (and quits once the player's data is saved)
		int quits = Application.quitCount;
		Click(home, nameof(MainMenuScreen2.OnQuitButtonClick));
		Assert.Equal("QuitGameDisclaimer", DialogService.Instance.Current.Key);
		Assert.True(PlayerLoop.RunUntil(() => !DialogScreen.Instance.IsSaving(), 5000));
		Assert.Equal(quits, Application.quitCount);
		DialogService.Instance.Confirm();
		Assert.Equal(quits + 1, Application.quitCount);

		// the home's training, the team setup from the header
		Click(home, nameof(MainMenuScreen2.OnTutorialButtonClick));
		Assert.True(solo.IsShown() && !home.IsShown());
		Assert.Equal(MatchController2.GameMode2.Tutorial, solo.GetMode());
		Click(menu, nameof(MainMenuScreen.OnTeamSetupExitClick));
		Assert.True(teams.IsShown());

		// multiplayer accepted: its match lists are for players with an account: this one has none, and makes none
		Click(menu, nameof(MainMenuScreen.OnMultiplayerButtonClick));
		DialogService.Instance.Confirm();
		Assert.True(multiplayer.IsShown());
		Assert.True(PlayerLoop.RunUntil(() => DialogService.Instance.Current?.Key == "PlayerAccountRequiredDisclaimer", 5000));
		DialogService.Instance.Cancel();
		DialogManager.Instance.Cancel();
		// back to the team setup from the header (the multiplayer tag gone once seen)
		Click(menu, nameof(MainMenuScreen.OnTeamSetupReturnClick));
		Assert.True(teams.IsShown() && !multiplayer.IsShown());
		Assert.False(Tagged(menu, "multiplayerNewTag"));

		// the next launch, the training won: no tutorial, the home offers the campaign and multiplayer, and its campaign button opens the campaign
		WinTheBasicTraining();
		PlayerLoop.Reset();
		Assert.True(Program.Start());
		home = ServiceLocator.Instance.Get<MainMenuScreen2>();
		Assert.Null(MatchController2.Instance.CurrentSetup);
		Assert.False(Offered(home, "tutorialButton"));
		Assert.True(Offered(home, "campaignButton") && Offered(home, "multiplayerButton"));
		Click(home, nameof(MainMenuScreen2.OnCampaignButtonClick));
		solo = ServiceLocator.Instance.Get<GameModeMenu>();
		Assert.True(solo.IsShown());
		Assert.Equal(MatchController2.GameMode2.Campaign, solo.GetMode());
	}
}

// The solo menu (tutorial, campaign chapters and levels, sandbox) through its tabs, chapters and levels: their names, locks, new tags, a level starting its mission
public class SoloMenuTests : GameTest
{

	static List<T> Chapters<T>(GameModeMenu menu) where T : Component
	{
		return menu.Get<IntListItem>("chapterUIList").Items.ConvertAll(i => i as T);
	}

	static List<T> Missions<T>(GameModeMenu menu) where T : Component
	{
		return menu.Get<MissionListItem>("missionUIList").Items.ConvertAll(i => i as T);
	}

	static bool Visible(RectTransform element)
	{
		return UiVisibility.IsVisible(element, VisibilityMode.Animated);
	}

	static List<string> Names<T>(List<T> views) where T : ListItemBase<Mission>
	{
		return views.ConvertAll(v => v.GetData().Name);
	}

	static string Label(Component chapter)
	{
		return chapter.Get<TextLabel>("chapterLabel").GetText();
	}

	static bool Chosen(ChapterListItem chapter)
	{
		return chapter.Get<ModeToggle>("toggle").IsOn();
	}

	[Fact]
	public void TheSoloMenuShowsItsMissionsWithTheirLocksAndALevelStartsItsMission()
	{
		using GameServerStub server = StartServer();
		StartGame(); // a new player, back from the first tutorial: the solo menu's tutorial
		GameModeMenu menu = ServiceLocator.Instance.Get<GameModeMenu>();
		Assert.True(menu.IsShown());
		Assert.Equal("Basic training", Label(Chapters<StubMenuItem>(menu)[0]));
		Assert.Equal(new[] { "FirstSteps", "FirstHarvest" }, Names(Missions<ItemActionButton>(menu)));
		Assert.True(Visible(menu.Get<RectTransform>("tutorialNewTag")));
		Assert.True(Visible(menu.Get<RectTransform>("sandboxNewTag")));

		// the sandbox: its new tag goes after the first visit; its missions are open on Steam
		Click(menu, nameof(GameModeMenu.OnSandboxButtonClick));
		Assert.False(Visible(menu.Get<RectTransform>("sandboxNewTag")));
		Assert.Equal("Arenas", Label(Chapters<StubMenuEntry>(menu)[0]));
		List<LockableModeButton> arenas = Missions<LockableModeButton>(menu);
		Assert.Equal(new[] { "Duel", "Skirmish", "Hill" }, Names(arenas));
		Assert.False(Visible(arenas[0].Get<RectTransform>("lockedTag")));

		// each campaign lists levels of its own
		Click(menu, nameof(GameModeMenu.OnEliminationCampaignButtonClick));
		Assert.Equal(new[] { 205, 206 }, Missions<CampaignLevelButton>(menu).ConvertAll(level => level.GetData().ID));
		Click(menu, nameof(GameModeMenu.OnDominationCampaignMatchModeButtonClick));
		Assert.Equal(new[] { 207, 208 }, Missions<CampaignLevelButton>(menu).ConvertAll(level => level.GetData().ID));

		// the collection campaign: chapter 2 locked until chapter 1 is won, the final level after the others
		Click(menu, nameof(GameModeMenu.OnCollectionCampaignButtonClick));
		List<ChapterRewardView> chapters = Chapters<ChapterRewardView>(menu);
		Assert.Equal(new[] { "Chapter 1", "Chapter 2" }, chapters.ConvertAll(Label));
		Assert.True(Chosen(chapters[0]));
		Assert.False(chapters[1].Get<ModeToggle>("toggle").GetComponent<UnityEngine.UI.Toggle>().interactable);
		Assert.Equal("Opponents of this chapter are rated about 1000.", chapters[0].GetComponent<ChapterTooltipProvider>().GetChapterEloTooltip());
		Assert.EndsWith("\nComplete the previous chapter to unlock this one.", chapters[1].GetComponent<ChapterTooltipProvider>().GetChapterEloTooltip());
		List<CampaignLevelButton> levels = Missions<CampaignLevelButton>(menu);
		Assert.Equal(new[] { "Chapter1-Level1", "Chapter1-Level2" }, Names(levels));
		Assert.True(Visible(levels[0].Get<RectTransform>("newTag")));
		Assert.False(Visible(levels[0].Get<RectTransform>("lockedTag")));
		Assert.False(levels[1].Get<UnityEngine.UI.Selectable>("selectable").interactable);
		Assert.True(Visible(levels[1].Get<RectTransform>("rewardGroup"))); // the chapter's reward, on its final level
		Assert.Equal(SharedConfigManager.Instance.GetCampaignChapterPoints(1).ToString(), levels[1].Get<TextLabel>("rewardLabel").GetText());

		// chapter 1 won, chapter 2 opens: choosing it leaves chapter 1 unselected and lists its levels
		foreach (CampaignLevelButton level in levels) LocalizationKeyProvider.Instance.SetInt(level.GetData().BuildMissionVictoryKey(), 1);
		Click(menu, nameof(GameModeMenu.OnSandboxButtonClick));
		Click(menu, nameof(GameModeMenu.OnCollectionCampaignButtonClick));
		chapters = Chapters<ChapterRewardView>(menu);
		Click(chapters[1], nameof(ChapterListItem.OnClick));
		Assert.True(Chosen(chapters[1]));
		Assert.False(Chosen(chapters[0]));
		levels = Missions<CampaignLevelButton>(menu);
		Assert.Equal(new[] { 203, 204 }, levels.ConvertAll(level => level.GetData().ID));

		// a level's button starts its mission, once the player was told to finish the basic training
		Click(levels[0], nameof(CampaignLevelButton.OnClick));
		Assert.Equal("BasicTrainingDisclaimer", DialogService.Instance.Current.Key);
		DialogService.Instance.Cancel();
		Click(levels[0], nameof(CampaignLevelButton.OnClick));
		Assert.Equal(MatchController2.GameMode2.Campaign, MatchController2.Instance.GameMode);
		Assert.Equal(203, MatchController2.Instance.GetCurrentMission().ID);

		// each arena played once, back to the solo menu between: the sandbox's chapter stays open
		QuitMission();
		Click(menu, nameof(GameModeMenu.OnSandboxButtonClick));
		for (int i = 0; i < 3; i++)
		{
			Click(Missions<LockableModeButton>(menu)[i], nameof(LockableModeButton.OnClick));
			Assert.Equal(MatchController2.GameMode2.Sandbox, MatchController2.Instance.GameMode);
			QuitMission();
		}
		Click(Chapters<StubMenuEntry>(menu)[0], nameof(ChapterListItem.OnClick));
		Assert.Equal(new[] { "Duel", "Skirmish", "Hill" }, Names(Missions<LockableModeButton>(menu)));
		// an arena's other launch button starts it as well
		Click(Missions<LockableModeButton>(menu)[0], nameof(LockableModeButton.OnTutorialClick));
		Assert.Equal(301, MatchController2.Instance.GetCurrentMission().ID);
	}
}

// The demo (kiosk) and recording (daemon) modes, switched on by a command-line argument
public class DemoTests : GameTest
{
	readonly string[] args = Application.CommandLineArgs;

	public override void Dispose()
	{
		Application.CommandLineArgs = args;
		Input.Down.Clear();
		base.Dispose();
	}

	[Fact]
	public void TheDemoResetsTheProgressAfterTheIdleTimeThenAClickStartsTheFirstTutorial()
	{
		Application.CommandLineArgs = new[] { "Gladiabots", "-Demo" };
		using GameServerStub server = StartServer();
		Assert.True(Program.Start());
		DemoController demo = DemoController.Instance;
		Assert.True(demo.IsEnabled());

		// a visitor played the first tutorial mission and a campaign level, then left the kiosk in the first tutorial again
		TutorialMission tutorial = TutorialMissionManager.Instance.GetFirst();
		CampaignLevel level = MissionStorageHub.Instance.StorageManagers[0].GetFirst();
		LocalizationKeyProvider.Instance.SetInt(tutorial.BuildMissionVictoryKey(), 1);
		LocalizationKeyProvider.Instance.SetInt(level.BuildMissionVictoryKey(), 1);
		Assert.True(tutorial.HasVictoryEntries());

		// left idle for longer than its timeout in a match, the demo starts over (its team setup shows the tutorial's bots)
		demo.Set("m_LastUserInputRealTime", Time.realtimeSinceStartup - 301f);
		Assert.True(PlayerLoop.RunUntil(() => !tutorial.HasVictoryEntries(), 5000));
		Assert.False(level.HasVictoryEntries());

		// the next visitor's first click starts the first tutorial mission
		float reset = Time.realtimeSinceStartup;
		PlayerLoop.RunUntil(() => Time.realtimeSinceStartup > reset + 1.1f, 5000);
		Input.Down.Add(KeyCode.Mouse0);
		PlayerLoop.RunFrame();
		Input.Down.Clear();
		Assert.Equal(MatchController2.GameMode2.Tutorial, MatchController2.Instance.GameMode);
		Assert.Equal(tutorial.ID, MatchController2.Instance.GetCurrentMission().ID);
	}
}

// Recording mode: the daemon asks the server for the next recordable match and replays it
public class DaemonTests : GameTest
{
	readonly string[] args = Application.CommandLineArgs;
	readonly GameServerStub server = StartServer();
	readonly List<string> log = new List<string>();

	void Logged(string text, string trace, LogType type) { log.Add(text); }

	public override void Dispose()
	{
		Debug.Logged -= Logged;
		Application.CommandLineArgs = args;
		base.Dispose();
		server.Dispose();
	}

	// Another player's game: a request to the server in its own session
	Newtonsoft.Json.Linq.JToken Other(string session, string service, params string[] fields)
	{
		var form = new Dictionary<string, string> { { "s", session } };
		for (int i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
		using (var http = new System.Net.Http.HttpClient())
			return Newtonsoft.Json.Linq.JObject.Parse(http.PostAsync(server.Url + service, new System.Net.Http.FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result)["D"];
	}

	[Fact]
	public void TheDaemonReplaysTheNextRecordableMatch()
	{
		Application.CommandLineArgs = new[] { "Gladiabots", "-Daemon" };
		Debug.Logged += Logged;
		Assert.True(Program.Start()); // a recording machine, launched before: no first tutorial, the daemon takes over from the home screen
		PlayerLoop.Reset();
		Assert.True(Program.Start());
		Assert.True(PlayerLoop.RunUntil(() => log.Contains("No recordable match found."), 5000));

		// two other players play a match
		AiBehaviorTree fighter = AIStorageManager.Instance.FindByName("Stock/Fighter");
		string team = Newtonsoft.Json.JsonConvert.SerializeObject(new Match.TeamSetup2
		{
			Slots = new[] { new Match.TeamSlot { BotId = fighter.ID, WeaponName = "Assault" } },
			Bots = new[] { fighter }
		});
		Other("ann", "Register", "playerName", "Ann");
		Other("bob", "Register", "playerName", "Bob");
		string id = (string)Other("ann", "CreateMatch", "matchType", "0", "matchMode", "3", "missionID", "402")["MI"];
		Other("bob", "JoinMatch", "matchID", id);
		Other("ann", "CommitMatch", "matchID", id, "playerConfig", team);
		Other("bob", "CommitMatch", "matchID", id, "playerConfig", team);
		Other("ann", "SetMatchWinner", "matchID", id, "winnerPlayerSlot", "-1", "player1Score", "2", "player2Score", "2"); // a draw

		// the daemon replays it
		Assert.True(PlayerLoop.RunUntil(() => MatchController2.Instance.GameMode == MatchController2.GameMode2.MultiplayerMatch_Replay && MatchController2.Instance.IsMatchLoaded, 5000));
		Assert.Equal(int.Parse(id), ((MultiplayerMatch)MatchController2.Instance.CurrentSetup).ID);
		Assert.Equal(-1, ((MultiplayerMatch)MatchController2.Instance.CurrentSetup).WinningTeam); // the draw, as the server keeps it
		Assert.DoesNotContain(log, line => line.StartsWith("System."));
	}
}
