/*
 * Runs the editor screen for AI behavior trees: it opens an AI into the SelectionPanel graph,
 * switches between a list layout and an editing layout through an Animator bool, and applies
 * clipboard, duplicate and delete actions to the selected node viewers. ShowEditor is the entry
 * point; it stores the back callback, picks which AI to load and sets each toolbar button from
 * tutorial feature checks. The copiedNodes clipboard is shared by the copy, cut and paste handlers
 * and by UpdateSelectionMenu, which the viewer's StateChanged event re-runs after every change.
 * Actions that add nodes compare the AI's size before and after against EditorMaxAISize.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class AIEditorScreen : HeaderFooterScene
{
	[SerializeField]
	private Animator layoutAnim;

	[FormerlySerializedAs("aiEditor")]
	[SerializeField]
	private SelectionPanel aiViewer;

	[SerializeField]
	private FolderBrowser aiFolderListPanel;

	[SerializeField]
	private AIListScrollRect aiListScrollRect;

	[SerializeField]
	private RectTransform selectionMenuRectTfm;

	[SerializeField]
	private ActionButton editNodeButton;

	[SerializeField]
	private ActionButton duplicateNodeButton;

	[SerializeField]
	private ActionButton duplicateNodeAndLinksButton;

	[SerializeField]
	private ActionButton deleteNodeButton;

	[SerializeField]
	private ActionButton copyNodeButton;

	[SerializeField]
	private ActionButton cutNodeButton;

	[SerializeField]
	private ActionButton pasteNodeButton;

	/// <summary>
	/// Added to each source node's position when pasting; DuplicateSelectedNodes uses only its x
	/// component, on top of the selection's width.
	/// </summary>
	[SerializeField]
	private Vector2 pastePositionOffset;

	[SerializeField]
	private ActionButton aiListButton;

	[SerializeField]
	private ActionButton clearAIButton;

	[SerializeField]
	private ActionButton fitToScreenButton;

	[SerializeField]
	private ActionButton backButton;

	[SerializeField]
	private ActionButton undoButton;

	[SerializeField]
	private ActionButton redoButton;

	/// <summary>
	/// When true and the list is hidden, Back shows the list again instead of invoking
	/// backCallback.
	/// </summary>
	private bool returnToListOnBack;

	/// <summary>
	/// Clipboard of NodeDataRef values taken from the selection; read by both paste methods, and
	/// its emptiness decides whether the paste button is interactable.
	/// </summary>
	private List<AINode> copiedNodes;

	/// <summary>
	/// Scratch list refilled by CollectNodesReferencingId for each duplicated node.
	/// </summary>
	private List<AINode> referencingNodes;

	/// <summary>
	/// Reused buffer filled by FillSortedEntries before the first stored AI is opened or the
	/// existing names are listed.
	/// </summary>
	private List<AiBehaviorTree> storedAIs;

	private List<NodeViewer> pastedViewers;

	/// <summary>
	/// Maps each duplicated node's id to the id of its copy, within a single DuplicateSelectedNodes
	/// call.
	/// </summary>
	private Dictionary<int, int> duplicatedIds;

	/// <summary>
	/// Set by ShowEditor; when null the back button stays hidden and Back does nothing beyond
	/// clearing returnToListOnBack.
	/// </summary>
	private Action backCallback;

	private bool hideBanner;

	/// <summary>
	/// Maps each clipboard node's id to the id of the node pasted for it, within a single paste
	/// call.
	/// </summary>
	private Dictionary<int, int> pastedIds;

	public AiBehaviorTree CurrentAI { get; private set; }

	public SelectionPanel GraphView => aiViewer;

	public bool IsAIListShown { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		// Every viewer state change refreshes the selection menu, so button states follow
		// selection and clipboard changes.
		aiViewer.StateChanged += OnViewerStateChanged;
	}

	protected override void OnScreenPreHide()
	{
		base.OnScreenPreHide();
		// The graph and every overlay panel are cleared before the screen hides, so nothing from
		// this AI stays open over the next screen.
		aiViewer.StopLoadingAndClearAI();
		AIEditorNodeSelector.Instance.Hide();
		AIEditorPanel.Instance.Hide();
		FolderPickerDialog.Instance.Hide();
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_PreHide, true);
	}

	public void OnAddAIButtonClick()
	{
		PromptNewAIName();
	}

	public void OnEditButtonClick()
	{
		// A click that arrives while the right mouse button is held is ignored.
		if (Input.GetMouseButton(1))
		{
			return;
		}
		OpenAIEditorFromButton();
	}

	public void OpenAIEditorFromButton()
	{
		// Set before the list is hidden so that the next Back press returns to the list.
		returnToListOnBack = true;
		HideAIListLayout();
		AudioManager.GetInstance().PlaySound("ButtonClick");
	}

	public void OnDuplicateSelectedNodeButtonClick()
	{
		DuplicateSelectedNodes();
	}

	public void RequestDuplicateNodes()
	{
		DuplicateSelectedNodes();
	}

	public void OnDuplicateSelectedNodeAndLinksButtonClick()
	{
		DuplicateSelectedNodes(withLinks: true);
	}

	public void OnCopySelectedNodeButtonClick()
	{
		if (CollectionUtil.IsNullOrEmpty(aiViewer.SelectedNodeViewers))
		{
			return;
		}
		// The clipboard is reset before refilling, so each copy replaces the previous clipboard
		// rather than adding to it.
		ListUtility.Reset(ref copiedNodes, null);
		for (int i = 0; i < aiViewer.SelectedNodeViewers.Count; i++)
		{
			NodeViewer viewer = aiViewer.SelectedNodeViewers[i];
			copiedNodes.Add(viewer.NodeDataRef);
		}
		UpdateSelectionMenu();
	}

	public void ClearClipboard()
	{
		ListUtility.Reset(ref copiedNodes, null);
	}

	public void OnCutSelectedNodeButtonClick()
	{
		// Copy must run first: the delete loop keeps going until the selection is empty, so
		// afterwards nothing would be left to copy.
		OnCopySelectedNodeButtonClick();
		OnDeleteSelectedNodeButtonClick();
	}

	/// <summary>
	/// Pastes in two passes: the first creates one node per clipboard entry and records old-to-new
	/// ids, the second rewrites each new node's child links through that map.
	/// </summary>
	public void OnPasteSelectedNodeButtonClick()
	{
		// Measured before anything is added, so the size error appears only when this paste
		// crosses the limit.
		int previousSize = aiViewer.CurrentAI.CountDependentNodes(null);
		ListUtility.Reset(ref pastedViewers, null);
		ListUtility.Reset(ref pastedIds, null);
		for (int i = 0; i < copiedNodes.Count; i++)
		{
			AINode sourceNode = copiedNodes[i];
			ColorPalette.Vector2I position = ColorPalette.Vector2I.Add(sourceNode.Position, pastePositionOffset);
			NodeViewer viewer = null;
			// Active nodes are not copied from the source; a fresh Active node is created at the
			// offset position. Every other type is added from the source node itself.
			if (sourceNode.Type2 == AINode.NodeType.Active)
			{
				AINode newNode = new AINode(AINode.NodeType.Active, position);
				viewer = aiViewer.AddNewNodeAndLink(newNode, null);
			}
			else
			{
				viewer = aiViewer.AddNodeAndViewers(sourceNode, position, false, false, false);
			}
			// For example, pasting nodes 5 and 7 that come back as 12 and 13 gives {5:12, 7:13}.
			// Dictionary.Add throws on a repeated key, so the clipboard must not hold the same
			// node id twice.
			pastedIds.Add(sourceNode.NodeId, viewer.NodeDataRef.NodeId);
			pastedViewers.Add(viewer);
		}
		for (int j = 0; j < copiedNodes.Count; j++)
		{
			AINode sourceNode = copiedNodes[j];
			int newId = pastedIds[sourceNode.NodeId];
			AINode pastedNode = aiViewer.CurrentAI.FindNodeById(newId);
			// Children are rebuilt only from ids that were pasted too: a source with children [7,
			// 9] where only 7 was copied gets [13]; links to nodes outside the clipboard are
			// dropped.
			ListUtility.Reset(ref pastedNode.SubNodeIds, null);
			for (int k = 0; k < sourceNode.SubNodeIds.Count; k++)
			{
				int key = sourceNode.SubNodeIds[k];
				if (pastedIds.TryGetValue(key, out var value))
				{
					pastedNode.SubNodeIds.Add(value);
				}
			}
			NodeViewer pastedViewer = aiViewer.GetNodeViewerById(newId, true);
			pastedViewer.MKBDMBAEOAI();
		}
		// The AI is saved only after every link has been rewritten; then the selection moves from
		// the originals to the pasted viewers.
		aiViewer.SaveAI();
		aiViewer.DeselectAllNodes(true);
		for (int l = 0; l < pastedViewers.Count; l++)
		{
			NodeViewer viewer = pastedViewers[l];
			viewer.Select(false);
		}
		SharedConfigManager.SharedGameConfig halfwayGameConfig = SharedConfigManager.Instance.GetSharedConfig();
		// Threshold crossing: with a limit of 50, going from 48 to 53 nodes shows the error, while
		// going from 52 to 57 does not, because the AI was already over.
		if (previousSize <= halfwayGameConfig.EditorMaxAISize && aiViewer.CurrentAI.CountDependentNodes(null) > halfwayGameConfig.EditorMaxAISize)
		{
			aiViewer.ShowAIMaxSizeError();
		}
	}

	/// <summary>
	/// Returns true unconditionally, so the checks in PromptNewAIName and OnImportAIsButtonClick
	/// always pass.
	/// </summary>
	private bool CanEditAIs()
	{
		return true;
	}

	/// <summary>
	/// Follows the same two passes as OnPasteSelectedNodeButtonClick, but adds non-Active nodes
	/// through AddNodeAndHiddenViewers, looks viewers up with false, reads the limit from
	/// LoadPrimaryConfig and measures the new size with CountReachableNodes.
	/// </summary>
	public void PasteNodesAsCopies()
	{
		int previousSize = aiViewer.CurrentAI.CountDependentNodes(null);
		ListUtility.Reset(ref pastedViewers, null);
		ListUtility.Reset(ref pastedIds, null);
		for (int i = 0; i < copiedNodes.Count; i++)
		{
			AINode sourceNode = copiedNodes[i];
			ColorPalette.Vector2I position = ColorPalette.Vector2I.Add(sourceNode.Position, pastePositionOffset);
			NodeViewer viewer = null;
			if (sourceNode.Type2 == AINode.NodeType.Active)
			{
				AINode newNode = new AINode(AINode.NodeType.Active, position);
				viewer = aiViewer.AddNewNodeAndLink(newNode, null);
			}
			else
			{
				viewer = aiViewer.AddNodeAndHiddenViewers(sourceNode, position, false, false, true);
			}
			pastedIds.Add(sourceNode.NodeId, viewer.NodeDataRef.NodeId);
			pastedViewers.Add(viewer);
		}
		for (int j = 0; j < copiedNodes.Count; j++)
		{
			AINode sourceNode = copiedNodes[j];
			int newId = pastedIds[sourceNode.NodeId];
			AINode pastedNode = aiViewer.CurrentAI.FindNodeById(newId);
			ListUtility.Reset(ref pastedNode.SubNodeIds, null);
			for (int k = 0; k < sourceNode.SubNodeIds.Count; k++)
			{
				int key = sourceNode.SubNodeIds[k];
				if (pastedIds.TryGetValue(key, out var value))
				{
					pastedNode.SubNodeIds.Add(value);
				}
			}
			NodeViewer pastedViewer = aiViewer.GetNodeViewerById(newId, false);
			pastedViewer.BMPOCPAPKIO();
		}
		aiViewer.SaveAI();
		aiViewer.DeselectAllNodes(true);
		for (int l = 0; l < pastedViewers.Count; l++)
		{
			NodeViewer viewer = pastedViewers[l];
			viewer.Select(false);
		}
		SharedConfigManager.SharedGameConfig halfwayGameConfig = SharedConfigManager.Instance.LoadPrimaryConfig();
		if (previousSize <= halfwayGameConfig.EditorMaxAISize && aiViewer.CurrentAI.CountReachableNodes(null) > halfwayGameConfig.EditorMaxAISize)
		{
			aiViewer.ShowAIMaxSizeError();
		}
	}

	public void OnDeleteSelectedNodeButtonClick()
	{
		if (CollectionUtil.IsNullOrEmpty(aiViewer.SelectedNodeViewers))
		{
			return;
		}
		// Each pass takes the first selected viewer, and the loop ends only once the selection is
		// empty, so Unselect and RemoveFromAI have to take the viewer out of SelectedNodeViewers.
		// Active nodes are just unselected and stay in the AI.
		while (!CollectionUtil.IsNullOrEmpty(aiViewer.SelectedNodeViewers))
		{
			NodeViewer viewer = aiViewer.SelectedNodeViewers[0];
			if (viewer.NodeDataRef.Type2 == AINode.NodeType.Active)
			{
				viewer.Unselect(false);
			}
			else
			{
				viewer.RemoveFromAI(false);
			}
		}
		// Links are rebuilt once, after every removal, rather than once per deleted node.
		aiViewer.CurrentAI.RebuildLinks(true, true);
	}

	public void OnEditSelectedNodeButtonClick()
	{
		// Editing needs exactly one selected node, so the loop below runs once.
		if (aiViewer.SelectedNodeViewers.Count != 1)
		{
			return;
		}
		for (int i = 0; i < aiViewer.SelectedNodeViewers.Count; i++)
		{
			NodeViewer viewer = aiViewer.SelectedNodeViewers[i];
			viewer.HIEPBCBMEHF();
		}
	}

	public void OnBackButtonClick()
	{
		// When the editor was opened from the list, the first Back returns to the list and clears
		// the flag; the next Back invokes backCallback.
		if (returnToListOnBack && !IsAIListShown)
		{
			ShowAIList();
			returnToListOnBack = false;
			return;
		}
		returnToListOnBack = false;
		if (backCallback != null)
		{
			backCallback();
		}
	}

	public void OnFitToScreenButtonClick()
	{
		FitAIToScreen();
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_FitToScreenButtonClick, true);
	}

	public void OnAIListButtonClick()
	{
		ShowAIList();
	}

	public void OnResetAIButtonClick()
	{
		// ResetCurrentAI is handed to the disclaimer dialog as a callback, so the reset runs
		// through the dialog rather than directly.
		DialogService.GetInstance().Show("AIEditor", "AIResetDisclaimer", null, null, ResetCurrentAI, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.CFNBCHFJMDN, null, null, null, null);
	}

	private void ResetCurrentAI()
	{
		// After the data is reset, the viewer is reloaded so the graph shows the reset AI.
		aiViewer.CurrentAI.Reset();
		aiViewer.StartLoadCoroutine(null, false, null);
	}

	public void OnEditSelectedNodeTargetButtonClick()
	{
		if (aiViewer.SelectedNodeViewers.Count != 1)
		{
			return;
		}
		for (int i = 0; i < aiViewer.SelectedNodeViewers.Count; i++)
		{
			NodeViewer viewer = aiViewer.SelectedNodeViewers[i];
			viewer.PickNodeForLink(null);
		}
	}

	public void ResetAIView()
	{
		aiViewer.ApplySecondaryAction();
	}

	public void UndoLastChange()
	{
		aiViewer.DeleteSelected();
	}

	public void OpenFirstStoredAI()
	{
		// Opens the first entry of the sorted list; OpenFirstStoredAIFromMenu does the same but
		// passes false for showInFolder.
		MatchResultReporter.Instance.FillSortedEntries(ref storedAIs, true);
		if (!CollectionUtil.IsNullOrEmpty(storedAIs))
		{
			OpenAI(storedAIs[0], true, false, null);
		}
	}

	public void OpenFirstStoredAIFromMenu()
	{
		MatchResultReporter.Instance.FillSortedEntries(ref storedAIs, true);
		if (!CollectionUtil.IsNullOrEmpty(storedAIs))
		{
			OpenAI(storedAIs[0], false, false, null);
		}
	}

	public void OpenAI(AiBehaviorTree ai, bool showInFolder = false, bool refresh = false, Action onComplete = null)
	{
		// The current list state is passed to the load, and CurrentAI changes only in the
		// completion callback, so until loading finishes CurrentAI still names the previous AI.
		aiViewer.LoadAIAsync(ai, IsAIListShown, true, null, null, false, () =>
		{
			SelectAIForList(ai, showInFolder);
			if (onComplete != null)
			{
				onComplete();
			}
		}, false, null, refresh, null, true, true);
	}

	public void SelectAIForList(AiBehaviorTree key, bool forceOpenCompendiumPanel = false)
	{
		CurrentAI = key;
		if (forceOpenCompendiumPanel)
		{
			// The folder list is reloaded before the item is shown when showInFolder was set.
			aiFolderListPanel.ReloadItemsPruned(true);
		}
		aiFolderListPanel.ShowItem(CurrentAI);
		// The id is stored under "SAII" so that ShowEditor can reopen this AI when it is given
		// none.
		FeatureConfigManager.Instance.SetInt("SAII", CurrentAI.ID, true);
	}

	public void OpenEditorForNewAI(Action onBack, bool hideBanner = false, bool showHeader = true, bool showFooter = true)
	{
		// hideBanner overrides both flags: hideBanner true with showHeader and showFooter true
		// still opens with neither header nor footer.
		ShowEditor(null, true, onBack, hideBanner, showHeader && !hideBanner, showFooter && !hideBanner);
	}

	public void OpenExistingAIChecked(AiBehaviorTree selectAI, Action callbackState, bool signoutState = false, bool HeaderAndFooter = false, bool needFooter = false)
	{
		ShowEditor(selectAI, false, callbackState, signoutState, HeaderAndFooter, needFooter);
	}

	public void OpenExistingAI(AiBehaviorTree selectAI, Action callbackState, bool signoutState = false, bool HeaderAndFooter = false, bool needFooter = false)
	{
		ShowEditor(selectAI, false, callbackState, signoutState, HeaderAndFooter, needFooter);
	}

	public void ShowImportNameDialog(string error = null)
	{
		// Input is limited to 1 to 20 characters, digits only.
		DialogManager.GetInstance().ShowInput("AIEditor", "ImportAINameInput", null, null, error, 1, 20, OnImportMatchIdEntered, null, null, null, null, null, "^[0-9]+$", null, InputField.LineType.SingleLine, -1f, -1f, InputField.ContentType.IntegerNumber, null, null, null);
	}

	private void OnImportMatchIdEntered(string matchIdText)
	{
		int matchId = 0;
		// A digit string can still fail to parse: "99999999999" passes the 20-character digit
		// check but overflows int, which leads to the error dialog.
		if (int.TryParse(matchIdText, out matchId))
		{
			// The bots of the fetched team setup are imported under the label "Match #" followed
			// by the id.
			MatchResultReporter.Instance.RequestMatchPlayerConfig(matchId, (Match.TeamSetup2 setup) => AIStorageManager.Instance.ImportAIs(setup.Bots, string.Format("Match #{0}", matchId), null));
		}
		else
		{
			// On retry the input dialog reopens with the rejected text passed back in.
			DialogService.GetInstance().Show("AIEditor", "InvalidMatchIDError", null, null, () => ShowImportNameDialog(matchIdText), null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
		}
	}

	public void FitAIToScreen()
	{
		aiViewer.FitAIToViewport();
	}

	public void ForceDeleteSelectedNodes()
	{
		if (CollectionUtil.IsNullOrEmpty(aiViewer.SelectedNodeViewers))
		{
			return;
		}
		while (!CollectionUtil.IsNullOrEmpty(aiViewer.SelectedNodeViewers))
		{
			NodeViewer viewer = aiViewer.SelectedNodeViewers[0];
			if (viewer.NodeDataRef.Type2 == AINode.NodeType.Active)
			{
				viewer.Unselect(true);
			}
			else
			{
				viewer.RemoveFromAI(false);
			}
		}
		aiViewer.CurrentAI.RebuildLinks(true, false);
	}

	public void OnCommentModeToggleValueChanged(bool newValue)
	{
		aiViewer.SetCommentModeEnabled(newValue);
	}

	public void OnSelectionModeToggleValueChanged(bool newValue)
	{
		aiViewer.SetSelectionMode(newValue);
	}

	public void OnUndoButtonClick()
	{
		aiViewer.DeleteSelected();
	}

	public void OnRedoButtonClick()
	{
		aiViewer.DuplicateSelected();
	}

	public void OnSnapNodesButtonClick()
	{
		aiViewer.ClearItemSelection();
	}

	public void PromptNewAIName(string value = null)
	{
		if (CanEditAIs())
		{
			MatchResultReporter.Instance.FillSortedEntries(ref storedAIs, true);
			List<string> list = new List<string>();
			for (int i = 0; i < storedAIs.Count; i++)
			{
				list.Add(storedAIs[i].Name);
			}
			// When a folder value is given, the input opens with "value/" already filled. The
			// names of all stored AIs are passed with the name-already-used message, and a name
			// must be 3 to 40 characters.
			DialogManager.GetInstance().ShowInput("AIEditor", "NewAINameInput", null, null, (!StringUtil.IsNullOrEmpty(value)) ? string.Format("{0}{1}", value, "/") : null, 3, 40, (string aiName) => CreateNewAI(aiName, value), null, list, LanguageManager.Instance.Translate("AIEditor", "AINameAlreadyUsedError_Message", new string[0]), "'\"<>\\:", null, null, null, InputField.LineType.SingleLine, -1f, -1f, InputField.ContentType.Standard, null, null, null);
		}
	}

	private void CreateNewAI(string aiName, string previousValue)
	{
		// A name with nothing after its folder part, such as "folder/", is rejected, and the retry
		// prompt keeps the original folder value.
		if (StringUtil.IsNullOrEmpty(AiBehaviorTree.GetNameWithoutFolder(aiName)))
		{
			DialogService.GetInstance().Show("AIEditor", "InvalidAINameError", null, null, () => PromptNewAIName(previousValue), null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
			return;
		}
		AiBehaviorTree ai = new AiBehaviorTree(aiName);
		Initializer<AiBehaviorTree> store = MatchResultReporter.Instance.GetActiveEntryStore();
		// The new AI is added to the active store before it is opened, with showInFolder set so
		// the list shows it.
		store.Add(ai, true, true, true, -1);
		OpenAI(ai, true, false, null);
	}

	public void OnImportAIsButtonClick()
	{
		if (CanEditAIs())
		{
			ShowImportNameDialog();
		}
	}

	/// <summary>
	/// When no AI is given, the one stored under "SAII" is used if that id is above 0 and still
	/// exists; failing that, the first AI in the store, or none if the store is empty.
	/// </summary>
	private void ShowEditor(AiBehaviorTree ai, bool showAIList, Action onBack, bool hideBanner = false, bool showHeader = false, bool showFooter = false)
	{
		backCallback = onBack;
		this.hideBanner = hideBanner;
		needHeader = showHeader;
		needFooter = showFooter;
		Initializer<AiBehaviorTree> store = MatchResultReporter.Instance.GetActiveEntryStore();
		if (ai == null)
		{
			int lastAIId = FeatureConfigManager.Instance.GetInt("SAII", 0);
			if (lastAIId > 0)
			{
				ai = store.FindById(lastAIId, false);
			}
			if (ai == null && store.Count() > 0)
			{
				ai = store.GetFirst();
			}
		}
		// The screen is shown before the layout bool is set, and IsAIListShown is set again
		// afterwards so it matches showAIList even when an animator step changes it.
		Show();
		if (showAIList)
		{
			ShowAIListLayout();
		}
		else
		{
			HideAIListLayout();
		}
		IsAIListShown = showAIList;
		returnToListOnBack = showAIList;
		if (ai != null)
		{
			aiFolderListPanel.ReloadItemsPruned(true);
			// The folder list is reloaded before loading, and OnInitialAIOpened fires the show
			// tutorial event once the load completes.
			OpenAI(ai, false, false, OnInitialAIOpened);
		}
		// Each toolbar button is shown only when its tutorial feature is unlocked; whether it is
		// interactable is checked only for buttons that are visible.
		bool active = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature14);
		aiListButton.SetVisible(active);
		if (active)
		{
			aiListButton.SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.PNMFCFJMKHC));
		}
		clearAIButton.SetVisible(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature15));
		bool active2 = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature16);
		fitToScreenButton.SetVisible(active2);
		if (active2)
		{
			fitToScreenButton.SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.EBLPNFPOFDL));
		}
		// The back button also needs a callback, so the screen never offers a Back that would do
		// nothing.
		bool active3 = backCallback != null && TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature17);
		backButton.SetVisible(active3);
		if (active3)
		{
			backButton.SetInteractable(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.OLNNENBKKIP));
		}
		undoButton.SetVisible(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.NAHOMICIGJJ));
		redoButton.SetVisible(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.IOBEGNJECCM));
		// With no AI to load, the show tutorial event fires at once instead of from
		// OnInitialAIOpened.
		if (ai == null)
		{
			TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_Show, true);
		}
		aiListScrollRect.CGJDCJGDHKK();
	}

	private static void OnInitialAIOpened()
	{
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_Show, true);
	}

	private void ShowAIList()
	{
		aiViewer.DeselectAllNodes(false);
		ShowAIListLayout();
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_AIListButtonClick, true);
	}

	private void ShowAIListLayout()
	{
		layoutAnim.SetBool("DisplayAIList", true);
		IsAIListShown = true;
		aiViewer.SetReadOnlyAndRefreshAll(false);
	}

	private void HideAIListLayout()
	{
		layoutAnim.SetBool("DisplayAIList", false);
		IsAIListShown = false;
		aiViewer.SetReadOnlyAndRefreshAll(true);
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_HideAIList, true);
	}

	protected override string GetScreenTitle()
	{
		// During a tutorial match with a setup, the screen shows no title.
		if (MatchController2.Instance.GameMode == MatchController2.GameMode2.Tutorial && MatchController2.Instance.CurrentSetup != null)
		{
			return null;
		}
		return base.GetScreenTitle();
	}

	protected override string GetBannerText()
	{
		if (hideBanner)
		{
			return null;
		}
		return base.GetBannerText();
	}

	/// <summary>
	/// Copies are shifted right by the selection's width plus pastePositionOffset.x: nodes at x 100
	/// to 300 with an offset of 50 move 250, so the node at 100 lands at 350, just past the
	/// rightmost original.
	/// </summary>
	private void DuplicateSelectedNodes(bool withLinks = false)
	{
		if (CollectionUtil.IsNullOrEmpty(aiViewer.SelectedNodeViewers))
		{
			return;
		}
		// As with paste, the size limit error appears only if this duplication crosses the limit.
		int previousSize = aiViewer.CurrentAI.CountDependentNodes(null);
		int minX = int.MaxValue;
		int maxX = int.MinValue;
		for (int i = 0; i < aiViewer.SelectedNodeViewers.Count; i++)
		{
			NodeViewer viewer = aiViewer.SelectedNodeViewers[i];
			minX = Mathf.Min(minX, viewer.NodeDataRef.Position.x);
			maxX = Mathf.Max(maxX, viewer.NodeDataRef.Position.x);
		}
		Vector2 offset = (pastePositionOffset.x + (float)maxX - (float)minX) * Vector2.right;
		ListUtility.Reset(ref duplicatedIds, null);
		for (int j = 0; j < aiViewer.SelectedNodeViewers.Count; j++)
		{
			NodeViewer sourceViewer = aiViewer.SelectedNodeViewers[j];
			// Nodes whose Type2 is the enum's zero value are skipped and get no entry in
			// duplicatedIds, so the link pass and the reselection leave them out.
			if (sourceViewer.NodeDataRef.Type2 != 0)
			{
				NodeViewer copyViewer = sourceViewer.OOADDACGGNH(offset, false, false, false);
				duplicatedIds.Add(sourceViewer.NodeDataRef.NodeId, copyViewer.NodeDataRef.NodeId);
			}
		}
		// Links are copied in both directions. Each parent of a source node links to the copy: the
		// parent's copy if it was duplicated, otherwise the original parent. The copy links to
		// each child's copy, or to the original child. If only B is selected under parent P, P
		// then links to both B and B'.
		if (withLinks)
		{
			for (int k = 0; k < aiViewer.SelectedNodeViewers.Count; k++)
			{
				NodeViewer sourceViewer = aiViewer.SelectedNodeViewers[k];
				int copyId = -1;
				if (!duplicatedIds.TryGetValue(sourceViewer.NodeDataRef.NodeId, out copyId))
				{
					continue;
				}
				NodeViewer copyViewer = aiViewer.GetNodeViewerById(copyId, true);
				aiViewer.CurrentAI.CollectNodesReferencingId(sourceViewer.NodeDataRef.NodeId, ref referencingNodes);
				for (int l = 0; l < referencingNodes.Count; l++)
				{
					AINode parentNode = referencingNodes[l];
					int parentCopyId = -1;
					if (duplicatedIds.TryGetValue(parentNode.NodeId, out parentCopyId))
					{
						NodeViewer parentCopyViewer = aiViewer.GetNodeViewerById(parentCopyId, true);
						parentCopyViewer.TryAddSubNode(copyViewer, false);
					}
					else
					{
						NodeViewer parentViewer = aiViewer.GetNodeViewerById(parentNode.NodeId, true);
						parentViewer.TryAddSubNode(copyViewer, false);
					}
				}
				for (int m = 0; m < sourceViewer.NodeDataRef.SubNodeIds.Count; m++)
				{
					int key = sourceViewer.NodeDataRef.SubNodeIds[m];
					int childCopyId = -1;
					if (duplicatedIds.TryGetValue(key, out childCopyId))
					{
						NodeViewer childCopyViewer = aiViewer.GetNodeViewerById(childCopyId, true);
						copyViewer.TryAddSubNode(childCopyViewer, false);
					}
					else
					{
						NodeViewer childViewer = aiViewer.GetNodeViewerById(key, true);
						copyViewer.TryAddSubNode(childViewer, false);
					}
				}
			}
		}
		// Links are rebuilt once after every copy exists; then only the copies stay selected.
		aiViewer.CurrentAI.RebuildLinks(true, true);
		aiViewer.DeselectAllNodes(true);
		Dictionary<int, int>.Enumerator enumerator = duplicatedIds.GetEnumerator();
		while (enumerator.MoveNext())
		{
			int copyId = enumerator.Current.Value;
			NodeViewer copyViewer = aiViewer.GetNodeViewerById(copyId, true);
			copyViewer.Select(false);
		}
		SharedConfigManager.SharedGameConfig halfwayGameConfig = SharedConfigManager.Instance.GetSharedConfig();
		if (previousSize <= halfwayGameConfig.EditorMaxAISize && aiViewer.CurrentAI.CountDependentNodes(null) > halfwayGameConfig.EditorMaxAISize)
		{
			aiViewer.ShowAIMaxSizeError();
		}
	}

	private void OnViewerStateChanged()
	{
		UpdateSelectionMenu();
	}

	private void UpdateSelectionMenu()
	{
		int count = aiViewer.SelectedNodeViewers.Count;
		// node is null when nothing is selected; each interactable test below checks count == 1
		// before using node.
		NodeViewer node = ((count < 1) ? null : aiViewer.SelectedNodeViewers[0]);
		bool flag = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.GEDOGKODALB);
		UiVisibility.SetVisible(selectionMenuRectTfm, flag, false, VisibilityMode.SetActive);
		if (flag)
		{
			editNodeButton.SetVisible(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.FFGOGLBBGHF));
			duplicateNodeButton.SetVisible(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.KHMIIJGGGCG));
			duplicateNodeAndLinksButton.SetVisible(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.KHMIIJGGGCG));
			deleteNodeButton.SetVisible(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.HPHOHCHNLNI));
			editNodeButton.SetInteractable(count == 1 && node.JPMPKEPGAMC());
			// A single root node cannot be duplicated or copied, but any selection of two or more
			// nodes can, whatever it contains.
			duplicateNodeButton.SetInteractable(count > 1 || (count == 1 && node.IsNotRoot()));
			duplicateNodeAndLinksButton.SetInteractable(count > 1 || (count == 1 && node.IsNotRoot()));
			deleteNodeButton.SetInteractable(count > 1 || (count == 1 && node.CanBeRemoved()));
			copyNodeButton.SetInteractable(count > 1 || (count == 1 && node.IsNotRoot()));
			// Cut needs both conditions for a single node, because it copies and then deletes.
			cutNodeButton.SetInteractable(count > 1 || (count == 1 && node.IsNotRoot() && node.CanBeRemoved()));
			// Paste depends only on the clipboard, not on the current selection.
			pasteNodeButton.SetInteractable(!CollectionUtil.IsNullOrEmpty(copiedNodes));
		}
	}

	/// <summary>
	/// Fills the clipboard from the selection exactly as OnCopySelectedNodeButtonClick does.
	/// </summary>
	public void CopyNodesForCut()
	{
		if (CollectionUtil.IsNullOrEmpty(aiViewer.SelectedNodeViewers))
		{
			return;
		}
		ListUtility.Reset(ref copiedNodes, null);
		for (int i = 0; i < aiViewer.SelectedNodeViewers.Count; i++)
		{
			NodeViewer viewer = aiViewer.SelectedNodeViewers[i];
			copiedNodes.Add(viewer.NodeDataRef);
		}
		UpdateSelectionMenu();
	}

	public void OpenEditorInMode(Action onBack, bool hideBanner = false, bool showHeader = true, bool showFooter = true)
	{
		OpenEditorForNewAI(onBack, hideBanner, showHeader, showFooter);
	}
}
