/*
 * Represents one campaign mission, identified by a chapter (the inherited SlotCount) and a Level
 * number, and serialized to JSON under the key "MN". It decides whether the mission can be
 * selected by asking the owning CampaignManager, reached through StorageManager. It fills
 * TextLabel tables, keys and arguments for the various UI slots, and the choice of key depends on
 * whether this is the chapter's last level. Result methods let the base class record the outcome,
 * then forward wins to MatchResultReporter. The chapter length is read from the shared game
 * config's CampaignChapterLevelCount, so IsFinalLevel and HasCompletedCampaign follow that
 * setting.
 */
using System;
using ColorPalette;
using Newtonsoft.Json;

[Serializable]
public class CampaignLevel : ModeSelectedObject, IComparable<CampaignLevel>
{
	/// <summary>
	/// Together with SlotCount this forms the mission's identity, which GetIdText, CompareTo and
	/// the manager lookups use.
	/// </summary>
	[JsonProperty("MN")]
	public int Level;

	public override void ApplyErrorColor(TextLabel label)
	{
		AppendAccountRequirement(label);
	}

	public override void AppendAccountNotice(TextLabel label)
	{
		AppendAccountRequirement(label);
	}

	public bool HasCompletedCampaign()
	{
		// True once Level reaches or passes the configured chapter length. With a count of 10,
		// levels 10 and above qualify.
		return Level >= SharedConfigManager.GetInstance().GetGameConfig().CampaignChapterLevelCount;
	}

	protected override string DescribeGoogleListener()
	{
		return string.Format("Google GVR Listener", SlotCount, Level);
	}

	/// <summary>
	/// A mission that has already been won is always selectable. Otherwise a non-final level opens
	/// in chapter 1, or once the previous chapter is completed. The final level opens once its own
	/// chapter has at least count-1 completed missions. For example, with 10 levels per chapter,
	/// level 10 of chapter 3 needs 9 completions in chapter 3.
	/// </summary>
	public override bool IsSelectable()
	{
		CampaignManager manager = StorageManager as CampaignManager;
		if (HasVictoryEntries())
		{
			return true;
		}
		if (!IsFinalLevel())
		{
			if (SlotCount == 1)
			{
				return true;
			}
			// Chapter N's regular levels unlock when CampaignManager.IsModeCompleted(N-1) finds a
			// victory on chapter N-1's final level.
			return manager.IsModeCompleted(SlotCount - 1);
		}
		int completedCount = manager.CountCompletedForMode(SlotCount);
		return completedCount >= SharedConfigManager.Instance.GameConfig.CampaignChapterLevelCount - 1;
	}

	public override void ApplyArenaName(TextLabel label)
	{
		AppendCampaignLevel(label);
	}

	public CampaignLevel()
	{
	}

	/// <summary>
	/// Copies the base state first, then Level. The source is cast with as, so it is expected to be
	/// a CampaignLevel; the restore, load and plain copy overrides below follow the same steps.
	/// </summary>
	public override void CopyLevelFrom(StorableObject source, bool overwrite = false)
	{
		base.CopyFrom(source, overwrite);
		CampaignLevel campaignLevel = source as CampaignLevel;
		Level = campaignLevel.Level;
	}

	protected override string DescribePlatform()
	{
		return string.Format("Platform", SlotCount, Level);
	}

	public bool IsFinalLevel()
	{
		return Level >= SharedConfigManager.Instance.GameConfig.CampaignChapterLevelCount;
	}

	public override void RestoreLevelFrom(StorableObject source, bool overwrite = false)
	{
		base.CopyFrom(source, overwrite);
		CampaignLevel campaignLevel = source as CampaignLevel;
		Level = campaignLevel.Level;
	}

	public override void LoadLevelFrom(StorableObject source, bool overwrite = false)
	{
		base.CopyFrom(source, overwrite);
		CampaignLevel campaignLevel = source as CampaignLevel;
		Level = campaignLevel.Level;
	}

	/// <summary>
	/// Lets the base class record the outcome, then submits only wins to MatchResultReporter with
	/// chapter, level, duration and both scores. This variant passes false where
	/// ReportMissionResult passes true.
	/// </summary>
	public override void SubmitLevelResult(bool won, long duration, int score, int opponentScore)
	{
		base.ReportMissionResult(won, duration, score, opponentScore);
		if (won)
		{
			MatchResultReporter.GetInstance().SubmitCampaignMissionResult(GetVictorySide(), ID, SlotCount, Level, duration, score, opponentScore, false, null);
		}
	}

	/// <summary>
	/// For a non-final level, the key takes the level number as its single argument. The final
	/// level uses a key without arguments.
	/// </summary>
	public void AppendBotConfigWarning(TextLabel label)
	{
		label.SetTable("In-game browser");
		if (!IsFinalLevel())
		{
			label.SetKey("Fixing player {0} bot config size ({1} < {2})", true);
			label.SetArguments(new string[] { Level.ToString() });
		}
		else
		{
			label.SetKey("InvalidAINameError", true);
		}
	}

	public override void AppendAccountPrompt(TextLabel label)
	{
		AppendAccountRequirement(label);
	}

