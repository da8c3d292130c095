public partial class MatchResultReporter : UnityEngine.MonoBehaviour {
    private partial class ActionHandlerSet {
        /// <summary>
        /// Handles only ResponseCode.Error. Any other code, or an Error whose key matches none of
        /// the four literal cases, falls through to return false. Each matched case returns a fixed
        /// value that does not depend on show, so a caller can pass show as false to learn whether
        /// a key is claimed without any dialog appearing. The first case returns false even when it
        /// matches, so false alone does not mean the key was unrecognised.
        /// </summary>
        internal bool HandleAccountMessage(DialogSystem.ResponseCode code, string key, bool show) {
            if (code == DialogSystem.ResponseCode.Error) {
                switch (key) {
                case "'\"<>\\:":
                    if (show) {
                        // ShowSlotView is wrapped in a new Action and handed to the dialog, so the
                        // slot prompt is tied to this dialog rather than run here. The rest of the
                        // call is a fixed set of text, anchor and style arguments.
                        DialogService.GetInstance().ShowDialog("Account", "?", null, null, new System.Action(ShowSlotView), null, false, null, UnityEngine.TextAnchor.UpperRight, true, DialogService.DialogStyle.GREY, null, null, null, null);
                    }
                    return false;
                case "?":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("_Texture2", "DisplayAdButton", null, null, new System.Action(OpenTeamEditor), null, false, null, UnityEngine.TextAnchor.LowerCenter, false, DialogService.DialogStyle.GREY, null, null, null, null);
                    }
                    return true;
                case "su":
                    if (show) {
                        // Unlike the two cases above, this dialog gets no callback action, only
                        // fixed text, anchor and style.
                        DialogService.GetInstance().ShowDialog("No slot {0} in skin({1})!", "CommonMistake/{0}", null, null, null, null, true, null, UnityEngine.TextAnchor.UpperCenter, true, DialogService.DialogStyle.YELLOW, null, null, null, null);
                    }
                    return true;
                case "GladiabotsGame.PlaySandboxMission: sandboxMission={0} mapGenerationSeed={1}":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("AI/AINodeAction", "Selected", null, null, null, null, true, null, UnityEngine.TextAnchor.MiddleRight, false, DialogService.DialogStyle.BLUE, null, null, null, null);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Resolves the BotGroup for the definition's match type and this set's BotKind, then picks
        /// a MultiplayerMatch. When IsBound is set it looks the definition up in that storage;
        /// otherwise it builds a new match of the same type and copies the definition into it. The
        /// match is pushed to the server only when ApplyOverride is set. ApplySecondaryChange
        /// performs exactly the same steps, so a behaviour change made here needs a matching edit
        /// there.
        /// </summary>
        internal void ApplyPrimaryChange(MatchResultReporter.BotDefinition definition) {
            MultiplayerMatch.MatchType type = definition.Type;
            BotGroup storage = MultiplayerMatch.GetStorage(type, BotKind);
            MultiplayerMatch match = null;
            // IsBound decides between reusing a stored match and building a detached one from the
            // definition.
            if (IsBound) {
                match = storage.GetMatch(definition);
            } else {
                match = MultiplayerMatch.CreateMatch(type);
                // ApplyRecord runs right after CreateMatch so the fresh match holds the
                // definition's data before it can be pushed below.
                match.ApplyRecord(definition);
            }
            if (ApplyOverride) {
                // ActiveFlag and ForceFlag are passed through as they stand, whichever branch
                // produced the match.
                match.PushToServer(ActiveFlag, ForceFlag);
            }
        }
        /// <summary>
        /// Mirrors ApplyPrimaryChange step for step: the same storage lookup, the same IsBound
        /// choice between GetMatch and CreateMatch plus ApplyRecord, and the same
        /// ApplyOverride-gated PushToServer with ActiveFlag and ForceFlag.
        /// </summary>
        internal void ApplySecondaryChange(MatchResultReporter.BotDefinition definition) {
            MultiplayerMatch.MatchType type = definition.Type;
            BotGroup storage = MultiplayerMatch.GetStorage(type, BotKind);
            MultiplayerMatch match = null;
            if (IsBound) {
                match = storage.GetMatch(definition);
            } else {
                match = MultiplayerMatch.CreateMatch(type);
                match.ApplyRecord(definition);
            }
            if (ApplyOverride) {
                match.PushToServer(ActiveFlag, ForceFlag);
            }
        }
        /// <summary>
        /// Passed as a dialog action by HandleAccountMessage. It resolves the MultiplayerScreen
        /// through ServiceLocator at call time rather than caching it, then prompts with ScreenId
        /// formatted by NumberFormatter.
        /// </summary>
        internal void ShowSlotView() {
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            // PromptReplayMatchId takes a string, so the numeric ScreenId is formatted first.
            screen.PromptReplayMatchId(NumberFormatter.Format(ScreenId));
        }
        /// <summary>
        /// Handles only ResponseCode.Notice, and unlike the Error handlers its fallback is true: a
        /// non-Notice code and an unlisted key both return true. Two matched keys return true and
        /// two return false, independent of show. For example, Notice with
        /// "UnrankedMatchesPreviewDisclaimer" yields true, Notice with "if 1 be" yields false, and
        /// Error with any key yields true.
        /// </summary>
        internal bool HandleAlphaNotice(DialogSystem.ResponseCode code, string key, bool show) {
            if (code == DialogSystem.ResponseCode.Notice) {
                switch (key) {
                case "AlphaDisclaimerMessageWatchCount":
                    if (show) {
                        // The action attached here is OpenScreen, passed as a new Action together
                        // with the BLUE style.
                        DialogService.GetInstance().ShowDialog("GetSecurityCode", "FeatureUnlockIAPPanel_UnlockFeatureButtonClick", null, null, new System.Action(OpenScreen), null, false, null, UnityEngine.TextAnchor.UpperCenter, true, DialogService.DialogStyle.BLUE, null, null, null, null);
                    }
                    return true;
                case "if 1 be":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("_Color1", "IPN", null, null, new System.Action(OpenMatchErrorScreen), null, false, null, UnityEngine.TextAnchor.MiddleCenter, true, DialogService.DialogStyle.YELLOW, null, null, null, null);
                    }
                    return false;
                case "UnrankedMatchesPreviewDisclaimer":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("UGV", "Multiplayer", null, null, null, null, false, null, UnityEngine.TextAnchor.MiddleRight, false, DialogService.DialogStyle.WHITE, null, null, null, null);
                    }
                    return true;
                case "Beta 1.0 RC2 migration":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("SkipDisplay", "SoloMissionsScreenShowCount", null, null, null, null, false, null, UnityEngine.TextAnchor.UpperLeft, false, DialogService.DialogStyle.RED, null, null, null, null);
                    }
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Handles only ResponseCode.Error and returns false for any other code or an unlisted key.
        /// The key "Selected" also appears in HandleMatchView, so the code decides which handler
        /// claims it. Error with "Selected" makes this method return true and, when show is set,
        /// opens a dialog wired to OpenTeamEditor. Info with "Selected" goes to HandleMatchView
        /// instead, which returns false.
        /// </summary>
        internal bool HandleMatchStatus(DialogSystem.ResponseCode code, string key, bool show) {
            if (code == DialogSystem.ResponseCode.Error) {
                switch (key) {
                case "Multiplayer":
                    if (show) {
                        // ReturnToScreen is the action attached to this dialog, and this is the
                        // only case here that uses the RED style.
                        DialogService.GetInstance().ShowDialog("FeatureUnlockIAPPanel_CancelButtonClick", "Unexpected multiplayer match statuses found during comparison! ({0}={1}/{2}={3})", null, null, new System.Action(ReturnToScreen), null, true, null, UnityEngine.TextAnchor.UpperCenter, true, DialogService.DialogStyle.RED, null, null, null, null);
                    }
                    return true;
                case "Selected":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("SRK", "UnlockPointsIAPPanel_IAPButtonClick", null, null, new System.Action(OpenTeamEditor), null, false, null, UnityEngine.TextAnchor.MiddleLeft, true, DialogService.DialogStyle.BLUE, null, null, null, null);
                    }
                    return true;
                case "Enabling UI...":
                    if (show) {
                        // This case returns false even though its key is matched and its dialog
                        // shown, so callers cannot read false as "unrecognised" for Error codes.
                        DialogService.GetInstance().ShowDialog("GetMultiplayerMatch: matchID={0}", "LeagueDemotionNotification", null, null, null, null, true, null, UnityEngine.TextAnchor.MiddleCenter, true, DialogService.DialogStyle.PURPLE, null, null, null, null);
                    }
                    return false;
                case "_ConstructGapHeight":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("items", "TSS", null, null, null, null, false, null, UnityEngine.TextAnchor.MiddleRight, false, DialogService.DialogStyle.GREY, null, null, null, null);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Handles only ResponseCode.Info. Every matched case returns false and the fallback
        /// returns true, so the result is true exactly when the code is not Info or the key is none
        /// of the four listed. For example, Info with "level" returns false and Info with
        /// "Multiplayer" returns true.
        /// </summary>
        internal bool HandleMatchView(DialogSystem.ResponseCode code, string key, bool show) {
            if (code == DialogSystem.ResponseCode.Info) {
                switch (key) {
                case "MVP_{0}_{1}_#{2}":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("MV_{0}_{1}_#{2}", "{0} > Beta 4 RC11 migration...", null, null, new System.Action(OpenScreen), null, false, null, UnityEngine.TextAnchor.MiddleRight, false, DialogService.DialogStyle.GREY, null, null, null, null);
                    }
                    return false;
                case "Selected":
                    if (show) {
                        // OpenMatchErrorScreen is wired to this dialog. The first case uses
                        // OpenScreen instead, and the last two attach no action.
                        DialogService.GetInstance().ShowDialog("Guild{0}", "PlaybackTime", null, null, new System.Action(OpenMatchErrorScreen), null, true, null, UnityEngine.TextAnchor.LowerRight, false, DialogService.DialogStyle.BLUE, null, null, null, null);
                    }
                    return false;
                case "MVT_{0}_{1}_#{2}":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("GetMatchPlayerConfig", "_PanelShow", null, null, null, null, true, null, UnityEngine.TextAnchor.UpperLeft, false, DialogService.DialogStyle.YELLOW, null, null, null, null);
                    }
                    return false;
                case "level":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("_AltColor1", "Common", null, null, null, null, true, null, UnityEngine.TextAnchor.MiddleCenter, false, DialogService.DialogStyle.GREEN, null, null, null, null);
                    }
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Handles only ResponseCode.Failure, with false as the fallback. "Source" and "matchMode"
        /// return true while ")" and "remainingTime" return false, each regardless of show. The
        /// first two cases attach OpenHomeScreen and OpenMatchErrorScreen as dialog actions.
        /// </summary>
        internal bool HandleMatchResult(DialogSystem.ResponseCode code, string key, bool show) {
            if (code == DialogSystem.ResponseCode.Failure) {
                switch (key) {
                case ")":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("GCFLNCFHKHF", "Multiplayer", null, null, new System.Action(OpenHomeScreen), null, false, null, UnityEngine.TextAnchor.MiddleRight, false, DialogService.DialogStyle.YELLOW, null, null, null, null);
                    }
                    return false;
                case "Source":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("LongRangeKillCount", "UnlockPointsIAPPanel_IAPButtonClick", null, null, new System.Action(OpenMatchErrorScreen), null, true, null, UnityEngine.TextAnchor.UpperCenter, true, DialogService.DialogStyle.BLUE, null, null, null, null);
                    }
                    return true;
                case "remainingTime":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("{0} > Beta 2.2 migration DONE!", "Defeat", null, null, null, null, true, null, UnityEngine.TextAnchor.UpperCenter, true, DialogService.DialogStyle.ORANGE, null, null, null, null);
                    }
                    return false;
                case "matchMode":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("Account/Loading", "No slot {0} in skin({1})!", null, null, null, null, false, null, UnityEngine.TextAnchor.LowerCenter, true, DialogService.DialogStyle.BLUE, null, null, null, null);
                    }
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Funnels many distinct events into one delegate: every On method passes its payload unchanged
    /// to Handler and does nothing when Handler is null. Handler is told nothing about which method
    /// called it, so if it must tell events apart, that information has to travel inside the
    /// MatchResultPayload.
    /// </summary>
    private class EventForwarder {
        /// <summary>
        /// Single shared target for all the methods below. Assigning a new delegate replaces the
        /// target for every event at once, and leaving it null turns each method into a no-op.
        /// </summary>
        internal System.Action<MatchResultReporter.MatchResultPayload> Handler;
        internal void OnPlayerAdded(MatchResultReporter.MatchResultPayload payload) {
            // This null check lets any of these methods be called before a Handler has been
            // assigned.
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnPlayerRemoved(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnMatchStarted(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnMatchEnded(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnRoundStarted(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnRoundEnded(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnScoreChanged(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnTeamChanged(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnHealthChanged(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnItemEquipped(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnItemDropped(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnZoneEntered(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnZoneExited(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnQueueJoined(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
        internal void OnQueueLeft(MatchResultReporter.MatchResultPayload payload) {
            if (Handler != null) {
                Handler(payload);
            }
        }
    }
    /// <summary>
    /// Carries the match to delete in Form and an optional Callback, and offers a family of
    /// response handlers that each take a response string and follow the same sequence. Each calls
    /// Form.Delete with two flags, refreshes the MultiplayerScreen match list with four flags, then
    /// runs Callback if set. The methods differ only in those flag values and in whether
    /// RefreshCurrentMatchList or RefreshCurrentMatchListAgain is used. Form must be assigned
    /// before any handler runs, since each dereferences it first.
    /// </summary>
    private class DeleteMatchContext {
        internal MultiplayerMatch Form;
        /// <summary>
        /// Optional; each handler invokes it last, after both the delete and the list refresh have
        /// been issued.
        /// </summary>
        internal System.Action Callback;
        /// <summary>
        /// Calls Delete(false, false), then RefreshCurrentMatchListAgain with all four flags false.
        /// ShowCompactEditor uses the same delete flags but refreshes through
        /// RefreshCurrentMatchList instead.
        /// </summary>
        internal void ResetToDefault(string response) {
            Form.Delete(false, false);
            // The screen is looked up through ServiceLocator on each call rather than stored in
            // the context.
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchListAgain(false, false, false, false, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        /// <summary>
        /// Calls Delete(true, true), then RefreshCurrentMatchListAgain(true, true, false, true).
        /// EnableFullMode differs only in the last refresh flag, which is false there.
        /// </summary>
        internal void ShowFullEditor(string response) {
            Form.Delete(true, true);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchListAgain(true, true, false, true, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        /// <summary>
        /// One of only three handlers that call RefreshCurrentMatchList rather than
        /// RefreshCurrentMatchListAgain; the others are ShowCompactEditor and ApplyCompactLayout.
        /// </summary>
        internal void ShowReadOnlyEditor(string response) {
            Form.Delete(true, false);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchList(true, false, false, true, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        internal void ShowCompactEditor(string response) {
            Form.Delete(false, false);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchList(false, true, true, false, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        /// <summary>
        /// Delete(false, true) is shared only with EnableExpertMode, which passes all four refresh
        /// flags as true instead of false, true, true, true.
        /// </summary>
        internal void ShowExpandedEditor(string response) {
            Form.Delete(false, true);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchListAgain(false, true, true, true, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        internal void HideFormDetails(string response) {
            Form.Delete(true, true);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchListAgain(false, false, true, false, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        internal void EnableBasicMode(string response) {
            Form.Delete(true, false);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchListAgain(true, false, false, false, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        internal void EnableFullMode(string response) {
            Form.Delete(true, true);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchListAgain(true, true, false, false, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        /// <summary>
        /// Uses the same delete and refresh flags as EnableRestrictedMode, so the two handlers make
        /// identical calls.
        /// </summary>
        internal void EnableAdvancedMode(string response) {
            Form.Delete(true, true);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchListAgain(true, true, true, false, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        internal void EnableExpertMode(string response) {
            Form.Delete(false, true);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchListAgain(true, true, true, true, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        /// <summary>
        /// Refreshes with every flag true like EnableExpertMode, but deletes with (true, false)
        /// rather than (false, true).
        /// </summary>
        internal void ForceEnableAllModes(string response) {
            Form.Delete(true, false);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchListAgain(true, true, true, true, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        internal void ApplyCompactLayout(string response) {
            Form.Delete(true, false);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchList(false, true, true, true, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        internal void EnableRestrictedMode(string response) {
            Form.Delete(true, true);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchListAgain(true, true, true, false, null, null);
            if (Callback != null) {
                Callback();
            }
        }
        /// <summary>
        /// Calls Delete(true, false) with refresh flags true, false, true, false. EnableBasicMode
        /// shares the delete flags but clears the third refresh flag.
        /// </summary>
        internal void DisableFormLayout(string response) {
            Form.Delete(true, false);
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.RefreshCurrentMatchListAgain(true, false, true, false, null, null);
            if (Callback != null) {
                Callback();
            }
        }
    }
    private partial class DialogHandlers {
        /// <summary>
        /// Receives only the PlayerColor of a MatchConfigResponse. NotifySelection, NotifyChoice
        /// and NotifyCancel all forward that same field in the same way, and each skips the call
        /// when ChangeHandler is null.
        /// </summary>
        internal System.Action<Match.TeamSetup2> ChangeHandler;
        /// <summary>
        /// Number shown in the replay prompt by both OpenSlotView and OpenSlotEditor, formatted
        /// through NumberFormatter.
        /// </summary>
        internal int SlotIndex;
        internal void NotifySelection(MatchResultReporter.MatchConfigResponse config) {
            if (ChangeHandler != null) {
                ChangeHandler(config.PlayerColor);
            }
        }
        /// <summary>
        /// Claims only Error with key "MI". That case returns true and, when show is set, opens a
        /// RED dialog whose action is NavigateToFallbackTarget; every other code or key returns
        /// false.
        /// </summary>
        internal bool HandleInvalidMatchId(DialogSystem.ResponseCode code, string key, bool show) {
            if (code == DialogSystem.ResponseCode.Error) {
                switch (key) {
                case "MI":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("Multiplayer", "InvalidMatchIDError", null, null, new System.Action(NavigateToFallbackTarget), null, true, null, UnityEngine.TextAnchor.MiddleCenter, false, DialogService.DialogStyle.RED, null, null, null, null);
                    }
                    return true;
                }
            }
            return false;
        }
        internal void OpenSlotView() {
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.PromptReplayMatchId(NumberFormatter.Format(SlotIndex));
        }
        /// <summary>
        /// Same body as NotifySelection, so the callback cannot tell which of the three Notify
        /// methods called it.
        /// </summary>
        internal void NotifyChoice(MatchResultReporter.MatchConfigResponse config) {
            if (ChangeHandler != null) {
                ChangeHandler(config.PlayerColor);
            }
        }
        /// <summary>
        /// Claims only Failure with the key "ML_{0}_#{1}" and returns true for it. The switch
        /// compares whole strings, so a key whose placeholders have been filled in does not match.
        /// </summary>
        internal bool HandleMlPanel(DialogSystem.ResponseCode code, string key, bool show) {
            if (code == DialogSystem.ResponseCode.Failure) {
                switch (key) {
                case "ML_{0}_#{1}":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("OBS_web", "AI/AINodeTargetFilter", null, null, new System.Action(NavigateToFallbackTarget), null, true, null, UnityEngine.TextAnchor.UpperLeft, false, DialogService.DialogStyle.GREEN, null, null, null, null);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns false on every path, including Notice with "GV", so its result never signals a
        /// handled key. Showing the dialog wired to OpenSlotEditor is its only effect.
        /// </summary>
        internal bool HandleGvMessage(DialogSystem.ResponseCode code, string key, bool show) {
            if (code == DialogSystem.ResponseCode.Notice) {
                switch (key) {
                case "GV":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("DaemonMode.WatchNextMatch", "MaxAISizeError", null, null, new System.Action(OpenSlotEditor), null, false, null, UnityEngine.TextAnchor.MiddleLeft, true, DialogService.DialogStyle.WHITE, null, null, null, null);
                    }
                    return false;
                }
            }
            return false;
        }
        internal void NotifyCancel(MatchResultReporter.MatchConfigResponse config) {
            if (ChangeHandler != null) {
                ChangeHandler(config.PlayerColor);
            }
        }
        /// <summary>
        /// Returns true on every path, whatever the code or key. Only Migration with the literal
        /// key "{0} &gt; Beta 2 migration..." does anything else: when show is set, it shows a
        /// dialog wired to OpenSlotView.
        /// </summary>
        internal bool HandleMigrationNotice(DialogSystem.ResponseCode code, string key, bool show) {
            if (code == DialogSystem.ResponseCode.Migration) {
                switch (key) {
                case "{0} > Beta 2 migration...":
                    if (show) {
                        DialogService.GetInstance().ShowDialog("TrainingModeMessageWatchCount", "Announcement", null, null, new System.Action(OpenSlotView), null, true, null, UnityEngine.TextAnchor.UpperCenter, false, DialogService.DialogStyle.RED, null, null, null, null);
                    }
                    return true;
                }
            }
            return true;
        }
        /// <summary>
        /// Has the same body as OpenSlotView: it resolves MultiplayerScreen at call time and
        /// prompts with SlotIndex formatted by NumberFormatter. It is the action HandleGvMessage
        /// attaches to its dialog.
        /// </summary>
        internal void OpenSlotEditor() {
            MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
            screen.PromptReplayMatchId(NumberFormatter.Format(SlotIndex));
        }
    }
}
