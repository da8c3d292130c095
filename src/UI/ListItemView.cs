/*
 * Row view for a bot slot. The entry methods write an AiBehaviorTree's name, or an empty string
 * for null, into the label and call Show. The slot methods report this row's position to
 * TeamSetupScreen as the RectTransform's sibling index, so the order of rows under their parent
 * decides which slot a click reports. All label methods do the same thing, and the slot methods
 * differ only in whether they call SelectBot or OnBotClick.
 */
using UnityEngine;

public class ListItemView : ActivatableBehaviour
{
	[SerializeField]
	private TextLabel aiLabel;

	/// <summary>
	/// TeamSetupScreen is looked up through ServiceLocator on every call rather than cached.
	/// </summary>
	public void SelectThisSlot()
	{
		int siblingIndex = base.GetRectTransform().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.SelectBot(siblingIndex);
	}

	/// <summary>
	/// A null entry leaves the label empty but still shows the row.
	/// </summary>
	public void SetEntryAndRefresh(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
		Show();
	}

	public void UpdateLabelForEntry(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
		Show();
	}

	public void ShowEntryName(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
		Show();
	}

	public void ApplyEntryName(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
		Show();
	}

	public void BindEntryName(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
		Show();
	}

	public void ChangeEntryName(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
		Show();
	}

	/// <summary>
	/// Sends the index to OnBotClick, as ShiftSlotUp does; the other slot methods call SelectBot.
	/// </summary>
	public void ShiftSlotDown()
	{
		int siblingIndex = base.GetRectTransform().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.OnBotClick(siblingIndex);
	}

	public void SetEntryCaption(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
		Show();
	}

	public void ClaimSlot()
	{
		int siblingIndex = base.GetRectTransform().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.SelectBot(siblingIndex);
	}

	public void RenderEntryName(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
		Show();
	}

	public void ShowEntryCaption(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
		Show();
	}

	public void ApplyEntryCaption(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
		Show();
	}

	public void ActivateSlot()
	{
		int siblingIndex = base.GetRectTransform().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.SelectBot(siblingIndex);
	}

	public void DisplayEntry(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
		Show();
	}

	public void ShiftSlotUp()
	{
		int siblingIndex = base.GetRectTransform().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.OnBotClick(siblingIndex);
	}

	public void ReserveSlot()
	{
		int siblingIndex = base.GetRectTransform().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.SelectBot(siblingIndex);
	}

	public void SetCaptionFromEntry(AiBehaviorTree entry)
	{
		aiLabel.SetText((entry == null) ? string.Empty : entry.Name);
		Show();
	}

	public void ReleaseSlot()
	{
		int siblingIndex = base.GetRectTransform().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.SelectBot(siblingIndex);
	}

	/// <summary>
	/// Makes the same call as SelectThisSlot, passing the row index to SelectBot.
	/// </summary>
	public void OnEditButtonClick()
	{
		int siblingIndex = base.GetRectTransform().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.SelectBot(siblingIndex);
	}
}
