/*
 * Presents AI behavior trees grouped into folders and keeps one tree selected across reloads. Each
 * reload method has MatchResultReporter fill the shared groupedItems dictionary by reference,
 * hands that dictionary to the FolderNodeList to rebuild its folder entries, and then replays the
 * remembered selection. Each select method forwards a tree to one of the node list's
 * folder-matching methods and then records it in selectedItem. A reload before any selection, or
 * with reselect false, rebuilds the folders without reselecting anything, though selectedItem is
 * kept.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FolderBrowser : PanelBase
{
	/// <summary>
	/// The list is updated before selectedItem is written, so if the forwarding call throws (a null
	/// item fails at GetFolderName inside the list), the previous selection stays recorded.
	/// </summary>
	public void SelectItem(AiBehaviorTree item)
	{
		this.aiFolderList.SetNodeItemLoose(item);
		this.selectedItem = item;
	}

	public void SelectItemFromList(AiBehaviorTree item)
	{
		this.aiFolderList.SetNodeItemLoose(item);
		this.selectedItem = item;
	}

	/// <summary>
	/// Unlike SelectItem, this goes through SetItemOnNodes, which matches folders using
	/// GetFolderName(true) rather than GetFolderName(false).
	/// </summary>
	public void SelectItemAndSync(AiBehaviorTree item)
	{
		this.aiFolderList.SetItemOnNodes(item);
		this.selectedItem = item;
	}

	/// <summary>
	/// The dictionary is regrouped before the list is repopulated, so the list never receives a
	/// stale or null groupedItems from this path; the reselect default of true makes a plain call
	/// restore the selection.
	/// </summary>
	public void ReloadItems(bool reselect = true)
	{
		MatchResultReporter.Instance.GroupEntriesByKeySorted(ref this.groupedItems, false, null);
		this.aiFolderList.PopulateNodesSorted(this.groupedItems);
		// Casting to object forces a plain reference null check that skips any == operator
		// AiBehaviorTree might define, so only a truly null reference skips the reselect.
		if (reselect && (object)this.selectedItem != null)
		{
			// Reselecting also writes the same tree back into selectedItem, which leaves the field
			// unchanged.
			this.ShowItem(this.selectedItem);
		}
	}

	public void ShowItem(AiBehaviorTree item)
	{
		this.aiFolderList.ShowNodeItem(item);
		this.selectedItem = item;
	}

	/// <summary>
	/// Same steps as ReloadItems, except the reporter is reached through GetInstance, is passed
	/// true, and the selection is replayed through ApplyItemToChildren.
	/// </summary>
	public void ReloadItemsFromStore(bool reselect = true)
	{
		MatchResultReporter.GetInstance().GroupEntriesByKeySorted(ref this.groupedItems, true, null);
		this.aiFolderList.PopulateNodesSorted(this.groupedItems);
		if (reselect && (object)this.selectedItem != null)
		{
			this.ApplyItemToChildren(this.selectedItem);
		}
	}

	public void SetSelectedItem(AiBehaviorTree item)
	{
		this.aiFolderList.SetNodeItemLoose(item);
		this.selectedItem = item;
	}

	/// <summary>
	/// Repopulates with PopulateNodesPruned rather than PopulateNodesSorted, and reselects through
	/// SetSelectedItem, which matches folders with GetFolderName(false).
	/// </summary>
	public void ReloadItemsWithSelection(bool reselect = true)
	{
		MatchResultReporter.Instance.GroupEntriesByKeySorted(ref this.groupedItems, false, null);
		this.aiFolderList.PopulateNodesPruned(this.groupedItems);
		if (reselect && (object)this.selectedItem != null)
		{
			this.SetSelectedItem(this.selectedItem);
		}
	}

	/// <summary>
	/// Uses the unsorted GroupEntriesByKey and LoadNodesDeep; the selection is replayed through
	/// SyncItemDown, which reaches ShowNodeItemUp.
	/// </summary>
	public void ReloadItemsDeep(bool reselect = true)
	{
		MatchResultReporter.Instance.GroupEntriesByKey(ref this.groupedItems, false, null);
		this.aiFolderList.LoadNodesDeep(this.groupedItems);
		if (reselect && (object)this.selectedItem != null)
		{
			this.SyncItemDown(this.selectedItem);
		}
	}

	public void ApplyItemFilter(AiBehaviorTree item)
	{
		this.aiFolderList.SetNodeItemExact(item);
		this.selectedItem = item;
	}

	public void SetItemAndRefresh(AiBehaviorTree item)
	{
		this.aiFolderList.ShowNodeItemUp(item);
		this.selectedItem = item;
	}

	/// <summary>
	/// Pairs GroupEntriesByKey with LoadNodesOrdered and replays the selection through
	/// ApplyItemFilter, which uses SetNodeItemExact.
	/// </summary>
	public void ReloadItemsCascade(bool reselect = true)
	{
		MatchResultReporter.GetInstance().GroupEntriesByKey(ref this.groupedItems, false, null);
		this.aiFolderList.LoadNodesOrdered(this.groupedItems);
		if (reselect && (object)this.selectedItem != null)
		{
			this.ApplyItemFilter(this.selectedItem);
		}
	}

	/// <summary>
	/// The selection is replayed through SetItemInList, which uses GetFolderName(false) by way of
	/// SetNodeItemFiltered.
	/// </summary>
	public void ReloadItemsCascadeDown(bool reselect = true)
	{
		MatchResultReporter.GetInstance().GroupEntriesByKey(ref this.groupedItems, true, null);
		this.aiFolderList.PopulateNodesCascade(this.groupedItems);
		if (reselect && (object)this.selectedItem != null)
		{
			this.SetItemInList(this.selectedItem);
		}
	}

	public void ReloadItemsAndShow(bool reselect = true)
	{
		MatchResultReporter.GetInstance().GroupEntriesByKeySorted(ref this.groupedItems, true, null);
		this.aiFolderList.PopulateNodesSorted(this.groupedItems);
		if (reselect && (object)this.selectedItem != null)
		{
			this.ShowItem(this.selectedItem);
		}
	}

	public FolderBrowser()
	{
	}

	public void ApplyItemToChildren(AiBehaviorTree item)
	{
		this.aiFolderList.SetNodeItemFiltered(item);
		this.selectedItem = item;
	}

	/// <summary>
	/// Shares its reselect path with ReloadItemsCascade but groups with the sorted call and passes
	/// true.
	/// </summary>
	public void ReloadItemsShallow(bool reselect = true)
	{
		MatchResultReporter.Instance.GroupEntriesByKeySorted(ref this.groupedItems, true, null);
		this.aiFolderList.LoadNodesOrdered(this.groupedItems);
		if (reselect && (object)this.selectedItem != null)
		{
			this.ApplyItemFilter(this.selectedItem);
		}
	}

	public void ReloadItemsOrdered(bool reselect = true)
	{
		MatchResultReporter.GetInstance().GroupEntriesByKey(ref this.groupedItems, true, null);
		this.aiFolderList.PopulateNodesFlat(this.groupedItems);
		if (reselect && (object)this.selectedItem != null)
		{
			this.SetSelectedItem(this.selectedItem);
		}
	}

	public void SetItemInList(AiBehaviorTree item)
	{
		this.aiFolderList.SetNodeItemFiltered(item);
		this.selectedItem = item;
	}

	public void SyncItemDown(AiBehaviorTree item)
	{
		this.aiFolderList.ShowNodeItemUp(item);
		this.selectedItem = item;
	}

	public void SyncItemUp(AiBehaviorTree item)
	{
		this.aiFolderList.SetNodeItemFiltered(item);
		this.selectedItem = item;
	}

	public void ReloadItemsPruned(bool reselect = true)
	{
		MatchResultReporter.Instance.GroupEntriesByKeySorted(ref this.groupedItems, true, null);
		this.aiFolderList.LoadNodesShallow(this.groupedItems);
		if (reselect && (object)this.selectedItem != null)
		{
			this.ShowItem(this.selectedItem);
		}
	}

	/// <summary>
	/// The only reload that replays the selection through SelectItemAndSync and so through
	/// SetItemOnNodes.
	/// </summary>
	public void ReloadItemsFlat(bool reselect = true)
	{
		MatchResultReporter.Instance.GroupEntriesByKeySorted(ref this.groupedItems, false, null);
		this.aiFolderList.LoadNodesShallow(this.groupedItems);
		if (reselect && (object)this.selectedItem != null)
		{
			this.SelectItemAndSync(this.selectedItem);
		}
	}

	/// <summary>
	/// Assigned in the Unity inspector; every method here dereferences it with no null check.
	/// </summary>
	[SerializeField]
	private FolderNodeList aiFolderList;

	/// <summary>
	/// Passed by ref, so the reporter may fill or replace it; it holds no value until the first
	/// reload, and the node list reads it right after.
	/// </summary>
	private Dictionary<string, List<AiBehaviorTree>> groupedItems;

	/// <summary>
	/// The last tree given to any select method; it is never cleared here, so each reselecting
	/// reload restores it.
	/// </summary>
	private AiBehaviorTree selectedItem;
}
