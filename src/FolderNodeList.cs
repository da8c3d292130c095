/*
 * Shows a list of folder entries keyed by folder name and fills or highlights AI behavior trees
 * inside them. Every public method other than the constructor has one of two shapes. A load method
 * builds one entry per dictionary key through SetEntries, then reads each entry's key back to find
 * its list and passes it in with AppendAiItems or SetAiItems. A select method works out the tree's
 * folder name, expands each entry whose key equals it, and calls a per-entry AI method with the
 * tree for matching entries and null for all others. Load methods must run first, because the
 * select methods only walk entries that already exist.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FolderNodeList : CategorizedListBase<string, AiBehaviorTree>
{
	/// <summary>
	/// The key is read back from each built entry rather than taken from the dictionary
	/// enumeration, which ties each list to the entry that shows it whatever order SetEntries lays
	/// the entries out in.
	/// </summary>
	public void LoadNodesFromDictionary(Dictionary<string, List<AiBehaviorTree>> itemsByKey)
	{
		base.SetEntries(itemsByKey.Keys, null, false);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			// Each entry is expected to be an AIFolderItem; for any other type the as cast yields
			// null and the next line throws.
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			string key = ((LeaderboardRowBase<string>)folderItem).GetKey();
			// The entries were built from these same keys, so the lookup normally succeeds; an
			// entry key missing from the dictionary would throw KeyNotFoundException.
			List<AiBehaviorTree> list = itemsByKey[key];
			folderItem.AppendAiItems(list);
		}
	}

	/// <summary>
	/// Example with entries "A", "B" and "C" and a tree whose folder name is "B": A and C get
	/// ReleaseAI(null), and B is expanded and gets ReleaseAI(tree). If no key matches, every entry
	/// gets null and none expands.
	/// </summary>
	public void SetItemOnNodes(AiBehaviorTree item)
	{
		string folderName = item.GetFolderName(true);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			// String == compares values ordinally and case-sensitively, so "Bots" and "bots" do
			// not match; if two entries share a key, both expand and both receive the tree.
			bool flag = ((LeaderboardRowBase<string>)folderItem).GetKey() == folderName;
			if (flag)
			{
				folderItem.Expand();
			}
			// Passing null to each non-matching entry, rather than skipping it, lets every folder
			// other than the matching one receive the cleared state on each call.
			folderItem.ReleaseAI(flag ? item : null);
		}
	}

	public FolderNodeList()
	{
	}

	/// <summary>
	/// Same loop as LoadNodesFromDictionary, but passes true as the third SetEntries argument.
	/// </summary>
	public void LoadNodesDeep(Dictionary<string, List<AiBehaviorTree>> itemsByKey)
	{
		base.SetEntries(itemsByKey.Keys, null, true);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			string key = ((LeaderboardRowBase<string>)folderItem).GetKey();
			List<AiBehaviorTree> list = itemsByKey[key];
			folderItem.AppendAiItems(list);
		}
	}

	public void LoadNodesShallow(Dictionary<string, List<AiBehaviorTree>> itemsByKey)
	{
		base.SetEntries(itemsByKey.Keys, null, false);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			string key = ((LeaderboardRowBase<string>)folderItem).GetKey();
			List<AiBehaviorTree> list = itemsByKey[key];
			folderItem.AppendAiItems(list);
		}
	}

	/// <summary>
	/// Matches with GetFolderName(true) and hands the tree over through EjectAI instead of
	/// ReleaseAI.
	/// </summary>
	public void ShowNodeItem(AiBehaviorTree item)
	{
		string folderName = item.GetFolderName(true);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			bool flag = ((LeaderboardRowBase<string>)folderItem).GetKey() == folderName;
			if (flag)
			{
				folderItem.Expand();
			}
			folderItem.EjectAI(flag ? item : null);
		}
	}

	public void ShowNodeItemUp(AiBehaviorTree item)
	{
		string folderName = item.GetFolderName(true);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			bool flag = ((LeaderboardRowBase<string>)folderItem).GetKey() == folderName;
			if (flag)
			{
				folderItem.Expand();
			}
			folderItem.EjectAI(flag ? item : null);
		}
	}

	/// <summary>
	/// Same matching as ShowNodeItem, but hands the tree over through DropAI.
	/// </summary>
	public void ShowNodeItemFlat(AiBehaviorTree item)
	{
		string folderName = item.GetFolderName(true);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			bool flag = ((LeaderboardRowBase<string>)folderItem).GetKey() == folderName;
			if (flag)
			{
				folderItem.Expand();
			}
			folderItem.DropAI(flag ? item : null);
		}
	}

	public void ShowNodeItemAll(AiBehaviorTree item)
	{
		string folderName = item.GetFolderName(true);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			bool flag = ((LeaderboardRowBase<string>)folderItem).GetKey() == folderName;
			if (flag)
			{
				folderItem.Expand();
			}
			folderItem.EjectAI(flag ? item : null);
		}
	}

	/// <summary>
	/// Matches using GetFolderName(false), so the folder key it compares against can differ from
	/// the one SetItemOnNodes uses for the same tree.
	/// </summary>
	public void SetNodeItemFiltered(AiBehaviorTree item)
	{
		string folderName = item.GetFolderName(false);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			bool flag = ((LeaderboardRowBase<string>)folderItem).GetKey() == folderName;
			if (flag)
			{
				folderItem.Expand();
			}
			folderItem.ReleaseAI(flag ? item : null);
		}
	}

	/// <summary>
	/// Replaces each entry's trees with SetAiItems rather than adding them with AppendAiItems,
	/// after building entries with true as the third SetEntries argument.
	/// </summary>
	public void PopulateNodesDeep(Dictionary<string, List<AiBehaviorTree>> itemsByKey)
	{
		base.SetEntries(itemsByKey.Keys, null, true);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			string key = ((LeaderboardRowBase<string>)folderItem).GetKey();
			List<AiBehaviorTree> list = itemsByKey[key];
			folderItem.SetAiItems(list);
		}
	}

	public void PopulateNodesFlat(Dictionary<string, List<AiBehaviorTree>> itemsByKey)
	{
		base.SetEntries(itemsByKey.Keys, null, true);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			string key = ((LeaderboardRowBase<string>)folderItem).GetKey();
			List<AiBehaviorTree> list = itemsByKey[key];
			folderItem.SetAiItems(list);
		}
	}

	public void ShowNodeItemTop(AiBehaviorTree item)
	{
		string folderName = item.GetFolderName(true);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			bool flag = ((LeaderboardRowBase<string>)folderItem).GetKey() == folderName;
			if (flag)
			{
				folderItem.Expand();
			}
			folderItem.DropAI(flag ? item : null);
		}
	}

	public void PopulateNodesAll(Dictionary<string, List<AiBehaviorTree>> itemsByKey)
	{
		base.SetEntries(itemsByKey.Keys, null, true);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			string key = ((LeaderboardRowBase<string>)folderItem).GetKey();
			List<AiBehaviorTree> list = itemsByKey[key];
			folderItem.SetAiItems(list);
		}
	}

	/// <summary>
	/// Like PopulateNodesDeep, but passes false to SetEntries.
	/// </summary>
	public void PopulateNodesPruned(Dictionary<string, List<AiBehaviorTree>> itemsByKey)
	{
		base.SetEntries(itemsByKey.Keys, null, false);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			string key = ((LeaderboardRowBase<string>)folderItem).GetKey();
			List<AiBehaviorTree> list = itemsByKey[key];
			folderItem.SetAiItems(list);
		}
	}

	public void LoadNodesOrdered(Dictionary<string, List<AiBehaviorTree>> itemsByKey)
	{
		base.SetEntries(itemsByKey.Keys, null, false);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			string key = ((LeaderboardRowBase<string>)folderItem).GetKey();
			List<AiBehaviorTree> list = itemsByKey[key];
			folderItem.AppendAiItems(list);
		}
	}

	public void SetNodeItemFocus(AiBehaviorTree item)
	{
		string folderName = item.GetFolderName(true);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			bool flag = ((LeaderboardRowBase<string>)folderItem).GetKey() == folderName;
			if (flag)
			{
				folderItem.Expand();
			}
			folderItem.ReleaseAI(flag ? item : null);
		}
	}

	public void PopulateNodesCascade(Dictionary<string, List<AiBehaviorTree>> itemsByKey)
	{
		base.SetEntries(itemsByKey.Keys, null, false);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			string key = ((LeaderboardRowBase<string>)folderItem).GetKey();
			List<AiBehaviorTree> list = itemsByKey[key];
			folderItem.SetAiItems(list);
		}
	}

	/// <summary>
	/// FolderBrowser's ReloadItems, ReloadItemsFromStore and ReloadItemsAndShow call this; it
	/// passes false to SetEntries and calls SetAiItems.
	/// </summary>
	public void PopulateNodesSorted(Dictionary<string, List<AiBehaviorTree>> itemsByKey)
	{
		base.SetEntries(itemsByKey.Keys, null, false);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			string key = ((LeaderboardRowBase<string>)folderItem).GetKey();
			List<AiBehaviorTree> list = itemsByKey[key];
			folderItem.SetAiItems(list);
		}
	}

	/// <summary>
	/// FolderBrowser's SelectItem, SelectItemFromList and SetSelectedItem reach this; it combines
	/// GetFolderName(false) with ReleaseAI.
	/// </summary>
	public void SetNodeItemLoose(AiBehaviorTree item)
	{
		string folderName = item.GetFolderName(false);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			bool flag = ((LeaderboardRowBase<string>)folderItem).GetKey() == folderName;
			if (flag)
			{
				folderItem.Expand();
			}
			folderItem.ReleaseAI(flag ? item : null);
		}
	}

	/// <summary>
	/// The only select method here that hands the tree over through DetachAI; it matches with
	/// GetFolderName(false).
	/// </summary>
	public void ShowNodeItemLoose(AiBehaviorTree item)
	{
		string folderName = item.GetFolderName(false);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			bool flag = ((LeaderboardRowBase<string>)folderItem).GetKey() == folderName;
			if (flag)
			{
				folderItem.Expand();
			}
			folderItem.DetachAI(flag ? item : null);
		}
	}

	/// <summary>
	/// Same steps as SetItemOnNodes: GetFolderName(true) matching, expansion of each match, and
	/// ReleaseAI with the tree or null.
	/// </summary>
	public void SetNodeItemExact(AiBehaviorTree item)
	{
		string folderName = item.GetFolderName(true);
		for (int count = base.GetEntryCount(), i = 0; i < count; i++)
		{
			AIFolderItem folderItem = base.GetEntryAt(i) as AIFolderItem;
			bool flag = ((LeaderboardRowBase<string>)folderItem).GetKey() == folderName;
			if (flag)
			{
				folderItem.Expand();
			}
			folderItem.ReleaseAI(flag ? item : null);
		}
	}
}
