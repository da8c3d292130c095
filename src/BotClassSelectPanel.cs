/*
 * Lets the player pick a bot class and forwards the choice to the TeamSetupScreen, which is
 * fetched from ServiceLocator2 on every call. A ShowBotClassList* method fills botClassList from a
 * BotClassRepository query, shows the given class and opens the panel. The click handlers then
 * compare the clicked class with CurrentItem by Name. On a match they act on the team directly and
 * set the selected state. Otherwise they show the clicked class first and then pass CurrentItem to
 * the screen, so they depend on what the base ShowBotClass leaves in selectedValue.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotClassSelectPanel : SelectablePanel<BotClass>
{
    [SerializeField]
    private BotClassList botClassList;

    [SerializeField]
    private TextLabel classStatsLabel;

    /// <summary>
    /// The base runs first, then the class is highlighted in the list and its GetDisplayStats
    /// values fill the stats label.
    /// </summary>
    public override void ShowBotClass(BotClass botClass)
    {
        base.ShowBotClass(botClass);
        botClassList.SelectItem(botClass, null);
        classStatsLabel.SetParameters(botClass.GetDisplayStats());
    }

    public void SelectBotClassAndAddToTeam(BotClass botClass)
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
        // Compares Names, not references, so a distinct instance with the same Name also takes
        // this branch; CurrentItem must be non-null or reading Name throws.
        if (botClass.Name == CurrentItem.Name)
        {
            teamSetupScreen.ApplyBotClass(CurrentItem);
            SetSelectedState(true);
            return;
        }
        ShowBotClass(botClass);
        teamSetupScreen.AddBotClass(CurrentItem);
        teamSetupScreen.ApplyBotClass(CurrentItem);
    }

    /// <summary>
    /// Items are set before ShowBotClass, so its SelectItem call runs against the freshly loaded
    /// list.
    /// </summary>
    public void ShowBotClassListForPlayerRole(BotClass selectedClass)
    {
        List<BotClass> boostedBots = BotClassRepository.GetSharedInstance().GetVisibleClassesFromSecond();
        botClassList.SetItems(boostedBots, null, false);
        ShowBotClass(selectedClass);
        Open();
    }

    /// <summary>
    /// Same shape as SelectBotClassAndAddToTeam, but a new class replaces a member instead of being
    /// added.
    /// </summary>
    public void SelectBotClassAndReplaceMember(BotClass botClass)
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
        if (botClass.Name == CurrentItem.Name)
        {
            teamSetupScreen.ApplyBotClass(CurrentItem);
            SetSelectedState(true);
            return;
        }
        ShowBotClass(botClass);
        teamSetupScreen.ReplaceBotClass(CurrentItem);
        teamSetupScreen.ApplyBotClass(CurrentItem);
    }

    /// <summary>
    /// A matching Name removes the class and clears the selected state; otherwise the clicked class
    /// is shown, added and then removed again.
    /// </summary>
    public void RemoveBotClassFromTeam(BotClass botClass)
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
        if (botClass.Name == CurrentItem.Name)
        {
            teamSetupScreen.RemoveBotClass(CurrentItem);
            SetSelectedState(false);
            return;
        }
        ShowBotClass(botClass);
        teamSetupScreen.AddBotClass(CurrentItem);
        teamSetupScreen.RemoveBotClass(CurrentItem);
    }

    /// <summary>
    /// Unlike the player-role list, this one passes true as the third SetItems argument.
    /// </summary>
    public void ShowBotClassListForRemoval(BotClass selectedClass)
    {
        List<BotClass> backupBots = BotClassRepository.Instance.GetAvailableClasses();
        botClassList.SetItems(backupBots, null, true);
        ShowBotClass(selectedClass);
        Open();
    }

    public void ReplaceBotClassMember(BotClass botClass)
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
        if (botClass.Name == CurrentItem.Name)
        {
            teamSetupScreen.ApplyBotClass(CurrentItem);
            SetSelectedState(true);
            return;
        }
        ShowBotClass(botClass);
        teamSetupScreen.ReplaceBotClass(CurrentItem);
        teamSetupScreen.ApplyBotClass(CurrentItem);
    }

    /// <summary>
    /// Passing CurrentItem always matches its own Name, so this only calls RemoveBotClass and
    /// SetSelectedState(false); ShowBotClass never runs.
    /// </summary>
    public void RemoveCurrentBotClass()
    {
        RemoveBotClassFromTeam(CurrentItem);
    }

    /// <summary>
    /// SetBotClassSlot(CurrentItem) always takes the same-name branch, which removes the class from
    /// the team and then sets the selected state to true.
    /// </summary>
    public void ClearCurrentBotClassSelection()
    {
        SetBotClassSlot(CurrentItem);
    }

    /// <summary>
    /// Follows the same path as RemoveCurrentBotClass: the current class is removed from the team.
    /// </summary>
    public void OnApplyToTeamButtonClick()
    {
        RemoveBotClassFromTeam(CurrentItem);
    }

    protected override void ShowSelectedBotClassLabel(BotClass botClass)
    {
        selectedButtonLabel.SetLabel(botClass.Name, true);
    }

    /// <summary>
    /// Lists the same GetAvailableClasses query as the removal list but passes false to SetItems.
    /// </summary>
    public void ShowBotClassListForSwap(BotClass selectedClass)
    {
        List<BotClass> boostedBots = BotClassRepository.GetInstance().GetAvailableClasses();
        botClassList.SetItems(boostedBots, null, false);
        ShowBotClass(selectedClass);
        Open();
    }

    public void RemoveCurrentBotClassFromSlot()
    {
        RemoveBotClassFromTeam(CurrentItem);
    }

    public void AssignBotClassToSlotA(BotClass botClass)
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
        if (botClass.Name == CurrentItem.Name)
        {
            teamSetupScreen.ApplyBotClass(CurrentItem);
            SetSelectedState(true);
            return;
        }
        ShowBotClass(botClass);
        teamSetupScreen.AddBotClass(CurrentItem);
        teamSetupScreen.ApplyBotClass(CurrentItem);
    }

    /// <summary>
    /// Differs from slots A, C and D only in passing false to SetSelectedState on a same-Name
    /// click.
    /// </summary>
    public void AssignBotClassToSlotB(BotClass botClass)
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
        if (botClass.Name == CurrentItem.Name)
        {
            teamSetupScreen.ApplyBotClass(CurrentItem);
            SetSelectedState(false);
            return;
        }
        ShowBotClass(botClass);
        teamSetupScreen.ReplaceBotClass(CurrentItem);
        teamSetupScreen.ApplyBotClass(CurrentItem);
    }

    public void AssignBotClassToSlotC(BotClass botClass)
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
        if (botClass.Name == CurrentItem.Name)
        {
            teamSetupScreen.ApplyBotClass(CurrentItem);
            SetSelectedState(true);
            return;
        }
        ShowBotClass(botClass);
        teamSetupScreen.ReplaceBotClass(CurrentItem);
        teamSetupScreen.ApplyBotClass(CurrentItem);
    }

    /// <summary>
    /// The base click handling completes before the tutorial event is raised.
    /// </summary>
    public override void OnSelectButtonClick()
    {
        base.OnSelectButtonClick();
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.TeamSetupScreen_BotClassSelectButtonClick, true);
    }

    public void AssignBotClassToSlotD(BotClass botClass)
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
        if (botClass.Name == CurrentItem.Name)
        {
            teamSetupScreen.ApplyBotClass(CurrentItem);
            SetSelectedState(true);
            return;
        }
        ShowBotClass(botClass);
        teamSetupScreen.ReplaceBotClass(CurrentItem);
        teamSetupScreen.ApplyBotClass(CurrentItem);
    }

    /// <summary>
    /// Like SelectBotClassAndAddToTeam, except that a same-Name click sets the selected state to
    /// false.
    /// </summary>
    public void SelectBotClass(BotClass botClass)
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
        if (botClass.Name == CurrentItem.Name)
        {
            teamSetupScreen.ApplyBotClass(CurrentItem);
            SetSelectedState(false);
            return;
        }
        ShowBotClass(botClass);
        teamSetupScreen.AddBotClass(CurrentItem);
        teamSetupScreen.ApplyBotClass(CurrentItem);
    }

    public override void SetSelectedState(bool selected)
    {
        base.SetSelectedState(selected);
    }

    protected override void HideSelectedBotClassLabel(BotClass botClass)
    {
        selectedButtonLabel.SetLabel(botClass.Name, false);
    }

    public void ClearBotClassSelection()
    {
        SetBotClassSlot(CurrentItem);
    }

    public void ShowBotClassListForAddition(BotClass selectedClass)
    {
        List<BotClass> backupBots = BotClassRepository.Instance.GetFilteredClasses();
        botClassList.SetItems(backupBots, null, true);
        ShowBotClass(selectedClass);
        Open();
    }

    /// <summary>
    /// On a Name match the class is removed rather than applied; otherwise the new class is added
    /// and then passed to UpdateBotClass instead of ApplyBotClass.
    /// </summary>
    public void SetBotClassSlot(BotClass botClass)
    {
        TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Get<TeamSetupScreen>();
        if (botClass.Name == CurrentItem.Name)
        {
            teamSetupScreen.RemoveBotClass(CurrentItem);
            SetSelectedState(true);
            return;
        }
        ShowBotClass(botClass);
        teamSetupScreen.AddBotClass(CurrentItem);
        teamSetupScreen.UpdateBotClass(CurrentItem);
    }

    /// <summary>
    /// Every handler compares against this inherited selection and passes it to TeamSetupScreen.
    /// </summary>
    public BotClass CurrentItem { get { return selectedValue; } }
}
