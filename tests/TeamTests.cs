using System.Collections.Generic;
using System.IO;
using Gladiabots;
using Opencoding.Console;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The team setup scene as the menus scene holds it: the screen, its panels, the bot slots of the 3D scene,
// and the services they reach (match controller, repositories, skin customizer, stores)
public class TeamScene {
	public TeamSetupScreen Screen;
	public BotSlotController Slots;
	public BotClassSelectPanel ClassPanel;
	public AISelectPanel AIPanel;
	public FolderNodeList Folders;
	public SkinCustomizationScreen SkinPanel;
	public ActionButton Ready, Back;
	public Text PointsText;
	public ActionButton UnlockSkinButton;
	public Text UnlockPriceText;
	public RectTransform ErrorGroup;
	public Text ErrorText;
	public BotClass Assault, Shotgun;
	public AiBehaviorTree RushAI, CampAI;
	public CustomizationItemsConfig Skins;
	public Material OriginalMaterial;
	public readonly List<string> Calls = new List<string>();

	static GameObject root;

	public static T Add<T>(string name = null, Transform parent = null) where T : Component {
		var go = new GameObject(name ?? typeof(T).Name);
		go.transform.SetParent(parent != null ? parent : root.transform, false);
		return go.AddComponent<T>();
	}

	static T Widget<T>(string name) where T : Component {
		T widget = Add<T>(name);
		if (typeof(ActionButton).IsAssignableFrom(typeof(T))) widget.gameObject.AddComponent<Button>();
		if (typeof(ModeToggle).IsAssignableFrom(typeof(T))) widget.gameObject.AddComponent<Toggle>();
		return widget;
	}

	static TextLabel Label(string name, string category = null, string key = null) {
		TextLabel label = Add<TextLabel>(name);
		label.gameObject.AddComponent<Text>();
		if (key != null) label.Set("category", category).Set("key", key);
		return label;
	}

	static T Panel<T>(string name) where T : Component {
		var go = new GameObject(name);
		go.transform.SetParent(root.transform, false);
		go.AddComponent<Animator>();
		return go.AddComponent<T>();
	}

	static BotClass Class(string name, int id, float maxShare) {
		return new BotClass { Name = name, ID = id, MoveInterval = maxShare, Health = 100 };
	}

