/// <summary>
/// Shows the profile of CurrentAI on TeamSetupScreen, which is fetched from ServiceLocator, after
/// first running one of two base clearing steps. The variants differ only in which base step they
/// run. ShowSlotProfile, OnHover, OnDrag and OnDrop use ClearSelectionIfEditable, while OnEnable,
/// OnClick and OnFocus use ClearSelectionOnRelease. The two clearing overrides also show the
/// profile after their own base call. Because the variants call the base members non-virtually,
/// they bypass these overrides, so each variant calls ShowAIProfile only once itself.
/// </summary>
public class AISlotView : AIViewer
{
	public override void ShowSlotProfile()
	{
		base.ClearSelectionIfEditable();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(CurrentAI);
	}

	public override void ShowSlotProfileOnEnable()
	{
		base.ClearSelectionOnRelease();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(CurrentAI);
	}

	public override void ClearSelectionOnRelease()
	{
		base.ClearSelectionOnRelease();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(CurrentAI);
	}

	public override void ShowSlotProfileOnClick()
	{
		base.ClearSelectionOnRelease();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(CurrentAI);
	}

	public override void ClearSelectionIfEditable()
	{
		base.ClearSelectionIfEditable();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(CurrentAI);
	}

	public override void ShowSlotProfileOnFocus()
	{
		base.ClearSelectionOnRelease();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(CurrentAI);
	}

	public override void ShowSlotProfileOnHover()
	{
		base.ClearSelectionIfEditable();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(CurrentAI);
	}

	public override void ShowSlotProfileOnDrag()
	{
		base.ClearSelectionIfEditable();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(CurrentAI);
	}

	public override void ShowSlotProfileOnDrop()
	{
		base.ClearSelectionIfEditable();
		TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
		teamSetupScreen.ShowAIProfile(CurrentAI);
	}
}
