using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Job 3: the shared game config (server answer, PlayerPrefs "SGCS", default) and the reward maths
public class SharedConfigTests : GameTest {

	static SharedConfigManager.SharedGameConfig Config(int version, int rewardStart, int rewardInc) {
		return new SharedConfigManager.SharedGameConfig {
			Version = version, DefaultLeague = 1,
			LevelUpUnlockPointsRewardStart = rewardStart, LevelUpUnlockPointsRewardInc = rewardInc,
			LeaguePromotionUnlockPointsRewardStart = 2 * rewardStart, LeaguePromotionUnlockPointsRewardInc = 2 * rewardInc,
			CampaignChaterUnlockPointsRewardStart = 3 * rewardStart, CampaignChaterUnlockPointsRewardInc = 3 * rewardInc,
		};
	}

	// What the scene holds for the shared config: the prefs store, platform, account cache, views refresher
	static SharedConfigManager Scene() {
		Create<UrlBuilder>();
		Create<DemoController>();
		Create<DemoTextProvider>();
		Create<PageCache>();
		Create<ServiceLocator2>();
		Create<SettingsManager>();
		var defaults = ScriptableObject.CreateInstance<DefaultSharedConfig>();
		defaults.Config = Config(3, 10, 5);
		return Create<SharedConfigManager>().Set("defaultSharedConfig", defaults);
	}

	[Fact]
	public void ServerConfigReplacesTheStoredOneOnlyWhenNewerAndGivesTheRewards() {
		SharedConfigManager manager = Scene();
		Assert.Equal(3, manager.GetSharedConfigVersion()); // nothing stored: the default
		Assert.Equal(10, manager.GetLevelUpUnlockPoints(2));

		manager.UpdateSharedConfigIfNewer(Config(2, 99, 99)); // older than the default: ignored
		Assert.Equal(10, manager.GetLevelUpUnlockPoints(2));
		manager.UpdateSharedConfigIfNewer(Config(4, 20, 10));

		// a restart reads the server's config back from PlayerPrefs "SGCS"
		PlayerLoop.Reset();
		manager = Scene();
		Assert.Equal(4, manager.GetSharedConfigVersion());
		Assert.Equal(40, manager.GetLevelUpUnlockPoints(4));    // 20 + (3-1)*10
		Assert.Equal(60, manager.GetLeagueRewardPoints(3));     // 40 + (2-1)*20
		Assert.Equal(120, manager.GetCampaignChapterPoints(3)); // 60 + (3-1)*30
		manager.UpdateSharedConfigIfNewer(Config(4, 1, 1));      // same version: kept
		Assert.Equal(40, manager.GetLevelUpUnlockPoints(4));
	}
}

// Job 2: save migrations turn old saved stats and AIs into the current form
public class SaveMigrationTests : GameTest {

	static void Migrate(GameLoader loader, string method) {
		typeof(GameLoader).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(loader, null);
	}

	[Fact]
	public void TheBootTurnsAnOldSaveIntoTheCurrentForm() {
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

		using (GameServerStub server = GameServerStub.Start(0)) {
			System.Environment.SetEnvironmentVariable("GLADIABOTS_SERVER_URL", server.Url);
			GameLoader loader = BootScene.Create();
			Create<UrlBuilder>();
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

			// the other copy of the migrations
			Migrate(loader, "RunMigrations");
			Assert.Equal("7", DeviceReporter.Instance.GetString("GL")); // renamed "GL", then moved to the device stats
			Assert.Null(stats.GetString("GL"));
			Assert.Null(stats.GetString("GameLaunchCount"));
			Assert.Null(stats.GetString("Options_ToggleClick"));
			Assert.Equal(3, stats.GetInt("MV_0_2_#1-1")); // the 1.3.10 mission layout: chapter 1, level 1
			Assert.Null(stats.GetString("MV_0_2_#818955"));
		}
	}
}

// Job 22: feature gates, the unlock and purchase panels (purchases only log), DLC packs (Steam stand-in: none)
public class UnlockTests : GameTest {
	readonly List<string> events = new List<string>();

	public UnlockTests() {
		Application.logMessageReceived += Logged;
	}

	void Logged(string text, string trace, LogType type) {
		if (text.StartsWith("[Analytics] ")) events.Add(text.Substring(12, text.IndexOf(' ', 12) - 12));
	}

