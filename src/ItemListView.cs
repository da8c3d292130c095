/*
 * A list of AiBehaviorTree rows that selects a row by its data ID. Every method scans ItemViews in
 * order and casts each entry to ItemRowView. On the first row whose GetData().ID equals the id, it
 * calls SelectItem with that data and null, then stops; none of them removes anything. The methods
 * differ only in their start index: some begin at 0, while others begin at 1 and so never match
 * the first row.
 */
using UnityEngine;

public class ItemListView : ListViewBase<AiBehaviorTree>
{
    /// <summary>
    /// Each row must be an ItemRowView; otherwise the as-cast gives null and reading its data
    /// throws. If no ID matches, nothing is selected.
    /// </summary>
    public void RemoveItemFromStart(int id)
    {
        for (int index = 0; index < ItemViews.Count; index++)
        {
            ItemRowView uiItem = ItemViews[index] as ItemRowView;
            if (uiItem.GetData().ID == id)
            {
                // The break stops at the first match: with rows of IDs 4, 7, 7 and id 7, only
                // index 1 is selected.
                SelectItem(uiItem.GetData(), null);
                break;
            }
        }
    }
    public void RemoveItemById(int id)
    {
        for (int index = 0; index < ItemViews.Count; index++)
        {
            ItemRowView uiItem = ItemViews[index] as ItemRowView;
            if (uiItem.GetData().ID == id)
            {
                SelectItem(uiItem.GetData(), null);
                break;
            }
        }
    }
    public void RemoveItemByIdFromStart(int id)
    {
        for (int index = 0; index < ItemViews.Count; index++)
        {
            ItemRowView uiItem = ItemViews[index] as ItemRowView;
            if (uiItem.GetData().ID == id)
            {
                SelectItem(uiItem.GetData(), null);
                break;
            }
        }
    }
    public void RemoveItemByIdScan(int id)
    {
        for (int index = 0; index < ItemViews.Count; index++)
        {
            ItemRowView uiItem = ItemViews[index] as ItemRowView;
            if (uiItem.GetData().ID == id)
            {
                SelectItem(uiItem.GetData(), null);
                break;
            }
        }
    }
    public void RemoveItemByIdLoop(int id)
    {
        for (int index = 0; index < ItemViews.Count; index++)
        {
            ItemRowView uiItem = ItemViews[index] as ItemRowView;
            if (uiItem.GetData().ID == id)
            {
                SelectItem(uiItem.GetData(), null);
                break;
            }
        }
    }
    public void RemoveItemByIdFirstMatch(int id)
    {
        for (int index = 0; index < ItemViews.Count; index++)
        {
            ItemRowView uiItem = ItemViews[index] as ItemRowView;
            if (uiItem.GetData().ID == id)
            {
                SelectItem(uiItem.GetData(), null);
                break;
            }
        }
    }
    /// <summary>
    /// Starts at 1: with rows of IDs 7, 3 and id 7, row 0 is never checked and nothing is selected.
    /// </summary>
    public void RemoveItemByIdFromSecond(int id)
    {
        for (int index = 1; index < ItemViews.Count; index++)
        {
            ItemRowView uiItem = ItemViews[index] as ItemRowView;
            if (uiItem.GetData().ID == id)
            {
                SelectItem(uiItem.GetData(), null);
                break;
            }
        }
    }
    /// <summary>
    /// Same scan from index 0 as RemoveItemFromStart through RemoveItemByIdFirstMatch.
    /// </summary>
    public void RemoveItemByIdAnyMatch(int id)
    {
        for (int index = 0; index < ItemViews.Count; index++)
        {
            ItemRowView uiItem = ItemViews[index] as ItemRowView;
            if (uiItem.GetData().ID == id)
            {
                SelectItem(uiItem.GetData(), null);
                break;
            }
        }
    }
    /// <summary>
    /// Same as RemoveItemByIdFromSecond, as are the two methods after it: the first row is skipped.
    /// </summary>
    public void RemoveItemByIdSkipFirst(int id)
    {
        for (int index = 1; index < ItemViews.Count; index++)
        {
            ItemRowView uiItem = ItemViews[index] as ItemRowView;
            if (uiItem.GetData().ID == id)
            {
                SelectItem(uiItem.GetData(), null);
                break;
            }
        }
    }
    public void RemoveItemByIdSkipFirstScan(int id)
    {
        for (int index = 1; index < ItemViews.Count; index++)
        {
            ItemRowView uiItem = ItemViews[index] as ItemRowView;
            if (uiItem.GetData().ID == id)
            {
                SelectItem(uiItem.GetData(), null);
                break;
            }
        }
    }
    /// <summary>
    /// Last of the scans that start at index 1; an empty list or a one-row list selects nothing.
    /// </summary>
    public void RemoveItemByIdSkipFirstLoop(int id)
    {
        for (int index = 1; index < ItemViews.Count; index++)
        {
            ItemRowView uiItem = ItemViews[index] as ItemRowView;
            if (uiItem.GetData().ID == id)
            {
                SelectItem(uiItem.GetData(), null);
                break;
            }
        }
    }
}
