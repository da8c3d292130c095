/*
 * Two nested helpers of MatchResultReporter map a dialog response code and a string key to an
 * optional dialog and a follow-up action. AiSlotDialogHandler acts on its Bot: it either pushes
 * the bot to the server with fixed flags or asks the MatchResultReporter singleton to start a
 * ranked or unranked match, passing one of its own methods as the callback. ActionHandlerSet keeps
 * configuration fields that its spawn methods read to place a bot definition into a match. Its
 * dialog handlers give Show screen-opening methods, and each of those prompts MultiplayerScreen
 * with ScreenId. Every handler first filters on one response code and has its own fallback result
 * for other codes and for unknown keys.
 */
using System;
using UnityEngine;

public partial class MatchResultReporter : MonoBehaviour {
    private sealed partial class AiSlotDialogHandler {
        /// <summary>
        /// Returns false for any non-Tutorial code and for an unmatched key; of the four listed
        /// keys, "_ConstructColor" and "NULL" return true and the other two return false. Example:
        /// (Tutorial, "NULL", false) shows nothing, starts no match and returns true.
        /// </summary>
        internal bool HandleTutorialMessage(DialogSystem.ResponseCode code, string key, bool showDialog) {
            if (code != DialogSystem.ResponseCode.Tutorial) {
                return false;
            }
            // Keys are compared as exact, case-sensitive strings, so a key with different casing
            // takes the final return false.
            switch (key) {
                case "_ConstructColor":
                    if (showDialog) {
                        DialogService.GetInstance().Show("MV_", "SandboxPreviewDisclaimer", null, null, null, null, false, null, TextAnchor.MiddleRight, true,
                            DialogService.DialogStyle.Message, null, null, null, null);
                    }
                    // This push sits outside the showDialog check, so it runs with arguments
                    // (true, false) even when no dialog is shown.
                    Bot.PushToServer(true, false);
                    return true;
                case "PI":
                    if (showDialog) {
                        // The format argument array holds two entries. The first is a fixed text
                        // when MaxAiSize is exactly 70 and otherwise MaxAiSize as a decimal
                        // string; the second is the bot's GetMaxCommitAi value.
                        DialogService.GetInstance().Show("level", "NU", null, ListUtility.ToArray((MaxAiSize == 70) ? "TutorialManager.GetSceneElement > sceneElement={0} currentMissionTutorialID={1} currentStep={2}" : MaxAiSize.ToString()
                            , Bot.GetMaxCommitAi().ToString()), null, null, true, null, TextAnchor.LowerLeft, false,
                            DialogService.DialogStyle.Question, null, null, null, null);
                        // The match start is inside the showDialog block, so a call with
                        // showDialog false does neither step and only returns false.
                        MatchResultReporter.Instance.StartUnrankedMatch(Bot, Bot.MissionId, Bot.GetMode(), LockMatchSetupForPanel);
                    }
                    return false;
                case "_PatternID":
                    if (showDialog) {
                        // Works like the "PI" case, but the team limit decides the first argument:
                        // MaxTeamAiSize equal to 158 selects a fixed text and any other value is
                        // printed. The second argument comes from GetMaxCommitTeamAi.
                        DialogService.GetInstance().Show("_Texture4", "_{0}", null, ListUtility.ToArray((MaxTeamAiSize == 158) ? "matchID" : MaxTeamAiSize.ToString()
                            , Bot.GetMaxCommitTeamAi().ToString()), null, null, true, null, TextAnchor.UpperRight, false,
                            DialogService.DialogStyle.Alert, null, null, null, null);
                        MatchResultReporter.GetInstance().StartRankedMatch(Bot, Bot.MissionId, Bot.GetMode(), SetMatchLocked);
                    }
                    return false;
                case "NULL":
                    if (showDialog) {
                        // No value swap happens here: both format arguments are numbers turned to
                        // text, MaxBotAiCount and the bot's unlimited count.
                        DialogService.GetInstance().Show("-", "Y", null, ListUtility.ToArray(MaxBotAiCount.ToString(), Bot.GetUnlimitedCount().ToString()), null, null, false, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.Alert, null, null, null, null);
                        MatchResultReporter.Instance.StartRankedMatch(Bot, Bot.MissionId, Bot.GetMode(), ReleaseMatchLock);
                    }
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Joins the bot's multiplayer match with true. It is passed as the completion delegate in
        /// the "A1307M" status case.
        /// </summary>
        internal void EnableBot() {
            MatchResultReporter.GetInstance().JoinMultiplayerMatch(Bot, true);
        }
        /// <summary>
        /// Its fallbacks are the reverse of HandleTutorialMessage: a non-Status code or an unknown
        /// key returns true, so only "Game/BaseStatus" produces false. Example: (Status,
        /// "Game/BaseStatus", false) pushes with (false, true) and returns false.
        /// </summary>
        internal bool HandleStatusMessage(DialogSystem.ResponseCode code, string key, bool showDialog) {
            if (code != DialogSystem.ResponseCode.Status) {
                return true;
            }
            switch (key) {
                case "Game/BaseStatus":
                    if (showDialog) {
                        DialogService.GetInstance().Show("TypeFiltersCombination", "AIEditor", null, null, null, null, false, null, TextAnchor.UpperRight, true, DialogService.DialogStyle.Message, null, null, null, null);
                    }
                    // Runs regardless of showDialog, and with flags reversed from the tutorial
                    // push: (false, true) instead of (true, false).
                    Bot.PushToServer(false, true);
                    return false;
                case "Bullet":
                    if (showDialog) {
                        // The first format argument is a fixed text only when MaxAiSize equals
                        // 142; otherwise the number is printed. This case starts a ranked match,
                        // not an unranked one.
                        DialogService.GetInstance().Show("You cannot fight against yourself!", "Fixing target selectors...", null, ListUtility.ToArray((MaxAiSize == 142) ? "D:\\Dev\\Gladiabots\\Python\\" : MaxAiSize.ToString()
                            , Bot.GetMaxCommitAi().ToString()), null, null, true, null, TextAnchor.UpperCenter, false,
                            DialogService.DialogStyle.Info, null, null, null, null);
                        MatchResultReporter.GetInstance().StartRankedMatch(Bot, Bot.MissionId, Bot.GetMode(), UnlockMatchSetupForRoster);
                    }
                    return true;
                case "SGCS":
                    if (showDialog) {
                        DialogService.GetInstance().Show("PlayerLabel_WaitingForLocalPlayerCommit", "TDWC", null, ListUtility.ToArray((MaxTeamAiSize == 119) ? "AIEditor" : MaxTeamAiSize.ToString()
                            , Bot.GetMaxCommitTeamAi().ToString()), null, null, true, null, TextAnchor.UpperRight, false,
                            DialogService.DialogStyle.Notice, null, null, null, null);
                        // Starts an unranked match that uses UnlockMatchSetup as the callback, and
                        // is reached only when showDialog is true.
                        MatchResultReporter.GetInstance().StartUnrankedMatch(Bot, Bot.MissionId, Bot.GetMode(), UnlockMatchSetup);
                    }
                    return true;
                case "A1307M":
                    if (showDialog) {
                        DialogService.GetInstance().Show("MultiplayerScreen.RefreshLeaderboard matchMode={0}", "BotViewer.UpdateTransformFromEntity > step={0}", null, ListUtility.ToArray(MaxBotAiCount.ToString(), Bot.GetUnlimitedCount().ToString()), null, null, false, null, TextAnchor.MiddleRight, true, DialogService.DialogStyle.Info, null, null, null, null);
                        // EnableBot from this class is handed over as the delegate, which links
                        // the unranked match start to a JoinMultiplayerMatch(Bot, true) call.
                        MatchResultReporter.GetInstance().StartUnrankedMatch(Bot, Bot.MissionId, Bot.GetMode(), EnableBot);
                    }
                    return true;
            }
            return true;
        }
        /// <summary>
        /// Mirror of EnableBot: it passes false instead of true to JoinMultiplayerMatch.
        /// </summary>
        internal void DisableBot() {
            MatchResultReporter.Instance.JoinMultiplayerMatch(Bot, false);
        }
    }

    private sealed partial class ActionHandlerSet {
        /// <summary>
        /// The second key, after the definition's match type, that the spawn methods pass to
        /// MultiplayerMatch.GetStorage.
        /// </summary>
        internal MultiplayerMatch.MatchScope BotKind;
        /// <summary>
        /// When true, the spawn methods add the definition to the stored group and use the match
        /// that Add returns. When false, they build a new match of the definition's type and apply
        /// the definition to it.
        /// </summary>
        internal bool IsBound;
        /// <summary>
        /// Controls whether the spawn methods push the resulting match to the server after creating
        /// it. ActiveFlag and ForceFlag are the two arguments of that push.
        /// </summary>
        internal bool ApplyOverride;
        internal bool ActiveFlag;
        internal bool ForceFlag;
        /// <summary>
        /// Formatted with NumberFormatter and passed to MultiplayerScreen.PromptReplayMatchId by
        /// each screen-opening method below.
        /// </summary>
        internal int ScreenId;

        /// <summary>
        /// Looks up the group for the definition's type and BotKind, then gets a match through the
        /// IsBound branch. If ApplyOverride is set, it pushes that match with ActiveFlag and
        /// ForceFlag. Example: IsBound false and ApplyOverride true creates a new match, applies
        /// the definition, then calls PushToServer(ActiveFlag, ForceFlag).
        /// </summary>
        internal void SpawnBotInGroup(MatchResultReporter.BotDefinition definition) {
            MultiplayerMatch.MatchType type = definition.Type;
            BotGroup group = MultiplayerMatch.GetStorage(type, BotKind);
            MultiplayerMatch match = null;
            // Either branch leaves match non-null only if Add or CreateMatch returns a match; the
            // push below dereferences it without a check.
            if (IsBound) {
                match = group.Add(definition);
            } else {
                match = MultiplayerMatch.CreateMatch(type);
                match.ApplyRecord(definition);
            }
            if (ApplyOverride) {
                match.PushToServer(ActiveFlag, ForceFlag);
            }
        }
        /// <summary>
        /// Takes the same steps as SpawnBotInGroup, SpawnBotForPlayer, SpawnBotForTeam and
        /// SpawnBotForSquad, so a change to one of these bodies does not reach the others.
        /// </summary>
        internal void SpawnBotStandalone(MatchResultReporter.BotDefinition definition) {
            MultiplayerMatch.MatchType type = definition.Type;
            BotGroup group = MultiplayerMatch.GetStorage(type, BotKind);
            MultiplayerMatch match = null;
            if (IsBound) {
                match = group.Add(definition);
            } else {
                match = MultiplayerMatch.CreateMatch(type);
                match.ApplyRecord(definition);
            }
            if (ApplyOverride) {
                match.PushToServer(ActiveFlag, ForceFlag);
            }
        }
        /// <summary>
        /// Resolves MultiplayerScreen through ServiceLocator at each call, so whichever instance is
        /// registered at that moment receives the prompt.
        /// </summary>
        internal void OpenScreen() {
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.PromptReplayMatchId(NumberFormatter.Format(ScreenId));
        }
        /// <summary>
        /// Same body as OpenScreen; HandleAIEditorMessage passes it to Show as the delegate for the
        /// "AI/AINodeTargetFilter" key.
        /// </summary>
        internal void ReturnToScreen() {
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.PromptReplayMatchId(NumberFormatter.Format(ScreenId));
        }
        /// <summary>
        /// Returns false for non-BugReport codes and unknown keys. The first two keys also return
        /// false while attaching a delegate, and the last two return true without one.
        /// </summary>
        internal bool HandleBugReportMessage(DialogSystem.ResponseCode code, string key, bool showDialog) {
            if (code != DialogSystem.ResponseCode.BugReport) {
                return false;
            }
            switch (key) {
                case " ...":
                    if (showDialog) {
                        DialogService.GetInstance().Show("ReportBug", "Multiplayer", null, null, ShowSlotView, null, false, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Notice, null, null, null, null);
                    }
                    return false;
                case "Unlock":
                    if (showDialog) {
                        DialogService.GetInstance().Show("teamAISize", "Mobile", null, null, OpenTeamEditor, null, false, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.Info, null, null, null, null);
                    }
                    return false;
                case "AINodeOutput.DeleteLink: READ ONLY!":
                    if (showDialog) {
                        DialogService.GetInstance().Show("D:\\Dev\\Gladiabots\\Python\\", "resolutionEngineVersion", null, null, null, null, false, null, TextAnchor.UpperRight, true, DialogService.DialogStyle.Warning, null, null, null, null);
                    }
                    return true;
                case "#":
                    if (showDialog) {
                        DialogService.GetInstance().Show("Couldn't get game's victory condition: match is null!", "Beta 2.2 RC5 migration", null, null, null, null, false, null, TextAnchor.UpperCenter, false, DialogService.DialogStyle.Success, null, null, null, null);
                    }
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Each of the four keys shows an Error-style dialog with the same first argument and the
        /// seventh argument true, then returns true. Any other key, or any non-MultiplayerError
        /// code, returns false.
        /// </summary>
        internal bool HandleMultiplayerErrorMessage(DialogSystem.ResponseCode code, string key, bool showDialog) {
            if (code != DialogSystem.ResponseCode.MultiplayerError) {
                return false;
            }
            switch (key) {
                case "RV":
                    if (showDialog) {
                        // Only "RV" and "MI" give Show a delegate, OpenResolutionErrorScreen and
                        // OpenMatchErrorScreen. "UCM" and "ACM" pass null in that position.
                        DialogService.GetInstance().Show("Multiplayer", "InvalidResolutionEngineVersionError", null, null, OpenResolutionErrorScreen, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
                    }
                    return true;
                case "MI":
                    if (showDialog) {
                        DialogService.GetInstance().Show("Multiplayer", "InvalidMatchIDError", null, null, OpenMatchErrorScreen, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
                    }
                    return true;
                case "UCM":
                    if (showDialog) {
                        DialogService.GetInstance().Show("Multiplayer", "UncommittedMatchError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
                    }
                    return true;
                case "ACM":
                    if (showDialog) {
                        DialogService.GetInstance().Show("Multiplayer", "UnauthorizedMatchError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
                    }
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Despite its own name, it has the same body as OpenScreen: it prompts MultiplayerScreen
        /// for a replay match ID built from ScreenId.
        /// </summary>
        internal void OpenTeamEditor() {
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.PromptReplayMatchId(NumberFormatter.Format(ScreenId));
        }
        /// <summary>
        /// Returns true for non-Migration codes and unknown keys; only "resolutionEngineVersion"
        /// returns false.
        /// </summary>
        internal bool HandleMigrationMessage(DialogSystem.ResponseCode code, string key, bool showDialog) {
            if (code != DialogSystem.ResponseCode.Migration) {
                return true;
            }
            switch (key) {
                case "resolutionEngineVersion":
                    if (showDialog) {
                        DialogService.GetInstance().Show("TutorialStep", "{0} > {1}.SetGameScreenSubtitle not defined!", null, null, OpenSubtitleScreen, null, false, null, TextAnchor.UpperCenter, true, DialogService.DialogStyle.Message, null, null, null, null);
                    }
                    return false;
                case "MapGenerationSeedInput":
                    if (showDialog) {
                        // Reuses OpenTeamEditor as the delegate, the same method the "Unlock"
                        // bug-report case attaches.
                        DialogService.GetInstance().Show("AIStats_TotalExecutableNodes", "{0} > Beta 2.3 RC2 migration...", null, null, OpenTeamEditor, null, true, null, TextAnchor.LowerCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
                    }
                    return true;
                case "Tutorial":
                    if (showDialog) {
                        DialogService.GetInstance().Show("UnlockingSkins", "Restart", null, null, null, null, true, null, TextAnchor.MiddleRight, false, DialogService.DialogStyle.Notice, null, null, null, null);
                    }
                    return true;
                case "Source":
                    if (showDialog) {
                        DialogService.GetInstance().Show("AnswerSurvey", NumericPattern, null, null, null, null, true, null, TextAnchor.UpperCenter, false, DialogService.DialogStyle.Info, null, null, null, null);
                    }
                    return true;
            }
            return true;
        }
        /// <summary>
        /// One of several identical ScreenId prompts; the name only sets which Show call refers to
        /// it.
        /// </summary>
        internal void OpenSubtitleScreen() {
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.PromptReplayMatchId(NumberFormatter.Format(ScreenId));
        }
        /// <summary>
        /// Passed to Show by the "RV" error case and the "matchMode" match-mode case.
        /// </summary>
        internal void OpenResolutionErrorScreen() {
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.PromptReplayMatchId(NumberFormatter.Format(ScreenId));
        }
        /// <summary>
        /// Passed to Show by the "MI" error case, the "TotalMissionLaunchCount" skin case and the
        /// "Common" match-mode case.
        /// </summary>
        internal void OpenMatchErrorScreen() {
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.PromptReplayMatchId(NumberFormatter.Format(ScreenId));
        }
        /// <summary>
        /// Same ScreenId prompt as the other Open methods; no Show call in these handlers passes
        /// it.
        /// </summary>
        internal void OpenHomeScreen() {
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.PromptReplayMatchId(NumberFormatter.Format(ScreenId));
        }
        /// <summary>
        /// Same group-or-new-match selection and optional push as the other spawn methods. Here
        /// too, BotKind and the definition's Type decide which storage group is used.
        /// </summary>
        internal void SpawnBotForPlayer(MatchResultReporter.BotDefinition definition) {
            MultiplayerMatch.MatchType type = definition.Type;
            BotGroup group = MultiplayerMatch.GetStorage(type, BotKind);
            MultiplayerMatch match = null;
            if (IsBound) {
                match = group.Add(definition);
            } else {
                match = MultiplayerMatch.CreateMatch(type);
                match.ApplyRecord(definition);
            }
            if (ApplyOverride) {
                match.PushToServer(ActiveFlag, ForceFlag);
            }
        }
        /// <summary>
        /// Same steps as SpawnBotForPlayer; the IsBound and ApplyOverride fields must be set before
        /// the call, since they are read at this point.
        /// </summary>
        internal void SpawnBotForTeam(MatchResultReporter.BotDefinition definition) {
            MultiplayerMatch.MatchType type = definition.Type;
            BotGroup group = MultiplayerMatch.GetStorage(type, BotKind);
            MultiplayerMatch match = null;
            if (IsBound) {
                match = group.Add(definition);
            } else {
                match = MultiplayerMatch.CreateMatch(type);
                match.ApplyRecord(definition);
            }
            if (ApplyOverride) {
                match.PushToServer(ActiveFlag, ForceFlag);
            }
        }
        /// <summary>
        /// Filters on ResponseCode.Migration, the same code HandleMigrationMessage filters on.
        /// Non-matching codes and unknown keys return true, and only "SpecialButton" among the
        /// listed keys returns true.
        /// </summary>
        internal bool HandleSkinMessage(DialogSystem.ResponseCode code, string key, bool showDialog) {
            if (code != DialogSystem.ResponseCode.Migration) {
                return true;
            }
            switch (key) {
                case "OrCombination":
                    if (showDialog) {
                        DialogService.GetInstance().Show("DPN", "{0}_Invert", null, null, ShowSlotView, null, true, null, TextAnchor.MiddleLeft, true, DialogService.DialogStyle.Notice, null, null, null, null);
                    }
                    return false;
                case "TotalMissionLaunchCount":
                    if (showDialog) {
                        DialogService.GetInstance().Show("{0}/{1}", "UnlockPointsIAPPanel_IAPButtonClick", null, null, OpenMatchErrorScreen, null, false, null, TextAnchor.MiddleCenter, true, DialogService.DialogStyle.Error, null, null, null, null);
                    }
                    return false;
                case "No slot {0} in skin({1})!":
                    if (showDialog) {
                        DialogService.GetInstance().Show("TDWC", "|", null, null, null, null, true, null, TextAnchor.LowerRight, false, DialogService.DialogStyle.Notice, null, null, null, null);
                    }
                    return false;
                case "SpecialButton":
                    if (showDialog) {
                        DialogService.GetInstance().Show("DPM", "UnlockCustomizationItems", null, null, null, null, true, null, TextAnchor.UpperCenter, false, DialogService.DialogStyle.Message, null, null, null, null);
                    }
                    return true;
            }
            return true;
        }
        /// <summary>
        /// Returns true for non-MatchMode codes and unknown keys. "matchMode" and "Name" return
        /// false, while "Common" and "{0}MLSBV" return true.
        /// </summary>
        internal bool HandleMatchModeMessage(DialogSystem.ResponseCode code, string key, bool showDialog) {
            if (code != DialogSystem.ResponseCode.MatchMode) {
                return true;
            }
            switch (key) {
                case "matchMode":
                    if (showDialog) {
                        DialogService.GetInstance().Show("tournament?tournamentID={0}", "StopRecording.py", null, null, OpenResolutionErrorScreen, null, false, null, TextAnchor.LowerRight, true, DialogService.DialogStyle.Message, null, null, null, null);
                    }
                    return false;
                case "Common":
                    if (showDialog) {
                        DialogService.GetInstance().Show("Feature", "?", null, null, OpenMatchErrorScreen, null, false, null, TextAnchor.UpperCenter, true, DialogService.DialogStyle.Alert, null, null, null, null);
                    }
                    return true;
                case "{0}MLSBV":
                    if (showDialog) {
                        DialogService.GetInstance().Show("GetPlayerEmail", "Game", null, null, null, null, false, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.Question, null, null, null, null);
                    }
                    return true;
                case "Name":
                    if (showDialog) {
                        DialogService.GetInstance().Show("tournamentID", "Mission", null, null, null, null, true, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.Success, null, null, null, null);
                    }
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Returns false for non-AIEditor codes and unknown keys, and true for all four listed
        /// keys. Only the first two keys attach a delegate, ReturnToScreen and OpenTeamEditor.
        /// </summary>
        internal bool HandleAIEditorMessage(DialogSystem.ResponseCode code, string key, bool showDialog) {
            if (code != DialogSystem.ResponseCode.AIEditor) {
                return false;
            }
            switch (key) {
                case "AI/AINodeTargetFilter":
                    if (showDialog) {
                        DialogService.GetInstance().Show("Account", "SpecialButton", null, null, ReturnToScreen, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Default, null, null, null, null);
                    }
                    return true;
                case "AIEditor":
                    if (showDialog) {
                        DialogService.GetInstance().Show("A1300M", "?", null, null, OpenTeamEditor, null, true, null, TextAnchor.UpperRight, false, DialogService.DialogStyle.Success, null, null, null, null);
                    }
                    return true;
                case "Guild{0}":
                    if (showDialog) {
                        DialogService.GetInstance().Show("MPL", ")", null, null, null, null, false, null, TextAnchor.MiddleRight, false, DialogService.DialogStyle.Info, null, null, null, null);
                    }
                    return true;
                case "LongRangeKillCount":
                    if (showDialog) {
                        DialogService.GetInstance().Show("AIEditor", "Multiplayer", null, null, null, null, false, null, TextAnchor.UpperCenter, true, DialogService.DialogStyle.Error, null, null, null, null);
                    }
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Last copy of the spawn sequence: an IsBound group add or a new match with the definition
        /// applied, then PushToServer(ActiveFlag, ForceFlag) only when ApplyOverride is true.
        /// </summary>
        internal void SpawnBotForSquad(MatchResultReporter.BotDefinition definition) {
            MultiplayerMatch.MatchType type = definition.Type;
            BotGroup group = MultiplayerMatch.GetStorage(type, BotKind);
            MultiplayerMatch match = null;
            if (IsBound) {
                match = group.Add(definition);
            } else {
                match = MultiplayerMatch.CreateMatch(type);
                match.ApplyRecord(definition);
            }
            if (ApplyOverride) {
                match.PushToServer(ActiveFlag, ForceFlag);
            }
        }
    }
}
