/*
 * Wraps a SelectionSyncBehaviour list of category rows and drives it in bulk. One group of methods
 * hands category kinds and targets to the list through its SetTargets, NFNEHLNMPIN, AHAPIGEPAAK or
 * NGEELMGJPAM calls. Another group walks the rows, casts each one to CategoryItemView, and calls
 * SetExpanded or SelectItem on it. Loops start at index 0 or 1, so some methods leave the first
 * row untouched. Instance points at the most recently constructed panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class CategoryFilterPanel : PanelBase
{
    [SerializeField] private SelectionSyncBehaviour targetCategoryList;

    public static CategoryFilterPanel Instance { get; private set; }

    /// <summary>
    /// Because Instance is assigned in the constructor, every new panel replaces it, and all three
    /// static getters return that same value.
    /// </summary>
    public CategoryFilterPanel()
    {
        Instance = this;
    }

    public static CategoryFilterPanel GetInstance()
    {
        return Instance;
    }

    public static CategoryFilterPanel GetCurrentInstance()
    {
        return Instance;
    }

    /// <summary>
    /// Every row must be a CategoryItemView, or the as-cast yields null and the call throws. The
    /// flag is true only when there are zero rows, and then the loop never runs, so each row
    /// receives false.
    /// </summary>
    public void ApplyEmptyFlagToAllRows()
    {
        int count = targetCategoryList.GetItemCount();
        bool flag = count == 0;
        for (int index = 0; index < count; index++)
        {
            CategoryItemView uiItem = targetCategoryList.GetItemAt(index) as CategoryItemView;
            uiItem.SetExpanded(flag);
        }
    }

    public void ForwardCategoryFilter(List<TargetSelection.TargetKind> categories, List<TargetSelection> targets)
    {
        targetCategoryList.NFNEHLNMPIN(categories, targets);
    }

    public void ApplyFilterToRowsFromZero(TargetSelection target)
    {
        // The row count is read again on every pass, and each row gets the same target with null
        // and false.
        for (int index = 0; index < targetCategoryList.GetItemCount(); index++)
        {
            CategoryItemView uiItem = targetCategoryList.GetItemAt(index) as CategoryItemView;
            uiItem.SelectItem(target, null, false);
        }
    }

    public void MarkRowsExceptFirstEmpty()
    {
        int count = targetCategoryList.GetItemCount();
        bool flag = count == 0;
        for (int index = 1; index < count; index++)
        {
            CategoryItemView uiItem = targetCategoryList.GetItemAt(index) as CategoryItemView;
            uiItem.SetExpanded(flag);
        }
    }

    public void ApplyCategoryFilter(List<TargetSelection.TargetKind> categories, List<TargetSelection> targets)
    {
        targetCategoryList.AHAPIGEPAAK(categories, targets);
    }

    /// <summary>
    /// The flag is true only for a single row: with one row, row 0 gets SetExpanded(true); with
    /// three rows, all three get false.
    /// </summary>
    public void MarkAllRowsOneFlag()
    {
        int count = targetCategoryList.GetItemCount();
        bool flag = count == 1;
        for (int index = 0; index < count; index++)
        {
            CategoryItemView uiItem = targetCategoryList.GetItemAt(index) as CategoryItemView;
            uiItem.SetExpanded(flag);
        }
    }

    /// <summary>
    /// Skips row 0; every row from index 1 gets the target with null and true.
    /// </summary>
    public void ApplyFilterToRowsFromOne(TargetSelection target)
    {
        for (int index = 1; index < targetCategoryList.GetItemCount(); index++)
        {
            CategoryItemView uiItem = targetCategoryList.GetItemAt(index) as CategoryItemView;
            uiItem.SelectItem(target, null, true);
        }
    }

    /// <summary>
    /// The loop starts at 1, and when the count is 1 it does not run, so any row it does reach gets
    /// false.
    /// </summary>
    public void MarkRowsExceptFirstOne()
    {
        int count = targetCategoryList.GetItemCount();
        bool flag = count == 1;
        for (int index = 1; index < count; index++)
        {
            CategoryItemView uiItem = targetCategoryList.GetItemAt(index) as CategoryItemView;
            uiItem.SetExpanded(flag);
        }
    }

    /// <summary>
    /// Same pass-through as ApplyCategoryFilterDirect: both call SetTargets with the arguments
    /// unchanged.
    /// </summary>
    public void ApplyCategoryFilterToList(List<TargetSelection.TargetKind> categories, List<TargetSelection> targets)
    {
        targetCategoryList.SetTargets(categories, targets);
    }

    public void ApplyFilterToRowsFromOneLoop(TargetSelection target)
    {
        for (int index = 1; index < targetCategoryList.GetItemCount(); index++)
        {
            CategoryItemView uiItem = targetCategoryList.GetItemAt(index) as CategoryItemView;
            uiItem.SelectItem(target, null, false);
        }
    }

    public void MarkAllRowsSingleLoop()
    {
        int count = targetCategoryList.GetItemCount();
        bool flag = count == 1;
        for (int index = 0; index < count; index++)
        {
            CategoryItemView uiItem = targetCategoryList.GetItemAt(index) as CategoryItemView;
            uiItem.SetExpanded(flag);
        }
    }

    public void ApplyCategoryFilterBatch(List<TargetSelection.TargetKind> categories, List<TargetSelection> targets)
    {
        targetCategoryList.NGEELMGJPAM(categories, targets);
    }

    public void ApplyCategoryFilterDirect(List<TargetSelection.TargetKind> categories, List<TargetSelection> targets)
    {
        targetCategoryList.SetTargets(categories, targets);
    }

    /// <summary>
    /// Same logic as MarkAllRowsOneFlag and MarkAllRowsSingleLoop: only a lone row is set to true.
    /// </summary>
    public void RefreshRowsSingleState()
    {
        int count = targetCategoryList.GetItemCount();
        bool flag = count == 1;
        for (int index = 0; index < count; index++)
        {
            CategoryItemView uiItem = targetCategoryList.GetItemAt(index) as CategoryItemView;
            uiItem.SetExpanded(flag);
        }
    }

    public void ApplyFilterToRowsFromOneDirect(TargetSelection target)
    {
        for (int index = 1; index < targetCategoryList.GetItemCount(); index++)
        {
            CategoryItemView uiItem = targetCategoryList.GetItemAt(index) as CategoryItemView;
            uiItem.SelectItem(target, null, true);
        }
    }

    /// <summary>
    /// Leaves row 0 as it is; the rows after it always get false, as in MarkRowsExceptFirstEmpty.
    /// </summary>
    public void MarkRowsExceptFirstEmptyAlt()
    {
        int count = targetCategoryList.GetItemCount();
        bool flag = count == 0;
        for (int index = 1; index < count; index++)
        {
            CategoryItemView uiItem = targetCategoryList.GetItemAt(index) as CategoryItemView;
            uiItem.SetExpanded(flag);
        }
    }

    /// <summary>
    /// Same as ApplyFilterToRowsFromZero: every row, starting at 0, gets the target with null and
    /// false.
    /// </summary>
    public void ApplyFilterToRowsFromZeroDirect(TargetSelection target)
    {
        for (int index = 0; index < targetCategoryList.GetItemCount(); index++)
        {
            CategoryItemView uiItem = targetCategoryList.GetItemAt(index) as CategoryItemView;
            uiItem.SelectItem(target, null, false);
        }
    }
}