	public override void Dispose() {
		Application.logMessageReceived -= Logged;
		Application.platform = RuntimePlatform.LinuxPlayer;
		base.Dispose();
	}

	internal static TextLabel Label() {
		var go = new GameObject("Label");
		go.AddComponent<UnityEngine.UI.Text>();
		return go.AddComponent<TextLabel>();
	}

	static T Hidden<T>(T panel) where T : ActivatableBehaviour {
		panel.Hide();
		return panel;
	}

	// What the scene holds for unlocks: the stores, the unlock manager and its panels
	static void Scene() {
		Create<UrlBuilder>();
		Create<DemoController>();
		Create<DemoTextProvider>();
		Create<LocalizationKeyProvider>().Load();
		Create<DeviceReporter>().Load();
		Create<ConditionGate>().Load();
		Create<PageCache>();
		Create<DialogService>();
		Create<AnalyticsService>();
		Create<AdsManager>();
		Create<GameServerController>();
		var defaults = ScriptableObject.CreateInstance<DefaultSharedConfig>();
		defaults.Config.Version = 1;
		defaults.Config.InitUnlockPoints = 50;
		defaults.Config.UnlockPointsIAPProducts = new[] {
			new SharedConfigManager.UnlockPointsIAPProduct { ProductID = "points_100", Reward = 100 },
			new SharedConfigManager.UnlockPointsIAPProduct { ProductID = "points_500", Reward = 500, Bonus = 50 },
		};
		Create<SharedConfigManager>().Set("defaultSharedConfig", defaults).Set("appConfig", ScriptableObject.CreateInstance<Gladiabots.GladiabotsConfig>());
		Create<FeatureUnlockManager>().Set("featureConfigs", new[] {
			new FeatureUnlockManager.FeatureConfig { Feature = FeatureUnlockManager.FeatureId.SandboxMode, ProductID = "sandbox" } });
		Hidden(Create<FeatureUnlockIapPanel>().Set("featureIcon", new GameObject("Icon").AddComponent<UnityEngine.UI.Image>())
			.Set("featureTitleLabel", Label()).Set("featureDescriptionLabel", Label()));
		var shopItem = new GameObject("ShopItem");
		shopItem.AddComponent<ShopItemView>();
		shopItem.SetActive(false);
		var products = new GameObject("Products").AddComponent<StringRegistry>().Set("elementPrefab", shopItem);
		Hidden(Create<UnlockPointsPanel>().Set("iapProductList", products).Set("steamDLCButton", new GameObject("DLC").AddComponent<RectTransform>()));
	}

