/*
 * Packs a finished match's result into string parameters and sends it to the game server as a
 * "SetMatchWinner" request, handing the reply to a caller's callback through a small forwarder
 * object. It also enables a set of singleton services, looks up entries in the active store, and
 * converts an XP total into a level with that level's XP span using thresholds from the shared
 * game config. Player materials come from a colour-blind or a normal table, chosen by the
 * accessibility setting. Two relay classes push each server payload into the owner's league state
 * through ApplyLeagueResult before invoking their stored callback. A context class decides, per
 * custom dialog message key, whether a dialog is shown and what the caller is told.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

public partial class MatchResultReporter : MonoBehaviour
{
    /// <summary>
    /// Turns on the six singletons in a fixed order; each is reached through its own static
    /// accessor, so they must exist before this call.
    /// </summary>
    public void EnableServices() {
        PlayerDescriptor.Instance.SetEnabled(true);
        LeagueMatchCache.Instance.SetEnabled(true);
        AllScopeMatchCache.Instance.SetEnabled(true);
        PlayerRole.Current.SetEnabled(true);
        PlayerMatchCache.Instance.SetEnabled(true);
        MatchSelectionManager.Instance.SetEnabled(true);
    }

    /// <summary>
    /// Asks the store returned by GetActiveEntryStore for the entry with this id, passing false as
    /// the store's second argument, and returns whatever it gives back.
    /// </summary>
    public AiBehaviorTree GetItemById(int itemId) {
        AiBehaviorTree item = null;
        Initializer<AiBehaviorTree> store = GetActiveEntryStore();
        item = store.GetById(itemId, false);
        return item;
    }

    /// <summary>
    /// Every numeric argument is sent as its ToString() text, while gameOverHash goes out exactly
    /// as passed. The parameter set is the shared matchHistoryParams field, so a later call
    /// overwrites what an earlier one built.
    /// </summary>
    public void ReportMatchResult(int matchId, int winnerPlayerSlot, int player1Score, int player2Score, long timeLeft, string gameOverHash, Action<MatchResultPayload> onResult = null)
    {
        // onResult is kept on a new EventForwarder, and that forwarder's OnMatchStarted method is
        // the callback given to SendRequest below; onResult may be null.
        EventForwarder forwarder = new EventForwarder();
        forwarder.Handler = onResult;
        // matchHistoryParams is a field shared across calls, so it goes through ResetDictionary
        // before the seven keys below are added to it.
        ListUtility.ResetDictionary(ref matchHistoryParams, null);
        // The resolution engine version comes from the shared game config at send time, not from
        // the caller.
        matchHistoryParams.Add("resolutionEngineVersion", SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion.ToString());
        matchHistoryParams.Add("matchID", matchId.ToString());
        matchHistoryParams.Add("winnerPlayerSlot", winnerPlayerSlot.ToString());
        matchHistoryParams.Add("player1Score", player1Score.ToString());
        matchHistoryParams.Add("player2Score", player2Score.ToString());
        matchHistoryParams.Add("timeLeft", timeLeft.ToString());
        matchHistoryParams.Add("gameOverHash", gameOverHash);

        // Sends the request named "SetMatchWinner" with the parameter dictionary, expecting a
        // MatchResultPayload reply; the text keys and flags after the callback are handed to
        // SendRequest unchanged.
        GameServerController.Instance.SendRequest<MatchResultPayload>("SetMatchWinner",
        matchHistoryParams,
        new Action<MatchResultPayload>(forwarder.OnMatchStarted), null,
        "Multiplayer/Loading", "UploadingMatchResult", true, -1f, true);
    }

    /// <summary>
    /// A JSON row whose fields map to one- or two-letter property names through JsonProperty, so
    /// the wire keys differ from the C# field names.
    /// </summary>
    public struct EntryListC
    {
        [JsonProperty("I")]
        public Int32 Id;

        [JsonProperty("N")]
        public String Name;

        [JsonProperty("C")]
        public String Code;

        [JsonProperty("R")]
        public Int32 Rank;

        [JsonProperty("S")]
        public Int32 Score;

        [JsonProperty("X")]
        public Int32 Xp;

        [JsonProperty("XS")]
        public String XpSummary;

        [JsonProperty("V")]
        public Int32 Version;

        [JsonProperty("M")]
        public Int32 Mode;

        [JsonProperty("D")]
        public Boolean IsDisabled;

        [JsonProperty("O")]
        public Boolean IsOwned;

        [JsonProperty("G")]
        public Int32 Gold;

        /// <summary>
        /// Every getter here, and ToString, returns Name unchanged, so all of them are null when
        /// Name is.
        /// </summary>
        public string GetName() { return Name; }
        public string GetDisplayName() { return Name; }
        public string GetLabel() { return Name; }
        public string GetTitle() { return Name; }
        public string GetCaption() { return Name; }
        public string GetHeading() { return Name; }
        public string GetSubtitle() { return Name; }
        public override string ToString() { return Name; }
        public string GetNickname() { return Name; }
        public string GetAlias() { return Name; }
        public string GetShortName() { return Name; }
        public string GetFullName() { return Name; }
        public string GetBadgeText() { return Name; }
        public string GetHandle() { return Name; }
        public string GetPlayerName() { return Name; }
        public string GetOpponentName() { return Name; }
        public string GetTournamentName() { return Name; }
        public string GetRegionName() { return Name; }
        public string GetClanName() { return Name; }
        public string GetDeckName() { return Name; }
        public string GetMapName() { return Name; }
        public string GetSkinName() { return Name; }
        public string GetModelName() { return Name; }
        public string GetIconName() { return Name; }
        public string GetColorName() { return Name; }
        public string GetGroupName() { return Name; }
        public string GetSlotName() { return Name; }
    }

    /// <summary>
    /// A smaller JSON row than EntryListC, mapping id, name, an object state and a ready flag
    /// through single-letter keys.
    /// </summary>
    public struct EntryListA
    {
        [JsonProperty("I")]
        public Int32 Id;

        [JsonProperty("N")]
        public String Name;

        /// <summary>
        /// Read from the "S" key and typed as SaveItem.ObjectState, so the JSON value must convert
        /// to that type.
        /// </summary>
        [JsonProperty("S")]
        public SaveItem.ObjectState Slot;

        [JsonProperty("R")]
        public Boolean IsReady;

        /// <summary>
        /// As in EntryListC, all these getters and ToString return Name unchanged.
        /// </summary>
        public string GetGroupName() { return Name; }
        public string GetShortName() { return Name; }
        public string GetLabel() { return Name; }
        public string GetHeading() { return Name; }
        public string GetNickname() { return Name; }
        public string GetModelName() { return Name; }
        public string GetSkinName() { return Name; }
        public string GetBadgeText() { return Name; }
        public string GetTitle() { return Name; }
        public string GetSubtitle() { return Name; }
        public string GetName() { return Name; }
        public override string ToString() { return Name; }
        public string GetDisplayName() { return Name; }
        public string GetCaption() { return Name; }
        public string GetIconName() { return Name; }
        public string GetRegionName() { return Name; }
        public string GetPlayerName() { return Name; }
        public string GetHandle() { return Name; }
        public string GetSlotName() { return Name; }
        public string GetOpponentName() { return Name; }
        public string GetDeckName() { return Name; }
        public string GetTournamentName() { return Name; }
        public string GetFullName() { return Name; }
        public string GetColorName() { return Name; }
    }

    /// <summary>
    /// Walks the levels from the config's DefaultXPLevel upward, each level spanning a band of XP.
    /// It returns the level whose band holds xp and reports that band's bounds through the out
    /// parameters.
    /// </summary>
    private Int32 CalculateLevel(Int32 xp, out Int32 levelStartXp, out Int32 levelEndXp)
    {
        SharedConfigManager.SharedGameConfig config = SharedConfigManager.Instance.GetSharedConfig();
        Int32 level = config.DefaultXPLevel;
        // Starts one increment below the first threshold, so the first pass through the loop
        // brings the first level's width back to XPLevelFirstThreshold exactly.
        Int32 threshold = (config.XPLevelFirstThreshold - config.XPLevelThresholdIncrement);
        levelEndXp = 0;
        // The loop exits only through the return once levelEndXp exceeds xp. Example with first
        // threshold 100, increment 50, max 200 and default level 1: bands run 0–100, 100–250,
        // 250–450 and 450–650, so xp 300 gives level 3 with start 250 and end 450.
        while (true)
        {
            threshold += config.XPLevelThresholdIncrement;
            // Band width grows by the increment each level but stays capped at
            // XPLevelMaxThreshold, so from then on every level costs the same XP.
            if (threshold > config.XPLevelMaxThreshold) { threshold = config.XPLevelMaxThreshold; }
            levelStartXp = levelEndXp;
            levelEndXp += threshold;
            // Band ends are exclusive: in the example above xp 100 already counts as level 2. An
            // xp below the first threshold, negative included, returns the default level with
            // start 0.
            if (xp < levelEndXp) { return level; }
            level++;
        }
    }

    /// <summary>
    /// With colour-blind mode on, the colour-blind table is used and the normal table is never
    /// read.
    /// </summary>
    public Material[] GetPlayerMaterials(Int32 playerSlot)
    {
        Gladiabots.GladiabotsConfig.PlayerMaterialConfig colorBlindConfig;
        if (AccessibilityService.GetInstance().IsColorBlindModeEnabled())
        {
            // A slot missing from the table gives the Materials of default(PlayerMaterialConfig)
            // rather than an exception from the lookup.
            colorBlindConfig = CollectionUtil.GetOrDefault(SharedConfigManager.GetSingleton().AppConfig.ColorBlindPlayerMaterials, playerSlot, default(Gladiabots.GladiabotsConfig.PlayerMaterialConfig));
            return colorBlindConfig.Materials;
        }
        Gladiabots.GladiabotsConfig.PlayerMaterialConfig materialConfig;
        materialConfig = CollectionUtil.GetOrDefault(SharedConfigManager.GetInstance().AppConfig.PlayerMaterials, playerSlot, default(Gladiabots.GladiabotsConfig.PlayerMaterialConfig));
        return materialConfig.Materials;
    }

    /// <summary>
    /// Every Relay method has the same body, so the one chosen as a callback changes nothing about
    /// the result: each first updates Owner's league data and then passes the same response on.
    /// </summary>
    private sealed class LeaderboardRequest
    {
        internal Action<LeaderboardResponse> Callback;
        internal MatchResultReporter Owner;

        /// <summary>
        /// ApplyLeagueResult runs before the callback, so the callback already sees the owner
        /// updated from this response; a null Callback still gets that update.
        /// </summary>
        internal void RelayResult(LeaderboardResponse response)
        {
            Owner.ApplyLeagueResult(response.Seed, response.Level, response.MaxLevel, response.TimeStamp, response.PlayerCount);
            Callback?.Invoke(response);
        }

        internal void RelayCompletion(LeaderboardResponse response)
        {
            Owner.ApplyLeagueResult(response.Seed, response.Level, response.MaxLevel, response.TimeStamp, response.PlayerCount);
            Callback?.Invoke(response);
        }

        internal void RelayOutcome(LeaderboardResponse response)
        {
            Owner.ApplyLeagueResult(response.Seed, response.Level, response.MaxLevel, response.TimeStamp, response.PlayerCount);
            Callback?.Invoke(response);
        }

        internal void RelayMatch(LeaderboardResponse response)
        {
            Owner.ApplyLeagueResult(response.Seed, response.Level, response.MaxLevel, response.TimeStamp, response.PlayerCount);
            Callback?.Invoke(response);
        }

        internal void RelayWinner(LeaderboardResponse response)
        {
            Owner.ApplyLeagueResult(response.Seed, response.Level, response.MaxLevel, response.TimeStamp, response.PlayerCount);
            Callback?.Invoke(response);
        }

        internal void RelayScore(LeaderboardResponse response)
        {
            Owner.ApplyLeagueResult(response.Seed, response.Level, response.MaxLevel, response.TimeStamp, response.PlayerCount);
            Callback?.Invoke(response);
        }

        internal void RelayTime(LeaderboardResponse response)
        {
            Owner.ApplyLeagueResult(response.Seed, response.Level, response.MaxLevel, response.TimeStamp, response.PlayerCount);
            Callback?.Invoke(response);
        }

        internal void RelayHash(LeaderboardResponse response)
        {
            Owner.ApplyLeagueResult(response.Seed, response.Level, response.MaxLevel, response.TimeStamp, response.PlayerCount);
            Callback?.Invoke(response);
        }

        internal void RelaySlot(LeaderboardResponse response)
        {
            Owner.ApplyLeagueResult(response.Seed, response.Level, response.MaxLevel, response.TimeStamp, response.PlayerCount);
            Callback?.Invoke(response);
        }

        internal void RelayEvent(LeaderboardResponse response)
        {
            Owner.ApplyLeagueResult(response.Seed, response.Level, response.MaxLevel, response.TimeStamp, response.PlayerCount);
            Callback?.Invoke(response);
        }

        internal void RelayUpdate(LeaderboardResponse response)
        {
            Owner.ApplyLeagueResult(response.Seed, response.Level, response.MaxLevel, response.TimeStamp, response.PlayerCount);
            Callback?.Invoke(response);
        }

        internal void RelayFinish(LeaderboardResponse response)
        {
            Owner.ApplyLeagueResult(response.Seed, response.Level, response.MaxLevel, response.TimeStamp, response.PlayerCount);
            Callback?.Invoke(response);
        }
    }

    /// <summary>
    /// Does the same as LeaderboardRequest but for MatchCompletePayload; every Forward method
    /// applies the payload's league fields to Owner and then invokes Callback if one is set.
    /// </summary>
    private sealed class ForwardRelay
    {
        internal Action<MatchCompletePayload> Callback;
        internal MatchResultReporter Owner;

        /// <summary>
        /// Owner must be set before any Forward method runs, since each one calls into it
        /// unconditionally.
        /// </summary>
        internal void ForwardMatchStart(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardMatchUpdate(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardMatchEnd(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardScore(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardTimeout(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardCompletion(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardError(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardWinner(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardSlot(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardReconnect(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardSync(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardPause(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardResume(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }

        internal void ForwardLeave(MatchCompletePayload payload)
        {
            Owner.ApplyLeagueResult(payload.Seed, payload.Level, payload.MaxLevel, payload.TimeStamp, payload.PlayerCount);
            Callback?.Invoke(payload);
        }
    }

    private sealed partial class CreateMatchContext
    {
        /// <summary>
        /// Per-request settings kept next to the dialog handling; only ResolveDialogOption below
        /// reads anything in this class, and it reads none of these fields.
        /// </summary>
        internal MultiplayerMatch.MatchType Route;
        internal Match.GameMode Theme;
        internal string DialogKey;
        internal int Attempts;
        internal bool IsEnabled;
        internal bool IsBlocking;
        internal MatchResultReporter Owner;
        /// <summary>
        /// Static, so these cached delegates are shared by all CreateMatchContext instances; each
        /// is filled lazily on the first dialog of its kind.
        /// </summary>
        private static Action TournamentAction;
        private static Action UiAction;

        /// <summary>
        /// The return value tells the caller whether to go on. Only the "timeLeft" key gives false;
        /// any non-Custom code and any unknown key give true. showDialog controls only whether a
        /// dialog appears, never the returned value.
        /// </summary>
        internal bool ResolveDialogOption(DialogSystem.ResponseCode code, string messageKey, bool showDialog)
        {
            // Codes other than Custom fall straight through to the final return true.
            if (code != DialogSystem.ResponseCode.Custom)
            {

            }
            else
            {
                switch (messageKey)
                {
                    case "SecurityCodeDisclaimer":
                        {
                            // The dialog's action is ReportCategory4Progress; the method returns
                            // true whether or not the dialog was shown.
                            if (showDialog) DialogService.GetInstance().ShowDialog("UnrankedMatches", "Time",
                            null, null, ReportCategory4Progress, null, false, null, TextAnchor.MiddleCenter, true, DialogService.DialogStyle.Notice);
                            return true;
                        }

                    case "AIEditor":
                        {
                            if (showDialog)
                            {
                                // OpenLobbyWithExecutableNotice is both cached in TournamentAction
                                // and passed straight to ShowDialog as the dialog's action.
                                if (TournamentAction == null) TournamentAction = OpenLobbyWithExecutableNotice;
                                DialogService.GetInstance().ShowDialog("tournamentID", "#ffffff", null, null, OpenLobbyWithExecutableNotice, null, false, null, TextAnchor.LowerRight, false, DialogService.DialogStyle.Standard);
                            }
                            return true;
                        }

                    case "UI":
                        {
                            if (showDialog)
                            {
                                // Same pattern as the "AIEditor" case, using UiAction and
                                // OpenLobbyWithMatchNotice with an Alert-style dialog.
                                if (UiAction == null) UiAction = OpenLobbyWithMatchNotice;
                                DialogService.GetInstance().ShowDialog("'\"<>/\\:", "A610M", null, null, OpenLobbyWithMatchNotice, null, false, null, TextAnchor.LowerLeft, true, DialogService.DialogStyle.Alert);
                            }
                            return true;
                        }

                    case "timeLeft":
                        {
                            // This dialog is shown with no action attached, and this case alone
                            // returns false, whatever showDialog is.
                            if (showDialog) DialogService.GetInstance().ShowDialog("MatchListRefresh", "MissionDefeatCount", null, null, null, null, false, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.Alert);
                            return false;
                        }
                }
            }
            // Reached for every non-Custom code and for any Custom message key that the switch
            // does not list.
            return true;
        }
    }
}
