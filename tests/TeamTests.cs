using System.Collections.Generic;
using System.IO;
using Gladiabots;
using Opencoding.Console;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The team setup part of the game scene, on top of the booted game (player/BootScene.cs): the screen, its panels,
// the bot slots of the 3D scene, and the services they reach that the boot scene does not hold (match controller,
// tutorial and feature locks, skin customizer, team setups store); configs from data/, art (prefabs, textures,
// materials) made here
public class TeamScene {
	public TeamSetupScreen Screen;
	public BotSlotController Slots;
	public BotClassSelectPanel ClassPanel;
	public AISelectPanel AIPanel;
	public FolderNodeList Folders;
	public SkinCustomizationScreen SkinPanel;
	public ActionButton Ready, Back;
	public RectTransform ErrorGroup;
	public Text ErrorText;
	public Text PointsText;
	public ActionButton UnlockSkinButton;
	public ButtonListView ColorList;
	public Text UnlockPriceText;
	public AiBehaviorTree RushAI, CampAI;
	public CustomizationItemsConfig Skins;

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

	public static TeamScene Create() {
		var scene = new TeamScene();
		root = new GameObject("Game");
		root.SetActive(false); // loaded with its serialized fields, then awoken

		// services and stores of the game scene
		Add<UrlBuilder>();
		Add<SessionManager2>();
		Add<SessionManager3>();
		Add<FeatureConfigManager>();
		Add<FeatureUnlockManager>();
		Add<TutorialManager>()
			.Set("uiHighlighterSync", Add<RectPanelBase>("UIHighlighter"))
			.Set("worldHighlighterSync", Add<TransformPanelBase>("WorldHighlighter"))
			.Set("highlighterMessageGroup", Add<ActivatableBehaviour>("HighlighterMessage"));
		Add<InputBlocker>();
		Add<SettingsManager>();
		Add<ServiceLocator2>();
		Add<UnlockPointsPanel>().Set("iapProductList", Add<StringRegistry>("IapProducts")).Set("steamDLCButton", Add<RectTransform>("SteamDLCButton"))
			.gameObject.SetActive(false);
		Add<MatchController2>("MatchController")
			.Set("gameScreenAIDebuggerContainer", Add<ActivatableBehaviour>("AIDebuggerContainer"));

		// the texts (the boot scene gives their path to the plain localization service, not to the language manager)
		LanguageManager.Instance.Set("textsPath", Path.Combine(Assets.DataPath, "texts.json")).UpdateLocalizationData();

		// configs: the shared config the game ships with, the bot prefabs, the skins' textures and materials
		SharedConfigManager.Instance.Set("defaultSharedConfig", Assets.Load<DefaultSharedConfig>());
		var original = new Material((Shader)null) { name = "BotOriginal" };
		GladiabotsGameConfig gameConfig = SharedConfigManager.Instance.GameConfig;
		gameConfig.LocomotionModulePrefabs = new[] { Model<CharacterAnimationDriver>("Wheels", original), Model<CharacterAnimationDriver>("Legs", original),
			Model<CharacterAnimationDriver>("Tracks", original), Model<CharacterAnimationDriver>("Hover", original) };
		gameConfig.WeaponModulePrefabs = new[] { Model<WeaponFeedback>("AssaultRifle", original), Model<WeaponFeedback>("Shotgun", original),
			Model<WeaponFeedback>("MachineGun", original), Model<WeaponFeedback>("SniperRifle", original) };
		scene.Skins = Assets.Load<CustomizationItemsConfig>();
		scene.Skins.OriginalMaterial = original;
		foreach (SkinPattern.SkinTexture texture in scene.Skins.SkinTextures) texture.Texture = new Texture2D(64, 64);
		Add<SkinCustomizer>().Set("config", scene.Skins).Set("botSkinMaterial", original);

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
		TextLabel errorLabel = Label("CompositionErrorLabel", "TeamSetup", "InvalidTeamCompositionError_Message");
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
		PlayerLoop.RunFrame();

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

	// an item of a skin list: its picture, its price while locked
	static GameObject SkinItemPrefab<T>(string name, string pictureField) where T : Component {
		GameObject item = Prefab(name);
		item.AddComponent<Button>();
		TextLabel price = Child<TextLabel>(item, "Price");
		price.gameObject.AddComponent<Text>();
		Component picture = pictureField == "img" ? Child<TiledImage>(item, "Picture") : (Component)Child<Image>(item, "Picture");
		if (picture is TiledImage tiled) tiled.Set("rawImage", tiled.gameObject.AddComponent<RawImage>()).Set("imgRT", tiled.GetRectTransform());
		item.AddComponent<T>().Set("priceLabel", price).Set("exclusiveLockedTag", Child<RectTransform>(item, "ExclusiveLocked"))
			.Set("advancedToggle", Child<ModeToggle>(item, "Toggle")).Set(pictureField, picture);
		return item;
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
			.Set("colorPatternList", Add<ItemListView2>("PatternList").Set("elementPrefab", SkinItemPrefab<ThumbnailItemView>("PatternItem", "thumbnail")))
			.Set("colorSlotGroups", groups)
			.Set("colorSlotColorImgs", images)
			.Set("colorSlotColorAltImgs", altImages)
			.Set("colorSlotColorAltButtons", altButtons)
			.Set("skinColorList", scene.ColorList = Add<ButtonListView>("ColorList").Set("elementPrefab", SkinItemPrefab<ButtonItemView>("ColorItem", "colorImg")))
			.Set("skinColorListPosRT", Add<RectTransform>("ColorListPos"))
			.Set("colorSlotsSkinColorListRelPos", new ColorPalette.RelativePosition[4])
			.Set("skinColorEmissionSB", Add<Scrollbar>("Emission"))
			.Set("colorEmissionRange", new Vector2(0f, 2f))
			.Set("colorSlotTextureImgs", textures)
			.Set("skinTextureList", Add<ItemSlotList>("TextureList").Set("elementPrefab", SkinItemPrefab<HoverableListItem>("TextureItem", "img")))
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

// The booted game with its server stand-in, and the team setup part of the game scene
public abstract class TeamTest : GameTest {
	protected readonly GameServerStub Server = GameServerStub.Start(0);
	protected readonly TeamScene Scene;

	protected TeamTest() {
		System.Environment.SetEnvironmentVariable("GLADIABOTS_SERVER_URL", Server.Url);
		BootScene.Create();
		// the boot scene's services live on in the game scene (BootScene does not keep them yet)
		Object.DontDestroyOnLoad(SharedConfigManager.Instance.gameObject);
		Assert.True(PlayerLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game", 20000));
		Scene = TeamScene.Create();
		// a new player starts with the points of the shared config, on the server as in the game
		Server.State.InitialUnlockPoints = SharedConfigManager.Instance.GetSharedConfig().InitUnlockPoints;
	}

	public override void Dispose() {
		base.Dispose();
		Server.Dispose();
	}
}

public class TeamSetupTests : TeamTest {

	static BotClass Class(string name) {
		return BotClassRepository.Instance.Find(name);
	}

	// the locomotion model a bot slot of the 3D scene shows
	static string Model(TeamScene scene, int slot) {
		return scene.Slots.GetBotSlot(slot).GetComponentInChildren<CharacterAnimationDriver>().name.Replace("(Clone)", "");
	}

	// the AI name a bot slot of the 3D scene shows
	static string AILabel(TeamScene scene, int slot) {
		return scene.Slots.GetBotSlot(slot).GetComponentInChildren<Text>(true).text;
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
		Assert.True(PlayerLoop.RunUntil(() => !DialogScreen.Instance.IsSaving(), 2000)); // the player's data pushed on showing
		Assert.True(scene.Screen.IsShown());
		for (int i = 0; i < 3; i++) Assert.True(scene.Slots.GetBotSlot(i).gameObject.activeSelf);

		// the first bot: the AIs by folder, its own one selected
		scene.Screen.OnBotClick(0);
		Assert.True(AIItem(scene, "Attack", scene.RushAI).IsSelected);

		// the whole team to sniper: refused (half of the team at most)
		scene.ClassPanel.ShowBotClass(Class("Sniper"));
		scene.ClassPanel.OnApplyToTeamButtonClick();
		Assert.True(scene.ErrorGroup.gameObject.activeSelf);
		Assert.Equal("Too many bots of the same class: Sniper.", scene.ErrorText.text);
		Assert.False(scene.Ready.GetComponent<Button>().interactable);

		// the first bot to assault, with the AI clicked in its folder: two snipers of three are still too many
		scene.ClassPanel.SelectBotClass(Class("Assault"));
		AIItem(scene, "Defense", scene.CampAI).GetComponent<Button>().onClick.Invoke();
		Assert.True(scene.ErrorGroup.gameObject.activeSelf);

		// the next bot to shotgun: accepted
		scene.Screen.OnNextBotButtonClick();
		scene.ClassPanel.SelectBotClass(Class("Shotgun"));
		Assert.False(scene.ErrorGroup.gameObject.activeSelf);
		Assert.True(scene.Ready.GetComponent<Button>().interactable);
		PlayerLoop.RunFrame();
		Assert.Equal(new[] { "Wheels", "Legs", "Hover" }, new[] { Model(scene, 0), Model(scene, 1), Model(scene, 2) });
		Assert.Equal("Defense/Camp", AILabel(scene, 0));

		// an AI for the whole team
		AIItem(scene, "Defense", scene.CampAI).OnApplyToTeamButtonClick();
		Assert.Equal(new[] { "Defense/Camp", "Defense/Camp", "Defense/Camp" }, new[] { AILabel(scene, 0), AILabel(scene, 1), AILabel(scene, 2) });

		// another preset shows its own team (the default AI), and the first one comes back
		scene.Screen.OnBackButtonClick();
		scene.Screen.OnSetupButtonClick("2");
		Assert.Equal("Attack/Rush", AILabel(scene, 0));
		scene.Screen.OnSetupButtonClick("0");
		Assert.Equal("Defense/Camp", AILabel(scene, 0));
		Match.TeamSetup2 setup = MatchController2.Instance.LoadPlayerConfig("0", Match.GameMode.Collection, 1);
		Assert.Equal(new[] { "Assault", "Shotgun", "Sniper" }, System.Array.ConvertAll(setup.Slots, s => s.WeaponName));
		Assert.Equal(new[] { scene.CampAI.ID, scene.CampAI.ID, scene.CampAI.ID }, System.Array.ConvertAll(setup.Slots, s => s.BotId));

		// ready; back closes the open class list, then the selected bot, then the screen
		scene.Ready.GetComponent<Button>().onClick.Invoke();
		Assert.True(ready);
		scene.Screen.OnBotClick(1);
		Assert.True(scene.ClassPanel.IsSelected());
		scene.Back.GetComponent<Button>().onClick.Invoke();
		Assert.False(scene.ClassPanel.IsSelected());
		scene.Back.GetComponent<Button>().onClick.Invoke();
		Assert.Null(scene.Screen.GetSelectedBot());
		Assert.True(scene.Screen.IsShown());
		scene.Back.GetComponent<Button>().onClick.Invoke();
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

	// the price the colour list shows for a colour, null when it shows none (unlocked)
	static string PriceShown(TeamScene scene, string color) {
		for (int i = 0; i < scene.ColorList.GetItemCount(); i++) {
			ListItemBase<SkinPattern.SkinColor> item = scene.ColorList.GetItemAt(i);
			if (item.GetItem().Variant != color) continue;
			TextLabel price = item.transform.Find("Price").GetComponent<TextLabel>();
			return price.IsShown() ? price.GetText() : null;
		}
		return "no item";
	}

	static SkinPattern.PatternInfo Pattern(TeamScene scene, string name) {
		return System.Array.Find(scene.Skins.SkinColorPatterns, p => p.Variant == name);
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
		Assert.True(PlayerLoop.RunUntil(() => !DialogScreen.Instance.IsSaving(), 2000)); // the player's data pushed on showing
		scene.Screen.OnBotClick(0);
		skins.OnSelectButtonClick();

		// colour and its emission, texture and its scale, of the first bot: shown on it and saved
		skins.OnColorSlotColorButtonClick(1);
		skins.ApplyColorOption(Color(scene, "DarkRed"));
		skins.OnSkinColorEmissionScrollbarChanged(0.5f);
		skins.OnColorSlotTextureButtonClick(1);
		skins.OnSkinTextureScalingScrollbarChanged(1f);
		Material shown = Shown(scene, 0);
		Assert.Equal((Color)new Color32(128, 24, 24, 255), shown.GetColor("_Color1"));
		Assert.Equal(1f, shown.GetFloat("_Color1Emission"));
		Assert.Equal(0.1f, shown.GetFloat("_Texture1Scale"), 4);
		Assert.Equal("801818", Saved(0).Head.PrimaryTint.ColorName);
		Assert.Equal(1f, Saved(0).Head.PrimaryTint.Intensity);
		Assert.Equal(1f, Saved(0).Head.Decal.Scale);

		// the skin copied onto the next bot, then onto the whole team
		skins.OnCopySkinButtonClick();
		scene.Screen.OnNextBotButtonClick();
		skins.OnPasteSkinButtonClick();
		Assert.Equal("801818", Saved(1).Head.PrimaryTint.ColorName);
		Assert.NotEqual("801818", Saved(2).Head.PrimaryTint.ColorName);
		skins.OnApplyToTeamButtonClick();
		Assert.Equal("801818", Saved(2).Head.PrimaryTint.ColorName);
		Assert.Equal((Color)new Color32(128, 24, 24, 255), Shown(scene, 2).GetColor("_Color1"));

		// randomised among the unlocked items only: still usable, saved
		skins.OnRandomizeUnlockedSkinButtonClick();
		Assert.Equal("Plain", Saved(1).Key.Name);
		Assert.Equal("None", Saved(1).Head.Decal.Name);

		// the stripes pattern and orange cost more points than the player has: the store opens, they stay locked
		skins.OnColorPatternButtonClick();
		skins.SetColorPatternAndRefresh(Pattern(scene, "Stripes"));
		skins.OnColorSlotColorButtonClick(1);
		Assert.Equal("100", PriceShown(scene, "Orange"));
		Assert.Null(PriceShown(scene, "Red"));
		skins.ApplyColorOption(Color(scene, "Orange"));
		Assert.True(scene.UnlockSkinButton.IsShown());
		Assert.Equal("200", scene.UnlockPriceText.text);
		skins.OnUnlockSkinButtonClick();
		Assert.Contains("TeamSetupScreen_UnlockSkinButton", Application.lastOpenedUrl);
		Assert.Equal("Plain", Saved(1).Key.Name);

		// the stripes alone: the server takes the points and unlocks them for this class, the skin is saved
		skins.ApplyColorOption(Color(scene, "White"));
		skins.OnUnlockSkinButtonClick();
		DialogService.Instance.Confirm();
		string stripes = "SkinColorPattern-" + skins.SelectedCharacterKey.Name + "_Stripes";
		Assert.True(PlayerLoop.RunUntil(() => ConditionGate.Instance.HasKey(stripes), 2000));
		Assert.Equal("0", scene.PointsText.text);
		Assert.Equal("Stripes", Saved(1).Key.Name);
		Assert.False(scene.UnlockSkinButton.IsShown());
	}
}
