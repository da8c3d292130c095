using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Gladiabots;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The AI editor's part of the game scene, built as the scene file would hold it: the services the editor
// reaches, the editor screen with its graph view, AI list and node editor panels, and the prefabs they spawn.
public class AiEditorScene {
	public AIEditorScreen Screen;
	public SelectionPanel Viewer;
	public FolderBrowser Folders;
	public AIStorageManager Storage;
	public FolderNodeList FolderList;

	GameObject root;

	// The widgets a scene gives the views: each serialized field of one of these types that the scene left empty
	// gets a child object holding it (arrays get three)
	static readonly Type[] Widgets = {
		typeof(RectTransform), typeof(Image), typeof(Text), typeof(TextLabel), typeof(ActionButton), typeof(ModeToggle),
		typeof(Toggle), typeof(Button), typeof(Animator), typeof(CanvasGroup), typeof(Canvas), typeof(LabelSizePropagator),
		typeof(BasePointerInputModule), typeof(ActivatableBehaviour), typeof(InputField), typeof(RectPanelBase), typeof(TransformPanelBase),
	};

	public static T Add<T>(GameObject parent, string name = null) where T : Component {
		var go = new GameObject(name ?? typeof(T).Name);
		go.AddComponent<RectTransform>();
		go.transform.SetParent(parent.transform, false);
		T component = go.GetComponent<T>() ?? go.AddComponent<T>();
		FillWidgets(component);
		return component;
	}

