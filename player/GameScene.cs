using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gladiabots;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The game scene, built in code as Unity would load it once the boot asks for it: its services, screens and panels
// with their serialized fields, the prefabs they spawn (under an inactive holder), configs from data/; art is blank
public static class GameScene
{
	static GameObject root;
	static GameObject prefabs;
	static readonly List<Component> components = new List<Component>();

	// Unity loads the scene's objects when the scene is loaded
	public static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (scene.name == "Game") Create();
	}

	// A component of the scene on its own object (the boot's services live on in it)
	static T Add<T>(Transform parent = null, string name = null) where T : Component
	{
		T found = components.OfType<T>().FirstOrDefault(c => c.GetType() == typeof(T));
		if (found != null) return found;
		T component = New<T>(parent ?? root.transform, name);
		components.Add(component);
		return component;
	}

	// A new object holding the component, as a part of a screen or of a prefab
	static T New<T>(Transform parent, string name = null) where T : Component
	{
		var go = new GameObject(name ?? typeof(T).Name);
		go.transform.SetParent(parent, false);
		go.AddComponent<RectTransform>();
		if (typeof(T) == typeof(RectTransform)) return go.GetComponent<T>();
		if (typeof(TextLabel).IsAssignableFrom(typeof(T))) go.AddComponent<Text>();
		if (typeof(ActionButton).IsAssignableFrom(typeof(T))) go.AddComponent<Button>();
		if (typeof(ModeToggle).IsAssignableFrom(typeof(T))) go.AddComponent<Toggle>();
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// A prefab: an asset outside the scene, under the inactive holder
	static T Prefab<T>(string name = null) where T : Component
	{
		return New<T>(prefabs.transform, name);
	}

	static bool IsSingleton(Type type)
	{
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				if (f.FieldType == t) return true;
		return false;
	}

	// The scene's object for each serialized field left empty: a service or screen the scene holds, a part on the
	// object itself, else a UI part of its own (strings, arrays and lists never null, as Unity's serializer leaves them)
	public static T Wire<T>(T component, int depth = 3) where T : Component
	{
		for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				Type type = field.FieldType;
				if (field.GetValue(component) != null || !field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) continue;
				if (type == typeof(string)) field.SetValue(component, "");
				else if (type.IsArray && typeof(Component).IsAssignableFrom(type.GetElementType()) && !type.GetElementType().IsAbstract && depth > 0)
				{
					Array items = Array.CreateInstance(type.GetElementType(), 1);
					items.SetValue(Part(component, type.GetElementType(), field.Name, depth), 0);
					field.SetValue(component, items);
				}
				else if (type.IsArray) field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(component, Activator.CreateInstance(type));
				else if (type == typeof(GameObject)) field.SetValue(component, New<RectTransform>(component.transform, field.Name).gameObject);
				else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) field.SetValue(component, Part(component, type, field.Name, depth));
			}
		return component;
	}

	static Component Part(Component owner, Type type, string name, int depth)
	{
		Component existing = components.FirstOrDefault(c => c.GetType() == type) ?? (IsSingleton(type) ? components.FirstOrDefault(type.IsInstanceOfType) : null);
		if (existing != null) return existing;
		Component own = owner.GetComponents<Component>().FirstOrDefault(c => c != owner && !(c is Transform) && type.IsInstanceOfType(c));
		if (own != null) return own;
		MethodInfo make = typeof(GameScene).GetMethod(nameof(New), BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(type);
		Component part = (Component)make.Invoke(null, new object[] { owner.transform, name });
		if (depth > 0 && part is MonoBehaviour) Wire(part, depth - 1);
		return part;
	}

	public static void Create()
	{
		components.Clear();
		components.AddRange(SharedConfigManager.Instance.transform.parent.GetComponentsInChildren<Component>(true).Where(c => !(c is Transform)));
		root = new GameObject("Game");
		root.SetActive(false);
		prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		int booted = components.Count;

		Services();
		Art();
		Menus();
		Settings();
		SoloMenu();
		TeamSetup();
		Skins();
		Unlocks();
		AIEditor();
		Match();
		Multiplayer();
		Tutorial();

		foreach (Component c in components.Skip(booted).ToList()) Wire(c);
		foreach (MonoBehaviour b in prefabs.GetComponentsInChildren<MonoBehaviour>(true)) Wire(b, 2);
		foreach (Component c in components.Skip(booted)) ScreenShown(c);
		root.SetActive(true);
	}

	// the full screens and panels start hidden; the main menu (its header, the home screen and the footer) shows
	static void ScreenShown(Component c)
	{
		if (c is SceneBase || c is AIEditorScreen || c is SkinCustomizationScreen || c is PanelBase)
			c.gameObject.SetActive(c is MainMenuScreen2 || c is MainMenuScreen || c is MatchStatusPanel);
	}

	// services and stores of the scene
	static void Services()
	{
		Add<PlayerPrefsManager>();
		Add<SessionManager2>();
		Add<SessionManager3>();
		Add<SingletonHolder>();
		Add<FeatureConfigManager>();
		Add<FeatureUnlockManager>();
		Add<CoroutineRunner>();
		Add<PresenceService>();
		Add<AccessibilityService>();
		Add<InputBlocker>();
		Add<TouchTracker>();
		Add<AdsManager>();
		Add<SettingsManager>();
		Add<CanvasScaler>(null, "Canvas");
		Add<LoadingPanel>();
	}

	// the bot models and skins: placeholder meshes on the original material, blank textures
	static void Art()
	{
		var original = new Material((Shader)null) { name = "BotOriginal" };
		CustomizationItemsConfig skins = Assets.Load<CustomizationItemsConfig>();
		skins.OriginalMaterial = original;
		foreach (SkinPattern.SkinTexture texture in skins.SkinTextures) texture.Texture = new Texture2D(64, 64);
		Add<SkinCustomizer>().Set("config", skins).Set("botSkinMaterial", original);
		GladiabotsGameConfig gameConfig = SharedConfigManager.Instance.GameConfig;
		List<BotModel> models = BotModelManager.Instance.GetAll();
		gameConfig.LocomotionModulePrefabs = models.Select(m => m.LocomotionModel).Distinct().Select(m => Model<CharacterAnimationDriver>(m, original)).ToArray();
		gameConfig.WeaponModulePrefabs = models.Select(m => m.WeaponModel).Distinct().Select(m => Model<WeaponFeedback>(m, original)).ToArray();
	}

	static GameObject Model<T>(string name, Material original) where T : BotAnimator
	{
		T model = Prefab<T>(name);
		New<MeshRenderer>(model.transform, "Mesh").sharedMaterials = new[] { original };
		model.Set("modelAnimator", model.gameObject.AddComponent<Animator>())
			.Set("meshRndsController", model.gameObject.AddComponent<MeshColorController>())
			.Set("proceduralAnimations", new ProceduralAnimation[0]);
		return model.gameObject;
	}

	// the header, the home screen, the extras and the footer
	static void Menus()
	{
		Add<MainMenuScreen>();
		Add<MainMenuScreen2>();
		Add<OptionsMenu>();
		Add<MatchStatusPanel>();
		Add<BgmVolumeSetting>();
		Add<ConsoleCommands>();
	}

	static void Settings()
	{
		Add<AudioAndGameSettingsScreen>();
	}

	static void SoloMenu()
	{
		Add<GameModeMenu>();
	}

	static void TeamSetup()
	{
		Add<TeamSetupScreen>();
	}

	static void Skins()
	{
	}

	static void Unlocks()
	{
		Add<FeatureUnlockIapPanel>();
		Add<UnlockPointsPanel>();
		Add<PremiumPanel>();
	}

	static void AIEditor()
	{
		Add<AIEditorScreen>();
	}

	// the match: its controller, the game screen with its intro and outro, the camera, the maps
	static void Match()
	{
		Add<CameraDirector>().Set("micMinDist", 10f).Set("micMaxDist", 60f);
		Add<MapGenerator>();
		MapSelector maps = Add<MapSelector>();
		maps.Set("arenas", new[]
		{
			Arena(maps, "GeneratedArena", 50000, 50000),
			Arena(maps, "DuelArena", 20000, 12000, MatchController2.GameMode2.Sandbox, MatchController2.GameMode2.Campaign),
			Arena(maps, "CrossroadsArena", 24000, 16000, MatchController2.GameMode2.Campaign),
			Arena(maps, "HillArena", 16000, 10000, MatchController2.GameMode2.Sandbox, MatchController2.GameMode2.Tutorial),
		});
		Add<MapConfigLoader>().Set("config", Assets.Load<MapsConfig>());
		MatchController2 match = Add<MatchController2>();
		AiEditorScreen screen = Add<AiEditorScreen>();
		match.Set("gameScreen", screen).Set("entityViewerPrefabs", new EntityViewerBase[] { Prefab<BotViewer>("BotViewer") });

		AIViewer debugger = New<AIViewer>(screen.transform, "AIDebugger");
		NodeViewer node = Prefab<NodeViewer>("DebuggerNode").Set("outputPfb", Prefab<NodeLinkHandle>("DebuggerLink").gameObject);
		debugger.Set("nodeViewerPfb", node.gameObject);
		match.Set("gameScreenAIDebugger", debugger).Set("gameScreenAIDebuggerContainer", New<ActivatableBehaviour>(debugger.transform, "Container"));
		screen.Set("aiDebuggers", new[] { debugger });

		screen.Set("aiEditorButton", GameButton(screen, "AIEditorButton", screen.OnAIEditorButtonClick))
			.Set("restartButton", GameButton(screen, "RestartButton", screen.OnRestartButtonClick))
			.Set("resumeButton", GameButton(screen, "PlayButton", screen.OnPlayButtonClick))
			.Set("pauseButton", GameButton(screen, "PauseButton", screen.OnPauseButtonClick))
			.Set("slowMotionButton", GameButton(screen, "SlowMotionButton", screen.OnSlowMotionButtonClick))
			.Set("tickByTickButton", GameButton(screen, "TickByTickButton", screen.OnTickByTickButtonClick))
			.Set("fastForwardButton", GameButton(screen, "FastForwardButton", screen.OnFastForwardButtonClick))
			.Set("shiftBackwardButton", GameButton(screen, "RewindButton", screen.OnShiftBackwardButtonClick))
			.Set("teamSetupButton", GameButton(screen, "TeamSetupButton", screen.OnTeamSetupButtonClick).GetComponent<RectTransform>())
			.Set("leftTeamSetupButton", GameButton(screen, "LeftTeamSetupButton", screen.OnLeftTeamSetupButtonClick).GetComponent<RectTransform>())
			.Set("rightTeamSetupButton", GameButton(screen, "RightTeamSetupButton", screen.OnRightTeamSetupButtonClick).GetComponent<RectTransform>())
			.Set("readyButton", GameButton(screen, "ReadyButton", screen.OnReadyButtonClick).GetComponent<RectTransform>())
			.Set("playbackGroup", New<RectTransform>(screen.transform, "PlaybackGroup"))
			.Set("timerRectTfm", New<RectTransform>(screen.transform, "Timer"));

		// the intro shows both teams, the outro the winner's
		MatchIntroPanel intro = New<MatchIntroPanel>(screen.transform, "Intro");
		GameObject slot = Prefab<SceneBotController>("MatchBotSlot").gameObject;
		intro.Set("leftPlayerTeamSetupScene", TeamView(intro, "LeftTeam", slot)).Set("rightPlayerTeamSetupScene", TeamView(intro, "RightTeam", slot));
		intro.gameObject.AddComponent<Button>().onClick.AddListener(intro.OnClick);
		MatchResultScreen outro = New<MatchResultScreen>(screen.transform, "Outro");
		outro.Set("teamSetupScene", TeamView(outro, "WinnerTeam", slot)).Set("tipCount", 1);
		foreach (string label in new[] { "titleLabel", "resultLabel", "tipLabel" })
			outro.Set(label, Label(outro, label, "Game"));
		outro.Set("nextLevelButton", ResultButton(outro, "NextLevelButton", outro.OnNextLevelButtonClick))
			.Set("retryButton", ResultButton(outro, "RetryButton", outro.OnRetryButtonClick))
			.Set("replayButton", ResultButton(outro, "ReplayButton", outro.OnReplayButtonClick))
			.Set("rewatchButton", ResultButton(outro, "RewatchButton", outro.OnReplayButtonClick))
			.Set("playAgainMultiplayerButton", ResultButton(outro, "PlayAgainButton", outro.OnPlayAgainMultiplayerButtonClick))
			.Set("watchNextReplayButton", ResultButton(outro, "WatchNextReplayButton", outro.OnWatchNextReplayButtonClick))
			.Set("trySoloButton", ResultButton(outro, "TrySoloButton", outro.OnTrySoloModeButtonClick))
			.Set("tryMultiplayerButton", ResultButton(outro, "TryMultiplayerButton", outro.OnTryMultiplayerModeButtonClick))
			.Set("continueTutorialButton", ResultButton(outro, "ContinueTutorialButton", outro.OnContinueTrainingButtonClick))
			.Set("campaignLeaderboardButton", ResultButton(outro, "CampaignLeaderboardButton", outro.OnCampaignLeaderboardButtonClick))
			.Set("closeButton", ResultButton(outro, "CloseButton", outro.OnCloseButtonClick));
		screen.Set("intro", intro).Set("outro", outro);
		foreach (MonoBehaviour part in screen.GetComponentsInChildren<MonoBehaviour>(true).Where(p => p != screen)) Wire(part, 2);
	}

	static ResourceBank Arena(MapSelector maps, string name, long width, long depth, params MatchController2.GameMode2[] modes)
	{
		ResourceBank arena = New<ResourceBank>(maps.transform, name);
		arena.ResourceEntries = modes;
		arena.InitialCurrency = width;
		arena.MaxCurrency = depth;
		return arena;
	}

	static ActionButton GameButton(Component screen, string name, UnityEngine.Events.UnityAction onClick)
	{
		ActionButton button = New<ActionButton>(screen.transform, name);
		button.GetComponent<Button>().onClick.AddListener(onClick);
		return button;
	}

	static ActionButton ResultButton(Component screen, string name, UnityEngine.Events.UnityAction onClick)
	{
		ActionButton button = GameButton(screen, name, onClick);
		button.gameObject.AddComponent<ColorCategorySetter>();
		return button;
	}

	static TextLabel Label(Component owner, string name, string category)
	{
		return New<TextLabel>(owner.transform, name).Set("category", category);
	}

	// a team view of the match screens: its bots in rows on their slots
	static BotSlotController TeamView(Component owner, string name, GameObject slot)
	{
		return New<BotSlotController>(owner.transform, name)
			.Set("botSlotPrefab", slot)
			.Set("targetRatio", 1.5f).Set("botSlotRadius", 1f).Set("teamViewMaxBotCount", 5)
			.Set("botSlotColumnPadding", new Vector3(2f, 0f, 0f)).Set("botSlotRowPadding", new Vector3(0f, 0f, -2f));
	}

	static void Multiplayer()
	{
		Add<MultiplayerScreen>();
		Add<MatchSetupPopup>();
		Add<RewardPanel>();
		Add<SurveyDialog>();
		Add<LevelProgressPanel>();
	}

	// the tutorial: its highlighter over the shared panel, and the game screen's own buttons it locks and points at
	static void Tutorial()
	{
		TutorialManager tutorial = Add<TutorialManager>();
		Transform panel = Add<SettingsManager>().transform;
		RectPanelBase uiHighlighter = New<RectPanelBase>(panel, "UIHighlighter");
		TransformPanelBase worldHighlighter = New<TransformPanelBase>(panel, "WorldHighlighter");
		ActivatableBehaviour message = New<ActivatableBehaviour>(uiHighlighter.transform, "Message");
		tutorial.Set("uiHighlighterSync", uiHighlighter)
			.Set("worldHighlighterSync", worldHighlighter)
			.Set("highlighterMessageGroup", message)
			.Set("highlighterLabel", New<TextLabel>(message.transform, "Label"))
			.Set("highlighterNextButton", GameButton(message, "NextButton", tutorial.OnNextButtonClick));
		AiEditorScreen screen = Add<AiEditorScreen>();
		tutorial.Set("gameScreenAIEditorButton", Rect(screen, "aiEditorButton"))
			.Set("gameScreenAIDebuggers", screen.GetComponentsInChildren<AIViewer>(true).Select(d => d.GetComponent<RectTransform>()).ToArray())
			.Set("gameScreenReadyButton", Rect(screen, "readyButton"))
			.Set("gameScreenTeamSetupButton", Rect(screen, "teamSetupButton"))
			.Set("gameScreenFastForwardButton", Rect(screen, "fastForwardButton"))
			.Set("gameScreenRestartButton", Rect(screen, "restartButton"))
			.Set("gameScreenRewindButton", Rect(screen, "shiftBackwardButton"))
			.Set("gameScreenPlayButton", Rect(screen, "resumeButton"))
			.Set("gameScreenPauseButton", Rect(screen, "pauseButton"))
			.Set("gameScreenSlowMotionButton", Rect(screen, "slowMotionButton"))
			.Set("gameScreenPlaybackUI", Rect(screen, "playbackGroup"))
			.Set("gameScreenTimer", Rect(screen, "timerRectTfm"));
		foreach (MonoBehaviour part in uiHighlighter.GetComponentsInChildren<MonoBehaviour>(true).Append(worldHighlighter)) Wire(part, 2);
	}

	static RectTransform Rect(Component owner, string field)
	{
		FieldInfo f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		return ((Component)f.GetValue(owner)).GetComponent<RectTransform>();
	}
}
