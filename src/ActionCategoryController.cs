/*
 * Drives a list of action-category views held in one serialized ActionSelectionPanel. A static
 * field, set by the constructor, is read by the Instance property and by three getter methods, all
 * returning the same object. The list-editing methods each hand an ActionKind list straight to one
 * panel method. The Send and ApplyHelpState methods walk the panel's items, cast each one to
 * ActionCategoryView, and call HandleAction or SetHelpState on it. Some of these loops start at
 * index 0 and others at index 1, which leaves the first item out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ActionCategoryController : PanelBase
{
    /// <summary>
    /// Backing field for Instance. It holds whichever controller was constructed last and is null
    /// until one exists.
    /// </summary>
    private static ActionCategoryController dh;

    [SerializeField]
    ActionSelectionPanel actionCategoryList;


    //set/get : Properties
    public static ActionCategoryController Instance
    {
        get
        {
            return ActionCategoryController.dh;
        }
        // The setter is private, so only this class can replace the instance, and the constructor
        // is the one place that does.
        private set
        {
            ActionCategoryController.dh = value;
        }
    }

    //Methods
    public void AddActions(List<AINode.ActionKind> LKANLGOFGAK)
    {
        // Passes the list on unchanged. AppendActions, ReplaceActions, RemoveActions and
        // ClearActions work the same way with a different panel method each, so what happens to
        // existing items depends on that panel method.
        this.actionCategoryList.ReplaceItemsAlternate(LKANLGOFGAK);

    }

    public void ApplyHelpStateToSingle()
    {
        // The item count is read once before the loop. The cast lets the panel be read as an
        // ItemCollection of ActionCategory.
        int num = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemCount();
        // This is true only when there is exactly one item, so that single item gets true. With
        // zero items nothing runs, and with two or more items every view gets false; for example,
        // a count of 3 gives false to all three.
        bool canContinue = (num == 1);
        for (int i = 0; i < num; i++)
        {
            // Each item must be an ActionCategoryView. The as cast yields null for any other type,
            // and the next call then throws a NullReferenceException.
            ActionCategoryView actionCategoryButton = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemAt(i) as ActionCategoryView;
            actionCategoryButton.SetHelpState(canContinue);
        }
    }

    


    public void SendActionFromSecond(AINode.ActionKind EJAIOGECIHF)
    {
        // The loop starts at 1, so item 0 never receives the action, and with 0 or 1 items the
        // loop does nothing. The count is re-read on every pass.
        for (int i = 1; i < ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemCount(); i++)
        {
            ActionCategoryView actionCategoryButton = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemAt(i) as ActionCategoryView;
            // The third argument is true here. SendActionFromFirst and SendActionFromSecondFlag
            // run the same loop but pass false.
            actionCategoryButton.HandleAction(EJAIOGECIHF, null, true);
        }
    }

    

    public void SendActionFromFirst(AINode.ActionKind EJAIOGECIHF)
    {
        for (int i = 1; i < ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemCount(); i++)
        {
            ActionCategoryView actionCategoryButton = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemAt(i) as ActionCategoryView;
            actionCategoryButton.HandleAction(EJAIOGECIHF, null, false);
        }
    }

    

    /// <summary>
    /// Returns the same field as the Instance getter, which is null if no controller has been
    /// constructed.
    /// </summary>
    public static ActionCategoryController GetInstance()
    {
        return ActionCategoryController.dh;
    }

    

    public void SendActionToAll(AINode.ActionKind EJAIOGECIHF)
    {
        // The loop starts at 0, so every item gets the action with false as the third argument.
        // SendActionToAllWithFlag runs the same loop but passes true.
        for (int i = 0; i < ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemCount(); i++)
        {
            ActionCategoryView actionCategoryButton = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemAt(i) as ActionCategoryView;
            actionCategoryButton.HandleAction(EJAIOGECIHF, null, false);
        }
    }

    public void SendActionFromSecondFlag(AINode.ActionKind EJAIOGECIHF)
    {
        for (int i = 1; i < ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemCount(); i++)
        {
            ActionCategoryView actionCategoryButton = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemAt(i) as ActionCategoryView;
            actionCategoryButton.HandleAction(EJAIOGECIHF, null, false);
        }
    }

    public void AppendActions(List<AINode.ActionKind> LKANLGOFGAK)
    {
        this.actionCategoryList.FillItemsHighlighted(LKANLGOFGAK);
    }

    public static ActionCategoryController FetchInstance()
    {
        return ActionCategoryController.dh;
    }


    public void ReplaceActions(List<AINode.ActionKind> LKANLGOFGAK)
    {
        this.actionCategoryList.FillItemsInAlternateMode(LKANLGOFGAK);
    }

    public void ApplyHelpStateFromSecond()
    {
        int num = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemCount();
        // The loop only runs when num is 2 or more, and then num == 1 is false, so every view it
        // visits gets false. For example, with num = 4, items 1 to 3 get false and item 0 is left
        // as it was.
        bool canContinue = (num == 1);
        for (int i = 1; i < num; i++)
        {
            ActionCategoryView actionCategoryButton = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemAt(i) as ActionCategoryView;
            actionCategoryButton.SetHelpState(canContinue);
        }
    }

    public static ActionCategoryController ReadInstance()
    {
        return ActionCategoryController.dh;
    }

    public void ApplyHelpStateFromFirstLoop()
    {
        int num = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemCount();
        // Because the loop starts at 1, it only runs when num is 2 or more, and then num == 0 is
        // false. Each visited view gets false, and item 0 is untouched.
        bool canContinue = (num == 0);
        for (int i = 1; i < num; i++)
        {
            ActionCategoryView actionCategoryButton = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemAt(i) as ActionCategoryView;
            actionCategoryButton.SetHelpState(canContinue);
        }
    }

    public void RemoveActions(List<AINode.ActionKind> LKANLGOFGAK)
    {
        this.actionCategoryList.ReplaceItemsFromFirstAction(LKANLGOFGAK);
    }

    public void ApplyHelpStateSingleFromSecond()
    {
        int num = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemCount();
        // This has the same flag and range as ApplyHelpStateFromSecond, so the views it visits
        // from index 1 onward get false.
        bool canContinue = (num == 1);
        for (int i = 1; i < num; i++)
        {
            ActionCategoryView actionCategoryButton = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemAt(i) as ActionCategoryView;
            actionCategoryButton.SetHelpState(canContinue);
        }
    }

    public void SendActionToAllWithFlag(AINode.ActionKind EJAIOGECIHF)
    {
        for (int i = 0; i < ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemCount(); i++)
        {
            ActionCategoryView actionCategoryButton = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemAt(i) as ActionCategoryView;
            actionCategoryButton.HandleAction(EJAIOGECIHF, null, true);
        }
    }

    public ActionCategoryController()
    {
        // Each construction overwrites the static field, so when several controllers exist, every
        // getter returns the newest one.
        ActionCategoryController.Instance = this;
    }

    public void ApplyHelpStateFromAll()
    {
        int num = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemCount();
        // The loop only runs when num is 1 or more, so num == 0 is false for every view it
        // reaches. All items, including item 0, get false.
        bool canContinue = (num == 0);
        for (int i = 0; i < num; i++)
        {
            ActionCategoryView actionCategoryButton = ((ItemCollection<AINode.ActionCategory>)this.actionCategoryList).GetItemAt(i) as ActionCategoryView;
            actionCategoryButton.SetHelpState(canContinue);
        }
    }

    public void ClearActions(List<AINode.ActionKind> LKANLGOFGAK)
    {
        this.actionCategoryList.SyncItemsAll(LKANLGOFGAK);
    }
}