	public static void FillWidgets(Component component) {
		for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!f.IsDefined(typeof(SerializeField), true) && !f.IsPublic) continue;
				Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				if (!Widgets.Contains(type) || f.GetValue(component) != null) continue;
				if (f.FieldType.IsArray) {
					Array array = Array.CreateInstance(type, 3);
					for (int i = 0; i < 3; i++) array.SetValue(Widget(component, type, f.Name + i), i);
					f.SetValue(component, array);
				} else {
					f.SetValue(component, Widget(component, type, f.Name));
				}
			}
		}
	}

	static Component Widget(Component owner, Type type, string name) {
		var go = new GameObject(name);
		go.AddComponent<RectTransform>();
		go.transform.SetParent(owner.transform, false);
		if (type == typeof(ModeToggle)) go.AddComponent<Toggle>();
		if (type == typeof(ActionButton)) go.AddComponent<Button>();
		return type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
	}

	// The stock AIs the player starts with (data/AIsConfig.json)
	public const string StockAI = "Stock/Collector";

	// Their names, in the order of the AI store (sorted)
	public static List<string> StockAIs() {
		return Assets.Load<AIsConfig>().Objects.Select(ai => ai.Name).OrderBy(n => n, StringComparer.Ordinal).ToList();
	}

	// The boot as the program runs it, up to the game scene; then the game scene's part the editor needs
	public static AiEditorScene Create() {
		// the screen and panel lookup, reached at the first launch from the stock AIs' import (BootScene lacks it)
		var locator = new GameObject("ServiceLocator");
		locator.AddComponent<ServiceLocator2>();
		UnityEngine.Object.DontDestroyOnLoad(locator);
		BootScene.Create();
		// the boot's services live on in the game scene (BootScene does not keep them across the scene load)
		UnityEngine.Object.DontDestroyOnLoad(GameObject.Find("Boot"));
		// the game's texts: BootScene gives them to its LocalizationService, the lookups go through LanguageManager
		LanguageManager.Instance.Set("textsPath", Path.Combine(Assets.DataPath, "texts.json"));
		if (!PlayerLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game", 20000))
			throw new TimeoutException("the boot did not reach the game scene");

		var scene = new AiEditorScene();
		scene.Storage = AIStorageManager.Instance;
		// built inactive, then woken at once as a loaded scene
		GameObject root = scene.root = new GameObject("GameScene");
		root.SetActive(false);
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);

		Add<PlayerPrefsManager>(root);
		Add<AccessibilityService>(root);
		Add<InputBlocker>(root);
		Add<TouchTracker>(root);
		Add<FeatureConfigManager>(root);
		Add<FeatureUnlockManager>(root);
		Add<TutorialManager>(root);
		Add<SettingsManager>(root);
		Add<MatchStatusPanel>(root);
		Add<MatchController2>(root).Set("gameScreenAIDebuggerContainer", Add<ActivatableBehaviour>(root, "AIDebuggerContainer"));
		LoadingPanel loadingPanel = LoadingPanel.GetInstance();

		// the graph view's prefabs: a node and its output link
		NodeLinkHandle link = Add<NodeLinkHandle>(prefabs, "AINodeOutput");
		NodeViewer node = Add<NodeViewer>(prefabs, "AINodeViewer").Set("outputPfb", link.gameObject).Set("snapMaxDistance", 10);

		GameObject ui = Add<RectTransform>(root, "AIEditor").gameObject;
		scene.Viewer = Add<SelectionPanel>(ui, "AIViewer")
			.Set("nodeViewerPfb", node.gameObject)
			.Set("loadingPanel", loadingPanel)
			.Set("zoomSpeed", 1.2f)
			.Set("aiLoadingFrameDurationBudget", 0.05f)
			.Set("maxZoomFactor", 1f)
			.Set("snapSize", new ColorPalette.Vector2I(20, 20));
		scene.Viewer.GetRectTransform().sizeDelta = new Vector2(1600f, 900f);
		scene.Viewer.Set("nodesContainer", scene.Viewer.ScalerRect);

		AIFolderItem folder = Add<AIFolderItem>(prefabs, "AIFolderItem");
		AINodeListItem aiItem = Add<AINodeListItem>(prefabs, "AIListItem");
		aiItem.gameObject.AddComponent<Button>();
		Link(folder, Add<AINodeList>(folder.gameObject, "AIList").Set("elementPrefab", aiItem.gameObject));
		FolderNodeList folderList = scene.FolderList = Add<FolderNodeList>(ui, "AIFolderList").Set("elementPrefab", folder.gameObject);
		scene.Folders = Add<FolderBrowser>(ui).Set("aiFolderList", folderList);

		// the node editor: the node type selector, the editor panel and its option panels, each a list of
		// categories holding a list of options
		Add<AIEditorNodeSelector>(ui);
		Add<AIEditorPanel>(ui);
		OptionPanel<ActionCategoryController, ActionSelectionPanel, ActionCategoryView, ActionList, ActionSlotView>(ui, prefabs, "actionCategoryList");
		OptionPanel<SelectorCategoryManager, SelectorTargetPanel, CategorySelectorPanel, SelectorListView, SelectorItemView>(ui, prefabs, "targetSelectorCategoryList");
		OptionPanel<ConditionManager, ConditionGroupBinder, ConditionListHolder, ConditionListView, ConditionItemView>(ui, prefabs, "conditionCategoryList");
		OptionPanel<TypeCategoryManager, TypeFilterPresenter, CategoryIconItem, TypeListView, MissionItemView>(ui, prefabs, "targetTypeCategoryList");
		OptionPanel<FilterPanel, FilterSelectionGroup, CategoryFilterPanel2, FilterItemList, AIFilterItemView>(ui, prefabs, "filterCategoryList", false);
		OptionPanel<CategoryFilterPanel, SelectionSyncBehaviour, CategoryItemView, EmptyTargetFilterView, TargetFilterView>(ui, prefabs, "targetCategoryList");
		OptionPanel<FolderPickerDialog, FolderNodeList, AIFolderItem, AINodeList, ItemRowView>(ui, prefabs, "aiFolderList");

		scene.Screen = Add<AIEditorScreen>(ui)
			.Set("aiViewer", scene.Viewer)
			.Set("aiFolderListPanel", scene.Folders)
			.Set("aiListScrollRect", Add<AIListScrollRect>(ui))
			.Set("pastePositionOffset", new Vector2(40f, -40f));

		root.SetActive(true);
		PlayerLoop.RunFrame();
		return scene;
	}

	// Sets the prefab's serialized fields that take this child
	static void Link(Component owner, Component child) {
		for (Type t = owner.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				if (f.IsDefined(typeof(SerializeField), true) && f.FieldType.IsInstanceOfType(child) && f.GetValue(owner) == null) f.SetValue(owner, child);
	}

	// A panel whose list shows categories, each holding a list of options (each option a button)
	// (a button, or only the toggle that shows its selection)
	static TPanel OptionPanel<TPanel, TList, TCategory, TOptionList, TOption>(GameObject ui, GameObject prefabs, string listField, bool button = true)
			where TPanel : Component where TList : Component where TCategory : Component where TOptionList : Component where TOption : Component {
		TOption option = Add<TOption>(prefabs, typeof(TPanel).Name + "Option");
		if (button) option.gameObject.AddComponent<Button>();
		TCategory category = Add<TCategory>(prefabs, typeof(TPanel).Name + "Category");
		Link(category, Add<TOptionList>(category.gameObject).Set("elementPrefab", option.gameObject));
		TPanel panel = Add<TPanel>(ui);
		panel.Set(listField, Add<TList>(panel.gameObject).Set("elementPrefab", category.gameObject));
		return panel;
	}

	// The options a panel shows
	public static List<TOption> Options<TOption>(Component panel) where TOption : Component {
		return panel.GetComponentsInChildren<TOption>(true).ToList();
	}

	// The toggle of a view (its selection toggle by default), as the player clicks it
	public static Toggle Toggle(Component view, string field = "advancedToggle") {
		for (Type t = view.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return ((Component)f.GetValue(view)).GetComponent<Toggle>();
		}
		throw new MissingFieldException(view.GetType().Name, field);
	}

	// A click on a button of the view
	public static void Click(Component button) {
		button.GetComponent<Button>().onClick.Invoke();
	}

	// The AI list: its AIs, in their folders
	public AINodeListItem ListItem(AiBehaviorTree ai) {
		return FolderList.GetComponentsInChildren<AINodeListItem>(true).First(i => i.GetData() == ai);
	}

	public List<string> FolderKeys() {
		return FolderList.GetComponentsInChildren<AIFolderItem>(false).Select(i => i.GetKey()).ToList();
	}

	public AIFolderItem FolderItem(string folder) {
		return FolderList.GetComponentsInChildren<AIFolderItem>(true).First(i => i.GetKey() == folder);
	}
}

// The editor's tests: each boots the game (its server on a free port) and builds the scene, and fails on an
// exception logged by a message or a coroutine
public abstract class AiEditorTest : GameTest {
	protected readonly GameServerStub Server;
	protected readonly AiEditorScene Scene;
	readonly List<string> exceptions = new List<string>();

	protected AiEditorTest() {
		Debug.Logged += OnLogged;
		Server = GameServerStub.Start(0);
		Environment.SetEnvironmentVariable("GLADIABOTS_SERVER_URL", Server.Url);
		Scene = AiEditorScene.Create();
	}

	void OnLogged(string text, string trace, LogType type) {
		if (type == LogType.Exception) exceptions.Add(text);
	}