	[Fact]
	public void ALockedFeatureOpensTheUnlockPanelAndItsPurchaseButtonUnlocksNothing() {
		Application.platform = RuntimePlatform.Android; // the platform whose features are sold
		Scene();
		FeatureUnlockManager unlocks = FeatureUnlockManager.Instance;
		DeviceReporter.Instance.ReportDisplayInfo(); // first launch
		int opened = 0;
		unlocks.ShowSandboxGate(IapService.UnlockSource.MainMenuScreen_SandboxModeButton, () => opened++);
		unlocks.ShowSandboxGate(IapService.UnlockSource.MainMenuScreen_SandboxModeButton, () => opened++);
		Assert.Equal(2, opened); // previewed for the whole first launch, with its disclaimer
		Assert.Equal("SandboxPreviewDisclaimer", DialogService.Instance.Last.Key);

		DeviceReporter.Instance.ReportDisplayInfo(); // next launch: locked
		unlocks.ShowSandboxGate(IapService.UnlockSource.MainMenuScreen_SandboxModeButton, () => opened++);
		Assert.Equal(2, opened);
		FeatureUnlockIapPanel panel = FeatureUnlockIapPanel.Instance;
		Assert.True(panel.IsShown());
		Assert.Contains("FeatureUnlockIAPPanel_Show", events);

		panel.OnUnlockFeatureButtonClick();
		Assert.False(panel.IsShown());
		Assert.Contains("FeatureUnlockIAPPanel_UnlockFeatureButtonClick", events);
		Assert.False(unlocks.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.SandboxMode));
		unlocks.ShowSandboxGate(IapService.UnlockSource.MainMenuScreen_SandboxModeButton, () => opened++);
		Assert.Equal(2, opened);
	}

	[Fact]
	public void PointsPurchasesOnlyLogTheServerGrantsFeaturesAndSteamHasNoDlc() {
		Application.platform = RuntimePlatform.Android;
		Scene();
		TextLabel points = Label();
		PointsPurchaseView view = Create<PointsPurchaseView>().Set("pointsLabel", points).Set("iapSource", IapService.UnlockSource.ScreenFooter);
		PlayerLoop.RunFrame();
		Assert.Equal("50", points.GetText());

		view.OnPurchaseButtonClick(); // the store's offers
		Assert.True(UnlockPointsPanel.Instance.IsShown());
		var products = Object.FindObjectOfType<StringRegistry>();
		Assert.Equal(new[] { "points_100", "points_500" }, products.Items.ConvertAll(i => i.GetData()));
		((ShopItemView)products.GetItemAt(1)).OnPurchaseButtonClick();
		Assert.Contains("UnlockPointsIAPPanel_IAPButtonClick", events);
		Assert.Equal(50, PageCache.Instance.GetUnlockPoints());

		// a feature the server lists as unlocked opens
		Assert.False(FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.PrivateMatches));
		ConditionGate.Instance.AddRecord(new StorableRecord("PrivateMatches"));
		Assert.True(FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.PrivateMatches));

		// premium: no ad is ever ready, so no ad button
		RectTransform adButton = new GameObject("AdButton").AddComponent<RectTransform>();
		PremiumPanel premium = Create<PremiumPanel>().Set("titleLabel", Label()).Set("adButtonContainer", adButton).Set("adButtonLabel", Label());
		premium.ShowPremiumPanel(IapService.UnlockSource.PremiumButton, "Premium", true, false, true, "Watch", null);
		Assert.True(premium.IsShown());
		Assert.False(UiVisibility.IsVisible(adButton, VisibilityMode.ENIINENMGNI));
		premium.OnCancelButtonClick();
		Assert.False(premium.IsShown());

		// on Steam every feature is open; points are sold as DLCs in the Steam store, and Steam has none
		Application.platform = RuntimePlatform.LinuxPlayer;
		Assert.True(FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.SandboxMode));
		Assert.False(UnlockPointsPanel.Instance.Show(IapService.UnlockSource.ScreenFooter));
		Assert.StartsWith("https://store.steampowered.com/dlc/871930/", Application.lastOpenedUrl);
		DlcPackCatalog dlcs = Create<DlcPackCatalog>();
		dlcs.Initialize();
		var owned = new List<string> { "old" };
		dlcs.FillDlcAppIdsFromDefault(ref owned);
		Assert.Empty(owned);
		Assert.False(dlcs.IsCreditPackUnlocked());
	}
}

// Job 23: a tutorial mission's steps, highlights, feature and action locks
public class TutorialTests : GameTest {