	public static TeamScene Create(string textsPath) {
		var scene = new TeamScene();
		root = new GameObject("Menus");
		root.SetActive(false); // loaded with its serialized fields, then awoken

		// services and stores, as the boot scene holds them (player/BootScene.cs), configs made here
		Add<DebugConsole>();
		Add<UrlBuilder>();
		Add<LanguageManager>().Set("textsPath", textsPath)
			.Set("supportedLanguages", new List<string> { "en" }).Set("languageLocalNames", new[] { "English" });
		Add<LocalizationKeyProvider>();
		Add<DeviceReporter>();
		Add<PageCache>();
		Add<SessionManager2>();
		Add<SessionManager3>();
		Add<MultiplayerService>();
		Add<AnalyticsService>();
		Add<AudioManager>();
		Add<DemoTextProvider>();
		Add<DemoController>();
		Add<DaemonMatchWatcher>();
		Add<DialogService>();
		Add<DialogManager>();
		Add<GameServerController>();
		Add<DialogScreen>();
		Add<MatchResultReporter>();
		Add<SelectionManager>();
		Add<AIStorageManager>();
		Add<TutorialMissionManager>().Set("config", ScriptableObject.CreateInstance<TutorialMissionsConfig>());
		Add<ConditionGate>();
		CampaignManager campaign = Add<CampaignManager>().Set("config", ScriptableObject.CreateInstance<CampaignMissionsConfig>());
		Add<MissionStorageHub>().Set("storageManagers", new[] { campaign });
		Add<FeatureConfigManager>();
		Add<FeatureUnlockManager>();
		Add<TutorialManager>()
			.Set("uiHighlighterSync", Add<RectPanelBase>("UIHighlighter"))
			.Set("worldHighlighterSync", Add<TransformPanelBase>("WorldHighlighter"))
			.Set("highlighterMessageGroup", Add<ActivatableBehaviour>("HighlighterMessage"));
		Add<InputBlocker>();
		Add<SettingsManager>();
		Add<UnlockPointsPanel>().Set("iapProductList", Add<StringRegistry>("IapProducts")).Set("steamDLCButton", Add<RectTransform>("SteamDLCButton"))
			.gameObject.SetActive(false);
		Add<ServiceLocator>();
		Add<ServiceLocator2>();

		// configs
		var gameConfig = ScriptableObject.CreateInstance<GladiabotsGameConfig>();
		gameConfig.MatchModeConfigs = new[] { new GladiabotsGameConfig.MatchModeConfig { Mode = Match.GameMode.Collection, TeamSize = 3 } };
		scene.OriginalMaterial = new Material((Shader)null) { name = "BotOriginal" };
		gameConfig.LocomotionModulePrefabs = new[] { Model<CharacterAnimationDriver>("Wheels", scene.OriginalMaterial), Model<CharacterAnimationDriver>("Tracks", scene.OriginalMaterial) };
		gameConfig.WeaponModulePrefabs = new[] { Model<WeaponFeedback>("Gun", scene.OriginalMaterial) };
		Add<SharedConfigManager>()
			.Set("gameConfig", gameConfig)
			.Set("appConfig", AppConfig())
			.Set("editorConfig", ScriptableObject.CreateInstance<GladiabotsEditorConfig>())
			.Set("defaultSharedConfig", SharedConfig());

		scene.Assault = Class("Assault", 1, 0.75f);
		scene.Shotgun = Class("Shotgun", 2, 0.75f);
		var classes = ScriptableObject.CreateInstance<BotClassesConfig>();
		classes.Objects = new List<BotClass> { scene.Assault, scene.Shotgun };
		Add<BotClassRepository>().Set("config", classes);
		var models = ScriptableObject.CreateInstance<BotModelsConfig>();
		models.Objects = new List<BotModel> {
			new BotModel { Name = "AssaultModel", ID = 1, ClassName = "Assault", LocomotionModel = "Wheels", WeaponModel = "Gun" },
			new BotModel { Name = "ShotgunModel", ID = 2, ClassName = "Shotgun", LocomotionModel = "Tracks", WeaponModel = "Gun" },
		};
		Add<BotModelManager>().Set("config", models);
		scene.Skins = SkinsConfig(scene.OriginalMaterial);
		Add<SkinCustomizer>().Set("config", scene.Skins).Set("botSkinMaterial", scene.OriginalMaterial);

		var controller = Add<MatchController2>("MatchController");
		controller.Set("gameScreenAIDebuggerContainer", Add<ActivatableBehaviour>("AIDebuggerContainer"));

		// header and footer the screen lays itself out around
		Add<MainMenuScreen>();
		Add<MatchStatusPanel>()
			.Set("playerNameLabel", Label("PlayerName"))
			.Set("playerIcon", Add<Image>("PlayerIcon"))
			.Set("globalRankLabel", Label("GlobalRank"))
			.Set("leagueRankLabel", Label("LeagueRank"));

		// the 3D scene: bot slots
		var slotPrefab = new GameObject("BotSlot");
		var rotator = new GameObject("Rotator").AddComponent<CameraRotator>();
		rotator.transform.SetParent(slotPrefab.transform, false);
		var camContainer = new GameObject("BotCam");
		camContainer.transform.SetParent(slotPrefab.transform, false);
		var aiLabel = new GameObject("AILabel").AddComponent<TextLabel>();
		aiLabel.gameObject.AddComponent<Text>();
		aiLabel.transform.SetParent(slotPrefab.transform, false);
		slotPrefab.AddComponent<SceneBotController>()
			.Set("rotator", rotator)
			.Set("botCamContainer", camContainer)
			.Set("selectCollider", slotPrefab.AddComponent<BoxCollider>())
			.Set("teamCamGroupRefTfm", slotPrefab.transform)
			.Set("aiLabel", aiLabel)
			.Set("focusedLayer", "Focused")
			.Set("unfocusedLayer", "Default");
		slotPrefab.SetActive(false);
		var sceneContainer = new GameObject("TeamScene");
		sceneContainer.transform.SetParent(root.transform, false);
		scene.Slots = Add<BotSlotController>()
			.Set("botSlotsContainer", sceneContainer.transform)
			.Set("botSlotPrefab", slotPrefab)
			.Set("botSlotColumnPadding", new Vector3(2f, 0f, 0f))
			.Set("botSlotRowPadding", new Vector3(0f, 0f, 2f))
			.Set("targetRatio", 3f)
			.Set("teamViewMaxBotCount", 5)
			.Set("menusCMCam", new GameObject("MenusCam"))
			.Set("teamCMCam", new GameObject("TeamCam"))
			.Set("sceneContainer", sceneContainer);

		// panels
		scene.ClassPanel = Panel<BotClassSelectPanel>("BotClassPanel")
			.Set("botClassList", Add<BotClassList>().Set("elementPrefab", ClassItemPrefab()))
			.Set("classStatsLabel", Label("ClassStats"))
			.Set("selectedButtonLabel", Label("SelectedClass"));
		scene.AIPanel = Panel<AISelectPanel>("AIPanel")
			.Set("aiFolderList", scene.Folders = Add<FolderNodeList>().Set("elementPrefab", FolderPrefab()))
			.Set("addAIButton", Widget<ActionButton>("AddAIButton"))
			.Set("selectedButtonLabel", Label("SelectedAI"));
		scene.SkinPanel = CreateSkinPanel(scene);

		// the screen
		scene.Ready = Widget<ActionButton>("ReadyButton");
		scene.Back = Widget<ActionButton>("BackButton");
		scene.ErrorGroup = Add<RectTransform>("CompositionError");
		TextLabel errorLabel = Label("CompositionErrorLabel", "TeamSetup", "TeamCompositionError");
		scene.ErrorText = errorLabel.GetComponent<Text>();
		TextLabel pointsLabel = Label("UnlockPoints");
		scene.PointsText = pointsLabel.GetComponent<Text>();
		var setups = new[] { Widget<ModeToggle>("0"), Widget<ModeToggle>("1"), Widget<ModeToggle>("2") };
		scene.Screen = Add<TeamSetupScreen>()
			.Set("teamSetupScene", scene.Slots)
			.Set("needTeamSetupScene", true)
			.Set("readyButton", scene.Ready)
			.Set("readyButtonContainer", Add<RectTransform>("ReadyContainer"))
			.Set("previousBotButton", Widget<ActionButton>("PreviousBot"))
			.Set("nextBotButton", Widget<ActionButton>("NextBot"))
			.Set("backButton", scene.Back)
			.Set("unlockPointsUI", Add<PointsPurchaseView>().Set("pointsLabel", pointsLabel))
			.Set("setupTogglesContainer", Add<RectTransform>("Setups"))
			.Set("setupToggles", setups)
			.Set("matchModesTogglesContainer", Add<RectTransform>("MatchModes"))
			.Set("collectionModeToggle", Widget<ModeToggle>("Collection"))
			.Set("dominationModeToggle", Widget<ModeToggle>("Domination"))
			.Set("eliminationModeToggle", Widget<ModeToggle>("Elimination"))
			.Set("botClassListPanel", scene.ClassPanel)
			.Set("teamCompositionErrorGroup", scene.ErrorGroup)
			.Set("teamCompositionErrorLabel", errorLabel)
			.Set("customizationPanel", scene.SkinPanel)
			.Set("aiListPanel", scene.AIPanel);
		scene.Screen.gameObject.SetActive(false);

		// the scene's button wiring
		scene.Ready.GetComponent<Button>().onClick.AddListener(scene.Screen.OnReadyButtonClick);
		scene.Back.GetComponent<Button>().onClick.AddListener(scene.Screen.OnBackButtonClick);
		root.SetActive(true);

		// AIs the player made, in two folders
		scene.RushAI = new AiBehaviorTree("Attack/Rush");
		scene.CampAI = new AiBehaviorTree("Defense/Camp");
		AIStorageManager.Instance.Add(scene.RushAI, false);
		AIStorageManager.Instance.Add(scene.CampAI, false);

		return scene;
	}

