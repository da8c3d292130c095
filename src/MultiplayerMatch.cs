/*
 * Holds one multiplayer match record, stored as JSON with short property keys, and keeps it in
 * step with the server. The static GetStorage and CreateMatch map a match type, and for ranked
 * matches a scope, to a storage group and a concrete subclass. The Apply and Sync methods copy
 * server records into fields through SetIfChanged and save only when a value really differs.
 * GetOutcome derives the result from completion flags, the opponent name and a winning team. The
 * predicates, CompareTo and the list ordering build on GetOutcome. SaveWithNodes stores each team
 * setup under its own per-match key, and EnsureTeams reads those keys back.
 */
using System;
using System.Collections.Generic;
using ColorPalette;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public abstract partial class MultiplayerMatch : Match, IComparable<MultiplayerMatch>
{
    /// <summary>
    /// Values are explicit and not in order. GetStorage and CreateMatch handle only Ranked,
    /// Unranked, Private and Tournament; every other type yields null.
    /// </summary>
    public enum MatchType
    {
        Ranked = 0x1,
        Unranked = 0x0,
        Private = 0x2,
        Tournament = 0x3,
        Undefined = 0x3E8,
        Tutorial = 0x4,
        Versus = 0x5,
        Community = 0x6,
    }

    /// <summary>
    /// GetOutcome produces these values. IsUnsettled groups Pending, Unverified and Unresolved,
    /// IsNoResult covers Tie, and IsDecided groups Won, Lost and Abandoned, so each value falls in
    /// exactly one group.
    /// </summary>
    public enum MatchOutcome
    {
        Pending = 0x0,
        Unverified = 0x1,
        Unresolved = 0x2,
        Tie = 0x3,
        Won = 0x4,
        Lost = 0x5,
        Abandoned = 0x6
    }

    /// <summary>
    /// Only Player, Ghost, League and All are read, and only by GetStorage for ranked matches.
    /// </summary>
    public enum MatchScope
    {
        Player = 0x1,
        Ghost = 0x4,
        League = 0x2,
        All = 0x3,
        None = 0x0,
        Replay = 0x5,
        Opponent = 0x6,
        Friend = 0x7,
    }

    /// <summary>
    /// These strings are the JSON names Newtonsoft writes and reads, so changing one means data
    /// saved under the old key is no longer loaded into the field.
    /// </summary>
    [JsonProperty("R")]
    public int EngineVersion;

    [JsonProperty("CT")]
    public long CreatedAt;

    [JsonProperty("LJ")]
    public long LastPlayedTime;

    [JsonProperty("1D")]
    public bool PlayerOneCompleted;

    [JsonProperty("2D")]
    public bool PlayerTwoCompleted;

    [JsonProperty("1X")]
    public int PlayerOneRoundsWon;

    [JsonProperty("2X")]
    public int PlayerTwoRoundsWon;

    [JsonProperty("1S")]
    public int PlayerOneScore;

    [JsonProperty("2S")]
    public int PlayerTwoScore;

    /// <summary>
    /// Winner reported by the server. GetOutcome reads 0 as a tie, a negative value as abandoned,
    /// and otherwise a team slot.
    /// </summary>
    [JsonProperty("WS")]
    public int WinningTeam;

    /// <summary>
    /// Winner recorded on this device by RequestJoin. Any nonzero value makes IsRankable and
    /// IsLocallyDecided return false and closes IsOpenForJoin.
    /// </summary>
    [JsonProperty("LWS")]
    public int LocalWinningTeam;

    /// <summary>
    /// The three rating fields are filled only by SyncRecord.
    /// </summary>
    [JsonProperty("VX")]
    public float RatingMean;

    [JsonProperty("LX")]
    public float RatingDeviation;

    [JsonProperty("DX")]
    public float RatingVolatility;

    [JsonProperty("SD")]
    public int Difficulty;

    /// <summary>
    /// When true, IsRankable returns false even for a decided outcome.
    /// </summary>
    [JsonProperty("NT")]
    public bool IsUntimed;

    public abstract MatchType GetMatchType();

    /// <summary>
    /// Uses a nested switch for ranked matches. A ranked scope outside the four handled ones
    /// reaches the break, logs an error and returns null; for example, (Ranked, Opponent) gives
    /// null. Unranked, Private and Tournament ignore the scope.
    /// </summary>
    public static BotGroup GetStorage(MatchType matchType, MatchScope scope)
    {
        switch (matchType)
        {
            case MatchType.Ranked:
                switch (scope)
                {
                    case MatchScope.Player:
                        return PlayerDescriptor.Instance;

                    case MatchScope.Ghost:
                        return GhostMatchCache.Instance;

                    case MatchScope.League:
                        return LeagueMatchCache.Instance;

                    case MatchScope.All:
                        return AllScopeMatchCache.Instance;
                }

                break;

            case MatchType.Unranked:
                return PlayerRole.Current;

            case MatchType.Private:
                return PlayerMatchCache.Instance;

            case MatchType.Tournament:
                return MatchSelectionManager.Instance;
        }

        Debug.LogErrorFormat("No storage manager found for {0}/{1} match type/scope!", matchType, scope);
        return null;
    }

    /// <summary>
    /// Matches the types GetStorage handles. Tutorial, Versus, Community and Undefined return null,
    /// so callers must check the result.
    /// </summary>
    public static MultiplayerMatch CreateMatch(MatchType matchType)
    {
        switch (matchType)
        {
            case MatchType.Ranked:
                return new RankedMatchEntity();

            case MatchType.Unranked:
                return new RankedScore();

            case MatchType.Private:
                return new MatchRecord2();

            case MatchType.Tournament:
                return new MatchRecord();

            default:
                return null;
        }
    }

    /// <summary>
    /// ID is set first because UpdateName builds the name from it. SyncDetails then runs with save
    /// false, so filling a new record writes nothing and saving is left to the caller.
    /// </summary>
    public void ApplyDetails(MatchResultReporter.BotRecord data)
    {
        ID = data.Id;
        UpdateName();
        SyncDetails(data, false);
    }

    /// <summary>
    /// Each SetIfChanged can only raise the shared changed flag. One save happens at the end, and
    /// only if at least one field differed and save is true; forceSave is passed through to
    /// SaveWithNodes.
    /// </summary>
    public virtual void SyncDetails(MatchResultReporter.BotRecord data, bool save = true, bool forceSave = false)
    {
        bool changed = false;
        SetIfChanged(ref MissionId, data.Mode, ref changed);
        SetIfChanged(ref EngineVersion, data.Rank, ref changed);
        SetIfChanged(ref Team1Name, data.Player1Name, ref changed);
        SetIfChanged(ref Team2Name, data.Player2Name, ref changed);
        SetIfChanged(ref Team1Icon, data.Player1Color, ref changed);
        SetIfChanged(ref Team2Icon, data.Player2Color, ref changed);
        SetIfChanged(ref Team1Score, data.Group1, ref changed);
        SetIfChanged(ref Team2Score, data.Group2, ref changed);
        SetIfChanged(ref PlayerSlot, data.Scale, ref changed);
        SetIfChanged(ref WinningTeam, data.WorldWidth, ref changed);
        SetIfChanged(ref LocalWinningTeam, data.Width, ref changed);
        SetIfChanged(ref Difficulty, data.Depth, ref changed);
        SetIfChanged(ref PlayerOneRoundsWon, data.Player1X, ref changed);
        SetIfChanged(ref PlayerTwoRoundsWon, data.Player2X, ref changed);
        SetIfChanged(ref PlayerOneScore, data.Player1Speed, ref changed);
        SetIfChanged(ref PlayerTwoScore, data.Player2Speed, ref changed);
        SetIfChanged(ref PlayerOneCompleted, data.Player1Champion, ref changed);
        SetIfChanged(ref PlayerTwoCompleted, data.Player2Champion, ref changed);
        SetIfChanged(ref CreatedAt, data.CreatedTime, ref changed);
        SetIfChanged(ref LastPlayedTime, data.StartTime, ref changed);

        if (changed && save)
            SaveWithNodes(forceSave);
    }

    /// <summary>
    /// Same order as ApplyDetails: ID, then name, then a sync that does not save.
    /// </summary>
    public void ApplyRecord(MatchResultReporter.BotDefinition data)
    {
        ID = data.Id;
        UpdateName();
        SyncRecord(data, false);
    }

    /// <summary>
    /// Unlike SyncDetails, this also fills the team classes, the game set index and the three
    /// rating values, and it marks WinRecorded.
    /// </summary>
    public virtual void SyncRecord(MatchResultReporter.BotDefinition data, bool save = true, bool forceSave = false)
    {
        bool changed = false;
        SetIfChanged(ref MissionId, data.Mode, ref changed);
        SetIfChanged(ref EngineVersion, data.Rank, ref changed);
        SetIfChanged(ref GameSetIndex, data.MagazineSize, ref changed);
        SetIfChanged(ref Team1Name, data.Player1Name, ref changed);
        SetIfChanged(ref Team2Name, data.Player2Name, ref changed);
        SetIfChanged(ref Team1Icon, data.Player1Icon, ref changed);
        SetIfChanged(ref Team2Icon, data.Player2Icon, ref changed);
        SetIfChanged(ref Team1, data.Player1Class, ref changed);
        SetIfChanged(ref Team2, data.Player2Class, ref changed);
        SetIfChanged(ref PlayerSlot, data.LeftSlot, ref changed);
        SetIfChanged(ref WinningTeam, data.WeaponSlot, ref changed);
        SetIfChanged(ref LocalWinningTeam, data.LeftWeaponSlot, ref changed);
        SetIfChanged(ref Difficulty, data.Player1Depth, ref changed);
        SetIfChanged(ref PlayerTwoRoundsWon, data.Player2X, ref changed);
        SetIfChanged(ref PlayerOneScore, data.Player1Speed, ref changed);
        SetIfChanged(ref PlayerTwoScore, data.Player2Speed, ref changed);
        SetIfChanged(ref RatingMean, data.MaxVelocity, ref changed);
        SetIfChanged(ref RatingDeviation, data.ForwardFriction, ref changed);
        SetIfChanged(ref RatingVolatility, data.RotationRange, ref changed);
        // After this, PushToServer plays the match back locally instead of requesting it. The
        // first sync of a record without the flag therefore always counts as a change.
        SetIfChanged(ref WinRecorded, true, ref changed);
        // Runs on every call, even when nothing changed, so every bot tree is migrated before any
        // save below.
        DeselectAllNodes();

        if (changed && save)
            SaveWithNodes(forceSave);
    }

    /// <summary>
    /// Only the ID and the derived name are taken from the response; nothing is saved here.
    /// </summary>
    public void ApplyJoinInfo(MatchType matchType, MatchResultReporter.CreateMatchResponse data)
    {
        ID = data.MatchIndex;
        UpdateName();
    }

    /// <summary>
    /// Checks only the mission and the player slot, and saves with forceSave left false.
    /// </summary>
    public void SyncUpdate(MatchResultReporter.JoinMatchResponse data, bool save = true)
    {
        bool changed = false;
        SetIfChanged(ref MissionId, data.Mode, ref changed);
        SetIfChanged(ref PlayerSlot, data.Score, ref changed);

        if (changed && save)
            SaveWithNodes();
    }

    /// <summary>
    /// The null checks let reference types such as string compare safely. If both values are null,
    /// nothing happens. If the field is null and the value is "B", the value is assigned and
    /// changed is set. If the field is "A" and the value is null, Equals is false, so the null is
    /// assigned. If both are "A", changed keeps its earlier value, so one change in a batch is
    /// enough to trigger the save.
    /// </summary>
    private void SetIfChanged<T>(ref T field, T value, ref bool changed) where T : IEquatable<T>
    {
        if (field == null && value != null || field != null && !field.Equals(value))
        {
            field = value;
            changed = true;
        }
    }

    /// <summary>
    /// Compares the two values as integers through EnumConverter rather than with Equals.
    /// </summary>
    private void SetEnumIfChanged<T>(ref T field, T value, ref bool changed) where T : IConvertible
    {
        if (EnumConverter.ToInt(field) != EnumConverter.ToInt(value))
        {
            field = value;
            changed = true;
        }
    }

    /// <summary>
    /// For example, ID 42 gives "Match#42".
    /// </summary>
    private void UpdateName()
    {
        Name = $"Match#{ID}";
    }

    /// <summary>
    /// Resolves MissionId through the multiplayer mission manager; forceReload is passed on
    /// unchanged.
    /// </summary>
    public override Mission CreateMission(bool forceReload = false)
    {
        return ((Initializer<MultiplayerMission>)MultiplayerMissionManager.Instance).GetById(MissionId, forceReload);
    }

    /// <summary>
    /// Sends a local result to the server and returns at once. The callback later receives true and
    /// the server payload, or false right away when the report is skipped. Local fields are updated
    /// before the server answers. Stats are counted only when no earlier local result with a slot
    /// exists.
    /// </summary>
    public bool RequestJoin(int winningTeam, int teamOneScore, int teamTwoScore, long duration, string gameOptions, Action<bool, MatchResultReporter.MatchResultPayload> callback = null)
    {
        // For example, LocalWinningTeam 2 with a slot and winningTeam 2 returns false without
        // reporting. With winningTeam 1 the report is sent again, but the stats block below is
        // skipped because flag is true.
        bool flag = LocalWinningTeam != 0 && HasSlot();
        if (flag && winningTeam == LocalWinningTeam)
        {
            callback?.Invoke(false, default);
            return false;
        }

        MatchResultReporter.Instance.ReportMatchResult(ID, winningTeam, teamOneScore, teamTwoScore, duration, gameOptions, result =>
        {
            callback?.Invoke(true, result);
        });
        // Collects changes to the three local fields so they are saved at most once.
        bool flag2 = false;
        if (WinningTeam != winningTeam)
        {
            WinningTeam = winningTeam;
            flag2 = true;
        }

        if (LocalWinningTeam != winningTeam)
        {
            LocalWinningTeam = winningTeam;
            flag2 = true;
        }

        if (GameOptions != gameOptions)
        {
            GameOptions = gameOptions;
            flag2 = true;
        }

        if (flag2)
            SaveWithNodes();

        // Skipped when a local result was already recorded, so a repeated report does not count
        // stats a second time.
        if (!flag)
        {
            GameMode mode = GetMode();
            // Tutorial matches copy the accumulated StatCounters and StatMaxima into the stat
            // provider. They then add the player's slot score and a per-mode win count. Modes
            // other than the three listed leave both keys null, so no score or win count is added.
            if (IsTutorialMatch())
            {
                foreach (KeyValuePair<string, int> missionCount in StatCounters)
                {
                    string missionName = missionCount.Key;
                    int count = missionCount.Value;
                    LocalizationKeyProvider.Instance.IncrementStat(missionName, count, 0, true);
                }

                foreach (KeyValuePair<string, int> missionResult in StatMaxima)
                {
                    string missionName2 = missionResult.Key;
                    int result = missionResult.Value;
                    LocalizationKeyProvider.Instance.SetStatMax(missionName2, result, true);
                }

                int num = MatchController2.Instance.GetSlotScore(PlayerSlot);
                string text = null;
                string text2 = null;
                switch (mode)
                {
                    case GameMode.Collection:
                        text = "MP_CS";
                        text2 = "MP_CV";
                        break;

                    case GameMode.Elimination:
                        text = "MP_ES";
                        text2 = "MP_EV";
                        break;

                    case GameMode.Domination:
                        text = "MP_DS";
                        text2 = "MP_DV";
                        break;
                }

                if (!StringUtil.IsNullOrEmpty(text))
                    LocalizationKeyProvider.Instance.IncrementStat(text, num, 0, true);

                // The win counter is raised only when the player's slot equals the reported
                // winner.
                if (PlayerSlot == winningTeam && !StringUtil.IsNullOrEmpty(text2))
                    LocalizationKeyProvider.Instance.IncrementStat(text2, 1, 0, true);
            }

            // For a win in a special match, the first two counters depend on TeamWon and TeamLost
            // being false. A per-mode counter is added only if the opponent's slot score is below
            // 1, for example 0.
            if (IsSpecialMatch() && PlayerSlot == winningTeam)
            {
                if (!TeamWon)
                    LocalizationKeyProvider.Instance.IncrementStat("GM_NHD", 1, 0, true);

                if (!TeamLost)
                    LocalizationKeyProvider.Instance.IncrementStat("GM_NSV", 1, 0, true);

                int availableAchievementSlots = MatchController2.Instance.GetOpponentSlot();
                int num2 = MatchController2.Instance.GetSlotScore(availableAchievementSlots);
                if (num2 < 1)
                {
                    string patch136SurvivorVsHunter = null;
                    switch (mode)
                    {
                        case GameMode.Collection:
                            patch136SurvivorVsHunter = "GM_CPV";
                            break;

                        case GameMode.Elimination:
                            patch136SurvivorVsHunter = "GM_EPV";
                            break;

                        case GameMode.Domination:
                            patch136SurvivorVsHunter = "GM_DPV";
                            break;
                    }

                    if (!StringUtil.IsNullOrEmpty(patch136SurvivorVsHunter))
                        LocalizationKeyProvider.Instance.IncrementStat(patch136SurvivorVsHunter, 1, 0, true);
                }
            }

            // Called with true after the stats are updated; its result is not used.
            FeatureUnlockManager.Instance.IsTrialExpired(true);
        }

        return true;
    }

    /// <summary>
    /// Without a slot the outcome is read from team 1's side. With slot 1 the reading is the same,
    /// and any other slot swaps the sides. The checks run in order: own side not completed gives
    /// Pending with a slot or Unresolved without one; no opponent name gives Unverified; opponent
    /// not completed gives Unresolved; otherwise the winner decides.
    /// </summary>
    public MatchOutcome GetOutcome()
    {
        bool flag = HasSlot();
        bool flag2 = PlayerOneCompleted;
        bool flag3 = !StringUtil.IsNullOrEmpty(Team2Name);
        bool flag4 = PlayerTwoCompleted;
        if (flag)
        {
            flag2 = PlayerSlot != 1 ? PlayerTwoCompleted : PlayerOneCompleted;
            flag3 = !StringUtil.IsNullOrEmpty(PlayerSlot != 1 ? Team1Name : Team2Name);
            flag4 = PlayerSlot != 1 ? PlayerOneCompleted : PlayerTwoCompleted;
        }

        if (!flag2)
        {
            if (!flag)
                return MatchOutcome.Unresolved;

            return MatchOutcome.Pending;
        }

        if (!flag3)
            return MatchOutcome.Unverified;

        if (!flag4)
            return MatchOutcome.Unresolved;

        BotGroup owner = StorageManager as BotGroup;
        // The server winner is used when the setting reveals results, the engine is outdated, or
        // the storage has caching disabled; otherwise the local winner is used. For example, with
        // WinningTeam 1, LocalWinningTeam 2, reveal off, caching on and a current engine, num is
        // 2.
        int num = (SettingsManager.Instance.IsMPMatchResultRevealed() || IsEngineOutdated() || !owner.IsCachingEnabled()) ? WinningTeam : LocalWinningTeam;
        if (num == 0)
            return MatchOutcome.Tie;

        // With slot 2 and num 2 the result is Won, with num -1 it is Abandoned, and with num 1 it
        // is Lost.
        if (HasSlot())
        {
            if (num == PlayerSlot)
                return MatchOutcome.Won;

            if (num < 0)
                return MatchOutcome.Abandoned;

            return MatchOutcome.Lost;
        }

        // Without a slot, only team 1 winning counts as Won.
        if (num == 1)
            return MatchOutcome.Won;

        if (num < 0)
            return MatchOutcome.Abandoned;

        return MatchOutcome.Lost;
    }

    public static bool IsUnsettled(MatchOutcome outcome)
    {
        switch (outcome)
        {
            case MatchOutcome.Pending:
            case MatchOutcome.Unverified:
            case MatchOutcome.Unresolved:
                return true;
        }
        return false;
    }

    public static bool IsDecided(MatchOutcome outcome)
    {
        switch (outcome)
        {
            case MatchOutcome.Won:
            case MatchOutcome.Lost:
            case MatchOutcome.Abandoned:
                return true;
        }
        return false;
    }

    public static bool IsNoResult(MatchOutcome outcome)
    {
        if (outcome == MatchOutcome.Tie)
            return true;

        return false;
    }

    /// <summary>
    /// A match is rankable only with no local winner, a current engine, a decided outcome and a
    /// timed match. Because LocalWinningTeam must be 0, GetOutcome reads 0, which is a Tie, unless
    /// results are revealed or caching is off. Only in those two cases can this return true.
    /// </summary>
    public bool IsRankable()
    {
        if (LocalWinningTeam != 0)
            return false;

        if (IsEngineOutdated())
            return false;

        switch (GetOutcome())
        {
            case MatchOutcome.Won:
            case MatchOutcome.Lost:
            case MatchOutcome.Abandoned:
                return !IsUntimed && LocalWinningTeam == 0;
        }

        return false;
    }

    /// <summary>
    /// True for a Tie, or for Pending when the player has a slot. With LocalWinningTeam 0 and
    /// caching on, a fully completed match reads as a Tie, so it counts here.
    /// </summary>
    public bool IsLocallyDecided()
    {
        if (LocalWinningTeam != 0)
            return false;

        if (IsEngineOutdated())
            return false;

        MatchOutcome outcome = GetOutcome();
        if (outcome != MatchOutcome.Tie)
        {
            if (outcome == MatchOutcome.Pending)
            {
                return HasSlot();
            }
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rejects an outdated engine and every unsettled outcome. Tie, Won, Lost and Abandoned stay
    /// open only while no local winner is recorded.
    /// </summary>
    public bool IsOpenForJoin()
    {
        if (IsEngineOutdated())
            return false;

        switch (GetOutcome())
        {
            case MatchOutcome.Pending:
            case MatchOutcome.Unverified:
            case MatchOutcome.Unresolved:
                return false;
        }

        return LocalWinningTeam == 0;
    }

    /// <summary>
    /// Without a player slot there is no own team to check, so the result is null.
    /// </summary>
    public override BotClass CreateWeapon()
    {
        if (!HasSlot())
            return null;

        return CheckTeamComposition(GetTeam(PlayerSlot));
    }

    /// <summary>
    /// After the base assignment, each bot of the team is replaced by a fresh tree. The copy keeps
    /// the source ID, Name and Version and is then pruned, so the pruning never runs on the source
    /// tree. Team 1 writes into Team1 and any other team number writes into Team2.
    /// </summary>
    protected override void AssignBots(int team, Initializer<AiBehaviorTree> initializer, bool overwrite = true)
    {
        base.AssignBots(team, initializer, overwrite);
        TeamSetup2 teamSetup = GetTeam(team);
        int num = 0;
        for (int i = 0; i < teamSetup.Bots.Length; i++)
        {
            AiBehaviorTree source = teamSetup.Bots[i];
            AiBehaviorTree copy = new AiBehaviorTree();
            copy.ID = source.ID;
            copy.Name = source.Name;
            copy.Version = source.Version;
            copy.CopyFrom((StorableObject)source, false);
            // The call returns how many nodes it removed, and these counts are summed for the log
            // line below.
            num += copy.RemoveUnlinkedNodesUntilStable();
            if (team == 1)
                Team1.Bots[i] = copy;
            else
                Team2.Bots[i] = copy;
        }

        Debug.LogFormat("Removed {0} useless nodes", num);
    }

    public override int GetResolutionVersion()
    {
        return EngineVersion;
    }

    /// <summary>
    /// Only a version strictly greater than the configured one counts as outdated. For example, 5
    /// against 4 is outdated, while 4 against 4 is current.
    /// </summary>
    public bool IsEngineOutdated()
    {
        return GetResolutionVersion() > SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion;
    }

    /// <summary>
    /// Sorts in tiers. Matches whose own side is not completed come first, newest first. Completed
    /// matches follow, ordered as ties, then unsettled, then decided, and each group is sorted
    /// newest first. The own side is chosen by PlayerSlot alone, with slot 1 meaning team 1.
    /// </summary>
    public int CompareTo(MultiplayerMatch other)
    {
        bool flag = PlayerSlot != 1 ? PlayerTwoCompleted : PlayerOneCompleted;
        bool flag2 = other.PlayerSlot != 1 ? other.PlayerTwoCompleted : other.PlayerOneCompleted;
        if (flag != flag2)
            return flag ? 1 : (-1);

        if (!flag)
            return CompareByLastPlayed(other);

        MatchOutcome outcome = GetOutcome();
        MatchOutcome otherOutcome = other.GetOutcome();
        bool flag3 = IsNoResult(outcome);
        bool flag4 = IsNoResult(otherOutcome);
        if (flag3 != flag4)
            return !flag3 ? 1 : (-1);

        if (flag3)
            return CompareByLastPlayed(other);

        bool flag5 = IsUnsettled(outcome);
        bool flag6 = IsUnsettled(otherOutcome);
        if (flag5 != flag6)
            return !flag5 ? 1 : (-1);

        if (flag5)
            return CompareByLastPlayed(other);

        bool flag7 = IsDecided(outcome);
        bool flag8 = IsDecided(otherOutcome);
        if (flag7 != flag8)
            return !flag7 ? 1 : (-1);

        if (flag7)
            return CompareByLastPlayed(other);

        // Reached only if both outcomes fall in none of the three groups; the match then still
        // sorts by time.
        Debug.LogErrorFormat("Unexpected multiplayer match statuses found during comparison! ({0}={1}/{2}={3})", ID, outcome, other.ID, otherOutcome);
        return CompareByLastPlayed(other);
    }

    protected virtual int CompareByLastPlayed(MultiplayerMatch other)
    {
        // Negated so that a later time sorts first. For example, 200 against 100 compares as 1 and
        // is negated to -1, which places this match ahead.
        int num = -LastPlayedTime.CompareTo(other.LastPlayedTime);
        if (num != 0)
            return num;

        return CompareById(other);
    }

    protected int CompareById(MultiplayerMatch other)
    {
        // Final tie-break: a higher ID sorts first.
        return -ID.CompareTo(other.ID);
    }

    /// <summary>
    /// Shows "Versus" with both team names only when both are non-empty; otherwise it falls back to
    /// the localized name of the match type.
    /// </summary>
    private void ApplyVersusTitle(TextLabel label)
    {
        if (!StringUtil.IsNullOrEmpty(Team1Name) && !StringUtil.IsNullOrEmpty(Team2Name))
        {
            label.SetCategory("Multiplayer");
            label.SetKey("Versus", false);
            label.SetParameters(Team1Name, Team2Name);
        }
        else
        {
            label.SetCategory("Multiplayer/MatchType");
            label.SetEnumKey(GetMatchType(), true);
        }
    }

    private void ApplyMatchIdTitle(TextLabel label)
    {
        label.SetCategory("Multiplayer");
        label.SetKey("MatchID", false);
        label.SetParameters(ID.ToString());
    }

    private void ApplyVictoryCondition(TextLabel label)
    {
        label.SetCategory("Game/VictoryCondition");
        label.SetEnumKey(GetMission(false).Victory, true);
    }

    public override void VisitRules(TextLabel label)
    {
        ApplyVersusTitle(label);
    }

    public override void VisitObjectives(TextLabel label)
    {
        ApplyVictoryCondition(label);
    }

    public override void VisitSpawns(TextLabel label)
    {
        ApplyMatchIdTitle(label);
    }

    /// <summary>
    /// The victory text must be applied first, because GetText reads it back. When GameSetIndex is
    /// positive, that text and the index are wrapped in the translated seed decorator.
    /// </summary>
    public override void VisitLayout(TextLabel label)
    {
        ApplyVictoryCondition(label);
        if (GameSetIndex > 0)
            label.SetText(((LocalizationService)LanguageManager.Instance).GetTranslation("Game", "ScreenSubtitle_MapGenerationSeedDecorator", label.GetText(), GameSetIndex.ToString()));
    }

    public override void VisitProps(TextLabel label)
    {
        // The category is set before VisitMission runs on the same label.
        label.SetCategory("Multiplayer/Mission");
        VisitMission(label);
    }

    /// <summary>
    /// Null or empty bot arrays are skipped. Every tree in both teams gets
    /// MigrateLegacyData(false).
    /// </summary>
    public void DeselectAllNodes()
    {
        if (!CollectionUtil.IsNullOrEmpty(Team1.Bots))
        {
            for (int i = 0; i < Team1.Bots.Length; i++)
            {
                AiBehaviorTree tree = Team1.Bots[i];
                tree.MigrateLegacyData(false);
            }
        }

        if (!CollectionUtil.IsNullOrEmpty(Team2.Bots))
        {
            for (int j = 0; j < Team2.Bots.Length; j++)
            {
                AiBehaviorTree tree2 = Team2.Bots[j];
                tree2.MigrateLegacyData(false);
            }
        }
    }

    /// <summary>
    /// For example, ID 42 and team 2 give "M42P2CFG". This is the key SaveWithNodes, EnsureTeams
    /// and DeleteNodeConfigs share.
    /// </summary>
    private string GetConfigKey(int team)
    {
        return $"M{ID}P{team}CFG";
    }

    /// <summary>
    /// If any team lacks bots or slots, a plain base save runs with the teams inline. Otherwise
    /// each team is serialized under its own key. The teams are then cleared to default for the
    /// base save, so the main record is stored without them, and restored afterwards.
    /// </summary>
    public override void SaveWithNodes(bool forceSave = false, bool notify = true)
    {
        if (CollectionUtil.IsNullOrEmpty(Team1.Bots) || CollectionUtil.IsNullOrEmpty(Team1.Slots) || CollectionUtil.IsNullOrEmpty(Team2.Bots) || CollectionUtil.IsNullOrEmpty(Team2.Slots))
        {
            base.SaveWithNodes(forceSave, notify);
            return;
        }

        BotGroup storage = StorageManager as BotGroup;
        if (storage == null)
            storage = AllScopeMatchCache.Instance;
        UrlBuilder.Instance.WriteValue(GetConfigKey(1), storage.Serialize(Team1, null));
        UrlBuilder.Instance.WriteValue(GetConfigKey(2), storage.Serialize(Team2, null));
        TeamSetup2 team1 = Team1;
        TeamSetup2 team2 = Team2;
        Team1 = default(TeamSetup2);
        Team2 = default(TeamSetup2);
        base.SaveWithNodes(forceSave, notify);
        Team1 = team1;
        Team2 = team2;
    }

    public override void EnsureTeams()
    {
        // The reverse of SaveWithNodes. If any team lacks bots or slots, both per-team keys are
        // read, and each non-empty value is deserialized into its team before the base check runs.
        if (CollectionUtil.IsNullOrEmpty(Team1.Bots) || CollectionUtil.IsNullOrEmpty(Team1.Slots) || CollectionUtil.IsNullOrEmpty(Team2.Bots) || CollectionUtil.IsNullOrEmpty(Team2.Slots))
        {
            BotGroup storage = StorageManager as BotGroup;
            string config1 = UrlBuilder.Instance.BuildBaseUrl(GetConfigKey(1), null, false);
            string config2 = UrlBuilder.Instance.BuildBaseUrl(GetConfigKey(2), null, false);
            if (!StringUtil.IsNullOrEmpty(config1))
                storage.Deserialize(config1, ref Team1);
            if (!StringUtil.IsNullOrEmpty(config2))
                storage.Deserialize(config2, ref Team2);
        }

        base.EnsureTeams();
    }

    /// <summary>
    /// A record already marked by SyncRecord is replayed locally. Otherwise the match is requested
    /// again using the scope of its storage group.
    /// </summary>
    public void PushToServer(bool autoPlay = true, bool showUi = true)
    {
        if (WinRecorded)
        {
            MatchController2.Instance.PlayReplayMultiplayerMatch(this, autoPlay, showUi);
            return;
        }

        MatchResultReporter.Instance.RequestMatch(ID, (StorageManager as BotGroup).GetMatchScope(), true, autoPlay, showUi, true);
    }

    /// <summary>
    /// After the base cleanup, both per-team keys written by SaveWithNodes are passed to OpenPath.
    /// </summary>
    public override void DeleteNodeConfigs()
    {
        base.DeleteNodeConfigs();
        UrlBuilder.Instance.OpenPath(GetConfigKey(1), false);
        UrlBuilder.Instance.OpenPath(GetConfigKey(2), false);
    }

    /// <summary>
    /// A known mission that does not generate its map on launch counts as CommunityMaps. A null
    /// mission falls back to the base mode.
    /// </summary>
    public override GameMode GetMode()
    {
        Mission mission = GetMission(false);
        if (mission != null && !mission.GenerateMapOnLaunch)
            return GameMode.CommunityMaps;

        return base.GetMode();
    }

    // The match left the server's list: it leaves the cache too
    public void OnMatchEnd(bool save = true, bool notify = true)
    {
        Delete(save, notify);
    }
}
