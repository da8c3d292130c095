/*
 * Edits the target filters of an AI node on a working copy held in editedNode. Open or
 * ShowFiltered copies the given node in, stores the apply and cancel callbacks, shows the panel
 * and rebuilds the category panels from the filter kinds the node offers. UpdateFilterView then
 * shows only the categories that belong to activeSection. ApplyFilterChanges reads the toggles and
 * selected filters back from the category panels, drops kinds that are no longer available and
 * hands editedNode.TargetNode to onApply. The close methods call onApply or onCancel, clear the
 * open flag and hide the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

/// <summary>
/// Instance is set in the constructor, so it points at the panel built most recently.
/// </summary>
public class FilterPanel : PanelBase
{
    [Header("Filters")]
    [SerializeField]
    private FilterSelectionGroup filterCategoryList;

    [SerializeField]
    private RectTransform filterSectionsRT;

    [SerializeField]
    private ModeToggle[] filterSectionToggles;

    [SerializeField]
    private RectTransform noFilterMessage;

    private bool isOpen;
    /// <summary>
    /// Set while a refresh pushes node state into the category panels; ApplyFilterChanges returns
    /// early during that time, so a call arriving mid-push writes nothing back to the node.
    /// </summary>
    private bool isRefreshing;
    /// <summary>
    /// The lists in fields 34 to 38 are reusable buffers: callees get them by ref and reset and
    /// refill them on each call.
    /// </summary>
    private List<TargetSelection.FilterKind> availableKinds;
    private List<CategoryToggle> categoryToggles;
    private List<TargetFilter> selectedFilters;
    private List<TargetFilter> categoryFilters;
    private List<TargetSelection.FilterCategory> availableCategories;
    /// <summary>
    /// Starts at the enum's default value. The section setters compare against it first, so picking
    /// the current section again does nothing, including firing no tutorial event.
    /// </summary>
    private TargetSelection.FilterSection activeSection;
    private Action<TargetSelection> onApply;
    private Action onCancel;
    /// <summary>
    /// It is editedNode.TargetNode, not the caller's node, that the callbacks receive.
    /// </summary>
    private AINode editedNode = new AINode();

    public void RefreshFilters()
    {
        isRefreshing = true;
        FilterQueryReset.Reset();
        editedNode.TargetNode.CollectAvailableFilters(ref availableKinds);
        // The panels are rebuilt only when the node offers at least one kind and TargetFilters is
        // unlocked; otherwise every visibility is left as it was.
        if ((!CollectionUtil.IsNullOrEmpty(availableKinds)) && TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.TargetFilters))
        {
            SharedConfigManager.Instance.GameConfig.GetCategoriesForKinds(availableKinds, ref availableCategories);
            bool recognisedRoles = !CollectionUtil.IsNullOrEmpty(availableCategories);
            // With no matching categories, the message is shown and the list is hidden; the
            // section tabs also need the FilterSections feature.
            UiVisibility.SetVisible(noFilterMessage, !recognisedRoles, false, VisibilityMode.ActiveState);
            filterCategoryList.SetVisible(recognisedRoles);
            UiVisibility.SetVisible(filterSectionsRT, recognisedRoles && TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.FilterSections), false, VisibilityMode.ActiveState);

            if (recognisedRoles)
            {
                filterCategoryList.ApplyGlobalCategoryFilters(availableCategories, availableKinds);
                for (int i = 0; i < filterCategoryList.GetCount(); i++)
                {
                    CategoryFilterPanel2 category = filterCategoryList.GetItem(i) as CategoryFilterPanel2;
                    // Each item is expected to be a CategoryFilterPanel2 and receives the node's
                    // current filters and its enabled flag for that category.
                    category.ApplySelectedFilters(editedNode.TargetNode.Filters2, editedNode.TargetNode.IsCategoryEnabled(category.GetValue()));
                }
                // Runs after the panels are filled so that visibility follows activeSection.
                UpdateFilterView();
            }
        }
        isRefreshing = false;
    }

    private void NotifyApplied()
    {
        if (onApply != null)
        {
            onApply(editedNode.TargetNode);
        }
    }

    /// <summary>
    /// Drops only onApply; onCancel stays set.
    /// </summary>
    protected override void ClearCallbacks()
    {
        base.DisposeCallbacks();
        if (onApply != null)
        {
            onApply = null;
        }
    }

    public void ResetSection()
    {
        SelectSection(TargetSelection.FilterSection.Basic);
    }

    /// <summary>
    /// Clears filters, then appends each category's selection in list order. categoryFilters is
    /// refilled for every category, so AddRange copies its contents before the next category
    /// overwrites them.
    /// </summary>
    private void CollectSelectedFilters(ref List<TargetFilter> filters)
    {
        ListUtility.Reset(ref filters, null);
        for (int i = 0; i < filterCategoryList.GetCount(); i++)
        {
            CategoryFilterPanel2 filterCateogry = filterCategoryList.GetItem(i) as CategoryFilterPanel2;
            filterCateogry.CollectSelectedFilters(ref categoryFilters);
            filters.AddRange(categoryFilters);
        }
    }

    /// <summary>
    /// Callbacks from an earlier open are replaced without being invoked.
    /// </summary>
    public void Open(AINode node, Action<TargetSelection> onApply = null, Action onCancel = null)
    {
        Hide();
        editedNode.CopyFrom(node, true);
        isOpen = true;
        this.onApply = onApply;
        this.onCancel = onCancel;
        SelectorCategoryManager.Instance.Hide();
        Show();
        // Runs after Show, once the callbacks are in place.
        RefreshFilters();
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_TargetEditorShow, true);
    }

    public static FilterPanel Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Re-shows the panel only while it is open. RefreshIfVisible and RefreshIfShown do the same.
    /// </summary>
    public void RefreshIfOpen()
    {
        if (isOpen)
            Show();
    }

    /// <summary>
    /// onCancel fires at most once per open and is then cleared; onApply is kept.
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
    /// Re-collects the available kinds, then removes from Filters2 any filter whose kind is not
    /// among them.
    /// </summary>
    private void RemoveUnavailableFilters()
    {
        editedNode.TargetNode.CollectAvailableFilters(ref availableKinds);
        for (int i = 0; i < editedNode.TargetNode.CountFilters(); i++)
        {
            TargetFilter filter = editedNode.TargetNode.Filters2[i];
            if (!availableKinds.Contains(filter.FilterKind))
            {
                // Decrementing i rechecks the element that shifted into this slot. Example: for
                // [A,B,C] with B unavailable, at i=1 B is removed, i becomes 0, then the loop
                // checks index 1, which now holds C.
                editedNode.TargetNode.Filters2.RemoveAt(i--);
            }
        }
    }

    public FilterPanel()
    {
        Instance = this;
    }

    /// <summary>
    /// Fires FilterSectionTabClick with false. SelectFilterTab fires the same event with true.
    /// </summary>
    public void SetActiveSection(TargetSelection.FilterSection section)
    {
        if (activeSection == section)
            return;
        activeSection = section;
        UpdateFilterView();
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_FilterSectionTabClick, false);
    }

    /// <summary>
    /// Builds one entry per category panel, in list order, from the category value and the state of
    /// its combination toggle.
    /// </summary>
    private void CollectCategoryToggles(ref List<CategoryToggle> toggles)
    {
        ListUtility.Reset(ref toggles, null);
        for (int i = 0; i < filterCategoryList.GetCount(); i++)
        {
            CategoryFilterPanel2 filterCategory = filterCategoryList.GetItem(i) as CategoryFilterPanel2;
            toggles.Add(new CategoryToggle()
            {
                Category = filterCategory.GetValue(),
                Enabled = filterCategory.IsCombinationToggleChecked()
            });
        }
    }

    /// <summary>
    /// Goes through SelectSectionAndNotify, which fires TriggerStartEvent rather than TriggerEvent.
    /// </summary>
    public void ResetSectionSilently()
    {
        SelectSectionAndNotify(TargetSelection.FilterSection.Basic);
    }

    /// <summary>
    /// onApply is not cleared, so later commits invoke it again.
    /// </summary>
    public void CommitAndClose()
    {
        InvokeApplyCallback();
        isOpen = false;
        Hide();
    }

    /// <summary>
    /// Same as SetActiveSection, but fires ActionNodeSelected.
    /// </summary>
    public void SelectSection(TargetSelection.FilterSection section)
    {
        if (activeSection == section)
            return;
        activeSection = section;
        UpdateFilterView();
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_ActionNodeSelected, false);
    }

    protected override void ReleaseCallbacks()
    {
        base.DisposeCallbacks();
        if (onApply != null)
        {
            onApply = null;
        }
    }

    public void OnActionsFilterSectionToggleClick()
    {
        SelectFilterTab(TargetSelection.FilterSection.Expert);
    }

    public void ApplyFilterChanges()
    {
        if (isRefreshing)
            return;

        // Toggles and filters are written into the node first, because RemoveUnavailableFilters
        // prunes the Filters2 list that has just been reset from selectedFilters.
        CollectCategoryToggles(ref categoryToggles);
        ListUtility.Reset(ref editedNode.TargetNode.CategoryToggles, categoryToggles);

        CollectSelectedFilters(ref selectedFilters);
        ListUtility.Reset(ref editedNode.TargetNode.Filters2, selectedFilters);

        RemoveUnavailableFilters();

        // The tutorial event fires before onApply receives the pruned target.
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_TargetFiltersChanged, false);
        InvokeApplyCallback();
    }

    public void OnApplyButtonClick()
    {
        InvokeApplyCallback();
        isOpen = false;
        Hide();
    }

    public void SelectFilterTab(TargetSelection.FilterSection section)
    {
        if (activeSection == section)
            return;
        activeSection = section;
        UpdateFilterView();
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_FilterSectionTabClick, true);
    }

    /// <summary>
    /// Follows the same path as RefreshFilters but uses IsFeatureUnlocked, GetGameConfigAlt,
    /// ApplyCategoryFiltersUnsynced, ApplyFiltersWithToggle and IsCategoryEnabledAlt.
    /// </summary>
    public void ReloadFilterState()
    {
        var refreshDone = true;
        isRefreshing = true;
        FilterQueryReset.Reset();
        editedNode.TargetNode.CollectAvailableFilters(ref availableKinds);
        var hasKinds = !CollectionUtil.IsNullOrEmpty(availableKinds);
        var featureUnlocked = hasKinds && TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.TargetFilters);
        if (featureUnlocked)
        {
            SharedConfigManager.Instance.GetGameConfigAlt().GetCategoriesForKinds(availableKinds, ref availableCategories);
            // refreshDone is true, so noCategories is simply whether availableCategories is null
            // or empty.
            var noCategories = CollectionUtil.IsNullOrEmpty(availableCategories) == refreshDone;
            UiVisibility.SetVisible(noFilterMessage, noCategories, true, VisibilityMode.None);
            filterCategoryList.SetVisible(!noCategories);
            // Unlike RefreshFilters, the section tabs are shown if categories exist or if
            // FilterSections is available.
            UiVisibility.SetVisible(filterSectionsRT, !noCategories || TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.FilterSections), true, VisibilityMode.ActiveState);
            if (!noCategories)
            {
                filterCategoryList.ApplyCategoryFiltersUnsynced(availableCategories, availableKinds);
                var i = 0;
                while (i < filterCategoryList.GetCount())
                {
                    var category = filterCategoryList.GetItem(i) as CategoryFilterPanel2;
                    category.ApplyFiltersWithToggle(editedNode.TargetNode.Filters2, editedNode.TargetNode.IsCategoryEnabledAlt(category.GetValue()));
                    i++;
                }
                UpdateFilterView();
            }
        }
        isRefreshing = false;
    }

    public void OnStatusFilterSectionToggleClick()
    {
        SelectFilterTab(TargetSelection.FilterSection.Basic);
    }

    public void RefreshIfVisible()
    {
        if (isOpen)
            Show();
    }

    /// <summary>
    /// Sets which section toggle is on and which category panels show, then expands the only
    /// visible category if there is exactly one.
    /// </summary>
    public void UpdateFilterView()
    {
        bool sectionsAvailable = TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.FilterSections);
        if (sectionsAvailable)
        {
            for (int i = 0; i < filterSectionToggles.Length; i++)
            {
                var toggle = filterSectionToggles[i];
                // Toggles are matched to sections by the enum's integer value: if activeSection
                // converts to 1, only filterSectionToggles[1] is on.
                toggle.SetOn(EnumConverter.ToInt<TargetSelection.FilterSection>(activeSection) == i);
            }
        }

        var visibleCount = 0;
        for (int i = 0; i < filterCategoryList.GetCount(); i++)
        {
            CategoryFilterPanel2 category = filterCategoryList.GetItem(i) as CategoryFilterPanel2;

            // When FilterSections is locked, the toggles are left alone and every category is
            // shown.
            bool active = true;
            if (sectionsAvailable)
            {
                TargetSelection.FilterCategory filterCategory = category.GetValue();
                // A category shows only if the game config places it in activeSection.
                active = SharedConfigManager.Instance.GameConfig.GetCategoryInfo(filterCategory).Section == activeSection;
            }
            category.SetVisible(active);

            if (active)
                visibleCount++;
        }

        // Zero visible categories, or two or more, leave expansion unchanged; with exactly one,
        // the loop below finds it and expands it.
        if (visibleCount == 1)
        {
            for (int i = 0; i < filterCategoryList.GetCount(); i++)
            {
                CategoryFilterPanel2 category = filterCategoryList.GetItem(i) as CategoryFilterPanel2;
                if (category.IsVisible())
                {
                    category.Expand();
                    break;
                }
            }
        }
    }

    public void CancelAndClose()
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
    /// Despite the name, this calls onApply through NotifyApplied before hiding.
    /// </summary>
    public void CloseWithoutApply()
    {
        NotifyApplied();
        isOpen = false;
        Hide();
    }

    public void ApplyAndClose()
    {
        InvokeApplyCallback();
        isOpen = false;
        Hide();
    }

    /// <summary>
    /// Clears onApply after the base cleanup; ClearCallbacks and ReleaseCallbacks do the same.
    /// </summary>
    protected override void DisposeCallbacks()
    {
        base.DisposeCallbacks();
        if (onApply != null)
        {
            onApply = null;
        }
    }

    public void SelectSectionAndNotify(TargetSelection.FilterSection section)
    {
        if (activeSection == section)
            return;
        activeSection = section;
        UpdateFilterView();
        TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.AIEditorScreen_FilterSectionTabClick, true);
    }

    public void OnPositionFilterSectionToggleClick()
    {
        SelectFilterTab(TargetSelection.FilterSection.Advanced);
    }

    private void InvokeApplyCallback()
    {
        if (onApply != null)
        {
            onApply(editedNode.TargetNode);
        }
    }

    /// <summary>
    /// Same sequence as Open, but copies with CopyFromNode, reaches the selector through
    /// ReadSharedInstance and rebuilds with ReloadFilterState.
    /// </summary>
    public void ShowFiltered(AINode node, Action<TargetSelection> onApply = null, Action onCancel = null)
    {
        Hide();
        editedNode.CopyFromNode(node, true);
        isOpen = true;
        this.onApply = onApply;
        this.onCancel = onCancel;
        SelectorCategoryManager.ReadSharedInstance().Hide();
        Show();
        ReloadFilterState();
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.AIEditorScreen_TargetEditorShow, true);
    }

    public void RefreshIfShown()
    {
        if (isOpen)
            Show();
    }
}