	// Drags the free output of a node onto the graph's background (the node editor opens for a new node), or onto a node
	protected void DragLink(NodeViewer parent, NodeViewer target = null) {
		NodeLinkHandle output = parent.Outputs.Last();
		var drag = new PointerEventData(null) { pointerDrag = output.gameObject, position = new Vector2(960f, 300f) };
		output.OnBeginDrag(drag);
		if (target == null) Scene.Viewer.OnDrop(drag);
		else target.OnDrop(drag);
		output.OnEndDrag(drag);
	}

	// A new node from the node editor: dropped from the parent, its type picked
	protected NodeViewer AddNode(NodeViewer parent, Action pickType) {
		DragLink(parent);
		pickType();
		return Scene.Viewer.NodeViewers.Last();
	}

	protected void AssertNoException() {
		Assert.Empty(exceptions);
	}

	public override void Dispose() {
		Debug.Logged -= OnLogged;
		base.Dispose();
		Server.Dispose();
	}
}

public class AiManagementTests : AiEditorTest {

	[Fact]
	public void CreateOpenDuplicateRenameResetAndDeleteAIs() {
		AIEditorScreen screen = Scene.Screen;
		screen.OpenEditorForNewAI(null);
		PlayerLoop.RunFrames(3);
		AiBehaviorTree stock = Scene.Storage.FindByName(AiEditorScene.StockAI);
		Assert.Same(stock, Scene.Viewer.CurrentAI);

		// a new AI from its name: opened, listed in its folder
		screen.OnAddAIButtonClick();
		Assert.True(DialogManager.Instance.Submit("Rusher"));
		PlayerLoop.RunFrames(3);
		AiBehaviorTree rusher = Scene.Storage.FindByName("Rusher");
		Assert.Same(rusher, screen.CurrentAI);
		Assert.Same(rusher, Scene.Viewer.CurrentAI);
		Assert.Single(Scene.Viewer.NodeViewers);

		// duplicated as "Mk II", then "Mk III"
		Scene.ListItem(rusher).OnDuplicateButtonClick();
		Assert.Equal("Rusher Mk II", DialogManager.Instance.Current.Text);
		Assert.True(DialogManager.Instance.Submit(DialogManager.Instance.Current.Text));
		PlayerLoop.RunFrames(3);
		AiBehaviorTree copy = Scene.Storage.FindByName("Rusher Mk II");
		Assert.Same(copy, Scene.Viewer.CurrentAI);
		Scene.ListItem(copy).OnDuplicateButtonClick();
		Assert.Equal("Rusher Mk III", DialogManager.Instance.Current.Text);
		DialogManager.Instance.Cancel();

		// renamed: a used name is refused
		Scene.ListItem(copy).OnRenameButtonClick();
		Assert.False(DialogManager.Instance.Submit("Rusher"));
		Assert.True(DialogManager.Instance.Submit("Tank"));
		PlayerLoop.RunFrames(3);
		Assert.Equal("Tank", copy.Name);
		Assert.Null(Scene.Storage.FindByName("Rusher Mk II", false));

		// reset: back to the root node alone
		copy.AddNode(new AINode(AINode.NodeType.Group, new ColorPalette.Vector2I(0, -100)));
		screen.OnResetAIButtonClick();
		DialogService.Instance.Confirm();
		PlayerLoop.RunFrames(3);
		Assert.Single(copy.NodeList);
		Assert.Single(Scene.Viewer.NodeViewers);

		// opened from the list
		AiEditorScene.Click(Scene.ListItem(stock));
		PlayerLoop.RunFrames(3);
		Assert.Same(stock, Scene.Viewer.CurrentAI);
		Assert.Equal(5, Scene.Viewer.NodeViewers.Count);

		// deleted after confirmation
		Scene.ListItem(copy).OnDeleteButtonClick();
		DialogService.Instance.Confirm();
		PlayerLoop.RunFrames(3);
		Assert.Null(Scene.Storage.FindByName("Tank", false));
		Assert.Equal(AiEditorScene.StockAIs().Count + 1, Scene.Storage.Count());
		AssertNoException();
	}

	[Fact]
	public void FoldersAreAddedRenamedDuplicatedAndDeleted() {
		AIEditorScreen screen = Scene.Screen;
		screen.OpenEditorForNewAI(null);
		screen.OnAddAIButtonClick();
		DialogManager.Instance.Submit("Squad/Scout");
		PlayerLoop.RunFrames(3);

		// an AI added in the folder, calling the first one as its sub-AI
		Scene.FolderItem("Squad").OnAddAIButtonClick();
		Assert.Equal("Squad/", DialogManager.Instance.Current.Text);
		DialogManager.Instance.Submit("Squad/Sniper");
		PlayerLoop.RunFrames(3);
		AiBehaviorTree scout = Scene.Storage.FindByName("Squad/Scout");
		AiBehaviorTree sniper = Scene.Storage.FindByName("Squad/Sniper");
		AINode subAI = new AINode(AINode.NodeType.Ready, new ColorPalette.Vector2I(0, -100)) { ExtraId = scout.ID };
		sniper.AddNode(subAI);

		// renamed: its AIs move
		Scene.FolderItem("Squad").OnRenameButtonClick();
		Assert.True(DialogManager.Instance.Submit("Team"));
		PlayerLoop.RunFrames(3);
		Assert.Equal("Team/Scout", scout.Name);
		Assert.Equal("Team/Sniper", sniper.Name);
		Assert.Contains("Team", Scene.FolderKeys());
		Assert.DoesNotContain("Squad", Scene.FolderKeys());

		// duplicated: its AIs copied, their sub-AIs pointing at the copies
		Scene.FolderItem("Team").OnDuplicateButtonClick();
		Assert.False(DialogManager.Instance.Submit("Team"));
		Assert.True(DialogManager.Instance.Submit("Reserve"));
		PlayerLoop.RunFrames(3);
		AiBehaviorTree scoutCopy = Scene.Storage.FindByName("Reserve/Scout");
		AiBehaviorTree sniperCopy = Scene.Storage.FindByName("Reserve/Sniper");
		Assert.Equal(scoutCopy.ID, sniperCopy.NodeList.Single(n => n.Type2 == AINode.NodeType.Ready).ExtraId);
		Assert.Equal(scout.ID, subAI.ExtraId);

		// deleted after confirmation, with its AIs
		Scene.FolderItem("Reserve").OnDeleteButtonClick();
		DialogService.Instance.Confirm();
		PlayerLoop.RunFrames(3);
		Assert.Null(Scene.Storage.FindByName("Reserve/Scout", false));
		Assert.Null(Scene.Storage.FindByName("Reserve/Sniper", false));
		Assert.Equal(AiEditorScene.StockAIs().Count + 2, Scene.Storage.Count());
		Assert.DoesNotContain("Reserve", Scene.FolderKeys());
		AssertNoException();
	}

