/*
 * Runs the game's AI editor end to end through the same handlers its buttons, dialogs and drags
 * call. xUnit builds a new instance for each test, so each test gets its own server and a freshly
 * started game, and Dispose stops the game and then the server. AiEditorTest keeps handles on
 * storage, the editor screen, the graph view and the folder list, which it reaches through private
 * fields by reflection. Its helpers click, submit dialogs, tick toggles and drag links, and most
 * steps then run PlayerLoop frames before the asserts read storage or the view. The restart checks
 * call PlayerLoop.Reset and then Start, which boots the game again against the same Server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gladiabots;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The editor's tests: each starts the game (its server on a free port) and works in the game scene's AI editor
public abstract class AiEditorTest : GameTest
{
	/// <summary>
	/// Kept for two reasons: Call in the import test goes straight to Server.State.Handle, and
	/// Dispose stops the server.
	/// </summary>
	protected readonly GameServerStub Server;
	protected AIEditorScreen Screen;
	protected SelectionPanel Viewer;
	protected AIStorageManager Storage;
	FolderNodeList folderList;

	protected AiEditorTest()
	{
		// The server is started before the game. Dispose undoes the two in the reverse order.
		Server = StartServer();
		Start();
	}

	// The game started; the editor as the game scene holds it
	protected void Start()
	{
		// The restart tests call this again after PlayerLoop.Reset, so every handle below is read
		// again from the newly started game and none is kept from the old one.
		StartGame();
		Storage = AIStorageManager.Instance;
		Screen = ServiceLocator.Instance.Get<AIEditorScreen>();
		Viewer = Screen.GraphView;
		// aiFolderListPanel is a field of the screen, and aiFolderList is a field of that panel.
		// Both are read through Field, whether they are public or not.
		folderList = (FolderNodeList)Field(Field(Screen, "aiFolderListPanel"), "aiFolderList");
	}

	static object Field(object target, string name)
	{
		// Starts at the runtime type and walks up through its base types, because GetField on a
		// derived type does not return private fields declared on a base class. DeclaredOnly makes
		// each level answer only for its own fields.
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(target);
		}
		// Thrown only when no level of the hierarchy declares the field. It names the runtime
		// type, not the type where the search ended.
		throw new MissingFieldException(target.GetType().Name, name);
	}

	// The stock AIs the player starts with (data/AIsConfig.json)
	public const string StockAI = "Stock/Collector";

	// Their names, in the order of the AI store (sorted)
	public static List<string> StockAIs()
	{
		// Ordinal ordering compares character codes, so "Stock/B" sorts before "Stock/a". The
		// restart test compares this list element by element with Storage.GetAll, so the ordering
		// matters.
		return Assets.Load<AIsConfig>().Objects.Select(ai => ai.Name).OrderBy(n => n, StringComparer.Ordinal).ToList();
	}

	// The options a panel shows
	public static List<TOption> Options<TOption>(Component panel) where TOption : Component
	{
		// Passing true includes inactive children, so options inside collapsed categories are
		// returned too.
		return panel.GetComponentsInChildren<TOption>(true).ToList();
	}

	// The editor opened from the main menu, the basic training disclaimer seen
	protected void OpenEditor()
	{
		// The flag is set before the click so that it is already in place when the editor opens.
		LocalizationKeyProvider.Instance.SetInt("TDWC", 1);
		Click(ServiceLocator.Instance.Get<MainMenuScreen>(), nameof(MainMenuScreen.OnAIEditorButtonClick));
		// Three frames are run after the click, as after most clicks below, before the tests read
		// the editor.
		PlayerLoop.RunFrames(3);
	}

	// A new AI from its name, by the editor's add button
	protected AiBehaviorTree AddAI(string name)
	{
		Click(Screen, nameof(AIEditorScreen.OnAddAIButtonClick));
		// Submit returns true only when the dialog accepts the name. AddAI is used only with names
		// that must be accepted.
		Assert.True(DialogManager.Instance.Submit(name));
		PlayerLoop.RunFrames(3);
		return Storage.FindByName(name);
	}

	// A click on a list element (its own button)
	public static void Choose(Component item)
	{
		// As with the other Click calls, the second argument names the method to run, here the
		// list item's own Click.
		Click(item, "Click");
	}

	// The option of a panel, its category opened by a click on its header when closed
	public static TOption Option<TOption, T>(Component panel, T value) where TOption : ListItemBase<T>
	{
		// First throws when no option's data equals value, which fails the test. Options in closed
		// categories are searched as well.
		TOption option = Options<TOption>(panel).First(o => EqualityComparer<T>.Default.Equals(o.GetData(), value));
		string expand = nameof(CategoryIconItem.SetExpanded);
		// An option inside a closed category is inactive in the hierarchy. GetComponentsInParent
		// starts at the option itself and walks up, inactive objects included. The first behaviour
		// found with a public SetExpanded method is taken as the category header and clicked.
		if (!option.gameObject.activeInHierarchy) Click(option.gameObject.GetComponentsInParent<MonoBehaviour>(true).First(c => c.GetType().GetMethod(expand) != null), expand);
		return option;
	}

	// A click of the player on an option's own toggle (its selection), shown and unlocked
	public static void Tick(Component option)
	{
		// advancedToggle is read by reflection. The assert makes the test fail rather than tick an
		// option that the player could not reach.
		Toggle toggle = ((Component)Field(option, "advancedToggle")).GetComponent<Toggle>();
		Assert.True(toggle.isActiveAndEnabled && toggle.IsInteractable(), "the option's toggle is hidden or locked");
		// A left-button pointer click goes through the Toggle's own click handling, as a real
		// click would, instead of setting isOn directly.
		toggle.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
	}

	// The AI list: its AIs, in their folders
	public AINodeListItem ListItem(AiBehaviorTree ai)
	{
		// Inactive items are searched as well, so an AI inside a collapsed folder is still found.
		return folderList.GetComponentsInChildren<AINodeListItem>(true).First(i => i.GetData() == ai);
	}

	public List<string> FolderKeys()
	{
		// Passing false counts only the folder items that are shown, so a deleted folder drops out
		// of this list. FolderItem below searches inactive items too.
		return folderList.GetComponentsInChildren<AIFolderItem>(false).Select(i => i.GetKey()).ToList();
	}

	public AIFolderItem FolderItem(string folder)
	{
		return folderList.GetComponentsInChildren<AIFolderItem>(true).First(i => i.GetKey() == folder);
	}

	// Drags the free output of a node onto the graph's background (the node editor opens for a new node), or onto a node
	protected void DragLink(NodeViewer parent, NodeViewer target = null)
	{
		// The last output is taken as the free one. After a link is made another output appears:
		// right has 2 outputs once it is linked to action.
		NodeLinkHandle output = parent.Outputs.Last();
		// pointerDrag carries the dragged handle to the drop handler. The position is a fixed
		// screen point, (960, 300).
		var drag = new PointerEventData(null) { pointerDrag = output.gameObject, position = new Vector2(960f, 300f) };
		output.OnBeginDrag(drag);
		// A drop on the background opens the node selector, as NewNode's test checks. A drop on a
		// node links the output to that node.
		if (target == null) Viewer.OnDrop(drag);
		else target.OnDrop(drag);
		// The drag ends after the drop, in the same order as a real drag.
		output.OnEndDrag(drag);
	}

	// A new node from the node editor: dropped from the parent, its type picked
	protected NodeViewer AddNode(NodeViewer parent, Action pickType)
	{
		DragLink(parent);
		pickType();
		// The newest viewer is taken as the new node, so pickType must finish building the node,
		// for example by applying the action panel, before it returns.
		return Viewer.NodeViewers.Last();
	}

	public override void Dispose()
	{
		// The base class is disposed first, so the game stops before its server does.
		base.Dispose();
		Server.Dispose();
	}
}

public class AiManagementTests : AiEditorTest
{

	[Fact]
	public void CreateOpenDuplicateRenameResetAndDeleteAIs()
	{
		OpenEditor();
		AiBehaviorTree stock = Storage.FindByName(StockAI);
		// After the editor opens, the view shows the stock AI.
		Assert.Same(stock, Viewer.CurrentAI);

		// a new AI from its name: opened, listed in its folder
		AiBehaviorTree rusher = AddAI("Rusher");
		Assert.Same(rusher, Screen.CurrentAI);
		Assert.Same(rusher, Viewer.CurrentAI);
		// A new AI holds only its root node.
		Assert.Single(Viewer.NodeViewers);

		// duplicated as "Mk II", then "Mk III"
		Click(ListItem(rusher), nameof(AINodeListItem.OnDuplicateButtonClick));
		// Duplicating proposes the name with " Mk II" added. Duplicating that copy proposes
		// "Rusher Mk III", not "Rusher Mk II Mk II".
		Assert.Equal("Rusher Mk II", DialogManager.Instance.Current.Text);
		Assert.Equal("Duplicate AI", DialogManager.Instance.Current.Title);
		// The proposed name is submitted unchanged.
		Assert.True(DialogManager.Instance.Submit(DialogManager.Instance.Current.Text));
		PlayerLoop.RunFrames(3);
		AiBehaviorTree copy = Storage.FindByName("Rusher Mk II");
		Assert.Same(copy, Viewer.CurrentAI);
		Click(ListItem(copy), nameof(AINodeListItem.OnDuplicateButtonClick));
		Assert.Equal("Rusher Mk III", DialogManager.Instance.Current.Text);
		// Cancelled, so no Mk III is created. The count checked at the end depends on this.
		DialogManager.Instance.Cancel();

		// renamed: a used name is refused
		Click(ListItem(copy), nameof(AINodeListItem.OnRenameButtonClick));
		Assert.Equal("Rename AI", DialogManager.Instance.Current.Title);
		// A refused Submit returns false and leaves the dialog open, so the next Submit goes to
		// the same rename dialog.
		Assert.False(DialogManager.Instance.Submit("Rusher"));
		Assert.True(DialogManager.Instance.Submit("Tank"));
		PlayerLoop.RunFrames(3);
		Assert.Equal("Tank", copy.Name);
		// With false as the second argument, FindByName gives null for a missing name, as this
		// assertion expects.
		Assert.Null(Storage.FindByName("Rusher Mk II", false));

		// reset: back to the root node alone
		copy.AddNode(new AINode(AINode.NodeType.Group, new ColorPalette.Vector2I(0, -100)));
		// Before this, a group node is added straight to the data, so the reset has a node to
		// remove from both the AI and the view.
		Click(Screen, nameof(AIEditorScreen.OnResetAIButtonClick));
		DialogService.Instance.Confirm();
		PlayerLoop.RunFrames(3);
		Assert.Single(copy.NodeList);
		Assert.Single(Viewer.NodeViewers);

		// opened from the list
		Choose(ListItem(stock));
		PlayerLoop.RunFrames(3);
		Assert.Same(stock, Viewer.CurrentAI);
		// Opening the stock AI shows its 5 nodes.
		Assert.Equal(5, Viewer.NodeViewers.Count);

		// deleted after confirmation
		Choose(ListItem(copy));
		// The copy is opened before its delete button is clicked.
		PlayerLoop.RunFrames(3);
		Click(ListItem(copy), nameof(AINodeListItem.OnDeleteButtonClick));
		DialogService.Instance.Confirm();
		PlayerLoop.RunFrames(3);
		Assert.Null(Storage.FindByName("Tank", false));
		// The stock AIs plus Rusher remain. Rusher Mk II was renamed Tank and then deleted, and Mk
		// III was never created.
		Assert.Equal(StockAIs().Count + 1, Storage.Count());
	}

	[Fact]
	public void FoldersAreAddedRenamedDuplicatedAndDeleted()
	{
		OpenEditor();
		// The slash puts the AI in folder Squad, which the list shows as a folder item keyed
		// "Squad".
		AiBehaviorTree scout = AddAI("Squad/Scout");

		// an AI added in the folder, calling the first one as its sub-AI
		Click(FolderItem("Squad"), nameof(AIFolderItem.OnAddAIButtonClick));
		// The folder's add button prefills the folder path, so only the AI's own name is appended.
		Assert.Equal("Squad/", DialogManager.Instance.Current.Text);
		DialogManager.Instance.Submit("Squad/Sniper");
		PlayerLoop.RunFrames(3);
		AiBehaviorTree sniper = Storage.FindByName("Squad/Sniper");
		// A sub-AI call is stored as a Ready node whose ExtraId holds the called AI's ID, as the
		// sub-AI graph test also shows.
		AINode subAI = new AINode(AINode.NodeType.Ready, new ColorPalette.Vector2I(0, -100)) { ExtraId = scout.ID };
		// Added straight to the data so that the duplicate step below can check how the call is
		// remapped.
		sniper.AddNode(subAI);

		// renamed: its AIs move
		Click(FolderItem("Squad"), nameof(AIFolderItem.OnRenameButtonClick));
		Assert.True(DialogManager.Instance.Submit("Team"));
		PlayerLoop.RunFrames(3);
		Assert.Equal("Team/Scout", scout.Name);
		Assert.Equal("Team/Sniper", sniper.Name);
		Assert.Contains("Team", FolderKeys());
		Assert.DoesNotContain("Squad", FolderKeys());

		// duplicated: its AIs copied, their sub-AIs pointing at the copies
		Click(FolderItem("Team"), nameof(AIFolderItem.OnDuplicateButtonClick));
		// Duplicating onto the folder's current name is refused, and the dialog stays open for the
		// next name.
		Assert.False(DialogManager.Instance.Submit("Team"));
		Assert.True(DialogManager.Instance.Submit("Reserve"));
		PlayerLoop.RunFrames(3);
		AiBehaviorTree scoutCopy = Storage.FindByName("Reserve/Scout");
		AiBehaviorTree sniperCopy = Storage.FindByName("Reserve/Sniper");
		// The copied Sniper's Ready node points at the copied Scout. A duplicate that kept the
		// original reference would fail here.
		Assert.Equal(scoutCopy.ID, sniperCopy.NodeList.Single(n => n.Type2 == AINode.NodeType.Ready).ExtraId);
		// The original call node is untouched and still points at the original Scout.
		Assert.Equal(scout.ID, subAI.ExtraId);

		// deleted after confirmation, with its AIs
		Click(FolderItem("Reserve"), nameof(AIFolderItem.OnDeleteButtonClick));
		DialogService.Instance.Confirm();
		PlayerLoop.RunFrames(3);
		Assert.Null(Storage.FindByName("Reserve/Scout", false));
		Assert.Null(Storage.FindByName("Reserve/Sniper", false));
		// Stock AIs plus Team/Scout and Team/Sniper. Both Reserve copies went with their folder.
		Assert.Equal(StockAIs().Count + 2, Storage.Count());
		Assert.DoesNotContain("Reserve", FolderKeys());
	}

	[Fact]
	public void NamesAreCheckedAndTheLastAICannotBeDeleted()
	{
		OpenEditor();

		// too short, forbidden characters, already used: the dialog refuses them
		Click(Screen, nameof(AIEditorScreen.OnAddAIButtonClick));
		// Two dialog layers are in play: DialogManager holds the text inputs, and DialogService
		// the messages and confirmations, as the Key checks below show.
		Assert.False(DialogManager.Instance.Submit(""));
		Assert.False(DialogManager.Instance.Submit("Bad:Name"));
		Assert.False(DialogManager.Instance.Submit(StockAI));
		// a folder without a name: an error, then the name is asked again
		Assert.True(DialogManager.Instance.Submit("Squad/"));
		Assert.Equal("InvalidAINameError", DialogService.Instance.Current.Key);
		DialogService.Instance.Confirm();
		Assert.Equal("NewAINameInput", DialogManager.Instance.Current.Key);
		DialogManager.Instance.Cancel();
		// None of the attempts created an AI.
		Assert.Equal(StockAIs().Count, Storage.Count());

		// the last AI stays
		PlayerLoop.RunFrames(3);
		// Deletes from the end of storage until one AI is left. Each AI is opened, its delete
		// button is clicked, and the confirmation is accepted.
		while (Storage.Count() > 1)
		{
			Choose(ListItem(Storage.GetLastObject()));
			PlayerLoop.RunFrames(3);
			Click(ListItem(Storage.GetLastObject()), nameof(AINodeListItem.OnDeleteButtonClick));
			DialogService.Instance.Confirm();
			PlayerLoop.RunFrames(3);
		}
		// On the last AI, the delete button shows a warning instead of a confirmation, and
		// confirming the warning deletes nothing.
		Choose(ListItem(Storage.GetFirst()));
		PlayerLoop.RunFrames(3);
		Click(ListItem(Storage.GetFirst()), nameof(AINodeListItem.OnDeleteButtonClick));
		Assert.Equal("CannotDeleteLastAIWarning", DialogService.Instance.Current.Key);
		DialogService.Instance.Confirm();
		Assert.Equal(1, Storage.Count());
	}

	[Fact]
	public void ThePlayersAIsAreKeptAcrossARestartAndTheStockAIsImportedOnce()
	{
		// Before the editor opens, storage holds exactly the stock AIs, each once, in ordinal name
		// order.
		Assert.Equal(StockAIs(), Storage.GetAll().Select(ai => ai.Name));
		OpenEditor();
		// A group node is added so that the reload can be checked for the AI's content, not only
		// its name.
		AddAI("Rusher").AddNode(new AINode(AINode.NodeType.Group, new ColorPalette.Vector2I(0, -100)));

		// Only the game restarts; Server is the same instance. After the reload Rusher comes
		// first, and each stock AI appears once, not imported again.
		PlayerLoop.Reset();
		Start();
		Assert.Equal(new[] { "Rusher" }.Concat(StockAIs()), Storage.GetAll().Select(ai => ai.Name));
		// The root plus the group node added before the restart.
		Assert.Equal(2, Storage.FindByName("Rusher").NodeList.Count);
	}

	// A call to the game's server as another client would make it
	string Call(string session, string service, params string[] form)
	{
		// Skips HTTP and calls the server state's Handle with the kind of field dictionary Answer
		// builds from a request. The session goes under the key "s".
		var values = new Dictionary<string, string> { { "s", session } };
		// form holds name and value pairs, so an odd count would read past its end and throw.
		for (int i = 0; i < form.Length; i += 2) values[form[i]] = form[i + 1];
		return Server.State.Handle(service, values);
	}

	[Fact]
	public void AIsAreImportedFromAMatch()
	{
		// a match of the player's on the server, with two AIs of theirs, one calling the other
		string session = PageCache.Instance.GetSessionId();
		// The game's own session id is used, so this registration and the match are under the same
		// session the game uses. Rival is registered under a session string of its own.
		Call(session, "Register", "playerName", "Tester");
		Call("rival", "Register", "playerName", "Rival");
		// The match id comes from CreateMatch's JSON reply.
		int matchId = (int)Newtonsoft.Json.Linq.JObject.Parse(Call(session, "CreateMatch", "matchType", "2", "matchMode", "2", "opponentPlayerName", "Rival"))["D"]["MI"];
		// The config holds two AIs, Sniper and Scout, and Sniper's Ready node refers to Scout. The
		// end of the test checks that this reference is remapped onto the imported Scout's ID.
		Call(session, "CommitMatch", "matchID", matchId.ToString(), "playerConfig", @"{'A':[
			{'I':7,'N':'Sniper','M':10,'ND':[{'I':1,'PI':{'x':0,'y':0},'T':'Active','O':[2]},{'I':2,'PI':{'x':0,'y':-200},'T':'Ready','SI':9}]},
			{'I':9,'N':'Scout','M':10,'ND':[{'I':1,'PI':{'x':0,'y':0},'T':'Active'}]}]}");

		OpenEditor();
		Click(Screen, nameof(AIEditorScreen.OnImportAIsButtonClick));
		// A match id that is not a number is refused by the dialog.
		Assert.False(DialogManager.Instance.Submit("first"));
		Assert.True(DialogManager.Instance.Submit(matchId.ToString()));
		// Imported AIs go in a folder named from the id: match 3 would give "Match #3".
		string folder = "Match #" + matchId;
		// The import is not finished within a single frame. RunUntil runs frames until Scout
		// exists or its 2000 limit is reached, and the test fails if it returns false.
		Assert.True(PlayerLoop.RunUntil(() => Storage.FindByName(folder + "/Scout", false) != null, 2000));
		AiBehaviorTree sniper = Storage.FindByName(folder + "/Sniper");
		AiBehaviorTree scout = Storage.FindByName(folder + "/Scout");
		Assert.Equal(scout.ID, sniper.NodeList.Single(n => n.Type2 == AINode.NodeType.Ready).ExtraId);
		// Exactly the match's two AIs were added.
		Assert.Equal(StockAIs().Count + 2, Storage.Count());
	}
}

public class NodeEditorTests : AiEditorTest
{

	static AIFilterItemView Filter(TargetSelection.FilterKind filter)
	{
		// Searches every filter option, inactive ones included, and takes the first one with the
		// given FilterKind.
		return Options<AIFilterItemView>(FilterPanel.Instance).First(o => o.GetData().FilterKind == filter);
	}

	// A new AI in the editor, a link dragged out of its root: the node to make
	AiBehaviorTree NewNode()
	{
		// After OpenEditor, the stock AI is the one being edited, and edit mode is entered before
		// the root's output is dragged onto the background.
		OpenEditor();
		Click(Screen, nameof(AIEditorScreen.OnEditButtonClick));
		AiBehaviorTree ai = Viewer.CurrentAI;
		DragLink(Viewer.GetRootNodeViewer());
		return ai;
	}

	[Fact]
	public void AnActionNodeIsBuiltFromItsOptions()
	{
		AiBehaviorTree ai = NewNode();
		Assert.True(AIEditorNodeSelector.Instance.IsShown());

		Click(AIEditorNodeSelector.Instance, nameof(AIEditorNodeSelector.OnActionButtonClick));
		Assert.True(ActionCategoryController.Instance.IsShown());
		// the action: the options follow the config
		List<AINode.ActionKind> actions = Options<ActionSlotView>(ActionCategoryController.Instance).Select(o => o.GetData()).ToList();
		// One option for each entry in the game config's ActionConfigs, with GJNJOJBINJA first.
		Assert.Equal(SharedConfigManager.Instance.GameConfig.ActionConfigs.Length, actions.Count);
		Assert.Equal(AINode.ActionKind.GJNJOJBINJA, actions[0]);
		Choose(Option<ActionSlotView, AINode.ActionKind>(ActionCategoryController.Instance, AINode.ActionKind.MICGBJPECDM));
		// the target type: the moves' types, no player
		Assert.True(TypeCategoryManager.Instance.IsShown());
		// For this action, Ally is offered as a target type and Player is not.
		List<TargetSelection.TargetKind> types = Options<MissionItemView>(TypeCategoryManager.Instance).Select(o => o.GetData()).ToList();
		Assert.Contains(TargetSelection.TargetKind.Ally, types);
		Assert.DoesNotContain(TargetSelection.TargetKind.Player, types);
		Assert.Equal("ally", Option<MissionItemView, TargetSelection.TargetKind>(TypeCategoryManager.Instance, TargetSelection.TargetKind.Ally).Get<TextLabel>("label").GetText());
		Choose(Option<MissionItemView, TargetSelection.TargetKind>(TypeCategoryManager.Instance, TargetSelection.TargetKind.Ally));
		Assert.True(FilterPanel.Instance.IsShown());
		Click(FilterPanel.Instance, nameof(FilterPanel.OnApplyButtonClick));
		// the bare target kept as a favourite, and it alone
		int favorites = SelectionManager.Instance.GetAlList().Count;
		// The favourites are counted before the toggle. After the filters are ticked and applied,
		// the count is still only one higher, so the filters did not add a second favourite.
		Click(AIEditorPanel.Instance, nameof(AIEditorPanel.OnFavoriteCurrentTargetToggleClick));
		// the filters: two of a category, one inverted of another
		Click(AIEditorPanel.Instance, nameof(AIEditorPanel.OnTargetFiltersButtonClick));
		Tick(Filter(TargetSelection.FilterKind.Melee));
		Tick(Filter(TargetSelection.FilterKind.Ranged));
		Tick(Filter(TargetSelection.FilterKind.Heal));
		// The invert handler is called on Heal after Heal has been ticked, which makes Heal the
		// inverted filter shown as "Heal!" below.
		Click(Filter(TargetSelection.FilterKind.Heal), nameof(AIFilterItemView.OnInvertToggleValueChanged));
		Click(FilterPanel.Instance, nameof(FilterPanel.OnApplyButtonClick));
		Assert.Equal(favorites + 1, SelectionManager.Instance.GetAlList().Count);

		// the selector: the move takes several targets
		Click(AIEditorPanel.Instance, nameof(AIEditorPanel.OnActionSelectorButtonClick));
		Assert.Contains(TargetSelection.SelectorKind.Unlimited, Options<SelectorItemView>(SelectorCategoryManager.Instance).Select(o => o.GetData()));
		// Unlimited is among the offered selectors, but Farthest is the one chosen.
		Choose(Option<SelectorItemView, TargetSelection.SelectorKind>(SelectorCategoryManager.Instance, TargetSelection.SelectorKind.Farthest));

		// applied: the node joins the AI under the root, and shows
		Click(AIEditorPanel.Instance, nameof(AIEditorPanel.OnApplyButtonClick));
		Assert.False(AIEditorPanel.Instance.IsShown());
		AINode node = ai.NodeList.Last();
		// Action nodes carry NodeType.Paused, which is also how the Action helper below builds
		// them.
		Assert.Equal(AINode.NodeType.Paused, node.Type2);
		Assert.Equal(AINode.ActionKind.MICGBJPECDM, node.Action2);
		Assert.Equal(TargetSelection.SelectorKind.Farthest, node.TargetMode);
		Assert.Equal(TargetSelection.TargetKind.Ally, node.TargetNode.TargetType2);
		// The filters keep the order they were ticked in, and "!" marks the inverted one.
		Assert.Equal(new[] { "Melee", "Ranged", "Heal!" }, node.TargetNode.Filters2.Select(f => f.FilterKind + (f.Inverted ? "!" : "")));
		Assert.Contains(node.NodeId, ai.FindRootNode().SubNodeIds);
		Assert.NotNull(Viewer.GetNodeViewerById(node.NodeId));
		// Melee and Ranged give "in my short range or in my medium range", the inverted Heal gives
		// "not with critical health", and the selector is added in parentheses.
		Assert.Equal("Move away from ally in my short range or in my medium range, not with critical health (farthest)", node.BuildDescription());
	}

	[Fact]
	public void AConditionNodeIsBuiltThenEdited()
	{
		AiBehaviorTree ai = NewNode();
		Click(AIEditorNodeSelector.Instance, nameof(AIEditorNodeSelector.OnConditionButtonClick));

		// the target: no typed values for a condition
		List<TargetSelection.TargetKind> types = Options<MissionItemView>(TypeCategoryManager.Instance).Select(o => o.GetData()).ToList();
		// Player is offered as a condition's target type. Manual is not offered there; it appears
		// later as the compared value.
		Assert.Contains(TargetSelection.TargetKind.Player, types);
		Assert.DoesNotContain(TargetSelection.TargetKind.Manual, types);
		Choose(Option<MissionItemView, TargetSelection.TargetKind>(TypeCategoryManager.Instance, TargetSelection.TargetKind.Enemy));

		// the condition: a count, compared to a typed value, negated
		Click(AIEditorPanel.Instance, nameof(AIEditorPanel.OnConditionButtonClick));
		Assert.True(ConditionManager.Instance.IsShown());
		Choose(Option<ConditionItemView, AINode.ConditionKind>(ConditionManager.Instance, AINode.ConditionKind.BOCGNKDCDCC));
		Assert.True(TypeCategoryManager.Instance.IsShown());
		// Choosing Manual as the compared value opens a text input. "two" is refused and "2" is
		// accepted.
		Choose(Option<MissionItemView, TargetSelection.TargetKind>(TypeCategoryManager.Instance, TargetSelection.TargetKind.Manual));
		Assert.False(DialogManager.Instance.Submit("two"));
		Assert.True(DialogManager.Instance.Submit("2"));
		// The negate handler sets InvertCondition, which is checked below.
		Click(AIEditorPanel.Instance, nameof(AIEditorPanel.OnNegativeConditionValueChanged));
		Click(AIEditorPanel.Instance, nameof(AIEditorPanel.OnApplyButtonClick));
		AINode node = ai.NodeList.Last();
		// Condition nodes carry NodeType.Finished.
		Assert.Equal(AINode.NodeType.Finished, node.Type2);
		Assert.Equal(TargetSelection.TargetKind.Enemy, node.TargetNode.TargetType2);
		Assert.Equal(AINode.ConditionKind.BOCGNKDCDCC, node.Condition2);
		Assert.Equal(TargetSelection.TargetKind.Manual, node.ConditionNode.TargetType2);
		Assert.Equal("2", node.ConditionNode.CustomValue);
		Assert.True(node.InvertCondition);

		// edited from the graph: another target type
		NodeViewer viewer = Viewer.GetNodeViewerById(node.NodeId);
		// The node is selected in the graph before the edit button is clicked.
		viewer.Select();
		Click(Screen, nameof(AIEditorScreen.OnEditSelectedNodeButtonClick));
		Assert.True(AIEditorPanel.Instance.IsShown());
		Click(AIEditorPanel.Instance, nameof(AIEditorPanel.OnTargetTypeButtonClick));
		Choose(Option<MissionItemView, TargetSelection.TargetKind>(TypeCategoryManager.Instance, TargetSelection.TargetKind.Ally));
		Click(AIEditorPanel.Instance, nameof(AIEditorPanel.OnApplyButtonClick));
		Assert.Equal(TargetSelection.TargetKind.Ally, node.TargetNode.TargetType2);
		Assert.Equal("2", node.ConditionNode.CustomValue);
		// Only the target type changed, and the typed value 2 was kept. The condition BOCGNKDCDCC
		// on ally, with 2 and InvertCondition set, reads "ally < 2".
		Assert.Equal("ally < 2", node.BuildDescription());
	}

	static AINode Action(AINode.ActionKind action, TargetSelection.TargetKind target, params TargetSelection.FilterKind[] filters)
	{
		// Builds an action node from data alone, without the editor. Each filter is created not
		// inverted, in the order it was passed.
		var node = new AINode(AINode.NodeType.Paused, ColorPalette.Vector2I.zero) { Action2 = action };
		node.TargetNode.TargetType2 = target;
		node.TargetNode.Filters2 = filters.Select(f => new TargetFilter { FilterKind = f }).ToList();
		return node;
	}

	[Fact]
	public void NodesOfferOnlyTheAllowedOptions()
	{
		// Each list is passed by ref to the Fill and Collect calls, and the same variables are
		// reused. Every assertion reads a list as the most recent call left it.
		List<TargetSelection.TargetKind> kinds = null;
		List<TargetSelection.SelectorKind> selectors = null;
		List<TargetSelection.FilterKind> filters = null;
		List<AINode.ConditionKind> conditions = null;

		// an attack aims at enemies, one at a time; a move at more, several at once; an instant action at nothing
		AINode attack = Action(AINode.ActionKind.GJNJOJBINJA, TargetSelection.TargetKind.Enemy);
		// An attack on enemies is offered Enemy as its only target type.
		attack.FillNodeKinds(ref kinds);
		Assert.Equal(new[] { TargetSelection.TargetKind.Enemy }, kinds);
		attack.FillTargetKinds(ref selectors);
		// For an attack, Nearest comes first, and neither Unlimited nor Self is offered.
		Assert.Equal(TargetSelection.SelectorKind.Nearest, selectors[0]);
		Assert.DoesNotContain(TargetSelection.SelectorKind.Unlimited, selectors);
		Assert.DoesNotContain(TargetSelection.SelectorKind.Self, selectors);
		AINode move = Action(AINode.ActionKind.MICGBJPECDM, TargetSelection.TargetKind.Ally);
		move.FillNodeKinds(ref kinds);
		Assert.Contains(TargetSelection.TargetKind.Ally, kinds);
		Assert.DoesNotContain(TargetSelection.TargetKind.Player, kinds);
		move.FillTargetKinds(ref selectors);
		Assert.Contains(TargetSelection.SelectorKind.Unlimited, selectors);
		// An LPCNGJAOMEN action with no target has no kinds left to choose.
		Assert.False(Action(AINode.ActionKind.LPCNGJAOMEN, TargetSelection.TargetKind.None).HasPendingKinds());

		// filters by target type: myself has no range
		move.TargetNode.CollectAvailableFilters(ref filters);
		Assert.Contains(TargetSelection.FilterKind.Melee, filters);
		Assert.DoesNotContain(TargetSelection.FilterKind.Chain, filters);
		// A Player target is offered Heal but not Melee, while Ally, checked above, is offered
		// Melee but not Chain.
		new TargetSelection { TargetType2 = TargetSelection.TargetKind.Player }.CollectAvailableFilters(ref filters);
		Assert.Contains(TargetSelection.FilterKind.Heal, filters);
		Assert.DoesNotContain(TargetSelection.FilterKind.Melee, filters);

		// conditions by target type
		var condition = new AINode(AINode.NodeType.Finished, ColorPalette.Vector2I.zero);
		condition.TargetNode.TargetType2 = TargetSelection.TargetKind.Enemy;
		condition.FillConditions(ref conditions);
		// NJJDANHNDGJ is offered for an Enemy target but not for a Spell target.
		Assert.Contains(AINode.ConditionKind.NJJDANHNDGJ, conditions);
		condition.TargetNode.TargetType2 = TargetSelection.TargetKind.Spell;
		condition.FillConditions(ref conditions);
		Assert.DoesNotContain(AINode.ConditionKind.NJJDANHNDGJ, conditions);

		// an option out of the allowed ones is repaired
		AINode allyAttack = Action(AINode.ActionKind.GJNJOJBINJA, TargetSelection.TargetKind.Ally);
		// An attack aimed at allies with the Unlimited selector is outside the allowed options.
		// The repair changes the target to Enemy and the selector to Nearest and returns true. A
		// second call finds nothing to change and returns false.
		allyAttack.TargetMode = TargetSelection.SelectorKind.Unlimited;
		Assert.True(allyAttack.TryRepairAction());
		Assert.Equal(TargetSelection.TargetKind.Enemy, allyAttack.TargetNode.TargetType2);
		Assert.Equal(TargetSelection.SelectorKind.Nearest, allyAttack.TargetMode);
		Assert.False(allyAttack.TryRepairAction());
	}

	[Fact]
	public void NodesAreValidatedAndDescribed()
	{
		// The list passed to GetValidationError holds errors to skip. An empty list skips none.
		var none = new List<AINode.ValidationError>();
		// An attack on enemies without range filters gives AttackActionNoRangeFromMe. Adding Melee
		// and Ranged clears the error.
		Assert.Equal(AINode.ValidationError.AttackActionNoRangeFromMe, Action(AINode.ActionKind.GJNJOJBINJA, TargetSelection.TargetKind.Enemy).GetValidationError(none));
		AINode ranged = Action(AINode.ActionKind.GJNJOJBINJA, TargetSelection.TargetKind.Enemy, TargetSelection.FilterKind.Melee, TargetSelection.FilterKind.Ranged);
		Assert.Equal(AINode.ValidationError.None, ranged.GetValidationError(none));
		Assert.Equal("enemy in my short range or in my medium range", ranged.TargetNode.BuildTargetDescription());

		// two ranges at once: only with "or"
		ranged.TargetNode.SetCategoryState(TargetSelection.FilterCategory.General, false);
		// Turning off the General category state switches the filters from "or" to "and", as the
		// two descriptions show. Two ranges joined by "and" is an error.
		Assert.Equal(AINode.ValidationError.ExclusiveFiltersAndCombination, ranged.GetValidationError(none));
		Assert.Equal("enemy in my short range and in my medium range", ranged.TargetNode.BuildTargetDescription());

		// a negated filter among several "or" ones
		AINode negated = Action(AINode.ActionKind.MICGBJPECDM, TargetSelection.TargetKind.Ally, TargetSelection.FilterKind.Heal, TargetSelection.FilterKind.Shield);
		// The first filter is replaced by an inverted Heal, which leaves an inverted filter among
		// filters joined by "or".
		negated.TargetNode.Filters2[0] = new TargetFilter { FilterKind = TargetSelection.FilterKind.Heal, Inverted = true };
		Assert.Equal(AINode.ValidationError.NegativeFiltersOrCombination, negated.GetValidationError(none));
		// With that error in the skip list, None comes back.
		Assert.Equal(AINode.ValidationError.None, negated.GetValidationError(new List<AINode.ValidationError> { AINode.ValidationError.NegativeFiltersOrCombination }));

		// in the editor: the mistake is shown once, then the node is applied
		AiBehaviorTree ai = NewNode();
		Click(AIEditorNodeSelector.Instance, nameof(AIEditorNodeSelector.OnActionButtonClick));
		Choose(Option<ActionSlotView, AINode.ActionKind>(ActionCategoryController.Instance, AINode.ActionKind.GJNJOJBINJA));
		Click(AIEditorPanel.Instance, nameof(AIEditorPanel.OnApplyButtonClick));
		// The first apply stops at a mistake dialog. The panel stays open and the stock AI still
		// has its 5 nodes.
		Assert.Equal("CommonMistake/AttackActionNoRangeFromMe", DialogService.Instance.Current.Key);
		Assert.StartsWith("This attack has no range filter", DialogService.Instance.Current.Message);
		Assert.True(AIEditorPanel.Instance.IsShown());
		Assert.Equal(5, ai.NodeList.Count);
		DialogService.Instance.Confirm();
		// After confirming, the same apply adds the node even though the mistake is unchanged, so
		// the dialog shows once and does not block a second apply.
		Click(AIEditorPanel.Instance, nameof(AIEditorPanel.OnApplyButtonClick));
		Assert.Equal(6, ai.NodeList.Count);
		Assert.Equal(TargetSelection.TargetKind.Enemy, ai.NodeList.Last().TargetNode.TargetType2);
	}
}

public class GraphEditingTests : AiEditorTest
{

	// Drags a node by the pointer's offset
	static void Move(NodeViewer node, Vector2 offset)
	{
		// dragController is a private field read by reflection. The drag is replayed on it from
		// (500, 500) to that point plus the offset, in a single OnDrag step.
		var input = (BasePointerInputModule)typeof(NodeViewer).GetField("dragController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(node);
		var drag = new PointerEventData(null) { position = new Vector2(500f, 500f) };
		input.OnBeginDrag(drag);
		drag.position += offset;
		input.OnDrag(drag);
		input.OnEndDrag(drag);
	}

	static List<int> Ids(AiBehaviorTree ai)
	{
		return ai.NodeList.Select(n => n.NodeId).ToList();
	}

	[Fact]
	public void NodesAreAddedLinkedMovedCopiedDeletedUndoneAndSaved()
	{
		OpenEditor();
		AiBehaviorTree ai = AddAI("Graph");
		Click(Screen, nameof(AIEditorScreen.OnEditButtonClick));
		NodeViewer root = Viewer.GetRootNodeViewer();

		// two connectors under the root, an action under the first, linked to the second by a drag
		NodeViewer left = AddNode(root, () => Click(AIEditorNodeSelector.Instance, nameof(AIEditorNodeSelector.OnNeutralButtonClick)));
		NodeViewer right = AddNode(root, () => Click(AIEditorNodeSelector.Instance, nameof(AIEditorNodeSelector.OnNeutralButtonClick)));
		NodeViewer action = AddNode(left, () =>
		{
			Click(AIEditorNodeSelector.Instance, nameof(AIEditorNodeSelector.OnActionButtonClick));
			Choose(Option<ActionSlotView, AINode.ActionKind>(ActionCategoryController.Instance, AINode.ActionKind.LPCNGJAOMEN));
			Click(AIEditorPanel.Instance, nameof(AIEditorPanel.OnApplyButtonClick));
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
		// Relative to start, an offset of (33, -47) ends at (+40, -40), while a further (12, -12)
		// ends at (+52, -52) without snapping. The snap button then moves it to (+60, -60).
		Assert.Equal(new ColorPalette.Vector2I(start.x + 40, start.y - 40), action.NodeDataRef.Position);
		Move(action, new Vector2(12f, -12f));
		Assert.Equal(new ColorPalette.Vector2I(start.x + 52, start.y - 52), action.NodeDataRef.Position);
		action.Select();
		Click(Screen, nameof(AIEditorScreen.OnSnapNodesButtonClick));
		Assert.Equal(new ColorPalette.Vector2I(start.x + 60, start.y - 60), action.NodeDataRef.Position);

		// fitted to the view, after a pan away; zoomed in and out
		RectTransform scaler = Viewer.ScalerRect;
		// The view is panned far away to (5000, 5000), so the fit must bring it back. Each node's
		// shown point is the scaler's position plus the node's position scaled, and it must fall
		// within ±800 by ±450.
		scaler.localPosition = new Vector3(5000f, 5000f, 0f);
		Click(Screen, nameof(AIEditorScreen.OnFitToScreenButtonClick));
		foreach (AINode n in ai.NodeList)
		{
			Vector3 shown = scaler.localPosition + Vector3.Scale(n.Position.ToVector3(), scaler.localScale);
			Assert.InRange(shown.x, -800f, 800f);
			Assert.InRange(shown.y, -450f, 450f);
		}
		float scale = scaler.localScale.x;
		Click(Viewer, nameof(SelectionPanel.OnZoomInButtonClick));
		// Zooming in multiplies the scale by 1.2 and zooming out returns to the old scale. Both
		// are compared to 3 decimal places.
		Assert.Equal(scale * 1.2f, scaler.localScale.x, 3);
		Click(Viewer, nameof(SelectionPanel.OnZoomOutButtonClick));
		Assert.Equal(scale, scaler.localScale.x, 3);
		Viewer.DeselectAllNodes();

		// copied and pasted aside, unlinked; duplicated with its links
		action.Select();
		Click(Screen, nameof(AIEditorScreen.OnCopySelectedNodeButtonClick));
		Click(Screen, nameof(AIEditorScreen.OnPasteSelectedNodeButtonClick));
		AINode pasted = ai.NodeList.Last();
		Assert.Equal(AINode.ActionKind.LPCNGJAOMEN, pasted.Action2);
		// The paste lands 40 further on each axis from the copied node at (+60, -60), so at (+100,
		// -100), and no node links to it.
		Assert.Equal(new ColorPalette.Vector2I(start.x + 100, start.y - 100), pasted.Position);
		Assert.Equal(0, ai.CountNodesReferencingId(pasted.NodeId));
		Viewer.DeselectAllNodes();
		action.Select();
		Click(Screen, nameof(AIEditorScreen.OnDuplicateSelectedNodeAndLinksButtonClick));
		AINode duplicate = ai.NodeList.Last();
		// The duplicate keeps the original's links, so both left and right point at it.
		Assert.Equal(2, ai.CountNodesReferencingId(duplicate.NodeId));

		// cut, then deleted: gone from the AI and the view
		Viewer.DeselectAllNodes();
		Viewer.GetNodeViewerById(duplicate.NodeId).Select();
		// Cut removes the node from the AI, as a delete does.
		Click(Screen, nameof(AIEditorScreen.OnCutSelectedNodeButtonClick));
		Assert.Null(ai.FindNodeById(duplicate.NodeId));
		Viewer.GetNodeViewerById(pasted.NodeId).Select();
		Click(Screen, nameof(AIEditorScreen.OnDeleteSelectedNodeButtonClick));
		Assert.Null(ai.FindNodeById(pasted.NodeId));
		Assert.Null(Viewer.GetNodeViewerById(pasted.NodeId, false));
		// Four viewers remain: root, left, right and action.
		Assert.Equal(4, Viewer.NodeViewers.Count);

		// undone and redone
		List<int> afterDelete = Ids(ai);
		PlayerLoop.RunFrames(1);
		Click(Screen, nameof(AIEditorScreen.OnUndoButtonClick));
		PlayerLoop.RunFrames(3);
		// Undo restores the last removal, the pasted node, together with its viewer, which makes 5
		// viewers.
		Assert.Contains(pasted.NodeId, Ids(ai));
		Assert.Equal(5, Viewer.NodeViewers.Count);
		Click(Screen, nameof(AIEditorScreen.OnRedoButtonClick));
		PlayerLoop.RunFrames(3);
		// Redo gives back the same list of ids as right after the delete.
		Assert.Equal(afterDelete, Ids(ai));

		// a link deleted by its button
		int rightId = right.NodeDataRef.NodeId;
		// right's only linked output is its link to action. That link's delete button leaves right
		// with no sub-nodes.
		Click(Viewer.GetNodeViewerById(rightId).Outputs.First(o => o.TargetNodeViewer != null), nameof(NodeLinkHandle.OnDeleteButtonClick));
		Assert.Empty(ai.FindNodeById(rightId).SubNodeIds);

		// saved: the AI comes back after a restart
		PlayerLoop.Reset();
		// After the restart, the saved AI keeps its ids, the removed link and the snapped position
		// (+60, -60).
		Start();
		AiBehaviorTree saved = Storage.FindByName("Graph");
		Assert.Equal(afterDelete, Ids(saved));
		Assert.Empty(saved.FindNodeById(rightId).SubNodeIds);
		Assert.Equal(new ColorPalette.Vector2I(start.x + 60, start.y - 60), saved.FindNodeById(action.NodeDataRef.NodeId).Position);
	}

	[Fact]
	public void ASubAINodeOpensItsAIAndReturns()
	{
		OpenEditor();
		AiBehaviorTree main = AddAI("Main");
		Click(Screen, nameof(AIEditorScreen.OnEditButtonClick));
		AiBehaviorTree stock = Storage.FindByName(StockAI);

		// the sub-AI picked among the other AIs
		NodeViewer subAI = AddNode(Viewer.GetRootNodeViewer(), () =>
		{
			Click(AIEditorNodeSelector.Instance, nameof(AIEditorNodeSelector.OnSubAIButtonClick));
			Assert.True(FolderPickerDialog.Instance.IsShown());
			// The picker lists the other AIs, and never the AI being edited.
			List<ItemRowView> ais = Options<ItemRowView>(FolderPickerDialog.Instance);
			Assert.DoesNotContain(ais, i => i.GetData() == main);
			Choose(ais.Single(i => i.GetData() == stock));
		});
		Assert.Equal(AINode.NodeType.Ready, subAI.NodeDataRef.Type2);
		Assert.Equal(stock.ID, subAI.NodeDataRef.ExtraId);
		// The node's label shows the called AI's name without its "Stock/" folder.
		Assert.Equal("Collector", subAI.label.GetText());

		// opened, then back to the calling AI
		Click(subAI, nameof(NodeViewer.OnOpenSubAIButtonClick));
		PlayerLoop.RunFrames(3);
		Assert.Same(stock, Viewer.CurrentAI);
		// The view switches to the called AI's 5 nodes. Going back shows Main's root and its
		// sub-AI node, 2 viewers in all.
		Assert.Equal(5, Viewer.NodeViewers.Count);
		Click(Viewer, nameof(SelectionPanel.OnBackToParentAIButtonClick));
		PlayerLoop.RunFrames(3);
		Assert.Same(main, Viewer.CurrentAI);
		Assert.Equal(2, Viewer.NodeViewers.Count);
	}
}
