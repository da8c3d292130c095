/*
 * Drives a panel's condition category lists and exposes the last constructed instance through a
 * static field. Every operation goes through the serialized conditionCategoryList binder.
 * List-taking methods hand the whole list to one of the binder's Refresh calls. Selection methods
 * pass a condition with true or false to each holder's SelectItem. Expansion methods derive one
 * flag from the item count and apply it with SetExpanded. Each item is cast to
 * ConditionListHolder, so an item of another type yields null and the next call on it throws.
 */
using static AINode;
using System.Collections.Generic;
using UnityEngine;

public class ConditionManager : PanelBase
{
	[SerializeField]
	private ConditionGroupBinder conditionCategoryList;

	/// <summary>
	/// Written only by the constructor. It stays null until an instance is constructed, and a later
	/// construction replaces it.
	/// </summary>
	private static ConditionManager instance; public static ConditionManager Instance { get { return instance; } private set { instance = value; } }

	public ConditionManager()
	{
		ConditionManager.Instance = this;
	}

	/// <summary>
	/// GetInstance, GetSharedInstance and GetDefaultInstance all return the same field as Instance.
	/// </summary>
	public static ConditionManager GetInstance()
	{
		return instance;
	}

	public static ConditionManager GetSharedInstance()
	{
		return instance;
	}

	public static ConditionManager GetDefaultInstance()
	{
		return instance;
	}

	/// <summary>
	/// The loop starts at 1, so holder 0 is left alone. With a count of 1 the loop runs zero times,
	/// so the true flag never reaches a holder. For example, a count of 3 gives false, which is
	/// applied to holders 1 and 2.
	/// </summary>
	public void SyncSingleItemToggles()
	{
		int num = this.conditionCategoryList.GetItemCount();
		bool isVisible = num == 1;
		for (int i = 1; i < num; i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SetExpanded(isVisible);
		}
	}

	public void AddConditions(List<ConditionKind> conditions)
	{
		this.conditionCategoryList.RefreshSecondaryConditions(conditions);
	}

	/// <summary>
	/// Passes the condition with true to every holder. GetItemCount is re-read on each pass.
	/// </summary>
	public void SetConditionEnabled(ConditionKind condition)
	{
		for (int i = 0; i < this.conditionCategoryList.GetItemCount(); i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SelectItem(condition, null, true);
		}
	}

	/// <summary>
	/// Uses the same binder call as DeleteConditions.
	/// </summary>
	public void RemoveConditions(List<ConditionKind> conditions)
	{
		this.conditionCategoryList.RefreshQuinaryConditions(conditions);
	}

	/// <summary>
	/// The false counterpart of SetConditionEnabled, applied to every holder including index 0.
	/// </summary>
	public void ClearConditionSelection(ConditionKind condition)
	{
		for (int i = 0; i < this.conditionCategoryList.GetItemCount(); i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SelectItem(condition, null, false);
		}
	}

	public void ReplaceConditions(List<ConditionKind> conditions)
	{
		this.conditionCategoryList.RefreshPrimaryConditions(conditions);
	}

	public void ToggleSingleItemVisibility()
	{
		int num = this.conditionCategoryList.GetItemCount();
		bool isVisible = num == 1;
		for (int i = 1; i < num; i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SetExpanded(isVisible);
		}
	}

	public void ExcludeConditions(List<ConditionKind> conditions)
	{
		this.conditionCategoryList.RefreshOctonaryConditions(conditions);
	}

	public void ApplyConditionChanges(List<ConditionKind> conditions)
	{
		this.conditionCategoryList.RefreshSeptenaryConditions(conditions);
	}

	/// <summary>
	/// Starting at 0, a lone item gets SetExpanded(true). With 2 or more items every holder gets
	/// false, and with none nothing runs.
	/// </summary>
	public void ShowAllItems()
	{
		int num = this.conditionCategoryList.GetItemCount();
		bool isVisible = num == 1;
		for (int i = 0; i < num; i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SetExpanded(isVisible);
		}
	}

	public void RefreshItemVisibility()
	{
		int num = this.conditionCategoryList.GetItemCount();
		bool isVisible = num == 1;
		for (int i = 0; i < num; i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SetExpanded(isVisible);
		}
	}

	/// <summary>
	/// The flag is true only for a count of 0, but then the loop does not run, so every holder from
	/// index 1 receives false.
	/// </summary>
	public void ShowItemsExceptFirst()
	{
		int num = this.conditionCategoryList.GetItemCount();
		bool isVisible = num == 0;
		for (int i = 1; i < num; i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SetExpanded(isVisible);
		}
	}

	public void ApplySingleItemToggle()
	{
		int num = this.conditionCategoryList.GetItemCount();
		bool isVisible = num == 1;
		for (int i = 1; i < num; i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SetExpanded(isVisible);
		}
	}

	public void SelectCondition(ConditionKind condition)
	{
		for (int i = 0; i < this.conditionCategoryList.GetItemCount(); i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SelectItem(condition, null, true);
		}
	}

	public void MarkConditionSelected(ConditionKind condition)
	{
		for (int i = 0; i < this.conditionCategoryList.GetItemCount(); i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SelectItem(condition, null, true);
		}
	}

	public void AppendConditions(List<ConditionKind> conditions)
	{
		this.conditionCategoryList.RefreshNonaryConditions(conditions);
	}

	public void DeleteConditions(List<ConditionKind> conditions)
	{
		this.conditionCategoryList.RefreshQuinaryConditions(conditions);
	}

	/// <summary>
	/// Like SelectCondition, this always passes true and does not read any holder's current state.
	/// </summary>
	public void ToggleConditionSelected(ConditionKind condition)
	{
		for (int i = 0; i < this.conditionCategoryList.GetItemCount(); i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SelectItem(condition, null, true);
		}
	}

	/// <summary>
	/// Skips holder 0 and passes false to the rest.
	/// </summary>
	public void ClearConditionsExceptFirst(ConditionKind condition)
	{
		for (int i = 1; i < this.conditionCategoryList.GetItemCount(); i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SelectItem(condition, null, false);
		}
	}

	/// <summary>
	/// Same count rule as ShowAllItems: true only when there is a single item.
	/// </summary>
	public void RefreshAllItemToggles()
	{
		int num = this.conditionCategoryList.GetItemCount();
		bool isVisible = num == 1;
		for (int i = 0; i < num; i++)
		{
			ConditionListHolder conditionListHolder = this.conditionCategoryList.GetItemAt(i) as ConditionListHolder;
			conditionListHolder.SetExpanded(isVisible);
		}
	}
}