	static GameObject Prefab(string name) {
		var prefab = new GameObject(name);
		prefab.SetActive(false);
		return prefab;
	}

	static T Child<T>(GameObject parent, string name) where T : Component {
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	// a folder of the AI list: its name, and the list of its AIs (an AI element is a button)
	static GameObject FolderPrefab() {
		GameObject aiItem = Prefab("AIItem");
		aiItem.AddComponent<Button>();
		aiItem.AddComponent<AIListItem>()
			.Set("nameLabel", Child<Text>(aiItem, "Name"))
			.Set("advancedToggle", Child<ModeToggle>(aiItem, "Toggle"));
		GameObject folder = Prefab("AIFolder");
		TextLabel label = Child<TextLabel>(folder, "Name");
		label.gameObject.AddComponent<Text>();
		AINodeList ais = Child<AINodeList>(folder, "AIs").Set("elementPrefab", aiItem);
		folder.AddComponent<AIFolderItem>().Set("label", label).Set("aiList", ais);
		return folder;
	}

	static GameObject ClassItemPrefab() {
		GameObject item = Prefab("BotClassItem");
		item.AddComponent<Button>();
		TextLabel label = Child<TextLabel>(item, "Name");
		label.gameObject.AddComponent<Text>();
		item.AddComponent<MapSelectionItem>().Set("nameLabel", label).Set("lockedTag", Child<RectTransform>(item, "Locked"))
			.Set("advancedToggle", Child<ModeToggle>(item, "Toggle"));
		return item;
	}

	static GladiabotsConfig AppConfig() {
		var config = ScriptableObject.CreateInstance<GladiabotsConfig>();
		config.PlayerIcons = new GladiabotsConfig.PlayerIconConfig[0];
		return config;
	}

	// the prices of the customization items by tier, as the server's shared config sets them
	public static readonly int[] TierPrices = { 100, 250 };
	public const int InitUnlockPoints = 150;

	static DefaultSharedConfig SharedConfig() {
		var shared = ScriptableObject.CreateInstance<DefaultSharedConfig>();
		shared.Config.Version = 1;
		shared.Config.InitUnlockPoints = InitUnlockPoints;
		shared.Config.CustomizationItemCategories = new[] {
			new SharedConfigManager.CustomizationItemCategory { Category = "SkinColorPattern", TierPrices = TierPrices },
			new SharedConfigManager.CustomizationItemCategory { Category = "SkinColor", TierPrices = TierPrices },
			new SharedConfigManager.CustomizationItemCategory { Category = "SkinTexture", TierPrices = TierPrices },
		};
		return shared;
	}

	static GameObject Model<T>(string name, Material original) where T : BotAnimator {
		var model = new GameObject(name);
		var mesh = new GameObject("Mesh");
		mesh.transform.SetParent(model.transform, false);
		mesh.AddComponent<MeshRenderer>().sharedMaterials = new[] { original };
		model.AddComponent<T>()
			.Set("modelAnimator", model.AddComponent<Animator>())
			.Set("meshRndsController", model.AddComponent<MeshColorController>())
			.Set("proceduralAnimations", new ProceduralAnimation[0]);
		return model;
	}

	static SkinPattern.SkinColor Color(string name, byte r, byte g, byte b, int tier = 0) {
		return new SkinPattern.SkinColor { Variant = name, Color = new Color32(r, g, b, 255), Tier = tier };
	}

	static CustomizationItemsConfig SkinsConfig(Material original) {
		var config = ScriptableObject.CreateInstance<CustomizationItemsConfig>();
		config.OriginalMaterial = original;
		config.SkinColorPatterns = new[] {
			new SkinPattern.PatternInfo { Variant = "Plain", PatternId = 1, Version = 2, Rank = 4, Thumbnails = new SkinPattern.PatternInfo.BotClassThumbnail[0] },
			new SkinPattern.PatternInfo { Variant = "Stripes", PatternId = 2, Version = 4, Rank = 4, Tier = 1, Thumbnails = new SkinPattern.PatternInfo.BotClassThumbnail[0] },
		};
		config.SkinBaseColors = new[] {
			new SkinPattern.ColorGroup { Variant = "Greys", Tier = 0, Colors = new[] { Color("White", 255, 255, 255), Color("Black", 0, 0, 0) } },
			new SkinPattern.ColorGroup { Variant = "Reds", Tier = 1, Colors = new[] { Color("Red", 200, 0, 0, 1), Color("Pink", 255, 128, 128, 1) } },
		};
		var texture = new Texture2D(4, 4);
		config.SkinTextures = new[] {
			new SkinPattern.SkinTexture { Variant = "Smooth", Texture = texture },
			new SkinPattern.SkinTexture { Variant = "Camo", Texture = texture, Tier = 1 },
		};
		var slot = new Match.TeamSlot { Loadout = new CharacterSkin {
			Key = new CharacterSkin.SkinKey { Name = "Plain" },
			Head = Layer("FFFFFF", "000000", "Smooth"), Torso = Layer("000000", "FFFFFF", "Smooth"),
			Legs = Layer("FFFFFF", "FFFFFF", "Smooth"), Feet = Layer("000000", "000000", "Smooth"),
		} };
		config.DefaultPlayerCustomizationConfigs = new[] {
			new CustomizationItemsConfig.TeamCustomization { Side = Match.GameMode.Collection, Items = new[] { slot, slot, slot } },
		};
		config.DefaultOpponentCustomizationConfigs = config.DefaultPlayerCustomizationConfigs;
		return config;
	}

	static CharacterSkin.SkinLayer Layer(string color, string altColor, string texture) {
		return new CharacterSkin.SkinLayer(new CharacterSkin.TintSetting { ColorName = color }, new CharacterSkin.TintSetting { ColorName = altColor },
			new CharacterSkin.SpriteTransform { Name = texture });
	}

	static SkinCustomizationScreen CreateSkinPanel(TeamScene scene) {
		TextLabel price = Label("UnlockPrice");
		scene.UnlockPriceText = price.GetComponent<Text>();
		var images = new Image[4];
		var altImages = new Image[4];
		var altButtons = new ActionButton[4];
		var textures = new TiledImage[4];
		var groups = new RectTransform[4];
		for (int i = 0; i < 4; i++) {
			images[i] = Add<Image>("Color" + (i + 1));
			altImages[i] = Add<Image>("AltColor" + (i + 1));
			altButtons[i] = Widget<ActionButton>("AltColorButton" + (i + 1));
			textures[i] = Add<TiledImage>("Texture" + (i + 1));
			RawImage raw = textures[i].gameObject.AddComponent<RawImage>();
			textures[i].Set("rawImage", raw).Set("imgRT", textures[i].GetRectTransform()).Set("tilingFactor", 1f);
			groups[i] = Add<RectTransform>("ColorSlot" + (i + 1));
		}
		return Panel<SkinCustomizationScreen>("SkinPanel")
			.Set("colorPatternImg", Add<Image>("Pattern"))
			.Set("colorPatternList", Add<ItemListView2>("PatternList"))
			.Set("colorSlotGroups", groups)
			.Set("colorSlotColorImgs", images)
			.Set("colorSlotColorAltImgs", altImages)
			.Set("colorSlotColorAltButtons", altButtons)
			.Set("skinColorList", Add<ButtonListView>("ColorList"))
			.Set("skinColorListPosRT", Add<RectTransform>("ColorListPos"))
			.Set("colorSlotsSkinColorListRelPos", new ColorPalette.RelativePosition[4])
			.Set("skinColorEmissionSB", Add<Scrollbar>("Emission"))
			.Set("colorEmissionRange", new Vector2(0f, 2f))
			.Set("colorSlotTextureImgs", textures)
			.Set("skinTextureList", Add<ItemSlotList>("TextureList"))
			.Set("skinTextureListPosRT", Add<RectTransform>("TextureListPos"))
			.Set("colorSlotsSkinTextureListRelPos", new ColorPalette.RelativePosition[4])
			.Set("skinTextureScalingSB", Add<Scrollbar>("Scaling"))
			.Set("skinTextureMoveSpeedXSB", Add<Scrollbar>("MoveSpeedX"))
			.Set("skinTextureMoveSpeedYSB", Add<Scrollbar>("MoveSpeedY"))
			.Set("textureScalingRange", new Vector2(-1f, 1f))
			.Set("textureMoveSpeedRange", new Vector2(-1f, 1f))
			.Set("unlockSkinButton", scene.UnlockSkinButton = Widget<ActionButton>("UnlockSkin"))
			.Set("unlockButtonLabel", price)
			.Set("unlockExclusiveSkinsButton", Widget<ActionButton>("UnlockExclusive"))
			.Set("advancedSkinsLockTags", new RectTransform[0])
			.Set("applyToTeamButton", Widget<ActionButton>("ApplySkinToTeam"))
			.Set("selectedButtonLabel", Label("SelectedSkin"));
	}
}

// A team scene with the game's server stand-in
public abstract class TeamTest : GameTest {
	protected readonly GameServerStub Server = GameServerStub.Start(0);
	protected readonly TeamScene Scene;