	// Sets the scene's UI elements a component refers to: each empty serialized field of a plain UI type
	// gets an element of its own (buttons get a button)
	internal static T Wire<T>(T component) where T : Component {
		var kinds = new[] { typeof(RectTransform), typeof(ActionButton), typeof(UnityEngine.UI.Image), typeof(TextLabel), typeof(ActivatableBehaviour),
			typeof(RectPanelBase), typeof(TransformPanelBase), typeof(HighlighterDragAnim), typeof(Animator),
			typeof(UnityEngine.UI.Toggle), typeof(UnityEngine.UI.Scrollbar), typeof(UnityEngine.UI.Button) };
		for (System.Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly)) {
				if (System.Array.IndexOf(kinds, field.FieldType) < 0 || field.GetValue(component) != null) continue;
				var go = new GameObject(field.Name);
				go.transform.SetParent(component.transform, false);
				if (field.FieldType == typeof(TextLabel)) go.AddComponent<UnityEngine.UI.Text>();
				if (field.FieldType == typeof(ActionButton) || field.FieldType == typeof(RectTransform) && field.Name.EndsWith("Button")) {
					go.AddComponent<UnityEngine.UI.Button>();
					go.AddComponent<ActionButton>();
				}
				field.SetValue(component, field.FieldType == typeof(RectTransform) ? go.AddComponent<RectTransform>() : go.GetComponent(field.FieldType) ?? go.AddComponent(field.FieldType));
			}
		return component;
	}

	static bool Interactable(TutorialManager tutorial, string button) {
		var element = (RectTransform)typeof(TutorialManager).GetField(button, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(tutorial);
		return element.GetComponent<UnityEngine.UI.Button>().interactable;
	}

	[Fact]
	public void TheFirstTutorialWalksItsStepsAndUnlocksTheAIEditorWhenTheEnemyIsDown() {
		Create<UrlBuilder>();
		Create<DemoController>();
		Create<DemoTextProvider>();
		Create<AnalyticsService>();
		Create<AudioManager>();
		Create<ServiceLocator>();
		new GameObject("SettingsManager", typeof(RectTransform)).AddComponent<SettingsManager>(); // the UI root, the shared highlighter panel
		Create<LanguageManager>().Set("textsPath", System.IO.Path.Combine(Assets.DataPath, "texts.json")).Set("supportedLanguages", new List<string> { "en", "fr" });
		Create<TutorialMissionManager>().Set("config", Assets.Load<Gladiabots.TutorialMissionsConfig>()).Load();
		var gameScreen = new GameObject("GameScreen");
		gameScreen.SetActive(false);
		gameScreen.AddComponent<AiEditorScreen>();
		var matchGo = new GameObject("MatchController");
		matchGo.SetActive(false);
		MatchController2 match = matchGo.AddComponent<MatchController2>().Set("gameScreenAIDebuggerContainer", new GameObject("Debuggers").AddComponent<ActivatableBehaviour>());
		matchGo.SetActive(true);
		TutorialManager tutorial = Wire(Create<TutorialManager>());
		PlayerLoop.RunFrame();

		// the first tutorial mission, as its match start leaves it
		TutorialMission mission = TutorialMissionManager.Instance.GetFirst();
		mission.TutorialConfig = Assets.Load<Gladiabots.MissionTutorialConfig>();
		typeof(MatchController2).GetProperty("GameMode").SetValue(match, MatchController2.GameMode2.Tutorial);
		typeof(MatchController2).GetProperty("CurrentSetup").SetValue(match, new ObjectResultView(mission));
		var label = (TextLabel)typeof(TutorialManager).GetField("highlighterLabel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(tutorial);

		tutorial.TriggerEvent(TutorialManager.TutorialEvent.TutorialMissionStart);
		Assert.StartsWith("Welcome to the arena!", label.GetText());
		Assert.False(Interactable(tutorial, "gameScreenAIEditorButton"));
		Assert.False(tutorial.IsFeatureAvailable(TutorialManager.LockedFeature.AIEditor));
		Assert.True(tutorial.IsActionAvailable(AINode.ActionKind.GJNJOJBINJA));
		Assert.False(tutorial.IsActionAvailable(AINode.ActionKind.DDHFLHPNPME));

		tutorial.OnNextButtonClick();
		Assert.Equal("Press Play to start the match.", label.GetText());
		Assert.True(InputBlocker.GetInstance().IsBlocked()); // only the play button takes a click
		tutorial.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_PlaybackButtonClick);
		Assert.True(PlayerLoop.RunUntil(() => label.GetText().StartsWith("Your bot moves"), 5000)); // after its start delay of 1 s

		tutorial.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_EnemyBotDeath);
		Assert.StartsWith("Enemy destroyed!", label.GetText());
		Assert.True(Interactable(tutorial, "gameScreenAIEditorButton"));
		Assert.True(tutorial.IsFeatureAvailable(TutorialManager.LockedFeature.AIEditor));
		Assert.False(tutorial.IsFeatureAvailable(TutorialManager.LockedFeature.BotClassSelection));
	}
}

// Job 6: the settings screen (audio, toggles, quality, UI scale, language, account and data buttons)
public class SettingsTests : GameTest {

	// A list element prefab: a button with the element view, a label and a toggle
	static GameObject Element<T>(string label) where T : Component {
		var go = new GameObject(typeof(T).Name);
		go.AddComponent<UnityEngine.UI.Button>();
		var check = new GameObject("Toggle");
		check.transform.SetParent(go.transform, false);
		check.AddComponent<UnityEngine.UI.Toggle>();
		ModeToggle toggle = check.AddComponent<ModeToggle>();
		TextLabel text = UnlockTests.Label();
		text.transform.SetParent(go.transform, false);
		go.AddComponent<T>().Set(label, text).Set("advancedToggle", toggle);
		go.SetActive(false);
		return go;
	}

