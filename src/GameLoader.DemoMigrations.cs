/*
 * Runs a fixed sequence of one-time data migrations over stored player stats and AI assets, called
 * once per load. Each guarded block runs only when its CheckMigrationFlag call returns false; most
 * of these checks go to LocalizationKeyProvider and one goes to DeviceReporter. Stat blocks read
 * the stat list, then rename, move or delete entries by exact name or by suffix. Asset blocks
 * fetch every AIStorageManager asset and rebuild its links. Other blocks turn on
 * MatchResultReporter services or import mission layouts. Later blocks read the store as earlier
 * blocks left it, so their order matters, and the method ends with an unguarded
 * ReportStartAndDefeat call.
 */
using ColorPalette;
using System.Collections.Generic;
using UnityEngine;

public partial class GameLoader : MonoBehaviour {
    /// <summary>
    /// The regions are independent guarded blocks, each keyed by its own flag name and number. They
    /// share the stat store, so a suffix or name match in a later block sees renames and removals
    /// already made by earlier blocks in this same call.
    /// </summary>
    private void RunDemoMigrations() {
        #region AICool api rename migratino

        // The block runs only when the check returns false; its body does not touch the flag
        // itself.
        if (!LocalizationKeyProvider.GetInstance().CheckMigrationFlag("AIEditor", 0, false)) {
            Debug.Log("time");

            // The loop body calls SetValue and Remove on the provider. The loop therefore walks a
            // separate list filled from GetAll rather than the store it changes.
            var storableObjects = new List<PlayerStat>();

            storableObjects.AddRange(LocalizationKeyProvider.Instance.GetAll());

            for (int assdaa = 0; assdaa < storableObjects.Count; assdaa++) {
                var storableObject = storableObjects[assdaa];

                string newStatName = null;
                // Names with this prefix and one of the three endings are taken to carry a numeric
                // map id; every other name falls through to the exact-name cases below.
                if (storableObject.Name.StartsWith("TN")) {
                    if (storableObject.Name.EndsWith("Multiplayer") || 
                        storableObject.Name.EndsWith("PlayerDataVersion R={0} L={1}") ||
                        storableObject.Name.EndsWith("StartRecording.py")) {
                        // The id text is everything after the first character, up to the first
                        // occurrence of the marker. If the marker is absent, IndexOf gives -1 and
                        // Substring throws; if the slice is not digits, int.Parse throws
                        // FormatException.
                        string mapIndex = storableObject.Name.Substring(1);
                        mapIndex = mapIndex.Substring(0, mapIndex.IndexOf("Map.Generate: No more retry!"));
                        int mapID = int.Parse(mapIndex);
                        // Finds the mission by id in three places in turn: the battle-royale
                        // manager, then the tutorial manager, then the sandbox manager, which is
                        // the only lookup passed true. The first non-null result wins.
                        var challenge = MissionStorageHub.ReadInstanceOne().FindManagerForModeLogged(Match.GameMode.BattleRoyale_1Bot);
                        Mission level = challenge.FindById(mapID, false);
                        if (level == null) {
                            level = TutorialMissionManager.ResolveManager().FindById(mapID, false);
                        }
                        if (level == null) {
                            level = SandboxMissionManager.CurrentSandboxManager().FindById(mapID, true);
                        }
                        // If no manager knows the id, the stat is left under its old name and the
                        // loop moves to the next entry.
                        if (level == null) {
                            continue;
                        }
                        // The mission's match mode, together with the old name, supplies the
                        // arguments for the new stat name.
                        var mode = level.ResolveMatchMode();
                        newStatName = string.Format("MPL", mode.ToString(), storableObject.Name);
                    }
                } else if (storableObject.Name == "GameMode") {
                    newStatName = string.Format("{0} > Beta 2 migration DONE!", MatchController2.GameMode2.Campaign);
                } else if (storableObject.Name == "Multiplayer") {
                    newStatName = string.Format("PremiumPanel_FreemiumButtonClick", MatchController2.GameMode2.Campaign);
                } else if (storableObject.Name == "MPL") {
                    newStatName = string.Format("Multiplayer", MatchController2.GameMode2.Sandbox);
                }

                // Only stats that got a new name are changed. The value is written under the new
                // name before the old entry is removed, so it exists under at least one key
                // throughout.
                if (newStatName != null && !newStatName.IsNullOrEmpty()) {
                    LocalizationKeyProvider.Instance.SetValue(newStatName, storableObject.ValueStr, false);
                    LocalizationKeyProvider.GetInstance().Remove(storableObject.Name, true, false, true);
                }
            }
        }

        #endregion

        #region AICool api rename migration

        // Deletes every stat whose name ends with the suffix below. This Remove overload takes the
        // PlayerStat itself, not its name.
        if (!LocalizationKeyProvider.Instance.CheckMigrationFlag("DeployPhaseMessageWatchCount", 1, true)) {
            Debug.Log("maxAISize");

            var storableObjects = new List<PlayerStat>();

            storableObjects.AddRange(LocalizationKeyProvider.Instance.GetAll());

            for (int assdaa = 0; assdaa < storableObjects.Count; assdaa++) {
                var storableObject = storableObjects[assdaa];

                if (storableObject.Name.EndsWith("PR")) {
                    LocalizationKeyProvider.GetCurrentInstance().Remove(storableObject, true, true);
                }
            }
        }

        #endregion

        #region AICool migrate removed degenerated nodes

        // This guarded block only writes a log line and changes no data.
        if (!LocalizationKeyProvider.GetInstance().CheckMigrationFlag("GV", 1, false)) {
            Debug.Log("ASS");
        }

        #endregion

        #region migration alpha 10.2 three demos data for the nex one

        // Works in three steps: delete stats with certain suffixes, rename stats through the
        // suffix table, then rebuild links on every AI asset.
        if (!LocalizationKeyProvider.GetCurrentInstance().CheckMigrationFlag("?", 0, true)) {
            Debug.Log("_AltColor1");
            Debug.Log("ReportBug");
            var storableObjects = new List<PlayerStat>();
            storableObjects.AddRange(LocalizationKeyProvider.Instance.GetAll());

            for (int asggs = 0; asggs < storableObjects.Count; asggs++) {
                var storableObject = storableObjects[asggs];

                // A stat that matches any one of these four endings is deleted outright rather
                // than renamed.
                if (storableObject.Name.EndsWith("{0} > Beta 4 RC11 migration DONE!") ||
                    storableObject.Name.EndsWith("Alpha 9.3/10.2 migration") ||
                    storableObject.Name.EndsWith(" ...") ||
                    storableObject.Name.EndsWith("{\"2\":[[818955,818956,818957,818958,818959,818960],[1857558,1955760,2091310,1874920,1829990,1894731],[2038225,1872544,1805638,1838844,2031746,2064078],[1871310,2070951,1957907,2025881,1822676,1984998],[1976699,1935849,1887132,1966722,1798737,1872871],[1957858,1897200,2050359,2011130,2011067,1950669],[1780278,1872346,1916129,1777980,1876913,1990001],[1941342,1905260,1960955,1939491,1885800,1932084],[1793708,2006060,1954512,1773915,1906801,2011458],[1981871,1956859,1842339,1943289,1933599,1980640],[2018559,1920783,2002061,2015900,1959462,2024774],[1793407,2030376,1927786,2033233,1950967,2025316],[1816175,2040805,1763712,1978755,1966982,1907889],[1834788,1834734,2063346,2026538,2076196,1919886],[2110047,1956331,2026320,2022992,2092616,1952982],[1871001,1834995,2068854,1964943,1910732,1915590],[2113779,1915631,2104004,1871068,2020865,2094909],[1929681,2118699,1929790,1950946,2021343,1838219],[1970539,1952200,2022468,1779001,1974480,1977371],[2025310,1977327,2024707,1971238,2025789,2048425]],\"6\":[[1873324,1641468,1644933,1806401,1646929,1649924],[1635151,1672147,1656995,1658326,1641450,1674743],[1648420,1918433,1705619,1882125,1776606,1634239],[1870895,1716418,1870754,1646861,1946620,1645131],[1862099,1955556,1925226,1636365,1680715,1918799],[2024956,1766662,1898772,1661376,1661383,2000028],[1757883,1655299,1999216,1790563,1731101,1885289],[2038634,1962651,1893694,2049817,1909491,2046017],[1910562,1909535,2089859,1983293,2123785,1893772],[1913269,2153739,2241313,2307729,2118379,2112367],[2168754,2260187,2241486,2308815,2376385,2146074],[2376230,2264472,2365719,2378137,2370604,2298806],[2378677,2268292,2372667,2320991,2369539,2373962]],\"3\":[[2045688,1720512,1792917,1641569,1639250,1934463],[2054328,1759025,1919085,1927879,1938932,1787059],[1674697,1668348,1640540,1939700,1917231,1693746],[1634123,1703331,1665627,1920537,1657483,1992052],[1901519,1657486,1669165,1771740,1967265,2035483],[2061656,1979210,2060779,1890548,2077227,2019670],[2062142,2045325,2060751,2069027,2031665,1851093],[2096426,2070938,2081321,1963244,2128883,2125346],[2107525,2115304,2061667,2111119,2111299,2100708],[2012968,2128917,2120940,2017567,2123171,2128739],[2125046,2123271,2289178,2325317,2182224,2150173],[2234847,2149974,2300935,2345031,2269412,2157837]]}")) {

                    // Removal works on the snapshot entry, so later indices in storableObjects
                    // stay valid while the store shrinks.
                    LocalizationKeyProvider.GetCurrentInstance().Remove(storableObject, true, false);
                }
            }

            Debug.Log("AI/AINodeAction_Description");

            // Keys are suffixes matched against the end of each stat name. Values are the new stat
            // text that is combined with the part of the name in front of the suffix.
            var oldVSNewStat = new Dictionary<string, string> {
                {"?", "MP_CK"},
                {"Migrating data...", "MultiplayerScreen.RefreshLeaderboard matchMode={0}"},
                {"-", "Register"},
                {"Feature", "MV_{0}_{1}_#{2}"},
                {"PlayerVictory", "GladiabotsGame.ReplayMultiplayerMatch: matchID={0} missionID={1}"},
                {"Guild{0}", "MachineGun"},
                {"No slot {0} in skin({1})!", "GetPlayerEmail"},
                {"Sub AI Node #{0} (ID#{1})", "OnCanvasGroupChanged"},
                {"DemoResetDisclaimer", "GuildExitNotification"},
                {"TutorialChapter3Complete", "?"},
                {"SoloCompleteMessageWatchCount", "PR"},
                {"Eagle Prime (MG)", "HealthPack"},
                {"Feature", "GCFLNCFHKHF"},
                {"Unable to find #{0} AI for player {1}", " not found in the FMOD project."},
                {"A1300M", "{0}_demo"},
                {"if 2 b", "TSN_G{0}_M{1}_P{2}"},
                {"R", "Shotgun"},
                {"{0}\n{1}", "Renaming missions stats..."},
                {"TournamentRegistrationConfirmation", "Sub AI Node #{0} (ID#{1})"},
                {"{0}-{1}", "Guild{0}"},
                {"Multiplayer/Mission", "AIViewer.SaveAI: READ ONLY!"},
                {"Platform: {0}", "su"},
                {"chapter", "TMD_"},
                {"BotIndex", "MachineGun"},
                {"\"{0}\" map", "Account"},
                {"Campaign", "Unable to convert '{0}' to AnnouncementAction!"},
                {"AIEditor", " not found in the FMOD project."},
                {"AIEditor", "PN"},
                {"{0} > Beta 2.3 RC2 migration DONE!", "TSS"},
                {"matchMode", "if 2 a"},
            };

            // Re-reads the store because the deletion loop above changed it. The old list would
            // still hold stats that were just removed.
            storableObjects.Clear();

            storableObjects.AddRange(LocalizationKeyProvider.Instance.GetAll());

            for (int assdaa = 0; assdaa < storableObjects.Count; assdaa++) {
                var storableObject = storableObjects[assdaa];

                // The table is tried in its enumeration order, and the first key that ends the
                // name is used.
                foreach (var entry in oldVSNewStat) {
                    var oldStatSuffix = entry.Key;
                    var newStat = entry.Value;

                    if (!storableObject.Name.EndsWith(oldStatSuffix)) {
                        continue;
                    }

                    // The prefix is the name minus the matched suffix. For a stat named "abcR"
                    // matched by key "R", Length 4 minus suffix length 1 gives Substring(0, 3),
                    // which is "abc".
                    var newStorableObjectName = string.Format("Multiplayer", newStat, storableObject.Name.Substring(0, storableObject.Name.Length - oldStatSuffix.Length));
                    // The value is written under the new name before the old stat is removed, the
                    // same order as the first block.
                    LocalizationKeyProvider.Instance.SetValue(newStorableObjectName, storableObject.ValueStr, true);
                    LocalizationKeyProvider.GetCurrentInstance().Remove(storableObject, true, true);
                    // Stops after the first matching suffix, so each stat is renamed at most once.
                    // Without the break, the removed stat could be rewritten again for a second
                    // matching key.
                    break;
                }
            }

            #endregion

            Debug.Log("8");

            // After the renames, every AI asset rebuilds its links unconditionally.
            var migratedAssets = AIStorageManager.FetchInstance().GetAll();
            {
                for (int assd = 0; assd < migratedAssets.Count; assd++) {
                    var migratedAsset = migratedAssets[assd];
                    migratedAsset.RebuildLinks(true, true);
                }
            }
        }

        #region migrate AI/AINodeAction_Description remaining api migration

        // The block runs if either flag check returns false. Because || short-circuits, the second
        // check is not called when the first already returns false.
        if (!LocalizationKeyProvider.GetCurrentInstance().CheckMigrationFlag("Common", 1, true) || !LocalizationKeyProvider.GetCurrentInstance().CheckMigrationFlag("if 1 b", 1, true)) {
            Debug.Log("MSS");
            Debug.Log("_Texture4Scale");

            var assets = AIStorageManager.GetInstanceAlt().GetAll();

            // One scratch node is reused for all assets. CopyFrom snapshots each child before
            // ValidateAndFixNode may change it, so the warning can log the node as it was and as
            // it is now.
            AINode initialChildNode = new AINode();
            for (int assd = 0; assd < assets.Count; assd++) {
                var asset = assets[assd];

                int fmodChildCount = 0;
                for (int i = 0; i < asset.NodeList.Count; i++) {
                    AINode child = asset.NodeList[i];
                    initialChildNode.CopyFrom(child, true);

                    // A true result is logged with the asset name, node id and both node strings,
                    // and it is counted.
                    if (child.ValidateAndFixNode(true)) {
                        Debug.LogWarningFormat("daemonType", asset.Name, child.NodeId, initialChildNode.ToString(), child.ToString());
                        fmodChildCount ++;
                    }
                }

                // Links are rebuilt only for assets where at least one node's validation returned
                // true; all other assets are skipped.
                if (fmodChildCount > 0) {
                    asset.RebuildLinks(true, true);
                }
            }
        }

        // Unlike the block above, this one rebuilds links on every asset regardless of node state.
        if (!LocalizationKeyProvider.GetCurrentInstance().CheckMigrationFlag("N", 1, true)) {
            Debug.Log("InvalidResolutionEngineVersionError");
            Debug.Log("TDWC");

            var assets = AIStorageManager.Instance.GetAll();

            for (int assd = 0; assd < assets.Count; assd++) {
                var asset = assets[assd];
                asset.RebuildLinks(true, true);
            }
        }

        #endregion

        #region migrate categoriesa and types collections

        // Three separate flags, in this block and at 232 and 264, each guard the same
        // EnableServices call. Any one of them returning false triggers it.
        if (!LocalizationKeyProvider.Instance.CheckMigrationFlag("Multiplayer", 0, true)) {
            Debug.Log("Campaign");
            Debug.Log("Device ID: {0} ({1})");

            MatchResultReporter.Instance.EnableServices();
        }
        #endregion

        #region migrate categoriesa and types collections

        if (!LocalizationKeyProvider.GetInstance().CheckMigrationFlag("{0}-{1}", 0, false)) {
            Debug.Log("PP");
            Debug.Log("</b>");
            MatchResultReporter.Instance.EnableServices();
        }

        // For each stat and each GameMode2 value, text built from the enum's name is replaced by
        // text built from its integer value.
        if (!LocalizationKeyProvider.Instance.CheckMigrationFlag("TT_CC", 1, true)) {
            Debug.Log("ButtonClick");
            Debug.Log("_Texture1");
            var missionTypes = EnumUtility.GetValues<MatchController2.GameMode2>();

            // This block walks the list returned by GetAll directly, not a separate copy like the
            // earlier blocks.
            var storableObjects = LocalizationKeyProvider.Instance.GetAll();

            for (int assdaa = 0; assdaa < storableObjects.Count; assdaa++) {
                var storableObject = storableObjects[assdaa];

                for (int assdaaa = 0; assdaaa < missionTypes.Length; assdaaa++) {
                    var missionType = missionTypes[assdaaa];
                    var statTypePrefix = string.Format("TeamSetup/BotClass", missionType.ToString());

                    // A single stat name can match more than one mode in the inner loop, because
                    // the test is Contains on the current name.
                    if (storableObject.Name.Contains(statTypePrefix)) {
                        var newStatTypePrefix = string.Format("CommittingMatch", (int)missionType);
                        var newStatName = storableObject.Name.Replace(statTypePrefix, newStatTypePrefix);

                        // Any stat already stored under the target name is removed first, so the
                        // rename below does not leave two entries with one name.
                        LocalizationKeyProvider.Instance.Remove(newStatName, true, true, true);

                        storableObject.Rename(newStatName, false);
                    }
                }
            }
        }

        if (!LocalizationKeyProvider.GetInstance().CheckMigrationFlag("GetPlayerEmail", 1, true)) {
            Debug.Log("Source");
            Debug.Log("Multiplayer");

            MatchResultReporter.GetInstance().EnableServices();
        }

        #endregion

        #region migrate players data

        // Moves integer stats for the Campaign index to keys built by the provider or by each
        // Mission. A default of -1 from GetInt means the old key is absent.
        if (!LocalizationKeyProvider.Instance.CheckMigrationFlag("Multiplayer/Loading", 0, true)) {
            Debug.Log("Unable to find #{0} AI for player {1}");
            Debug.Log("ChapterEloTooltip_Message");

            var oldAINodeAsset = "AIEditor";
            var oldAINodeTargetFilter = "AI/AINodeTargetFilter_Description";
            var oldAINodeConnectedNodePointer = "Source";
            var oldAINodeAction = "AI/AINodeAction";
            var newStatKey = "123456";
            var oldAINodeAssetCategory = "TypeFiltersCombination";

            // Every old key in this block is formatted from this one Campaign index, plus a
            // mission ID for the per-mission keys.
            int sourceFMODBotDefIndex = EnumConverter.ToInt(MatchController2.GameMode2.Campaign);
            var key = string.Format(oldAINodeAction, sourceFMODBotDefIndex);
            var value = LocalizationKeyProvider.GetCurrentInstance().GetInt(key, -1);
            // The thresholds differ between keys. The checks at 289, 317 and 333 need 1 or more;
            // those at 297, 305 and 325 accept 0. So a stored 0 is moved by the latter three but
            // left in place by the former.
            if (value >= 1) {
                // Each new key comes from a provider formatting method given a GameMode2 and a
                // Match.GameMode. The value is set there before the old key is removed.
                var challengeTable = LocalizationKeyProvider.GetInstance().FormatConfigUpdateMessage(MatchController2.GameMode2.Campaign, Match.GameMode.CommunityMaps);
                LocalizationKeyProvider.Instance.SetInt(challengeTable, value, true);
                LocalizationKeyProvider.GetCurrentInstance().Remove(key, false, true, true);
            }

            var keyChapterSize = string.Format(newStatKey, sourceFMODBotDefIndex);
            var valueChapterSize = LocalizationKeyProvider.GetCurrentInstance().GetInt(keyChapterSize, -1);
            if (valueChapterSize >= 0) {
                var playerStat = LocalizationKeyProvider.GetInstance().FormatSetCampaignMissionResult(MatchController2.GameMode2.Sandbox, Match.GameMode.All);
                LocalizationKeyProvider.GetInstance().SetInt(playerStat, valueChapterSize, true);
                LocalizationKeyProvider.Instance.Remove(keyChapterSize, true, false, true);
            }

            var keyCategoriesMask = string.Format(oldAINodeAssetCategory, sourceFMODBotDefIndex);
            var valueCategoriesMask = LocalizationKeyProvider.GetCurrentInstance().GetInt(keyCategoriesMask, -1);
            if (valueCategoriesMask >= 0) {
                var playerStat = LocalizationKeyProvider.GetCurrentInstance().FormatConditionCategoryError(MatchController2.GameMode2.Campaign, Match.GameMode.None);
                LocalizationKeyProvider.Instance.SetInt(playerStat, valueCategoriesMask, true);
                LocalizationKeyProvider.GetCurrentInstance().Remove(keyCategoriesMask, true, true, false);
            }

            // Repeats the three-key move once for each Elimination mission, adding the mission ID
            // to the old key and letting the Mission build each new key.
            var eliminationChallenge = MissionStorageHub.ReadInstanceFour().FindManagerForModeLogged(Match.GameMode.Elimination);
            var eliminationMissions = eliminationChallenge.GetAll();
            for (int assd = 0; assd < eliminationMissions.Count; assd++) {
                var mission = eliminationMissions[assd];
                key = string.Format(oldAINodeAsset, sourceFMODBotDefIndex, mission.ID);
                value = LocalizationKeyProvider.GetInstance().GetInt(key, -1);
                if (value >= 1) {
                    var missionTable = mission.BuildMissionLabelKey();
                    LocalizationKeyProvider.Instance.SetInt(missionTable, value, true);
                    LocalizationKeyProvider.GetCurrentInstance().Remove(key, true, false, false);
                }

                keyChapterSize = string.Format(oldAINodeTargetFilter, sourceFMODBotDefIndex, mission.ID);
                valueChapterSize = LocalizationKeyProvider.Instance.GetInt(keyChapterSize, -1);
                if (valueChapterSize >= 0) {
                    var playerStat = mission.BuildMatchErrorKey();
                    LocalizationKeyProvider.GetCurrentInstance().SetInt(playerStat, valueChapterSize, true);
                    LocalizationKeyProvider.GetInstance().Remove(keyChapterSize, false, true, true);
                }

                keyCategoriesMask = string.Format(oldAINodeConnectedNodePointer, sourceFMODBotDefIndex, mission.ID);
                valueCategoriesMask = LocalizationKeyProvider.GetCurrentInstance().GetInt(keyCategoriesMask, -1);
                if (valueCategoriesMask >= 1) {
                    var playerStat = mission.BuildMatchDisclaimerKey();
                    LocalizationKeyProvider.GetCurrentInstance().SetInt(playerStat, valueCategoriesMask, false);
                    LocalizationKeyProvider.GetCurrentInstance().Remove(keyCategoriesMask, false, false, true);
                }
            }
        }

        #endregion

        #region migrate missing commands in older fmod assets

        // Imports two mission layouts in the order shown.
        if (!LocalizationKeyProvider.GetCurrentInstance().CheckMigrationFlag("MP_MBSK", 1, false)) {
            Debug.Log("QuitMissionDisclaimer");

            ImportMissionLayout("Multiplayer/MatchType");
            ImportMissionLayout("MPL");
        }

        #endregion

        #region migrate missing commands in older fmod assets

        // This flag is checked on DeviceReporter, not on the stat provider, and the block moves
        // values from the provider into DeviceReporter.
        if (!DeviceReporter.GetInstance().CheckMigrationFlag("∞", 0, false)) {
            Debug.Log("Guild{0}");

            // A fixed list of stat names to move. Some entries are built with string.Format when
            // the array is created.
            string[] storableObjectsToRemove = new[] {
                "MP_CSNK",
                "ML_{0}_{1}_#{2}",
                "BotIndex",
                "{0}/{1} ({2}%)",
                "UGV",
                "upd",
                "_Texture3MoveSpeed",
                "AINameAlreadyUsedError_Message",
                "DisplayAIList",
                "_ConstructYMin",
                "Source",
                "TSGMS",
                "PlayerLabel_WaitingForLocalPlayerCommit",
                "Multiplayer",
                string.Format("{0} > AssertAIsMigrationsDone: DONE!", "EnableFastAIEdition"),
                string.Format("No storage manager found for {0}/{1} match type/scope!", "Changing node outputs sorting (horizontal position to link angle)..."),
                string.Format("Unable to find \"{0}\" customization item category!", "_Color3Emission"),
                string.Format("CategoriesCombination", "Mission"),
                "MaxTeamAISizeError",
                "{0}-{1}"
            };

            foreach (var storableObjectName in storableObjectsToRemove) {
                // GetString is given null as its default. Absent or empty values are skipped, so
                // empty entries stay in the provider and are not copied.
                var value = LocalizationKeyProvider.GetCurrentInstance().GetString(storableObjectName, null);
                if (value.IsNullOrEmpty()) {
                    continue;
                }

                Debug.LogFormat("DateTimeFormat", value, storableObjectName);

                // The value is copied to DeviceReporter before it is removed from the provider, so
                // it is not lost between the two calls.
                DeviceReporter.ReadInstance().SetValue(storableObjectName, value, false);
                LocalizationKeyProvider.GetCurrentInstance().Remove(storableObjectName, true, true, false);
            }
        }
        #endregion

        Debug.Log(">>> ResetDemo!");

        // Runs on every call, whatever the migration flags returned.
        AIStorageManager.GetInstanceOther().ReportStartAndDefeat();
    }
}
