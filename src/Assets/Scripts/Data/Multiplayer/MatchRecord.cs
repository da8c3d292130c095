/*
 * Holds one tournament match together with its own rule values, each of which overrides a match
 * mode default only when it is set. SyncRecord and SyncDetails copy these values from a server
 * definition or record before calling the base sync. The Get overrides then read the fields and
 * fall back to the base when a value is unset. GetWeaponWeight parses the comma-separated
 * attribute codes on every call, and CompareTo orders matches by outcome state, then by recency.
 */
using Newtonsoft.Json;
using UnityEngine;

using Gladiabots;

/// <summary>
/// Tournament match, with rules that may override the match mode defaults.
/// </summary>
[System.Serializable]
public class MatchRecord : MultiplayerMatch, System.IComparable<MatchRecord>
{
    #region Properties
    /// <summary>
    /// Each field is serialized under the short key in its JsonProperty attribute, so renaming a
    /// field keeps the JSON form but changing a key does not.
    /// </summary>
    [JsonProperty("TI")]
    public int TeamIndex;

    /// <summary>
    /// Time per move, in seconds. 0 or less uses the default.
    /// </summary>
    [JsonProperty("MT")]
    public int MoveTime;

    /// <summary>
    /// Comma-separated "name" or "name/percent" entries.
    /// </summary>
    [JsonProperty("AC")]
    public string AttributeCodes;

    [JsonProperty("MA")]
    public int MaxActions;

    [JsonProperty("TA")]
    public int TeamAllowance;

    [JsonProperty("BA")]
    public int BanAllowance;

    [JsonProperty("TS")]
    public int TeamSize;

    /// <summary>
    /// Respawn delay, in seconds. Negative uses the default.
    /// </summary>
    [JsonProperty("RD")]
    public int RoundSeconds;
    #endregion // Properties

    #region Constructors
    public MatchRecord()
    {
    }
    #endregion // Constructors

    #region Interface
    public override MultiplayerMatch.MatchType GetMatchType()
    {
        return MultiplayerMatch.MatchType.Tournament;
    }

    public override void SyncRecord(MatchResultReporter.BotDefinition definition, bool notify = true, bool force = false)
    {
        // The rule values are copied before the base call, so they are already set when the base
        // sync runs with the notify and force flags.
        TeamIndex = definition.TargetIndex;
        MoveTime = definition.MaxTurns;
        AttributeCodes = definition.ActionCode;
        MaxActions = definition.MaxArmor;
        TeamAllowance = definition.TargetArmor;
        BanAllowance = definition.BaseArmor;
        TeamSize = definition.TimeStamp;
        RoundSeconds = definition.RespawnDelay;
        base.SyncRecord(definition, notify, force);
    }

    public override void SyncDetails(MatchResultReporter.BotRecord record, bool notify = true, bool force = false)
    {
        TeamIndex = record.TargetIndex;
        MoveTime = record.MaxTurns;
        AttributeCodes = record.ActionCode;
        MaxActions = record.MaxArmor;
        TeamAllowance = record.TargetArmor;
        BanAllowance = record.BaseArmor;
        TeamSize = record.TimeStamp;
        RoundSeconds = record.RespawnDelay;
        base.SyncDetails(record, notify, force);
    }

    public override int GetTeamSize()
    {
        // A team size of zero or less falls back to the base value.
        if (TeamSize <= 0)
        {
            return base.GetTeamSize();
        }

        GladiabotsGameConfig.MatchModeConfig modeConfig = SharedConfigManager.Instance.GameConfig.RequireMatchModeConfig(GetMode());
        // The override is capped by the mode's maximum: a TeamSize of 5 with a MaxTeamSizeOverride
        // of 3 gives 3.
        return Mathf.Min(TeamSize, modeConfig.MaxTeamSizeOverride);
    }

    public override long GetMissionTimeout()
    {
        if (MoveTime <= 0)
        {
            return base.GetMissionTimeout();
        }

        // This converts seconds to milliseconds using long arithmetic, so a MoveTime of 30 gives
        // 30000.
        return MoveTime * 1000L;
    }

    public override long GetRespawnDelay()
    {
        // Only negative values fall back, so 0 gives a delay of 0 rather than the default. A
        // RoundSeconds of 5 gives 5000 ms.
        if (RoundSeconds < 0)
        {
            return base.GetRespawnDelay();
        }

        return RoundSeconds * 1000L;
    }

    public override int GetMaxCommitAi()
    {
        // MaxActions, TeamAllowance and BanAllowance each fall back to the base when they are zero
        // or less, so 0 cannot be used as a limit.
        if (MaxActions <= 0)
        {
            return base.GetMaxCommitAi();
        }

        return MaxActions;
    }

