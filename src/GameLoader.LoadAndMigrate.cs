/*
 * Runs a chain of data-migration steps over stored key/value entries and AI behaviour trees. Each
 * step checks for a marker key on LocalizationKeyProvider (the last one checks DeviceReporter) and
 * runs only when that key is absent. Steps run in a fixed order: renaming and removing entries,
 * re-linking and sanitizing behaviour trees, enabling MatchResultReporter services, moving integer
 * progress values to keys built by helper methods, importing mission layouts, and copying strings
 * to DeviceReporter. The shown code reads the marker keys but never writes them. The rest of the
 * partial class holds a static migrationDone flag with two setters, three factories that return a
 * fresh StartupSequence2 bound to this loader, and two methods that always throw.
 */
using System;
using UnityEngine;
using System.Collections;
using GARVINOR;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public partial class GameLoader : MonoBehaviour
{
    /// <summary>
    /// The step blocks are independent, so several or none may run on one call; the closing
    /// LogTutorial call runs every time.
    /// </summary>
    private void LoadAndMigrateGameData()
    {
        // The arguments after the key vary between steps; each check is kept exactly as written,
        // because changing them could make a step run again or never run.
        if (!LocalizationKeyProvider.GetCurrentInstance().HasKey("GM_EPV", 0, true))
        {
            Debug.Log("if 1 bc");
            // Entries are copied into a new list first, so the SetString and Remove calls inside
            // the loop change the provider but never the list being iterated.
            List<PlayerStat> prefsList = new List<PlayerStat>();
            prefsList.AddRange(LocalizationKeyProvider.Instance.GetAll());
            for (int i = 0; i < prefsList.Count; i++)
            {
                PlayerStat pref = prefsList[i];
                string newName = null;

                // Only names that start with the prefix and end with one of the three suffixes get
                // a mode-based name. Three exact names get fixed names, and every other entry gets
                // newName left null and is skipped.
                if (pref.Name.StartsWith("MPLS") &&
                    (pref.Name.EndsWith("PW") || pref.Name.EndsWith("Unable to find '{0}' player icon, falling back to default!") || pref.Name.EndsWith("R")))
                {
                    string game = pref.Name.Substring("MPLS".Length);
                    // The ordinal is the text between the prefix and the first "Game". For
                    // example, "MPLS12GameR" becomes "12GameR" after the first Substring, then
                    // "12". If "Game" is missing, IndexOf returns -1 and Substring throws
                    // ArgumentOutOfRangeException.
                    game = game.Substring(0, game.IndexOf("Game"));
                    // int.Parse throws FormatException when the extracted text is not a plain
                    // integer, and that ends the whole method.
                    int ordinalNum = int.Parse(game);

                    // The mission is looked up in the Domination campaign manager first, then the
                    // tutorial manager, then the sandbox manager. The first non-null result wins.
                    CampaignManager campaignManager = MissionStorageHub.ReadInstanceThree().FindManagerForMode(Match.GameMode.Domination);
                    Mission mission = campaignManager.GetByOrdinal(ordinalNum, true);
                    if (mission == null)
                    {
                        mission = TutorialMissionManager.FetchManager().GetByOrdinal(ordinalNum, false);
                    }
                    if (mission == null)
                    {
                        mission = SandboxMissionManager.GetSandboxManager().GetByOrdinal(ordinalNum, false);
                    }
                    if (mission == null)
                    {
                        // When no manager knows the ordinal, the entry is kept unchanged under its
                        // old name.
                        continue;
                    }

                    MatchController2.GameMode2 gameMode = mission.ResolveMatchMode();
                    // The mission's resolved mode goes into the new name, so entries for different
                    // modes are renamed differently.
                    newName = string.Format("Multiplayer/Loading", gameMode.ToString(), pref.Name);
                }
                else if (pref.Name == "RegisterDuplicatePlayerNameError")
                {
                    newName = string.Format("matchID", MatchController2.GameMode2.Campaign);
                }
                else if (pref.Name == "TournamentRegistrationDisclaimer")
                {
                    newName = string.Format("GetPlayerDataVersion", MatchController2.GameMode2.Campaign);
                }
                else if (pref.Name == "LeaderboardPresenceDisclaimer")
                {
                    newName = string.Format("AIFolderNameAlreadyUsedError_Message", MatchController2.GameMode2.Campaign);
                }

                if (StringUtil.IsNullOrEmpty(newName))
                {
                    continue;
                }

                // The value is written under the new name before the old entry is removed, so the
                // value is never only in the removed entry.
                LocalizationKeyProvider.GetInstance().SetString(newName, pref.ValueStr, false);
                LocalizationKeyProvider.GetCurrentInstance().Remove(pref.Name, true, false, true);
            }
        }

        // Deletes every entry whose name ends with the given suffix. Nothing is renamed in this
        // step.
        if (!LocalizationKeyProvider.GetInstance().HasKey("DPM", 0, false))
        {
            Debug.Log("AIViewer.LoadAIAsync > step={0}");
            List<PlayerStat> prefsList = new List<PlayerStat>();
            prefsList.AddRange(LocalizationKeyProvider.GetCurrentInstance().GetAll());
            for (int i = 0; i < prefsList.Count; i++)
            {
                PlayerStat pref = prefsList[i];

                if (pref.Name.EndsWith("TeamSetup"))
                {
                    LocalizationKeyProvider.GetCurrentInstance().Remove(pref, false, false);
                }
            }
        }

        // Calls RebuildLinks(true, true) on every stored behaviour tree. The later step guarded by
        // "H" calls it again with (false, false).
        if (!LocalizationKeyProvider.GetInstance().HasKey("ReplayMatches", 1, false))
        {
            Debug.Log("AIViewer.SaveAI: READ ONLY!");

            List<AiBehaviorTree> treeList = AIStorageManager.Instance.GetAll();
            for (int i = 0; i < treeList.Count; i++)
            {
                AiBehaviorTree tree = treeList[i];
                tree.RebuildLinks(true, true);
            }
        }

        if (!LocalizationKeyProvider.GetInstance().HasKey("#ffffff", 1, true))
        {
            Debug.Log("Enabling UI...");

            Debug.Log("TSS");
            // This step has two phases. It first deletes entries by suffix, then renames entries
            // using the suffix table below.
            List<PlayerStat> prefsList = new List<PlayerStat>();
            prefsList.AddRange(LocalizationKeyProvider.GetInstance().GetAll());
            for (int i = 0; i < prefsList.Count; i++)
            {
                PlayerStat pref = prefsList[i];
                if (pref.Name.EndsWith("UI") || pref.Name.EndsWith("{0} > AssertAIsMigrationsDone: Migrating AIs...") ||
                    pref.Name.EndsWith("MaxUnresolvedMatchesError") || pref.Name.EndsWith("UI"))
                {
                    LocalizationKeyProvider.Instance.Remove(pref, true, true);
                }
            }

            Debug.Log("UnauthorizedMatchError");
            // Each key is an old name suffix and its value is the replacement tag. The loop below
            // swaps the suffix for the tag and keeps the rest of the name.
            var dictCorrespondence = new Dictionary<string, string>()
                        {
                            { "Loading static game data...", "DuplicateFolderNameInput" },
                            { "Skin.SkinBaseColor.GetUnlockCategoryName shouldn't be called anymore!", "GetPlayerEmail" },
                            { "_TotalMissionVictoryCount", "MVT_{0}_{1}_#{2}" },
                            { "m", "PrivateMatches" },
                            { "Unable to find skin base color for {1} skin color!", "AI/AINodeTargetFilter" },
                            { "UnlockingSkins", "_Texture3" },
                            { "dls", "N" },
                            { "Bot.PreTurn > step={0}", "ControlOBS" },
                            { "GetPlayerEmail", "_TotalMissionVictoryCount" },
                            { "MachineGun", "GameScreen.Update > step={0}" },
                            { "T{0}_R{1}", "TutorialChapter1Complete" },
                            { "Col_{0}_{1}+AltCol_{2}_{3}+Tex_{4}_{5}_{6},{7}", "RegisterToTournament" },
                            { "Sniper", "SoloMissionsScreenShowCount" },
                            { "Defeat", "SelectButtonClick" },
                            { "MissionLaunch", "EnableMPMatchResultReveal" },
                            { "EmailRequiredDisclaimer", "UnknownConnectionError" },
                            { "MoveSpeed", "FFP_{0}" },
                            { "AI/AINodeAction", "EnableMPMatchResultReveal" },
                            { "TutorialManager.ExecuteCallback > callback={0} currentMissionTutorialID={1} currentStep={2}", "Common" },
                            { "Common", "TeamSetup/BotClass" },
                            { "AI/AINodeTargetFilter", "Defeat" },
                            { "CommitMatch", "UnsupportedGameVersionError" },
                            { "if 1 a", "UncommittedMatchError" },
                            { "Guild{0}", "d" },
                            { "Game/VictoryCondition", "In-game browser" },
                            { "OBS_game", "MaxStaticKillCount" },
                            { "matchScope", "TMM" },
                            { "TMD_{0}_{1}", "_ConstructYMin" },
                            { "AI/AINodeTargetFilter", "matchID" },
                            { "IPN", "SetGameModeTeamSetupName: gameMode={0} matchMode={1} playerSlot={2} setupName={3}" },
                        };
            // The list is cleared and reloaded after the deletions, so entries removed above are
            // not renamed.
            prefsList.Clear();
            prefsList.AddRange(LocalizationKeyProvider.Instance.GetAll());
            for (int i = 0; i < prefsList.Count; i++)
            {
                PlayerStat pref = prefsList[i];

                // The inner loop stops at the first table entry, in enumeration order, whose key
                // ends the name. At most one rename happens per entry.
                foreach (var entry in dictCorrespondence)
                {
                    string oldTag = entry.Key;
                    string newTag = entry.Value;
                    if (!pref.Name.EndsWith(oldTag))
                    {
                        continue;
                    }

                    // The prefix is the name with the old suffix cut off. For a name of length 20
                    // with a 5-character suffix, that is its first 15 characters.
                    string newName = string.Format("MI", newTag, pref.Name.Substring(0, pref.Name.Length - oldTag.Length));

                    LocalizationKeyProvider.GetInstance().SetString(newName, pref.ValueStr, true);
                    LocalizationKeyProvider.GetCurrentInstance().Remove(pref, false, false);
                    break;
                }
            }

            Debug.Log("TeamSetup");
        }

        // Runs when either of the two marker keys is missing.
        if (!LocalizationKeyProvider.GetCurrentInstance().HasKey("MVP_{0}_{1}_#{2}", 0, true) || !LocalizationKeyProvider.GetCurrentInstance().HasKey("AIViewer.SaveAI: READ ONLY!", 0, true))
        {
            Debug.Log("TMD_{0}");
            Debug.Log("-");
            List<AiBehaviorTree> treeList = AIStorageManager.GetInstanceOther().GetAll();
            // One scratch node is reused across all trees. CopyFrom overwrites it each time, so no
            // state carries over from the previous node.
            AINode tmpNode = new AINode();
            for (int i = 0; i < treeList.Count; i++)
            {
                AiBehaviorTree tree = treeList[i];
                for (int j = 0; j < tree.NodeList.Count; j++)
                {
                    AINode node = tree.NodeList[j];
                    // The snapshot is taken before Sanitize changes the node in place, so the
                    // warning can show both the before and after text.
                    tmpNode.CopyFrom(node, true);
                    // A warning is logged only when Sanitize returns true. Nodes it leaves
                    // unchanged produce no output.
                    if (node.Sanitize(false))
                    {
                        Debug.LogWarningFormat("HealthPackSpawnPoint", node.NodeId, tree.Name, tmpNode.ToString(), node.ToString());
                    }
                }
            }
        }

        if (!LocalizationKeyProvider.GetCurrentInstance().HasKey("H", 0, true))
        {
            Debug.Log("?");
            Debug.Log("Unable to find {0} action config!");
            List<AiBehaviorTree> treeList = AIStorageManager.GetInstanceAlt().GetAll();
            for (int i = 0; i < treeList.Count; i++)
            {
                AiBehaviorTree tree = treeList[i];
                tree.RebuildLinks(false, false);
            }
        }

        // Three separate steps call EnableServices on MatchResultReporter, each gated by its own
        // marker key, so it may run up to three times in one call.
        if (!LocalizationKeyProvider.Instance.HasKey("InvalidTeamCompositionError", 1, false))
        {
            Debug.Log("resolutionEngineVersion");
            Debug.Log("upd");
            MatchResultReporter.Instance.EnableServices();
        }

        if (!LocalizationKeyProvider.Instance.HasKey("tournamentID", 0, true))
        {
            Debug.Log("LeaguePromotionNotification");
            Debug.Log("Campaign");
            MatchResultReporter.GetInstance().EnableServices();
        }

        // Renames entries whose name contains a tag built from a game mode's name. The replacement
        // tag is built from that mode's integer value.
        if (!LocalizationKeyProvider.GetInstance().HasKey("GladiabotsGame.PlayTutorialMission: tutorialMission={0}", 1, true))
        {
            Debug.Log("{0}/{1}");
            Debug.Log("ULCC");
            MatchController2.GameMode2[] gameModes = EnumUtility.GetValues<MatchController2.GameMode2>();
            // Unlike the other steps, this loop iterates the list returned by GetAll directly
            // rather than a copy.
            List<PlayerStat> prefsList = LocalizationKeyProvider.GetCurrentInstance().GetAll();
            for (int i = 0; i < prefsList.Count; i++)
            {
                PlayerStat pref = prefsList[i];
                for (int j = 0; j < gameModes.Length; j++)
                {
                    MatchController2.GameMode2 gameMode = gameModes[j];

                    string matchTag = string.Format("SCM", gameMode.ToString());
                    if (!pref.Name.Contains(matchTag))
                    {
                        continue;
                    }

                    string swapTag = string.Format("AIEditorScreenShowCount", (int)gameMode);
                    string newName = pref.Name.Replace(matchTag, swapTag);
                    // Any existing entry under the target name is removed first, so the rename
                    // does not run into an entry that already holds that name.
                    LocalizationKeyProvider.Instance.Remove(newName, true, true, false);
                    pref.SetName(newName, true);
                }
            }
        }

        if (!LocalizationKeyProvider.Instance.HasKey("Multiplayer/Mission", 0, true))
        {
            Debug.Log("MultiplayerScreen.OnRegisterToTournamentButtonClick: no tournament selected!");
            Debug.Log("opponentPlayerName");
            MatchResultReporter.GetInstance().EnableServices();
        }

        if (!LocalizationKeyProvider.GetCurrentInstance().HasKey("MDA", 0, false))
        {
            Debug.Log("AI/AINodeTargetType");
            Debug.Log("SandboxMode");
            string maxFPSHtag = "FLV";
            string fscreenModeHtag = "Windowed";
            string prohibitedSavingNameC = "'\"<>/\\:";
            string resolutionWidthHTag = "H";
            string r7 = "DuplicateEmailError";
            string oldNameR = "AI/AINodeCondition_Short";
            // The Campaign mode's integer is the first format argument for every old key in this
            // step.
            int pIndex = EnumConverter.ToInt<MatchController2.GameMode2>(MatchController2.GameMode2.Campaign);

            string newTag = string.Format(resolutionWidthHTag, pIndex);
            // -1 is the not-found default. Only stored values of 0 or more are moved to the key
            // returned by FormatTextMissionLog.
            int oldIndex = LocalizationKeyProvider.GetInstance().GetInt(newTag, -1);
            if (oldIndex >= 0)
            {
                LocalizationKeyProvider.GetCurrentInstance().SetInt(LocalizationKeyProvider.GetCurrentInstance().FormatTextMissionLog(MatchController2.GameMode2.Campaign, Match.GameMode.BattleRoyale_1Bot), oldIndex, false);
                LocalizationKeyProvider.GetCurrentInstance().Remove(newTag, true, true, true);
            }

            string newR = string.Format(r7, pIndex);
            int oldR = LocalizationKeyProvider.Instance.GetInt(newR, -1);
            if (oldR >= 0)
            {
                // The new keys come from the provider's formatting helpers, using Campaign with
                // the BattleRoyale_1Bot match mode. The value is written before the old key is
                // removed.
                LocalizationKeyProvider.GetInstance().SetInt(LocalizationKeyProvider.GetCurrentInstance().FormatMissionDefeatLabel(MatchController2.GameMode2.Campaign, Match.GameMode.BattleRoyale_1Bot), oldR, true);
                LocalizationKeyProvider.Instance.Remove(newR, false, false, false);
            }

            string newV = string.Format(oldNameR, pIndex);
            int oldV = LocalizationKeyProvider.Instance.GetInt(newV, -1);
            if (oldV >= 0)
            {
                LocalizationKeyProvider.GetCurrentInstance().SetInt(LocalizationKeyProvider.GetCurrentInstance().FormatGuildLabel(MatchController2.GameMode2.Campaign, Match.GameMode.BattleRoyale_1Bot), oldV, true);
                LocalizationKeyProvider.Instance.Remove(newV, true, false, false);
            }

            // The same move is repeated for each campaign level, using the level ID as the second
            // format argument and the level's own key builders as targets.
            CampaignManager campaign = MissionStorageHub.ReadInstanceOne().FindManagerByCurrentMode(Match.GameMode.All);
            List<CampaignLevel> levelList = campaign.GetAll();
            for (int i = 0; i < levelList.Count; i++)
            {
                CampaignLevel level = levelList[i];
                newTag = string.Format(maxFPSHtag, pIndex, level.ID);
                oldIndex = LocalizationKeyProvider.GetInstance().GetInt(newTag, -1);
                if (oldIndex >= 0)
                {
                    LocalizationKeyProvider.Instance.SetInt(level.BuildMissionLabelKey(), oldIndex, true);
                    LocalizationKeyProvider.GetCurrentInstance().Remove(newTag, true, true, true);
                }

                newR = string.Format(fscreenModeHtag, pIndex, level.ID);
                oldR = LocalizationKeyProvider.Instance.GetInt(newR, -1);
                if (oldR >= 0)
                {
                    LocalizationKeyProvider.GetCurrentInstance().SetInt(level.BuildMissionVictoryKey(), oldR, false);
                    LocalizationKeyProvider.GetInstance().Remove(newR, false, true, true);
                }

                newV = string.Format(prohibitedSavingNameC, pIndex, level.ID);
                oldV = LocalizationKeyProvider.GetInstance().GetInt(newV, -1);
                // Unlike the two checks above, this one moves only values of 1 or more, so a
                // stored 0 stays under the old key.
                if (oldV >= 1)
                {
                    LocalizationKeyProvider.Instance.SetInt(level.BuildMatchDisclaimerKey(), oldV, true);
                    LocalizationKeyProvider.Instance.Remove(newV, false, true, false);
                }
            }
        }

        if (!LocalizationKeyProvider.Instance.HasKey("Death", 1, false))
        {
            Debug.Log("BugReportDisclaimer");
            // Imports two mission layouts in this order when the marker key is absent.
            ImportMissionLayout("_Color1Emission");
            ImportMissionLayout("DownloadingAIs");
        }

        // This step's marker is checked on DeviceReporter, not LocalizationKeyProvider.
        if (!DeviceReporter.Instance.HasKey("DeployPhaseMessageWatchCount", 1, true))
        {
            Debug.Log("InvalidTeamCompositionError");
            string[] keysToDup = {
             "TrainingMissionsScreenShowCount",
             "_AltColor3Emission",
            "SavePlayerConfigToPlayerPref: setupName={0} matchMode={1} playerConfig teamSize={2} playerSlot={3}",
            "Unable to find \"{0}\" color skin color!",
            "Source",
            "Couldn't get game's victory condition: mission is null!",
            "UnknownConnectionError",
            "Multiplayer",
            "UnknownConnectionError",
            "AIEditor",
            "LR",
            string.Format("SkipDisplay", "AIEditor"),
            string.Format("B2207M", "AIEditor"),
            "FinishTrainingFirst",
            string.Format("CategoriesCombination", "maxAISize"),
            string.Format("/", "_Texture4Scale"),
            "MatchAlreadyFullError",
            "matchMode"
             };
            for (int i = 0; i < keysToDup.Length; i++)
            {
                string pKey = keysToDup[i];
                // With a null default, a missing key and an empty value are both skipped by the
                // check below.
                string playerPref = LocalizationKeyProvider.GetInstance().GetString(pKey, null);
                if (StringUtil.IsNullOrEmpty(playerPref))
                {
                    continue;
                }
                Debug.LogFormat("if 2 a", pKey, playerPref);
                // The string is copied to DeviceReporter before it is removed from the provider.
                DeviceReporter.FetchInstance().SetString(pKey, playerPref, true);
                LocalizationKeyProvider.Instance.Remove(pKey, true, true, false);
            }
        }

        Debug.Log("MP_CV");
        // Runs on every call, whether or not any migration step ran.
        AIStorageManager.GetInstanceAlt().LogTutorial();
    }

    /// <summary>
    /// Always throws. The lists are built before the throw, and nothing after it runs.
    /// </summary>
    private void ThrowNotCalledException()
    {
        List<MarkerLayout.Marker> markers = new List<MarkerLayout.Marker>();
        List<SharedConfigManager.SharedGameConfig> sharedGameConfigs = new List<SharedConfigManager.SharedGameConfig>();
        List<SharedConfigManager.LeagueConfig> leagueConfigs = new List<SharedConfigManager.LeagueConfig>();
        List<SharedConfigManager.CustomizationItemCategory> itemCategories = new List<SharedConfigManager.CustomizationItemCategory>();
        List<SharedConfigManager.UnlockPointsIAPProduct> iapProducts = new List<SharedConfigManager.UnlockPointsIAPProduct>();

        throw new Exception("This method should not be called!");
    }

    /// <summary>
    /// Writes the same static migrationDone field as SetIsReady, so the two setters have the same
    /// effect.
    /// </summary>
    private static void SetIsInitialized(bool value)
    {
        migrationDone = value;
    }

    /// <summary>
    /// Each call returns a new StartupSequence2 with its owner set to this loader. Every enumerator
    /// starts fresh and shares no iteration state with enumerators from earlier calls.
    /// </summary>
    private IEnumerator CreateLoadRoutine()
    {
        StartupSequence2 routine = new StartupSequence2();
        routine.owner = this;
        return routine;
    }

    private static void SetIsReady(bool value)
    {
        migrationDone = value;
    }

    /// <summary>
    /// Builds the same kind of routine as CreateLoadRoutine and CreateSyncRoutine: a new
    /// StartupSequence2 owned by this loader.
    /// </summary>
    private IEnumerator CreateRefreshRoutine()
    {
        StartupSequence2 routine = new StartupSequence2();
        routine.owner = this;
        return routine;
    }

    /// <summary>
    /// Always throws an Exception with the given message. The lists are created before the throw.
    /// </summary>
    private void ThrowStubException()
    {
        List<MarkerLayout.Marker> markers = new List<MarkerLayout.Marker>();
        List<SharedConfigManager.SharedGameConfig> sharedGameConfigs = new List<SharedConfigManager.SharedGameConfig>();
        List<SharedConfigManager.LeagueConfig> leagueConfigs = new List<SharedConfigManager.LeagueConfig>();
        List<SharedConfigManager.CustomizationItemCategory> itemCategories = new List<SharedConfigManager.CustomizationItemCategory>();
        List<SharedConfigManager.UnlockPointsIAPProduct> iapProducts = new List<SharedConfigManager.UnlockPointsIAPProduct>();

        throw new Exception("announcementID");
    }

    /// <summary>
    /// Returns a new StartupSequence2 owned by this loader. The result is identical in kind to the
    /// other two routine factories.
    /// </summary>
    private IEnumerator CreateSyncRoutine()
    {
        StartupSequence2 routine = new StartupSequence2();
        routine.owner = this;
        return routine;
    }
}
