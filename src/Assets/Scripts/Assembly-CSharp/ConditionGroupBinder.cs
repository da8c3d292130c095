/*
 * Shows condition kinds sorted into categories. Each row is one condition group, and each row
 * holds a nested list of that group's conditions. ConditionGroupBinder asks the shared game config
 * for the groups that cover the given conditions and binds them as rows. It then fills each row's
 * nested list with the group's configured conditions that also appear in the input.
 * ConditionListHolder is the row view: every source getter returns its single nested list, and its
 * assign methods look for that list among child components if it is still unset.
 */
using static AINode;
using System.Collections.Generic;
using UnityEngine;

public class ConditionGroupBinder : CategorizedList<AINode.ConditionGroup, ConditionKind>
{
    /// <summary>
    /// Scratch list reused for every row; it is reset before each group is scanned.
    /// </summary>
    private List<ConditionKind> matchingConditions;
    /// <summary>
    /// Filled by CollectConditionGroups through ref and kept between calls, so the same list
    /// instance is refilled each refresh.
    /// </summary>
    private List<ConditionGroup> conditionGroups;

    public void RefreshSeptenaryConditions(List<ConditionKind> conditions)
    {
        SharedConfigManager.Instance.GameConfig.CollectConditionGroups(conditions, ref conditionGroups);
        base.SetItems(conditionGroups, null, true);
        // Row views are paired with groups by index, which assumes SetItems produced one view per
        // group in the same order.
        for (int index = 0; index < base.ItemViews.Count; index++)
        {
            // The as cast gives null if a row view is not a ConditionListHolder.
            var holder = base.ItemViews[index] as ConditionListHolder;
            var group = conditionGroups[index];
            var categoryConfig = SharedConfigManager.Instance.GameConfig.GetCategoryConfig(group);
            ListUtility.ResetList(ref matchingConditions, null);
            // Matches keep the config's order, not the input's. For example, config [A, B, C] with
            // input [C, A] gives [A, C]; B is skipped because the input lacks it.
            for (int i = 0; i < categoryConfig.Conditions.Length; i++)
            {
                ConditionKind condition = categoryConfig.Conditions[i];
                if (conditions.Contains(condition))
                {
                    matchingConditions.Add(condition);
                }
            }
            var conditionListView = holder.GetConditionSourceE();
            conditionListView.SetItems(matchingConditions, null, true);
        }
    }
    /// <summary>
    /// These variants add no behaviour of their own; each forwards to RefreshSeptenaryConditions.
    /// </summary>
    public void RefreshPrimaryConditions(List<ConditionKind> conditions) { RefreshSeptenaryConditions(conditions); }
    public void RefreshSecondaryConditions(List<ConditionKind> conditions) { RefreshSeptenaryConditions(conditions); }
    public void RefreshQuinaryConditions(List<ConditionKind> conditions) { RefreshSeptenaryConditions(conditions); }
    public void RefreshOctonaryConditions(List<ConditionKind> conditions) { RefreshSeptenaryConditions(conditions); }
    public void RefreshNonaryConditions(List<ConditionKind> conditions) { RefreshSeptenaryConditions(conditions); }
}

public class ConditionListHolder : CategorizedItemView<AINode.ConditionGroup, ConditionKind>
{
    [SerializeField]
    private ConditionListView conditionList;

    /// <summary>
    /// Every GetConditionSource getter returns the same serialized field, so all of them expose one
    /// list view.
    /// </summary>
    public override ListViewBase<ConditionKind> GetConditionSourceA()
    {
        return this.conditionList;
    }

    public override ListViewBase<ConditionKind> GetConditionSourceB()
    {
        return this.conditionList;
    }

    public override ListViewBase<ConditionKind> GetConditionSourceC()
    {
        return this.conditionList;
    }

    public override ListViewBase<ConditionKind> GetConditionSourceD()
    {
        return this.conditionList;
    }

    public override ListViewBase<ConditionKind> GetConditionSourceE()
    {
        return this.conditionList;
    }

    public override ListViewBase<ConditionKind> GetConditionSourceF()
    {
        return this.conditionList;
    }

    public override ListViewBase<ConditionKind> GetConditionSourceG()
    {
        return this.conditionList;
    }

    public override ListViewBase<ConditionKind> GetConditionSourceH()
    {
        return this.conditionList;
    }

    public override ListViewBase<ConditionKind> GetConditionSourceI()
    {
        return this.conditionList;
    }

    /// <summary>
    /// The base hook runs first. A child lookup happens only while the field is still null, so a
    /// reference assigned in the inspector is kept.
    /// </summary>
    public override void AssignConditionListFromChildren()
    {
        base.AssignConditionListIncludingInactiveOnAwake();
        if (this.conditionList == null)
        {
            // Without the true flag, GetComponentInChildren skips inactive children.
            this.conditionList = base.GetComponentInChildren<ConditionListView>();
        }
    }

    public override void AssignConditionListFromChildrenOnReset()
    {
        base.AssignConditionListIncludingInactiveOnAwake();
        if (this.conditionList == null)
        {
            this.conditionList = base.GetComponentInChildren<ConditionListView>();
        }
    }

    public override ListViewBase<ConditionKind> GetConditionSourceJ()
    {
        return this.conditionList;
    }

    public override ListViewBase<ConditionKind> GetConditionSourceK()
    {
        return this.conditionList;
    }

    /// <summary>
    /// Passing true also searches inactive children, so a list under a disabled object can still be
    /// found.
    /// </summary>
    public override void AssignConditionListIncludingInactive()
    {
        base.AssignConditionListIncludingInactiveOnAwake();
        if (this.conditionList == null)
        {
            this.conditionList = base.GetComponentInChildren<ConditionListView>(true);
        }
    }

    public override void AssignConditionListFromChildrenOnValidate()
    {
        base.AssignConditionListIncludingInactiveOnAwake();
        if (this.conditionList == null)
        {
            this.conditionList = base.GetComponentInChildren<ConditionListView>();
        }
    }

    /// <summary>
    /// Same pattern as the other assign methods: the base call first, then an inactive-inclusive
    /// child search only when the field is null.
    /// </summary>
    public override void AssignConditionListIncludingInactiveOnAwake()
    {
        base.AssignConditionListIncludingInactiveOnAwake();
        if (this.conditionList == null)
        {
            this.conditionList = base.GetComponentInChildren<ConditionListView>(true);
        }
    }

    public override void AssignConditionListFromChildrenOnEnable()
    {
        base.AssignConditionListIncludingInactiveOnAwake();
        if (this.conditionList == null)
        {
            this.conditionList = base.GetComponentInChildren<ConditionListView>();
        }
    }
}