	[Fact]
	public void NamesAreCheckedAndTheLastAICannotBeDeleted() {
		AIEditorScreen screen = Scene.Screen;
		screen.OpenEditorForNewAI(null);

		// too short, forbidden characters, already used: the dialog refuses them
		screen.OnAddAIButtonClick();
		Assert.False(DialogManager.Instance.Submit(""));
		Assert.False(DialogManager.Instance.Submit("Bad:Name"));
		Assert.False(DialogManager.Instance.Submit(AiEditorScene.StockAI));
		// a folder without a name: an error, then the name is asked again
		Assert.True(DialogManager.Instance.Submit("Squad/"));
		Assert.Equal("InvalidAINameError", DialogService.Instance.Current.Key);
		DialogService.Instance.Confirm();
		Assert.Equal("NewAINameInput", DialogManager.Instance.Current.Key);
		DialogManager.Instance.Cancel();
		Assert.Equal(AiEditorScene.StockAIs().Count, Scene.Storage.Count());

		// the last AI stays
		PlayerLoop.RunFrames(3);
		while (Scene.Storage.Count() > 1) {
			Scene.ListItem(Scene.Storage.GetLastObject()).OnDeleteButtonClick();
			DialogService.Instance.Confirm();
			PlayerLoop.RunFrames(3);
		}
		Scene.ListItem(Scene.Storage.GetFirst()).OnDeleteButtonClick();
		Assert.Equal("CannotDeleteLastAIWarning", DialogService.Instance.Current.Key);
		DialogService.Instance.Confirm();
		Assert.Equal(1, Scene.Storage.Count());
		AssertNoException();
	}

	[Fact]
	public void ThePlayersAIsAreKeptAcrossARestartAndTheStockAIsImportedOnce() {
		Assert.Equal(AiEditorScene.StockAIs(), Scene.Storage.GetAll().Select(ai => ai.Name));
		Scene.Screen.OpenEditorForNewAI(null);
		Scene.Screen.OnAddAIButtonClick();
		DialogManager.Instance.Submit("Rusher");
		PlayerLoop.RunFrames(3);
		Scene.Storage.FindByName("Rusher").AddNode(new AINode(AINode.NodeType.Group, new ColorPalette.Vector2I(0, -100)));

		PlayerLoop.Reset();
		AiEditorScene restarted = AiEditorScene.Create();
		Assert.Equal(new[] { "Rusher" }.Concat(AiEditorScene.StockAIs()), restarted.Storage.GetAll().Select(ai => ai.Name));
		Assert.Equal(2, restarted.Storage.FindByName("Rusher").NodeList.Count);
		AssertNoException();
	}

	// A call to the game's server as another client would make it
	string Call(string session, string service, params string[] form) {
		var values = new Dictionary<string, string> { { "s", session } };
		for (int i = 0; i < form.Length; i += 2) values[form[i]] = form[i + 1];
		return Server.State.Handle(service, values);
	}

	[Fact]
	public void AIsAreImportedFromAMatch() {
		// a match of the player's on the server, with two AIs of theirs, one calling the other
		string session = PageCache.Instance.GetSessionId();
		Call(session, "Register", "playerName", "Tester");
		Call("rival", "Register", "playerName", "Rival");
		int matchId = (int)Newtonsoft.Json.Linq.JObject.Parse(Call(session, "CreateMatch", "matchType", "2", "matchMode", "2", "opponentPlayerName", "Rival"))["D"]["MI"];
		Call(session, "CommitMatch", "matchID", matchId.ToString(), "playerConfig", @"{'A':[
			{'I':7,'N':'Sniper','M':10,'ND':[{'I':1,'PI':{'x':0,'y':0},'T':'Active','O':[2]},{'I':2,'PI':{'x':0,'y':-200},'T':'Ready','SI':9}]},
			{'I':9,'N':'Scout','M':10,'ND':[{'I':1,'PI':{'x':0,'y':0},'T':'Active'}]}]}");

		Scene.Screen.OpenEditorForNewAI(null);
		Scene.Screen.OnImportAIsButtonClick();
		Assert.False(DialogManager.Instance.Submit("first"));
		Assert.True(DialogManager.Instance.Submit(matchId.ToString()));
		string folder = "Match #" + matchId;
		Assert.True(PlayerLoop.RunUntil(() => Scene.Storage.FindByName(folder + "/Scout", false) != null, 2000));
		AiBehaviorTree sniper = Scene.Storage.FindByName(folder + "/Sniper");
		AiBehaviorTree scout = Scene.Storage.FindByName(folder + "/Scout");
		Assert.Equal(scout.ID, sniper.NodeList.Single(n => n.Type2 == AINode.NodeType.Ready).ExtraId);
		Assert.Equal(AiEditorScene.StockAIs().Count + 2, Scene.Storage.Count());
		AssertNoException();
	}
}

