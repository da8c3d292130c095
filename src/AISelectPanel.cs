/*
 * Lets the player pick one AiBehaviorTree from a folder tree and hands that pick to
 * TeamSetupScreen. The folder tree is built from groups filled by MatchResultReporter. The
 * inherited selectedValue is the shared state: ShowBotClass sets it, updates the label and
 * highlights the matching node in aiFolderList. Each Toggle method compares the clicked AI with
 * selectedValue, selects it if it differs, and then passes selectedValue on, so TeamSetupScreen
 * always receives the clicked AI. Button handlers also report tutorial events.
 */
using Opencoding.Console;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AISelectPanel : SelectablePanel<AiBehaviorTree>
{
	[SerializeField]
	private FolderNodeList aiFolderList = null;

	[SerializeField]
	private ActionButton addAIButton = null;

	/// <summary>
	/// Passed by ref to GroupEntriesByKeySorted, which may fill or replace it, before each folder
	/// load.
	/// </summary>
	private Dictionary<string, List<AiBehaviorTree>> aiFolders;

	public override void SetSelectedState(bool selected)
	{
		base.SetSelectedState(selected);
	}

	/// <summary>
	/// Example: with A selected, clicking B calls ShowBotClass(B), which makes selectedValue B, and
	/// then AssignAI(B); the panel's open state is untouched. Clicking B again calls AssignAI(B)
	/// and keeps the panel open.
	/// </summary>
	public void ToggleAIAssignment(AiBehaviorTree ai)
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Find<TeamSetupScreen>();
		if (ai == selectedValue)
		{
			teamSetupScreen.AssignAI(selectedValue);
			SetSelectedState(true);
		}
		else
		{
			ShowBotClass(ai);
			teamSetupScreen.AssignAI(selectedValue);
		}
	}

	/// <summary>
	/// Regroups the entries, then loads them deeply into the tree. A null selectedAI leaves the
	/// previous selection in place. The add button is enabled only when the AI editor feature is
	/// unlocked.
	/// </summary>
	public void ShowAIFoldersForSlot(AiBehaviorTree selectedAI)
	{
		MatchResultReporter.GetInstance().GroupEntriesByKeySorted(ref aiFolders, true, null);
		aiFolderList.LoadNodesDeep(aiFolders);
		if (selectedAI != null)
		{
			ShowBotClass(selectedAI);
		}
		Refresh();
		addAIButton.SetActivated(TutorialManager.Instance.IsFeatureUnlocked(TutorialManager.LockedFeature.AIEditor));
	}

	/// <summary>
	/// On a repeated click this reassigns and closes the panel; a first click only selects and
	/// reassigns.
	/// </summary>
	public void ToggleAIReassignment(AiBehaviorTree ai)
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Find<TeamSetupScreen>();
		if (ai == selectedValue)
		{
			teamSetupScreen.ReassignAI(selectedValue);
			SetSelectedState(false);
		}
		else
		{
			ShowBotClass(ai);
			teamSetupScreen.ReassignAI(selectedValue);
		}
	}

	/// <summary>
	/// Calls base.ShowBotClass so the selection and label update without the ShowNodeItem
	/// highlight; ShowNodeItemUp handles the node instead.
	/// </summary>
	public override void OnAIEntryAdded(AiBehaviorTree ai)
	{
		base.ShowBotClass(ai);
		aiFolderList.ShowNodeItemUp(ai);
	}

	/// <summary>
	/// Like the other SetOpen methods, this drives the "On" animator flag directly through the
	/// base.
	/// </summary>
	public override void SetOpenFromTooltip(bool open)
	{
		base.SetSelectedState(open);
	}

	public override void SetOpenForPanel(bool open)
	{
		base.SetSelectedState(open);
	}

	public override void OnAIEntryRemoved(AiBehaviorTree ai)
	{
		base.ShowBotClass(ai);
		aiFolderList.SetNodeItemLoose(ai);
	}

	/// <summary>
	/// Mixes two actions: a repeated click assigns and closes, while a new click selects and
	/// reassigns.
	/// </summary>
	public void ToggleAIRemoval(AiBehaviorTree ai)
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Find<TeamSetupScreen>();
		if (ai == selectedValue)
		{
			teamSetupScreen.AssignAI(selectedValue);
			SetSelectedState(false);
		}
		else
		{
			ShowBotClass(ai);
			teamSetupScreen.ReassignAI(selectedValue);
		}
	}

	/// <summary>
	/// The override sets the base "On" flag instead of the tooltip flag the base version writes.
	/// </summary>
	public override void SetMatchTooltipVisible(bool visible)
	{
		base.SetSelectedState(visible);
	}

	/// <summary>
	/// Goes through base.OnSelectButtonClick, which opens the panel, and then fires the tutorial
	/// start event with false.
	/// </summary>
	public override void OnCancelButtonClick()
	{
		base.OnSelectButtonClick();
		TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.TeamSetupScreen_AISelectButtonClick, false);
	}

	public override void OnSelectButtonClick()
	{
		base.OnSelectButtonClick();
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.TeamSetupScreen_AISelectButtonClick, true);
	}

	/// <summary>
	/// Adds the folder-tree highlight on top of the base selection and label update.
	/// </summary>
	public override void ShowBotClass(AiBehaviorTree ai)
	{
		base.ShowBotClass(ai);
		aiFolderList.ShowNodeItem(ai);
	}

	/// <summary>
	/// Same shape as OnAIEntryAdded, but marks the node with ShowNodeItemLoose.
	/// </summary>
	public override void OnAIEntryUpdated(AiBehaviorTree ai)
	{
		base.ShowBotClass(ai);
		aiFolderList.ShowNodeItemLoose(ai);
	}

	public override void SetOpenFromUnlock(bool open)
	{
		base.SetSelectedState(open);
	}

	public void ToggleAIDisable(AiBehaviorTree ai)
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Find<TeamSetupScreen>();
		if (ai == selectedValue)
		{
			teamSetupScreen.AssignAI(selectedValue);
			SetSelectedState(false);
		}
		else
		{
			ShowBotClass(ai);
			teamSetupScreen.AssignAI(selectedValue);
		}
	}

	/// <summary>
	/// A repeated click renames and closes the panel; a new click selects first and then renames.
	/// </summary>
	public void ToggleAIRename(AiBehaviorTree ai)
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Find<TeamSetupScreen>();
		if (ai == selectedValue)
		{
			teamSetupScreen.RenameAI(selectedValue);
			SetSelectedState(false);
		}
		else
		{
			ShowBotClass(ai);
			teamSetupScreen.RenameAI(selectedValue);
		}
	}

	/// <summary>
	/// Differs from ShowAIFoldersForSlot in three ways: it reaches the reporter through Instance,
	/// loads the tree shallowly, and checks IsFeatureAvailable instead of IsFeatureUnlocked.
	/// </summary>
	public void ShowAIFoldersByGroup(AiBehaviorTree selectedAI)
	{
		MatchResultReporter.Instance.GroupEntriesByKeySorted(ref aiFolders, true, null);
		aiFolderList.LoadNodesShallow(aiFolders);
		if (selectedAI != null)
		{
			ShowBotClass(selectedAI);
		}
		Refresh();
		addAIButton.SetActivated(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AIEditor));
	}

	public override void OnConfirmButtonClick()
	{
		base.OnSelectButtonClick();
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.TeamSetupScreen_AISelectButtonClick, true);
	}

	public override void SetOpenForTeam(bool open)
	{
		base.SetSelectedState(open);
	}

	/// <summary>
	/// Same sequence as the other ShowAIFolders methods, but fills the tree with
	/// PopulateNodesCascade.
	/// </summary>
	public void ShowAIFoldersFiltered(AiBehaviorTree selectedAI)
	{
		MatchResultReporter.GetInstance().GroupEntriesByKeySorted(ref aiFolders, true, null);
		aiFolderList.PopulateNodesCascade(aiFolders);
		if (selectedAI != null)
		{
			ShowBotClass(selectedAI);
		}
		Refresh();
		addAIButton.SetActivated(TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AIEditor));
	}

	/// <summary>
	/// Like assignment, a repeated purchase click leaves the panel open.
	/// </summary>
	public void ToggleAIPurchase(AiBehaviorTree ai)
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator2.GetInstance().Find<TeamSetupScreen>();
		if (ai == selectedValue)
		{
			teamSetupScreen.PurchaseAI(selectedValue);
			SetSelectedState(true);
		}
		else
		{
			ShowBotClass(ai);
			teamSetupScreen.PurchaseAI(selectedValue);
		}
	}

	/// <summary>
	/// Opens the panel and fires the tutorial start event with true.
	/// </summary>
	public override void OnHelpButtonClick()
	{
		base.OnSelectButtonClick();
		TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.TeamSetupScreen_AISelectButtonClick, true);
	}

	public override void OnCloseButtonClick()
	{
		base.OnSelectButtonClick();
		TutorialManager.Instance.TriggerStartEvent(TutorialManager.TutorialEvent.TeamSetupScreen_AISelectButtonClick, false);
	}

	/// <summary>
	/// Opens the panel through the base select handler, then sends the tutorial event with false.
	/// </summary>
	public override void OnBackButtonClick()
	{
		base.OnSelectButtonClick();
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.TeamSetupScreen_AISelectButtonClick, false);
	}

	public override void SetOpenForAdvanced(bool open)
	{
		base.SetSelectedState(open);
	}
}
