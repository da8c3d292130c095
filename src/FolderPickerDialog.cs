/*
 * Rebuilds an AiBehaviorTree folder list inside a dialog panel. Each folder method passes the tree
 * to MatchResultReporter, which updates the shared foldersByKey dictionary. The method then
 * reloads aiFolderList from that dictionary through one of several population calls and, when a
 * node is given, hands that node to the list. The four close methods all just call Hide, and the
 * static getters all return Instance, which is set by the most recently constructed dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class FolderPickerDialog : PanelBase
{
    [SerializeField] private FolderNodeList aiFolderList;
    /// <summary>
    /// Starts null and is passed by ref to the reporter, so it can be created or replaced there;
    /// each folder method then hands it straight to aiFolderList.
    /// </summary>
    private Dictionary<string, List<AiBehaviorTree>> foldersByKey;

    public static FolderPickerDialog Instance { get; private set; }

    public FolderPickerDialog()
    {
        Instance = this;
    }

    public static FolderPickerDialog GetInstance()
    {
        return Instance;
    }

    public static FolderPickerDialog GetActiveInstance()
    {
        return Instance;
    }

    public static FolderPickerDialog GetSharedInstance()
    {
        return Instance;
    }

    public static FolderPickerDialog GetDialogInstance()
    {
        return Instance;
    }

    public static FolderPickerDialog GetLiveInstance()
    {
        return Instance;
    }

    public static FolderPickerDialog GetCachedInstance()
    {
        return Instance;
    }

    public void Dismiss()
    {
        base.Hide();
    }

    public void OnCancelButtonClick()
    {
        base.Hide();
    }

    public void CancelDialog()
    {
        base.Hide();
    }

    public void CloseDialog()
    {
        base.Hide();
    }

    /// <summary>
    /// Grouping must run before the list is repopulated, since the list is filled from the updated
    /// dictionary; nodeToShow defaults to null, and then no node call is made.
    /// </summary>
    public void AddItemToFolder(AiBehaviorTree item, AiBehaviorTree nodeToShow = null)
    {
        MatchResultReporter reporter = MatchResultReporter.GetInstance();
        reporter.GroupEntriesByKeySorted(ref foldersByKey, true, item);
        aiFolderList.PopulateNodesAll(foldersByKey);
        if (nodeToShow != null)
        {
            aiFolderList.ShowNodeItemFlat(nodeToShow);
        }
    }

    public void AddItemToFolderView(AiBehaviorTree item, AiBehaviorTree nodeToShow = null)
    {
        MatchResultReporter reporter = MatchResultReporter.GetInstance();
        reporter.GroupEntriesByKeySorted(ref foldersByKey, true, item);
        aiFolderList.PopulateNodesCascade(foldersByKey);
        if (nodeToShow != null)
        {
            aiFolderList.SetNodeItemLoose(nodeToShow);
        }
    }

    /// <summary>
    /// Unlike the other folder methods, this one uses GroupEntriesByKey rather than the sorted
    /// variant and then loads through LoadNodesFromDictionary.
    /// </summary>
    public void MoveItemToFolder(AiBehaviorTree item, AiBehaviorTree nodeToShow = null)
    {
        MatchResultReporter reporter = MatchResultReporter.GetInstance();
        reporter.GroupEntriesByKey(ref foldersByKey, true, item);
        aiFolderList.LoadNodesFromDictionary(foldersByKey);
        if (nodeToShow != null)
        {
            aiFolderList.ShowNodeItemTop(nodeToShow);
        }
    }

    /// <summary>
    /// Reads MatchResultReporter.Instance directly instead of calling GetInstance.
    /// </summary>
    public void AddItemToFolderFromInstance(AiBehaviorTree item, AiBehaviorTree nodeToShow = null)
    {
        MatchResultReporter reporter = MatchResultReporter.Instance;
        reporter.GroupEntriesByKeySorted(ref foldersByKey, true, item);
        aiFolderList.LoadNodesShallow(foldersByKey);
        if (nodeToShow != null)
        {
            aiFolderList.ShowNodeItem(nodeToShow);
        }
    }

    /// <summary>
    /// Passes false as the reporter flag, where every other folder method passes true.
    /// </summary>
    public void RemoveItemFromFolder(AiBehaviorTree item, AiBehaviorTree nodeToShow = null)
    {
        MatchResultReporter reporter = MatchResultReporter.GetInstance();
        reporter.GroupEntriesByKeySorted(ref foldersByKey, false, item);
        aiFolderList.PopulateNodesFlat(foldersByKey);
        if (nodeToShow != null)
        {
            aiFolderList.SetNodeItemFiltered(nodeToShow);
        }
    }
}
