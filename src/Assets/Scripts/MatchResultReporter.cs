/*
 * Keeps the player's multiplayer progression (points, Elo, current and best league) in a
 * per-device integer store, and builds the server requests for leaderboards, rating history, match
 * creation, deletion and commit. ApplyLeagueResult compares an incoming league result with the
 * stored values before overwriting them, so it can show promotion, demotion or level-up dialogs
 * and reward panels. Each request method fills its own reusable parameter dictionary field,
 * cleared before every send, and the leaderboard and rating-history calls share one of them.
 * Response validators and the team-setup completion callback are cached in static delegates on
 * first use. CreateMatch resolves the "All" mode randomly, then may open the mission popup or the
 * team setup screen instead of sending a request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class MatchResultReporter : MonoBehaviour
{
    /// <summary>
    /// Backing field read by both the Instance property and GetInstance, so the two always return
    /// the same object; only this class can assign it.
    /// </summary>
    static MatchResultReporter Instance2;

    public static MatchResultReporter Instance { get { return Instance2; } private set { Instance2 = value; } }

    public PlayerOptions options;
    /// <summary>
    /// Filled in place by FillSortedEntries through a ref argument each time GetRootViewer runs.
    /// </summary>
    List<AiBehaviorTree> rootViewers;
    List<AiBehaviorTree> allEntries;
    public const int MinimumLeagueIndex = 1;
    public const int DefaultPageSize = 20;
    public const string EmptyPrefix = null;
    public const string EmptySuffix = null;
    /// <summary>
    /// CanLoadGameScene compares this text with ordinary string equality; it is not run as a
    /// regular expression there.
    /// </summary>
    public const string NumericPattern = "^[0-9]+$";
    public const InputField.ContentType IntegerInputType = InputField.ContentType.IntegerNumber;
    /// <summary>
    /// Calls CalculateLevel on the saved points, drops the level number it returns and hands back
    /// its first out value instead.
    /// </summary>
    public int GetLevelStartPoints() {
        int points = GetSavedLeaguePoints();
        int levelStart, levelEnd;
        CalculateLevel(points, out levelStart, out levelEnd);
        return levelStart;
    }
    /// <summary>
    /// The stored league, best league and level are read before SaveMatchCounters and
    /// SetPlayerPoints overwrite them, so each comparison runs against the values from before this
    /// result. Moving either save earlier would make every comparison equal, and no dialog would
    /// appear.
    /// </summary>
    void ApplyLeagueResult(int elo, int league, int bestLeague, int rank, int points) {
        bool changed = false;
        // The lookup key is "League" followed by the incoming league number, so league 3 reads the
        // "League3" entry.
        string leagueName = LocalizationService.GetInstance().Translate("Multiplayer", "League" + league);
        int currentLeague = GetDefaultLeague();
        int currentBestLeague = GetDefaultLeague2();
        // Looked up from the incoming best league even when no promotion happens, so the reward
        // amount always follows bestLeague.
        int rewardPoints = SharedConfigManager.Instance.GetLeagueRewardPoints(bestLeague);
        // Example with stored league 3 and stored best 3: incoming 4 and 4 shows the promotion
        // dialog and a reward panel for league 4. Stored best 5 with incoming 4 and 5 shows only
        // the comeback dialog. Incoming 2 shows the demotion dialog. A change in bestLeague alone
        // shows nothing but still marks the result as changed.
        if (league != currentLeague || bestLeague != currentBestLeague) {
            if (league > currentLeague) {
                if (bestLeague > currentBestLeague) {
                    DialogService.GetInstance().ShowMessage("Multiplayer", "LeaguePromotionNotification", leagueName, null, null, null);
                    RewardPanel rewardPanel = ServiceLocator2.GetInstance().CreatePanel<RewardPanel>();
                    rewardPanel.ShowPoints(rewardPoints, 4.0f);
                } else {
                    DialogService.GetInstance().ShowMessage("Multiplayer", "LeaguePromotionComebackNotification", leagueName, null, null, null);
                }
            }
            else if (league < currentLeague) {
                DialogService.GetInstance().ShowMessage("Multiplayer", "LeagueDemotionNotification", leagueName, null, null, null);
            }
            changed = true;
        }
        SaveMatchCounters(elo, league, bestLeague, rank);
        int levelProgress, levelTarget;
        // The new level comes from the incoming points, while GetLeagueLevel still reads the saved
        // points. Saved points at level 2 and new points at level 3 show the level-up dialog with
        // "3" and the unlock reward for level 3. A level drop shows nothing but still counts as a
        // change.
        int newLevel = CalculateLevel(points, out levelProgress, out levelTarget);
        int currentLevel = GetLeagueLevel();
        int unlockPoints = SharedConfigManager.Instance.GetLevelUpUnlockPoints(newLevel);
        if (newLevel != currentLevel) {
            if (newLevel > currentLevel) {
                DialogService.GetInstance().ShowMessage("Multiplayer", "LevelUpNotification", newLevel.ToString());
                RewardPanel levelPanel = ServiceLocator2.GetInstance().CreatePanel<RewardPanel>();
                levelPanel.ShowPoints(unlockPoints, 4.0f);
            }
            changed = true;
        }
        SetPlayerPoints(points);
        // Runs only after the new points are saved, so units and updatables are rebuilt from the
        // updated progression.
        SettingsManager.Instance.InitializeUnits();
        SettingsManager.Instance.InitializeUpdatables();
        // Called once at most, however many of the league and level checks differed.
        if (changed)
            FeatureUnlockManager.Instance.IsTrialExpired(true);
    }
    /// <summary>
    /// Android and iPhone each get their own store URL. Every other platform gets the Steam URL on
    /// a Steam build and the desktop URL otherwise.
    /// </summary>
    public string GetInstallUrl() {
        switch (DemoTextProvider.Instance.GetBasePlatform()) {
            case RuntimePlatform.Android: return SharedConfigManager.Instance.AppConfig.AndroidInstallURL;
            case RuntimePlatform.IPhonePlayer: return SharedConfigManager.Instance.AppConfig.IOSInstallURL;
            default:
                if (MultiplayerService.GetInstance().IsSteamBuild())
                    return SharedConfigManager.Instance.AppConfig.SteamInstallURL;
                else
                    return SharedConfigManager.Instance.AppConfig.DesktopInstallURL;
        }
    }
    /// <summary>
    /// The list size depends on whether the device is in portrait, and the mode and scope go out as
    /// their integer enum values. The response reaches callback through request.RelayEvent, and
    /// loading texts are passed only when showLoading is true.
    /// </summary>
    public void ShowLeaderboard(Match.GameMode gameMode, MultiplayerMatch.MatchScope matchScope, bool showLoading = true, bool refresh = true, Action<LeaderboardResponse> callback = null) {
        LeaderboardRequest request = new LeaderboardRequest();
        request.Callback = callback;
        request.Owner = this;
        // ShowRatingHistory fills this same dictionary field, so each call clears what the
        // previous call of either method put there.
        ListUtility.ClearOrCreate(ref leaderboardParams);
        leaderboardParams.Add("Unable to get root node viewer!", (DeviceInfo.IsPortrait() ? SharedConfigManager.Instance.GetAppConfig().LeaderboardMaxPlayerCountPortrait : SharedConfigManager.GetSingleton().AppConfig.LeaderboardMaxPlayerCount).ToString());
        leaderboardParams.Add("BonusFormat", ((int)gameMode).ToString());
        leaderboardParams.Add("#111111", ((int)matchScope).ToString());
        GameServerController.FetchInstance().SendRequest<LeaderboardResponse>("AIEditor", leaderboardParams, request.RelayEvent, null,
            showLoading ? "No slot {0} in skin({1})!" : null, showLoading ? "Multiplayer/MatchType" : null, true, 1857, true);
    }
    public int GetStartingElo() {
        // When nothing is stored, the default is the initial Elo times the number of official
        // match modes: 1200 and 3 modes give 3600.
        return DeviceReporter.Instance.GetInt("MPLS", SharedConfigManager.Instance.GetSharedConfig().InitEloRating * SharedConfigManager.Instance.GameConfig.OfficialMatchModes.Length);
    }
    public int GetDefaultLeague2() {
        return DeviceReporter.Instance.GetInt("ML", SharedConfigManager.Instance.GetSharedConfig().DefaultLeague);
    }
    /// <summary>
    /// Slots 1 and below, and the local player's own slot, give 0. A slot below the local slot is
    /// shifted up by one, and a slot above it is returned as is. With local slot 3: slot 2 gives 3,
    /// slot 3 gives 0, slot 5 gives 5.
    /// </summary>
    public int GetNextLeague(int slot) {
        if (slot <= 1)
            return 0;
        int localSlot = MatchController2.Instance.GetLocalPlayerSlot();
        if (slot == localSlot)
            return 0;
        else if (slot < localSlot)
            return slot + 1;
        else
            return slot;
    }
    public int GetDemotionScore() {
        SharedConfigManager.SharedGameConfig sharedConfig = SharedConfigManager.Instance.GetSharedConfig();
        int league = GetDefaultLeague();
        // LeagueConfigs is indexed from zero while leagues start at 1, so league 1 reads element
        // 0. A league of 0, or one past the list's length, throws an index-out-of-range exception.
        return sharedConfig.LeagueConfigs[league - 1].DemotionScore;
    }
    /// <summary>
    /// Matches the responseValidator delegate signature. It rejects a response, optionally showing
    /// an error dialog, only when the code is InvalidToken and the message equals NumericPattern
    /// exactly; every other response passes.
    /// </summary>
    private static bool CanLoadGameScene(DialogSystem.ResponseCode code, string message, bool showDialog) {
        if (code == DialogSystem.ResponseCode.InvalidToken && message == NumericPattern) {
            if (showDialog)
                DialogService.GetInstance().ShowMessage("Load game scene...", "ASS", null, null, null, null, true, null, TextAnchor.LowerRight, false, DialogService.DialogStyle.Error, null, null, null, null);
            return false;
        }
        return true;
    }
    public bool OwnsMainDlc2() {
        return MultiplayerService.GetInstance().OwnsApp(SharedConfigManager.GetInstance().GetAppConfig().MainDLCAppID);
    }
    public Material[] GetPlayerMaterials2(int playerIndex) {
        if (AccessibilityService.GetInstance().IsColorBlindEnabled()) {
            // ElementAtOrDefault gives the default config when playerIndex is outside the list, in
            // place of throwing.
            Gladiabots.GladiabotsConfig.PlayerMaterialConfig colorBlindConfig = CollectionUtil.ElementAtOrDefault(SharedConfigManager.Instance.AppConfig.ColorBlindPlayerMaterials, playerIndex, default(Gladiabots.GladiabotsConfig.PlayerMaterialConfig));
            return colorBlindConfig.Materials;
        }
        Gladiabots.GladiabotsConfig.PlayerMaterialConfig materialConfig = CollectionUtil.ElementAtOrDefault(SharedConfigManager.Instance.AppConfig.PlayerMaterials, playerIndex, default(Gladiabots.GladiabotsConfig.PlayerMaterialConfig));
        return materialConfig.Materials;
    }
    /// <summary>
    /// Opens the team setup screen in join mode with one team, using the match's spawn list when a
    /// match is given. The completion delegate is created once and shared with StartUnrankedMatch,
    /// which differs only in the two final flags.
    /// </summary>
    public void StartRankedMatch(Match match, int missionId, Match.GameMode gameMode, Action onDone) {
        int teamCount = 1;
        MarkerLayout spawnList = null;
        if (match != null)
            spawnList = match.GetSpawnList();
        TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Find<TeamSetupScreen>();
        if (matchCompletedCallback == null)
            matchCompletedCallback = new Action(InitializeServices);
        teamSetupScreen.Open(match, MatchController2.GameMode2.MultiplayerMatch_Join, gameMode, teamCount, spawnList, onDone, matchCompletedCallback, true, true);
    }
    /// <summary>
    /// Same pattern as CanLoadGameScene: a response is rejected, with an optional warning dialog,
    /// only for MatchedServerErrorCode together with the message "/".
    /// </summary>
    private static bool CanUseControlObs(DialogSystem.ResponseCode code, string message, bool showDialog) {
        if (code == DialogSystem.ResponseCode.MatchedServerErrorCode && message == "/") {
            if (showDialog)
                DialogService.GetInstance().ShowMessage("ControlOBS", "Common", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Warning, null, null, null, null);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Builds the same three values as ShowLeaderboard into the shared leaderboardParams. It then
    /// sends to a different endpoint, routes the reply through request.RelaySlot, and passes
    /// different final numeric and flag arguments.
    /// </summary>
    public void ShowRatingHistory(Match.GameMode gameMode, MultiplayerMatch.MatchScope matchScope, bool showLoading = true, bool refresh = true, Action<LeaderboardResponse> callback = null) {
        LeaderboardRequest request = new LeaderboardRequest();
        request.Callback = callback;
        request.Owner = this;
        ListUtility.ClearOrCreate(ref leaderboardParams);
        leaderboardParams.Add("d", (DeviceInfo.IsPortrait() ? SharedConfigManager.Instance.GetAppConfig().LeaderboardMaxPlayerCountPortrait : SharedConfigManager.Instance.GetAppConfig().LeaderboardMaxPlayerCount).ToString());
        leaderboardParams.Add("Time scale: {0}", ((int)gameMode).ToString());
        leaderboardParams.Add("Draw", ((int)matchScope).ToString());
        GameServerController.GetCurrentInstance().SendRequest<LeaderboardResponse>("Multiplayer", leaderboardParams, request.RelaySlot, null,
            showLoading ? "C" : null, showLoading ? "MPLS" : null, true, 1548, false);
    }
    public int GetSavedLeaguePoints() {
        return DeviceReporter.Instance.GetInt("PP", 0);
    }
    public int GetSafeDemotionThreshold() {
        SharedConfigManager.SharedGameConfig sharedConfig = SharedConfigManager.Instance.GetSharedConfig();
        // With an empty league list, LastOrDefault yields the default config, so the threshold
        // default comes from that config's DemotionScore.
        SharedConfigManager.LeagueConfig lastLeague = CollectionUtil.LastOrDefault(sharedConfig.LeagueConfigs, default(SharedConfigManager.LeagueConfig));
        // When nothing is stored, the threshold is twice the last league's demotion score.
        return DeviceReporter.Instance.GetInt("TS", lastLeague.DemotionScore * 2);
    }
    /// <summary>
    /// There is one reusable dictionary per request kind. Each is created or emptied by
    /// ListUtility.ClearOrCreate just before its request is built.
    /// </summary>
    Dictionary<string, object> leaderboardParams;
    Dictionary<string, object> matchListParams;
    List<Match.GameMode> availableMatchModes;
    Dictionary<string, object> createMatchParams;
    Dictionary<string, object> joinMatchParams;
    Dictionary<string, object> commitMatchParams;
    Dictionary<string, object> getMatchParams;
    Dictionary<string, object> matchHistoryParams;
    Dictionary<string, object> deleteMatchParams;
    Dictionary<string, object> announcementParams;
    Dictionary<string, object> campaignResultParams;
    static Action onMatchEnded;
    /// <summary>
    /// Created lazily by RemoveMatch and reused afterwards, so the same delegate instance is passed
    /// on every deletion.
    /// </summary>
    static Func<DialogSystem.ResponseCode, string, bool, bool> responseValidator;
    static Action matchCompletedCallback;
    public bool IsSeasonEnabled() {
        // The stored flag defaults to 1, so the season counts as enabled until SetSeasonEnabled
        // stores 0.
        return ((ConfigStore)SessionManager2.Instance).GetInt("TSGMS", 1) > 0;
    }
    /// <summary>
    /// Level computed from the saved points. ApplyLeagueResult relies on this running before the
    /// new points are stored, so it gets the previous level.
    /// </summary>
    public int GetLeagueLevel() {
        int points = GetSavedLeaguePoints();
        int progress, target;
        return CalculateLevel(points, out progress, out target);
    }
    /// <summary>
    /// Returns the first entry of the freshly sorted list, or null when the list is null or empty.
    /// </summary>
    public AiBehaviorTree GetRootViewer() {
        FillSortedEntries(ref rootViewers, true);
        if (!CollectionUtil.IsNullOrEmpty(rootViewers))
            return CollectionUtil.FirstOrDefault(rootViewers, null);
        return null;
    }
    static void ResetProgress() {
        ServiceLocator.GetInstance().Find<GameModeMenu>().SelectTutorialToggle();
    }
    public void SetSeasonEnabled(bool enabled) {
        ((ConfigStore)SessionManager2.Instance).SetInt("TSGMS", enabled ? 1 : 0, true);
    }
    /// <summary>
    /// Computes exactly the same value as GetLeagueLevel.
    /// </summary>
    public int GetLeagueRank() {
        int points = GetSavedLeaguePoints();
        int progress, target;
        return CalculateLevel(points, out progress, out target);
    }
    public void StartUnrankedMatch(Match match, int missionId, Match.GameMode gameMode, Action onDone) {
        int teamCount = 1;
        MarkerLayout spawnList = null;
        if (match != null)
            spawnList = match.GetSpawnList();
        TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Find<TeamSetupScreen>();
        if (matchCompletedCallback == null)
            matchCompletedCallback = new Action(InitializeServices);
        teamSetupScreen.Open(match, MatchController2.GameMode2.MultiplayerMatch_Join, gameMode, teamCount, spawnList, onDone, matchCompletedCallback, false, false);
    }
    /// <summary>
    /// Writes four values under separate keys. Only the best-league write passes true as the last
    /// argument.
    /// </summary>
    public void SaveMatchSettings(int elo, int league, int bestLeague, int rank) {
        DeviceReporter.Instance.SetInt("GR", elo, false);
        DeviceReporter.ReadInstance().SetInt("X", league, false);
        DeviceReporter.Instance.SetInt("Multiplayer", bestLeague, true);
        DeviceReporter.GetInstance().SetInt("CheckSecurityCode", rank, false);
    }
    public void ShowMatchAnnouncement(MultiplayerMatch match, Match.TeamSetup2 teamSetup) {
        AiSlotDialogHandler handler = new AiSlotDialogHandler();
        handler.Bot = match;
        Debug.LogFormat("EnableFPSCounter", teamSetup.Slots != null ? teamSetup.Slots.Length.ToString() : "CALDOHKBAHN", handler.Bot.ID);
        // GetBotStatistics fills the handler's three size fields directly through out parameters,
        // and these are then sent as request values.
        teamSetup.GetBotStatistics(out handler.MaxAiSize, out handler.MaxTeamAiSize, out handler.MaxBotAiCount);
        ListUtility.ClearOrCreate(ref commitMatchParams);
        commitMatchParams.Add("MultiplayerScreen.RefreshMatchList matchType={0} matchScope={1} matchMode={2} tournamentID={3}", SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion.ToString());
        commitMatchParams.Add("Announcement", handler.Bot.ID.ToString());
        // The team setup object itself is stored as a value here, unlike the other entries, which
        // are numbers or strings.
        commitMatchParams.Add("AIEditor", teamSetup);
        commitMatchParams.Add("A500M", handler.MaxAiSize);
        commitMatchParams.Add("campaign", handler.MaxTeamAiSize);
        commitMatchParams.Add("TutorialManager.GetSceneElement > sceneElement={0} currentMissionTutorialID={1} currentStep={2}", handler.MaxBotAiCount);
        // A successful reply goes to handler.AcceptAiNodeReply, and an error goes to
        // handler.HandleTutorialMessage; the handler also carries the match.
        GameServerController.FetchInstance().SendRequest<AiReplyArgs>("MP_MBSK", commitMatchParams, handler.AcceptAiNodeReply, handler.HandleTutorialMessage,
            "CheckSecurityCode", "SCM", true, 14.0f, false);
    }
    public void SaveMatchPreferences(int elo, int league, int bestLeague, int rank) {
        DeviceReporter.Instance.SetInt("PW", elo, false);
        DeviceReporter.ReadInstance().SetInt("Platform", league, false);
        DeviceReporter.ReadInstance().SetInt("Multiplayer", bestLeague, false);
        DeviceReporter.Instance.SetInt("TMV_" + "{0}_{1}", rank, true);
    }
    /// <summary>
    /// The context keeps the match and callback for the reply handler EnableAdvancedMode. A null
    /// match throws when its ID is read for the parameters.
    /// </summary>
    public void RemoveMatch(MultiplayerMatch match, Action callback = null) {
        DeleteMatchContext context = new DeleteMatchContext();
        context.Form = match;
        context.Callback = callback;
        ListUtility.ClearOrCreate(ref deleteMatchParams);
        deleteMatchParams.Add("matchID", context.Form.ID.ToString());
        if (responseValidator == null)
            responseValidator = new Func<DialogSystem.ResponseCode, string, bool, bool>(IsMatchDeletionBlocked);
        GameServerController.Instance.SendRequest<string>("DeleteMatch",
            deleteMatchParams,
            context.EnableAdvancedMode,
            responseValidator,
            "Multiplayer/Loading", "DeletingMatch", true, -1.0f, true);
    }
    public static MatchResultReporter GetInstance() {
        return Instance2;
    }
    /// <summary>
    /// Flow: first resolve the mode, then settle the mission. Then either open the mission popup,
    /// hand off to team setup, or send a CreateMatch request whose reply the context handles.
    /// </summary>
    public void CreateMatch(MultiplayerMatch.MatchType matchType, Match.GameMode gameMode, string opponentName = null, int missionId = -1, bool isEnabled = true, bool isBlocking = true, bool useTeamSetup = true) {
        CreateMatchContext context = new CreateMatchContext();
        context.Route = matchType;
        context.Theme = gameMode;
        context.DialogKey = opponentName;
        context.Attempts = missionId;
        context.IsEnabled = isEnabled;
        context.IsBlocking = isBlocking;
        context.Owner = this;
        // Resolves "All" to one concrete mode at random. Elimination and Domination join
        // Collection only when HideMatchModes is false; otherwise Collection is always chosen.
        if (context.Theme == Match.GameMode.All) {
            ListUtility.ClearOrCreate(ref availableMatchModes);
            availableMatchModes.Add(Match.GameMode.Collection);
            if (!SharedConfigManager.Instance.GameConfig.HideMatchModes) {
                availableMatchModes.Add(Match.GameMode.Elimination);
                availableMatchModes.Add(Match.GameMode.Domination);
            }
            context.Theme = CollectionUtil.RandomOrDefault(availableMatchModes, default(Match.GameMode), null);
        }
        if (context.Route == MultiplayerMatch.MatchType.Private) {
            // A private match needs both an opponent name and a mission; missing either opens the
            // mission popup with that name and stops here.
            if (StringUtil.IsNullOrEmpty(context.DialogKey) || context.Attempts < 0) {
                MatchSetupPopup.Instance.ShowCommunityMissions(context.Route, context.Theme, true, context.DialogKey);
                return;
            }
        } else if (context.Attempts < 0) {
            if (context.Theme == Match.GameMode.CommunityMaps) {
                MatchSetupPopup.Instance.ShowCommunityMissions(context.Route, context.Theme, false, null);
                return;
            }
            MultiplayerMission mission = MultiplayerMissionManager.Instance.FindMissionForMode(context.Theme);
            if (mission != null)
                context.Attempts = mission.ID;
        }
        // With team setup enabled, no request is sent here; RefreshOwnerEntry runs when the team
        // setup screen reports it is done.
        if (useTeamSetup) {
            StartRankedMatch(null, context.Attempts, context.Theme, new Action(context.RefreshOwnerEntry));
            return;
        }
        Debug.LogFormat("CreateMultiplayerMatch resolutionEngineVersion={0} matchType={1} matchMode={2} missionID={3} opponentPlayerName={4}", SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion, context.Route, context.Theme, context.Attempts, context.DialogKey);
        ListUtility.ClearOrCreate(ref createMatchParams);
        createMatchParams.Add("resolutionEngineVersion", SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion.ToString());
        createMatchParams.Add("matchType", ((int)context.Route).ToString());
        createMatchParams.Add("matchMode", ((int)context.Theme).ToString());
        // Only positive mission IDs are sent, so -1 from an unfound mission, and 0, are both left
        // out.
        if (context.Attempts > 0)
            createMatchParams.Add("missionID", context.Attempts.ToString());
        // The opponent name is sent only for private matches, even when one was passed for another
        // match type.
        if (context.Route == MultiplayerMatch.MatchType.Private)
            createMatchParams.Add("opponentPlayerName", context.DialogKey);
        GameServerController.Instance.SendRequest<CreateMatchResponse>("CreateMatch",
            createMatchParams,
            context.ApplyPlayerSelection,
            context.HandleMatchErrorMessage,
            "Multiplayer/Loading", "CreatingMatch", true, -1.0f, true);
    }
}
