/*
 * Binds a tutorial mission to a match setup. The constructor copies the mission's ID and builds
 * the two team setups from its Steps and TargetSelector, and the Mission-returning overrides look
 * that ID up again through a TutorialMissionManager accessor, forwarding the refresh flag. Each
 * bot lookup routes one team index to a SingletonHolder accessor's FindById and every other index
 * to the base FindBot. The overrides differ only in which index they intercept (0 or 1), which
 * holder accessor they use, and whether they pass true or false as FindById's second argument.
 */
using System;

[Serializable]
public class ObjectResultView : ScoredBehaviorBase
{
	/// <summary>
	/// For team 0 the useFallback argument is ignored and true is passed to FindById; any other
	/// team, for example team 1, falls through to the base FindBot with useFallback unchanged.
	/// </summary>
	public override AiBehaviorTree ReadPrimaryTrue(int teamIndex, int botId, bool useFallback = true)
	{
		if (teamIndex == 0)
		{
			return SingletonHolder.FetchInstanceFive().FindById(botId, true);
		}
		return base.FindBot(teamIndex, botId, useFallback);
	}

	/// <summary>
	/// The mission is read only here: later lookups go by MissionId alone, not by the object passed
	/// in, and a null mission throws at the first assignment.
	/// </summary>
	public ObjectResultView(TutorialMission mission)
	{
		MissionId = mission.ID;
		Team1 = new Match.TeamSetup2(mission.Steps);
		Team2 = new Match.TeamSetup2(mission.TargetSelector);
	}

	public override Mission ReadSnapshotDefault(bool refresh = false)
	{
		return TutorialMissionManager.ResolveManager().FindById(MissionId, refresh);
	}

	public override Mission ReadSnapshotFromCurrent(bool refresh = false)
	{
		return TutorialMissionManager.Instance.FindById(MissionId, refresh);
	}

	public override Mission ReadSnapshotFromFlags(bool refresh = false)
	{
		return TutorialMissionManager.GetCurrentManager().FindById(MissionId, refresh);
	}

	/// <summary>
	/// Routes the same way as ReadPrimaryTrue, but passes false as FindById's second argument.
	/// </summary>
	public override AiBehaviorTree ReadPrimaryFalse(int teamIndex, int botId, bool useFallback = true)
	{
		if (teamIndex == 0)
		{
			return SingletonHolder.Instance.FindById(botId, false);
		}
		return base.FindBot(teamIndex, botId, useFallback);
	}

	/// <summary>
	/// Resolves through the Instance property, as ReadSnapshotFromCurrent does, and forwards
	/// refresh unchanged.
	/// </summary>
	public override Mission CreateMission(bool refresh = false)
	{
		return TutorialMissionManager.Instance.FindById(MissionId, refresh);
	}

	public override AiBehaviorTree ReadSecondaryTrue(int teamIndex, int botId, bool useFallback = true)
	{
		if (teamIndex == 0)
		{
			return SingletonHolder.FetchInstanceOne().FindById(botId, true);
		}
		return base.FindBot(teamIndex, botId, useFallback);
	}

	public override AiBehaviorTree ReadTertiaryTrue(int teamIndex, int botId, bool useFallback = true)
	{
		if (teamIndex == 0)
		{
			return SingletonHolder.FetchInstanceOne().FindById(botId, true);
		}
		return base.FindBot(teamIndex, botId, useFallback);
	}

	public override AiBehaviorTree ReadQuaternaryTrue(int teamIndex, int botId, bool useFallback = true)
	{
		if (teamIndex == 0)
		{
			return SingletonHolder.Instance.FindById(botId, true);
		}
		return base.FindBot(teamIndex, botId, useFallback);
	}

	public override AiBehaviorTree ReadPrimaryReversed(int teamIndex, int botId, bool useFallback = true)
	{
		if (teamIndex == 0)
		{
			return SingletonHolder.FetchInstanceFive().FindById(botId, false);
		}
		return base.FindBot(teamIndex, botId, useFallback);
	}

	/// <summary>
	/// Intercepts team 1 instead of team 0, so the holder supplies team 1's bots while team 0 goes
	/// to the base implementation; the other overrides call base.FindBot directly and so never pass
	/// through this team-1 rule.
	/// </summary>
	public override AiBehaviorTree FindBot(int teamIndex, int botId, bool useFallback = true)
	{
		if (teamIndex == 1)
		{
			return SingletonHolder.Instance.FindById(botId, true);
		}
		return base.FindBot(teamIndex, botId, useFallback);
	}

	public override AiBehaviorTree ReadRootFalse(int teamIndex, int botId, bool useFallback = true)
	{
		if (teamIndex == 0)
		{
			return SingletonHolder.FetchInstanceFour().FindById(botId, false);
		}
		return base.FindBot(teamIndex, botId, useFallback);
	}

	public override Mission ReadSnapshotFromPeb(bool refresh = false)
	{
		return TutorialMissionManager.GetManager().FindById(MissionId, refresh);
	}

	public override AiBehaviorTree ReadDirectRoot(int teamIndex, int botId, bool useFallback = true)
	{
		if (teamIndex == 1)
		{
			return SingletonHolder.FetchInstanceThree().FindById(botId, true);
		}
		return base.FindBot(teamIndex, botId, useFallback);
	}

	public override Mission ReadSnapshotFromKovo(bool refresh = false)
	{
		return TutorialMissionManager.LookupManager().FindById(MissionId, refresh);
	}

	public override AiBehaviorTree ReadDirectCmc(int teamIndex, int botId, bool useFallback = true)
	{
		if (teamIndex == 1)
		{
			return SingletonHolder.FetchInstanceTwo().FindById(botId, true);
		}
		return base.FindBot(teamIndex, botId, useFallback);
	}

	public override AiBehaviorTree ReadDirectBlde(int teamIndex, int botId, bool useFallback = true)
	{
		if (teamIndex == 1)
		{
			return SingletonHolder.FetchInstanceSix().FindById(botId, true);
		}
		return base.FindBot(teamIndex, botId, useFallback);
	}
}