	protected TeamTest() {
		Server.State.InitialUnlockPoints = TeamScene.InitUnlockPoints;
		foreach (string category in new[] { "SkinColorPattern", "SkinColor", "SkinTexture" }) Server.State.TierPrices[category] = TeamScene.TierPrices;
		System.Environment.SetEnvironmentVariable("GLADIABOTS_SERVER_URL", Server.Url);
		Directory.CreateDirectory(DataPath);
		string texts = Path.Combine(DataPath, "texts.json");
		File.WriteAllText(texts, "{\"en\":{\"TeamSetup\":{\"TeamCompositionError\":\"Too many {0}: {1}% at most\"}}}");
		Scene = TeamScene.Create(texts);
	}

	public override void Dispose() {
		base.Dispose();
		Server.Dispose();
	}
}

public class TeamSetupTests : TeamTest {

	// the locomotion model a bot slot of the 3D scene shows
	static string Model(TeamScene scene, int slot) {
		return scene.Slots.GetBotSlot(slot).GetComponentInChildren<CharacterAnimationDriver>().name.Replace("(Clone)", "");
	}

	// the element of an AI in a folder of the AI panel
	static AIListItem AIItem(TeamScene scene, string folder, AiBehaviorTree ai) {
		for (int i = 0; i < scene.Folders.GetItemCount(); i++) {
			var folderItem = (AIFolderItem)scene.Folders.GetItemAt(i);
			if (folderItem.GetKey() != folder) continue;
			ListViewBase<AiBehaviorTree> ais = folderItem.GetItemSource();
			for (int j = 0; j < ais.GetItemCount(); j++)
				if (ais.GetItemAt(j).GetItem() == ai) return (AIListItem)ais.GetItemAt(j);
		}
		return null;
	}