	/// <summary>
	/// Shared by the intro subtitle, the match list title and the game screen subtitle. Regular
	/// levels show their number through the "Level" key, and the final level uses "FinalLevel"
	/// instead.
	/// </summary>
	public void AppendCampaignLevel(TextLabel label)
	{
		label.SetTable("Campaign");
		if (!IsFinalLevel())
		{
			label.SetKey("Level", false);
			label.SetArguments(new string[] { Level.ToString() });
		}
		else
		{
			label.SetKey("FinalLevel", true);
		}
	}

	public override void SubmitCampaignResult(bool won, long duration, int score, int opponentScore)
	{
		base.ReportMissionResult(won, duration, score, opponentScore);
		if (won)
		{
			MatchResultReporter.Instance.SubmitCampaignMissionResult(GetVictorySide(), ID, SlotCount, Level, duration, score, opponentScore, false, null);
		}
	}

	/// <summary>
	/// Used by the error color, account notice and account prompt overrides. It has the same
	/// final-level split as AppendCampaignLevel.
	/// </summary>
	public void AppendAccountRequirement(TextLabel label)
	{
		label.SetTable("");
		if (!IsFinalLevel())
		{
			label.SetKey("Account", true);
			label.SetArguments(new string[] { Level.ToString() });
		}
		else
		{
			label.SetKey("OBS_game", false);
		}
	}

	/// <summary>
	/// Orders by SlotCount*10 + Level. Chapter 2 level 3 gives 23, so it sorts before chapter 3
	/// level 1, which gives 31.
	/// </summary>
	public int CompareTo(CampaignLevel other)
	{
		return (SlotCount * 10 + Level).CompareTo(other.SlotCount * 10 + other.Level);
	}

	protected override string DescribeTitle()
	{
		return string.Format("PlayerAccountRequiredDisclaimer", SlotCount, Level);
	}

	public override void ApplyIntroTitle(TextLabel label)
	{
		AppendChapter(label);
	}

	/// <summary>
	/// Produces an analytics name such as "Chapter 2 - Level 5" for SlotCount 2, Level 5.
	/// </summary>
	protected override string AnalyticsName()
	{
		return string.Format("Chapter {0} - Level {1}", SlotCount, Level);
	}

	public override void ApplyIntroSubtitle(TextLabel label)
	{
		AppendCampaignLevel(label);
	}

	protected override string DescribeMissingSlot()
	{
		return string.Format("No slot {0} in skin({1})!", SlotCount, Level);
	}

	public override void AppendBotConfigText(TextLabel label)
	{
		AppendBotConfigWarning(label);
	}

	/// <summary>
	/// Labels with the chapter number taken from SlotCount. Used for the intro title and the game
	/// screen title.
	/// </summary>
	private void AppendChapter(TextLabel label)
	{
		label.SetTable("Campaign");
		label.SetKey("Chapter", false);
		label.SetArguments(new string[] { SlotCount.ToString() });
	}

	/// <summary>
	/// Unlike the other label helpers, this one branches on HasCompletedCampaign. It passes Level
	/// as the argument until the configured chapter length is reached.
	/// </summary>
	public void AppendMultiplayerJoin(TextLabel label)
	{
		label.SetTable("JoinMultiplayerMatch: matchID={0}");
		if (!HasCompletedCampaign())
		{
			label.SetKey("CategoryWrap", false);
			label.SetArguments(new string[] { Level.ToString() });
		}
		else
		{
			label.SetKey("CALDOHKBAHN", false);
		}
	}

	public override void ApplyGameScreenTitle(TextLabel label)
	{
		AppendChapter(label);
	}

	/// <summary>
	/// Gives identifiers such as "2-5" for chapter 2, level 5.
	/// </summary>
	protected override string GetIdText()
	{
		return string.Format("{0}-{1}", SlotCount, Level);
	}

	/// <summary>
	/// Same flow as SubmitLevelResult, but passes true as the eighth argument to
	/// SubmitCampaignMissionResult.
	/// </summary>
	public override void ReportMissionResult(bool won, long duration, int score, int opponentScore)
	{
		base.ReportMissionResult(won, duration, score, opponentScore);
		if (won)
		{
			MatchResultReporter.Instance.SubmitCampaignMissionResult(GetVictorySide(), ID, SlotCount, Level, duration, score, opponentScore, true, null);
		}
	}

	public override void CopyFrom(StorableObject source, bool overwrite = false)
	{
		base.CopyFrom(source, overwrite);
		CampaignLevel campaignLevel = source as CampaignLevel;
		Level = campaignLevel.Level;
	}

	public override void ApplyMatchListTitle(TextLabel label)
	{
		AppendCampaignLevel(label);
	}

	public override void AppendBotConfigDetails(TextLabel label)
	{
		AppendBotConfigWarning(label);
	}

	public override void ApplyGameScreenSubtitle(TextLabel label)
	{
		AppendCampaignLevel(label);
	}

	public override void AppendMultiplayerJoinInfo(TextLabel label)
	{
		AppendMultiplayerJoin(label);
	}

	public override void SubmitLevelOutcome(bool won, long duration, int score, int opponentScore)
	{
		base.ReportMissionResult(won, duration, score, opponentScore);
		if (won)
		{
			MatchResultReporter.Instance.SubmitCampaignMissionResult(GetVictorySide(), ID, SlotCount, Level, duration, score, opponentScore, false, null);
		}
	}

	/// <summary>
	/// Delegates to the inherited BuildMissionVictoryKey.
	/// </summary>
	public string BuildMatchErrorKey()
	{
		return BuildMissionVictoryKey();
	}
}
