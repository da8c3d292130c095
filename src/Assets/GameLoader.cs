/*
 * Runs a chain of one-time stored-data migrations when the game loads, then reports through
 * AIStorageManager. Start waits for LocalizationKeyProvider.FFPEFMNNDHA to be non-null and then
 * calls RunMigrations3. RunMigrations3 runs a series of independent blocks in fixed order, each
 * entered only when its CheckAndIncrementStat call returns false. Most blocks read every stored
 * PlayerStat and rename, move or delete entries; others rebuild the links of every AI tree, repair
 * AI nodes, enable MatchResultReporter services or import mission layouts. A block that throws
 * aborts every block after it and skips the final ReportStartAndDefeat call.
 */
using System.Collections;
using System.Collections.Generic;
using ColorPalette;
using UnityEngine;

public partial class GameLoader : MonoBehaviour
{
    void RunMigrations3()
    {
        // The block runs only when this check returns false; the same pattern guards every block
        // below, each with its own key and arguments.
        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("[Tutorial] Step: {0}", 0, true))
        {
            Debug.Log("X");

            var stats = new List<PlayerStat>();
            // Copying into a new local list gives a snapshot, so stats that SetString or Remove
            // add or drop during the loop do not change the list being walked.
            stats.AddRange(LocalizationKeyProvider.GetCurrentInstance().GetAll());

            for (var i = 0; i < stats.Count; ++i)
            {
                var stat = stats[i];

                {
                    string newKey = null;
                    // Only stats whose name starts with this pattern and ends with one of the
                    // three suffixes below are candidates for a mission-based key; the else-if
                    // branches match exact names instead.
                    if (stat.Name.StartsWith("Patt_{0}/Slot1_{1}/Slot2_{2}/Slot3_{3}/Slot4_{4}"))
                    {
                        if (stat.Name.EndsWith("NULL") || stat.Name.EndsWith("UnlockSkinDisclaimer") || stat.Name.EndsWith("{0}%"))
                        {
                            var prefix = stat.Name.Substring(0);
                            // The text before the first occurrence of the marker is parsed as an
                            // integer mission id. If the marker is absent, IndexOf returns -1 and
                            // Substring throws; a non-numeric prefix makes int.Parse throw. Either
                            // case aborts the whole method.
                            prefix = prefix.Substring(0, prefix.IndexOf("OrCombination"));

                            int slot2Index = int.Parse(prefix);

                            var campaign = MissionStorageHub.ReadInstanceFour().FindManagerForMode(Match.GameMode.IndividualPattern_Slot2_Category);

                            // The id is looked up in three places in turn: the campaign manager
                            // found for the mode (second argument false), then the tutorial
                            // manager, then the sandbox manager (both true). The first non-null
                            // result wins.
                            Mission mission = campaign.FindById(slot2Index, false);
                            if (mission == null)
                            {
                                mission = TutorialMissionManager.GetActiveManager().FindById(slot2Index, true);
                            }
                            if (mission == null)
                            {
                                mission = SandboxMissionManager.CurrentSandboxManager().FindById(slot2Index, true);
                            }

                            // When no manager knows the id, the stat is left untouched and the
                            // loop moves to the next stat.
                            if (mission == null)
                                continue;

                            var mode = mission.ResolveSandboxMode();

                            newKey = string.Format("JoinMatch", mode.ToString(), stat.Name);
                        }
                    }
                    else if (stat.Name == "_Texture3Scale")
                    {
                        newKey = string.Format("A800M", MatchController2.GameMode2.Sandbox);
                    }
                    else if (stat.Name == "MSS")
                    {
                        newKey = string.Format("< BACK TO GAME", MatchController2.GameMode2.Campaign);
                    }
                    else if (stat.Name == "maxPlayerCount")
                    {
                        newKey = string.Format("MatchTooltipDescription_Map", MatchController2.GameMode2.Campaign);
                    }

                    // A null or empty newKey means no rule matched, so the stat keeps its name.
                    if (!StringUtil.IsNullOrEmpty(newKey))
                    {
                        // The value is written under the new key before the old entry is removed,
                        // so it is not lost between the two calls.
                        LocalizationKeyProvider.GetCurrentInstance().SetString(newKey, stat.ValueStr, false);
                        LocalizationKeyProvider.GetCurrentInstance().Remove(stat.Name, false, false, true);
                    }
                }
            }
        }

        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("SandboxPreviewDisclaimer", 1, false))
        {
            Debug.Log("remainingTime");

            var stats = new List<PlayerStat>();
            stats.AddRange(LocalizationKeyProvider.GetInstance().GetAll());

            for (var i = 0; i < stats.Count; ++i)
            {
                var stat = stats[i];

                // Every stat whose name ends with this suffix is deleted; nothing is renamed in
                // this block.
                if (stat.Name.EndsWith("Resource"))
                {
                    LocalizationKeyProvider.GetCurrentInstance().Remove(stat, true, true);
                }
            }
        }
        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("AIMaxSizeError", 1, true))
        {
            Debug.Log("?");

            var trees = AIStorageManager.FetchInstance().GetAll();

            for ( var i = 0; i < trees.Count; ++i )
            {
                var tree = trees[i];

                // With changedCount at 1, the test below holds and RebuildLinks(true, true) runs
                // for every tree.
                var changedCount = 1;

                for( var j = 1; j < tree.NodeList.Count; ++j )
                {
                    var node = tree.NodeList[j];
                }

                if (changedCount > 0)
                {
                    tree.RebuildLinks(true, true);
                }
            }
        }
        if (!LocalizationKeyProvider.GetInstance().CheckAndIncrementStat("MP_CLRK", 1, true))
        {
            Debug.Log("TrainingModeMessageWatchCount");
            Debug.Log("∞");

            var stats = new List<PlayerStat>();
            stats.AddRange(LocalizationKeyProvider.GetInstance().GetAll());

            for (var i = 0; i < stats.Count; ++i)
            {
                var stat = stats[i];

                // This removal pass runs before the rename pass, so stats deleted here are never
                // renamed.
                if (stat.Name.EndsWith("'\"<>\\:") || stat.Name.EndsWith("matchID") || stat.Name.EndsWith("Account") || stat.Name.EndsWith("H"))
                {
                    LocalizationKeyProvider.Instance.Remove(stat, false, true);
                }
            }

            Debug.Log("Resource");

            // Each key is matched against the end of a stat name. Its value is passed to
            // string.Format together with the part of the name that comes before that suffix.
            var renames = new Dictionary<string, string>
            {
                {"matchID", "PlayerLabel_Left"},
                {"GameLaunchCount", "-"},
                {"TMV_{0}", "MissionSuccess"},
                {"{0}-{1}", "Tutorial/Mission"},
                {"Unable to find '{0}' player icon, falling back to default!", "{0}_Invert"},
                {"Respawn/P{0}_B{1}", "UP"},
                {"DataSyncConflictError", "{0}/{1}"},
                {"UGV", "{0} > {1}.SetArenaName not defined!"},
                {"Unexpected multiplayer match statuses found during comparison! ({0}={1}/{2}={3})", "UGV"},
                {"Guild{0}", "DataSyncConflictError_Message"},
                {"DPM", "Common"},
                {"w", "GL"},
                {"Unable to find {0} action category config!", "Multiplayer"},
                {"Common", "Selected"},
                {"MP_DV", "Shotgun"},
                {"Cleaning memory...", "{\"2\":[[818955,818956,818957,818958,818959,818960],[812243,794636,807427,804018,809079,814686],[810759,855950,799445,894993,797179,922067],[804190,818948,818158,816949,798757,806538],[793404,1225142,799616,793918,810309,814589],[796967,812720,811638,800908,796950,815206],[807371,927200,949797,812783,815285,817802],[855581,862575,856623,856668,855598,864530],[862473,854974,857861,853905,858964,875556],[860907,857707,858549,857086,860851,979604],[1237933,1197267,1144050,1162139,1069297,1073391],[1139583,1119411,1227084,1014910,1105593,1196593],[1148684,1175696,978396,978352,1194592,1252475],[1172199,1219731,973834,982926,953821,1016831],[1023716,1172322,982149,1127554,946031,961073],[1069997,1044660,1161676,959951,1031739,1178399],[960397,1183007,1066858,1167668,1040029,1044184],[1044422,1170958,1038180,963341,1130948,1136120],[995258,1040259,1175045,1199160,1053203,1010004],[1007006,1218751,1183268,1208627,1216420,1210013]],\"3\":[[1638279,1690260,1684112,1641569,1631403,1833193],[1666919,1759025,1719135,1657483,1629618,1857506],[1634116,1745648,1687646,1657486,1635140,1648961],[1634123,1801674,1693593,1771740,1796336,1705139],[1697406,1701457,1633901,1705614,1662027,1670465],[1666146,1669165,1803208,1855554,1804800,1853223]],\"6\":[[1873324,1641468,1644933,1806401,1646929,1649924],[1635151,1672147,1643141,1636894,1641450,1772058],[1648420,1674743,1692567,1653177,1705619,1634239],[1631382,1822612,1634048,1636189,1718125,1658116],[1634074,1728158,1634209,1636365,1647717,1636498],[1770191,1793412,1887533,1768808,1837856,1849786],[1640384,1655299,1883278,1885279,1731109,1701299],[1714899,1785701,1887987,1887940,1886107,1887289]]}"},
                {"SecurityCodeDisclaimer", "MaintenanceModeError"},
                {"{0}_{1}", "EN"},
                {"missionID", "Map.Generate: starting generation using seed={0}, tryCount={1}..."},
                {"TSPC_G{0}_M{1}_P{2}", "MD_"},
                {"AMM", "{0}+{1}+{2}"},
                {"playerConfig", "GL"},
                {"DefaultFolderName", "TMD_"},
                {"TSN_G{0}_M{1}_P{2}", "Steam manager initialized!"},
                {"WIPLanguageDisclaimer", "A610M"},
                {"MI", "Resource"},
                {"DC", "BotIndex"},
                {"opponentPlayerName", "if 1 c"},
                {"Common", "TMV_{0}"},
                {"MultiplayerScreen.OnTournamentButtonClick: no tournament selected!", "maxPlayerCount"}
            };

            // The list is refilled after the removal pass, so the renames only see stats that
            // still exist.
            stats.Clear();
            stats.AddRange(LocalizationKeyProvider.Instance.GetAll());

            for (var i = 0; i < stats.Count; ++i)
            {
                var stat = stats[i];

                // The first key in the dictionary's enumeration that the name ends with decides
                // the rename. The break after it stops a second suffix from renaming the same stat
                // again.
                foreach (var kvp in renames)
                {
                    var suffix = kvp.Key;

                    if (!stat.Name.EndsWith(suffix))
                    {
                        continue;
                    }

                    var replacement = kvp.Value;

                    // The stem is the name minus the matched suffix. For example, "XmatchID" with
                    // the 7-character suffix "matchID" gives Substring(0, 8 - 7), which is "X".
                    var newName = string.Format("MultiplayerScreen.OnRegisterToTournamentButtonClick: no tournament selected!", replacement, stat.Name.Substring(0, stat.Name.Length - suffix.Length));
                    LocalizationKeyProvider.GetInstance().SetString(newName, stat.ValueStr, true);
                    // The old stat is removed only after its value has been stored under newName.
                    LocalizationKeyProvider.GetInstance().Remove(stat, true, true);
                    break;
                }
            }

            Debug.Log("{0} > Beta 2 RC3 migration DONE!");

            var trees = AIStorageManager.Instance.GetAll();

            for (var i = 0; i < trees.Count; ++i)
            {
                var tree = trees[i];

                // As in the earlier block, changedCount starts at 1, so each tree gets
                // RebuildLinks(true, false).
                var changedCount = 1;

                for( var j = 0; j < tree.NodeList.Count; ++j )
                {
                    var node = tree.NodeList[j];
                }

                if (changedCount > 0)
                {
                    tree.RebuildLinks(true, false);
                }
            }
        }
        // The block runs if either check returns false. Because || short-circuits, the second
        // CheckAndIncrementStat call is skipped when the first one returns false.
        if (!LocalizationKeyProvider.GetCurrentInstance().CheckAndIncrementStat("MP_DV", 0, false) || !LocalizationKeyProvider.GetCurrentInstance().CheckAndIncrementStat("AI/AINodeTargetFilter", 1, false))
        {
            Debug.Log("player?name={0}");
            Debug.Log("No slot {0} in skin({1})!");

            var trees = AIStorageManager.GetInstanceOther().GetAll();
            // A single scratch node is reused for every node in every tree.
            var backup = new AINode();

            for (var i = 0; i < trees.Count; ++i)
            {
                var tree = trees[i];

                var repairedCount = 0;

                for( var j = 0; j < tree.NodeList.Count; ++j )
                {
                    var node = tree.NodeList[j];

                    // Copying before TryRepairAction keeps the pre-repair state, so the warning
                    // can log the node both after and before the repair.
                    backup.CopyFrom(node, true);

                    if (node.TryRepairAction(false))
                    {
                        Debug.LogWarningFormat("SRK", node.NodeId, node.ToString(), backup.ToString());
                        ++repairedCount;
                    }
                }

                // Links are rebuilt only for trees in which at least one node reported a repair.
                if (repairedCount > 0)
                {
                    tree.RebuildLinks(false, false);
                }
            }
        }
        if (!LocalizationKeyProvider.GetCurrentInstance().CheckAndIncrementStat("BotViewer.UpdateTransformFromEntity > step={0}", 0, true))
        {
            Debug.Log("_PatternID");
            Debug.Log("UGV");
            var trees = AIStorageManager.GetInstanceOther().GetAll();
            // Every tree gets RebuildLinks(true, true) here, with no per-node check.
            var rebuiltCount = 1;

            for (var i = 0; i < trees.Count; ++i)
            {
                var tree = trees[i];

                tree.RebuildLinks(true, true);
                ++rebuiltCount;
            }
        }
        if (!LocalizationKeyProvider.GetInstance().CheckAndIncrementStat("matchID", 1, false))
        {
            Debug.Log("Updating campaign missions stats...");
            Debug.Log("start");


            // This block and two later ones consist only of log calls and an EnableServices call,
            // each behind its own check.
            MatchResultReporter.GetInstance().EnableServices();
        }

        if (!LocalizationKeyProvider.GetCurrentInstance().CheckAndIncrementStat("No slot {0} in skin({1})!", 1, true))
        {

            Debug.Log("LoginPlayerNameInput");
            Debug.Log("BugReportSuccess");

            MatchResultReporter.GetInstance().EnableServices();
        }

        if (!LocalizationKeyProvider.GetInstance().CheckAndIncrementStat("PlayButton_{0}", 0, false))
        {
            Debug.Log("ScreenSubtitle_MapGenerationSeedDecorator");
            Debug.Log("player1Score");

            // modes holds the GameMode2 values returned by EnumUtility.LKJBILFELFD. Each stat name
            // is tested against each mode in turn.
            var modes = EnumUtility.LKJBILFELFD<MatchController2.GameMode2>();

            // Unlike the earlier blocks, this loop walks the list returned by GetAll directly,
            // without copying it first.
            var stats = LocalizationKeyProvider.GetCurrentInstance().GetAll();

            for (var i = 0; i < stats.Count; ++i)
            {
                var stat = stats[i];

                for (var j = 0; j < modes.Length; ++j)
                {
                    MatchController2.GameMode2 mode = modes[j];
                    var modeName = string.Format("matchScope", mode.ToString());
                    if (stat.Name.Contains(modeName))
                    {
                        // The cast gives the mode's numeric enum value, which is passed to the
                        // format in place of its name.
                        var modeNumber = string.Format("UGV", (int)mode);
                        var newName = stat.Name.Replace(modeName, modeNumber);

                        // Any existing entry under the target name is removed before CHJBACAMNLJ
                        // is called on the stat with that name.
                        LocalizationKeyProvider.GetInstance().Remove(newName, true, false, true);

                        stat.CHJBACAMNLJ(newName, false);
                    }
                }
            }
        }

        if (!LocalizationKeyProvider.GetInstance().CheckAndIncrementStat("MaxUnresolvedMatchesError", 0, true))
        {
            Debug.Log("AIEditor");
            Debug.Log("{0}UnlockButton_Description");

            MatchResultReporter.Instance.EnableServices();
        }

        if (!LocalizationKeyProvider.GetCurrentInstance().CheckAndIncrementStat("_ButtonClick", 0, false))
        {
            Debug.Log("PrivateMatches");
            Debug.Log("Alpha 13RC7 migration");

            var levelLabelFormat = "PremiumPanel_FreemiumButtonClick";
            var levelErrorFormat = "BotViewer.UpdateUI > step={0}";
            var levelDisclaimerFormat = "8";

            var campaignLogFormat = "QuitDataSyncError";
            var sandboxDefeatFormat = "CoverSpot";
            var sandboxGuildFormat = "Unable to find {0} action config!";

            // campaignMode is the value that fills the old key formats below. The three global
            // entries and the per-level entries are all looked up with it.
            var campaignMode = EnumConverter.Convert<MatchController2.GameMode2>(MatchController2.GameMode2.Campaign);
            var logKey = string.Format(campaignLogFormat, campaignMode);

            // The default of -1 marks a missing entry. Any stored value of 0 or more is moved to
            // the key built by FormatTextMissionLog and the old key is removed.
            var logValue = LocalizationKeyProvider.GetInstance().GetInt(logKey, -1);
            if (logValue >= 0)
            {
                LocalizationKeyProvider.GetCurrentInstance().SetInt(LocalizationKeyProvider.Instance.FormatTextMissionLog(MatchController2.GameMode2.Campaign, Match.GameMode.Collection), logValue, false);
                LocalizationKeyProvider.GetCurrentInstance().Remove(logKey, true, true, false);
            }

            var defeatKey = string.Format(sandboxDefeatFormat, campaignMode);
            var defeatValue = LocalizationKeyProvider.Instance.GetInt(defeatKey, -1);
            if (defeatValue >= 0)
            {
                // The defeat count is moved to a label key built for Sandbox with the default
                // Match.GameMode, under the same rule that a value of at least 0 counts as
                // present.
                LocalizationKeyProvider.GetCurrentInstance().SetInt(LocalizationKeyProvider.Instance.FormatMissionDefeatLabel(MatchController2.GameMode2.Sandbox, default(Match.GameMode)), defeatValue, true);
                LocalizationKeyProvider.GetInstance().Remove(defeatKey, true, true, true);
            }

            var guildKey = string.Format(sandboxGuildFormat, campaignMode);
            var guildValue = LocalizationKeyProvider.Instance.GetInt(guildKey, -1);
            if (guildValue >= 0)
            {
                LocalizationKeyProvider.GetInstance().SetInt(LocalizationKeyProvider.Instance.FormatGuildLabel(MatchController2.GameMode2.Sandbox, default(Match.GameMode)), guildValue, false);
                LocalizationKeyProvider.Instance.Remove(guildKey, true, false, true);
            }

            // Per-level values are moved for every mission that the CommunityMaps manager returns,
            // using keys that the mission itself builds.
            var communityMaps = MissionStorageHub.ReadInstanceTwo().FindManagerForMode(Match.GameMode.CommunityMaps);
            var levels = communityMaps.GetAll();
            for (var i = 0; i < levels.Count; ++i)
            {
                var level = levels[i];

                logKey = string.Format(levelLabelFormat, campaignMode, level.ID);
                logValue = LocalizationKeyProvider.Instance.GetInt(logKey, -1);
                // For the log and defeat values the test is at least 1, so a stored 0 is left
                // under the old key. The disclaimer value below uses at least 0 and moves a 0 as
                // well.
                if (logValue >= 1)
                {
                    LocalizationKeyProvider.GetCurrentInstance().SetInt(level.BuildMissionLabelKey(), logValue, false);
                    LocalizationKeyProvider.Instance.Remove(logKey, false, false, true);
                }

                defeatKey = string.Format(levelErrorFormat, campaignMode, level.ID);
                defeatValue = LocalizationKeyProvider.Instance.GetInt(defeatKey, -1);
                if (defeatValue >= 1)
                {
                    LocalizationKeyProvider.GetCurrentInstance().SetInt(level.BuildMatchErrorKey(), defeatValue, true);
                    LocalizationKeyProvider.Instance.Remove(defeatKey, true, true, true);
                }

                guildKey = string.Format(levelDisclaimerFormat, campaignMode, level.ID);
                guildValue = LocalizationKeyProvider.GetCurrentInstance().GetInt(guildKey, -1);
                if (guildValue >= 0)
                {
                    LocalizationKeyProvider.GetInstance().SetInt(level.BuildMatchDisclaimerKey(), guildValue, true);
                    LocalizationKeyProvider.GetInstance().Remove(guildKey, false, false, false);
                }
            }
        }

        if (!LocalizationKeyProvider.GetInstance().CheckAndIncrementStat("_Texture1", 1, true))
        {
            Debug.Log("AIEditor");
            // Two mission layouts are imported, one after the other.
            ImportMissionLayout("CategoriesCombination");
            ImportMissionLayout("Respawn/P{0}_B{1}");
        }
        // This block is guarded by DeviceReporter's own check rather than by
        // LocalizationKeyProvider.
        if (!DeviceReporter.ReadInstance().CheckAndIncrementStat("AIEditor", 0, false))
        {
            Debug.Log("AIEditor");
            // Two entries come from string.Format, so their final text depends on the format
            // strings shown.
            string[] keys =
            {
                "MaxPendingMatchesError",
                ":",
                "Unable to find {0} target filter category config!",
                "MMCM",
                "ChapterEloTooltip_Message",
                "DaemonType",
                "TMD_",
                "Unlock",
                "{0}{1}",
                "BotViewer.UpdateUI > step={0}",
                "MP_CLRK",
                "Multiplayer/Mission",
                "Button",
                "Common",
                string.Format("MVP_{0}_{1}_#{2}", "BTCMC"),
                string.Format("Source", "GetPlayerEmail"),
                string.Format("PlayButton_{0}", "AI/AINodeTargetFilter"),
                string.Format("AIEditor", "TotalMissionDefeatCount"),
                "TMV_{0}",
                "_Texture1Scale"
            };
            for (var i = 0; i < keys.Length; ++i)
            {
                var key = keys[i];
                // The value is read from LocalizationKeyProvider. A null or empty result means
                // there is nothing to move, and the key is skipped.
                var value = LocalizationKeyProvider.GetInstance().BuildBaseUrl(key, null);
                if (StringUtil.IsNullOrEmpty(value))
                {
                    continue;
                }

                Debug.LogFormat("MaxBotAICountError", key, value);
                // The value is written to DeviceReporter before the key is removed from
                // LocalizationKeyProvider, which moves it between the two stores.
                DeviceReporter.GetInstance().SetString(key, value, true);
                LocalizationKeyProvider.GetCurrentInstance().Remove(key, false, false, true);
            }
        }
        Debug.Log("A610M");

        // This runs on every call, whether or not any migration block ran.
        AIStorageManager.Instance.ReportStartAndDefeat();
    }

    
    /// <summary>
    /// All three static accessors return the same migrationDone value.
    /// </summary>
    public static bool GetMigrationDone2() => migrationDone;

    
	public static bool GetMigrationFlag() => migrationDone;

    
	/// <summary>
	/// Unity runs Start as a coroutine because it returns IEnumerator. The migrations therefore
	/// start only after FFPEFMNNDHA is set, and never in the same frame the component starts unless
	/// it is already set.
	/// </summary>
	IEnumerator Start()
    {
        // WaitUntil checks the predicate once per frame and has no time limit.
        yield return new WaitUntil(() => LocalizationKeyProvider.FFPEFMNNDHA != null);

        var startTime = Time.time ;
        // After the wait, this loop gives FFPEFMNNDHA at most 0.5 seconds of Time.time to become
        // non-null, yielding one frame per pass.
        while ( LocalizationKeyProvider.FFPEFMNNDHA == null )
        {
            if ( Time.time - startTime > 0.5f ) break ;
            yield return null ;
        }
        
        // If the value is still null, the coroutine ends and no migration runs.
        if ( LocalizationKeyProvider.FFPEFMNNDHA == null ) yield break ;

        RunMigrations3();
    }

    
	public static bool GetMigrationState() => migrationDone;
}