	[Fact]
	public void TeamSetupAppliesClassAIAndPresetAndChecksTheComposition() {
		TeamScene scene = Scene;
		bool ready = false, back = false;
		scene.Screen.ShowForGameType(null, MatchController2.GameMode2.Campaign, Match.GameMode.Collection, 1, null, () => ready = true, () => back = true);
		PlayerLoop.RunFrames(2);

		Assert.True(scene.Screen.IsShown());
		for (int i = 0; i < 3; i++) Assert.True(scene.Slots.GetBotSlot(i).gameObject.activeSelf);

		// the first bot: the AIs by folder, its own one selected
		scene.Screen.OnBotClick(0);
		AIListItem rush = AIItem(scene, "Attack", scene.RushAI);
		Assert.True(rush.IsSelected);

		// the whole team to shotgun: refused (at most three quarters of a class)
		scene.ClassPanel.ShowBotClass(scene.Shotgun);
		scene.ClassPanel.OnApplyToTeamButtonClick();
		Assert.True(scene.ErrorGroup.gameObject.activeSelf);
		Assert.Equal("Too many Shotgun: 75% at most", scene.ErrorText.text);

		// one bot to assault, with another AI: accepted
		scene.ClassPanel.SelectBotClass(scene.Assault);
		AIListItem camp = AIItem(scene, "Defense", scene.CampAI);
		camp.GetComponent<Button>().onClick.Invoke();
		Assert.False(scene.ErrorGroup.gameObject.activeSelf);
		PlayerLoop.RunFrame();
		Assert.Equal("Defense/Camp", scene.Slots.GetBotSlot(0).GetComponentInChildren<Text>(true).text);
		Assert.Equal(new[] { "Wheels", "Tracks", "Tracks" }, new[] { Model(scene, 0), Model(scene, 1), Model(scene, 2) });

		// a second preset starts from the default team, and the first one comes back
		scene.Screen.OnBackButtonClick();
		scene.Screen.OnSetupButtonClick("2");
		Assert.Equal("2", scene.Screen.ConfigName);
		Assert.Null(MatchController2.Instance.LoadPlayerConfig("2", Match.GameMode.Collection, 1).Slots[0].WeaponName);
		scene.Screen.OnSetupButtonClick("0");
		PlayerLoop.RunFrame();
		Assert.Equal("Wheels", Model(scene, 0));
		Match.TeamSetup2 setup = MatchController2.Instance.LoadPlayerConfig("0", Match.GameMode.Collection, 1);
		Assert.Equal(new[] { "Assault", "Shotgun", "Shotgun" }, System.Array.ConvertAll(setup.Slots, s => s.WeaponName));
		Assert.Equal(scene.CampAI.ID, setup.Slots[0].BotId);

		scene.Ready.GetComponent<Button>().onClick.Invoke();
		scene.Back.GetComponent<Button>().onClick.Invoke();
		Assert.True(ready);
		Assert.True(back);
		Assert.False(scene.Screen.IsShown());
	}
}

public class SkinTests : TeamTest {