public class NodeEditorTests : AiEditorTest {

	static TOption Option<TOption, T>(Component panel, T value) where TOption : ListItemBase<T> {
		return AiEditorScene.Options<TOption>(panel).First(o => EqualityComparer<T>.Default.Equals(o.GetData(), value));
	}

	static AIFilterItemView Filter(TargetSelection.FilterKind filter) {
		return AiEditorScene.Options<AIFilterItemView>(FilterPanel.Instance).First(o => o.GetData().FilterKind == filter);
	}

	[Fact]
	public void AnActionNodeIsBuiltFromItsOptions() {
		Scene.Screen.OpenEditorForNewAI(null);
		PlayerLoop.RunFrames(3);
		Scene.Screen.OpenAIEditorFromButton();
		AiBehaviorTree ai = Scene.Viewer.CurrentAI;
		DragLink(Scene.Viewer.GetRootNodeViewer());
		Assert.True(AIEditorNodeSelector.Instance.IsShown());

		AIEditorNodeSelector.Instance.OnActionButtonClick();
		Assert.True(ActionCategoryController.Instance.IsShown());
		// the action: the options follow the config
		List<AINode.ActionKind> actions = AiEditorScene.Options<ActionSlotView>(ActionCategoryController.Instance).Select(o => o.GetData()).ToList();
		Assert.Equal(SharedConfigManager.Instance.GameConfig.ActionConfigs.Length, actions.Count);
		Assert.Equal(AINode.ActionKind.GJNJOJBINJA, actions[0]);
		AiEditorScene.Click(Option<ActionSlotView, AINode.ActionKind>(ActionCategoryController.Instance, AINode.ActionKind.MICGBJPECDM));
		// the target type: the moves' types, no player
		Assert.True(TypeCategoryManager.Instance.IsShown());
		List<TargetSelection.TargetKind> types = AiEditorScene.Options<MissionItemView>(TypeCategoryManager.Instance).Select(o => o.GetData()).ToList();
		Assert.Contains(TargetSelection.TargetKind.Ally, types);
		Assert.DoesNotContain(TargetSelection.TargetKind.Player, types);
		AiEditorScene.Click(Option<MissionItemView, TargetSelection.TargetKind>(TypeCategoryManager.Instance, TargetSelection.TargetKind.Ally));
		// the filters: two of a category, one inverted of another
		Assert.True(FilterPanel.Instance.IsShown());
		AiEditorScene.Toggle(Filter(TargetSelection.FilterKind.Melee)).isOn = true;
		AiEditorScene.Toggle(Filter(TargetSelection.FilterKind.Ranged)).isOn = true;
		AiEditorScene.Toggle(Filter(TargetSelection.FilterKind.Heal)).isOn = true;
		Filter(TargetSelection.FilterKind.Heal).OnInvertToggleValueChanged(true);
		FilterPanel.Instance.OnApplyButtonClick();

		// the selector: the move takes several targets
		AIEditorPanel.Instance.OnActionSelectorButtonClick();
		Assert.Contains(TargetSelection.SelectorKind.Unlimited, AiEditorScene.Options<SelectorItemView>(SelectorCategoryManager.Instance).Select(o => o.GetData()));
		AiEditorScene.Click(Option<SelectorItemView, TargetSelection.SelectorKind>(SelectorCategoryManager.Instance, TargetSelection.SelectorKind.Farthest));

		// applied: the node joins the AI under the root, and shows
		AIEditorPanel.Instance.OnApplyButtonClick();
		Assert.False(AIEditorPanel.Instance.IsShown());
		AINode node = ai.NodeList.Last();
		Assert.Equal(AINode.NodeType.Paused, node.Type2);
		Assert.Equal(AINode.ActionKind.MICGBJPECDM, node.Action2);
		Assert.Equal(TargetSelection.SelectorKind.Farthest, node.TargetMode);
		Assert.Equal(TargetSelection.TargetKind.Ally, node.TargetNode.TargetType2);
		Assert.Equal(new[] { "Melee", "Ranged", "Heal!" }, node.TargetNode.Filters2.Select(f => f.FilterKind + (f.Inverted ? "!" : "")));
		Assert.Contains(node.NodeId, ai.FindRootNode().SubNodeIds);
		Assert.NotNull(Scene.Viewer.GetNodeViewerById(node.NodeId));
		Assert.Equal("Move away from ally in my short range or in my medium range, not with critical health (farthest)", node.BuildDescription());
		AssertNoException();
	}

