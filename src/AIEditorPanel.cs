/*
 * Edits one AINode of an AiBehaviorTree. Open copies the source node into a private working node,
 * and sub-panels for action, selector, condition, target type, filters, favorites and the folder
 * picker each change part of that copy through the setter methods. Each setter records what the
 * user picked, runs the node's repair step, redraws through UpdateFromNode or RefreshPanel, and,
 * when AutoOpenSelectors is available, opens the next sub-panel so a new node is built step by
 * step. Every sub-panel toggle hides the other sub-panels first, so only one is shown at a time.
 * The edited node reaches the caller only through onApply, which is called at most once per Open
 * and only after any mistake warning has been shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AIEditorPanel : PanelBase
{
    /// <summary>
    /// The constructor assigns this, so when several panels are constructed only the newest one can
    /// be reached through Instance.
    /// </summary>
    public static AIEditorPanel Instance { get; private set; }

    public AIEditorPanel()
    {
        Instance = this;
    }

    /// <summary>
    /// 目标类型按钮
    /// </summary>
    [SerializeField][Header("Target type")]
    private ActionButton targetTypeButton;
    /// <summary>
    /// The "Selected" bool on this animator mirrors whether the target type list is open. Its
    /// controller is swapped between normalButtonAnim and requiredButtonAnim while a target is
    /// still missing.
    /// </summary>
    [SerializeField]
    private Animator targetTypeButtonAnim;
    [SerializeField]
    private Image targetTypeIcon;
    [SerializeField]
    private TextLabel targetValueLabel;
    [SerializeField]
    private TextLabel targetTypeLabel;
    /// <summary>
    /// This prompt is shown in place of the type icon and label until a target is chosen.
    /// </summary>
    [SerializeField]
    private RectTransform selectTargetTypeLabel;

    [SerializeField][Header("Target filters")]
    private ActionButton targetFiltersSelectButton;
    [SerializeField]
    private Animator targetFiltersSelectButtonAnim;
    [SerializeField]
    private RectTransform targetFiltersIconsContainer;
    /// <summary>
    /// These icon arrays, the container and the etc icon are passed together to the target node's
    /// view update, which draws the active filters into them.
    /// </summary>
    [SerializeField]
    private Image[] targetFiltersIcons;
    [SerializeField]
    private RectTransform[] targetFiltersNegativeIcons;
    [SerializeField]
    private RectTransform[] targetFiltersOrCombinationMarkers;
    [SerializeField]
    private RectTransform targetFiltersEtcIcon;
    [SerializeField]
    private TextLabel targetFiltersLabel;
    [SerializeField]
    private RectTransform selectTargetFiltersLabel;

    [SerializeField][Header("Favorite targets")]
    private Animator favoriteTargetsButtonAnim;
    [SerializeField]
    private ActionButton favoriteTargetsButton;
    /// <summary>
    /// Shows whether the current target is held by SelectionManager.
    /// OnFavoriteCurrentTargetToggleClick adds the target or removes it.
    /// </summary>
    [SerializeField]
    private ModeToggle favoriteTargetToggle;

    /// <summary>
    /// 行动按钮
    /// </summary>
    [Header("Action")]
    [SerializeField]
    private RectTransform actionGroupRectTfm;
    /// <summary>
    /// Its "Selected" bool follows the action list's visibility. Its controller shows the required
    /// style until an action is set.
    /// </summary>
    [SerializeField]
    private Animator actionButtonAnim;
    [SerializeField]
    private Image actionIcon;
    /// <summary>
    /// Shows ActionConfig.Sprite2 and is hidden when the config has no second sprite.
    /// </summary>
    [SerializeField]
    private Image actionIcon2;
    [SerializeField]
    private TextLabel actionLabel;
    /// <summary>
    /// This prompt is shown while no action is set. In that state the label and both icons are
    /// hidden.
    /// </summary>
    [SerializeField]
    private RectTransform selectActionLabel;

    /// <summary>
    /// 行动选项按钮
    /// </summary>
    [SerializeField][Header("Action selector")]
    private RectTransform actionSelectorGroupRectTfm;
    /// <summary>
    /// The button is interactable only when the target is editable, a target has been chosen and
    /// the node offers at least one selector kind.
    /// </summary>
    [SerializeField]
    private ActionButton actionSelectorButton;
    [SerializeField]
    private Animator actionSelectorButtonAnim;
    [SerializeField]
    private Image actionSelectorIcon;
    [SerializeField]
    private TextLabel actionSelectorLabel;
    [SerializeField]
    private RectTransform selectActionSelectorLabel;

    /// <summary>
    /// 条件按钮
    /// </summary>
    [SerializeField][Header("Condition")]
    private RectTransform conditionGroupRectTfm;
    [SerializeField]
    private Animator conditionButtonAnim;
    [SerializeField]
    private Image conditionIcon;
    [SerializeField]
    private TextLabel conditionLabel;
    /// <summary>
    /// The button is enabled only after a target has been chosen, so a condition can't be picked
    /// before the target.
    /// </summary>
    [SerializeField]
    private ActionButton selectConditionButton;
    [SerializeField]
    private RectTransform selectConditionLabel;
    /// <summary>
    /// Every redraw rewrites the toggle from node.InvertCondition. Both apply paths copy it back
    /// into the node before validating.
    /// </summary>
    [SerializeField]
    private Toggle negativeConditionToggle;

    /// <summary>
    /// 条件参数目标类型按钮
    /// </summary>
    [SerializeField][Header("Condition Param Target type")]
    private ActionButton conditionParamTargetTypeButton;
    [SerializeField]
    private Animator conditionParamTargetTypeButtonAnim;
    [SerializeField]
    private Image conditionParamTargetTypeIcon;
    /// <summary>
    /// Shows the condition param's CustomValue text instead of an icon when the param target is a
    /// custom type.
    /// </summary>
    [SerializeField]
    private TextLabel conditionParamInputLabel;
    [SerializeField]
    private TextLabel conditionParamTargetTypeLabel;
    [SerializeField]
    private RectTransform selectConditionParamTargetTypeLabel;

    /// <summary>
    /// 末尾按钮
    /// </summary>
    [Header("Misc")]
    [SerializeField]
    private Button applyButton;

    /// <summary>
    /// Button animators switch between these two controllers. The required one marks a step that
    /// still has to be filled in before apply is enabled.
    /// </summary>
    [SerializeField]
    private RuntimeAnimatorController normalButtonAnim;
    [SerializeField]
    private RuntimeAnimatorController requiredButtonAnim;

    /// <summary>
    /// This is the working node. Open fills it from the source with CopyFrom, every setter edits
    /// it, and onApply receives this same instance.
    /// </summary>
    private AINode node = new AINode();
    /// <summary>
    /// Set by Open and cleared by apply, cancel and comment entry. RefreshIfOpen shows the panel
    /// again only while this is true.
    /// </summary>
    private bool isOpen;
    /// <summary>
    /// When true, re-picking the value already stored still runs the full setter path, and the
    /// auto-open chains treat every step as unset.
    /// </summary>
    private bool isNewNode;
    /// <summary>
    /// Records whether the user picked each part in this session. For an existing node, Open sets
    /// each flag when that part already holds a non-default value; for a new node every flag starts
    /// false. Redraws combine these flags with the node's values to choose prompts, required
    /// styling and whether apply is enabled.
    /// </summary>
    private bool actionChosen;
    private bool actionSelectorChosen;
    private bool conditionChosen;
    private bool conditionParamChosen;
    private bool targetChosen;
    private bool subAIChosen;
    private AiBehaviorTree behaviorTree;
    /// <summary>
    /// Collects the validation errors already shown in this session. The list is passed to
    /// GetValidationError on each apply and reset by Open.
    /// </summary>
    private List<AINode.ValidationError> shownMistakes;
    /// <summary>
    /// Scratch lists are passed by ref to the node's Fill and Collect methods and reused
    /// everywhere. Nested calls such as UpdateFromNode can refill targetKinds, so a count read
    /// after such a call sees the refilled contents.
    /// </summary>
    private List<AINode.ConditionKind> conditionKinds;
    private List<AINode.ActionKind> actionKinds;
    private List<TargetSelection.TargetKind> targetKinds;
    private List<TargetSelection> targetSelections;
    private List<TargetSelection.FilterKind> filterKinds;
    private List<TargetSelection.SelectorKind> selectorKinds;
    /// <summary>
    /// Called at most once: each apply path invokes it and then nulls it. Cancel does not clear it,
    /// but the next Open replaces it.
    /// </summary>
    private System.Action<AINode> onApply;
    private System.Action onCancel;

    /// <summary>
    /// Fires the node-editor tutorial event each time the panel is shown.
    /// </summary>
    protected override void OnShown()
    {
        base.OnShown();

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_NodeEditorPanelHide);
    }
    
    /// <summary>
    /// Callback for a sub-tree picked in the folder picker. It stores the tree's ID in ExtraId and
    /// marks the sub-AI as chosen, then applies. The picker is closed afterwards in every case,
    /// even when a mistake warning stops the apply.
    /// </summary>
    public void SelectNode(AiBehaviorTree subTree)
    {
        subAIChosen = true;

        node.ExtraId = subTree.ID;
        node.TryRepairAction(true);

        OnApplyButtonClick();
        FolderPickerDialog.Instance.Hide();
    }

    /// <summary>
    /// Opens the folder picker for a sub-AI node. The picker is given the current sub-tree, or null
    /// for a new node where nothing has been picked yet. The editor then hides itself.
    /// </summary>
    public void OnSubAIButtonClick()
    {
        AiBehaviorTree sai = null;
        // The lookup is done only when editing an existing node or after a pick, so a fresh node
        // never resolves its ExtraId.
        if (!isNewNode || subAIChosen)
        {
            sai = behaviorTree.FindSubTree(node.ExtraId, true);
        }

        FolderPickerDialog.Instance.AddItemToFolderFromInstance(behaviorTree, sai);

        // HideSubPanels also hides FolderPickerDialog, so it must run before the picker is shown,
        // or the picker would be closed straight away.
        HideSubPanels();
        FolderPickerDialog.Instance.Show();
        Hide();
    }
    
    /// <summary>
    /// Bound as the pick callback by OpenConditionParamPanel. Unlike SetTargetParam it clears
    /// conditionParamChosen, so afterwards the param counts as set only while TargetType2 is not
    /// None.
    /// </summary>
    public void SetParamTargetType(TargetSelection.TargetKind targetKind, string customValue = null)
    {
        conditionParamChosen = false;

        // For an existing node, picking the value already stored returns without repair or redraw.
        // A new node goes through the full path even for an unchanged value.
        if (targetKind == node.ConditionNode.TargetType2 && customValue == node.ConditionNode.CustomValue)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        // The custom value is replaced together with the type. Picking a non-custom kind therefore
        // stores null, which drops any earlier custom text.
        node.ConditionNode.TargetType2 = targetKind;
        node.ConditionNode.CustomValue = customValue;
        node.TryRepairAction(true);
        UpdateFromNode();
    }

    /// <summary>
    /// Stores the chosen condition and redraws through UpdateFromNode. If the node is new, was
    /// repaired or has no param target, it then fills the default param targets and may pick or
    /// open the param list.
    /// </summary>
    public void SetCondition(AINode.ConditionKind condition)
    {
        conditionChosen = true;

        if (condition == node.Condition2)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        node.Condition2 = condition;
        // The returned flag tells whether the repair changed the node. When it did, the param
        // target is treated as needing a fresh choice.
        bool repaired = node.TryRepairAction(true);
        UpdateFromNode();
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ConditionSelected);

        if (isNewNode || repaired || node.ConditionNode.TargetType2 == TargetSelection.TargetKind.None)
        {
            // FillDefaultFilters puts the param target kinds allowed for this condition into the
            // shared targetKinds list.
            node.FillDefaultFilters(ref targetKinds);
            if (!CollectionUtil.IsNullOrEmpty(targetKinds))
            {
                // With a single allowed kind, or no current param target, the first kind is
                // applied through SetTargetParam, with Player as the fallback. Example: kinds [A,
                // B] and a current target of None: SetTargetParam(A) runs, and because there is
                // more than one kind the list then opens with A preselected.
                if (targetKinds.Count == 1 || node.ConditionNode.TargetType2 == TargetSelection.TargetKind.None)
                {
                    SetTargetParam(CollectionUtil.FirstOrFallback(targetKinds, TargetSelection.TargetKind.Player));
                }

                // SetTargetParam redraws through UpdateFromNode, which refills targetKinds for
                // Finished nodes, so this count reflects that refill.
                if (targetKinds.Count > 1)
                {
                    OnConditionParamTargetTypeButtonClick();
                }
            }
        }
    }
    
    /// <summary>
    /// Stores a target type picked from OpenTargetTypeList, then redraws through RefreshPanel.
    /// Unlike OnTargetTypeSelected, it passes false to TryRepairAction and raises the tutorial
    /// event with a second false argument.
    /// </summary>
    public void SetTargetType(TargetSelection.TargetKind targetKind, string customValue = null)
    {
        targetChosen = true;

        // The type and the custom value must both match for the early return. A custom target with
        // different text counts as a new pick.
        if (targetKind == node.TargetNode.TargetType2 && customValue == node.TargetNode.CustomValue)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        node.TargetNode.TargetType2 = targetKind;
        node.TargetNode.CustomValue = customValue;

        bool repaired = node.TryRepairAction(false);
        RefreshPanel();

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_TargetTypeSelected, false);

        // The auto-open chain only runs while the AutoOpenSelectors tutorial feature is available.
        // Otherwise the user drives each step by hand.
        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AutoOpenSelectors))
        {
            if (isNewNode || repaired || node.Condition2 == AINode.ConditionKind.FEJKNCKICAF)
            {
                node.FillConditions(ref conditionKinds);
                if (!CollectionUtil.IsNullOrEmpty(conditionKinds))
                {
                    // NJJDANHNDGJ is preferred when the node offers it. BOCGNKDCDCC is used only
                    // when NJJDANHNDGJ is absent, and it also gets an Object param target.
                    if (conditionKinds.Contains(AINode.ConditionKind.NJJDANHNDGJ))
                    {
                        SetCondition(AINode.ConditionKind.NJJDANHNDGJ);
                    }
                    else if (conditionKinds.Contains(AINode.ConditionKind.BOCGNKDCDCC))
                    {
                        // ClearCondition stores BOCGNKDCDCC but leaves conditionChosen false, and
                        // the following SetTargetParam sets the param to Object.
                        ClearCondition(AINode.ConditionKind.BOCGNKDCDCC);
                        SetTargetParam(TargetSelection.TargetKind.Object);
                    }
                }
            }

            // For a new node, the filter list opens next if the target has filters. Otherwise a
            // Finished node moves on to the condition list.
            if (isNewNode)
            {
                node.TargetNode.CollectAvailableFilters(ref filterKinds);
                if (!CollectionUtil.IsNullOrEmpty(filterKinds))
                {
                    OnTargetFiltersButtonClick();
                }
                else if (node.Type2 == AINode.NodeType.Finished)
                {
                    OnConditionButtonClick();
                }
            }
        }
    }

    /// <summary>
    /// Stores a condition while marking it as not chosen, so the condition only shows as set while
    /// Condition2 differs from FEJKNCKICAF. It uses Sanitize instead of TryRepairAction and redraws
    /// through RefreshPanel.
    /// </summary>
    public void ClearCondition(AINode.ConditionKind condition)
    {
        conditionChosen = false;

        if (condition == node.Condition2)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        node.Condition2 = condition;
        bool repaired = node.Sanitize(false);
        RefreshPanel();

        TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_ConditionSelected);

        if (isNewNode || repaired || node.ConditionNode.TargetType2 == TargetSelection.TargetKind.None)
        {
            node.FillDefaultFilters(ref targetKinds);
            if (!CollectionUtil.IsNullOrEmpty(targetKinds))
            {
                if (targetKinds.Count == 1 || node.ConditionNode.TargetType2 == TargetSelection.TargetKind.None)
                {
                    SetTargetParam(CollectionUtil.FirstOrFallback(targetKinds, TargetSelection.TargetKind.Player));
                }

                if (targetKinds.Count > 1)
                {
                    // Opens the param list through OpenConditionParamPanel, whose pick callback is
                    // SetParamTargetType rather than SetTargetParam.
                    OpenConditionParamPanel();
                }
            }
        }
    }

    /// <summary>
    /// FilterPanel returns the edited target through OnFilterApplied, which stores it with
    /// SetTargetNode and marks the target as chosen.
    /// </summary>
    private void OpenFilterPanel()
    {
        FilterPanel.Instance.Open(node, OnFilterApplied, null);
    }

    /// <summary>
    /// Handles a value change of the invert toggle. Equal values return early, because every redraw
    /// writes the toggle from the node; skipping them avoids a needless second redraw when that
    /// write raises another change.
    /// </summary>
    public void OnNegativeConditionValueChanged(bool isOn)
    {
        if (node.InvertCondition == isOn)
        {
            return;
        }

        node.InvertCondition = isOn;
        UpdateFromNode();
    }

    /// <summary>
    /// Toggles the action list: opening it hides any other sub-panel and fills it with the actions
    /// this node allows, and calling it while the list is shown closes it.
    /// </summary>
    public void OnActionButtonClick()
    {
        if (!ActionCategoryController.Instance.IsShown())
        {
            HideSubPanels();
            ActionCategoryController.Instance.Show();

            node.FillAvailableActions(ref actionKinds);
            ActionCategoryController.Instance.ClearActions(actionKinds);
            // The current action is preselected for an existing node or once an action was picked.
            // A new node instead gets ApplyHelpStateToSingle.
            if (!isNewNode || actionChosen)
            {
                ActionCategoryController.Instance.SendActionToAllWithFlag(node.Action2);
            }
            else
            {
                ActionCategoryController.Instance.ApplyHelpStateToSingle();
            }
        }
        else
        {
            ActionCategoryController.Instance.Hide();
        }

        // The animator's "Selected" bool follows the final visibility, so after a close it reads
        // false.
        actionButtonAnim.SetBool("Selected", ActionCategoryController.Instance.IsShown());

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ActionButtonClick);
    }

    /// <summary>
    /// Toggles the favorite targets panel and refreshes its rows only when it opens.
    /// </summary>
    public void OnFavoriteTargetsButtonClick()
    {
        if (!CategoryFilterPanel.Instance.IsShown())
        {
            HideSubPanels();
            CategoryFilterPanel.Instance.Show();

            RefreshFavoriteTargets();
        }
        else
        {
            CategoryFilterPanel.Instance.Hide();
        }

        favoriteTargetsButtonAnim.SetBool("Selected", CategoryFilterPanel.Instance.IsShown());

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_SelectTargetButtonClick);
    }

    /// <summary>
    /// Works like ClearCondition, except that the param list opens whenever at least one kind
    /// exists, not only when there are two or more. Example: a single allowed kind is applied and
    /// then still shown in the list.
    /// </summary>
    public void SetConditionAndParam(AINode.ConditionKind condition)
    {
        conditionChosen = false;

        if (condition == node.Condition2)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        node.Condition2 = condition;
        bool repaired = node.Sanitize(false);
        RefreshPanel();

        TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_ConditionSelected);

        if (isNewNode || repaired || node.ConditionNode.TargetType2 == TargetSelection.TargetKind.None)
        {
            node.FillDefaultFilters(ref targetKinds);
            if (!CollectionUtil.IsNullOrEmpty(targetKinds))
            {
                if (targetKinds.Count == 1 || node.ConditionNode.TargetType2 == TargetSelection.TargetKind.None)
                {
                    SetTargetParam(CollectionUtil.FirstOrFallback(targetKinds, TargetSelection.TargetKind.Player));
                }

                if (targetKinds.Count > 0)
                {
                    OnConditionParamTargetTypeButtonClick();
                }
            }
        }
    }

    /// <summary>
    /// Closes the same seven sub-panels as HideSubPanels through other accessors. It then sets a
    /// bool on each ready button animator using its own parameter name and value rather than
    /// "Selected" false.
    /// </summary>
    private void HideSubPanelsAlt()
    {
        ActionCategoryController.Instance.Hide();
        SelectorCategoryManager.FetchSharedInstance().Hide();
        ConditionManager.GetSharedInstance().Hide();
        CategoryFilterPanel.Instance.Hide();
        TypeCategoryManager.GetSharedManager().Hide();
        FilterPanel.Instance.Hide();
        FolderPickerDialog.GetActiveInstance().Hide();

        if (actionButtonAnim.IsReady())
        {
            actionButtonAnim.SetBool("MV_{0}_#{1}", false);
        }
        if (actionSelectorButtonAnim.IsReady())
        {
            actionSelectorButtonAnim.SetBool("maxPlayerCount", false);
        }
        if (conditionButtonAnim.IsReady())
        {
            conditionButtonAnim.SetBool("Alpha 8 migration", true);
        }
        if (targetFiltersSelectButtonAnim.IsReady())
        {
            targetFiltersSelectButtonAnim.SetBool("PlayerLabel_WaitingForLocalPlayerCommit", true);
        }
        if (favoriteTargetsButtonAnim.IsReady())
        {
            favoriteTargetsButtonAnim.SetBool("No slot {0} in skin({1})!", false);
        }
        if (targetTypeButtonAnim.IsReady())
        {
            targetTypeButtonAnim.SetBool("Unable to find {0} target filter category config!", false);
        }
        if (conditionParamTargetTypeButtonAnim.IsReady())
        {
            conditionParamTargetTypeButtonAnim.SetBool("1", true);
        }
    }

    /// <summary>
    /// Toggles the favorite targets panel like OnFavoriteTargetsButtonClick, but goes through the
    /// alternate accessors, HideSubPanelsAlt and its own animator parameter, and raises the
    /// tutorial start event.
    /// </summary>
    public void OnMultiplayerButtonClick()
    {
        if (!CategoryFilterPanel.GetInstance().IsShown())
        {
            HideSubPanelsAlt();
            CategoryFilterPanel.Instance.Show();

            RefreshFavoriteTargets();
        }
        else
        {
            CategoryFilterPanel.GetCurrentInstance().Hide();
        }

        favoriteTargetsButtonAnim.SetBool("if 1 bc", CategoryFilterPanel.GetInstance().IsShown());

        TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_SelectTargetButtonClick);
    }

    /// <summary>
    /// Toggles the target filter panel. While the TargetFilters feature is locked, the favorite
    /// targets panel is toggled instead and nothing else happens.
    /// </summary>
    public void OnTargetFiltersButtonClick()
    {
        if (!TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.TargetFilters))
        {
            OnFavoriteTargetsButtonClick();
            return;
        }

        if (!FilterPanel.Instance.IsShown())
        {
            HideSubPanels();
            OpenFilterPanel();
        }
        else
        {
            FilterPanel.Instance.Hide();
        }

        targetFiltersSelectButtonAnim.SetBool("Selected", FilterPanel.Instance.IsShown());

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_TargetFiltersButtonClick);
    }

    /// <summary>
    /// Toggles the target type list, bound to OnTargetTypeSelected, and fills it with the target
    /// kinds this node allows, together with the current custom value.
    /// </summary>
    public void OnTargetTypeButtonClick()
    {
        if (!TypeCategoryManager.Instance.IsShown())
        {
            HideSubPanels();
            TypeCategoryManager.Instance.Show();

            node.FillNodeKinds(ref targetKinds);
            TypeCategoryManager.Instance.BindTypeListD(targetKinds, node.TargetNode.CustomValue, OnTargetTypeSelected);
            // Once a target was chosen the current type is marked in the list. Otherwise
            // RefreshItemsWhenSingleB runs instead.
            if (targetChosen)
            {
                TypeCategoryManager.Instance.SetTypeOnAllItems(node.TargetNode.TargetType2);
            }
            else
            {
                TypeCategoryManager.Instance.RefreshItemsWhenSingleB();
            }
        }
        else
        {
            TypeCategoryManager.Instance.Hide();
        }

        targetTypeButtonAnim.SetBool("Selected", TypeCategoryManager.Instance.IsShown());

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_TargetTypeButtonClick);
    }

    public void OnNegativeToggleChanged(bool isOn)
    {
        if (node.InvertCondition == isOn)
        {
            return;
        }

        node.InvertCondition = isOn;
        UpdateFromNode();
    }

    /// <summary>
    /// Calls onCancel once and clears it, then closes the panel. The working node is left as it is,
    /// and nothing reaches onApply.
    /// </summary>
    public void Close()
    {
        if (onCancel != null)
        {
            onCancel();
            onCancel = null;
        }
        isOpen = false;

        Hide();
    }

    /// <summary>
    /// Adds the current target to SelectionManager or removes it through DeselectOrAdd, then
    /// refreshes the favorites rows if that panel is visible.
    /// </summary>
    public void OnFavoriteTargetsOpened()
    {
        SelectionManager.FetchInstanceC().DeselectOrAdd(node.TargetNode);
        if (CategoryFilterPanel.GetCurrentInstance().IsShown())
        {
            RefreshFavoriteTargetsAlt();
        }
    }

    /// <summary>
    /// Refreshes the favorites rows like RefreshFavoriteTargets, but passes false to
    /// CollectTargetNodes and marks the current target with ApplyFilterToRowsFromOne.
    /// </summary>
    private void RefreshFavoriteTargetsAlt()
    {
        node.FillNodeKinds(ref targetKinds);
        node.CollectTargetNodes(ref targetSelections, false);
        CategoryFilterPanel.GetCurrentInstance().ApplyCategoryFilterBatch(targetKinds, targetSelections);
        if (!isNewNode || targetChosen)
        {
            CategoryFilterPanel.Instance.ApplyFilterToRowsFromOne(node.TargetNode);
        }
    }

    /// <summary>
    /// Apply path that repairs with ValidateAndFixNode. It shows a warning dialog with its own keys
    /// and, like OnApplyButtonClick, stays open while a mistake is reported.
    /// </summary>
    public void ApplyAndClose()
    {
        node.InvertCondition = negativeConditionToggle.isOn;
        node.ValidateAndFixNode(false);

        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.MistakeWarnings))
        {
            // Any error other than None stops the apply. The error is appended to shownMistakes,
            // which is passed in again on the next attempt.
            AINode.ValidationError error = node.GetValidationError(shownMistakes);
            if (error != AINode.ValidationError.None)
            {
                DialogService.GetInstance().Show("TMD_", string.Format("b", error.ToString()), null, null, null, null, true, null, TextAnchor.MiddleCenter, true, DialogService.DialogStyle.Warning, null, null, null, null);
                shownMistakes.Add(error);
                return;
            }
        }

        // onApply is nulled after the call, so a repeated apply in the same session reaches the
        // caller only once.
        if (onApply != null)
        {
            onApply(node);
            onApply = null;
        }

        isOpen = false;
        Hide();

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_NodeEditorApplyButtonClick);
    }

    /// <summary>
    /// Raises the same node-editor tutorial event as OnShown when the panel is resumed.
    /// </summary>
    protected override void OnResumed()
    {
        base.OnShown();

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_NodeEditorPanelHide);
    }

    /// <summary>
    /// Same as SetParamTargetType, except that it redraws through RefreshPanel instead of
    /// UpdateFromNode.
    /// </summary>
    public void ApplyParamTargetType(TargetSelection.TargetKind targetKind, string customValue = null)
    {
        conditionParamChosen = false;

        if (targetKind == node.ConditionNode.TargetType2 && customValue == node.ConditionNode.CustomValue)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        node.ConditionNode.TargetType2 = targetKind;
        node.ConditionNode.CustomValue = customValue;
        node.TryRepairAction(true);
        RefreshPanel();
    }

    /// <summary>
    /// Same sequence as Close: onCancel runs once, then isOpen is cleared and the panel is hidden.
    /// </summary>
    public void OnCancelButtonClick()
    {
        if (onCancel != null)
        {
            onCancel();
            onCancel = null;
        }
        isOpen = false;

        Hide();
    }

    /// <summary>
    /// Flips whether the current target is held by SelectionManager and redraws the favorites rows
    /// if they are on screen. The toggle's own state is updated by the next redraw.
    /// </summary>
    public void OnFavoriteCurrentTargetToggleClick()
    {
        SelectionManager.Instance.ToggleOrSelect(node.TargetNode);
        if (CategoryFilterPanel.Instance.IsShown())
        {
            RefreshFavoriteTargets();
        }
    }

    /// <summary>
    /// Toggles the condition list and fills it with the conditions this node allows.
    /// </summary>
    public void OnConditionButtonClick()
    {
        if (!ConditionManager.Instance.IsShown())
        {
            HideSubPanels();
            ConditionManager.Instance.Show();

            node.FillConditions(ref conditionKinds);
            ConditionManager.Instance.ApplyConditionChanges(conditionKinds);
            // The stored condition is preselected for an existing node, after a pick, or whenever
            // it differs from FEJKNCKICAF. Otherwise only RefreshItemVisibility runs.
            if (!isNewNode || conditionChosen || node.Condition2 != AINode.ConditionKind.FEJKNCKICAF)
            {
                ConditionManager.Instance.SelectCondition(node.Condition2);
            }
            else
            {
                ConditionManager.Instance.RefreshItemVisibility();
            }
        }
        else
        {
            ConditionManager.Instance.Hide();
        }

        conditionButtonAnim.SetBool("Selected", ConditionManager.Instance.IsShown());

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ConditionButtonClick);
    }

    /// <summary>
    /// Opens the folder picker like OnSubAIButtonClick, but hands the tree and current sub-tree to
    /// MoveItemToFolder and hides through HideSubPanelsAlt. The order is the same: panels are
    /// hidden first, then the picker is shown.
    /// </summary>
    public void ApplySubAI()
    {
        AiBehaviorTree sai = null;
        if (!isNewNode || subAIChosen)
        {
            sai = behaviorTree.FindSubTree(node.ExtraId, true);
        }

        FolderPickerDialog.GetActiveInstance().MoveItemToFolder(behaviorTree, sai);

        HideSubPanelsAlt();
        FolderPickerDialog.GetActiveInstance().Show();

        Hide();
    }

    /// <summary>
    /// Replaces the whole target selection but clears targetChosen, so the target still shows as
    /// unpicked. It repairs with ValidateAndFixNode and then redraws.
    /// </summary>
    public void SetTarget(TargetSelection target)
    {
        targetChosen = false;

        node.TargetNode = target;
        node.ValidateAndFixNode(false);
        UpdateFromNode();
    }

    /// <summary>
    /// Starts an editing session. It copies the source into the working node, stores the callbacks,
    /// derives the chosen flags and redraws. Depending on the node type it may then open the type
    /// selector, the sub-AI picker or a comment input.
    /// </summary>
    public void Open(AiBehaviorTree behaviorTree, AINode source, System.Action<AINode> onApply = null, System.Action onCancel = null, bool isNewNode = false)
    {
        // The panel is hidden before the new session's state is written, so the next Show starts
        // from a closed panel.
        Hide();

        this.behaviorTree = behaviorTree;
        node.CopyFrom(source, true);

        isOpen = true;
        this.onApply = onApply;
        this.onCancel = onCancel;
        this.isNewNode = isNewNode;
        // Example: for an existing node whose Action2 is not FEJKNCKICAF, actionChosen starts
        // true, so the action shows as set and the list preselects it. For a new node every flag
        // starts false.
        actionChosen = !this.isNewNode && node.Action2 != AINode.ActionKind.FEJKNCKICAF;
        actionSelectorChosen = !this.isNewNode && node.TargetMode != TargetSelection.SelectorKind.None;
        conditionChosen = !this.isNewNode && node.Condition2 != AINode.ConditionKind.FEJKNCKICAF;
        conditionParamChosen = !this.isNewNode && node.ConditionNode.TargetType2 != TargetSelection.TargetKind.None;
        targetChosen = !this.isNewNode && node.TargetNode.TargetType2 != TargetSelection.TargetKind.None;
        // Any ExtraId above zero counts as an already assigned sub-tree.
        subAIChosen = !this.isNewNode && node.ExtraId > 0;

        // Sub-panels left open by an earlier session are closed before the first redraw.
        HideSubPanels();
        UpdateFromNode();
        Show();

        // For a new node, the node type selector is shown unless the source is Idle, and the type
        // picked there comes back through OnNodeTypeChosen.
        if (this.isNewNode && source.Type2 != AINode.NodeType.Idle)
        {
            AIEditorNodeSelector.Instance.ShowSelector(node.Type2, this.isNewNode, OnNodeTypeChosen);
        }

        // Ready nodes go straight to the sub-AI folder picker, which hides this panel. Idle nodes
        // hide the panel and collect their text in a multi-line input dialog that starts from
        // CustomMessage and is answered through OnCommentEntered.
        switch (node.Type2)
        {
            case AINode.NodeType.Ready:
                OnSubAIButtonClick();
                break;
            case AINode.NodeType.Idle:
                Hide();
                DialogManager.GetInstance().ShowInput("AIEditor", "CommentNodeInput", null, null, node.CustomMessage, 1, 200, OnCommentEntered, null, null, null, null, null, null, null, InputField.LineType.MultiLineNewline, -1f, 300f);
                break;
        }

        // The mistakes list is reset here, so each session shows every warning anew.
        ListUtility.ResetList(ref shownMistakes);
    }

    /// <summary>
    /// Condition setter that marks the condition as chosen, repairs with TryRepairAction and
    /// redraws through RefreshPanel. It draws its param kinds from FillDefaultConditionFilters,
    /// uses Ally as the fallback and opens the list through OpenConditionParamPanel.
    /// </summary>
    public void SetConditionAndRefresh(AINode.ConditionKind condition)
    {
        conditionChosen = true;

        if (condition == node.Condition2)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        node.Condition2 = condition;
        bool repaired = node.TryRepairAction(true);
        RefreshPanel();

        TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_ConditionSelected);

        if (isNewNode || repaired || node.ConditionNode.TargetType2 == TargetSelection.TargetKind.None)
        {
            // FillDefaultConditionFilters is the condition-param source that RefreshPanel also
            // uses. UpdateFromNode uses FillDefaultFilters instead.
            node.FillDefaultConditionFilters(ref targetKinds);
            if (!CollectionUtil.IsNullOrEmpty(targetKinds))
            {
                if (targetKinds.Count == 0 || node.ConditionNode.TargetType2 == TargetSelection.TargetKind.None)
                {
                    SetTargetParam(CollectionUtil.FirstOrFallback(targetKinds, TargetSelection.TargetKind.Ally));
                }

                if (targetKinds.Count > 1)
                {
                    OpenConditionParamPanel();
                }
            }
        }
    }

    /// <summary>
    /// Stores an action, redraws through RefreshPanel and, when AutoOpenSelectors is available,
    /// walks the follow-up steps in turn: it sets a default target, then a default selector, then
    /// opens a list.
    /// </summary>
    public void SetActionType(AINode.ActionKind action)
    {
        actionChosen = true;

        if (action == node.Action2)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        node.Action2 = action;
        bool repaired = node.TryRepairAction(true);
        RefreshPanel();

        TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_ActionSelected);

        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AutoOpenSelectors))
        {
            // A default target is created when the node is new, was repaired or has no target
            // type.
            if (isNewNode || repaired || node.TargetNode.TargetType2 == TargetSelection.TargetKind.None)
            {
                node.FillNodeKinds(ref targetKinds);
                if (!CollectionUtil.IsNullOrEmpty(targetKinds))
                {
                    if (targetKinds.Count == 0 || node.TargetNode.TargetType2 == TargetSelection.TargetKind.None)
                    {
                        // SetTarget leaves targetChosen false, so this default target still counts
                        // as unpicked in the redraw.
                        SetTarget(new TargetSelection { TargetType2 = CollectionUtil.FirstOrFallback(targetKinds, TargetSelection.TargetKind.Player) });
                    }
                }
            }

            // The current TargetMode is kept when the allowed selector kinds contain it. Otherwise
            // the first allowed kind is applied, with Self as the fallback.
            if (isNewNode || repaired || node.TargetMode == TargetSelection.SelectorKind.None)
            {
                node.FillNodeKinds(ref targetKinds);
                node.FillTargetKinds(ref selectorKinds);
                if (!CollectionUtil.IsNullOrEmpty(targetKinds) && !CollectionUtil.IsNullOrEmpty(selectorKinds))
                {
                    if (!selectorKinds.Contains(node.TargetMode))
                    {
                        SetActionSelector(CollectionUtil.FirstOrFallback(selectorKinds, TargetSelection.SelectorKind.Self));
                    }

                    if (selectorKinds.Count > 0)
                    {
                        OnActionSelectorButtonClick();
                    }
                    else
                    {
                        OnTargetTypeButtonClick();
                    }
                }
            }

            // The target type list opens last through OpenTargetTypeList, whose pick callback is
            // SetTargetType.
            if (isNewNode || repaired || node.TargetNode.TargetType2 == TargetSelection.TargetKind.None)
            {
                node.FillNodeKinds(ref targetKinds);
                if (!CollectionUtil.IsNullOrEmpty(targetKinds))
                {
                    OpenTargetTypeList();
                }
            }
        }
    }

    /// <summary>
    /// Redraws the panel from the node and the chosen flags, following the same outline as
    /// UpdateFromNode. Its type tests, visibility arguments and canApply rule differ in several
    /// places, so its result differs from UpdateFromNode's.
    /// </summary>
    public void RefreshPanel()
    {
        FilterQueryReset.ResetAll();

        // hasPending comes from HasPendingKinds. When it is false, the target section can't be
        // edited and the target check for apply is skipped.
        bool hasPending = node.HasPendingKinds();
        node.FillTargetKinds(ref selectorKinds);

        // Example: a Paused node with no action and actionChosen false gives targetEditable false,
        // so the target controls stay disabled until an action exists. Any other node type only
        // needs hasPending.
        bool targetEditable = hasPending && (node.Type2 != AINode.NodeType.Paused || actionChosen || node.Action2 != AINode.ActionKind.FEJKNCKICAF);
        actionGroupRectTfm.SetVisible(node.Type2 == AINode.NodeType.Paused);
        actionSelectorGroupRectTfm.SetVisible(node.Type2 == AINode.NodeType.Paused, true);
        conditionGroupRectTfm.SetVisible(node.Type2 == AINode.NodeType.Finished, false, VisibilityMode.Instant);
        conditionParamTargetTypeButton.SetVisible(node.Type2 == AINode.NodeType.Active);

        // Only Paused and Active get type-specific drawing here. The condition controls are drawn
        // under Active, while the condition group is shown for Finished.
        switch (node.Type2)
        {
            case AINode.NodeType.Paused:
                {
                    bool actionSet = actionChosen || node.Action2 != AINode.ActionKind.FEJKNCKICAF;
                    actionButtonAnim.runtimeAnimatorController = actionSet ? normalButtonAnim : requiredButtonAnim;
                    selectActionLabel.SetVisible(!actionSet, false, VisibilityMode.Instant);
                    actionLabel.SetVisible(actionSet);
                    actionIcon.rectTransform.SetVisible(actionSet, true);
                    actionIcon2.rectTransform.SetVisible(actionSet);
                    if (actionSet)
                    {
                        actionLabel.SetEnumText(node.Action2, false);
                        AINode.ActionConfig actionConfig = SharedConfigManager.Instance.GameConfig.GetActionConfig(node.Action2);
                        Sprite actionSprite = actionConfig.Sprite;
                        actionIcon.rectTransform.SetVisible(actionSprite != null);
                        if (actionSprite != null)
                        {
                            actionIcon.sprite = actionSprite;
                        }
                        Sprite actionSprite2 = actionConfig.Sprite2;
                        actionIcon2.rectTransform.SetVisible(actionSprite2 != null, false, VisibilityMode.Instant);
                        if (actionSprite2 != null)
                        {
                            actionIcon2.sprite = actionSprite2;
                        }
                    }

                    bool selectorEnabled = targetEditable && targetChosen && !CollectionUtil.IsNullOrEmpty(selectorKinds);
                    actionSelectorButton.SetInteractable(selectorEnabled);
                    if (selectorEnabled)
                    {
                        bool selectorSet = !actionSelectorChosen && node.TargetMode != TargetSelection.SelectorKind.None;
                        actionSelectorButtonAnim.runtimeAnimatorController = actionSet && !selectorSet ? requiredButtonAnim : normalButtonAnim;
                        selectActionSelectorLabel.SetVisible(!selectorSet, true);
                        actionSelectorLabel.SetVisible(selectorSet);
                        actionSelectorIcon.rectTransform.SetVisible(selectorSet);
                        if (selectorSet)
                        {
                            actionSelectorLabel.SetEnumText(node.TargetMode, false);
                            TargetSelection.SelectorConfig selectorConfig = SharedConfigManager.GetSingleton().GetGameConfig().GetSelectorConfig(node.TargetMode);
                            Sprite selectorSprite = selectorConfig.Sprite;
                            actionSelectorIcon.rectTransform.SetVisible(selectorSprite != null, false, VisibilityMode.Instant);
                            if (selectorSprite != null)
                            {
                                actionSelectorIcon.sprite = selectorSprite;
                            }
                        }
                    }
                    else
                    {
                        actionSelectorButtonAnim.runtimeAnimatorController = normalButtonAnim;
                        selectActionSelectorLabel.SetVisible(true, true);
                        actionSelectorLabel.SetVisible(true);
                        actionSelectorIcon.rectTransform.SetVisible(false, false, VisibilityMode.Instant);
                    }
                }
                break;
            case AINode.NodeType.Active:
                {
                    bool conditionSet = conditionChosen || node.Condition2 != AINode.ConditionKind.FEJKNCKICAF;
                    selectConditionButton.SetInteractable(targetChosen);
                    conditionButtonAnim.runtimeAnimatorController = !targetChosen || conditionSet ? normalButtonAnim : requiredButtonAnim;
                    selectConditionLabel.SetVisible(conditionSet, false);
                    conditionLabel.SetVisible(conditionSet);
                    conditionIcon.rectTransform.SetVisible(conditionSet, true);
                    if (conditionSet)
                    {
                        conditionLabel.SetEnumText(node.Condition2, false);
                        AINode.ConditionConfig conditionConfig = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetConditionConfig(node.Condition2);
                        Sprite conditionSprite = conditionConfig.Sprite;
                        conditionIcon.rectTransform.SetVisible(conditionSprite != null, false, VisibilityMode.Instant);
                        if (conditionSprite != null)
                        {
                            conditionIcon.sprite = conditionSprite;
                        }
                    }

                    negativeConditionToggle.interactable = targetChosen;
                    negativeConditionToggle.isOn = node.InvertCondition;

                    node.FillDefaultConditionFilters(ref targetKinds);
                    // The param button is enabled once a condition is set and at least one param
                    // kind exists.
                    bool paramEnabled = (conditionChosen || node.Condition2 != AINode.ConditionKind.FEJKNCKICAF) && !CollectionUtil.IsNullOrEmpty(targetKinds) && targetKinds.Count >= 1;
                    conditionParamTargetTypeButton.SetInteractable(paramEnabled);
                    if (paramEnabled)
                    {
                        bool paramSet = !conditionParamChosen && node.ConditionNode.TargetType2 == TargetSelection.TargetKind.None;
                        conditionParamTargetTypeButtonAnim.runtimeAnimatorController = !paramEnabled || paramSet ? normalButtonAnim : requiredButtonAnim;

                        bool paramIsCustom = node.ConditionNode.IsCustomTargetType();
                        conditionParamTargetTypeIcon.rectTransform.SetVisible(!paramSet || !paramIsCustom, true, VisibilityMode.Instant);
                        conditionParamTargetTypeLabel.SetVisible(paramSet && !paramIsCustom);
                        conditionParamInputLabel.SetVisible(!paramSet || paramIsCustom);
                        selectConditionParamTargetTypeLabel.SetVisible(paramSet, false, VisibilityMode.Instant);
                        if (paramSet && !paramIsCustom)
                        {
                            Sprite targetSprite = SharedConfigManager.Instance.GameConfig.GetTargetConfig(node.ConditionNode.TargetType2).Sprite;
                            conditionParamTargetTypeIcon.rectTransform.SetVisible(targetSprite != null, false, VisibilityMode.Instant);
                            if (targetSprite != null)
                            {
                                conditionParamTargetTypeIcon.sprite = targetSprite;
                            }
                            conditionParamTargetTypeLabel.SetEnumText(node.ConditionNode.TargetType2, false);
                        }
                        if (paramIsCustom)
                        {
                            conditionParamInputLabel.SetText(node.ConditionNode.CustomValue);
                        }
                    }
                    else
                    {
                        conditionParamTargetTypeIcon.rectTransform.SetVisible(true, true, VisibilityMode.Instant);
                        conditionParamTargetTypeLabel.SetVisible(false);
                        conditionParamInputLabel.SetVisible(false);
                        selectConditionParamTargetTypeLabel.SetVisible(true, true);
                    }
                }
                break;
        }

        {
            // The target section is drawn for Finished and Active nodes only.
            if (node.Type2 == AINode.NodeType.Finished || node.Type2 == AINode.NodeType.Active)
            {
                node.TargetNode.CollectAvailableFiltersAlt(ref filterKinds);
                if (targetEditable && targetChosen)
                {
                    node.TargetNode.UpdateTargetViewAlt(false, targetTypeIcon, targetValueLabel, targetFiltersIconsContainer, targetFiltersIcons, targetFiltersNegativeIcons, targetFiltersOrCombinationMarkers, targetFiltersEtcIcon);
                }
                targetTypeButton.SetInteractable(targetEditable);
                if (targetEditable)
                {
                    targetTypeButtonAnim.runtimeAnimatorController = !targetEditable || targetChosen ? normalButtonAnim : requiredButtonAnim;
                    TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_PlayerBotSelection, false);
                    {
                        bool targetIsCustom = node.TargetNode.IsCustomTargetType();
                        targetTypeIcon.rectTransform.SetVisible(targetChosen && !targetIsCustom, false, VisibilityMode.Instant);
                        targetValueLabel.SetVisible(!targetChosen || targetIsCustom);
                        targetTypeLabel.SetVisible(!targetChosen || targetIsCustom == true);
                        if (targetChosen && !targetIsCustom)
                        {
                            targetTypeLabel.SetEnumText(node.TargetNode.TargetType2, false);
                        }
                        selectTargetTypeLabel.SetVisible(targetChosen == true, false, VisibilityMode.Instant);
                    }
                }
                else
                {
                    targetTypeIcon.rectTransform.SetVisible(true, false, VisibilityMode.Instant);
                    targetValueLabel.SetVisible(true);
                    targetTypeLabel.SetVisible(false);
                    selectTargetTypeLabel.SetVisible(true, false);
                }

                bool filtersEnabled = targetEditable && node.TargetNode.TargetType2 != TargetSelection.TargetKind.None && !CollectionUtil.IsNullOrEmpty(filterKinds);
                targetFiltersSelectButton.SetInteractable(filtersEnabled);
                targetFiltersLabel.SetVisible(targetChosen);
                targetFiltersLabel.SetText(node.TargetNode.BuildCombinedFilterText());

                if (filtersEnabled)
                {
                    selectTargetFiltersLabel.SetVisible(!targetChosen || CollectionUtil.IsNullOrEmpty(node.TargetNode.Filters2), true, VisibilityMode.Instant);
                    targetFiltersIconsContainer.SetVisible(targetChosen, false, VisibilityMode.Instant);
                }
                else
                {
                    targetFiltersIconsContainer.SetVisible(true, true, VisibilityMode.Instant);
                    selectTargetFiltersLabel.SetVisible(false, false, VisibilityMode.Instant);
                }

                bool favoritesUnlocked = TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.LockedFeature9);
                if (favoritesUnlocked)
                {
                    favoriteTargetsButton.SetInteractable(targetEditable);
                    {
                        bool favoriteToggleEnabled = targetEditable && !CollectionUtil.IsNullOrEmpty(filterKinds) && targetChosen;
                        favoriteTargetToggle.SetInteractable(favoriteToggleEnabled);
                        {
                            bool isFavorite = !favoriteToggleEnabled || SelectionManager.FetchInstanceC().Contains(node.TargetNode);
                            favoriteTargetToggle.SetIsOn(isFavorite);
                        }
                    }
                }
                else
                {
                    favoriteTargetsButton.SetInteractable(true);
                    favoriteTargetToggle.SetInteractable(false);
                }
            }

            // Apply needs a chosen, non-None target unless hasPending is false. Beyond that, a
            // Paused node needs an action, and a selector unless no selector kinds exist, while a
            // Finished node needs a condition.
            bool canApply;
            if ((targetChosen && node.TargetNode.TargetType2 != TargetSelection.TargetKind.None) || !hasPending)
            {
                if (node.Type2 == AINode.NodeType.Paused && (actionChosen || node.Action2 != AINode.ActionKind.FEJKNCKICAF) && (actionSelectorChosen || node.TargetMode != TargetSelection.SelectorKind.None || !hasPending || CollectionUtil.IsNullOrEmpty(selectorKinds)) ||
                        node.Type2 == AINode.NodeType.Finished && (conditionChosen || node.Condition2 != AINode.ConditionKind.FEJKNCKICAF))
                {
                    canApply = true;
                }
                else
                {
                    // Here any node type other than Ready can apply. A Ready node needs a picked
                    // sub-AI or an ExtraId above 1.
                    canApply = node.Type2 != AINode.NodeType.Ready || subAIChosen || node.ExtraId > 1;
                }
            }
            else
            {
                canApply = false;
            }
            applyButton.interactable = canApply;
        }
    }

    /// <summary>
    /// Toggles the target type list through the alternate accessors, bound to SetTargetType, with
    /// the same preselection rule as OnTargetTypeButtonClick.
    /// </summary>
    public void OpenTargetTypeList()
    {
        if (!TypeCategoryManager.GetSharedManager().IsShown())
        {
            HideSubPanelsAlt();
            TypeCategoryManager.GetManager().Show();

            node.FillNodeKinds(ref targetKinds);
            TypeCategoryManager.GetSharedManager().BindTypeListB(targetKinds, node.TargetNode.CustomValue, SetTargetType);

            if (targetChosen)
            {
                TypeCategoryManager.GetManager().SetTypeOnAllItems(node.TargetNode.TargetType2);
            }
            else
            {
                TypeCategoryManager.GetSharedManager().RefreshItemsWhenSingleB();
            }
        }
        else
        {
            TypeCategoryManager.Instance.Hide();
        }

        targetTypeButtonAnim.SetBool("w", TypeCategoryManager.Instance.IsShown());

        TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_TargetFiltersChanged);
    }

    /// <summary>
    /// Main apply path. It copies the invert toggle into the node, repairs it, and checks for a
    /// mistake when MistakeWarnings is available. Only when no new mistake is found does it hand
    /// the node to onApply and close.
    /// </summary>
    public void OnApplyButtonClick()
    {
        // The toggle is read here because a value change of the toggle may not have reached the
        // node yet.
        node.InvertCondition = negativeConditionToggle.isOn;
        node.TryRepairAction(true);
        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.MistakeWarnings))
        {
            AINode.ValidationError error = node.GetValidationError(shownMistakes);
            if (error != AINode.ValidationError.None)
            {
                // The dialog text key is built from the error's enum name, so each ValidationError
                // needs a matching "CommonMistake/" entry.
                DialogService.GetInstance().Show("AIEditor", string.Format("CommonMistake/{0}", error.ToString()), null, null, null, null, true, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.None, null, null, null, null);
                shownMistakes.Add(error);
                return;
            }
        }

        if (onApply != null)
        {
            onApply(node);
            onApply = null;
        }

        isOpen = false;
        Hide();

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_NodeEditorApplyButtonClick);
    }

    /// <summary>
    /// Main redraw, also available from the inspector context menu. It sets visibility, labels,
    /// icons, interactable states and animator styles from the node and the chosen flags, then
    /// decides whether apply is enabled.
    /// </summary>
    [ContextMenu("UpdateFromNode")]
    public void UpdateFromNode()
    {
        FilterQueryReset.ResetAll();

        // HasPendingKinds decides whether the node has target kinds to pick. A false value
        // disables the target controls and skips the target check for apply.
        bool hasPending = node.HasPendingKinds();
        node.FillTargetKinds(ref selectorKinds);

        bool targetEditable = hasPending && (node.Type2 != AINode.NodeType.Paused || actionChosen || node.Action2 != AINode.ActionKind.FEJKNCKICAF);
        // Action and selector groups belong to Paused nodes, and the condition group and its param
        // button to Finished nodes. Other types show none of these.
        actionGroupRectTfm.SetVisible(node.Type2 == AINode.NodeType.Paused);
        actionSelectorGroupRectTfm.SetVisible(node.Type2 == AINode.NodeType.Paused);
        conditionGroupRectTfm.SetVisible(node.Type2 == AINode.NodeType.Finished);
        conditionParamTargetTypeButton.SetVisible(node.Type2 == AINode.NodeType.Finished);

        switch (node.Type2)
        {
            case AINode.NodeType.Paused:
                {
                    // The action counts as set when it was picked or holds anything other than
                    // FEJKNCKICAF. Otherwise the required style and the prompt are shown.
                    bool actionSet = actionChosen || node.Action2 != AINode.ActionKind.FEJKNCKICAF;
                    actionButtonAnim.runtimeAnimatorController = actionSet ? normalButtonAnim : requiredButtonAnim;
                    selectActionLabel.SetVisible(!actionSet, false);
                    actionLabel.SetVisible(actionSet);
                    actionIcon.rectTransform.SetVisible(actionSet);
                    actionIcon2.rectTransform.SetVisible(actionSet);
                    if (actionSet)
                    {
                        actionLabel.SetEnumText(node.Action2);
                        AINode.ActionConfig actionConfig = SharedConfigManager.Instance.GameConfig.GetActionConfig(node.Action2);
                        Sprite actionSprite = actionConfig.Sprite;
                        actionIcon.rectTransform.SetVisible(actionSprite != null);
                        if (actionSprite != null)
                        {
                            actionIcon.sprite = actionSprite;
                        }
                        Sprite actionSprite2 = actionConfig.Sprite2;
                        actionIcon2.rectTransform.SetVisible(actionSprite2 != null);
                        if (actionSprite2 != null)
                        {
                            actionIcon2.sprite = actionSprite2;
                        }
                    }

                    // The selector can't be edited before a target is chosen. Example: with an
                    // action but no target, the button stays disabled and shows only its prompt.
                    bool selectorEnabled = targetEditable && targetChosen && !CollectionUtil.IsNullOrEmpty(selectorKinds);
                    actionSelectorButton.SetInteractable(selectorEnabled);
                    if (selectorEnabled)
                    {
                        // The required style is used only when the action is set but the selector
                        // is not, so the highlight moves to the next missing step.
                        bool selectorSet = actionSelectorChosen || node.TargetMode != TargetSelection.SelectorKind.None;
                        actionSelectorButtonAnim.runtimeAnimatorController = actionSet && !selectorSet ? requiredButtonAnim : normalButtonAnim;
                        selectActionSelectorLabel.SetVisible(!selectorSet, false);
                        actionSelectorLabel.SetVisible(selectorSet);
                        actionSelectorIcon.rectTransform.SetVisible(selectorSet);
                        if (selectorSet)
                        {
                            actionSelectorLabel.SetEnumText(node.TargetMode);
                            TargetSelection.SelectorConfig selectorConfig = SharedConfigManager.Instance.GameConfig.GetSelectorConfig(node.TargetMode);
                            Sprite selectorSprite = selectorConfig.Sprite;
                            actionSelectorIcon.rectTransform.SetVisible(selectorSprite != null);
                            if (selectorSprite != null)
                            {
                                actionSelectorIcon.sprite = selectorSprite;
                            }
                        }
                    }
                    else
                    {
                        actionSelectorButtonAnim.runtimeAnimatorController = normalButtonAnim;
                        selectActionSelectorLabel.SetVisible(true, false);
                        actionSelectorLabel.SetVisible(false);
                        actionSelectorIcon.rectTransform.SetVisible(false);
                    }
                }
                break;
            case AINode.NodeType.Finished:
                {
                    bool conditionSet = conditionChosen || node.Condition2 != AINode.ConditionKind.FEJKNCKICAF;
                    selectConditionButton.SetInteractable(targetChosen);
                    conditionButtonAnim.runtimeAnimatorController = !targetChosen || conditionSet ? normalButtonAnim : requiredButtonAnim;
                    selectConditionLabel.SetVisible(!conditionSet, false);
                    conditionLabel.SetVisible(conditionSet);
                    conditionIcon.rectTransform.SetVisible(conditionSet);
                    if (conditionSet)
                    {
                        conditionLabel.SetEnumText(node.Condition2);
                        AINode.ConditionConfig conditionConfig = SharedConfigManager.Instance.GameConfig.GetConditionConfig(node.Condition2);
                        Sprite conditionSprite = conditionConfig.Sprite;
                        conditionIcon.rectTransform.SetVisible(conditionSprite != null);
                        if (conditionSprite != null)
                        {
                            conditionIcon.sprite = conditionSprite;
                        }
                    }

                    negativeConditionToggle.interactable = targetChosen;
                    negativeConditionToggle.isOn = node.InvertCondition;

                    // The allowed param kinds are refilled here. Setters that check targetKinds
                    // after a redraw therefore see this list.
                    node.FillDefaultFilters(ref targetKinds);
                    bool paramEnabled = (conditionChosen || node.Condition2 != AINode.ConditionKind.FEJKNCKICAF) && !CollectionUtil.IsNullOrEmpty(targetKinds) && targetKinds.Count >= 1;
                    conditionParamTargetTypeButton.SetInteractable(paramEnabled);
                    if (paramEnabled)
                    {
                        // A param counts as set when it was picked or its TargetType2 is not None.
                        // The icon and label then show it, and the prompt is hidden.
                        bool paramSet = conditionParamChosen || node.ConditionNode.TargetType2 != TargetSelection.TargetKind.None;
                        conditionParamTargetTypeButtonAnim.runtimeAnimatorController = !paramEnabled || paramSet ? normalButtonAnim : requiredButtonAnim;

                        // A custom param type shows its CustomValue text in place of the icon and
                        // enum label.
                        bool paramIsCustom = node.ConditionNode.IsCustomTargetType();
                        conditionParamTargetTypeIcon.rectTransform.SetVisible(paramSet && !paramIsCustom);
                        conditionParamTargetTypeLabel.SetVisible(paramSet && !paramIsCustom);
                        conditionParamInputLabel.SetVisible(paramSet && paramIsCustom);
                        selectConditionParamTargetTypeLabel.SetVisible(!paramSet, false);
                        if (paramSet && !paramIsCustom)
                        {
                            Sprite targetSprite = SharedConfigManager.Instance.GameConfig.GetTargetConfigAlt(node.ConditionNode.TargetType2).Sprite;
                            conditionParamTargetTypeIcon.rectTransform.SetVisible(targetSprite != null);
                            if (targetSprite != null)
                            {
                                conditionParamTargetTypeIcon.sprite = targetSprite;
                            }
                            conditionParamTargetTypeLabel.SetEnumText(node.ConditionNode.TargetType2);
                        }
                        if (paramIsCustom)
                        {
                            conditionParamInputLabel.SetText(node.ConditionNode.CustomValue);
                        }
                    }
                    else
                    {
                        conditionParamTargetTypeIcon.rectTransform.SetVisible(false);
                        conditionParamTargetTypeLabel.SetVisible(false);
                        conditionParamInputLabel.SetVisible(false);
                        selectConditionParamTargetTypeLabel.SetVisible(true, false);
                    }
                }
                break;
        }

        {
            // The target section is drawn for Paused and Finished nodes. Ready, Idle and Group
            // nodes skip it.
            if (node.Type2 == AINode.NodeType.Paused || node.Type2 == AINode.NodeType.Finished)
            {
                node.TargetNode.CollectAvailableFilters(ref filterKinds);
                if (targetEditable && targetChosen)
                {
                    // The target node draws its type icon, value label and filter icons into the
                    // panel's widgets only once a target is editable and chosen.
                    node.TargetNode.UpdateTargetViewLegacy(true, targetTypeIcon, targetValueLabel, targetFiltersIconsContainer, targetFiltersIcons, targetFiltersNegativeIcons, targetFiltersOrCombinationMarkers, targetFiltersEtcIcon);
                }
                targetTypeButton.SetInteractable(targetEditable);
                if (targetEditable)
                {
                    targetTypeButtonAnim.runtimeAnimatorController = !targetEditable || targetChosen ? normalButtonAnim : requiredButtonAnim;
                    TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_EditTargetButtonShow);
                    {
                        bool targetIsCustom = node.TargetNode.IsCustomTargetType();
                        targetTypeIcon.rectTransform.SetVisible(targetChosen && !targetIsCustom);
                        targetValueLabel.SetVisible(targetChosen && targetIsCustom);
                        targetTypeLabel.SetVisible(targetChosen && !targetIsCustom);
                        if (targetChosen && !targetIsCustom)
                        {
                            targetTypeLabel.SetEnumText(node.TargetNode.TargetType2);
                        }
                        selectTargetTypeLabel.SetVisible(!targetChosen, false);
                    }
                }
                else
                {
                    targetTypeIcon.rectTransform.SetVisible(false);
                    targetValueLabel.SetVisible(false);
                    targetTypeLabel.SetVisible(false);
                    selectTargetTypeLabel.SetVisible(true, false);
                }

                // Filters can be edited only once the target has a type other than None and filter
                // kinds exist for it.
                bool filtersEnabled = targetEditable && node.TargetNode.TargetType2 != TargetSelection.TargetKind.None && !CollectionUtil.IsNullOrEmpty(filterKinds);
                targetFiltersSelectButton.SetInteractable(filtersEnabled);
                targetFiltersLabel.SetVisible(targetChosen);
                targetFiltersLabel.SetText(node.TargetNode.BuildCombinedFilterText());

                if (filtersEnabled)
                {
                    // Even with filters enabled, the prompt stays visible while no target is
                    // chosen or the target has no filters yet.
                    selectTargetFiltersLabel.SetVisible(!targetChosen || CollectionUtil.IsNullOrEmpty(node.TargetNode.Filters2), false);
                    targetFiltersIconsContainer.SetVisible(targetChosen);
                }
                else
                {
                    targetFiltersIconsContainer.SetVisible(false, false);
                    selectTargetFiltersLabel.SetVisible(true, false);
                }

                // While LockedFeature9 is unavailable, both the favorites button and the favorites
                // toggle are disabled.
                bool favoritesUnlocked = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.LockedFeature9);
                if (favoritesUnlocked)
                {
                    favoriteTargetsButton.SetInteractable(targetEditable);
                    {
                        bool favoriteToggleEnabled = targetEditable && !CollectionUtil.IsNullOrEmpty(filterKinds) && targetChosen;
                        favoriteTargetToggle.SetInteractable(favoriteToggleEnabled);
                        {
                            // The toggle is on only when it is interactable and SelectionManager
                            // holds the current target.
                            bool isFavorite = favoriteToggleEnabled && SelectionManager.Instance.Contains(node.TargetNode);
                            favoriteTargetToggle.SetOn(isFavorite);
                        }
                    }
                }
                else
                {
                    favoriteTargetsButton.SetInteractable(false);
                    favoriteTargetToggle.SetInteractable(false);
                }
            }

            // Example: a Finished node with a chosen Player target and a picked condition can
            // apply. The same node with TargetType2 None can't, unless hasPending is false.
            bool canApply;
            if ((targetChosen && node.TargetNode.TargetType2 != TargetSelection.TargetKind.None) || !hasPending)
            {
                if (node.Type2 == AINode.NodeType.Paused && (actionChosen || node.Action2 != AINode.ActionKind.FEJKNCKICAF) && (actionSelectorChosen || node.TargetMode != TargetSelection.SelectorKind.None || !hasPending || CollectionUtil.IsNullOrEmpty(selectorKinds)) ||
                        node.Type2 == AINode.NodeType.Finished && (conditionChosen || node.Condition2 != AINode.ConditionKind.FEJKNCKICAF))
                {
                    canApply = true;
                }
                else
                {
                    // Only a Ready node reaches true here, and only once a sub-AI was picked or
                    // ExtraId is positive.
                    canApply = node.Type2 == AINode.NodeType.Ready && (subAIChosen || node.ExtraId > 0);
                }
            }
            else
            {
                canApply = false;
            }
            applyButton.interactable = canApply;
        }
    }

    /// <summary>
    /// Replaces the whole target and marks it as chosen. It is the shared step behind the filter,
    /// condition-target and action-target callbacks.
    /// </summary>
    public void SetTargetNode(TargetSelection target)
    {
        targetChosen = true;

        node.TargetNode = target;
        node.TryRepairAction(true);
        UpdateFromNode();
    }

    /// <summary>
    /// Closes all seven sub-panels and clears "Selected" on each button animator that reports
    /// IsReady. Every toggle calls it before opening its own panel, which keeps a single sub-panel
    /// on screen.
    /// </summary>
    private void HideSubPanels()
    {
        ActionCategoryController.Instance.Hide();
        SelectorCategoryManager.Instance.Hide();
        ConditionManager.Instance.Hide();
        CategoryFilterPanel.Instance.Hide();
        TypeCategoryManager.Instance.Hide();
        FilterPanel.Instance.Hide();
        FolderPickerDialog.Instance.Hide();
        if (actionButtonAnim.IsReady())
        {
            actionButtonAnim.SetBool("Selected", false);
        }
        if (actionSelectorButtonAnim.IsReady())
        {
            actionSelectorButtonAnim.SetBool("Selected", false);
        }
        if (conditionButtonAnim.IsReady())
        {
            conditionButtonAnim.SetBool("Selected", false);
        }
        if (targetFiltersSelectButtonAnim.IsReady())
        {
            targetFiltersSelectButtonAnim.SetBool("Selected", false);
        }
        if (favoriteTargetsButtonAnim.IsReady())
        {
            favoriteTargetsButtonAnim.SetBool("Selected", false);
        }
        if (targetTypeButtonAnim.IsReady())
        {
            targetTypeButtonAnim.SetBool("Selected", false);
        }
        if (conditionParamTargetTypeButtonAnim.IsReady())
        {
            conditionParamTargetTypeButtonAnim.SetBool("Selected", false);
        }
    }

    /// <summary>
    /// Toggles the type list for the condition param, bound to SetParamTargetType. It preselects
    /// the current param when one was picked or is not None, and otherwise runs
    /// RefreshItemsWhenSingle.
    /// </summary>
    public void OpenConditionParamPanel()
    {
        if (!TypeCategoryManager.GetManager().IsShown())
        {
            HideSubPanels();
            TypeCategoryManager.GetManager().Show();

            node.FillDefaultFilters(ref targetKinds);
            TypeCategoryManager.GetManager().BindTypeListA(targetKinds, node.ConditionNode.CustomValue, SetParamTargetType);

            if (conditionParamChosen || node.ConditionNode.TargetType2 != TargetSelection.TargetKind.None)
            {
                TypeCategoryManager.GetSharedManager().ApplyTypeToAllItemsQuiet(node.ConditionNode.TargetType2);
            }
            else
            {
                TypeCategoryManager.GetManager().RefreshItemsWhenSingle();
            }
        }
        else
        {
            TypeCategoryManager.GetSharedManager().Hide();
        }

        conditionParamTargetTypeButtonAnim.SetBool("Initializing game object pool...", TypeCategoryManager.GetSharedManager().IsShown());
    }

    /// <summary>
    /// Toggles the selector list and fills it with the selector kinds this node allows. The current
    /// TargetMode is marked for an existing node, after a pick, or whenever it is not None;
    /// otherwise ApplyExpandToItems runs.
    /// </summary>
    public void OnActionSelectorButtonClick()
    {
        if (!SelectorCategoryManager.Instance.IsShown())
        {
            HideSubPanels();
            SelectorCategoryManager.Instance.Show();

            node.FillTargetKinds(ref selectorKinds);
            SelectorCategoryManager.Instance.ReplaceCategoryItems(selectorKinds);
            if (!isNewNode || actionSelectorChosen || node.TargetMode != TargetSelection.SelectorKind.None)
            {
                SelectorCategoryManager.Instance.ToggleCategoryItem(node.TargetMode);
            }
            else
            {
                SelectorCategoryManager.Instance.ApplyExpandToItems();
            }
        }
        else
        {
            SelectorCategoryManager.Instance.Hide();
        }

        actionSelectorButtonAnim.SetBool("Selected", SelectorCategoryManager.Instance.IsShown());

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ActionSelectorButtonClick);
    }

    /// <summary>
    /// FilterPanel result callback. The edited selection replaces the target and counts as chosen.
    /// </summary>
    private void OnFilterApplied(TargetSelection target)
    {
        SetTargetNode(target);
    }

    /// <summary>
    /// Callback of the target type list opened by OnTargetTypeButtonClick. It marks the target as
    /// chosen, repairs, redraws through UpdateFromNode, and with AutoOpenSelectors picks a default
    /// condition and opens filters or conditions.
    /// </summary>
    public void OnTargetTypeSelected(TargetSelection.TargetKind targetKind, string customValue = null)
    {
        targetChosen = true;

        if (targetKind == node.TargetNode.TargetType2 && customValue == node.TargetNode.CustomValue)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        node.TargetNode.TargetType2 = targetKind;
        node.TargetNode.CustomValue = customValue;

        bool repaired = node.TryRepairAction(true);
        UpdateFromNode();

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_TargetTypeSelected);

        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AutoOpenSelectors))
        {
            if (isNewNode || repaired || node.Condition2 == AINode.ConditionKind.FEJKNCKICAF)
            {
                node.FillConditions(ref conditionKinds);
                if (!CollectionUtil.IsNullOrEmpty(conditionKinds))
                {
                    // As in SetTargetType, NJJDANHNDGJ is preferred. Failing that, BOCGNKDCDCC is
                    // set as a chosen condition and its param becomes Object.
                    if (conditionKinds.Contains(AINode.ConditionKind.NJJDANHNDGJ))
                    {
                        SetCondition(AINode.ConditionKind.NJJDANHNDGJ);
                    }
                    else if (conditionKinds.Contains(AINode.ConditionKind.BOCGNKDCDCC))
                    {
                        SetCondition(AINode.ConditionKind.BOCGNKDCDCC);
                        SetTargetParam(TargetSelection.TargetKind.Object);
                    }
                }
            }

            // Only a new node moves on automatically: to filters if the chosen type has any, else
            // to the condition list for Finished nodes.
            if (isNewNode)
            {
                node.TargetNode.CollectAvailableFilters(ref filterKinds);
                if (!CollectionUtil.IsNullOrEmpty(filterKinds))
                {
                    OnTargetFiltersButtonClick();
                }
                else if (node.Type2 == AINode.NodeType.Finished)
                {
                    OnConditionButtonClick();
                }
            }
        }
    }

    /// <summary>
    /// Stores a target chosen elsewhere and, for a Finished node with no condition picked, opens
    /// the condition list when more than one condition is available.
    /// </summary>
    public void OnConditionTargetChanged(TargetSelection target)
    {
        SetTargetNode(target);

        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AutoOpenSelectors))
        {
            if (node.Type2 == AINode.NodeType.Finished && !conditionChosen)
            {
                node.FillConditions(ref conditionKinds);
                // With a single available condition the list is not opened, and the condition
                // stays as the node has it.
                if (conditionKinds.Count > 1)
                {
                    OnConditionButtonClick();
                }
            }
        }
    }

    /// <summary>
    /// Toggles the param type list, bound to SetTargetParam, so picks made here mark the param as
    /// chosen.
    /// </summary>
    public void OnConditionParamTargetTypeButtonClick()
    {
        if (!TypeCategoryManager.Instance.IsShown())
        {
            HideSubPanels();
            TypeCategoryManager.Instance.Show();

            node.FillDefaultFilters(ref targetKinds);
            TypeCategoryManager.Instance.BindTypeListD(targetKinds, node.ConditionNode.CustomValue, SetTargetParam);

            if (conditionParamChosen || node.ConditionNode.TargetType2 != TargetSelection.TargetKind.None)
            {
                TypeCategoryManager.Instance.SetTypeOnAllItems(node.ConditionNode.TargetType2);
            }
            else
            {
                TypeCategoryManager.Instance.RefreshItemsWhenSingleB();
            }
        }
        else
        {
            TypeCategoryManager.Instance.Hide();
        }

        conditionParamTargetTypeButtonAnim.SetBool("Selected", TypeCategoryManager.Instance.IsShown());
    }

    /// <summary>
    /// Result of the comment input opened for Idle nodes. The text is stored, onApply runs once and
    /// the session ends. There is no Hide call, because Open already hid the panel.
    /// </summary>
    private void OnCommentEntered(string text)
    {
        node.CustomMessage = text;

        if (onApply != null)
        {
            onApply(node);
            onApply = null;
        }

        isOpen = false;
    }

    /// <summary>
    /// Action setter that redraws through UpdateFromNode and follows the same auto-open steps as
    /// SetActionType. It differs in that it uses SetTargetNode (marking the default target as
    /// chosen), opens the selector list only for more than one selector kind, and uses
    /// OnTargetTypeButtonClick for the target list.
    /// </summary>
    public void SetActionTypeAndRefresh(AINode.ActionKind action)
    {
        actionChosen = true;

        if (action == node.Action2)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        node.Action2 = action;
        bool repaired = node.TryRepairAction(true);
        UpdateFromNode();

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ActionSelected);

        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AutoOpenSelectors))
        {
            if (isNewNode || repaired || node.TargetNode.TargetType2 == TargetSelection.TargetKind.None)
            {
                node.FillNodeKinds(ref targetKinds);
                if (!CollectionUtil.IsNullOrEmpty(targetKinds))
                {
                    // A default target is applied when exactly one target kind exists or the node
                    // has no target type yet. Example: kinds [Player] gives a chosen Player
                    // target.
                    if (targetKinds.Count == 1 || node.TargetNode.TargetType2 == TargetSelection.TargetKind.None)
                    {
                        SetTargetNode(new TargetSelection { TargetType2 = CollectionUtil.FirstOrFallback(targetKinds, TargetSelection.TargetKind.Player) });
                    }
                }
            }

            if (isNewNode || repaired || node.TargetMode == TargetSelection.SelectorKind.None)
            {
                node.FillNodeKinds(ref targetKinds);
                node.FillTargetKinds(ref selectorKinds);
                if (!CollectionUtil.IsNullOrEmpty(targetKinds) && !CollectionUtil.IsNullOrEmpty(selectorKinds))
                {
                    if (!selectorKinds.Contains(node.TargetMode))
                    {
                        SetActionSelector(CollectionUtil.FirstOrFallback(selectorKinds, TargetSelection.SelectorKind.Self));
                    }

                    // With a single selector kind there is nothing to pick, so the target type
                    // list is toggled instead.
                    if (selectorKinds.Count > 1)
                    {
                        OnActionSelectorButtonClick();
                    }
                    else
                    {
                        OnTargetTypeButtonClick();
                    }
                }
            }

            // OnTargetTypeButtonClick toggles, so if the previous step already opened the target
            // type list, this call closes it again.
            if (isNewNode || repaired || node.TargetNode.TargetType2 == TargetSelection.TargetKind.None)
            {
                node.FillNodeKinds(ref targetKinds);
                if (!CollectionUtil.IsNullOrEmpty(targetKinds))
                {
                    OnTargetTypeButtonClick();
                }
            }
        }
    }

    /// <summary>
    /// Param pick callback that marks the param as chosen. It is also the step the condition
    /// setters use to apply a default param.
    /// </summary>
    public void SetTargetParam(TargetSelection.TargetKind targetKind, string customValue = null)
    {
        conditionParamChosen = true;

        if (targetKind == node.ConditionNode.TargetType2 && customValue == node.ConditionNode.CustomValue)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        node.ConditionNode.TargetType2 = targetKind;
        node.ConditionNode.CustomValue = customValue;
        node.TryRepairAction(true);
        UpdateFromNode();
    }

    /// <summary>
    /// Shows the panel again while a session is still open. Group nodes are never shown again
    /// through this path.
    /// </summary>
    public void RefreshIfOpen()
    {
        if (node.Type2 == AINode.NodeType.Group)
        {
            return;
        }

        if (isOpen)
        {
            Show();
        }
    }

    /// <summary>
    /// Stores a selector and marks it as chosen, then repairs, redraws and raises the selector
    /// tutorial event. An unchanged pick on an existing node returns before all of that.
    /// </summary>
    public void SetActionSelector(TargetSelection.SelectorKind selector)
    {
        actionSelectorChosen = true;
        if (selector == node.TargetMode)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        node.TargetMode = selector;
        node.TryRepairAction(true);
        UpdateFromNode();

        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ActionSelectorSelected);
    }

    /// <summary>
    /// Stores a target chosen elsewhere and, for an Active node with no condition picked, opens the
    /// condition list when more than one condition is available.
    /// </summary>
    public void OnActionTargetChanged(TargetSelection target)
    {
        SetTargetNode(target);

        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AutoOpenSelectors))
        {
            if (node.Type2 == AINode.NodeType.Active && !conditionChosen)
            {
                node.FillConditions(ref conditionKinds);
                if (conditionKinds.Count > 1)
                {
                    OnConditionButtonClick();
                }
            }
        }
    }

    /// <summary>
    /// Target type setter that leaves targetChosen false and repairs with ValidateAndFixNode. Its
    /// auto-open chain runs when AutoOpenSelectors is unlocked, and for BOCGNKDCDCC it goes through
    /// SetConditionAndParam and SetParamTargetType.
    /// </summary>
    public void SetFilterTargetType(TargetSelection.TargetKind targetKind, string customValue = null)
    {
        targetChosen = false;

        if (targetKind == node.TargetNode.TargetType2 && customValue == node.TargetNode.CustomValue)
        {
            if (!isNewNode)
            {
                return;
            }
        }

        node.TargetNode.TargetType2 = targetKind;
        node.TargetNode.CustomValue = customValue;
        bool repaired = node.ValidateAndFixNode(false);
        UpdateFromNode();

        TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_TargetTypeSelected);

        // This uses IsFeatureUnlocked, while the other auto-open chains test IsFeatureAvailable.
        if (TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.AutoOpenSelectors))
        {
            if (isNewNode || repaired || node.Condition2 == AINode.ConditionKind.FEJKNCKICAF)
            {
                node.FillConditions(ref conditionKinds);
                if (!CollectionUtil.IsNullOrEmpty(conditionKinds))
                {
                    if (conditionKinds.Contains(AINode.ConditionKind.NJJDANHNDGJ))
                    {
                        SetCondition(AINode.ConditionKind.NJJDANHNDGJ);
                    }
                    else if (conditionKinds.Contains(AINode.ConditionKind.BOCGNKDCDCC))
                    {
                        SetConditionAndParam(AINode.ConditionKind.BOCGNKDCDCC);
                        SetParamTargetType(TargetSelection.TargetKind.Object);
                    }
                }
            }

            if (isNewNode)
            {
                node.TargetNode.CollectAvailableFilters(ref filterKinds);
                if (!CollectionUtil.IsNullOrEmpty(filterKinds))
                {
                    OnTargetFiltersButtonClick();
                }
                else if (node.Type2 == AINode.NodeType.Finished)
                {
                    OnConditionButtonClick();
                }
            }
        }
    }

    /// <summary>
    /// Fills the favorites panel with the target kinds allowed for this node and the stored target
    /// selections. The current target is marked only for an existing node or once a target was
    /// chosen.
    /// </summary>
    private void RefreshFavoriteTargets()
    {
        node.FillNodeKinds(ref targetKinds);
        node.CollectTargetNodes(ref targetSelections, true);
        CategoryFilterPanel.Instance.ApplyCategoryFilterBatch(targetKinds, targetSelections);
        if (!isNewNode || targetChosen)
        {
            CategoryFilterPanel.Instance.ApplyFilterToRowsFromZeroDirect(node.TargetNode);
        }
    }

    /// <summary>
    /// Toggles the favorites panel through the alternate helpers and refreshes it with
    /// RefreshFavoriteTargetsAlt when it opens.
    /// </summary>
    public void OnMultiplayerMissionClick()
    {
        if (!CategoryFilterPanel.Instance.IsShown())
        {
            HideSubPanelsAlt();
            CategoryFilterPanel.Instance.Show();

            RefreshFavoriteTargetsAlt();
        }
        else
        {
            CategoryFilterPanel.Instance.Hide();
        }

        favoriteTargetsButtonAnim.SetBool("Multiplayer/Mission", CategoryFilterPanel.GetCurrentInstance().IsShown());

        TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_SelectTargetButtonClick);
    }

    /// <summary>
    /// Callback from the node type selector. It stores the type, redraws and shows the panel. For a
    /// new node it then either applies at once or opens the first step for that type.
    /// </summary>
    private void OnNodeTypeChosen(AINode.NodeType nodeType)
    {
        node.Type2 = nodeType;
        UpdateFromNode();
        Show();
        if (isNewNode)
        {
            switch (node.Type2)
            {
                // A new Group node has nothing else to edit, so it goes straight to apply.
                case AINode.NodeType.Group:
                    OnApplyButtonClick();
                    return;
            }

            if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AutoOpenSelectors))
            {
                switch (node.Type2)
                {
                    case AINode.NodeType.Paused:
                        {
                            node.FillAvailableActions(ref actionKinds);
                            // For a Paused node the action list opens only when there is more than
                            // one action to choose from. Finished nodes start at the target type
                            // list, and Ready nodes at the sub-AI picker.
                            if (actionKinds.Count > 1)
                            {
                                OnActionButtonClick();
                            }
                        }
                        break;
                    case AINode.NodeType.Finished:
                        OnTargetTypeButtonClick();
                        break;
                    case AINode.NodeType.Ready:
                        OnSubAIButtonClick();
                        break;
                }
            }
        }
    }
}
