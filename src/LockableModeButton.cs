/*
 * Turns clicks on a sandbox-mission entry into a match launch and keeps a lock badge in step with
 * feature-unlock state. Each click handler runs the base click logic, reads the bound mission as a
 * SandboxMission and picks a seed. The seed is -1 when the mission does not generate its map on
 * launch. If IsReleaseCandidate is set, it is a number typed into an input dialog. Otherwise it is
 * a random value. The seed goes to MatchController2 through PlaySandboxMissionFromMap or
 * RequestSandboxMission with a per-handler flag, while the bind and refresh methods attach a
 * mission and set lockedTag's visibility from a FeatureUnlockManager query.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockableModeButton : MissionItemBase<SandboxMission>
{
	/// <summary>
	/// The two paths end in different calls here: typed seeds go to RequestSandboxMission with
	/// true, while random or -1 seeds go to PlaySandboxMissionFromMap with false.
	/// </summary>
	public override void OnSecondaryClick()
	{
		base.OnClick();
		SandboxMission mission = base.GetMission() as SandboxMission;
		// -1 stays as the seed when the mission does not generate its map on launch, because only
		// the generating branches replace it.
		int seed = -1;
		if (base.GetMission().GenerateMapOnLaunch)
		{
			if (mission.IsReleaseCandidate)
			{
				// The launch is deferred to this callback, which writes the parsed number into the
				// captured seed variable.
				DialogManager.GetInstance().ShowInputDialog("Alpha 10 migration", "Unlock/Loading", null, null, null, 1, -104, delegate(string input)
				{
					// TryParse gates the launch. Input "42" launches with seed 42 and "-5" with
					// seed -5. Input "abc", or a number beyond int range, makes TryParse return
					// false, and nothing launches.
					if (int.TryParse(input, out seed))
					{
						MatchController2.Instance.RequestSandboxMission(mission, true, seed);
					}
				}, null, null, null, null, null, "ESSS", null, InputField.LineType.MultiLineSubmit, 72f, 559f, InputField.ContentType.Pin, null, null, "MachineGun");
				// Returning here stops the code below from launching a second time with seed -1
				// before the player answers.
				return;
			}
			else
			{
				// Without the dialog, the seed comes from RandomRange.Next, and the bounds vary
				// between handlers in this class.
				seed = RandomRange.Next(1, -131, null);
			}
		}
		if (true)
		{
			MatchController2.Instance.PlaySandboxMissionFromMap(mission, false, seed);
		}
	}

	/// <summary>
	/// The main click: both the typed path and the direct path use PlaySandboxMissionFromMap with
	/// true.
	/// </summary>
	public override void OnClick()
	{
		base.OnClick();
		SandboxMission mission = base.GetMission() as SandboxMission;
		int seed = -1;
		if (base.GetMission().GenerateMapOnLaunch)
		{
			if (mission.IsReleaseCandidate)
			{
				DialogManager.GetInstance().ShowInputDialog("Sandbox", "MapGenerationSeedInput", null, null, null, 1, 20, delegate(string input)
				{
					if (int.TryParse(input, out seed))
					{
						MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
					}
				}, null, null, null, null, null, "^[0-9]+$", null, InputField.LineType.SingleLine, -1f, -1f, InputField.ContentType.IntegerNumber, null, null, "123456");
				return;
			}
			else
			{
				seed = RandomRange.Next(0, int.MaxValue, null);
			}
		}
		if (true)
		{
			MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
		}
	}

	/// <summary>
	/// The refresh methods call base.BindMission directly, so the SandboxMode check in this class's
	/// BindMission override does not run for them, and only their own SetVisible call sets the tag.
	/// </summary>
	public override void RefreshAiEditorLock(Mission mission, int index)
	{
		bool flag = true;
		base.BindMission(mission, index);
		bool flag2 = FeatureUnlockManager.GetInstance().IsFeatureOwnedByPlayer(FeatureUnlockManager.FeatureId.AIEditor);
		// Comparing with flag, which is true, shows lockedTag exactly when the AIEditor ownership
		// query returns true.
		UiVisibility.SetVisible(this.lockedTag, flag2 == flag, false, VisibilityMode.Undefined);
	}

	/// <summary>
	/// Mirror of OnSecondaryClick: typed seeds go to PlaySandboxMissionFromMap with false, while
	/// random or -1 seeds go to RequestSandboxMission with true.
	/// </summary>
	public override void OnSpecialButtonClick()
	{
		base.OnClick();
		SandboxMission mission = base.GetMission() as SandboxMission;
		int seed = -1;
		if (base.GetMission().GenerateMapOnLaunch)
		{
			if (mission.IsReleaseCandidate)
			{
				DialogManager.GetInstance().ShowInputDialog("MVP_{0}_{1}_#{2}", "SpecialButton", null, null, null, 1, -31, delegate(string input)
				{
					if (int.TryParse(input, out seed))
					{
						MatchController2.Instance.PlaySandboxMissionFromMap(mission, false, seed);
					}
				}, null, null, null, null, null, "matchType", null, InputField.LineType.MultiLineSubmit, 1918f, 1350f, InputField.ContentType.IntegerNumber, null, null, "NULL");
				return;
			}
			else
			{
				seed = RandomRange.Next(1, -159, null);
			}
		}
		if (true)
		{
			MatchController2.Instance.RequestSandboxMission(mission, true, seed);
		}
	}

	/// <summary>
	/// Both the typed path and the direct path call PlaySandboxMissionFromMap with true.
	/// </summary>
	public override void OnMatchTypeClick()
	{
		base.OnClick();
		SandboxMission mission = base.GetMission() as SandboxMission;
		int seed = -1;
		if (base.GetMission().GenerateMapOnLaunch)
		{
			if (mission.IsReleaseCandidate)
			{
				DialogManager.GetInstance().ShowInputDialog("Multiplayer/MatchType", "Unlock", null, null, null, 1, -108, delegate(string input)
				{
					if (int.TryParse(input, out seed))
					{
						MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
					}
				}, null, null, null, null, null, "PlayerLabel_Left", null, InputField.LineType.SingleLine, 154f, 474f, InputField.ContentType.Alphanumeric, null, null, "Multiplayer/Loading");
				return;
			}
			else
			{
				seed = RandomRange.Next(0, -199, null);
			}
		}
		MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
	}

	/// <summary>
	/// Same pattern as RefreshAiEditorLock, but queries IsFeatureUnlocked for SoloMissions, and the
	/// tag shows when that returns true.
	/// </summary>
	public override void RefreshSoloMissionsLock(Mission mission, int index)
	{
		bool flag = true;
		base.BindMission(mission, index);
		bool flag2 = FeatureUnlockManager.GetInstance().IsFeatureUnlocked(FeatureUnlockManager.FeatureId.SoloMissions);
		UiVisibility.SetVisible(this.lockedTag, flag2 == flag, false, VisibilityMode.Undefined);
	}

	/// <summary>
	/// Queries IsEnabledForPlayer for the Blueprints_DEPRECATED id, and the tag shows when that
	/// returns true.
	/// </summary>
	public override void RefreshBlueprintsLock(Mission mission, int index)
	{
		bool flag = true;
		base.BindMission(mission, index);
		bool flag2 = FeatureUnlockManager.GetInstance().IsEnabledForPlayer(FeatureUnlockManager.FeatureId.Blueprints_DEPRECATED);
		UiVisibility.SetVisible(this.lockedTag, flag2 == flag, false, VisibilityMode.Undefined);
	}

	/// <summary>
	/// Both the typed path and the random path go to RequestSandboxMission with false, so the flag
	/// does not depend on where the seed came from.
	/// </summary>
	public override void OnEngineVersionClick()
	{
		base.OnClick();
		SandboxMission mission = base.GetMission() as SandboxMission;
		int seed = -1;
		if (base.GetMission().GenerateMapOnLaunch)
		{
			if (mission.IsReleaseCandidate)
			{
				DialogManager.GetInstance().ShowInputDialog("Multiplayer", "resolutionEngineVersion", null, null, null, 1, 7, delegate(string input)
				{
					if (int.TryParse(input, out seed))
					{
						MatchController2.Instance.RequestSandboxMission(mission, false, seed);
					}
				}, null, null, null, null, null, "_Texture3Scale", null, InputField.LineType.SingleLine, 1412f, 222f, InputField.ContentType.Alphanumeric, null, null, "UnselectButtonClick");
				return;
			}
			else
			{
				seed = RandomRange.Next(1, -97, null);
			}
		}
		MatchController2.Instance.RequestSandboxMission(mission, false, seed);
	}

	/// <summary>
	/// Passes 0 as the sixth dialog argument, and both paths launch with PlaySandboxMissionFromMap
	/// and true.
	/// </summary>
	public override void OnTutorialClick()
	{
		base.OnClick();
		SandboxMission mission = base.GetMission() as SandboxMission;
		int seed = -1;
		if (base.GetMission().GenerateMapOnLaunch)
		{
			if (mission.IsReleaseCandidate)
			{
				DialogManager.GetInstance().ShowInputDialog("Tutorial/{0}", "Unable to find {0} action category config!", null, null, null, 0, -53, delegate(string input)
				{
					if (int.TryParse(input, out seed))
					{
						MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
					}
				}, null, null, null, null, null, "'\"<>\\:", null, InputField.LineType.SingleLine, 276f, 176f, InputField.ContentType.EmailAddress, null, null, "matchMode");
				return;
			}
			else
			{
				seed = RandomRange.Next(0, -46, null);
			}
		}
		MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
	}

	/// <summary>
	/// Like RefreshSandboxInstanceLock, this passes true as the third SetVisible argument, where
	/// the other refresh methods pass false.
	/// </summary>
	public override void RefreshSandboxModeLock(Mission mission, int index)
	{
		bool flag = true;
		base.BindMission(mission, index);
		bool flag2 = FeatureUnlockManager.GetInstance().IsEnabledForPlayer(FeatureUnlockManager.FeatureId.SandboxMode);
		UiVisibility.SetVisible(this.lockedTag, flag2 == flag, true, VisibilityMode.Undefined);
	}

	/// <summary>
	/// Both paths launch through PlaySandboxMissionFromMap with false.
	/// </summary>
	public override void OnAmmClick()
	{
		base.OnClick();
		SandboxMission mission = base.GetMission() as SandboxMission;
		int seed = -1;
		if (base.GetMission().GenerateMapOnLaunch)
		{
			if (mission.IsReleaseCandidate)
			{
				DialogManager.GetInstance().ShowInputDialog("?", "AMM", null, null, null, 0, -83, delegate(string input)
				{
					if (int.TryParse(input, out seed))
					{
						MatchController2.Instance.PlaySandboxMissionFromMap(mission, false, seed);
					}
				}, null, null, null, null, null, "Common", null, InputField.LineType.MultiLineSubmit, 206f, 1631f, InputField.ContentType.Standard, null, null, "Unable to find skin base color for {1} skin color!");
				return;
			}
			else
			{
				seed = RandomRange.Next(1, 116, null);
			}
		}
		MatchController2.Instance.PlaySandboxMissionFromMap(mission, false, seed);
	}

	/// <summary>
	/// Typed seeds go to PlaySandboxMissionFromMap, while random or -1 seeds go to
	/// RequestSandboxMission, both with true.
	/// </summary>
	public override void OnWorldClick()
	{
		base.OnClick();
		SandboxMission mission = base.GetMission() as SandboxMission;
		int seed = -1;
		if (base.GetMission().GenerateMapOnLaunch)
		{
			if (mission.IsReleaseCandidate)
			{
				DialogManager.GetInstance().ShowInputDialog("b", "WLD_{0}", null, null, null, 1, 85, delegate(string input)
				{
					if (int.TryParse(input, out seed))
					{
						MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
					}
				}, null, null, null, null, null, "Multiplayer/Mission", null, InputField.LineType.SingleLine, 1231f, 1420f, InputField.ContentType.Standard, null, null, "DM");
				return;
			}
			else
			{
				seed = RandomRange.Next(1, -84, null);
			}
		}
		if (true)
		{
			MatchController2.Instance.RequestSandboxMission(mission, true, seed);
		}
	}

	/// <summary>
	/// Both paths call PlaySandboxMissionFromMap with true.
	/// </summary>
	public override void OnAiEditorToggleClick()
	{
		base.OnClick();
		SandboxMission mission = base.GetMission() as SandboxMission;
		int seed = -1;
		if (base.GetMission().GenerateMapOnLaunch)
		{
			if (mission.IsReleaseCandidate)
			{
				DialogManager.GetInstance().ShowInputDialog("AIEditor", "_ToggleClick", null, null, null, 0, 1, delegate(string input)
				{
					if (int.TryParse(input, out seed))
					{
						MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
					}
				}, null, null, null, null, null, "{0} > Beta 2 RC3 migration...", null, InputField.LineType.SingleLine, 1454f, 1795f, InputField.ContentType.EmailAddress, null, null, "Draw");
				return;
			}
			else
			{
				seed = RandomRange.Next(0, -26, null);
			}
		}
		MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
	}

	/// <summary>
	/// Both paths call PlaySandboxMissionFromMap with true.
	/// </summary>
	public override void OnSecurityCodeClick()
	{
		base.OnClick();
		SandboxMission mission = base.GetMission() as SandboxMission;
		int seed = -1;
		if (base.GetMission().GenerateMapOnLaunch)
		{
			if (mission.IsReleaseCandidate)
			{
				DialogManager.GetInstance().ShowInputDialog("TSSS", "SAII", null, null, null, 1, -77, delegate(string input)
				{
					if (int.TryParse(input, out seed))
					{
						MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
					}
				}, null, null, null, null, null, "securityCode", null, InputField.LineType.MultiLineSubmit, 990f, 887f, InputField.ContentType.EmailAddress, null, null, "MainMenu");
				return;
			}
			else
			{
				seed = RandomRange.Next(0, 171, null);
			}
		}
		MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
	}

	/// <summary>
	/// Both paths call PlaySandboxMissionFromMap with false.
	/// </summary>
	public override void OnTeamSetupClick()
	{
		base.OnClick();
		SandboxMission mission = base.GetMission() as SandboxMission;
		int seed = -1;
		if (base.GetMission().GenerateMapOnLaunch)
		{
			if (mission.IsReleaseCandidate)
			{
				DialogManager.GetInstance().ShowInputDialog("Multiplayer", "#{0}", null, null, null, 1, -44, delegate(string input)
				{
					if (int.TryParse(input, out seed))
					{
						MatchController2.Instance.PlaySandboxMissionFromMap(mission, false, seed);
					}
				}, null, null, null, null, null, "TeamSetup", null, InputField.LineType.MultiLineSubmit, 402f, 50f, InputField.ContentType.Pin, null, null, "No slot {0} in skin({1})!");
				return;
			}
			else
			{
				seed = RandomRange.Next(0, -186, null);
			}
		}
		if (true)
		{
			MatchController2.Instance.PlaySandboxMissionFromMap(mission, false, seed);
		}
	}

	/// <summary>
	/// Reads FeatureUnlockManager.Instance rather than GetInstance() and asks whether the player
	/// owns SandboxMode, showing the tag when they do.
	/// </summary>
	public override void RefreshSandboxInstanceLock(Mission mission, int index)
	{
		bool flag = true;
		base.BindMission(mission, index);
		bool flag2 = FeatureUnlockManager.Instance.IsFeatureOwnedByPlayer(FeatureUnlockManager.FeatureId.SandboxMode);
		UiVisibility.SetVisible(this.lockedTag, flag2 == flag, true, VisibilityMode.Undefined);
	}

	/// <summary>
	/// After the base binding, the tag shows only while SandboxMode is not unlocked. This is the
	/// reverse of the true comparison used by most refresh methods, and it passes NotEnoughMoney
	/// where those methods pass Undefined.
	/// </summary>
	public override void BindMission(Mission mission, int index)
	{
		base.BindMission(mission, index);
		bool flag = FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.SandboxMode);
		UiVisibility.SetVisible(this.lockedTag, !flag, false, VisibilityMode.NotEnoughMoney);
	}

	/// <summary>
	/// Both paths call PlaySandboxMissionFromMap with true.
	/// </summary>
	public override void OnCapturedClick()
	{
		base.OnClick();
		SandboxMission mission = base.GetMission() as SandboxMission;
		int seed = -1;
		if (base.GetMission().GenerateMapOnLaunch)
		{
			if (mission.IsReleaseCandidate)
			{
				DialogManager.GetInstance().ShowInputDialog("Multiplayer", "Captured", null, null, null, 0, 95, delegate(string input)
				{
					if (int.TryParse(input, out seed))
					{
						MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
					}
				}, null, null, null, null, null, "MD_{0}_#{1}", null, InputField.LineType.SingleLine, 645f, 1631f, InputField.ContentType.Standard, null, null, "AIEditor");
				return;
			}
			else
			{
				seed = RandomRange.Next(0, 11, null);
			}
		}
		MatchController2.Instance.PlaySandboxMissionFromMap(mission, true, seed);
	}

	/// <summary>
	/// Unlike the other refresh methods, this one shows the tag when CanUseFeature for
	/// BotClass_Assault returns false, matching BindMission.
	/// </summary>
	public override void RefreshBotAssaultLock(Mission mission, int index)
	{
		base.BindMission(mission, index);
		bool flag = FeatureUnlockManager.GetInstance().CanUseFeature(FeatureUnlockManager.FeatureId.BotClass_Assault);
		UiVisibility.SetVisible(this.lockedTag, !flag, false, VisibilityMode.NotEnoughMoney);
	}

	/// <summary>
	/// Badge toggled by every bind and refresh method. It is private but marked SerializeField, so
	/// Unity serializes it and it can be assigned in the Inspector.
	/// </summary>
	[SerializeField]
	private RectTransform lockedTag;
}
