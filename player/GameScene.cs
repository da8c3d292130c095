using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gladiabots;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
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
		MainMenuScreen menu = Add<MainMenuScreen>();
		MenuButton(menu, "TeamSetupButton", menu.OnTeamSetupButtonClick);
		MenuButton(menu, "SoloButton", menu.OnSoloButtonClick);
		MenuButton(menu, "MultiplayerButton", menu.OnMultiplayerButtonClick);
		MenuButton(menu, "AIEditorButton", menu.OnAIEditorButtonClick);
		MenuButton(menu, "ExtrasButton", menu.OnExtrasButtonClick);
		MainMenuScreen2 home = Add<MainMenuScreen2>();
		home.Set("tutorialButton", MenuButton(home, "TutorialButton", home.OnTutorialButtonClick))
			.Set("campaignButton", MenuButton(home, "CampaignButton", home.OnCampaignButtonClick))
			.Set("multiplayerButton", MenuButton(home, "MultiplayerButton", home.OnMultiplayerButtonClick));
		MenuButton(home, "QuitButton", home.OnQuitButtonClick);
		Add<OptionsMenu>();
		Add<MatchStatusPanel>();
		Add<BgmVolumeSetting>();
		ConsoleCommands commands = Add<ConsoleCommands>();
		MenuButton(commands, "BugReportButton", commands.OnBugReportButtonClick);
	}

	// a button of the screen whose click calls the handler, as the scene file wires it
	static RectTransform MenuButton(Component screen, string name, UnityAction onClick)
	{
		Button button = New<Button>(screen.transform, name);
		UnityEventTools.AddPersistentListener(button.onClick, onClick);
		return button.GetComponent<RectTransform>();
	}

	// the settings screen, its quality and language lists with their option prefabs
	static void Settings()
	{
		AudioAndGameSettingsScreen settings = Add<AudioAndGameSettingsScreen>();
		ListOf<StringOption>(settings, "qualityList", Option<QualityOptionItem>("QualityOption"));
		ListOf<OptionButtonItem>(settings, "languageList", Option<LanguageOptionView>("LanguageOption"));
	}

	// a list of the screen, given its element prefab
	static T ListOf<T>(Component screen, string field, GameObject elementPrefab) where T : Component
	{
		T list = New<T>(screen.transform, field).Set("elementPrefab", elementPrefab);
		screen.Set(field, Wire(list, 1));
		return list;
	}

	// an option prefab: a button, its label and the toggle showing the selected option
	static GameObject Option<T>(string name) where T : Component
	{
		T option = Prefab<T>(name);
		option.gameObject.AddComponent<Button>();
		return option.gameObject;
	}

	// the solo menu: its chapter and mission lists' element prefabs, each a button calling the element's OnClick
	static void SoloMenu()
	{
		ChapterRewardView campaignChapter = Prefab<ChapterRewardView>("CampaignChapter");
		campaignChapter.gameObject.AddComponent<ChapterTooltipProvider>();
		StubMenuItem tutorialChapter = Prefab<StubMenuItem>("TutorialChapter");
		StubMenuEntry sandboxChapter = Prefab<StubMenuEntry>("SandboxChapter");
		CampaignLevelButton campaignMission = Prefab<CampaignLevelButton>("CampaignMission");
		ItemActionButton tutorialMission = Prefab<ItemActionButton>("TutorialMission");
		LockableModeButton sandboxMission = Prefab<LockableModeButton>("SandboxMission");
		Add<GameModeMenu>()
			.Set("campaignChapterUIListElementPfb", Clicked(campaignChapter, campaignChapter.OnClick))
			.Set("tutorialChapterUIListElementPfb", Clicked(tutorialChapter, tutorialChapter.OnClick))
			.Set("sandboxChapterUIListElementPfb", Clicked(sandboxChapter, sandboxChapter.OnClick))
			.Set("campaignMissionUIListElementPfb", Clicked(campaignMission, campaignMission.OnClick))
			.Set("tutorialMissionUIListElementPfb", Clicked(tutorialMission, tutorialMission.OnClick))
			.Set("sandboxMissionUIListElementPfb", Clicked(sandboxMission, sandboxMission.OnClick));
	}

	// a list element prefab whose button calls the element's click handler
	static GameObject Clicked(Component item, UnityAction onClick)
	{
		UnityEventTools.AddPersistentListener(item.gameObject.AddComponent<Button>().onClick, onClick);
		return item.gameObject;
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

	// the match: its controller, the game screen, the camera, the map selector and generator
	static void Match()
	{
		Add<CameraDirector>();
		Add<MapGenerator>();
		Add<MapSelector>();
		Add<MapConfigLoader>().Set("config", Assets.Load<MapsConfig>());
		MatchController2 match = Add<MatchController2>();
		Add<AiEditorScreen>();
		match.Set("entityViewerPrefabs", new EntityViewerBase[] { Prefab<BotViewer>("BotViewer") });
	}

	// the multiplayer hub with its lists' element prefabs (a match row's buttons call its handlers), its popups and panels
	static void Multiplayer()
	{
		MultiplayerMatchUIListElement match = Prefab<MultiplayerMatchUIListElement>("MatchRow");
		Clicked(match, "replayButton", match.OnReplayButtonClick);
		Clicked(match, "deployButton", match.OnDeployButtonClick);
		Clicked(match, "tournamentButton", match.OnTournamentButtonClick);
		Clicked(match, "deleteButton", match.OnDeleteButtonClick);
		Clicked(match, "privateInvitationButton", match.OnPrivateInvitationButtonClick);
		Clicked(match, "sandboxButton", match.OnSandboxButtonClick);
		MultiplayerScreen screen = Add<MultiplayerScreen>();
		ListOf<SelectableItemList>(screen, "matchList", match.gameObject);
		ListOf<LeagueEntryCollection>(screen, "leaderboardPlayerList", Prefab<LeaderboardPlayerRow>("LeaderboardRow").gameObject);
		ListOf<ChapterRowView>(screen, "tournamentList", Prefab<PlayerRowView>("TournamentRow").gameObject);
		Add<MatchSetupPopup>();
		Add<RewardPanel>();
		Add<SurveyDialog>();
		Add<LevelProgressPanel>();
	}

	// a button of the prefab whose click calls the handler
	static void Clicked(Component owner, string field, UnityAction onClick)
	{
		ActionButton button = New<ActionButton>(owner.transform, field);
		UnityEventTools.AddPersistentListener(button.GetComponent<Button>().onClick, onClick);
		owner.Set(field, button);
	}

	static void Tutorial()
	{
		Add<TutorialManager>();
	}
}
