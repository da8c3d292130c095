/*
 * Applies one-time upgrades to saved player stats and stored AI behavior trees, and exposes a
 * static flag through several read-only accessors. RunMigrations walks a fixed series of blocks in
 * source order, and each block is guarded by a CheckAndIncrementStat call on its own marker key. A
 * block's body runs only when that call returns false. Because the order is fixed, later blocks
 * see the keys that earlier blocks renamed or removed. Most blocks rewrite stats in
 * LocalizationKeyProvider, some rebuild trees from AIStorageManager, and one moves values into
 * DeviceReporter. The final AI check runs on every call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GARVINOR;
using UnityEngine;

/// <summary>
/// Represents the game's entry point and handles player stats and AIs migration between versions.
/// </summary>
public partial class GameLoader : MonoBehaviour
{
    /// <summary>
    /// Shared static flag read by every accessor in this class; DebuggerBrowsable hides it from
    /// debugger variable windows.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static bool migrationDone;

    /// <summary>
    /// Returns the same static value as MigrationDone, IsInitialized, GetMigrationFlag and
    /// GetMigrationDone2.
    /// </summary>
    public static bool GetMigrationDone()
    {
        return migrationDone;
    }

    public static bool MigrationDone
    {
        get { return migrationDone; }
        private set { migrationDone = value; }
    }

    /// <summary>
    /// Inspector-assigned references used by the startup sequence: the panel is shown and fed
    /// progress, bgmName is passed to PlayMusic, and uiGO is activated.
    /// </summary>
    [SerializeField]
    LoadingPanel loadingPanel;
    [SerializeField]
    string bgmName;
    [SerializeField]
    GameObject uiGO;
    /// <summary>
    /// Indexed by the integer value of Graphics.activeTier, and each entry is parsed as an int
    /// quality level on low-end devices. For a tier with no entry in the array, the quality level
    /// is left unchanged.
    /// </summary>
    [SerializeField]
    string[] qualityLevelIndexesFromGraphicsTiers;

    /// <summary>
    /// Each block writes the new key before it removes the old one, so a stat is copied first and
    /// deleted second. Blocks that rename stats take their values from ValueStr or GetIntStat.
    /// </summary>
    void RunMigrations()
    {//Migration between alpha versions (overwrites older stats, might cause loss of data)
        //Migrate to Alpha5 stats naming
        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("A500M"))
        {
            UnityEngine.Debug.Log("Alpha 5 migration");

            //Migrate mission and campaign stats
            List<PlayerStat> statsList = new List<PlayerStat>();
            // The loop walks this snapshot list, so stats added or removed by SetStat and Remove
            // during the loop don't change what it iterates.
            statsList.AddRange(LocalizationKeyProvider.Instance.GetAll());
            for (int i = 0; i < statsList.Count; i++)
            {
                PlayerStat stat = statsList[i];

                string nameMA5 = null;

                //Check for old mission stats
                if (stat.Name.StartsWith("#"))
                {
                    if (stat.Name.EndsWith("MissionLaunchCount") || stat.Name.EndsWith("MissionVictoryCount") || stat.Name.EndsWith("MissionDefeatCount"))
                    {
                        // Old mission stat names have the form "#<id>Mission...Count". For
                        // "#12MissionVictoryCount", Substring(1) gives "12MissionVictoryCount",
                        // cutting at "Mission" gives "12", and missionID becomes 12. int.Parse
                        // throws if that prefix is not numeric.
                        string id = stat.Name.Substring(1);
                        id = id.Substring(0, id.IndexOf("Mission"));
                        int missionID = int.Parse(id);

                        // The ID is looked up in the collection campaign, then in tutorials, then
                        // in sandbox missions. A stat whose ID matches none of them is skipped and
                        // keeps its old name.
                        CampaignManager missions = MissionStorageHub.Instance.FindManagerForModeStrict(Match.GameMode.Collection);
                        Mission missionSettings = missions.GetById(missionID);
                        if (missionSettings == null)
                        {
                            missionSettings = TutorialMissionManager.Instance.GetById(missionID);
                        }
                        if (missionSettings == null)
                        {
                            missionSettings = SandboxMissionManager.Instance.GetById(missionID);
                        }
                        if (missionSettings == null)
                        {
                            continue;
                        }

                        MatchController2.GameMode2 oldGT = missionSettings.ResolveMatchMode();
                        // Prefixes the mission's match mode name, e.g.
                        // "<Mode>_#12MissionVictoryCount". The Alpha 8 renames below then turn
                        // this into "MV_<Mode>_#12".
                        nameMA5 = string.Format("{0}_{1}", oldGT.ToString(), stat.Name);
                    }
                }

                //Check for circumstantial campaign stats
                if (stat.Name == "TotalMissionLaunchCount")
                {
                    // The three campaign totals get the Campaign prefix, e.g.
                    // "Campaign_TotalMissionLaunchCount". The Alpha 8 "_Total..." renames later
                    // turn this into "TML_Campaign".
                    nameMA5 = string.Format("{0}_{1}", MatchController2.GameMode2.Campaign, stat.Name);
                }
                else if (stat.Name == "TotalMissionVictoryCount")
                {
                    nameMA5 = string.Format("{0}_{1}", MatchController2.GameMode2.Campaign, stat.Name);
                }
                else if (stat.Name == "TotalMissionDefeatCount")
                {
                    nameMA5 = string.Format("{0}_{1}", MatchController2.GameMode2.Campaign, stat.Name);
                }

                // Stats that matched no rule have a null nameMA5 and stay untouched.
                if (!StringUtil.IsNullOrEmpty(nameMA5))
                {
                    LocalizationKeyProvider.Instance.SetStat(nameMA5, stat.ValueStr);
                    LocalizationKeyProvider.Instance.Remove(stat.Name);
                }
            }
        }

        //Migrate to Alpha5.3 stats naming
        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("A530M"))
        {
            UnityEngine.Debug.Log("Alpha 5.3 migration");

            List<PlayerStat> statsList = new List<PlayerStat>();
            statsList.AddRange(LocalizationKeyProvider.Instance.GetAll());
            for (int i = 0; i < statsList.Count; i++)
            {
                PlayerStat stat = statsList[i];

                //Check for old (mis)spelled UI click stats
                if (stat.Name.EndsWith("_ToggleClick"))
                {
                    // This uses the PlayerStat overload of Remove, not the name overload used in
                    // the Alpha 5 block.
                    LocalizationKeyProvider.Instance.Remove(stat);
                }
            }
        }

        //Migrate to Alpha6.1 AI node outputs
        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("A610M"))
        {
            UnityEngine.Debug.Log("Alpha 6.1 migration");
        }

        //Migrate to Alpha8 stats naming
        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("A800M"))
        {
            UnityEngine.Debug.Log("Alpha 8 migration");

            UnityEngine.Debug.Log("Deleting deprecated stats...");

            List<PlayerStat> statsList = new List<PlayerStat>();
            statsList.AddRange(LocalizationKeyProvider.Instance.GetAll());
            int i;
            PlayerStat stat;

            // All stats ending in these four suffixes are deleted before any renaming happens.
            for (i = 0; i < statsList.Count; i++)
            {
                stat = statsList[i];

                //Check for deprecated panel/screen stats
                if (stat.Name.EndsWith("_PanelShow") || stat.Name.EndsWith("_ScreenShow") || stat.Name.EndsWith("_ButtonShortcut") || stat.Name.EndsWith("_ButtonClick"))
                {
                    LocalizationKeyProvider.Instance.Remove(stat);
                }
            }

            UnityEngine.Debug.Log("Renaming missions stats...");

            // Each key is a suffix matched at the end of a stat name, and its value becomes the
            // new prefix. Because the loop below breaks at the first match, the "_Total..."
            // entries come before the shorter "Mission..." suffixes that those names also end
            // with.
            Dictionary<string, string> renames = new Dictionary<string, string>
            {
                { "GameVersion", "GV" },
                { "DeviceModel", "DM" },
                { "DeviceResolution", "DR" },
                { "DeviceOS", "DO" },
                { "GameLaunchCount", "GL" },
                { "_TotalMissionLaunchCount", "TML_" },
                { "_TotalMissionVictoryCount", "TMV_" },
                { "_TotalMissionDefeatCount", "TMD_" },
                { "MissionLaunchCount", "ML_" },//Don't use MLC (1st) to avoid overwriting our ML's (2nd) before renaming is done
                { "MissionVictoryCount", "MV_" },
                { "MissionDefeatCount", "MD_" },
                { "AlphaDisclaimerMessageWatchCount", "AD" },
                { "DeployPhaseMessageWatchCount", "DPM" },
                { "AsynchronousMultiplayerMessageWatchCount2", "AMM" },
                { "MultiplayerMatchCreationMessageWatchCount", "MMCM" },
                { "TrainingModeMessageWatchCount", "TMM" },
                { "SoloCompleteMessageWatchCount", "SCM" },
                { "SoloMissionsScreenShowCount", "SSS" },
                { "TrainingMissionsScreenShowCount", "TSS" },
                { "MultiplayerScreenShowCount", "MSS" },
                { "AIEditorScreenShowCount", "ASS" },
                { "Alpha5MigrationCount", "A500M" },
                { "Alpha5.3MigrationCount", "A530M" },
                { "Alpha6.1MigrationCount", "A610M" },
                { "ShortRangeKillCount", "SRK" },
                { "MediumRangeKillCount", "MRK" },
                { "LongRangeKillCount", "LRK" },
                { "MaxStaticKillCount", "MSK" },
                { "MultiplayerLevel", "MPL" },
                { "NextAIID", "NAI" }
            };

            // The snapshot is rebuilt because the deletions above changed the store.
            statsList.Clear();
            statsList.AddRange(LocalizationKeyProvider.Instance.GetAll());

            for (i = 0; i < statsList.Count; i++)
            {
                stat = statsList[i];

                foreach (KeyValuePair<string, string> kvp in renames)
                {
                    string pattern = kvp.Key;
                    string replacement = kvp.Value;

                    if (!stat.Name.EndsWith(pattern))
                    {
                        continue;
                    }

                    // Moves the part before the suffix behind the replacement. For example,
                    // "X_#12MissionDefeatCount" with pattern "MissionDefeatCount" gives "MD_" +
                    // "X_#12" = "MD_X_#12", and "GameVersion" gives "GV".
                    string rename = string.Format("{0}{1}", replacement, stat.Name.Substring(0, stat.Name.Length - pattern.Length));

                    LocalizationKeyProvider.Instance.SetStat(rename, stat.ValueStr);
                    LocalizationKeyProvider.Instance.Remove(stat);

                    // Only the first matching rule is applied to a stat, so a renamed name is
                    // never matched a second time in this pass.
                    break;
                }
            }

            UnityEngine.Debug.Log("Fixing target selectors...");
        }

        // Because || short-circuits, the A1002M check is not called when the A903M check has
        // already returned false.
        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("A903M") || !LocalizationKeyProvider.Instance.CheckAndIncrementStat("A1002M"))
        {
            UnityEngine.Debug.Log("Alpha 9.3/10.2 migration");

            UnityEngine.Debug.Log("Fixing target selectors...");

            List<AiBehaviorTree> nodesList = AIStorageManager.Instance.GetAll();
            // A reused scratch node. CopyFrom snapshots each node before repair so the warning can
            // log both the before and the after state.
            AINode oldOutput = new AINode();
            for (int i = 0; i < nodesList.Count; i++)
            {
                AiBehaviorTree node = nodesList[i];

                int fixedNodes = 0;
                for (int j = 0; j < node.NodeList.Count; j++)
                {
                    AINode output = node.NodeList[j];

                    oldOutput.CopyFrom(output, true);

                    // TryRepairAction returns true when it changed the node, and only those
                    // changes are counted.
                    if (output.TryRepairAction(false))
                    {
                        UnityEngine.Debug.LogWarningFormat("Fixed '{0}' AI #{1} node: {2} > {3}", node.Name, output.NodeId, oldOutput.ToString(), output.ToString());
                        fixedNodes++;
                    }
                }

                if (fixedNodes > 0)
                {
                    // Links are rebuilt only for trees where at least one node was repaired.
                    node.RebuildLinks(false);
                }
            }
        }

        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("A1000M"))
        {
            UnityEngine.Debug.Log("Alpha 10 migration");

            UnityEngine.Debug.Log("Changing node outputs sorting (horizontal position to link angle)...");

            // Unlike the block above, this rebuilds links for every stored tree, not only changed
            // ones.
            List<AiBehaviorTree> nodesList = AIStorageManager.Instance.GetAll();
            for (int i = 0; i < nodesList.Count; i++)
            {
                AiBehaviorTree node = nodesList[i];

                //Sort outputs by target angle
                node.RebuildLinks(false);
            }
        }

        // Alpha 12, Alpha 13 and Beta 2.2 each call EnableServices under their own marker, so each
        // of those resets runs once for its own marker.
        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("A1200Mb"))
        {
            UnityEngine.Debug.Log("Alpha 12 migration");

            UnityEngine.Debug.Log("Reseting multiplayer matches storage...");

            //Reset multiplayer matches storage
            MatchResultReporter.Instance.EnableServices();
        }

        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("A1300M"))
        {
            UnityEngine.Debug.Log("Alpha 13 migration");

            UnityEngine.Debug.Log("Reseting multiplayer matches storage...");

            //Reset multiplayer matches storage
            MatchResultReporter.Instance.EnableServices();
        }

        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("A1307M"))
        {
            UnityEngine.Debug.Log("Alpha 13RC7 migration");

            UnityEngine.Debug.Log("Restoring game mode dependent player stats...");

            //Fix game mode dependent player stats broken by build anonymization in older 13 betas
            MatchController2.GameMode2[] gameTypes = EnumUtility.GetValues<MatchController2.GameMode2>();
            List<PlayerStat> statsList = LocalizationKeyProvider.Instance.GetAll();
            for (int i = 0; i < statsList.Count; i++)
            {
                PlayerStat stat = statsList[i];

                for (int j = 0; j < gameTypes.Length; j++)
                {
                    MatchController2.GameMode2 gameType = gameTypes[j];
                    // Looks for the mode's enum name after an underscore, e.g. "_Campaign",
                    // anywhere in the stat name.
                    string find = string.Format("_{0}", gameType.ToString());

                    if (!stat.Name.Contains(find))
                    {
                        continue;
                    }

                    // The replacement uses the enum's numeric value, so "_Campaign" becomes "_"
                    // followed by that integer.
                    string fix = string.Format("_{0}", (int)gameType);
                    string name = stat.Name.Replace(find, fix);

                    // Clears any existing stat under the target name before Rename moves this stat
                    // onto that name.
                    LocalizationKeyProvider.Instance.Remove(name, false, true, false);
                    stat.Rename(name, true);
                }
            }
        }

        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("B2207M"))
        {
            UnityEngine.Debug.Log("Beta 2.2 RC5 migration");

            UnityEngine.Debug.Log("Reseting multiplayer matches storage...");

            //Reset multiplayer matches storage
            MatchResultReporter.Instance.EnableServices();
        }

        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("1.0RC2M"))
        {//Required to migrate misleading difficulty labeled modes to non-reset campaign and survival uniform ID's format
            UnityEngine.Debug.Log("Beta 1.0 RC2 migration");

            UnityEngine.Debug.Log("Updating campaign missions stats...");

            // c1 to c3 are per-mission keys built from the mode rank and a mission ID, and c4 to
            // c6 are totals. With rank 3 and ID 7, c1 gives "ML_3_#7" and c4 gives "TML_3".
            string c1 = "ML_{0}_#{1}";
            string c2 = "MV_{0}_#{1}";
            string c3 = "MD_{0}_#{1}";
            string c4 = "TML_{0}";
            string c5 = "TMV_{0}";
            string c6 = "TMD_{0}";

            int gameModeRank = EnumConverter.ToInt(MatchController2.GameMode2.Campaign);

            //Total mission launches for current campaign
            string ss1 = string.Format(c4, gameModeRank);
            // -1 marks an absent stat. Only values of 0 or more are moved, so a stored negative
            // value would also stay where it is.
            int si1 = LocalizationKeyProvider.Instance.GetIntStat(ss1, -1);
            if (si1 >= 0)
            {
                // The total is copied to the key produced by FormatTextMissionLog, and then the
                // old "TML_" key is removed.
                LocalizationKeyProvider.Instance.SetIntStat(LocalizationKeyProvider.Instance.FormatTextMissionLog(MatchController2.GameMode2.Campaign, Match.GameMode.Collection), si1);
                LocalizationKeyProvider.Instance.Remove(ss1);
            }

            //Total mission victories for current campaign
            string ss2 = string.Format(c5, gameModeRank);
            int si2 = LocalizationKeyProvider.Instance.GetIntStat(ss2, -1);
            if (si2 >= 0)
            {
                LocalizationKeyProvider.Instance.SetIntStat(LocalizationKeyProvider.Instance.FormatTextMissionVariable(MatchController2.GameMode2.Campaign, Match.GameMode.Collection), si2);
                LocalizationKeyProvider.Instance.Remove(ss2);
            }

            //Total mission defeats for current campaign
            string ss3 = string.Format(c6, gameModeRank);
            int si3 = LocalizationKeyProvider.Instance.GetIntStat(ss3, -1);
            if (si3 >= 0)
            {
                LocalizationKeyProvider.Instance.SetIntStat(LocalizationKeyProvider.Instance.FormatTextMissionDefinition(MatchController2.GameMode2.Campaign, Match.GameMode.Collection), si3);
                LocalizationKeyProvider.Instance.Remove(ss3);
            }

            //Individual mission stats for current campaign
            CampaignManager missions = MissionStorageHub.Instance.FindManagerForModeStrict(Match.GameMode.Collection);
            // Each campaign level of the collection manager moves its own three counters to keys
            // built by the level itself.
            List<CampaignLevel> missionsList = missions.GetAll();

            for (int i = 0; i < missionsList.Count; i++)
            {
                CampaignLevel msSettings = missionsList[i];

                //Mission launches for current campaign
                ss1 = string.Format(c1, gameModeRank, msSettings.ID);
                si1 = LocalizationKeyProvider.Instance.GetIntStat(ss1, -1);
                if (si1 >= 0)
                {
                    LocalizationKeyProvider.Instance.SetIntStat(msSettings.BuildMissionLabelKey(), si1);
                    LocalizationKeyProvider.Instance.Remove(ss1);
                }

                //Mission victories for current campaign
                ss2 = string.Format(c2, gameModeRank, msSettings.ID);
                si2 = LocalizationKeyProvider.Instance.GetIntStat(ss2, -1);
                if (si2 >= 0)
                {
                    LocalizationKeyProvider.Instance.SetIntStat(msSettings.BuildMissionVictoryKey(), si2);
                    LocalizationKeyProvider.Instance.Remove(ss2);
                }

                //Mission defeats for current campaign
                ss3 = string.Format(c3, gameModeRank, msSettings.ID);
                si3 = LocalizationKeyProvider.Instance.GetIntStat(ss3, -1);
                if (si3 >= 0)
                {
                    LocalizationKeyProvider.Instance.SetIntStat(msSettings.BuildMatchDisclaimerKey(), si3);
                    LocalizationKeyProvider.Instance.Remove(ss3);
                }
            }
        }

        if (!LocalizationKeyProvider.Instance.CheckAndIncrementStat("1.3.10M"))
        {
            UnityEngine.Debug.Log("1.3.10 migration");

            string r1 = "{\"2\":[[818955,818956,818957,818958,818959,818960],[812243,794636,807427,804018,809079,814686],[810759,855950,799445,894993,797179,922067],[804190,818948,818158,816949,798757,806538],[793404,1225142,799616,793918,810309,814589],[796967,812720,811638,800908,796950,815206],[807371,927200,949797,812783,815285,817802],[855581,862575,856623,856668,855598,864530],[862473,854974,857861,853905,858964,875556],[860907,857707,858549,857086,860851,979604],[1237933,1197267,1144050,1162139,1069297,1073391],[1139583,1119411,1227084,1014910,1105593,1196593],[1148684,1175696,978396,978352,1194592,1252475],[1172199,1219731,973834,982926,953821,1016831],[1023716,1172322,982149,1127554,946031,961073],[1069997,1044660,1161676,959951,1031739,1178399],[960397,1183007,1066858,1167668,1040029,1044184],[1044422,1170958,1038180,963341,1130948,1136120],[995258,1040259,1175045,1199160,1053203,1010004],[1007006,1218751,1183268,1208627,1216420,1210013]],\"3\":[[1638279,1690260,1684112,1641569,1631403,1833193],[1666919,1759025,1719135,1657483,1629618,1857506],[1634116,1745648,1687646,1657486,1635140,1648961],[1634123,1801674,1693593,1771740,1796336,1705139],[1697406,1701457,1633901,1705614,1662027,1670465],[1666146,1669165,1803208,1855554,1804800,1853223]],\"6\":[[1873324,1641468,1644933,1806401,1646929,1649924],[1635151,1672147,1643141,1636894,1641450,1772058],[1648420,1674743,1692567,1653177,1705619,1634239],[1631382,1822612,1634048,1636189,1718125,1658116],[1634074,1728158,1634209,1636365,1647717,1636498],[1770191,1793412,1887533,1768808,1837856,1849786],[1640384,1655299,1883278,1885279,1731109,1701299],[1714899,1785701,1887987,1887940,1886107,1887289]]}";
            // The two JSON payloads are passed unchanged to ImportMissionLayout, r1 first and then
            // r2.
            ImportMissionLayout(r1);

            string r2 = "{\"2\":[[818955,818956,818957,818958,818959,818960],[1857558,1955760,2091310,1874920,1829990,1894731],[2038225,1872544,1805638,1838844,2031746,2064078],[1871310,2070951,1957907,2025881,1822676,1984998],[1976699,1935849,1887132,1966722,1798737,1872871],[1957858,1897200,2050359,2011130,2011067,1950669],[1780278,1872346,1916129,1777980,1876913,1990001],[1941342,1905260,1960955,1939491,1885800,1932084],[1793708,2006060,1954512,1773915,1906801,2011458],[1981871,1956859,1842339,1943289,1933599,1980640],[2018559,1920783,2002061,2015900,1959462,2024774],[1793407,2030376,1927786,2033233,1950967,2025316],[1816175,2040805,1763712,1978755,1966982,1907889],[1834788,1834734,2063346,2026538,2076196,1919886],[2110047,1956331,2026320,2022992,2092616,1952982],[1871001,1834995,2068854,1964943,1910732,1915590],[2113779,1915631,2104004,1871068,2020865,2094909],[1929681,2118699,1929790,1950946,2021343,1838219],[1970539,1952200,2022468,1779001,1974480,1977371],[2025310,1977327,2024707,1971238,2025789,2048425]],\"6\":[[1873324,1641468,1644933,1806401,1646929,1649924],[1635151,1672147,1656995,1658326,1641450,1674743],[1648420,1918433,1705619,1882125,1776606,1634239],[1870895,1716418,1870754,1646861,1946620,1645131],[1862099,1955556,1925226,1636365,1680715,1918799],[2024956,1766662,1898772,1661376,1661383,2000028],[1757883,1655299,1999216,1790563,1731101,1885289],[2038634,1962651,1893694,2049817,1909491,2046017],[1910562,1909535,2089859,1983293,2123785,1893772],[1913269,2153739,2241313,2307729,2118379,2112367],[2168754,2260187,2241486,2308815,2376385,2146074],[2376230,2264472,2365719,2378137,2370604,2298806],[2378677,2268292,2372667,2320991,2369539,2373962]],\"3\":[[2045688,1720512,1792917,1641569,1639250,1934463],[2054328,1759025,1919085,1927879,1938932,1787059],[1674697,1668348,1640540,1939700,1917231,1693746],[1634123,1703331,1665627,1920537,1657483,1992052],[1901519,1657486,1669165,1771740,1967265,2035483],[2061656,1979210,2060779,1890548,2077227,2019670],[2062142,2045325,2060751,2069027,2031665,1851093],[2096426,2070938,2081321,1963244,2128883,2125346],[2107525,2115304,2061667,2111119,2111299,2100708],[2012968,2128917,2120940,2017567,2123171,2128739],[2125046,2123271,2289178,2325317,2182224,2150173],[2234847,2149974,2300935,2345031,2269412,2157837]]}";
            ImportMissionLayout(r2);
        }

        // This marker is checked on DeviceReporter, not on LocalizationKeyProvider, so its
        // run-once state is tracked in the device stats.
        if (!DeviceReporter.Instance.CheckAndIncrementStat("1.4.16M"))
        {
            UnityEngine.Debug.Log("1.4.16 migration (synced to local player stats)");

            // These keys are moved from LocalizationKeyProvider to DeviceReporter, and the FFP
            // entries expand to names like "FFP_SandboxMode".
            var playerStatsNames = new string[]{
                "GV"
                , "UGV"
                , "GL"
                , "FLV"
                , "DO"
                , "DR"
                , "DM"
                , "GR"
                , "LR"
                , "MPLS"
                , "MPL"
                , "ML"
                , "TS"
                , "PP"
                , string.Format("FFP_{0}", "SandboxMode")
                , string.Format("FFP_{0}", "UnrankedMatches")
                , string.Format("FFP_{0}", "PrivateMatches")
                , string.Format("FFP_{0}", "ReplayMatches")
                , "ULCC"
                , "WLD_{0}"
            };

            foreach (string key in playerStatsNames)
            {
                //Retrieve missing player stat from local storage
                string missingPlayerStat = LocalizationKeyProvider.Instance.GetStringStat(key, null);

                if (StringUtil.IsNullOrEmpty(missingPlayerStat))
                {//Don't migrate null or empty values
                    continue;
                }

                // Logs key=value, then writes the value to DeviceReporter before deleting the
                // local copy, so a value is never removed before it has been written.
                UnityEngine.Debug.LogFormat("{0}={1}", key, missingPlayerStat);

                //Set missing value in local player stats
                DeviceReporter.Instance.SetStat(key, missingPlayerStat);
                LocalizationKeyProvider.Instance.Remove(key);
            }
        }

        UnityEngine.Debug.Log("Player AIs migration");
        // Runs on every call, not behind a marker like the blocks above.
        AIStorageManager.Instance.AssertAIsMigrationsDone();
    }

    /// <summary>
    /// Expression-bodied aliases that return the same static flag as the accessors above.
    /// </summary>
    public static bool IsInitialized => migrationDone;

    public static bool GetMigrationFlag() => migrationDone;

    public static bool GetMigrationDone2() => migrationDone;
}
