using UnityEngine;

public class ListItemView : ActivatableBehaviour
{
	[SerializeField]
	private TextLabel aiLabel;

	public void SelectThisSlot()
	{
		int siblingIndex = base.EHEDDKHLIML().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().FLMBCEGJPBP<TeamSetupScreen>();
		teamSetupScreen.IKFLKONPJJA(siblingIndex);
	}

	public void SetEntryAndRefresh(AiBehaviorTree entry)
	{
		aiLabel.HEKOMMJMPNF((entry == null) ? string.Empty : entry.Name);
		DGNACEFECNH();
	}

	public void UpdateLabelForEntry(AiBehaviorTree entry)
	{
		aiLabel.HEKOMMJMPNF((entry == null) ? string.Empty : entry.Name);
		DGNACEFECNH();
	}

	public void ShowEntryName(AiBehaviorTree entry)
	{
		aiLabel.HEKOMMJMPNF((entry == null) ? string.Empty : entry.Name);
		DGNACEFECNH();
	}

	public void ApplyEntryName(AiBehaviorTree entry)
	{
		aiLabel.HEKOMMJMPNF((entry == null) ? string.Empty : entry.Name);
		DGNACEFECNH();
	}

	public void BindEntryName(AiBehaviorTree entry)
	{
		aiLabel.HEKOMMJMPNF((entry == null) ? string.Empty : entry.Name);
		DGNACEFECNH();
	}

	public void ChangeEntryName(AiBehaviorTree entry)
	{
		aiLabel.HEKOMMJMPNF((entry == null) ? string.Empty : entry.Name);
		DGNACEFECNH();
	}

	public void ShiftSlotDown()
	{
		int siblingIndex = base.EHEDDKHLIML().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().FLMBCEGJPBP<TeamSetupScreen>();
		teamSetupScreen.MJCDLKAKOBM(siblingIndex);
	}

	public void SetEntryCaption(AiBehaviorTree entry)
	{
		aiLabel.HEKOMMJMPNF((entry == null) ? string.Empty : entry.Name);
		DGNACEFECNH();
	}

	public void ClaimSlot()
	{
		int siblingIndex = base.EHEDDKHLIML().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().FLMBCEGJPBP<TeamSetupScreen>();
		teamSetupScreen.IKFLKONPJJA(siblingIndex);
	}

	public void RenderEntryName(AiBehaviorTree entry)
	{
		aiLabel.HEKOMMJMPNF((entry == null) ? string.Empty : entry.Name);
		DGNACEFECNH();
	}

	public void ShowEntryCaption(AiBehaviorTree entry)
	{
		aiLabel.HEKOMMJMPNF((entry == null) ? string.Empty : entry.Name);
		DGNACEFECNH();
	}

	public void ApplyEntryCaption(AiBehaviorTree entry)
	{
		aiLabel.HEKOMMJMPNF((entry == null) ? string.Empty : entry.Name);
		DGNACEFECNH();
	}

	public void ActivateSlot()
	{
		int siblingIndex = base.EHEDDKHLIML().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().FLMBCEGJPBP<TeamSetupScreen>();
		teamSetupScreen.IKFLKONPJJA(siblingIndex);
	}

	public void DisplayEntry(AiBehaviorTree entry)
	{
		aiLabel.HEKOMMJMPNF((entry == null) ? string.Empty : entry.Name);
		DGNACEFECNH();
	}

	public void ShiftSlotUp()
	{
		int siblingIndex = base.EHEDDKHLIML().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().FLMBCEGJPBP<TeamSetupScreen>();
		teamSetupScreen.MJCDLKAKOBM(siblingIndex);
	}

	public void ReserveSlot()
	{
		int siblingIndex = base.EHEDDKHLIML().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().FLMBCEGJPBP<TeamSetupScreen>();
		teamSetupScreen.IKFLKONPJJA(siblingIndex);
	}

	public void SetCaptionFromEntry(AiBehaviorTree entry)
	{
		aiLabel.HEKOMMJMPNF((entry == null) ? string.Empty : entry.Name);
		DGNACEFECNH();
	}

	public void ReleaseSlot()
	{
		int siblingIndex = base.EHEDDKHLIML().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().FLMBCEGJPBP<TeamSetupScreen>();
		teamSetupScreen.IKFLKONPJJA(siblingIndex);
	}

	public void OnEditButtonClick()
	{
		int siblingIndex = base.EHEDDKHLIML().GetSiblingIndex();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().FLMBCEGJPBP<TeamSetupScreen>();
		teamSetupScreen.IKFLKONPJJA(siblingIndex);
	}
}
