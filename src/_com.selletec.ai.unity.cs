/*
 * Displays one node of an AI graph inside an AIViewer and turns pointer input into edits of the
 * AINode it is bound to. Bind must run before any other member that uses Controller or
 * NodeDataRef. After that, RefreshUI shows or hides the icon groups according to the node's Type2,
 * lays them out, and ends in RefreshStyle for colours, fonts and size. Drag callbacks registered
 * in Awake move this node together with selected or linked nodes, snap it to the grid and save the
 * AI when the drag ends. Pointer-up selects the node or opens the editor, and UpdateLinks rebuilds
 * the NodeLinkHandle outputs that draw the links.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class NodeViewer : ActivatableBehaviour, IDropHandler, IPointerDownHandler, IPointerUpHandler
{
    #region Background

    [Header("Background")]
    [SerializeField] public UnityEngine.UI.Image backgroundImg;
    /// <summary>
    /// Its relative position is set from the type config in RefreshStyle.
    /// </summary>
    [SerializeField] public ActivatableBehaviour backgroundUI;

    #endregion

    #region Label

    [Header("Label")]
    [SerializeField] public TextLabel label;
    [SerializeField] public TextLabel folderLabel;

    /// <summary>
    /// Receives the margin and minimum size from the type config whenever labels are shown.
    /// </summary>
    [SerializeField] public LabelSizePropagator labelSizePropagator;

    #endregion

    #region Feedback

    [Header("Feedback")]
    [SerializeField] private RectTransform validStatusIcon;
    [SerializeField] private RectTransform invalidStatusIcon;
    [SerializeField] private RectTransform selectionMarker;
    /// <summary>
    /// RefreshStyle never touches this animator; only the "Start" trigger is set, from
    /// PlaySpawnAnimation.
    /// </summary>
    [SerializeField] private Animator spawnAnimator;

    #endregion

    #region Sub AI's

    [Header("SubAI")]
    [SerializeField] private RectTransform openSubAIButton;

    #endregion

    #region Action

    [Header("Action")]
    [SerializeField] private RectTransform actionIconsContainer;
    [SerializeField] private UnityEngine.UI.Image actionIcon;
    [SerializeField] private UnityEngine.UI.Image actionIcon2;
    [SerializeField] private RectTransform actionSelectorIconContainer;
    [SerializeField] private UnityEngine.UI.Image actionSelectorIcon;

    #endregion

    #region Condition

    [Header("Condition")]
    [SerializeField] private RectTransform conditionIconsContainer;
    [SerializeField] private UnityEngine.UI.Image conditionIcon;
    [SerializeField] private UnityEngine.UI.Image negativeConditionIcon;
    [SerializeField] private UnityEngine.UI.Image conditionParamIcon;
    [SerializeField] private TextLabel conditionParamLabel;

    #endregion

    #region Target

    [Header("Target")]

    [SerializeField] private UnityEngine.UI.Image targetTypeIcon;
    [SerializeField] private TextLabel targetValueLabel;
    [SerializeField] private RectTransform targetIconsContainer;
    /// <summary>
    /// Kept in the same order as targetFiltersNegativeIcons and targetFiltersOrCombinationMarkers,
    /// and all three are handed together to UpdateTargetViewLegacy.
    /// </summary>
    [SerializeField] private UnityEngine.UI.Image[] targetFiltersIcons;
    [SerializeField] private RectTransform[] targetFiltersNegativeIcons;
    [SerializeField] private RectTransform[] targetFiltersOrCombinationMarkers;
    [SerializeField] private RectTransform filterEtcIcon;

    #endregion

    #region Inputs

    [SerializeField] private RectTransform inputSlotRT;
    [SerializeField] private RectTransform inputIconRT;
    /// <summary>
    /// Enabled or disabled by NotifyDragEligibilityChanged; its transform is put back at zero after
    /// every move.
    /// </summary>
    [SerializeField] private BasePointerInputModule dragController;

    [Header("Layout")]
    [SerializeField] private float layoutSpacing;

    #endregion

    #region Outputs

    [Header("Outputs")]
    [SerializeField] private RectTransform outputsContainerRT;
    /// <summary>
    /// Instantiated once per output handle by AddLinkAt.
    /// </summary>
    [SerializeField] private GameObject outputPfb;

    [Header("Snapping")]
    [SerializeField] private int snapMaxDistance; // px

    #endregion

    #region Other

    // From Unity:

    [SerializeField] private CanvasGroup canvasGroup;

    // Private:

    private bool isClickable;
    /// <summary>
    /// Built in Awake; the order of each array is the left-to-right order ApplyLayout uses.
    /// </summary>
    private RectTransform[] actionNodeParts;
    private RectTransform[] conditionNodeParts;
    private RectTransform[] targetFilters;
    /// <summary>
    /// Filled by NodeDataRef.FillDefaultFilters on every Finished refresh; an empty or null result
    /// hides the condition parameter.
    /// </summary>
    private List<TargetSelection.TargetKind> conditionFilters;
    /// <summary>
    /// Part of the current drag's total delta that has already been applied. HandleDragStarted
    /// resets it, and HandleOnDrag subtracts it to get each frame's increment.
    /// </summary>
    private Vector2 accumulatedNodeDragDelta;

    /// <summary>
    /// Static scratch list shared by every viewer and cleared at the start of each drag step, so
    /// nothing persists between steps.
    /// </summary>
    private static List<NodeViewer> nodesToMove = new List<NodeViewer>();

    #endregion

    /// <summary>
    /// Contains one handle per linked sub node that has a viewer, plus one trailing handle with no
    /// target; UpdateLinks rebuilds it.
    /// </summary>
    public List<NodeLinkHandle> Outputs { get; private set; }

    public AINode NodeDataRef { get; private set; }

    public AIViewer Controller { get; private set; }

    public RectTransform SubAIButtonRect => openSubAIButton;

    public RectTransform InputSlotRect => inputSlotRT;

    /// <summary>
    /// The node id is captured before the panel opens. The confirm callback then looks the viewer
    /// up again by that id rather than using this instance, so selection goes to whichever viewer
    /// the controller holds for the node at confirm time.
    /// </summary>
    public void OpenNodeEditor()
    {
        if (!CanOpenNodeEditor()) return;
        if (!TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.NodeEditor)) return;

        int nodeIndex = NodeDataRef.NodeId;

        void OnConfirm(AINode pConfirmedNode) {
            NotifyEditionConfirmed(pConfirmedNode);
            PlaySpawnAnimation();
            NodeViewer editedNodeViewer = Controller.GetNodeViewerById(nodeIndex, true);
            editedNodeViewer.Select(false);
        }

        AIEditorPanel.Instance.Open(Controller.CurrentAI, NodeDataRef,
            OnConfirm, null, false);
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_EditNode, true);
    }

    /// <summary>
    /// Returns false in read-only mode; otherwise the node data decides whether its type is
    /// editable.
    /// </summary>
    public bool CanOpenNodeEditor()
    {
        if (Controller.IsReadOnly)
            return false;

        return NodeDataRef.IsTypeEditable();
    }

    /// <summary>
    /// Target editing needs a writable viewer, a selectable node and a node that still has pending
    /// kinds.
    /// </summary>
    public bool CanEditTarget()
    {
        if (Controller.IsReadOnly)
            return false;

        if (!NodeDataRef.IsSelectable())
            return false;

        return NodeDataRef.HasPendingKinds();
    }

    /// <summary>
    /// Active nodes can never be removed, and nothing can be removed while the viewer is read-only.
    /// </summary>
    public bool CanBeRemoved()
    {
        return !Controller.IsReadOnly && NodeDataRef.Type2 != AINode.NodeType.Active;
    }

    /// <summary>
    /// Container visibility is set from the node type first. The type-specific branch may then
    /// override it; for example, the action selector container is hidden again when the node has no
    /// pending kinds or no selector sprite.
    /// </summary>
    public void RefreshUI()
    {
        ApplyPosition();

        UiVisibility.SetActive(actionIconsContainer, NodeDataRef.Type2 == AINode.NodeType.Paused, false, VisibilityMode.GameObject);
        UiVisibility.SetActive(actionSelectorIconContainer, NodeDataRef.Type2 == AINode.NodeType.Paused, false, VisibilityMode.GameObject);
        UiVisibility.SetActive(conditionIconsContainer, NodeDataRef.Type2 == AINode.NodeType.Finished, false, VisibilityMode.GameObject);

        // The target row appears only on Paused or Finished nodes whose target type is not None.
        bool showTarget = (NodeDataRef.Type2 == AINode.NodeType.Finished || NodeDataRef.Type2 == AINode.NodeType.Paused)
                          && NodeDataRef.TargetNode.TargetType2 != TargetSelection.TargetKind.None;
        targetTypeIcon.gameObject.SetActive(showTarget);
        UiVisibility.SetActive(targetIconsContainer, showTarget, false, VisibilityMode.GameObject);

        bool isSubAI = NodeDataRef.Type2 == AINode.NodeType.Ready;
        UiVisibility.SetActive(openSubAIButton, isSubAI, false, VisibilityMode.GameObject);
        if (isSubAI) {
            TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_SubAIButtonShow, true);
        }

        bool hasPendingKinds = NodeDataRef.HasPendingKinds();
        bool hasTargetInfo = false;

        switch (NodeDataRef.Type2)
        {
            case AINode.NodeType.Active:
                // Active nodes are labelled with the AI currently open in the controller, not with
                // data stored on the node.
                label.SetText(Controller.CurrentAI.GetDisplayName());
                folderLabel.SetText(Controller.CurrentAI.GetFolderName(false));
                break;

            case AINode.NodeType.Ready:
                // Shows "?" in both labels when the referenced AI cannot be resolved.
                AiBehaviorTree aiData = Controller.CurrentAI.GetReferencedAI(NodeDataRef.ExtraId, false);

                label.SetText(aiData != null ? aiData.GetDisplayName() : "?");
                folderLabel.SetText(aiData != null ? aiData.GetFolderName(false) : "?");
                break;

            case AINode.NodeType.Idle:
                label.SetText(NodeDataRef.CustomMessage);
                folderLabel.SetText(string.Empty);
                break;

            case AINode.NodeType.Group:
                break;

            case AINode.NodeType.Paused:

                AINode.ActionConfig actionConfig = SharedConfigManager.Instance.GameConfig
                    .GetActionConfig(NodeDataRef.Action2);

                Sprite sprite = actionConfig.Sprite;
                UiVisibility.SetActive(actionIcon.rectTransform, sprite != null, false, VisibilityMode.GameObject);
                if (sprite != null)
                    actionIcon.sprite = sprite;

                Sprite sprite2 = actionConfig.Sprite2;
                UiVisibility.SetActive(actionIcon2.rectTransform, sprite2 != null, false, VisibilityMode.GameObject);
                if (sprite2 != null)
                    actionIcon2.sprite = sprite2;

                // The selector icon needs pending kinds and a TargetMode other than None; it is
                // hidden again when the configured sprite is null.
                var showUpSelectionIcon = hasPendingKinds && NodeDataRef.TargetMode != TargetSelection.SelectorKind.None;
                UiVisibility.SetActive(actionSelectorIconContainer, showUpSelectionIcon, false, VisibilityMode.GameObject);
                if (showUpSelectionIcon)
                {
                    Sprite actionSelectorSprite =
                        SharedConfigManager.Instance.GameConfig.GetSelectorConfig(NodeDataRef.TargetMode).Sprite;
                    UiVisibility.SetActive(actionSelectorIconContainer, actionSelectorSprite != null, false, VisibilityMode.GameObject);
                    if(actionSelectorSprite != null)
                        actionSelectorIcon.sprite = actionSelectorSprite;
                }

                // Layout
                actionIconsContainer.localPosition = GridMath.SetY(actionIconsContainer.localPosition, (actionIconsContainer.sizeDelta.y + layoutSpacing)/2);
                targetIconsContainer.localPosition = GridMath.SetY(targetIconsContainer.localPosition, -(targetIconsContainer.sizeDelta.y + layoutSpacing)/2);

                // Must run after the icons' visibility is set, because ApplyLayout skips inactive
                // parts.
                ApplyLayout(actionNodeParts);
                hasTargetInfo = true;
                break;

            case AINode.NodeType.Finished:
                
                // Condition
                bool mustShowCondition = true;
                Sprite conditionSprite = null;
                // The condition icon is shown only when the configured condition has a sprite.
                if (mustShowCondition) {
                    conditionSprite = SharedConfigManager.Instance.GameConfig.GetConditionConfig(NodeDataRef.Condition2).Sprite;
                    mustShowCondition = conditionSprite != null;
                }

                UiVisibility.SetActive(conditionIcon.rectTransform, mustShowCondition, false, VisibilityMode.GameObject);
                if(mustShowCondition)
                    conditionIcon.sprite = conditionSprite;

                negativeConditionIcon.enabled = NodeDataRef.InvertCondition;

                // Condition Param
                NodeDataRef.FillDefaultFilters(ref conditionFilters);
                bool hasConditionNodeParam = !CollectionUtil.IsNullOrEmpty(conditionFilters);

                if (hasConditionNodeParam)
                {
                    // A custom target type shows its CustomValue as text in place of the parameter
                    // icon; other types show the configured sprite and hide the label.
                    if (NodeDataRef.ConditionNode.IsCustomTargetType()) {
                        conditionParamLabel.SetActive(true);
                        conditionParamLabel.SetText(NodeDataRef.ConditionNode.CustomValue);
                        UiVisibility.SetActive(conditionParamIcon.rectTransform, false, false, VisibilityMode.GameObject);
                    }
                    else
                    {
                        TargetSelection.TypeConfig conditionParamConfig = SharedConfigManager.Instance.GameConfig.GetTargetTypeConfig(NodeDataRef.ConditionNode.TargetType2);
                        Sprite conditionParamSprite = conditionParamConfig.Sprite;
                        UiVisibility.SetActive(conditionParamIcon.rectTransform, conditionParamSprite != null, false, VisibilityMode.GameObject);
                        if(conditionParamSprite != null)
                            conditionParamIcon.sprite = conditionParamSprite;
                        conditionParamLabel.SetActive(false);
                    }
                }
                else
                {
                    UiVisibility.SetActive(conditionParamIcon.rectTransform, false, false, VisibilityMode.GameObject);
                    conditionParamLabel.SetActive(false);
                }

                // Finished nodes reverse the Paused arrangement: target row above, condition row
                // below, using the same half (height + spacing) offset.
                targetIconsContainer.localPosition = GridMath.SetY(targetIconsContainer.localPosition, (targetIconsContainer.sizeDelta.y + layoutSpacing)/2);
                conditionIconsContainer.localPosition = GridMath.SetY(conditionIconsContainer.localPosition, -(conditionIconsContainer.sizeDelta.y + layoutSpacing)/2);

                ApplyLayout(conditionNodeParts);
                hasTargetInfo = true;
                break;

        }
        
        // Target

        if (hasTargetInfo) {
            // UpdateTargetViewLegacy decides which filter icons are active, so ApplyLayout on
            // targetFilters has to follow it in order to centre only those.
            NodeDataRef.TargetNode.UpdateTargetViewLegacy(hasPendingKinds, targetTypeIcon,
                targetValueLabel, targetIconsContainer, targetFiltersIcons,
                targetFiltersNegativeIcons, targetFiltersOrCombinationMarkers, filterEtcIcon);
            ApplyLayout(targetFilters);
        }

        // Only Active nodes hide the input icon.
        UiVisibility.SetActive(inputIconRT, NodeDataRef.Type2 != AINode.NodeType.Active, false, VisibilityMode.GameObject);

        // RefreshUI always finishes with RefreshStyle, so colours and size track any change in
        // type or action.
        RefreshStyle();
    }

    /// <summary>
    /// Colour precedence, from lowest to highest: type config, then a non-empty target type colour
    /// (Paused and Finished), then the action colour, or the action category colour when the action
    /// colour is empty (Paused only).
    /// </summary>
    public void RefreshStyle()
    {
        // Stays default except for Paused nodes, and is read only inside the Paused branch.
        AINode.ActionConfig actionConfig = default(AINode.ActionConfig);
        if (NodeDataRef.Type2 == AINode.NodeType.Paused) {
            actionConfig = SharedConfigManager.Instance.GameConfig.GetActionConfig(NodeDataRef.Action2);
        }

        AINode.TypeConfig typeConfig = SharedConfigManager.Instance.GameConfig.GetTypeConfig(NodeDataRef);
        backgroundUI.SetRelativePosition(typeConfig.BackgroundRelPosition);
        backgroundImg.sprite = typeConfig.BackgroundSprite;
        string colorName = typeConfig.BackgroundColorName;

        if (NodeDataRef.Type2 == AINode.NodeType.Paused || NodeDataRef.Type2 == AINode.NodeType.Finished) {
            TargetSelection.TypeConfig targetTypeConfig = SharedConfigManager.Instance.GameConfig.GetTargetTypeConfig(NodeDataRef.TargetNode.TargetType2);
            if (!StringUtil.IsNullOrEmpty(targetTypeConfig.NodeColorName)) {
                colorName = targetTypeConfig.NodeColorName;
            }
        }

        if (NodeDataRef.Type2 == AINode.NodeType.Paused) {
            if (!StringUtil.IsNullOrEmpty(actionConfig.NodeColorName)) {
                colorName = actionConfig.NodeColorName;
            } else {
                AINode.ActionCategoryConfig categoryConfig = SharedConfigManager.Instance.GameConfig.GetActionCategoryConfig(NodeDataRef.Action2);
                if (!StringUtil.IsNullOrEmpty(categoryConfig.NodeColorName)) {
                    colorName = categoryConfig.NodeColorName;
                }
            }
        }

        // Stays white when no colour name is set; only a non-empty name is passed to TryGetColor.
        Color backgroundColor = Color.white;
        if (!StringUtil.IsNullOrEmpty(colorName)) {
            AccessibilityService.GetInstance().TryGetColor(colorName, ref backgroundColor, true);
        }
        TextUtil.SetColor(backgroundImg, backgroundColor, false);

        // A LabelFontSize of zero or less hides both labels and skips all label styling.
        bool showLabels = typeConfig.LabelFontSize > 0;
        label.SetActive(showLabels);
        folderLabel.SetActive(showLabels);
        if (showLabels) {
            string labelColorName = typeConfig.LabelColorName;
            Color labelColor = Color.black;
            if (!StringUtil.IsNullOrEmpty(labelColorName)) {
                AccessibilityService.GetInstance().TryGetColor(labelColorName, ref labelColor, true);
            }
            label.SetColor(labelColor, true);
            label.SetFont(typeConfig.LabelFont);
            label.SetFontSize(typeConfig.LabelFontSize);
            labelSizePropagator.SetMargin(typeConfig.LabelMargin);
            labelSizePropagator.SetMinSize(typeConfig.LabelMinSize);
            folderLabel.SetColor(labelColor, false);
            folderLabel.SetFont(typeConfig.FolderLabelFont);
            folderLabel.SetFontSize(typeConfig.FolderLabelFontSize);
        }

        // Applied last, so the size reflects the node data after any changes made by the refresh.
        GetRectTransform().sizeDelta = NodeDataRef.CalculateNodeSize();
    }

    /// <summary>
    /// Drag callbacks are registered once here, not in Bind. The part arrays are also built from
    /// serialized references here, so those references must be assigned in the prefab.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        Outputs = new List<NodeLinkHandle>();

        dragController.OnDragStarted(HandleDragStarted);
        dragController.OnDrag(HandleOnDrag);
        dragController.OnDragEnded(HandleDragEnded);

        actionNodeParts = new RectTransform[]
            { actionIcon.rectTransform, actionSelectorIcon.rectTransform };
        conditionNodeParts = new RectTransform[]
            { conditionIcon.rectTransform, conditionParamIcon.rectTransform, conditionParamLabel.GetRectTransform() };

        // Holds Length + 3 entries: the type icon, the value label, every filter icon, then the
        // "etc" icon. With 4 filter icons that makes 7 slots.
        targetFilters = new RectTransform[targetFiltersIcons.Length + 3];
        var i = 0;
        targetFilters[i++] = targetTypeIcon.rectTransform;
        targetFilters[i++] = targetValueLabel.GetRectTransform();
        foreach (UnityEngine.UI.Image filterIcon in targetFiltersIcons) {
            targetFilters[i++] = filterIcon.rectTransform;
        }

        targetFilters[i++] = filterEtcIcon;
    }

    /// <summary>
    /// pDragDelta is the drag's total since it started. Subtracting accumulatedNodeDragDelta gives
    /// the increment that has not yet been applied. Steps with more than one touch or stylus
    /// contact are ignored.
    /// </summary>
    private void HandleOnDrag(Vector2 pDragDelta)
    {
        if (TouchTracker.GetInstance().TouchedOrStylusCount() > 1)
            return;

        Vector2 cumulativeDelta = pDragDelta - accumulatedNodeDragDelta;
        nodesToMove.Clear();

        // Dragging a selected node moves the whole selection; dragging an unselected node moves
        // only that node.
        if (IsSelected(false)) {
            foreach (NodeViewer selectedNodeViewer in Controller.SelectedNodeViewers) {
                nodesToMove.Add(selectedNodeViewer);
            }
        } else {
            nodesToMove.Add(this);
        }

        // Unless LeftAlt or LeftShift is held, sub nodes are collected as well. The index loop
        // also visits entries appended during the loop, so whole descendant chains are gathered,
        // and AddOnce keeps each viewer in the list only once.
        if (!Input.GetKey(KeyCode.LeftAlt) && !Input.GetKey(KeyCode.LeftShift)) {
            for (var i = 0; i < nodesToMove.Count; i++) {
                NodeViewer nodeViewer = nodesToMove[i];
                foreach (int linkedNodeId in nodeViewer.NodeDataRef.SubNodeIds) {
                    NodeViewer linkedNodeViewer = Controller.GetNodeViewerById(linkedNodeId, true);
                    if (linkedNodeViewer == null)
                        continue;

                    CollectionUtil.AddOnce(nodesToMove, linkedNodeViewer, null);
                }
            }
        }

        // This node moves first, with snapping. MoveNode may rewrite cumulativeDelta to the
        // snapped offset so that the other nodes move by exactly the same amount.
        MoveNode(ref cumulativeDelta);
        // Removed before the loop below so this node is not moved a second time.
        nodesToMove.Remove(this);

        foreach (NodeViewer linkedNodeViewer in nodesToMove)
        {
            linkedNodeViewer.MoveNode(ref cumulativeDelta, snap: false);
        }

        // Only the applied delta is accumulated, so whatever snapping held back is carried into
        // the next step. Example: a total of (13,0) snapped to (10,0) stores 10, and a next total
        // of (15,0) gives an increment of (5,0).
        accumulatedNodeDragDelta += cumulativeDelta;
    }

    /// <summary>
    /// Edits the data, rebuilds the output handles, and saves only when notifyAboutChange is true.
    /// </summary>
    public void RemoveSubNodeId(int subNodeId, bool notifyAboutChange = true) {
        NodeDataRef.RemoveSubNodeId(subNodeId);
        UpdateLinks();

        if (notifyAboutChange) {
            Controller.SaveAI();
        }
    }

    /// <summary>
    /// pDragDelta is read and may be replaced with the delta actually applied. When the feature is
    /// locked the method returns before moving anything and the delta is left unchanged.
    /// </summary>
    private void MoveNode(ref Vector2 pDragDelta, bool forceMove = false, bool resetAlreadyMovedNodes = true, bool snap = true)
    {
        // Counts the stages reached so that a NullReferenceException can report how far the move
        // got.
        int step = 1;
        try {
            if (!TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature20)) return;

            step++;
            step++;
            ColorPalette.Vector2I prevPos = NodeDataRef.Position;
            NodeDataRef.Position = ColorPalette.Vector2I.Add(NodeDataRef.Position, pDragDelta);

            step++;

            if (snap && !forceMove)
            {
                ColorPalette.Vector2I newPos = Controller.SnapToGrid(NodeDataRef.Position);
                if (ColorPalette.Vector2I.CompareDistance(NodeDataRef.Position, newPos, snapMaxDistance) <= 0
                    && TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.GridSnapping)) {
                    NodeDataRef.Position = newPos;
                    // Rewritten as newPos - prevPos. Example: prevPos (0,0), a delta of (13,2) and
                    // a grid point of (10,0) give a returned delta of (10,0).
                    pDragDelta = ColorPalette.Vector2I.Subtract(newPos, prevPos).ToVector2(1);
                }
            }

            step++;

            ApplyPosition();

            step++;

            // Puts the drag controller's transform back at the node origin after each move.
            dragController.GetRectTransform().localPosition = Vector3.zero;

            step++;

            step++;
            if (!forceMove) {
                // Becoming the last sibling draws the node above its siblings in the UI. This is
                // skipped when forceMove is set.
                GetRectTransform().SetAsLastSibling();
            }
        } catch (NullReferenceException originalException) {
            throw new NullReferenceException(
                $"AINodeViewer.MoveBy > delta={pDragDelta} moveLinkedNodesEvenIfNotTheOnlyParent={forceMove} resetAlreadyMovedNodes={resetAlreadyMovedNodes} snap={snap} node={(NodeDataRef == null ? "<NULL>" : NodeDataRef.ToString())} step={step}",
                originalException);
        }
    }

    /// <summary>
    /// Sets the status icons and this node's alpha from its status, except on Active and Idle
    /// nodes, which keep a scale of 1. Each output link's alpha is the target's scale divided by
    /// this node's scale; for example, a Visible node (1) linked to a Hidden target (0.5) gives
    /// 0.5.
    /// </summary>
    public void UpdateScaling()
    {
        AINode.NodeVisibility nodeStatus = Controller.GetNodeStatusForAI(NodeDataRef);

        float uiScale = 1f;

        if (NodeDataRef.Type2 != AINode.NodeType.Active && NodeDataRef.Type2 != AINode.NodeType.Idle) {

            UiVisibility.SetActive(validStatusIcon, nodeStatus == AINode.NodeVisibility.Visible, false, VisibilityMode.GameObject);
            UiVisibility.SetActive(invalidStatusIcon, nodeStatus == AINode.NodeVisibility.Hidden, false, VisibilityMode.GameObject);

            uiScale = GetUiScaleAccordingToStatus(nodeStatus);

            canvasGroup.alpha = uiScale;
        }

        foreach (NodeLinkHandle nodeOutputViewer in Outputs)
        {
            if (nodeOutputViewer.TargetNodeViewer == null || nodeOutputViewer.TargetNodeViewer.NodeDataRef == null)
            {
                // Handles without a target, such as the trailing one, are drawn fully opaque.
                nodeOutputViewer.LinkCanvasGroup.alpha = 1f;
                continue;
            }

            AINode outputNode = nodeOutputViewer.TargetNodeViewer.NodeDataRef;

            AINode.NodeVisibility outputStatus = Controller.GetNodeStatusForAI(outputNode);
            float outputUiScale = GetUiScaleAccordingToStatus(outputStatus);
            nodeOutputViewer.LinkCanvasGroup.alpha = outputUiScale / uiScale;
        }
    }

    /// <summary>
    /// Every existing handle is destroyed first. Paused, Ready and Idle nodes then keep no outputs
    /// at all. Other types get one handle per sub node that has a viewer, followed by one handle
    /// with no target.
    /// </summary>
    public void UpdateLinks()
    {
        RemoveAndDestoryAllOutputsSlots();
        switch (NodeDataRef.Type2)
        {
            case AINode.NodeType.Paused:
            case AINode.NodeType.Ready:
            case AINode.NodeType.Idle:
                return;
        }

        for (var i = 0; i < NodeDataRef.SubNodeIds.Count; i++)
        {
            int linkedNodeId = NodeDataRef.SubNodeIds[i];

            NodeViewer linkedNodeViewer = Controller.GetNodeViewerById(linkedNodeId, false);

            if (linkedNodeViewer == null)
                continue;

            AddLinkAt(linkedNodeViewer);
        }

        AddLinkAt(null);
    }

    private void HandleDragStarted()
    {
        if (TouchTracker.GetInstance().TouchedOrStylusCount() > 1)
            return;

        accumulatedNodeDragDelta = Vector2.zero;
    }

    /// <summary>
    /// Returns null in read-only mode. The copy is placed at the current position plus offset, and
    /// the controller creates both the node and its viewer.
    /// </summary>
    public NodeViewer DuplicateAt(Vector2 offset, bool selectAfterCreation = false, bool playSpawnAnimation = false, bool notifyAboutChange = true)
    {
        if (Controller.IsReadOnly)
            return null;

        ColorPalette.Vector2I position = ColorPalette.Vector2I.Add(NodeDataRef.Position, offset);
        NodeViewer createdNodeViewer = Controller.AddNodeAndViewers(NodeDataRef, position, selectAfterCreation, playSpawnAnimation, notifyAboutChange);
        return createdNodeViewer;
    }

    public void Unselect(bool notifyAboutUnselection = true)
    {
        // Does nothing when the node is not selected, so calling it twice is harmless.
        if (!IsSelected(false)) return;

        Controller.DeselectNode(this);
        UiVisibility.Hide(selectionMarker, false, VisibilityMode.GameObject);

        if (notifyAboutUnselection) {
            AudioManager.GetInstance().PlaySoundOneShot("UnselectButtonClick");
        }
    }

    public void Select(bool notifyAboutSelection = true)
    {
        // Does nothing when the node is already selected or the selection feature is locked.
        if (IsSelected(false)) return;
        if (!TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature19)) return;

        Controller.SelectNode(this, false);
        UiVisibility.Show(selectionMarker, false, VisibilityMode.GameObject);

        if (notifyAboutSelection) {
            AudioManager.GetInstance().PlaySoundOneShot("SelectButtonClick");
        }

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_SelectNode, true);
    }

    public void UpdateLineScale()
    {
        for (var i = 0; i < Outputs.Count; i++)
        {
            NodeLinkHandle nodeOutputViewer = Outputs[i];
            nodeOutputViewer.UpdateLineScale();
        }
    }

    public void NotifyEditionConfirmed(AINode editedNode)
    {
        NodeDataRef.CopyFrom(editedNode, true);
        RefreshAndSave();
    }

    public void SetTargetSelection(TargetSelection targetSelection)
    {
        NodeDataRef.TargetNode = targetSelection;
        RefreshAndSave();
    }

    private void RefreshAndSave()
    {
        RefreshUI();
        Controller.SaveAI();
    }

    /// <summary>
    /// The new handle is parented under outputsContainerRT, placed last among its siblings, given
    /// zero size, bound to this node and the optional target, and appended to Outputs. Passing null
    /// creates a handle with no target.
    /// </summary>
    public NodeLinkHandle AddLinkAt(NodeViewer pLinkedNodeViewer = null)
    {
        GameObject outputGameObject = FeatureGate.GetInstance().SafeInstantiate(outputPfb, outputsContainerRT.position, outputsContainerRT.rotation, outputsContainerRT, true, FeatureGate.SpawnMode.Default);
        RectTransform outputRectTransform = outputGameObject.GetComponent<RectTransform>();
        outputRectTransform.SetAsLastSibling();
        outputRectTransform.sizeDelta = Vector2.zero;

        NodeLinkHandle nodeLinkHandle = outputGameObject.GetComponent<NodeLinkHandle>();
        nodeLinkHandle.BindLink(Controller, this, pLinkedNodeViewer);
        Outputs.Add(nodeLinkHandle);

        return nodeLinkHandle;
    }

    /// <summary>
    /// Centres the active elements horizontally in array order. Example: widths 40 and 60 with a
    /// spacing of 10 give a total of 110 and a start of -55, so the centres land at -35 and 25.
    /// </summary>
    private void ApplyLayout(RectTransform[] elements)
    {
        var visibleItemsSumWidth = 0f;
        for (var i = 0; i < elements.Length; i++)
        {
            RectTransform targetNodeIcon = elements[i];

            if (!UiVisibility.IsActiveSelf(targetNodeIcon, VisibilityMode.GameObject)) continue;

            visibleItemsSumWidth += targetNodeIcon.sizeDelta.x + layoutSpacing;
        }

        // remove trailing layoutSpacing
        if (visibleItemsSumWidth > 0f) {
            visibleItemsSumWidth -= layoutSpacing;
        }

        float currentX = -visibleItemsSumWidth / 2;

        for (var i = 0; i < elements.Length; i++)
        {
            RectTransform targetNodeIcon = elements[i];

            if (!UiVisibility.IsActiveSelf(targetNodeIcon, VisibilityMode.GameObject)) continue;

            targetNodeIcon.localPosition = GridMath.SetX(targetNodeIcon.localPosition,
                currentX + targetNodeIcon.sizeDelta.x / 2);

            currentX += targetNodeIcon.sizeDelta.x + layoutSpacing;
        }
    }

    public void NotifyDragEligibilityChanged(bool canDrag)
    {
        this.dragController.enabled = canDrag;
    }

    public void SetClickable(bool clickable)
    {
        isClickable = clickable;
    }

    public void PlaySpawnAnimation()
    {
        spawnAnimator.SetTrigger("Start");
    }

    /// <summary>
    /// Drag steps only change positions in memory; the AI is saved once, here, when the drag ends.
    /// </summary>
    private void HandleDragEnded()
    {
        Controller.SaveAI();
    }

    private void RemoveAndDestoryAllOutputsSlots()
    {
        for (var i = 0; i < Outputs.Count; i++)
        {
            Outputs[i].RemoveAndDestroySelf();
        }

        Outputs.Clear();
    }

    /// <summary>
    /// Unselects silently before teardown so the controller's selection does not keep a destroyed
    /// viewer, then destroys the output handles before the base teardown.
    /// </summary>
    public override void RemoveAndDestroySelf()
    {
        Unselect(false);
        RemoveAndDestoryAllOutputsSlots();
        base.RemoveAndDestroySelf();
    }

    /// <summary>
    /// Falls back to the CanvasGroup on this GameObject when none is assigned in the inspector.
    /// </summary>
    public override void InitializeCanvasGroup()
    {
        base.InitializeCanvasGroup();

        if ((this.canvasGroup == null)) {
            this.canvasGroup = base.GetComponent<CanvasGroup>();
        }
    }

    protected override CanvasGroup GetCanvasGroup()
    {
        return canvasGroup;
    }

    /// <summary>
    /// Clears the selection marker, status icons and alpha, so no visual state from an earlier
    /// binding remains. Dragging is enabled only when the controller is writable.
    /// </summary>
    public void Bind(AIViewer controller, AINode node)
    {
        name = string.Format("AINodeViewer_{0}", node.NodeId);
        Controller = controller;
        NodeDataRef = node;
        UiVisibility.Hide(selectionMarker, false, VisibilityMode.GameObject);
        UiVisibility.Hide(validStatusIcon, false, VisibilityMode.GameObject);
        UiVisibility.Hide(invalidStatusIcon, false, VisibilityMode.GameObject);
        canvasGroup.alpha = 1f;
        SetClickable(true);
        NotifyDragEligibilityChanged(!Controller.IsReadOnly);
    }

    /// <summary>
    /// Moves and saves only when the snapped position differs from the current one.
    /// </summary>
    public void SnapToGrid(bool notifyAboutChange = true)
    {
        ColorPalette.Vector2I gridPosition = Controller.SnapToGrid(NodeDataRef.Position);
        if (ColorPalette.Vector2I.AreDifferent(NodeDataRef.Position, gridPosition)) {
            NodeDataRef.Position = gridPosition;

            ApplyPosition();

            if (notifyAboutChange) {
                Controller.SaveAI();
            }
        }
    }

    /// <summary>
    /// Returns false and changes nothing when the data refuses the link; on success it rebuilds
    /// outputs, optionally saves, and raises the tutorial event.
    /// </summary>
    public bool TryAddSubNode(NodeViewer pChildNodeViewer, bool notifyAboutChange = true) {
        if (!NodeDataRef.TryAddSubNode(pChildNodeViewer.NodeDataRef)) return false;
        
        UpdateLinks();

        if (notifyAboutChange) {
            Controller.SaveAI();
        }

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_LinkNode, true);
        return true;
    }

    /// <summary>
    /// Hidden gives 0.5, Visible gives 1, and every other status gives 0.25.
    /// </summary>
    public float GetUiScaleAccordingToStatus(AINode.NodeVisibility nodeStatus)
    {
        float result = 0.25f;
        switch (nodeStatus) {
            case AINode.NodeVisibility.Hidden: {
                result = 0.5f;
                break;
            }
            case AINode.NodeVisibility.Visible: {
                result = 1f;
                break;
            }
        }

        return result;
    }

    public void ApplyPosition()
    {
        GetRectTransform().localPosition = NodeDataRef.Position.ToVector3();
    }

    /// <summary>
    /// Performs the same assignment as ApplyPosition.
    /// </summary>
    public void ForceRefreshPosition()
    {
        GetRectTransform().localPosition = NodeDataRef.Position.ToVector3();
    }

    /// <summary>
    /// Same flow as SnapToGrid, but uses the controller's SnapToGridOffset.
    /// </summary>
    public void SnapToGridOffset(bool notifyAboutChange = true)
    {
        ColorPalette.Vector2I gridPosition = Controller.SnapToGridOffset(NodeDataRef.Position);
        if (ColorPalette.Vector2I.AreDifferent(NodeDataRef.Position, gridPosition)) {
            NodeDataRef.Position = gridPosition;

            ForceRefreshPosition();

            if (notifyAboutChange) {
                Controller.SaveAI();
            }
        }
    }

    /// <summary>
    /// When back navigation is not allowed, the click goes to the controller's activation handler
    /// and the sub AI is not opened.
    /// </summary>
    public void OnOpenSubAIButtonClick()
    {
        if (!Controller.IsBackNavigationAllowed()) {
            Controller.HandleNodeActivation(this);
            return;
        }

        OpenSubAI();
    }

    public void HandleEditRequest()
    {
        if (!Controller.IsAddingNodeAllowed()) {
            Controller.HandleNodeActivation(this);
            return;
        }

        EnterSubAI();
    }

    /// <summary>
    /// Resolves the referenced AI with the flag set to true and loads it through LoadAIAsync;
    /// nothing happens when the lookup returns null.
    /// </summary>
    public void OpenSubAI()
    {
        AiBehaviorTree subAI = Controller.CurrentAI.GetReferencedAI(NodeDataRef.ExtraId, true);
        if (subAI != null) {
            Controller.LoadAIAsync(subAI, Controller.IsReadOnly, true, Controller.CurrentAI, NodeDataRef,
                false, null, false, null, false, null, true, true);
        }
    }

    /// <summary>
    /// Unlike OpenSubAI, this resolves with the flag set to false and loads through
    /// LoadAIAsyncWithBackStack.
    /// </summary>
    public void EnterSubAI()
    {
        AiBehaviorTree subAI = Controller.CurrentAI.GetReferencedAI(NodeDataRef.ExtraId, false);
        if (subAI != null) {
            Controller.LoadAIAsyncWithBackStack(subAI, Controller.IsReadOnly, true, Controller.CurrentAI, NodeDataRef,
                false, null, false, null, false, null, false, false);
        }
    }

    /// <summary>
    /// With onlyOneSelected set, the node counts as selected only when it is the sole entry in the
    /// controller's selection.
    /// </summary>
    public bool IsSelected(bool onlyOneSelected = false)
    {
        return Controller.SelectedNodeViewers.Contains(this)
               && (!onlyOneSelected || Controller.SelectedNodeViewers.Count == 1);
    }

    public void RemoveFromAI(bool notifyAboutChange = true)
    {
        if (Controller.IsReadOnly) {
            return;
        }

        // Unselects silently first so the controller removes a viewer that is no longer in its
        // selection.
        Unselect(false);
        Controller.RemoveNodeWithViewer(this, notifyAboutChange);
    }

    /// <summary>
    /// Opens the filter panel only when the target is editable and the editor feature is unlocked.
    /// Like OpenNodeEditor, the callback finds the viewer again by the captured node id.
    /// </summary>
    public void PickNodeForLink(Action onChange = null)
    {
        if (!CanEditTarget()) return;
        if (!TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.NodeEditor)) return;

        int nodeIndex = NodeDataRef.NodeId;

        void OnTargetPicked(TargetSelection pTargetSelection) {
            SetTargetSelection(pTargetSelection);
            NodeViewer pickedNodeViewer = Controller.GetNodeViewerById(nodeIndex, true);
            pickedNodeViewer.Select(false);
        }

        FilterPanel.Instance.Open(NodeDataRef, OnTargetPicked, null);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Drags, non-left buttons and unclickable nodes are ignored, and the controller can consume
    /// the click first. After that, a sole selection opens the editor and a node that is part of a
    /// larger selection is unselected.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.dragging || eventData.button != PointerEventData.InputButton.Left)
            return;

        if (!isClickable)
            return;

        if (Controller.HandleNodeActivation(this))
            return;

        if (IsSelected(true)) {
            AudioManager.GetInstance().PlaySoundOneShot("ButtonClick");
            OpenNodeEditor();
        } else if (IsSelected(false)) {
            Unselect(true);
        } else {
            // Other selections are cleared unless the controller is a SelectionPanel that can
            // start a selection, in which case this node is added to the existing selection.
            SelectionPanel selectionPanel = Controller as SelectionPanel;
            if (selectionPanel == null || !selectionPanel.CanStartSelection()) {
                Controller.DeselectAllNodes(false);
            }

            Select(true);
        }
    }

    /// <summary>
    /// Accepts only a link that is still being dragged. When it cannot connect to this node, the
    /// link is collapsed.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        NodeLinkHandle draggedLink = Controller.GetDragItemFromPointerB(eventData);
        if (draggedLink == null)
            return;

        if (!draggedLink.IsDragging)
            return;

        if (!draggedLink.TryConnectNode(this)) {
            draggedLink.CollapseLink();
        }
    }

    public void RefreshDisplay()
    {
        RefreshUI();
        UpdateLinks();
    }

    public void SetSelected(bool selected)
    {
        if (selected) Select(false);
        else Unselect(false);
    }

    /// <summary>
    /// Tests the current mouse position against this node's rectangle; with onlyIfClickable set, an
    /// unclickable node always returns false.
    /// </summary>
    public bool IsPointerOver(bool onlyIfClickable = false)
    {
        return (!onlyIfClickable || isClickable)
               && RectTransformUtility.RectangleContainsScreenPoint(GetRectTransform(), Input.mousePosition);
    }

    /// <summary>
    /// Uses the same test as CanBeRemoved without the read-only check: only Active counts as the
    /// root.
    /// </summary>
    public bool IsNotRoot() => NodeDataRef.Type2 != AINode.NodeType.Active;

    /// <summary>
    /// Members from here to the end only forward to the methods above under other names and add no
    /// behaviour.
    /// </summary>
    public void UpdateFromNode() => RefreshUI();
    public void RefreshStatus() => UpdateScaling();
    public void ReturnToPool() => RemoveAndDestroySelf();
    public void SetDragZoneActive(bool active) => NotifyDragEligibilityChanged(active);
    public void Initialize(AIViewer controller, AINode node) => Bind(controller, node);
    public void Activate() => OpenSubAI();
    public void HIEPBCBMEHF() => OpenNodeEditor();
    public bool JPMPKEPGAMC() => CanOpenNodeEditor();
    public void AddToSelection(bool notify = true) => Select(notify);
    public void Deselect(bool notify = true) => Unselect(notify);
    public void MKBDMBAEOAI() => UpdateLinks();
    public void BMPOCPAPKIO() => UpdateLinks();
    public bool TryConnectNode(NodeViewer child, bool notify = true) => TryAddSubNode(child, notify);
    public void FCIHMLLANEI(int subNodeId, bool notify = true) => RemoveSubNodeId(subNodeId, notify);
    public NodeViewer OOADDACGGNH(Vector2 offset, bool select = false, bool playSpawnAnimation = false, bool notify = true) => DuplicateAt(offset, select, playSpawnAnimation, notify);
}