    public override int GetMaxCommitTeamAi()
    {
        if (TeamAllowance <= 0)
        {
            return base.GetMaxCommitTeamAi();
        }

        return TeamAllowance;
    }

    public override int GetUnlimitedCount()
    {
        if (BanAllowance <= 0)
        {
            return base.GetUnlimitedCount();
        }

        return BanAllowance;
    }

    /// <summary>
    /// Weight of the given weapon, from the attribute codes. Entries without
    /// a percentage count as 100%, unlisted weapons as 0.
    /// </summary>
    public override float GetWeaponWeight(string weaponName)
    {
        // Once any codes are set, only the weapons listed in them can get a nonzero weight.
        if (StringUtil.IsNullOrEmpty(AttributeCodes))
        {
            return base.GetWeaponWeight(weaponName);
        }

        foreach (string entry in AttributeCodes.Split(new char[] { ',' }))
        {
            string trimmedEntry = entry.Trim();
            string name = null;
            int percent = 0;
            string[] parts = trimmedEntry.Split(new char[] { '/' });
            if (parts.Length == 1)
            {
                name = parts[0].Trim();
                percent = 100;
            }
            else if (parts.Length == 2)
            {
                name = parts[0].Trim();
                string percentText = parts[1].Trim();
                // If the percent does not parse, percent stays at 0 and the weapon weighs 0.
                // "laser / 50" gives 0.5, and an entry with two or more slashes is skipped.
                int.TryParse(percentText, out percent);
            }
            else
            {
                continue;
            }

            // Names are compared case-insensitively, and if a weapon is listed twice, the first
            // matching entry wins.
            if (name.ToUpper() != weaponName.ToUpper())
            {
                continue;
            }

            return percent / 100f;
        }

        return 0f;
    }

    /// <summary>
    /// Sort order: matches with a result first, then uncompleted ones,
    /// then undecided, then unsettled; ties by last played.
    /// </summary>
    public int CompareTo(MatchRecord other)
    {
        MultiplayerMatch.MatchOutcome outcome = GetOutcome();
        MultiplayerMatch.MatchOutcome otherOutcome = other.GetOutcome();

        bool noResult = MultiplayerMatch.IsNoResult(outcome);
        bool otherNoResult = MultiplayerMatch.IsNoResult(otherOutcome);
        if (noResult != otherNoResult)
        {
            // A match with no result compares lower than one with a result, so it sorts first.
            return !noResult ? 1 : -1;
        }
        if (noResult)
        {
            return CompareByLastPlayed(other);
        }

        // PlayerSlot 1 reads player one's completion flag, and any other slot reads player two's.
        bool completed = PlayerSlot != 1 ? PlayerTwoCompleted : PlayerOneCompleted;
        bool otherCompleted = other.PlayerSlot != 1 ? other.PlayerTwoCompleted : other.PlayerOneCompleted;
        if (completed != otherCompleted)
        {
            // An uncompleted match compares lower and sorts before a completed one.
            return completed ? 1 : -1;
        }
        if (!completed)
        {
            return CompareByLastPlayed(other);
        }

        bool decided = MultiplayerMatch.IsDecided(outcome);
        bool otherDecided = MultiplayerMatch.IsDecided(otherOutcome);
        if (decided != otherDecided)
        {
            // Among completed matches, decided ones sort first, then unsettled ones, and ties
            // within each group are broken by recency.
            return !decided ? 1 : -1;
        }
        if (decided)
        {
            return CompareByLastPlayed(other);
        }

        bool unsettled = MultiplayerMatch.IsUnsettled(outcome);
        bool otherUnsettled = MultiplayerMatch.IsUnsettled(otherOutcome);
        if (unsettled != otherUnsettled)
        {
            return !unsettled ? 1 : -1;
        }
        if (unsettled)
        {
            return CompareByLastPlayed(other);
        }

        // This is reached only when both matches are completed but neither is decided nor
        // unsettled. The error is logged and recency still gives an order.
        Debug.LogErrorFormat("Unexpected multiplayer match statuses found during comparison! ({0}={1}/{2}={3})",
            ID, outcome, other.ID, otherOutcome);
        return CompareByLastPlayed(other);
    }
    #endregion // Interface

    #region Implementation
    /// <summary>
    /// Most recent first, then by ID.
    /// </summary>
    protected override int CompareByLastPlayed(MultiplayerMatch other)
    {
        // Negating the creation-time comparison puts the later CreatedAt first, and equal times
        // fall back to CompareById.
        int result = -CreatedAt.CompareTo(other.CreatedAt);
        if (result != 0)
        {
            return result;
        }

        return CompareById(other);
    }
    #endregion // Implementation
}
