/*
 * Panel holding one AINodeList of the stored AI behavior trees, exposed through many getters that
 * each return that same list. Each reload method saves the selected index, refills aiItems through
 * MatchResultReporter.FillSortedEntries, passes it to the list with SetItems, and reselects the
 * saved index when restoreSelection is true. The reload methods differ only in the boolean passed
 * to FillSortedEntries, the boolean passed to SetItems, and whether the reporter is reached
 * through Instance or GetInstance().
 */
using System.Collections.Generic;
using UnityEngine;

public class AIFolderListView : PanelBase
{
	[SerializeField]
	private AINodeList aiList;

	/// <summary>
	/// Buffer refilled by ref on each reload before it is passed to SetItems.
	/// </summary>
	private List<AiBehaviorTree> aiItems;

	public AINodeList GetAiListForShow()
	{
		return aiList;
	}

	public AINodeList GetAiListForHide()
	{
		return aiList;
	}

	public void RefreshAiList(bool restoreSelection = true)
	{
		// Read before SetItems replaces the items, so selection is restored by position rather
		// than by tree. If index 3 was selected and a tree is inserted above it, index 3 then
		// selects a different tree.
		int index = aiList.GetSelectedIndex();
		MatchResultReporter.Instance.FillSortedEntries(ref aiItems, true);
		((ItemCollection<AiBehaviorTree>)aiList).SetItems(aiItems, null, false);
		if (restoreSelection)
		{
			aiList.SelectIndex(index);
		}
	}

	public AINodeList GetAiListForSort()
	{
		return aiList;
	}

	public void ReloadAiListDescending(bool restoreSelection = true)
	{
		int index = aiList.GetSelectedIndex();
		// Passes false to FillSortedEntries and true to SetItems, the reverse of RefreshAiList.
		MatchResultReporter.Instance.FillSortedEntries(ref aiItems, false);
		((ItemCollection<AiBehaviorTree>)aiList).SetItems(aiItems, null, true);
		if (restoreSelection)
		{
			aiList.SelectIndex(index);
		}
	}

	public void RefreshAiListFromAlt(bool restoreSelection = true)
	{
		int index = aiList.GetSelectedIndex();
		MatchResultReporter.GetInstance().FillSortedEntries(ref aiItems, true);
		((ItemCollection<AiBehaviorTree>)aiList).SetItems(aiItems, null, false);
		if (restoreSelection)
		{
			aiList.SelectIndex(index);
		}
	}

	public AINodeList GetAiListForFilter()
	{
		return aiList;
	}

	public void SortAiListAscending(bool restoreSelection = true)
	{
		int index = aiList.GetSelectedIndex();
		MatchResultReporter.Instance.FillSortedEntries(ref aiItems, true);
		((ItemCollection<AiBehaviorTree>)aiList).SetItems(aiItems, null, true);
		if (restoreSelection)
		{
			aiList.SelectIndex(index);
		}
	}

	public AINodeList GetAiListForGroup()
	{
		return aiList;
	}

	public void ClearAiListSelection(bool restoreSelection = true)
	{
		int index = aiList.GetSelectedIndex();
		// Despite its name, this reloads and restores the selection like the other methods; it
		// differs only by passing false to both calls.
		MatchResultReporter.Instance.FillSortedEntries(ref aiItems, false);
		((ItemCollection<AiBehaviorTree>)aiList).SetItems(aiItems, null, false);
		if (restoreSelection)
		{
			aiList.SelectIndex(index);
		}
	}

	public AINodeList GetAiListForLayout()
	{
		return aiList;
	}

	public AINodeList GetAiListForScroll()
	{
		return aiList;
	}

	public void ReapplyAiListFilter(bool restoreSelection = true)
	{
		int index = aiList.GetSelectedIndex();
		// Same arguments as ReloadAiListDescending, but the reporter is reached through
		// GetInstance().
		MatchResultReporter.GetInstance().FillSortedEntries(ref aiItems, false);
		((ItemCollection<AiBehaviorTree>)aiList).SetItems(aiItems, null, true);
		if (restoreSelection)
		{
			aiList.SelectIndex(index);
		}
	}

	public AINodeList AiListView => aiList;

	public void RebuildAiListGroups(bool restoreSelection = true)
	{
		int index = aiList.GetSelectedIndex();
		MatchResultReporter.Instance.FillSortedEntries(ref aiItems, false);
		((ItemCollection<AiBehaviorTree>)aiList).SetItems(aiItems, null, true);
		if (restoreSelection)
		{
			aiList.SelectIndex(index);
		}
	}

	public AINodeList GetAiListForSelect()
	{
		return aiList;
	}

	public AINodeList GetAiListForRefresh()
	{
		return aiList;
	}

	public void ResetAiListLayout(bool restoreSelection = true)
	{
		int index = aiList.GetSelectedIndex();
		MatchResultReporter.Instance.FillSortedEntries(ref aiItems, false);
		((ItemCollection<AiBehaviorTree>)aiList).SetItems(aiItems, null, true);
		if (restoreSelection)
		{
			aiList.SelectIndex(index);
		}
	}

	public void UpdateAiListOrder(bool restoreSelection = true)
	{
		int index = aiList.GetSelectedIndex();
		MatchResultReporter.GetInstance().FillSortedEntries(ref aiItems, false);
		((ItemCollection<AiBehaviorTree>)aiList).SetItems(aiItems, null, true);
		if (restoreSelection)
		{
			aiList.SelectIndex(index);
		}
	}
}
