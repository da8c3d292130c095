/*
 * Runs an editing panel on top of the inherited AIViewer. Each frame it follows the Control keys
 * to switch multi-selection mode. When CurrentAI.Version changes, it refreshes the undo/redo
 * buttons and a node-count label. While selection mode is on and the AI list is hidden,
 * left-button single-pointer drags are converted into ScalerRect local coordinates and shape a
 * rectangle that reselects every node viewer inside it. Undo and redo restore the tree, rebuild
 * its links and reload it through the back-stack loader, and while the AIEditorScreen shows its AI
 * list, several mode queries and node activation defer to that list.
 */
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// AI editor panel that users interact with to change the underlying <see cref="AiBehaviorTree"/>
/// </summary>
public class SelectionPanel : AIViewer, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	[SerializeField]
	[Header("Undo/redo")]
	private ActionButton undoButton = default;
	[SerializeField]
	private ActionButton redoButton = default;

	[SerializeField]
	[Header("AI stats")]
	private TextLabel aiStatsLabel = default;

	[SerializeField]
	[Header("Selection mode")]
	private RectTransform selectionZone = default;
	[SerializeField]
	private ModeToggle selectionModeToggle = default;
	[Header("Comment mode")]
	[SerializeField]
	private ModeToggle commentModeToggle = default;

	/// <summary>
	/// Fixed corner of the selection rectangle, set on press or drag start, in ScalerRect local
	/// space.
	/// </summary>
	private Vector2 nodePointerDownPosition = default;
	/// <summary>
	/// Moving corner of the selection rectangle; GetSelectionZone builds the rect from this and the
	/// fixed corner.
	/// </summary>
	private Vector2 nodeLastDragPosition = default;

	private bool multiSelectionMode = false;
	private bool commentMode = false;

	protected override void Update()
	{
		base.Update();

		//If we aren't typing, toggle selection on input
		if (!DemoTextProvider.Instance.IsFocusedNotKeyboard(true))
		{
			//Toggle selection on control
			if (Input.GetKeyDown(KeyCode.LeftControl) ||
				Input.GetKeyDown(KeyCode.RightControl) ||
				Input.GetKeyUp(KeyCode.LeftControl) ||
				Input.GetKeyUp(KeyCode.RightControl))
			{
				// Uses the held state rather than the key edge, so releasing one Control key while
				// the other is still down keeps selection mode on.
				SetSelectionMode(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl));
			}
		}

		// currentAIId is the inherited last-seen version, so the diagram refreshes once per change
		// instead of every frame.
		if (CurrentAI != null && CurrentAI.Version != currentAIId)
		{
			UpdateGameNodeDiagram();
			currentAIId = CurrentAI.Version;
		}
	}

	private void UpdateGameNodeDiagram()
	{
		// Buttons that are not active are left untouched; only visible ones get their interactable
		// state from CanUndo/CanRedo.
		if (undoButton != null && undoButton.IsActive())
		{
			undoButton.SetInteractable(CurrentAI.CanUndo());
		}
		if (redoButton != null && redoButton.IsActive())
		{
			redoButton.SetInteractable(CurrentAI.CanRedo());
		}
		if (aiStatsLabel != null)
		{
			// The count shown and compared is whatever CountNodesToRemove returns; int.MaxValue is
			// displayed as "∞" below.
			int totalExecutableNodes = CurrentAI.CountNodesToRemove();

			SharedConfigManager.SharedGameConfig sharedConfig = SharedConfigManager.Instance.GetSharedConfig();
			System.Text.StringBuilder labelBuilder = StringBuilderPool.GetSharedStringBuilder();

			// Either limit turns the label red. With CommitMaxAISize 100 and a count of 101,
			// isNearLimit is true and the text is wrapped in color tags.
			bool isNearLimit = totalExecutableNodes > sharedConfig.CommitMaxAISize;
			bool isOverLimit = totalExecutableNodes > sharedConfig.RuntimeMaxEvaluableNodeCount;


			if (isNearLimit || isOverLimit)
				labelBuilder.Append("<color=red>");

			LocalizationService localization = LanguageManager.Instance;
			labelBuilder.Append(localization.GetFormattedText("AIEditor", "AIStats_TotalExecutableNodes", new string[] { totalExecutableNodes != int.MaxValue ? totalExecutableNodes.ToString() : "∞", sharedConfig.CommitMaxAISize.ToString() }));

			if (isNearLimit || isOverLimit)
				labelBuilder.Append("</color>");

			// The shared builder is consumed here, so it is only used within this block.
			aiStatsLabel.SetText(StringUtil.ToStringAndRelease(labelBuilder));
		}
	}

	/// <summary>
	/// Undo path: if UndoAndKeepNodes returns false, nothing else runs; otherwise links are rebuilt
	/// on the restored tree before it is passed to the loader.
	/// </summary>
	public void ApplySecondaryAction()
	{
		AiBehaviorTree currentHierarchy = CurrentAI;

		if (!currentHierarchy.UndoAndKeepNodes())
			return;

		currentHierarchy.RebuildLinks(false, false);
		LoadAIAsyncWithBackStack(currentHierarchy, false, false, null, null, false, null, true, null, false, null, false, false);
	}

	/// <summary>
	/// Redo path, the mirror of ApplySecondaryAction, gated on RedoAndKeepNodes.
	/// </summary>
	public void ApplyPrimaryAction()
	{
		AiBehaviorTree currentHierarchy = CurrentAI;

		if (!currentHierarchy.RedoAndKeepNodes())
			return;

		currentHierarchy.RebuildLinks(false, false);
		LoadAIAsyncWithBackStack(currentHierarchy, false, false, null, null, false, null, true, null, false, null, false, false);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		HandlePointerIfSelectionModeDuringDrag(eventData, dragDiff => SelectionModeBeginDrag(dragDiff));
	}

	public void OnDrag(PointerEventData eventData)
	{
		HandlePointerIfSelectionModeDuringDrag(eventData, dragDiff => SelectionModeDrag(dragDiff));
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		HandlePointerIfSelectionModeDuringDrag(eventData, dragDiff => SelectionModeEndDrag(dragDiff));
	}

	/// <summary>
	/// Shared gate for pointer events: it needs selection mode with the AI list hidden, the left
	/// button and at most one active touch. The callback receives the local point in ScalerRect,
	/// not a difference; if the conversion fails, the event is dropped.
	/// </summary>
	private void HandlePointerIfSelectionModeDuringDrag(PointerEventData eventData, System.Action<Vector2> forwardPosition)
	{
		if (!CanStartSelection())
			return;

		if (eventData.button != PointerEventData.InputButton.Left)
			return;

		if (TouchTracker.Get().GetActiveTouchCount() > 1)
			return;

		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(ScalerRect, eventData.position, eventData.pressEventCamera, out Vector2 localPosition))
		{
			forwardPosition(localPosition);
		}
	}

	/// <summary>
	/// With no selection, every viewer is snapped; otherwise only the selected ones are. The AI is
	/// saved only if at least one viewer was touched, so an empty NodeViewers list saves nothing.
	/// </summary>
	public void ClearItemSelection()
	{
		bool flagDirty = false;
		for (int i = 0; i < NodeViewers.Count; ++i)
		{
			NodeViewer node = NodeViewers[i];
			if (CollectionUtil.IsNullOrEmpty(selectedNodeViewers) || selectedNodeViewers.Contains(node))
			{
				node.SnapToGrid(false);
				flagDirty = true;
			}
		}

		if (flagDirty)
		{
			SaveAI();
		}
	}

	/// <summary>
	/// Uses the same filter as ClearItemSelection, marking viewers selected and saving if any
	/// matched.
	/// </summary>
	public void SelectAllItems()
	{
		bool flagDirty = false;
		for (int i = 0; i < NodeViewers.Count; ++i)
		{
			NodeViewer node = NodeViewers[i];
			if (CollectionUtil.IsNullOrEmpty(selectedNodeViewers) || selectedNodeViewers.Contains(node))
			{
				node.SetSelected(true);
				flagDirty = true;
			}
		}

		if (flagDirty)
		{
			SaveAI();
		}
	}

	/// <summary>
	/// Both corners start at the press point, so the zone is shown with zero size until the first
	/// drag.
	/// </summary>
	private void SelectionModeBeginDrag(Vector2 dragPosition)
	{
		nodePointerDownPosition = dragPosition;
		nodeLastDragPosition = nodePointerDownPosition;
		SetSelectionZoneSize();

		UiVisibility.Show(selectionZone, false, VisibilityMode.Immediate);
	}

	private void SelectionModeDrag(Vector2 dragPosition)
	{
		nodeLastDragPosition = dragPosition;
		SetSelectionZoneSize();

		// The selection is recomputed on every drag step, following the rectangle as it grows or
		// shrinks.
		SelectNodesInZone();
	}

	/// <summary>
	/// Only hides the zone; the selection stays as the last drag step left it.
	/// </summary>
	private void SelectionModeEndDrag(Vector2 dragPosition)
	{
		nodeLastDragPosition = dragPosition;
		UiVisibility.Hide(selectionZone, false, VisibilityMode.Immediate);
	}

	/// <summary>
	/// Clears the selection first, then adds each node whose local position (a single point, not
	/// its full rect) lies inside the zone.
	/// </summary>
	private void SelectNodesInZone()
	{
		Rect zone = GetSelectionZone();
		DeselectAllNodes(false);
		for (int i = 0; i < NodeViewers.Count; ++i)
		{
			NodeViewer node = NodeViewers[i];
			if (zone.Contains(node.GetRectTransform().localPosition))
			{
				node.AddToSelection(false);
			}
		}
	}

	/// <summary>
	/// Reports true while the AI list is shown, whereas CanStartSelection reports false then, so
	/// drags are blocked even though the mode reads as active.
	/// </summary>
	public bool IsSelectionModeActive()
	{
		AIEditorScreen aiEditor = ServiceLocator.Get().Resolve<AIEditorScreen>();
		if (aiEditor.IsAIListShown)
			return true;

		return multiSelectionMode;
	}

	public bool CanStartSelection()
	{
		AIEditorScreen aiEditor = ServiceLocator.Get().Resolve<AIEditorScreen>();
		if (aiEditor.IsAIListShown)
			return false;

		return multiSelectionMode;
	}

	public void SetSelectionMode(bool shouldSelect)
	{
		multiSelectionMode = shouldSelect;
		selectionModeToggle.SetIsOn(multiSelectionMode);

		if (!shouldSelect)
		{
			UiVisibility.Hide(selectionZone, false, VisibilityMode.Immediate);
		}
	}

	/// <summary>
	/// Hidden while the AI list is shown; ClearSelectionIfEditable uses this to decide whether to
	/// place a node.
	/// </summary>
	public bool IsCommentModeVisible()
	{
		AIEditorScreen aiEditor = ServiceLocator.Get().Resolve<AIEditorScreen>();
		if (aiEditor.IsAIListShown)
			return false;

		return commentMode;
	}

	public bool IsCommentModeOn()
	{
		AIEditorScreen aiEditor = ServiceLocator.Get().Resolve<AIEditorScreen>();
		if (aiEditor.IsAIListShown)
			return true;

		return commentMode;
	}

	public void SetCommentModeEnabled(bool shouldEdit)
	{
		commentMode = shouldEdit;
		commentModeToggle.SetIsOn(commentMode);
	}

	public override bool IsBackNavigationAllowed()
	{
		AIEditorScreen aiEditor = ServiceLocator.Get().Resolve<AIEditorScreen>();
		return !aiEditor.IsAIListShown;
	}

	/// <summary>
	/// While the list is shown, this first opens the editor. When comment mode is visible, it
	/// creates an Idle node at the mouse position and turns comment mode off, so each click places
	/// one node.
	/// </summary>
	public override void ClearSelectionIfEditable()
	{
		base.ClearSelectionIfEditable();

		AIEditorScreen aiEditor = ServiceLocator.Get().Resolve<AIEditorScreen>();
		if (aiEditor.IsAIListShown)
		{
			aiEditor.OpenAIEditorFromButton();
		}

		if (IsCommentModeVisible())
		{
			CreateNodeAtScreenPosition(Input.mousePosition, null, AINode.NodeType.Idle, false);
			SetCommentModeEnabled(false);
		}
	}

	/// <summary>
	/// A press starts a zone the same way a drag start does, under the same gate.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		HandlePointerIfSelectionModeDuringDrag(eventData, dragDiff => SelectionModeBeginDrag(dragDiff));
	}

	/// <summary>
	/// When the base does not handle the node and the AI list is shown, activation opens the editor
	/// and counts as handled.
	/// </summary>
	public override bool HandleNodeActivation(NodeViewer node)
	{
		if (base.HandleNodeActivation(node))
		{
			return true;
		}

		AIEditorScreen aiEditor = ServiceLocator.Get().Resolve<AIEditorScreen>();
		if (aiEditor.IsAIListShown)
		{
			aiEditor.OpenAIEditorFromButton();
			return true;
		}

		return false;
	}

	/// <summary>
	/// After the base load finishes, the list selection and the undo/redo/stats display are synced
	/// to the loaded AI.
	/// </summary>
	protected override void FinishLoadAI(bool isEnabled, System.Action callback)
	{
		base.FinishLoadAI(isEnabled, callback);

		AIEditorScreen aiEditor = ServiceLocator.Get().Resolve<AIEditorScreen>();
		aiEditor.SelectAIForList(CurrentAI, false);

		UpdateGameNodeDiagram();
	}

	protected override void Start()
	{
		base.Start();

		// The zone starts hidden and appears only on a selection drag.
		UiVisibility.Hide(selectionZone, false, VisibilityMode.Immediate);
	}

	private void SetSelectionZoneSize()
	{
		Rect zone = GetSelectionZone();
		selectionZone.anchoredPosition = zone.position;
		selectionZone.sizeDelta = zone.size;
	}

	/// <summary>
	/// Normalises the two corners. For a press at (50, 80) and a drag to (20, 120), the result is
	/// Rect(20, 80, 30, 40).
	/// </summary>
	private Rect GetSelectionZone()
	{
		return new Rect(Mathf.Min(nodePointerDownPosition.x, nodeLastDragPosition.x), Mathf.Min(nodePointerDownPosition.y, nodeLastDragPosition.y), Mathf.Abs(nodeLastDragPosition.x - nodePointerDownPosition.x), Mathf.Abs(nodeLastDragPosition.y - nodePointerDownPosition.y));
	}

	/// <summary>
	/// Both aliases return exactly IsSelectionModeActive.
	/// </summary>
	public bool IsSelectionModeVisible() => IsSelectionModeActive();
	public bool IsSelectionModeShown() => IsSelectionModeActive();
	/// <summary>
	/// Forwards unchanged to SetSelectionMode.
	/// </summary>
	public void PNCIACLFIJO(bool shouldSelect) => SetSelectionMode(shouldSelect);
	/// <summary>
	/// Forwards unchanged to SetCommentModeEnabled.
	/// </summary>
	public void FCFPKNBIJIP(bool shouldEdit) => SetCommentModeEnabled(shouldEdit);
	/// <summary>
	/// DeleteSelected runs ApplySecondaryAction, and DuplicateSelected runs ApplyPrimaryAction.
	/// </summary>
	public void DeleteSelected() => ApplySecondaryAction();
	public void DuplicateSelected() => ApplyPrimaryAction();
	/// <summary>
	/// Passes every argument unchanged to AddNodeAndViewers, including the default save of true.
	/// </summary>
	public NodeViewer AddNodeAndHiddenViewers(AINode node, ColorPalette.Vector2I position, bool firstOption = false, bool secondOption = false, bool save = true) => AddNodeAndViewers(node, position, firstOption, secondOption, save);
}
