/*
 * Shows one AiBehaviorTree in a list row and routes the row's button clicks elsewhere. The
 * profile-style handlers fetch TeamSetupScreen from ServiceLocator and show the bound item's
 * profile. The other handlers fetch AISelectPanel from ServiceLocator2 and pass the item to one of
 * its Toggle methods. Some of these handlers first run the base remove handler. Every handler
 * reads the item through GetItem(), so a row acts on whatever entry it was last bound to.
 */
using UnityEngine;
using UnityEngine.UI;

public class AIListItem : ItemViewBase<AiBehaviorTree>
{
	/// <summary>
	/// Assigned in the inspector, and written only by the two bind methods.
	/// </summary>
	[SerializeField]
	private Text nameLabel = null;

	/// <summary>
	/// Each profile handler in this class, whatever its name, does the same thing: it opens
	/// TeamSetupScreen's profile for this row's item.
	/// </summary>
	public void OnAIEditorButtonClick()
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(GetItem());
	}

	/// <summary>
	/// The base call is non-virtual, so it runs the base remove handler and skips this class's
	/// override. That means no reassignment happens before ToggleAIDisable runs.
	/// </summary>
	protected override void OnDisableClick()
	{
		base.OnRemoveAIButtonClick();
		AISelectPanel aiSelectPanel = ServiceLocator2.GetInstance().Find<AISelectPanel>();
		aiSelectPanel.ToggleAIDisable(GetItem());
	}

	/// <summary>
	/// Hands the item to ToggleAIReassignment, which closes the panel if this item was already the
	/// selection.
	/// </summary>
	protected override void OnRemoveButtonClick()
	{
		base.OnRemoveAIButtonClick();
		AISelectPanel aiSelectPanel = ServiceLocator2.GetInstance().Find<AISelectPanel>();
		aiSelectPanel.ToggleAIReassignment(GetItem());
	}

	public void OnViewProfileClick()
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(GetItem());
	}

	public void OnInfoButtonClick()
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(GetItem());
	}

	/// <summary>
	/// Despite the handler's name, this calls the panel's rename toggle.
	/// </summary>
	public void OnApplyToTeamButtonClick()
	{
		AISelectPanel aiSelectPanel = ServiceLocator2.GetInstance().Find<AISelectPanel>();
		aiSelectPanel.ToggleAIRename(GetItem());
	}

	protected override void OnDisableAltClick()
	{
		base.OnRemoveAIButtonClick();
		AISelectPanel aiSelectPanel = ServiceLocator2.GetInstance().Find<AISelectPanel>();
		aiSelectPanel.ToggleAIDisable(GetItem());
	}

	/// <summary>
	/// Base binding runs first so that GetItem() returns the new entry when the name label is
	/// filled. The advanced toggle is then refreshed to match it.
	/// </summary>
	public override void BindEntry(AiBehaviorTree ai, int index)
	{
		base.BindEntry(ai, index);
		string text = GetItem().GetName();
		TextUtil.SetText(nameLabel, text);
		advancedToggle.UpdateState();
	}

	public void OnPurchaseClick()
	{
		AISelectPanel aiSelectPanel = ServiceLocator2.GetInstance().Find<AISelectPanel>();
		aiSelectPanel.ToggleAIPurchase(GetItem());
	}

	/// <summary>
	/// Runs the base remove step and then asks the panel to reassign. The other handlers that call
	/// base.OnRemoveAIButtonClick bypass this override, so they never trigger this reassignment a
	/// second time.
	/// </summary>
	protected override void OnRemoveAIButtonClick()
	{
		base.OnRemoveAIButtonClick();
		AISelectPanel aiSelectPanel = ServiceLocator2.GetInstance().Find<AISelectPanel>();
		aiSelectPanel.ToggleAIReassignment(GetItem());
	}

	public void OnViewProfileAltClick()
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(GetItem());
	}

	/// <summary>
	/// Every purchase handler here goes to the same panel method, ToggleAIPurchase.
	/// </summary>
	public void OnPurchaseAltClick()
	{
		AISelectPanel aiSelectPanel = ServiceLocator2.GetInstance().Find<AISelectPanel>();
		aiSelectPanel.ToggleAIPurchase(GetItem());
	}

	/// <summary>
	/// Goes through base.BindEntry rather than a compact base variant, so compact and full binding
	/// leave the row in the same state.
	/// </summary>
	public override void BindEntryCompact(AiBehaviorTree ai, int index)
	{
		base.BindEntry(ai, index);
		string text = GetItem().GetName();
		TextUtil.SetText(nameLabel, text);
		advancedToggle.UpdateState();
	}

	public void OnInfoAltClick()
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(GetItem());
	}

	public void OnInfoAltClickTwo()
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(GetItem());
	}

	public void OnProfileClick()
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(GetItem());
	}

	public void OnPurchaseTwoClick()
	{
		AISelectPanel aiSelectPanel = ServiceLocator2.GetInstance().Find<AISelectPanel>();
		aiSelectPanel.ToggleAIPurchase(GetItem());
	}

	public void OnProfileTwoClick()
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(GetItem());
	}

	public void OnProfileThreeClick()
	{
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(GetItem());
	}
}