	[Fact]
	public void AConditionNodeIsBuiltThenEdited() {
		Scene.Screen.OpenEditorForNewAI(null);
		PlayerLoop.RunFrames(3);
		Scene.Screen.OpenAIEditorFromButton();
		AiBehaviorTree ai = Scene.Viewer.CurrentAI;
		DragLink(Scene.Viewer.GetRootNodeViewer());
		AIEditorNodeSelector.Instance.OnConditionButtonClick();

		// the target: no typed values for a condition
		List<TargetSelection.TargetKind> types = AiEditorScene.Options<MissionItemView>(TypeCategoryManager.Instance).Select(o => o.GetData()).ToList();
		Assert.Contains(TargetSelection.TargetKind.Player, types);
		Assert.DoesNotContain(TargetSelection.TargetKind.Manual, types);
		AiEditorScene.Click(Option<MissionItemView, TargetSelection.TargetKind>(TypeCategoryManager.Instance, TargetSelection.TargetKind.Enemy));

		// the condition: a count, compared to a typed value, negated
		AIEditorPanel.Instance.OnConditionButtonClick();
		Assert.True(ConditionManager.Instance.IsShown());
		AiEditorScene.Click(Option<ConditionItemView, AINode.ConditionKind>(ConditionManager.Instance, AINode.ConditionKind.BOCGNKDCDCC));
		AIEditorPanel.Instance.OnConditionParamTargetTypeButtonClick();
		AiEditorScene.Click(Option<MissionItemView, TargetSelection.TargetKind>(TypeCategoryManager.Instance, TargetSelection.TargetKind.Manual));
		Assert.False(DialogManager.Instance.Submit("two"));
		Assert.True(DialogManager.Instance.Submit("2"));
		AIEditorPanel.Instance.OnNegativeConditionValueChanged(true);
		AIEditorPanel.Instance.OnApplyButtonClick();
		AINode node = ai.NodeList.Last();
		Assert.Equal(AINode.NodeType.Finished, node.Type2);
		Assert.Equal(TargetSelection.TargetKind.Enemy, node.TargetNode.TargetType2);
		Assert.Equal(AINode.ConditionKind.BOCGNKDCDCC, node.Condition2);
		Assert.Equal(TargetSelection.TargetKind.Manual, node.ConditionNode.TargetType2);
		Assert.Equal("2", node.ConditionNode.CustomValue);
		Assert.True(node.InvertCondition);

		// edited from the graph: another target type
		NodeViewer viewer = Scene.Viewer.GetNodeViewerById(node.NodeId);
		viewer.Select();
		Scene.Screen.OnEditSelectedNodeButtonClick();
		Assert.True(AIEditorPanel.Instance.IsShown());
		AIEditorPanel.Instance.OnTargetTypeButtonClick();
		AiEditorScene.Click(Option<MissionItemView, TargetSelection.TargetKind>(TypeCategoryManager.Instance, TargetSelection.TargetKind.Ally));
		AIEditorPanel.Instance.OnApplyButtonClick();
		Assert.Equal(TargetSelection.TargetKind.Ally, node.TargetNode.TargetType2);
		Assert.Equal("2", node.ConditionNode.CustomValue);
		Assert.Equal("ally < 2", node.BuildDescription());
		AssertNoException();
	}

	static AINode Action(AINode.ActionKind action, TargetSelection.TargetKind target, params TargetSelection.FilterKind[] filters) {
		var node = new AINode(AINode.NodeType.Paused, ColorPalette.Vector2I.zero) { Action2 = action };
		node.TargetNode.TargetType2 = target;
		node.TargetNode.Filters2 = filters.Select(f => new TargetFilter { FilterKind = f }).ToList();
		return node;
	}

	[Fact]
	public void NodesOfferOnlyTheAllowedOptions() {
		List<TargetSelection.TargetKind> kinds = null;
		List<TargetSelection.SelectorKind> selectors = null;
		List<TargetSelection.FilterKind> filters = null;
		List<AINode.ConditionKind> conditions = null;

		// an attack aims at enemies, one at a time; a move at more, several at once; an instant action at nothing
		AINode attack = Action(AINode.ActionKind.GJNJOJBINJA, TargetSelection.TargetKind.Enemy);
		attack.FillNodeKinds(ref kinds);
		Assert.Equal(new[] { TargetSelection.TargetKind.Enemy }, kinds);
		attack.FillTargetKinds(ref selectors);
		Assert.Equal(TargetSelection.SelectorKind.Nearest, selectors[0]);
		Assert.DoesNotContain(TargetSelection.SelectorKind.Unlimited, selectors);
		Assert.DoesNotContain(TargetSelection.SelectorKind.Self, selectors);
		AINode move = Action(AINode.ActionKind.MICGBJPECDM, TargetSelection.TargetKind.Ally);
		move.FillNodeKinds(ref kinds);
		Assert.Contains(TargetSelection.TargetKind.Ally, kinds);
		Assert.DoesNotContain(TargetSelection.TargetKind.Player, kinds);
		move.FillTargetKinds(ref selectors);
		Assert.Contains(TargetSelection.SelectorKind.Unlimited, selectors);
		Assert.False(Action(AINode.ActionKind.LPCNGJAOMEN, TargetSelection.TargetKind.None).HasPendingKinds());

		// filters by target type: myself has no range
		move.TargetNode.CollectAvailableFilters(ref filters);
		Assert.Contains(TargetSelection.FilterKind.Melee, filters);
		Assert.DoesNotContain(TargetSelection.FilterKind.Chain, filters);
		new TargetSelection { TargetType2 = TargetSelection.TargetKind.Player }.CollectAvailableFilters(ref filters);
		Assert.Contains(TargetSelection.FilterKind.Heal, filters);
		Assert.DoesNotContain(TargetSelection.FilterKind.Melee, filters);

		// conditions by target type
		var condition = new AINode(AINode.NodeType.Finished, ColorPalette.Vector2I.zero);
		condition.TargetNode.TargetType2 = TargetSelection.TargetKind.Enemy;
		condition.FillConditions(ref conditions);
		Assert.Contains(AINode.ConditionKind.NJJDANHNDGJ, conditions);
		condition.TargetNode.TargetType2 = TargetSelection.TargetKind.Spell;
		condition.FillConditions(ref conditions);
		Assert.DoesNotContain(AINode.ConditionKind.NJJDANHNDGJ, conditions);

		// an option out of the allowed ones is repaired
		AINode allyAttack = Action(AINode.ActionKind.GJNJOJBINJA, TargetSelection.TargetKind.Ally);
		allyAttack.TargetMode = TargetSelection.SelectorKind.Unlimited;
		Assert.True(allyAttack.TryRepairAction());
		Assert.Equal(TargetSelection.TargetKind.Enemy, allyAttack.TargetNode.TargetType2);
		Assert.Equal(TargetSelection.SelectorKind.Nearest, allyAttack.TargetMode);
		Assert.False(allyAttack.TryRepairAction());
		AssertNoException();
	}

