/*
 * Collects client-side helpers for the multiplayer flow: game-server requests, locally saved
 * counters, player colors and materials, and lookup of stored AI entries. Every request method
 * follows one pattern. It builds a small handler object that holds the caller's callback and
 * context, clears a reused parameter dictionary field, fills it with string values, and passes it
 * to GameServerController's SendCommand with a handler method as the success callback. Counters
 * and version strings are read from and written to DeviceReporter under short keys, and shared
 * config supplies the defaults. Slot-based lookups first pass the index through
 * NormalizeSlotIndex, and AI entries come from a store chosen by the current game mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Gladiabots;

public partial class MatchResultReporter : MonoBehaviour
{
	/// <summary>
	/// Every construction overwrites the static Instance, so the most recently created reporter is
	/// the one that Instance returns.
	/// </summary>
	public MatchResultReporter()
	{
		Instance = this;
	}

	/// <summary>
	/// Writes Instance2, which is a separate static from the Instance set by the constructor.
	/// </summary>
	private static void SetInstance(MatchResultReporter value)
	{
		Instance2 = value;
	}

	/// <summary>
	/// The slot index is normalized before the material lookup, so the local player always maps to
	/// index 1. The result is the same as GetMaterialsForSlot.
	/// </summary>
	public Material[] GetMaterialsForIndex(int slotIndex)
	{
		int num = this.NormalizeSlotIndex(slotIndex);
		return this.GetPlayerMaterials2(num);
	}

	/// <summary>
	/// CalculateLevel derives both bounds of the level that contains the saved league points. Only
	/// the upper bound is returned, and levelStart is discarded.
	/// </summary>
	public int GetLevelEndPoints()
	{
		int points = this.GetSavedLeaguePoints();
		int levelStart;
		int levelEnd;
		this.CalculateLevel(points, out levelStart, out levelEnd);
		return levelEnd;
	}

	private static void InitializeServices()
	{
		ServiceLocator.Get().Register<MultiplayerScreen>();
	}

	/// <summary>
	/// The list is passed by ref because ListUtility.Reset may replace it. Entries are appended in
	/// store order, and Sort uses AiBehaviorTree's default comparison only when sort is true.
	/// </summary>
	public void FillSortedEntries(ref List<AiBehaviorTree> entries, bool sort = true)
	{
		ListUtility.Reset<AiBehaviorTree>(ref entries, (IEnumerable<AiBehaviorTree>)null);
		Initializer<AiBehaviorTree> store = this.GetActiveEntryStore();
		entries.AddRange((IEnumerable<AiBehaviorTree>)store.GetAll());
		if (sort)
		{
			entries.Sort();
		}
	}

	/// <summary>
	/// In Tutorial mode the entries come from SingletonHolder.Instance. In every other mode they
	/// come from AIStorageManager.Instance, so the lookups below follow the mode that is active
	/// when they are called.
	/// </summary>
	public Initializer<AiBehaviorTree> GetActiveEntryStore()
	{
		MatchController2.GameMode2 gameMode = MatchController2.Instance.GameMode;
		if (gameMode == MatchController2.GameMode2.Tutorial)
		{
			return SingletonHolder.Instance;
		}
		return AIStorageManager.Instance;
	}

	/// <summary>
	/// Asks DeviceReporter to refresh the data cached under the same command name that
	/// RequestLeaderboard sends.
	/// </summary>
	public void RefreshLeaderboardPlayers()
	{
		((Initializer<ColorPalette.PlayerStat>)DeviceReporter.Instance).Refresh("GetLeaderboardPlayers", false, false, false);
	}

	/// <summary>
	/// leaderboardParams is a field that is cleared and refilled on each call rather than a fresh
	/// dictionary. The request's Owner is set so that RelayScore can reach this reporter. When
	/// showSpinner is false, both loading text keys are null.
	/// </summary>
	public void RequestLeaderboard(Match.GameMode _matchMode, MultiplayerMatch.MatchScope _matchScope, bool showSpinner = true, bool useCache = true, Action<MatchResultReporter.LeaderboardResponse> _onSuccess = null)
	{
		MatchResultReporter.LeaderboardRequest leaderboardRequest = new MatchResultReporter.LeaderboardRequest();
		leaderboardRequest.Callback = _onSuccess;
		leaderboardRequest.Owner = this;
		ListUtility.Reset<string, object>(ref this.leaderboardParams, null);
		// Portrait devices send the portrait-specific player cap, and all other devices send
		// LeaderboardMaxPlayerCount. Enum values are sent as their integer strings.
		this.leaderboardParams.Add("maxPlayerCount", ((!DeviceInfo.IsPortrait()) ? SharedConfigManager.Instance.AppConfig.LeaderboardMaxPlayerCount : SharedConfigManager.Instance.AppConfig.LeaderboardMaxPlayerCountPortrait).ToString());
		this.leaderboardParams.Add("matchMode", ((int)_matchMode).ToString());
		this.leaderboardParams.Add("matchScope", ((int)_matchScope).ToString());
		GameServerController.Instance.SendCommand<MatchResultReporter.LeaderboardResponse>("GetLeaderboardPlayers", this.leaderboardParams, new Action<MatchResultReporter.LeaderboardResponse>(leaderboardRequest.RelayScore), null, (!showSpinner) ? null : "Multiplayer/Loading", (!showSpinner) ? null : "LeaderboardRefresh", true, -1f, true);
	}

	public int GetTournamentLeague()
	{
		// The saved value is read under its key, and the primary config's DefaultLeague is used
		// when nothing has been stored.
		return DeviceReporter.GetInstance().GetInt("TournamentRegistrationDisclaimer", SharedConfigManager.GetSingleton().LoadPrimaryConfig().DefaultLeague);
	}

	/// <summary>
	/// Leagues are treated as 1-based, so league 1 reads LeagueConfigs[0]. A stored league of 0 or
	/// below, or one above the number of configs, would index outside the array.
	/// </summary>
	public int GetPromotionScore()
	{
		SharedConfigManager.SharedGameConfig sharedGameConfig = SharedConfigManager.Instance.GetSharedConfig();
		int num = this.GetDefaultLeague();
		return sharedGameConfig.LeagueConfigs[num - 1].PromotionScore;
	}

	public int GetTotalInitialRating()
	{
		// The fallback total is the initial rating multiplied by the number of official match
		// modes. For example, a rating of 1000 with 3 modes gives 3000.
		return DeviceReporter.ReadInstance().GetInt("#111111", SharedConfigManager.GetInstance().GetSharedConfig().InitEloRating * SharedConfigManager.GetInstance().GameConfig.OfficialMatchModes.Length);
	}

	/// <summary>
	/// The match ID is kept on the handler as SlotIndex so that both the success callback and
	/// HandleInvalidMatchId can see which match was requested.
	/// </summary>
	public void RequestMatchPlayerConfig(int matchID, Action<Match.TeamSetup2> _onSuccess = null)
	{
		MatchResultReporter.DialogHandlers dialogHandlers = new MatchResultReporter.DialogHandlers();
		dialogHandlers.ChangeHandler = _onSuccess;
		dialogHandlers.SlotIndex = matchID;
		Debug.LogFormat("GetMultiplayerMatchPlayerConfig: matchID={0}", new object[]
		{
			dialogHandlers.SlotIndex
		});
		ListUtility.Reset<string, object>(ref this.announcementParams, null);
		this.announcementParams.Add("matchID", dialogHandlers.SlotIndex.ToString());
		GameServerController.Instance.SendCommand<MatchResultReporter.MatchConfigResponse>("GetMatchPlayerConfig", this.announcementParams, new Action<MatchResultReporter.MatchConfigResponse>(dialogHandlers.RaiseSelectionChanged), new Func<DialogSystem.ResponseCode, string, bool, bool>(dialogHandlers.HandleInvalidMatchId), "Multiplayer/Loading", "DownloadingAIs", true, -1f, true);
	}

	/// <summary>
	/// Searches the icon list linearly by exact name and returns the first match. When no name
	/// matches, it logs a warning and returns the sprite of a randomly chosen icon, with a default
	/// icon struct passed as GetRandomItem's fallback.
	/// </summary>
	public Sprite GetPlayerIconSpriteOrDefault(string _name)
	{
		for (int i = 0; i < SharedConfigManager.Instance.AppConfig.PlayerIcons.Length; i++)
		{
			GladiabotsConfig.PlayerIconConfig playerIconConfig = SharedConfigManager.Instance.AppConfig.PlayerIcons[i];
			if (playerIconConfig.Name == _name)
			{
				return playerIconConfig.Sprite;
			}
		}
		Debug.LogWarningFormat("Unable to find '{0}' player icon, falling back to default!", new object[]
		{
			_name
		});
		GladiabotsConfig.PlayerIconConfig[] playerIcons = SharedConfigManager.Instance.AppConfig.PlayerIcons;
		GladiabotsConfig.PlayerIconConfig playerIconConfig2 = default(GladiabotsConfig.PlayerIconConfig);
		return CollectionUtil.GetRandomItem<GladiabotsConfig.PlayerIconConfig>(playerIcons, playerIconConfig2).Sprite;
	}

	/// <summary>
	/// Uses the same name search and random fallback as GetPlayerIconSpriteOrDefault, reached
	/// through the GetInstance accessor.
	/// </summary>
	public Sprite GetPlayerIconSprite(string name)
	{
		for (int i = 0; i < SharedConfigManager.GetInstance().AppConfig.PlayerIcons.Length; i++)
		{
			GladiabotsConfig.PlayerIconConfig playerIconConfig = SharedConfigManager.GetInstance().AppConfig.PlayerIcons[i];
			if (playerIconConfig.Name == name)
			{
				return playerIconConfig.Sprite;
			}
		}
		string format = "GameLaunch";
		object[] array = new object[1];
		array[0] = name;
		Debug.LogWarningFormat(format, array);
		GladiabotsConfig.PlayerIconConfig[] playerIcons = SharedConfigManager.Instance.GetAppConfig().PlayerIcons;
		GladiabotsConfig.PlayerIconConfig playerIconConfig2 = default(GladiabotsConfig.PlayerIconConfig);
		return CollectionUtil.GetRandomItem<GladiabotsConfig.PlayerIconConfig>(playerIcons, playerIconConfig2).Sprite;
	}

	/// <summary>
	/// Reads the league stored under "MPL", which SaveMatchCounters writes. The shared config's
	/// DefaultLeague is used until a value has been saved.
	/// </summary>
	public int GetDefaultLeague()
	{
		return DeviceReporter.Instance.GetInt("MPL", SharedConfigManager.Instance.GetSharedConfig().DefaultLeague);
	}

	/// <summary>
	/// Has the same shape as RequestMatchList but sends the "CoverSpot" command with its own
	/// parameter keys. Unlike that method, it passes useCache, a 622 value and false through to
	/// SendCommand, and it routes success through ForwardSync.
	/// </summary>
	public void RequestCoverSpot(MultiplayerMatch.MatchType _matchType, MultiplayerMatch.MatchScope _matchScope, int tournamentID = -1, Action<MatchResultReporter.MatchCompletePayload> _onSuccess = null, Func<DialogSystem.ResponseCode, string, bool, bool> _onFailure = null, bool showSpinner = true, bool useCache = true)
	{
		MatchResultReporter.ForwardRelay forwardRelay = new MatchResultReporter.ForwardRelay();
		forwardRelay.Callback = _onSuccess;
		forwardRelay.Owner = this;
		ListUtility.Reset<string, object>(ref this.matchListParams, null);
		this.matchListParams.Add("LoadingAI", SharedConfigManager.GetInstance().GameConfig.ResolutionEngineVersion.ToString());
		this.matchListParams.Add("AIEditor", ((int)_matchType).ToString());
		this.matchListParams.Add("0", ((int)_matchScope).ToString());
		// The tournament parameter is attached only for tournament matches whose ID is greater
		// than 1.
		if (_matchType == MultiplayerMatch.MatchType.Tournament && tournamentID > 1)
		{
			this.matchListParams.Add("DM", tournamentID.ToString());
		}
		GameServerController.GetSharedInstance().SendCommand<MatchResultReporter.MatchCompletePayload>("CoverSpot", this.matchListParams, new Action<MatchResultReporter.MatchCompletePayload>(forwardRelay.ForwardSync), _onFailure, (!showSpinner) ? null : "DisplayAIList", (!showSpinner) ? null : "ChangeAccountDisclaimer", useCache, 622f, false);
	}

	/// <summary>
	/// The caller's optional _onFailure is handed straight to SendCommand, while success goes
	/// through ForwardRelay.ForwardSlot, which has Owner set to this reporter.
	/// </summary>
	public void RequestMatchList(MultiplayerMatch.MatchType _matchType, MultiplayerMatch.MatchScope _matchScope, int tournamentID = -1, Action<MatchResultReporter.MatchCompletePayload> _onSuccess = null, Func<DialogSystem.ResponseCode, string, bool, bool> _onFailure = null, bool showSpinner = true, bool useCache = true)
	{
		MatchResultReporter.ForwardRelay forwardRelay = new MatchResultReporter.ForwardRelay();
		forwardRelay.Callback = _onSuccess;
		forwardRelay.Owner = this;
		ListUtility.Reset<string, object>(ref this.matchListParams, null);
		this.matchListParams.Add("resolutionEngineVersion", SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion.ToString());
		this.matchListParams.Add("matchType", ((int)_matchType).ToString());
		this.matchListParams.Add("matchScope", ((int)_matchScope).ToString());
		// The tournament ID is included only for tournament matches with a positive ID. The
		// default of -1 leaves it out.
		if (_matchType == MultiplayerMatch.MatchType.Tournament && tournamentID > 0)
		{
			this.matchListParams.Add("tournamentID", tournamentID.ToString());
		}
		GameServerController.Instance.SendCommand<MatchResultReporter.MatchCompletePayload>("GetMatchList", this.matchListParams, new Action<MatchResultReporter.MatchCompletePayload>(forwardRelay.ForwardSlot), _onFailure, (!showSpinner) ? null : "Multiplayer/Loading", (!showSpinner) ? null : "MatchListRefresh", useCache, -1f, true);
	}

	/// <summary>
	/// Writes four counters in one call. The league goes to "MPL", the same key GetDefaultLeague
	/// reads.
	/// </summary>
	public void SaveMatchCounters(int oneStarScore, int league, int matchLevel, int tournamentScore)
	{
		DeviceReporter.Instance.SetInt("MPLS", oneStarScore, true);
		DeviceReporter.Instance.SetInt("MPL", league, true);
		DeviceReporter.Instance.SetInt("ML", matchLevel, true);
		DeviceReporter.Instance.SetInt("TS", tournamentScore, true);
	}

	/// <summary>
	/// Normalizes the slot so that the local player gets color index 1, then resolves the
	/// configured color name.
	/// </summary>
	public Color GetPlayerColor(int aiidx)
	{
		int num = this.NormalizeSlotIndex(aiidx);
		return this.ParsePlayerColor(num);
	}

	/// <summary>
	/// Uses the same normalization and color lookup as GetPlayerColor.
	/// </summary>
	public Color GetTeamColor(int aiidx)
	{
		int num = this.NormalizeSlotIndex(aiidx);
		return this.ParsePlayerColor(num);
	}

	/// <summary>
	/// The callback is kept on the request object, and the resolution step is sent under "time".
	/// </summary>
	public void SubmitCampaignMissionResult(Match.GameMode _matchMode, int _missionID, int _chapter, int _level, long _resolutionStep, int _playerScore, int _cpuScore, bool useCache = true, Action<string> _onSuccess = null)
	{
		MatchResultReporter.CampaignResultRequest campaignResultRequest = new MatchResultReporter.CampaignResultRequest();
		campaignResultRequest.ValueHandler = _onSuccess;
		ListUtility.Reset<string, object>(ref this.campaignResultParams, null);
		this.campaignResultParams.Add("matchMode", EnumConverter.ToIntString<Match.GameMode>(_matchMode));
		this.campaignResultParams.Add("missionID", _missionID.ToString());
		this.campaignResultParams.Add("chapter", _chapter.ToString());
		this.campaignResultParams.Add("level", _level.ToString());
		this.campaignResultParams.Add("time", _resolutionStep.ToString());
		this.campaignResultParams.Add("playerScore", _playerScore.ToString());
		this.campaignResultParams.Add("cpuScore", _cpuScore.ToString());
		// Caching is turned off when demo mode is enabled and the device is not connected. In
		// every other case useCache is passed through.
		GameServerController.Instance.SendCommand<string>("SetCampaignMissionResult", this.campaignResultParams, new Action<string>(campaignResultRequest.NotifyThirteenth), null, null, null, useCache && !(DemoController.Instance.IsEnabled() && !DeviceInfo.IsConnected()), -1f, true);
	}

	public bool IsMainDlcOwned()
	{
		return MultiplayerService.Get().IsDlcOwned(SharedConfigManager.Instance.AppConfig.MainDLCAppID);
	}

	public bool OwnsMainDlc()
	{
		return MultiplayerService.Get().IsDlcOwned(SharedConfigManager.Instance.AppConfig.MainDLCAppID);
	}

	/// <summary>
	/// Fits the failure-callback signature that SendCommand takes. It returns true only for
	/// STATUS_ERROR with the error string "DM", and shows the error popup only when asked to. Any
	/// other code or error returns false.
	/// </summary>
	private static bool IsMatchDeletionBlocked(DialogSystem.ResponseCode _responseCode, string _error, bool _showErrorPopup)
	{
		if (_responseCode != DialogSystem.ResponseCode.STATUS_ERROR)
		{
			return false;
		}
		if (_error != null)
		{
			if (_error == "DM")
			{
				if (_showErrorPopup)
				{
					DialogService.Get().ShowMessage("Multiplayer", "CannotDeleteMatchError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The color name is taken from PlayerColorNames at the given index, with null passed as the
	/// out-of-range fallback. The result starts as default(Color), transparent black, and is
	/// returned as TryGetColor leaves it.
	/// </summary>
	public Color ParsePlayerColor(int _index)
	{
		Color result = default(Color);
		string key = CollectionUtil.GetItemAtIndex<string>(SharedConfigManager.Instance.AppConfig.PlayerColorNames, _index, null);
		AccessibilityService.Get().TryGetColor(key, ref result, true);
		return result;
	}

	private void InitializeLists()
	{
		new List<Match.TeamSlot>();
		new List<GameServerController.AnnouncementData>();
		new List<MatchResultReporter.EntryListA>();
		new List<MatchResultReporter.BotRecord>();
		new List<MatchResultReporter.EntryListC>();
	}

	/// <summary>
	/// Stores the value under "PP" with the same trailing true flag that the other counter writes
	/// use.
	/// </summary>
	public void SetPlayerPoints(int playerPoints)
	{
		DeviceReporter.Instance.SetInt("PP", playerPoints, true);
	}

	/// <summary>
	/// The handler keeps the match, the ownership flag and this reporter, so that
	/// CommitPrivateSelection and HandleJoinMessage can act on the server reply.
	/// </summary>
	public void JoinMultiplayerMatch(MultiplayerMatch match, bool isLocalOwner = false)
	{
		MatchResultReporter.FriendInviteHandler friendInviteHandler = new MatchResultReporter.FriendInviteHandler();
		friendInviteHandler.Target = match;
		friendInviteHandler.IsLocalOwner = isLocalOwner;
		friendInviteHandler.Owner = this;
		Debug.LogFormat("JoinMultiplayerMatch: matchID={0}", new object[]
		{
			friendInviteHandler.Target.ID
		});
		ListUtility.Reset<string, object>(ref this.joinMatchParams, null);
		this.joinMatchParams.Add("resolutionEngineVersion", SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion.ToString());
		this.joinMatchParams.Add("matchID", friendInviteHandler.Target.ID.ToString());
		GameServerController.Instance.SendCommand<MatchResultReporter.JoinMatchResponse>("JoinMatch", this.joinMatchParams, new Action<MatchResultReporter.JoinMatchResponse>(friendInviteHandler.CommitPrivateSelection), new Func<DialogSystem.ResponseCode, string, bool, bool>(friendInviteHandler.HandleJoinMessage), "Multiplayer/Loading", "JoiningMatch", true, -1f, true);
	}

	/// <summary>
	/// Remaps a server slot so that the local player becomes 1. Slots below the local one shift up
	/// by one, slots above it are unchanged, and any value of 0 or below returns 0. For example,
	/// with local slot 3, slots 1, 2, 3 and 4 become 2, 3, 1 and 4.
	/// </summary>
	public int NormalizeSlotIndex(int slotIndex)
	{
		if (slotIndex <= 0)
		{
			return 0;
		}
		int localSlot = MatchController2.Instance.GetLocalPlayerSlot();
		if (slotIndex == localSlot)
		{
			return 1;
		}
		if (slotIndex < localSlot)
		{
			return slotIndex + 1;
		}
		return slotIndex;
	}

	/// <summary>
	/// Entries are loaded unsorted into the reused allEntries field and grouped with
	/// GetGroupKey(false). excluded is skipped by reference identity, and each group list keeps
	/// store order. The sort argument is not consulted.
	/// </summary>
	public void GroupEntriesByKey(ref Dictionary<string, List<AiBehaviorTree>> groups, bool sort = true, AiBehaviorTree excluded = null)
	{
		ListUtility.Reset<string, List<AiBehaviorTree>>(ref groups, null);
		this.FillSortedEntries(ref this.allEntries, false);
		for (int i = 0; i < this.allEntries.Count; i++)
		{
			AiBehaviorTree entry = this.allEntries[i];
			if ((object)entry == (object)excluded)
			{
				continue;
			}
			string key = entry.GetGroupKey(false);
			if (!CollectionUtil.HasKey<string, List<AiBehaviorTree>>(groups, key, null, false))
			{
				groups[key] = new List<AiBehaviorTree>();
			}
			groups[key].Add(entry);
		}
	}

	/// <summary>
	/// Differs from GroupEntriesByKey only in loading sorted entries and using GetGroupKey(true),
	/// so each group list ends up in sorted order.
	/// </summary>
	public void GroupEntriesByKeySorted(ref Dictionary<string, List<AiBehaviorTree>> groups, bool sort = true, AiBehaviorTree excluded = null)
	{
		ListUtility.Reset<string, List<AiBehaviorTree>>(ref groups, null);
		this.FillSortedEntries(ref this.allEntries, true);
		for (int i = 0; i < this.allEntries.Count; i++)
		{
			AiBehaviorTree entry = this.allEntries[i];
			if ((object)entry == (object)excluded)
			{
				continue;
			}
			string key = entry.GetGroupKey(true);
			if (!CollectionUtil.HasKey<string, List<AiBehaviorTree>>(groups, key, null, false))
			{
				groups[key] = new List<AiBehaviorTree>();
			}
			groups[key].Add(entry);
		}
	}

	/// <summary>
	/// The name lookup runs against whichever store GetActiveEntryStore selects for the current
	/// game mode.
	/// </summary>
	public AiBehaviorTree FindEntryByName(string entryName)
	{
		AiBehaviorTree entry = null;
		Initializer<AiBehaviorTree> store = this.GetActiveEntryStore();
		entry = store.FindByName(entryName, false);
		return entry;
	}

	/// <summary>
	/// Returns true when the version stored under "UGV" differs from Application.version, including
	/// when nothing has been stored. When the two are equal it shows the unsupported-version error,
	/// and confirming that dialog runs OnUnsupportedVersionConfirmed.
	/// </summary>
	public bool IsGameVersionUnsupported()
	{
		string savedVersion = DeviceReporter.Instance.GetString("UGV", null);
		bool differs = Application.version != savedVersion;
		if (!differs)
		{
			DialogService.Get().ShowMessage("Common", "UnsupportedGameVersionError", null, null, new Action(this.OnUnsupportedVersionConfirmed), null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
		}
		return differs;
	}

	/// <summary>
	/// Writes the running version under "UGV", the key that IsGameVersionUnsupported compares
	/// against.
	/// </summary>
	public void SaveGameVersion()
	{
		DeviceReporter.Instance.SetString("UGV", Application.version, true);
	}

	/// <summary>
	/// All the flags and the match ID (kept as ScreenId) travel on the handler, so SpawnBotForSquad
	/// and HandleMultiplayerErrorMessage see the values from this call.
	/// </summary>
	public void RequestMatch(int matchID, MultiplayerMatch.MatchScope matchScope = MultiplayerMatch.MatchScope.All, bool applyOverride = true, bool activeFlag = true, bool forceFlag = false, bool isBound = true)
	{
		MatchResultReporter.ActionHandlerSet actionHandlerSet = new MatchResultReporter.ActionHandlerSet();
		actionHandlerSet.BotKind = matchScope;
		actionHandlerSet.IsBound = isBound;
		actionHandlerSet.ApplyOverride = applyOverride;
		actionHandlerSet.ActiveFlag = activeFlag;
		actionHandlerSet.ForceFlag = forceFlag;
		actionHandlerSet.ScreenId = matchID;
		Debug.LogFormat("GetMultiplayerMatch: matchID={0}", new object[]
		{
			actionHandlerSet.ScreenId
		});
		ListUtility.Reset<string, object>(ref this.getMatchParams, null);
		this.getMatchParams.Add("resolutionEngineVersion", SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion.ToString());
		this.getMatchParams.Add("matchID", actionHandlerSet.ScreenId.ToString());
		GameServerController.Instance.SendCommand<MatchResultReporter.BotDefinition>("GetMatch", this.getMatchParams, new Action<MatchResultReporter.BotDefinition>(actionHandlerSet.SpawnBotForSquad), new Func<DialogSystem.ResponseCode, string, bool, bool>(actionHandlerSet.HandleMultiplayerErrorMessage), "Multiplayer/Loading", "DownloadingMatch", true, -1f, true);
	}

	/// <summary>
	/// The disclaimer appears only while tutorial mode 1 is incomplete and the "TDWC" counter is
	/// below 1. Storing 1 afterwards means it shows at most once.
	/// </summary>
	public bool EnsureTutorialCompleted(Action onContinue = null)
	{
		if (!TutorialMissionManager.Instance.IsModeCompleted(1) && LocalizationKeyProvider.Instance.GetInt("TDWC", 0) < 1)
		{
			DialogService dialogService = DialogService.Get();
			// The ResetProgress delegate is created on first use and cached in onMatchEnded, so
			// later calls reuse the same instance.
			if (onMatchEnded == null)
			{
				onMatchEnded = new Action(ResetProgress);
			}
			// In this branch onContinue is only handed to the dialog and is not invoked directly,
			// and the method returns false. Otherwise onContinue runs immediately and the method
			// returns true.
			dialogService.ShowMessage("Tutorial", "BasicTrainingDisclaimer", null, null, onMatchEnded, onContinue, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Warning, null, null, null, null);
			LocalizationKeyProvider.Instance.StoreInt("TDWC", 1, true);
			return false;
		}
		if (onContinue != null)
		{
			onContinue();
		}
		return true;
	}

	public void SaveMatchListRefresh()
	{
		// Stores the running version under "MatchListRefresh", the same name RequestMatchList uses
		// as its spinner text key.
		DeviceReporter.Instance.SetString("MatchListRefresh", Application.version, true);
	}

	/// <summary>
	/// Returns the same result as GetMaterialsForIndex.
	/// </summary>
	public Material[] GetMaterialsForSlot(int slotIndex)
	{
		int num = this.NormalizeSlotIndex(slotIndex);
		return this.GetPlayerMaterials2(num);
	}

	/// <summary>
	/// A missing Slots array is logged as "NULL" instead of a length.
	/// </summary>
	public void CommitMultiplayerMatch(MultiplayerMatch match, Match.TeamSetup2 playerConfig)
	{
		MatchResultReporter.AiSlotDialogHandler aiSlotDialogHandler = new MatchResultReporter.AiSlotDialogHandler();
		aiSlotDialogHandler.Bot = match;
		Debug.LogFormat("CommitMultiplayerMatch: matchID={0} playerConfig teamSize={1}", new object[]
		{
			aiSlotDialogHandler.Bot.ID,
			(playerConfig.Slots != null) ? playerConfig.Slots.Length.ToString() : "NULL"
		});
		// GetBotStatistics fills the handler's size fields. They are sent to the server and also
		// stay on the handler for ConfirmAiNodeSelection and HandleAiLimitAction.
		playerConfig.GetBotStatistics(out aiSlotDialogHandler.MaxAiSize, out aiSlotDialogHandler.MaxTeamAiSize, out aiSlotDialogHandler.MaxBotAiCount);
		ListUtility.Reset<string, object>(ref this.commitMatchParams, null);
		this.commitMatchParams.Add("resolutionEngineVersion", SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion.ToString());
		this.commitMatchParams.Add("matchID", aiSlotDialogHandler.Bot.ID.ToString());
		this.commitMatchParams.Add("playerConfig", playerConfig);
		this.commitMatchParams.Add("maxAISize", aiSlotDialogHandler.MaxAiSize);
		this.commitMatchParams.Add("teamAISize", aiSlotDialogHandler.MaxTeamAiSize);
		this.commitMatchParams.Add("botAICount", aiSlotDialogHandler.MaxBotAiCount);
		GameServerController.Instance.SendCommand<MatchResultReporter.AiReplyArgs>("CommitMatch", this.commitMatchParams, new Action<MatchResultReporter.AiReplyArgs>(aiSlotDialogHandler.ConfirmAiNodeSelection), new Func<DialogSystem.ResponseCode, string, bool, bool>(aiSlotDialogHandler.HandleAiLimitAction), "Multiplayer/Loading", "CommittingMatch", true, -1f, true);
	}

	/// <summary>
	/// Refreshes DeviceReporter's data cached under "UGV", the same key that holds the saved game
	/// version.
	/// </summary>
	public void RequestVersionData()
	{
		((Initializer<ColorPalette.PlayerStat>)DeviceReporter.Instance).Refresh("UGV", true, true, false);
	}

	private void OnUnsupportedVersionConfirmed()
	{
		// Opens the URL returned by GetInstallUrl. It runs as the confirm action of the
		// unsupported-version dialog.
		DialogSystem.Get().OpenUrl(this.GetInstallUrl(), null, false);
	}
}
