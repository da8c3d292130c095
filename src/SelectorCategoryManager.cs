/*
 * Drives the CategorySelectorPanel items held by one SelectorTargetPanel. It passes lists of
 * SelectorKind into that panel, selects a given kind in every category panel, and sets each
 * panel's collapsed state. Methods whose names say FromSecond or AfterFirst start at index 1 and
 * leave the first item untouched. The constructor publishes the instance through a static
 * property, and three static getters return it.
 */
using UnityEngine;
using System.Collections.Generic;
using JetBrains.Annotations;

/// <summary>
/// Manages the selector category lists.
/// </summary>
public class SelectorCategoryManager : PanelBase {
    /// <summary>
    /// Each item at an index in this list is cast with as to CategorySelectorPanel, so every item
    /// must be one; a null result would fail on the next member call.
    /// </summary>
    [SerializeField] private SelectorTargetPanel targetSelectorCategoryList;
    
    /// <summary>
    /// Written only in the constructor, so it refers to the most recently constructed manager.
    /// </summary>
    public static SelectorCategoryManager Instance { get; private set; }
    public SelectorCategoryManager()
    {
        Instance = this;
    }
    public static SelectorCategoryManager GetSharedInstance() {
        return Instance;
    }
    public static SelectorCategoryManager ReadSharedInstance() {
        return Instance;
    }
    public static SelectorCategoryManager FetchSharedInstance() {
        return Instance;
    }
    public void ApplyCollapseToItems() {
        int selectorCount = targetSelectorCategoryList.GetItemCount();
        // The flag is true only when the count is 0, and then the loop runs zero times, so every
        // panel the loop reaches gets SetCollapsed(false).
        var selectionVisible = selectorCount == 0;
        
        for (int i = 0; i < selectorCount; i++) {
            var userFilterSelector = targetSelectorCategoryList.GetItemAt(i) as CategorySelectorPanel;
            userFilterSelector.SetCollapsed(selectionVisible);
        }
    }

    public void SelectCategoryItemFromSecond(TargetSelection.SelectorKind filter) {
        // Starting at 1 skips the first item; with one item or none, nothing is selected.
        for (int i = 1; i < targetSelectorCategoryList.GetItemCount(); i++) {
            var userFilterSelector = targetSelectorCategoryList.GetItemAt(i) as CategorySelectorPanel;
            // Passes null and true as the remaining arguments, as every selection loop in this
            // class does.
            userFilterSelector.SelectItem(filter, null, true);
        }
    }

    public void SetCategoryItems(List<TargetSelection.SelectorKind> filters) {
        // Each of the three list-setting methods hands the whole list to a different refresh
        // method on the target panel.
        targetSelectorCategoryList.RefreshRootPrimaryFromZero(filters);
    }
    public void ApplyCollapseToItemsFromSecond() {
        int selectorCount = targetSelectorCategoryList.GetItemCount();
        var selectionVisible = selectorCount == 0;
        for (int i = 1; i < selectorCount; i++) {
            var userFilterSelector = targetSelectorCategoryList.GetItemAt(i) as CategorySelectorPanel;
            userFilterSelector.SetCollapsed(selectionVisible);
        }
    }

    public void AddCategoryItems(List<TargetSelection.SelectorKind> filters) {
        targetSelectorCategoryList.RefreshAltFromZeroTrue(filters);
    }
    public void ApplyExpandToItems() {
        int selectorCount = targetSelectorCategoryList.GetItemCount();
        // Here the flag is true only for exactly one item: with 1 item, that item gets
        // SetCollapsed(true), and with 2 or more, every item gets false.
        var selectionVisible = selectorCount == 1;
        for (int i = 0; i < selectorCount; i++) {
            var userFilterSelector = targetSelectorCategoryList.GetItemAt(i) as CategorySelectorPanel;
            userFilterSelector.SetCollapsed(selectionVisible);
        }
    }
    public void ApplyExpandToItemsFromSecond() {
        int selectorCount = targetSelectorCategoryList.GetItemCount();
        // With a count of 1, a loop starting at 1 never runs, so the true flag is never applied;
        // with a count of 3, items 1 and 2 get false.
        var selectionVisible = selectorCount == 1;
        for (int i = 1; i < selectorCount; i++) {
            var userFilterSelector = targetSelectorCategoryList.GetItemAt(i) as CategorySelectorPanel;
            userFilterSelector.SetCollapsed(selectionVisible);
        }
    }
    public void ApplyCollapseToAllItems() {
        int selectorCount = targetSelectorCategoryList.GetItemCount();
        // Has the same body as ApplyCollapseToItems.
        var selectionVisible = selectorCount == 0;
        for (int i = 0; i < selectorCount; i++) {
            var userFilterSelector = targetSelectorCategoryList.GetItemAt(i) as CategorySelectorPanel;
            userFilterSelector.SetCollapsed(selectionVisible);
        }
    }
    public void ApplyExpandToItemsAfterFirst() {
        int selectorCount = targetSelectorCategoryList.GetItemCount();
        var selectionVisible = selectorCount == 1;
        for (int i = 1; i < selectorCount; i++) {
            var userFilterSelector = targetSelectorCategoryList.GetItemAt(i) as CategorySelectorPanel;
            userFilterSelector.SetCollapsed(selectionVisible);
        }
    }
    public void ApplyExpandToAllItems() {
        int selectorCount = targetSelectorCategoryList.GetItemCount();
        var selectionVisible = selectorCount == 1;
        for (int i = 0; i < selectorCount; i++) {
            var userFilterSelector = targetSelectorCategoryList.GetItemAt(i) as CategorySelectorPanel;
            userFilterSelector.SetCollapsed(selectionVisible);
        }
    }
    public void SelectCategoryItem(TargetSelection.SelectorKind filter) {
        for (int i = 0; i < targetSelectorCategoryList.GetItemCount(); i++) {
            var userFilterSelector = targetSelectorCategoryList.GetItemAt(i) as CategorySelectorPanel;
            userFilterSelector.SelectItem(filter, null, true);
        }
    }

    /// <summary>
    /// Has the same loop and arguments as SelectCategoryItem.
    /// </summary>
    public void ToggleCategoryItem(TargetSelection.SelectorKind filter) {
        for (int i = 0; i < targetSelectorCategoryList.GetItemCount(); i++) {
            var userFilterSelector = targetSelectorCategoryList.GetItemAt(i) as CategorySelectorPanel;
            userFilterSelector.SelectItem(filter, null, true);
        }
    }
    public void ReplaceCategoryItems(List<TargetSelection.SelectorKind> filters) {
        targetSelectorCategoryList.RefreshRootFromZeroTrue(filters);
    }
} // EOC