	[Fact]
	public void NodesAreValidatedAndDescribed() {
		var none = new List<AINode.ValidationError>();
		Assert.Equal(AINode.ValidationError.AttackActionNoRangeFromMe, Action(AINode.ActionKind.GJNJOJBINJA, TargetSelection.TargetKind.Enemy).GetValidationError(none));
		AINode ranged = Action(AINode.ActionKind.GJNJOJBINJA, TargetSelection.TargetKind.Enemy, TargetSelection.FilterKind.Melee, TargetSelection.FilterKind.Ranged);
		Assert.Equal(AINode.ValidationError.None, ranged.GetValidationError(none));
		Assert.Equal("enemy in my short range or in my medium range", ranged.TargetNode.BuildTargetDescription());

		// two ranges at once: only with "or"
		ranged.TargetNode.SetCategoryState(TargetSelection.FilterCategory.General, false);
		Assert.Equal(AINode.ValidationError.ExclusiveFiltersAndCombination, ranged.GetValidationError(none));
		Assert.Equal("enemy in my short range and in my medium range", ranged.TargetNode.BuildTargetDescription());

		// a negated filter among several "or" ones
		AINode negated = Action(AINode.ActionKind.MICGBJPECDM, TargetSelection.TargetKind.Ally, TargetSelection.FilterKind.Heal, TargetSelection.FilterKind.Shield);
		negated.TargetNode.Filters2[0] = new TargetFilter { FilterKind = TargetSelection.FilterKind.Heal, Inverted = true };
		Assert.Equal(AINode.ValidationError.NegativeFiltersOrCombination, negated.GetValidationError(none));
		Assert.Equal(AINode.ValidationError.None, negated.GetValidationError(new List<AINode.ValidationError> { AINode.ValidationError.NegativeFiltersOrCombination }));

		// in the editor: the mistake is shown once, then the node is applied
		Scene.Screen.OpenEditorForNewAI(null);
		PlayerLoop.RunFrames(3);
		Scene.Screen.OpenAIEditorFromButton();
		AiBehaviorTree ai = Scene.Viewer.CurrentAI;
		DragLink(Scene.Viewer.GetRootNodeViewer());
		AIEditorNodeSelector.Instance.OnActionButtonClick();
		AiEditorScene.Click(Option<ActionSlotView, AINode.ActionKind>(ActionCategoryController.Instance, AINode.ActionKind.GJNJOJBINJA));
		AIEditorPanel.Instance.OnApplyButtonClick();
		Assert.Equal("CommonMistake/AttackActionNoRangeFromMe", DialogService.Instance.Current.Key);
		Assert.True(AIEditorPanel.Instance.IsShown());
		Assert.Equal(5, ai.NodeList.Count);
		DialogService.Instance.Confirm();
		AIEditorPanel.Instance.OnApplyButtonClick();
		Assert.Equal(6, ai.NodeList.Count);
		Assert.Equal(TargetSelection.TargetKind.Enemy, ai.NodeList.Last().TargetNode.TargetType2);
		AssertNoException();
	}
}

public class GraphEditingTests : AiEditorTest {