	static AudioAndGameSettingsScreen Scene() {
		Create<UrlBuilder>();
		Create<DemoController>();
		Create<DemoTextProvider>();
		Create<PageCache>();
		Create<LocalizationKeyProvider>();
		Create<DeviceReporter>();
		Create<FeatureConfigManager>();
		Create<SessionManager2>();
		Create<AudioManager>();
		Create<ServiceLocator2>();
		Create<AccessibilityService>();
		Create<MatchResultReporter>();
		Create<GameServerController>();
		Create<FeatureUnlockManager>();
		Create<DialogService>();
		Create<SessionManager>().Set("config", Assets.Load<Gladiabots.AIsConfig>());
		Create<AIStorageManager>();
		Create<LanguageManager>().Set("textsPath", System.IO.Path.Combine(Assets.DataPath, "texts.json"))
			.Set("supportedLanguages", new List<string> { "en", "fr" }).Set("languageLocalNames", new[] { "English", "Français" });
		new GameObject("UI", typeof(RectTransform)).AddComponent<SettingsManager>();
		new GameObject("Canvas").AddComponent<UnityEngine.UI.CanvasScaler>();
		var screen = new GameObject("Settings");
		screen.SetActive(false);
		AudioAndGameSettingsScreen settings = TutorialTests.Wire(screen.AddComponent<AudioAndGameSettingsScreen>())
			.Set("qualityList", new GameObject("Qualities").AddComponent<StringOption>().Set("elementPrefab", Element<QualityOptionItem>("qualityNameLabel")))
			.Set("languageList", new GameObject("Languages").AddComponent<OptionButtonItem>().Set("elementPrefab", Element<LanguageOptionView>("languageLabel")))
			.Set("connectedButtons", new[] { new GameObject("ChangeAccount").AddComponent<ActionButton>() })
			.Set("notConnectedButtons", new[] { new GameObject("LoginOrRegister").AddComponent<ActionButton>() });
		LanguageManager.Instance.ApplyMatchLanguage();
		PlayerLoop.RunFrame();
		return settings;
	}

	static T Field<T>(AudioAndGameSettingsScreen screen, string name) {
		return (T)typeof(AudioAndGameSettingsScreen).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(screen);
	}

	static void Click<T>(ListViewBase<T> list, int index) {
		list.GetItemAt(index).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
	}

	[Fact]
	public void SettingsChangedOnTheScreenAreKeptAcrossARestart() {
		AudioAndGameSettingsScreen screen = Scene();
		screen.Show();
		Assert.True(Field<UnityEngine.UI.Toggle>(screen, "audioBGMToggle").isOn);
		Assert.Equal(new[] { "Low", "Medium", "High" }, Field<StringOption>(screen, "qualityList").Items.ConvertAll(i => i.GetData()));

		Field<UnityEngine.UI.Toggle>(screen, "audioBGMToggle").isOn = false;
		screen.OnAudioBGMSettingChanged();
		Field<UnityEngine.UI.Scrollbar>(screen, "audioSFXVolumeScrollbar").value = 0.25f;
		screen.OnAudioSFXSettingChanged();
		Assert.False(Field<UnityEngine.UI.Scrollbar>(screen, "audioBGMVolumeScrollbar").interactable);
		screen.OnFPSCounterToggleValueChanged(true);
		screen.OnFastAIEditionToggleValueChanged(true);
		screen.OnTeamCompositionSaveSplitToggleValueChanged(false);
		screen.OnInGameBrowserToggleValueChanged(false);
		screen.OnColorBlindColorsToggleValueChanged(true);
		screen.OnMultiplayerMatchResultRevealToggleValueChanged(true);
		Click(Field<StringOption>(screen, "qualityList"), 0);
		screen.OnUIScalingButtonClick(1.25f);
		Assert.Equal(1.25f, Object.FindObjectOfType<UnityEngine.UI.CanvasScaler>().scaleFactor);
		OptionButtonItem languages = Field<OptionButtonItem>(screen, "languageList");
		Click(languages, 1);
		Assert.Equal("fr", LanguageManager.Instance.GetCurrentLanguage());
		screen.OnCloseButtonClick();
		Assert.False(screen.IsShown());

		PlayerLoop.Reset(); // restart
		screen = Scene();
		screen.Show();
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
}
