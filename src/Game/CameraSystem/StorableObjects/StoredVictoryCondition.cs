/*
 * Describes a mission that can be saved and loaded, and keeps its play statistics. A mission holds
 * a victory condition, a time limit and a marker layout that can be generated on demand. Stat keys
 * are built from three parts: the game mode (which depends on the kind of StorageManager that owns
 * the mission), the victory side and the ID text. LaunchMission and ReportMissionResult write
 * counters under these keys, and the Has…/Can… queries read them back. Display methods write into
 * a TextLabel; most base versions only log an error for subclasses to replace.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using UnityEngine;
using UnityEngine.Serialization;

using ColorPalette;

[Serializable]
public partial class Mission : StorableObject, IComparable<Mission>
{
    /// <summary>
    /// The JsonProperty names are the keys in the saved JSON, so renaming one stops existing saved
    /// data from filling that field.
    /// </summary>
    [JsonProperty("SL")] public int SlotCount;
    [JsonProperty("MI")] public int MissionIndex;
    [JsonProperty("M")] public MarkerLayout Map;
    [JsonProperty("R"), FormerlySerializedAs("GenerateMapOnLaunch")] public bool GenerateMapOnLaunch;
    [JsonProperty("V")] public MatchController2.VictoryCondition Victory;
    /// <summary>
    /// Not persisted, because it is private and has no serialization attribute. It is only filled
    /// by the ApplyLayoutFrom… helpers, which reuse it between calls.
    /// </summary>
    private List<Entity> mObjectiveVictoryStoredUnits;
    /// <summary>
    /// Defaults to -1 for missions whose data sets no limit. CopyFrom and its variants copy it from
    /// the source.
    /// </summary>
    [JsonProperty("T")] public long TimeLimit = -1;

    public bool CheckTutorialMode()
    {
        // This is true only when the owning StorageManager is a TutorialMissionManager, because
        // ResolveMatchMode checks the manager's runtime type.
        var MatchType = ResolveMatchMode();
        if (MatchType == MatchController2.GameMode2.Tutorial) { return true; }
        return false;
    }

    public string BuildScreenKey()
    {
        var MatchType = ResolveMatchMode();
        return string.Format("A800M", EnumConverter.ToInt(MatchType), EnumConverter.ToInt(GetVictorySide()), GetIdText());
    }

    public virtual bool CanStart()
    {
        return true;
    }

    public Mission(string name)
        : base(name)
    {
    }

    public Mission()
    {
    }

    /// <summary>
    /// This is true once the mission has at least one recorded win, because ReportMissionResult
    /// adds one to the MV_ key whenever won is true.
    /// </summary>
    public bool HasVictoryEntries()
    {
        return LocalizationKeyProvider.Instance.GetMatchCompleted(BuildMissionVictoryKey(), 0) > 0;
    }

    /// <summary>
    /// LaunchMission adds one to the ML_ key on every launch, so this means the mission has been
    /// launched at least once in its current mode and side.
    /// </summary>
    public bool HasPrimaryEntries()
    {
        return LocalizationKeyProvider.Instance.GetMatchCompleted(BuildMissionLabelKey(), 0) > 0;
    }

    public string BuildMatchDisclaimerKey()
    {
        var MatchType = ResolveMatchMode();
        return string.Format("MD_{0}_{1}_#{2}", EnumConverter.ToInt(MatchType), EnumConverter.ToInt(GetVictorySide()), GetIdText());
    }

    /// <summary>
    /// Orders missions by ID only. A null other throws, because other.ID is read without a check.
    /// </summary>
    public int CompareTo(Mission other)
    {
        return ID.CompareTo(other.ID);
    }

    public virtual void ApplyArenaName(TextLabel MatchIntroTitleUI)
    {
        Debug.LogErrorFormat("{0} > {1}.SetArenaName not defined!", Name, GetType());
    }

    /// <summary>
    /// Returns null when the mission has no owner. Otherwise the owner must implement
    /// IMissionSequence, because GetMissionRepository uses an `as` cast and the result is
    /// dereferenced directly.
    /// </summary>
    public Mission GetNextMission()
    {
        if (StorageManager == null) { return null; }
        var nextMission = GetMissionRepository().GetNextObject(this);
        return nextMission;
    }

    public virtual bool IsSelectable()
    {
        return true;
    }

    public virtual bool CanPlaySecondary()
    {
        // The base rule needs the mission to be loadable and the ML_ count, read with argument 1,
        // to be no more than one.
        return IsLoadable() && !HasMultipleSecondaryEntries();
    }

    public bool HasMultipleSecondaryEntries()
    {
        return LocalizationKeyProvider.Instance.GetMatchCompleted(BuildMissionLabelKey(), 1) > 1;
    }

    /// <summary>
    /// A missing or empty map is only logged; execution continues. When GenerateMapOnLaunch is set,
    /// a non-negative index goes to TryLoadMap, which may reuse the current map. A negative index
    /// regenerates at index 0, but only if the map is empty. When the flag is clear, the stored Map
    /// is returned as is, even if null.
    /// </summary>
    public virtual MarkerLayout GetMap(int fromMapArrayIndex = -1, int spawnCount = 0)
    {
        if (Map == null || CollectionUtil.IsNullOrEmpty(Map.Entries))
        {
            Debug.LogErrorFormat("No stored map in {0}/{1} mission!", GetType(), Name);
        }
        if (GenerateMapOnLaunch)
        {
            if (fromMapArrayIndex >= 0)
            {
                TryLoadMap(fromMapArrayIndex, spawnCount);
            }
			else if (Map == null || CollectionUtil.IsNullOrEmpty(Map.Entries))
            {
                TryLoadMap(0, spawnCount);
            }
        }
        return Map;
    }

    public string BuildMatchTimeKey()
    {
        var MatchType = ResolveMatchMode();
        return string.Format("MVT_{0}_{1}_#{2}", EnumConverter.ToInt(MatchType), EnumConverter.ToInt(GetVictorySide()), GetIdText());
    }

    public virtual void ShowTitle(TextLabel MatchIntroTitleUI)
    {
        MatchIntroTitleUI.SetTextAndFormatAsKey(Name, true);
    }

    public virtual bool IsLoadable()
    {
        return true;
    }
  
    public virtual void ShowInvalidMatchId(TextLabel MatchIntroTitleUI)
    {
        Debug.LogErrorFormat("InvalidMatchIDError", Name, GetType(), null, null, null, null, null);
    }

    public string BuildGroupRankKey()
    {
        var MatchType = ResolveMatchMode();
        return string.Format("GR", EnumConverter.ToInt(MatchType), EnumConverter.ToInt(GetVictorySide()), GetIdText());
    }

    protected virtual string GetIdText()
    {
        return ID.ToString();
    }


    /// <summary>
    /// Returns the raw launch count from the ML_ key.
    /// </summary>
    public int GetEntryCount()
    {
        return LocalizationKeyProvider.Instance.GetMatchCompleted(BuildMissionLabelKey(), 0);
    }


    public int CompareById(Mission other)
    {
        return ID.CompareTo(other.ID);
    }

    public virtual void LogFailure(TextLabel MatchIntroTitleUI)
    {
        Debug.LogErrorFormat("X", null, GetType().ToString(), null, null, null, null, null);
    }

    public virtual void ApplyMatchListTitle(TextLabel MatchIntroTitleUI)
    {
        Debug.LogErrorFormat("{0} > {1}.SetMatchListTitle not defined!", Name, GetType());
    }


    /// <summary>
    /// Stat keys share one pattern. For example, if the mode converts to 2, the side to 1 and the
    /// ID is 7, this returns "ML_2_1_#7". Because the mode is part of the key, the same mission
    /// owned by a different kind of manager counts separately.
    /// </summary>
    public string BuildMissionLabelKey()
    {
        var MatchType = ResolveMatchMode();
        return string.Format("ML_{0}_{1}_#{2}", EnumConverter.ToInt(MatchType), EnumConverter.ToInt(GetVictorySide()), GetIdText());
    }

    public virtual void ApplyGameScreenSubtitle(TextLabel MatchIntroTitleUI)
    {
        Debug.LogErrorFormat("{0} > {1}.SetGameScreenSubtitle not defined!", Name, GetType());
    }


    /// <summary>
    /// The order of the type checks matters only if a manager matches more than one of these types.
    /// A null StorageManager fails every `is` test and gives Custom.
    /// </summary>
    public MatchController2.GameMode2 ResolveMatchMode()
    {
        var simulationManager = StorageManager;
        if (simulationManager is CampaignManager) { return MatchController2.GameMode2.Campaign; }
        if (simulationManager is TutorialMissionManager) { return MatchController2.GameMode2.Tutorial; }

        if (simulationManager is MultiplayerMissionManager)
        {
            return MatchController2.GameMode2.MultiplayerMatch_Replay;
        }
        if (simulationManager is SandboxMissionManager)
        {
            return MatchController2.GameMode2.Sandbox;
        }
        return MatchController2.GameMode2.Custom;
    }

    public bool IsCreatingMatch()
    {
        var MatchType = ResolveMatchMode();
        if (MatchType == MatchController2.GameMode2.MultiplayerMatch_Creation) { return true; }
        return false;
    }

    /// <summary>
    /// The side in every stat key comes from Victory, so changing Victory moves the mission's stats
    /// to different keys.
    /// </summary>
    public Match.GameMode GetVictorySide()
    {
        return MatchController2.ToMatchMode(Victory);
    }

    public virtual void ApplyListenerError(TextLabel MatchIntroTitleUI)
    {
        Debug.LogErrorFormat("Google GVR Listener", null, GetType().ToString(), null, null, null, null, null);
    }

    public virtual void OnFinished()
    {
    }

    /// <summary>
    /// Victory is passed as the variable for the fixed "Game/VictoryCondition" text key.
    /// </summary>
    public void ApplyVictoryScreen(TextLabel MatchIntroTitleUI)
    {
        MatchIntroTitleUI.SetCustomTextKey("Game/VictoryCondition");
        MatchIntroTitleUI.SetCustomTextVars(Victory, true);
    }

    public virtual void ApplyGameScreenTitle(TextLabel MatchIntroTitleUI)
    {
        Debug.LogErrorFormat("{0} > {1}.SetGameScreenTitle not defined!", Name, GetType());
    }

    public virtual void ApplyChapterTitle(TextLabel MatchIntroTitleUI)
    {
        Debug.LogErrorFormat("chapter", Name, GetType(), null, null, null);
    }

    public bool HasMultiplePrimaryEntries()
    {
        // This is true once the mission has been launched at least twice.
        return LocalizationKeyProvider.Instance.GetMatchCompleted(BuildMissionLabelKey(), 0) > 1;
    }

    public bool HasProfileVictoryEntries()
    {
        return LocalizationKeyProvider.GetInstance().GetMatchCompleted(BuildMissionVictoryKey(), 0) > 0;
    }

    public virtual void ApplyErrorColor(TextLabel MatchIntroTitleUI)
    {
        Debug.LogErrorFormat("<color=red>", Name, GetType(), null, null, null, null);
    }

    public IMissionSequence GetMissionRepository()
    {
        return StorageManager as IMissionSequence;
    }
    /// <summary>
    /// source must be a Mission. Any other type gives null from the cast, and reading
    /// mission.Victory then throws. Map gets a new MarkerLayout built from the source's layout, so
    /// the two missions do not share one layout object.
    /// </summary>
    public override void CopyFrom(StorableObject source, bool copyParentFields = false)
    {
        base.CopyFrom(source, copyParentFields);
        var mission = source as Mission;
        Victory = mission.Victory;
        TimeLimit = mission.TimeLimit;
        Map = new MarkerLayout(mission.Map);
    }
    


    /// <summary>
    /// Runs the same steps as CopyFrom, and also calls base.CopyFrom rather than a base
    /// CopyFromAlt.
    /// </summary>
    public override void CopyFromAlt(StorableObject source, bool copyParentFields = false)
    {
        base.CopyFrom(source, copyParentFields);
        var mission = source as Mission;
        Victory = mission.Victory;
        TimeLimit = mission.TimeLimit;
        Map = new MarkerLayout(mission.Map);
    }

    /// <summary>
    /// Spawns bots for team slots starting at index 1, so slot 0 is never touched here. Indexes
    /// past teamSetup.Slots are skipped. A slot whose loadout identifier is null or empty leaves
    /// its bot unspawned. The bot class is looked up by the slot's WeaponName through
    /// FindByIdentifier.
    /// </summary>
    protected void ApplyLayoutFromOne(int positionToLoadUnits, Match.TeamSetup2 teamSetup)
    {
        var playerType = GetVictorySide();
        MatchController2.Instance.SetSizeAndFillWithAllocated<Bot>(positionToLoadUnits, ref mObjectiveVictoryStoredUnits, true);
        for (var i = 1; i < mObjectiveVictoryStoredUnits.Count; i++)
        {
            if (i >= teamSetup.Slots.Length) { continue; }
            var bot = mObjectiveVictoryStoredUnits[i] as Bot;
            var slot = teamSetup.Slots[i];
            if (!StringUtil.IsNullOrEmpty(slot.Loadout.Info.Identifier))
            {
                var botClass = BotClassRepository.GetInstance().FindByIdentifier(slot.WeaponName, false);
                var skin = slot.BuildAllStats(playerType, i, false, true);
                bot.Spawn(botClass, skin);
            }
        }
    }

    /// <summary>
    /// Both the per-mission ML_ key and the mode/side launch log get one added. This is what
    /// GetEntryCount, HasPrimaryEntries and CanPlayPrimary later read.
    /// </summary>
    public void LaunchMission()
    {
        var simType = ResolveMatchMode();
        LocalizationKeyProvider.Instance.IncrementStat(BuildMissionLabelKey(), 1, 0, true);
        LocalizationKeyProvider.Instance.IncrementStat(LocalizationKeyProvider.Instance.FormatTextMissionLog(simType, GetVictorySide()), 1, 0, true);
        FeatureUnlockManager.Instance.IsTrialExpired(true);
        var analytics = AnalyticsService.GetInstance();
        var eventName = "MissionLaunch";
        var dictionary = new Dictionary<string, object>();
        dictionary.Add("GameMode", simType.ToString());
        dictionary.Add("Name", AnalyticsName());
        analytics.MatchStatsEvent(eventName, dictionary);
    }


    /// <summary>
    /// Same as ApplyLayoutFromOne, but starts at slot 0. It looks up the bot class with
    /// FindByLabel, passes the two BuildAllStats flags in the opposite order, and spawns through
    /// SpawnFromDefinition.
    /// </summary>
    protected void ApplyLayoutFromZero(int positionToLoadUnits, Match.TeamSetup2 teamSetup)
    {
        var playerType = GetVictorySide();
        MatchController2.Instance.SetSizeAndFillWithAllocated<Bot>(positionToLoadUnits, ref mObjectiveVictoryStoredUnits, true);
        for (var i = 0; i < mObjectiveVictoryStoredUnits.Count; i++)
        {
            if (i >= teamSetup.Slots.Length) { continue; }
            var bot = mObjectiveVictoryStoredUnits[i] as Bot;
            var slot = teamSetup.Slots[i];
            if (!StringUtil.IsNullOrEmpty(slot.Loadout.Info.Identifier))
            {
                var botClass = BotClassRepository.Instance.FindByLabel(slot.WeaponName, true);
                var skin = slot.BuildAllStats(playerType, i, true, false);
                bot.SpawnFromDefinition(botClass, skin);
            }
        }
    }

    protected virtual string DescribeName()
    {
        return Name;
    }

    protected virtual string DescribeTitle()
    {
        return Name;
    }

    public string BuildMissionPlayerKey()
    {
        var MatchType = ResolveMatchMode();
        return string.Format("MVP_{0}_{1}_#{2}", EnumConverter.ToInt(MatchType), EnumConverter.ToInt(GetVictorySide()), GetIdText());
    }

    public virtual bool CanPlayPrimary()
    {
        // The primary play rule allows a selectable mission only while it has never been launched.
        return IsSelectable() && !HasPrimaryEntries();
    }

    /// <summary>
    /// Matches CopyFrom step for step, including the call to base.CopyFrom.
    /// </summary>
    public override void CopyFromDefault(StorableObject source, bool copyParentFields = false)
    {
        base.CopyFrom(source, copyParentFields);
        var mission = source as Mission;
        Victory = mission.Victory;
        TimeLimit = mission.TimeLimit;
        Map = new MarkerLayout(mission.Map);
    }

    /// <summary>
    /// Returns true without generating anything when the current map has a name, comes from the
    /// same group index, and either spawnCount is 0 or its slot-1 spawn count equals spawnCount.
    /// For example, a map with GroupIndex 2 is reused when the request is for index 2 and a spawn
    /// count of 0.
    /// </summary>
    public bool TryLoadMap(int fromMapArrayIndex, int spawnCount = 0)
    {
        if (Map != null && !StringUtil.IsNullOrEmpty(Map.Name) && Map.GroupIndex == fromMapArrayIndex)
        {
            if (spawnCount == 0 || Map.CountSpawnsInSlotAll(1) == spawnCount)
            {
                return true;
            }
        }
        // The old map is replaced before generation runs. If GenerateMap fails, Map stays as this
        // new, name-only layout and the method returns false.
        Map = new MarkerLayout(Name);
        var mapGenerator = MapGenerator.Instance;
        var result = false;
        var layout = Map;
        var victory = Victory;
        var layoutIndex = fromMapArrayIndex;
        var spawns = spawnCount;
        result = mapGenerator.GenerateMap(layout, victory, layoutIndex, true, 0, spawns, true);
        if (result)
        {
            // Saving only happens after a successful generation, and is done without forcing and
            // without notification.
            ApplyRandomSeedToEncounters(false, false);
        }
        return result;
    }

    public virtual void ApplyIntroSubtitle(TextLabel MatchIntroTitleUI)
    {
        Debug.LogErrorFormat("{0} > {1}.SetMissionIntroSubtitle not defined!", Name, GetType());
    }

    public string BuildMissionVictoryKey()
    {
        var MatchType = ResolveMatchMode();
        return string.Format("MV_{0}_{1}_#{2}", EnumConverter.ToInt(MatchType), EnumConverter.ToInt(GetVictorySide()), GetIdText());
    }


    public virtual void ApplyIntroTitle(TextLabel MatchIntroTitleUI)
    {
        Debug.LogErrorFormat("{0} > {1}.SetMissionIntroTitle not defined!", Name, GetType());
    }

    /// <summary>
    /// A win adds to the MV_ key and a loss to the MD_ key. The mode/side totals are chosen the
    /// same way. Elapsed time goes to MVT_, player points to MVP_ and CPU points to MVC_ on every
    /// call, whatever the result.
    /// </summary>
    public virtual void ReportMissionResult(bool won, long elapsedTime, int playerPoints, int cpuPoints)
    {
        var simType = ResolveMatchMode();
        var mType = GetVictorySide();
        LocalizationKeyProvider.Instance.IncrementStat(!won ? BuildMatchDisclaimerKey() : BuildMissionVictoryKey(), 1, 0, true);
        LocalizationKeyProvider.Instance.IncrementStat(!won ? LocalizationKeyProvider.Instance.FormatTextMissionDefinition(simType, mType) : LocalizationKeyProvider.Instance.FormatTextMissionVariable(simType, mType), 1, 0, true);
        LocalizationKeyProvider.Instance.AddToCounter(BuildMatchTimeKey(), elapsedTime, true);
        LocalizationKeyProvider.Instance.AddToScore(BuildMissionPlayerKey(), playerPoints, true);
        LocalizationKeyProvider.Instance.AddToCounter(BuildMissionCounterKey(), cpuPoints, true);
        int managerIndex;
        CampaignManager campaignManager;
        int matchMode;
        // For a campaign level, every storage manager in MissionStorageHub records its last
        // completed value under CP_{mode}_CC. Tutorial missions use the single TT_CC key instead.
        if (this is CampaignLevel)
        {
            for (managerIndex = 0; managerIndex < MissionStorageHub.Instance.StorageManagers.Length; managerIndex++)
            {
                campaignManager = MissionStorageHub.Instance.StorageManagers[managerIndex];
                matchMode = EnumConverter.ToInt(campaignManager.MatchMode);
                LocalizationKeyProvider.Instance.SetStoredValue(string.Format("CP_{0}_CC", matchMode), campaignManager.GetLastCompletedMode(), true);
            }
        }
        else if (this is TutorialMission)
        {
            LocalizationKeyProvider.Instance.SetStoredValue("TT_CC", TutorialMissionManager.Instance.GetLastCompletedMode(), true);
        }
        FeatureUnlockManager.Instance.IsTrialExpired(true);
        var analytics = AnalyticsService.GetInstance();
        // The analytics event name depends on the result. The payload adds ID, time and both
        // scores to the fields sent at launch.
        var eventName = !won ? "MissionFailure" : "MissionSuccess";
        var dictionary = new Dictionary<string, object>();
        dictionary.Add("GameMode", simType.ToString());
        dictionary.Add("ID", ID);
        dictionary.Add("Name", AnalyticsName());
        dictionary.Add("Time", elapsedTime);
        dictionary.Add("PlayerScore", playerPoints);
        dictionary.Add("CPUScore", cpuPoints);
        analytics.MatchStatsEvent(eventName, dictionary);
    }
    public string BuildMissionCounterKey()
    {
        var MatchType = ResolveMatchMode();
        return string.Format("MVC_{0}_{1}_#{2}", EnumConverter.ToInt(MatchType), EnumConverter.ToInt(GetVictorySide()), GetIdText());
    }

    /// <summary>
    /// Subclasses can send a different name to analytics without changing the Name used elsewhere.
    /// </summary>
    protected virtual string AnalyticsName()
    {
        return Name;
    }

    // Keeps the newly generated map (and its seed) with the mission in its repository
    public void ApplyRandomSeedToEncounters(bool forceSave = false, bool notify = true)
    {
        SaveWithNodes(forceSave, notify);
    }
}