	// Drags a node by the pointer's offset
	static void Move(NodeViewer node, Vector2 offset) {
		var input = (BasePointerInputModule)typeof(NodeViewer).GetField("dragController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(node);
		var drag = new PointerEventData(null) { position = new Vector2(500f, 500f) };
		input.OnBeginDrag(drag);
		drag.position += offset;
		input.OnDrag(drag);
		input.OnEndDrag(drag);
	}

	static List<int> Ids(AiBehaviorTree ai) {
		return ai.NodeList.Select(n => n.NodeId).ToList();
	}

	[Fact]
	public void NodesAreAddedLinkedMovedCopiedDeletedUndoneAndSaved() {
		AIEditorScreen screen = Scene.Screen;
		screen.OpenEditorForNewAI(null);
		screen.OnAddAIButtonClick();
		DialogManager.Instance.Submit("Graph");
		PlayerLoop.RunFrames(3);
		screen.OpenAIEditorFromButton();
		AiBehaviorTree ai = Scene.Viewer.CurrentAI;
		NodeViewer root = Scene.Viewer.GetRootNodeViewer();

		// two connectors under the root, an action under the first, linked to the second by a drag
		NodeViewer left = AddNode(root, AIEditorNodeSelector.Instance.OnNeutralButtonClick);
		NodeViewer right = AddNode(root, AIEditorNodeSelector.Instance.OnNeutralButtonClick);
		NodeViewer action = AddNode(left, () => {
			AIEditorNodeSelector.Instance.OnActionButtonClick();
			AiEditorScene.Click(AiEditorScene.Options<ActionSlotView>(ActionCategoryController.Instance).Single(o => o.GetData() == AINode.ActionKind.LPCNGJAOMEN));
			AIEditorPanel.Instance.OnApplyButtonClick();
		});
		DragLink(right, action);
		Assert.Equal(4, ai.NodeList.Count);
		Assert.Equal(new[] { left.NodeDataRef.NodeId, right.NodeDataRef.NodeId }.OrderBy(i => i), root.NodeDataRef.SubNodeIds.OrderBy(i => i));
		Assert.Equal(new[] { action.NodeDataRef.NodeId }, left.NodeDataRef.SubNodeIds);
		Assert.Equal(new[] { action.NodeDataRef.NodeId }, right.NodeDataRef.SubNodeIds);
		Assert.Equal(2, right.Outputs.Count);

		// moved: snapped to the grid when close to it
		ColorPalette.Vector2I start = action.NodeDataRef.Position;
		Move(action, new Vector2(33f, -47f));
		Assert.Equal(new ColorPalette.Vector2I(start.x + 40, start.y - 40), action.NodeDataRef.Position);
		Move(action, new Vector2(12f, -12f));
		Assert.Equal(new ColorPalette.Vector2I(start.x + 52, start.y - 52), action.NodeDataRef.Position);
		action.Select();
		screen.OnSnapNodesButtonClick();
		Assert.Equal(new ColorPalette.Vector2I(start.x + 60, start.y - 60), action.NodeDataRef.Position);

		// fitted to the view, after a pan away
		RectTransform scaler = Scene.Viewer.ScalerRect;
		scaler.localPosition = new Vector3(5000f, 5000f, 0f);
		screen.OnFitToScreenButtonClick();
		foreach (AINode n in ai.NodeList) {
			Vector3 shown = scaler.localPosition + Vector3.Scale(n.Position.ToVector3(), scaler.localScale);
			Assert.InRange(shown.x, -800f, 800f);
			Assert.InRange(shown.y, -450f, 450f);
		}
		Scene.Viewer.DeselectAllNodes();

		// copied and pasted aside, unlinked; duplicated with its links
		action.Select();
		screen.OnCopySelectedNodeButtonClick();
		screen.OnPasteSelectedNodeButtonClick();
		AINode pasted = ai.NodeList.Last();
		Assert.Equal(AINode.ActionKind.LPCNGJAOMEN, pasted.Action2);
		Assert.Equal(new ColorPalette.Vector2I(start.x + 100, start.y - 100), pasted.Position);
		Assert.Equal(0, ai.CountNodesReferencingId(pasted.NodeId));
		Scene.Viewer.DeselectAllNodes();
		action.Select();
		screen.OnDuplicateSelectedNodeAndLinksButtonClick();
		AINode duplicate = ai.NodeList.Last();
		Assert.Equal(2, ai.CountNodesReferencingId(duplicate.NodeId));

		// cut, then deleted: gone from the AI and the view
		Scene.Viewer.DeselectAllNodes();
		Scene.Viewer.GetNodeViewerById(duplicate.NodeId).Select();
		screen.OnCutSelectedNodeButtonClick();
		Assert.Null(ai.FindNodeById(duplicate.NodeId));
		Scene.Viewer.GetNodeViewerById(pasted.NodeId).Select();
		screen.OnDeleteSelectedNodeButtonClick();
		Assert.Null(ai.FindNodeById(pasted.NodeId));
		Assert.Null(Scene.Viewer.GetNodeViewerById(pasted.NodeId, false));
		Assert.Equal(4, Scene.Viewer.NodeViewers.Count);

		// undone and redone
		List<int> afterDelete = Ids(ai);
		screen.OnUndoButtonClick();
		PlayerLoop.RunFrames(3);
		Assert.Contains(pasted.NodeId, Ids(ai));
		Assert.Equal(5, Scene.Viewer.NodeViewers.Count);
		screen.OnRedoButtonClick();
		PlayerLoop.RunFrames(3);
		Assert.Equal(afterDelete, Ids(ai));

		// saved: the AI comes back after a restart
		PlayerLoop.Reset();
		AiEditorScene restarted = AiEditorScene.Create();
		AiBehaviorTree saved = restarted.Storage.FindByName("Graph");
		Assert.Equal(afterDelete, Ids(saved));
		Assert.Equal(new ColorPalette.Vector2I(start.x + 60, start.y - 60), saved.FindNodeById(action.NodeDataRef.NodeId).Position);
		AssertNoException();
	}

	[Fact]
	public void ASubAINodeOpensItsAIAndReturns() {
		AIEditorScreen screen = Scene.Screen;
		screen.OpenEditorForNewAI(null);
		screen.OnAddAIButtonClick();
		DialogManager.Instance.Submit("Main");
		PlayerLoop.RunFrames(3);
		screen.OpenAIEditorFromButton();
		AiBehaviorTree main = Scene.Viewer.CurrentAI;
		AiBehaviorTree stock = Scene.Storage.FindByName(AiEditorScene.StockAI);

		// the sub-AI picked among the other AIs
		NodeViewer subAI = AddNode(Scene.Viewer.GetRootNodeViewer(), () => {
			AIEditorNodeSelector.Instance.OnSubAIButtonClick();
			Assert.True(FolderPickerDialog.Instance.IsShown());
			List<ItemRowView> ais = AiEditorScene.Options<ItemRowView>(FolderPickerDialog.Instance);
			Assert.DoesNotContain(ais, i => i.GetData() == main);
			AiEditorScene.Click(ais.Single(i => i.GetData() == stock));
		});
		Assert.Equal(AINode.NodeType.Ready, subAI.NodeDataRef.Type2);
		Assert.Equal(stock.ID, subAI.NodeDataRef.ExtraId);
		Assert.Equal("Collector", subAI.label.GetText());

		// opened, then back to the calling AI
		subAI.OnOpenSubAIButtonClick();
		PlayerLoop.RunFrames(3);
		Assert.Same(stock, Scene.Viewer.CurrentAI);
		Assert.Equal(5, Scene.Viewer.NodeViewers.Count);
		Scene.Viewer.OnBackToParentAIButtonClick();
		PlayerLoop.RunFrames(3);
		Assert.Same(main, Scene.Viewer.CurrentAI);
		Assert.Equal(2, Scene.Viewer.NodeViewers.Count);
		AssertNoException();
	}
}
