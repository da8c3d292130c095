/*
 * Shows one AI behavior tree as a row in a list and links the row's actions to the AI editor
 * screen, which it gets from the service locator. Hovering opens the bound tree in the editor. The
 * delete, duplicate and rename buttons are enabled only on the selected row and only once the AI
 * management feature is unlocked. Each button opens a dialog whose callback changes the tree and
 * then reopens the editor on the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AINodeListItem : ItemViewBase<AiBehaviorTree>
{
	[SerializeField]
	private Text nameLabel;

	[SerializeField]
	private ActionButton deleteButton;

	[SerializeField]
	private ActionButton duplicateButton;

	[SerializeField]
	private ActionButton renameButton;

	/// <summary>
	/// Buffer that FillSortedEntries refills by reference each time duplicate names are collected.
	/// </summary>
	private List<AiBehaviorTree> sortedEntries;

	/// <summary>
	/// Buffer that GroupEntriesByKeySorted refills by reference, once before a delete and once
	/// after it.
	/// </summary>
	private Dictionary<string, List<AiBehaviorTree>> groupedEntries;

	private void OnDuplicateNameEntered(string newName)
	{
		AiBehaviorTree duplicate = base.GetData().Duplicate(newName, true) as AiBehaviorTree;
		AIEditorScreen editor = ServiceLocator.Get().Resolve<AIEditorScreen>();
		editor.OpenAI(duplicate, true, false, null);
	}

	private void OnRenameNameEntered(string newName)
	{
		base.GetData().Rename(newName, true);
		AIEditorScreen editor = ServiceLocator.Get().Resolve<AIEditorScreen>();
		editor.OpenAI(base.GetData(), true, true, null);
	}

	protected override void OnHoverAction()
	{
		base.OnHoverAction();
		AIEditorScreen editor = ServiceLocator.Get().Resolve<AIEditorScreen>();
		// Checked before OpenAI runs, so the editor is opened from the button only when the
		// hovered tree was already the current AI.
		bool flag = editor.CurrentAI == base.GetData();
		editor.OpenAI(base.GetData(), false, false, null);
		if (flag)
		{
			editor.OpenAIEditorFromButton();
		}
	}

	protected override void UpdateActionButtons(bool isSelected)
	{
		base.UpdateActionButtons(isSelected);
		deleteButton.SetActivated(isSelected && TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AIManagement));
		duplicateButton.SetActivated(isSelected && TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AIManagement));
		renameButton.SetActivated(isSelected && TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.AIManagement));
	}

	private void OnDeleteConfirmed()
	{
		// Grouping before the delete records the group's size and this tree's position, which the
		// later choice of a neighbour depends on.
		MatchResultReporter.Instance.GroupEntriesByKeySorted(ref groupedEntries, true, null);
		string groupKey = base.GetData().GetGroupKey(true);
		int count = groupedEntries[groupKey].Count;
		int num = groupedEntries[groupKey].IndexOf(base.GetData());
		base.GetData().Delete(true, true);
		MatchResultReporter.Instance.GroupEntriesByKeySorted(ref groupedEntries, true, null);
		List<AiBehaviorTree> list = null;
		AIEditorScreen editor = ServiceLocator.Get().Resolve<AIEditorScreen>();
		if (groupedEntries.TryGetValue(groupKey, out list) && !CollectionUtil.IsNullOrEmpty(list))
		{
			int index = num;
			// Removing the last entry moves the choice back one place, e.g. count 3 at index 2
			// reopens index 1. Otherwise the same index now holds the entry that followed.
			if (num == count - 1)
			{
				index--;
			}
			editor.OpenAI(list[index], true, false, null);
		}
		else
		{
			// If the group is gone or empty after the delete, the editor falls back to the first
			// stored AI.
			editor.OpenFirstStoredAI();
		}
	}

	public void OnDeleteButtonClick()
	{
		Initializer<AiBehaviorTree> store = MatchResultReporter.Instance.GetActiveEntryStore();
		// At least one AI must remain, so a store of one or fewer shows a warning instead of the
		// confirm dialog.
		if (store.Count() <= 1)
		{
			DialogService.Get().ShowDialog("AIEditor", "CannotDeleteLastAIWarning", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.None, null, null, null, null);
			return;
		}
		DialogService.Get().ShowDialog("AIEditor", "DeleteAIDisclaimer", base.GetData().Name, null, new Action(OnDeleteConfirmed), null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Right, null, null, null, null);
	}

	public void OnDuplicateButtonClick()
	{
		MatchResultReporter.Instance.FillSortedEntries(ref sortedEntries, true);
		List<string> list = new List<string>();
		for (int i = 0; i < sortedEntries.Count; i++)
		{
			list.Add(sortedEntries[i].Name);
		}
		string text = base.GetData().Name;
		bool flag = false;
		// Raises a trailing Roman suffix from II to C, e.g. "Bot Mk II" becomes "Bot Mk III". Only
		// the numeral's length is cut, so " Mk " is kept. The leading space in the match keeps "Mk
		// III" from matching " Mk II".
		for (int j = 2; j <= 100; j++)
		{
			string text2 = NumberFormatter.ToRoman(j);
			string text3 = string.Format(" Mk {0}", text2);
			if (text.EndsWith(text3))
			{
				text = string.Format("{0}{1}", text.Substring(0, text.Length - text2.Length), NumberFormatter.ToRoman(j + 1));
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			// Names with no matching suffix get " Mk II".
			text = string.Format("{0} Mk II", text);
		}
		// Every current name is passed with the localized already-used message.
		DialogManager.Get().ShowInputDialog("AIEditor", "DuplicateAINameInput", null, null, text, 3, 40, OnDuplicateNameEntered, null, list, LanguageManager.Instance.Localize("AIEditor", "AINameAlreadyUsedError_Message", new string[0]), "'\"<>\\:", null, null, null, InputField.LineType.SingleLine, -1f, -1f, InputField.ContentType.Standard, null, null, null);
	}

	public override void BindNode(AiBehaviorTree node, int index)
	{
		base.BindNode(node, index);
		string item = base.GetData().GetDisplayName();
		TextUtil.SetText(nameLabel, item);
		// Button states are reset on every bind, so a row bound to another tree does not keep the
		// old tree's state.
		deleteButton.ResetState();
		duplicateButton.ResetState();
		renameButton.ResetState();
	}

	public void OnRenameButtonClick()
	{
		if (base.GetData().StorageManager == null)
		{
			Debug.LogError("Selected has no storage manager!");
			return;
		}
		List<AiBehaviorTree> list = base.GetData().StorageManager.GetAll() as List<AiBehaviorTree>;
		List<string> list2 = new List<string>();
		for (int i = 0; i < list.Count; i++)
		{
			// The tree's own name is left out, so keeping its current name is not counted as a
			// name already in use.
			if (!(list[i] == base.GetData()))
			{
				list2.Add(list[i].Name);
			}
		}
		DialogManager.Get().ShowInputDialog("AIEditor", "RenameAINameInput", null, null, base.GetData().Name, 3, 40, OnRenameNameEntered, null, list2, LanguageManager.Instance.Localize("AIEditor", "AINameAlreadyUsedError_Message", new string[0]), "'\"<>\\:", null, null, null, InputField.LineType.SingleLine, -1f, -1f, InputField.ContentType.Standard, null, null, null);
	}
}
