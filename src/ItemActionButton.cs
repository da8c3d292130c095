/*
 * Launches the bound tutorial mission through MatchController2 from many entry points. Every
 * override runs the base class click logic, reads the bound mission as a TutorialMission and
 * passes it to PlayTutorialMission with two flags. Handlers differ only in those flags, and the
 * ones named Uncounted pass false as the last flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemActionButton : MissionItemBase<TutorialMission>
{
	/// <summary>
	/// base.OnClick reaches the base class implementation, not the OnClick override in this class,
	/// so each handler starts the tutorial only once.
	/// </summary>
	public override void ApplyFirstItem()
	{
		base.OnClick();
		TutorialMission tutorialMission = base.GetMission() as TutorialMission;
		MatchController2.Instance.PlayTutorialMission(tutorialMission, false, true);
	}

	/// <summary>
	/// Same as ApplyFirstItem except that the last flag is false.
	/// </summary>
	public override void ApplyFirstItemUncounted()
	{
		base.OnClick();
		TutorialMission tutorialMission = base.GetMission() as TutorialMission;
		MatchController2.Instance.PlayTutorialMission(tutorialMission, false, false);
	}

	public override void ApplySecondItem()
	{
		base.OnClick();
		TutorialMission tutorialMission = base.GetMission() as TutorialMission;
		MatchController2.Instance.PlayTutorialMission(tutorialMission, false, true);
	}

	public override void ApplySecondItemUncounted()
	{
		base.OnClick();
		TutorialMission tutorialMission = base.GetMission() as TutorialMission;
		MatchController2.Instance.PlayTutorialMission(tutorialMission, false, false);
	}

	/// <summary>
	/// Only this click path and ApplyThirdItemUncounted pass true as the second flag, and this one
	/// passes true for both flags.
	/// </summary>
	public override void OnClick()
	{
		base.OnClick();
		TutorialMission tutorialMission = base.GetMission() as TutorialMission;
		MatchController2.Instance.PlayTutorialMission(tutorialMission, true, true);
	}

	public override void ApplyThirdItemUncounted()
	{
		base.OnClick();
		TutorialMission tutorialMission = base.GetMission() as TutorialMission;
		MatchController2.Instance.PlayTutorialMission(tutorialMission, true, false);
	}

	/// <summary>
	/// Passes the same flags as ApplyFirstItem, unlike ApplyThirdItemUncounted above, which also
	/// sets the second flag.
	/// </summary>
	public override void ApplyThirdItem()
	{
		base.OnClick();
		TutorialMission tutorialMission = base.GetMission() as TutorialMission;
		MatchController2.Instance.PlayTutorialMission(tutorialMission, false, true);
	}

	public override void ApplyFourthItem()
	{
		base.OnClick();
		TutorialMission tutorialMission = base.GetMission() as TutorialMission;
		MatchController2.Instance.PlayTutorialMission(tutorialMission, false, true);
	}

	public override void ApplyFifthItem()
	{
		base.OnClick();
		TutorialMission tutorialMission = base.GetMission() as TutorialMission;
		MatchController2.Instance.PlayTutorialMission(tutorialMission, false, true);
	}

	public override void ApplySixthItemUncounted()
	{
		base.OnClick();
		TutorialMission tutorialMission = base.GetMission() as TutorialMission;
		MatchController2.Instance.PlayTutorialMission(tutorialMission, false, false);
	}

	public override void ApplySeventhItem()
	{
		base.OnClick();
		TutorialMission tutorialMission = base.GetMission() as TutorialMission;
		MatchController2.Instance.PlayTutorialMission(tutorialMission, false, true);
	}
}