	static SkinPattern.SkinColor Color(TeamScene scene, string name) {
		foreach (SkinPattern.ColorGroup group in scene.Skins.SkinBaseColors)
			foreach (SkinPattern.SkinColor color in group.Colors)
				if (color.Variant == name) return color;
		return null;
	}

	// the skin saved for a bot of the shown team
	static CharacterSkin Saved(int slot) {
		return MatchController2.Instance.LoadPlayerConfig("0", Match.GameMode.Collection, 1).Slots[slot].Loadout;
	}

	// the material of the bot shown on a slot of the 3D scene
	static Material Shown(TeamScene scene, int slot) {
		return scene.Slots.GetBotSlot(slot).GetComponentInChildren<MeshRenderer>().sharedMaterials[0];
	}

	[Fact]
	public void SkinChangesArePreviewedSavedCopiedAppliedToTheTeamAndUnlockedWithPoints() {
		TeamScene scene = Scene;
		SkinCustomizationScreen skins = scene.SkinPanel;
		scene.Screen.ShowForGameType(null, MatchController2.GameMode2.Campaign, Match.GameMode.Collection, 1, null, () => { }, () => { });
		PlayerLoop.RunFrames(2);
		scene.Screen.OnBotClick(0);
		skins.OnSelectButtonClick();

		// colour, emission, texture and its scale of the first bot: shown on it and saved
		skins.OnColorSlotColorButtonClick(1);
		skins.ApplyColorOption(Color(scene, "Black"));
		skins.OnSkinColorEmissionScrollbarChanged(0.5f);
		skins.OnColorSlotTextureButtonClick(2);
		skins.OnSkinTextureScalingScrollbarChanged(1f);
		Material shown = Shown(scene, 0);
		Assert.Equal((Color)new Color32(0, 0, 0, 255), shown.GetColor("_Color1"));
		Assert.Equal(1f, shown.GetFloat("_Color1Emission"));
		Assert.Equal(0.1f, shown.GetFloat("_Texture2Scale"), 4);
		Assert.Equal("000000", Saved(0).Head.PrimaryTint.ColorName);
		Assert.Equal(1f, Saved(0).Head.PrimaryTint.Intensity);
		Assert.Equal(1f, Saved(0).Torso.Decal.Scale);

		// copy the first colour slot onto the third, then the skin onto the whole team
		skins.OnCopySkinColorButtonClick(1);
		skins.OnPasteSkinColorButtonClick(3);
		Assert.Equal("000000", Saved(0).Legs.PrimaryTint.ColorName);
		skins.OnApplyToTeamButtonClick();
		Assert.Equal("000000", Saved(2).Head.PrimaryTint.ColorName);
		Assert.Equal((Color)new Color32(0, 0, 0, 255), Shown(scene, 2).GetColor("_Color3"));

		// randomised among the unlocked items only: still usable
		skins.OnRandomizeUnlockedSkinButtonClick();
		Assert.Equal("Plain", Saved(0).Key.Name);

		// red and pink cost more points than the player has: the store opens, they stay locked
		skins.OnColorSlotColorButtonClick(1);
		skins.ApplyColorOption(Color(scene, "Red"));
		skins.OnColorSlotColorAltButtonClick(1);
		skins.ApplyColorOption(Color(scene, "Pink"));
		Assert.True(scene.UnlockSkinButton.IsShown());
		Assert.Equal("200", scene.UnlockPriceText.text);
		skins.OnUnlockSkinButtonClick();
		Assert.Contains("TeamSetupScreen_UnlockSkinButton", Application.lastOpenedUrl);
		Assert.False(ConditionGate.Instance.HasKey("SkinColor_Red"));

		// red alone: the server takes the points and unlocks it, the skin is saved
		skins.ApplyColorOption(Color(scene, "White"));
		skins.OnUnlockSkinButtonClick();
		DialogService.Instance.Confirm();
		Assert.True(PlayerLoop.RunUntil(() => ConditionGate.Instance.HasKey("SkinColor_Red"), 2000));
		Assert.Equal("50", scene.PointsText.text);
		Assert.Equal("C80000", Saved(0).Head.PrimaryTint.ColorName);
		Assert.False(scene.UnlockSkinButton.IsShown());
	}
}
