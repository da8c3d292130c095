/*
 * Drives the multiplayer menu. It lets the player pick a match type (ranked, unranked, private or
 * tournament), a scope tab and a game mode, and switches the main panel between a match list and a
 * leaderboard. The current selection is held in the shared fields matchType, matchScope and
 * matchMode. ShowMatchList draws whatever the per-type, per-scope storage already holds.
 * RefreshMatchList and RefreshLeaderboard send asynchronous requests, and small nested context
 * objects carry the request parameters to the response handlers. Those handlers write into
 * storage, update the "new" tags and then redraw through ShowMatchList, so a refresh always ends
 * in that same display path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerScreen : HeaderFooterScene
{
	/// <summary>
	/// Starts a match from the current matchType and matchMode fields only; the row highlighted in
	/// matchList plays no part here.
	/// </summary>
	public void StartSelectedMatch()
	{
		MatchResultReporter.Instance.CreateMatch(this.matchType, this.matchMode, null, -1, true, true, true);
	}

	public void RefreshMatchList(MultiplayerMatch.MatchType matchType, Match.GameMode matchMode, MultiplayerMatch.MatchScope matchScope, bool showLoading = true, bool forceRefresh = true, bool updateList = true, bool ignoreSelectedTournament = false, Action onComplete = null, Action onError = null)
	{
		// The context keeps the caller's scope even though a tournament request below may ask the
		// server for a different one, so the response is stored under the scope the caller asked
		// for.
		MultiplayerScreen.RefreshMatchListContext context = new MultiplayerScreen.RefreshMatchListContext();
		context.matchType = matchType;
		context.matchScope = matchScope;
		context.updateList = updateList;
		context.matchMode = matchMode;
		context.onComplete = onComplete;
		context.onError = onError;
		context.screen = this;
		// requestScope goes to the server, while context.matchScope picks the local storage in the
		// response handler; the two differ only for tournaments.
		MultiplayerMatch.MatchScope requestScope = context.matchScope;
		// A value of -1 asks for no particular tournament. The response handler treats any id of 0
		// or less by selecting the first tournament in the registry.
		context.tournamentId = -1;
		if (context.matchType == MultiplayerMatch.MatchType.Tournament)
		{
			// Tournament lists are always requested with the All scope. For example, a
			// Player-scope tournament refresh asks for All, but its result is stored in the
			// Tournament/Player storage.
			requestScope = MultiplayerMatch.MatchScope.All;
			// With ignoreSelectedTournament set, as the staggered refresh does, the id stays -1
			// even when a tournament is selected.
			if (!ignoreSelectedTournament && this.SelectedTournament != null)
			{
				context.tournamentId = this.SelectedTournament.ID;
			}
		}
		Debug.LogFormat("MultiplayerScreen.RefreshMatchList matchType={0} matchScope={1} matchMode={2} tournamentID={3}", new object[]
		{
			context.matchType,
			context.matchScope,
			context.matchMode,
			context.tournamentId
		});
		// On success HandleTournamentMatchesLoaded syncs storage and may redraw. On failure the
		// lambda forwards only to the context's onError callback, and the code, message and
		// handled flag are passed through unused.
		MatchResultReporter.Instance.RequestMatchList(context.matchType, requestScope, context.tournamentId, new Action<MatchResultReporter.MatchCompletePayload>(context.HandleTournamentMatchesLoaded), (DialogSystem.ResponseCode code, string message, bool handled) => context.HandleWebLoadFailure(code, message, handled), showLoading, forceRefresh);
	}

	/// <summary>
	/// The server response text is ignored; any successful registration only shows the localized
	/// confirmation.
	/// </summary>
	private static void OnTournamentRegistered(string response)
	{
		DialogService.Get().ShowMessage("Multiplayer", "TournamentRegistrationConfirmation", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.None, null, null, null, null);
	}

	public void SelectAllModes()
	{
		this.SelectMatchMode(Match.GameMode.All);
	}

	/// <summary>
	/// Both lists are hidden as well as the base cleanup, so neither list stays on screen after its
	/// data is collected.
	/// </summary>
	protected override void CollectGarbage()
	{
		base.CollectGarbage();
		this.matchList.Hide();
		this.leaderboardPlayerList.Hide();
	}

	private void RegisterToTournament()
	{
		// The shared form dictionary is passed by ref so ResetDictionary can clear or replace it
		// before each request; it is reused across calls.
		ListUtility.ResetDictionary<string, object>(ref this.requestForm, null);
		// Reads SelectedTournament without a null check. The only path here is the disclaimer
		// dialog opened by OnRegisterToTournamentButtonClick, which has already checked for null.
		this.requestForm.Add("tournamentID", this.SelectedTournament.ID.ToString());
		GameServerController server = GameServerController.Instance;
		string entry = "RegisterToTournament";
		Dictionary<string, object> requestForm = this.requestForm;
		server.PostRequest<string>(entry, requestForm, new Action<string>(MultiplayerScreen.OnTournamentRegistered), null, null, null, true, -1f, true);
	}

	public bool TryGetSelectedMatch(out MultiplayerMatch match)
	{
		// Delegates to the list widget; the out value is only meaningful when this returns true.
		return this.matchList.TryFindLastAny(out match);
	}

	public void OnCollectionModeTabClick()
	{
		this.SelectMatchMode(Match.GameMode.Collection);
	}

	protected override void OnHide()
	{
		// Hiding uses the base class's exit-time collection rather than CollectGarbage, but still
		// hides both lists explicitly.
		base.CollectGarbageOnExit();
		this.matchList.Hide();
		this.leaderboardPlayerList.Hide();
	}

	/// <summary>
	/// Despite its name, this switches the panel between two views. True shows the match list and
	/// selects its scope tab. False shows the leaderboard and selects the league or global tab.
	/// Every refresh icon and tab state is recomputed from matchScope on each call.
	/// </summary>
	public void SetMatchListLoading(bool showMatchList)
	{
		if (showMatchList)
		{
			ModeToggle scopeTab = null;
			// Only the four listed scopes have a match tab; any other scope leaves scopeTab null
			// and no tab is selected.
			switch (this.matchScope)
			{
			case MultiplayerMatch.MatchScope.Player:
				scopeTab = this.playerMatchesTab;
				break;
			case MultiplayerMatch.MatchScope.Ghost:
				scopeTab = this.ghostMatchesTab;
				break;
			case MultiplayerMatch.MatchScope.League:
				scopeTab = this.leagueMatchesTab;
				break;
			case MultiplayerMatch.MatchScope.All:
				scopeTab = this.allMatchesTab;
				break;
			}
			if (scopeTab != null)
			{
				scopeTab.SetSelected(true);
			}
		}
		// At most one of the four match refresh icons is shown: the one for the current scope, and
		// only in match-list view.
		UiVisibility.SetVisible(this.playerMatchesRefreshIcon, showMatchList && this.matchScope == MultiplayerMatch.MatchScope.Player, false, VisibilityMode.Default);
		UiVisibility.SetVisible(this.ghostMatchesRefreshIcon, showMatchList && this.matchScope == MultiplayerMatch.MatchScope.Ghost, false, VisibilityMode.Default);
		UiVisibility.SetVisible(this.leagueMatchesRefreshIcon, showMatchList && this.matchScope == MultiplayerMatch.MatchScope.League, false, VisibilityMode.Default);
		UiVisibility.SetVisible(this.allMatchesRefreshIcon, showMatchList && this.matchScope == MultiplayerMatch.MatchScope.All, false, VisibilityMode.Default);
		// The mode tab falls back to All modes. For tournaments it always stays there, because the
		// mode column is hidden for that type in RefreshScreen.
		ModeToggle modeTab = this.allModesTab;
		if (this.matchType != MultiplayerMatch.MatchType.Tournament)
		{
			switch (this.matchMode)
			{
			case Match.GameMode.Collection:
				modeTab = this.collectionModeTab;
				break;
			case Match.GameMode.Elimination:
				modeTab = this.eliminationModeTab;
				break;
			case Match.GameMode.Domination:
				modeTab = this.dominationModeTab;
				break;
			case Match.GameMode.CommunityMaps:
				modeTab = this.communityMapsModeTab;
				break;
			}
		}
		if (modeTab != null)
		{
			modeTab.SetSelected(true);
		}
		this.matchList.SetVisible(showMatchList);
		// The leaderboard has only league and global tabs. Example: with showMatchList false and
		// scope Ghost, neither leaderboard tab is selected and neither leaderboard refresh icon is
		// shown, but the leaderboard list itself is still made visible.
		this.leagueLeaderboardTab.SetSelected(!showMatchList && this.matchScope == MultiplayerMatch.MatchScope.League);
		this.globalLeaderboardTab.SetSelected(!showMatchList && this.matchScope == MultiplayerMatch.MatchScope.All);
		UiVisibility.SetVisible(this.leagueLeaderboardRefreshIcon, !showMatchList && this.matchScope == MultiplayerMatch.MatchScope.League, false, VisibilityMode.Default);
		UiVisibility.SetVisible(this.globalLeaderboardRefreshIcon, !showMatchList && this.matchScope == MultiplayerMatch.MatchScope.All, false, VisibilityMode.Default);
		this.leaderboardPlayerList.SetVisible(!showMatchList);
	}

	/// <summary>
	/// Set through SelectTournament. It stays null until a tournament is chosen, and several
	/// handlers log an error and return when it is null.
	/// </summary>
	public SaveItem SelectedTournament { get; private set; }

	protected override void ExitTeamSetupAndPushPlayerData()
	{
		base.ExitTeamSetupAndPushPlayerData();
		TeamSetupScreen teamSetupScreen = ServiceLocator.Get().Find<TeamSetupScreen>();
		// After leaving team setup, the team setup screen is reset to cover every mode for joined
		// multiplayer matches, matching the All-modes state SelectMatchMode applies.
		teamSetupScreen.ApplyAllModes(MatchController2.GameMode2.MultiplayerMatch_Join, 1, null);
	}

	/// <summary>
	/// Shows the cached matches for a type, mode and scope. When refreshIfStale is set and the
	/// storage reports a stale list, it only starts a refresh and returns without touching the
	/// current selection; the refresh's response calls back here once the list is fresh. Callers
	/// often call it first with refreshIfStale false to draw cached data at once.
	/// </summary>
	private void ShowMatchList(MultiplayerMatch.MatchType matchType, Match.GameMode matchMode, MultiplayerMatch.MatchScope matchScope, bool selectTab = true, bool refreshIfStale = true)
	{
		BotGroup storage = MultiplayerMatch.GetStorage(matchType, matchScope);
		// An unknown type and scope combination has no storage, and nothing on screen changes.
		if (storage == null)
		{
			return;
		}
		if (refreshIfStale && !storage.IsMatchListFresh())
		{
			this.RefreshMatchList(matchType, matchMode, matchScope, true, true, true, false, null, null);
			return;
		}
		// The selection fields are committed only once the list is actually drawn, so an early
		// stale return keeps the previous selection.
		this.matchType = matchType;
		this.matchScope = matchScope;
		this.matchMode = matchMode;
		// The buffer is passed by ref so the storage can allocate or replace it; it is cleared at
		// the end of this method and reused on the next call.
		storage.FillMatchList(ref this.matchBuffer);
		if (matchMode != Match.GameMode.All)
		{
			// Filtering in place with RemoveAt(i--) keeps the index on the element that shifted
			// down. Example: modes [Collection, Elimination, Elimination] filtered to Elimination
			// removes index 0, steps i back to -1, and the loop resumes at 0, leaving 2 matches.
			for (int i = 0; i < this.matchBuffer.Count; i++)
			{
				MultiplayerMatch match = this.matchBuffer[i];
				if (match.GetMode() != matchMode)
				{
					this.matchBuffer.RemoveAt(i--);
				}
			}
		}
		// A tournament list in Player scope keeps only matches for which HasSlot is true; other
		// scopes keep every filtered match.
		if (matchType == MultiplayerMatch.MatchType.Tournament && matchScope == MultiplayerMatch.MatchScope.Player)
		{
			for (int i = 0; i < this.matchBuffer.Count; i++)
			{
				MultiplayerMatch match = this.matchBuffer[i];
				if (!match.HasSlot())
				{
					this.matchBuffer.RemoveAt(i--);
				}
			}
		}
		this.matchList.SetItems(this.matchBuffer, null, false);
		// The empty-list message shows exactly when filtering left no matches.
		UiVisibility.SetVisible(this.emptyMatchListMessage, this.matchBuffer.Count < 1, false, VisibilityMode.Default);
		if (matchType == MultiplayerMatch.MatchType.Tournament)
		{
			List<SaveItem> tournaments = SaveItemRegistry.Instance.GetAll();
			this.tournamentList.SetItems(tournaments, null, false);
			// The storage for tournaments is cast to MatchSelectionManager to read the id that
			// HandleTournamentMatchesLoaded stored there. Only a positive id that is still found
			// in the registry reselects a tournament, and it does so without starting another
			// refresh.
			int selectedId = (storage as MatchSelectionManager).GetSelectedIdC();
			if (selectedId > 0)
			{
				SaveItem tournament = SaveItemRegistry.Instance.FindById(selectedId, true);
				if (tournament != null)
				{
					this.SelectTournament(tournament, false);
				}
			}
		}
		if (selectTab)
		{
			// With selectTab set, the screen switches to match-list view and highlights the tabs
			// for the selection just committed.
			this.ShowMatchListLoading();
		}
		this.matchBuffer.Clear();
	}

	public MultiplayerMatch.MatchType SelectedMatchType
	{
		get
		{
			return this.matchType;
		}
	}

	private void OpenPlayerStats()
	{
		string arg = DemoTextProvider.Instance.GetDemoNameWithSuffix();
		// The player page address is built by the game server controller from a relative path
		// whose duid query value comes from DemoTextProvider.
		string url = GameServerController.Instance.GetWebUrl(string.Format("player?duid={0}", arg));
		DialogSystem.Get().OpenWebPage(url, null, true);
	}

	public void RefreshAllNewTags()
	{
		// All four types are checked in Player scope. Because each call also recomputes the
		// combined tag from the cached per-type flags, running all four brings every tag up to
		// date.
		this.RefreshNewTags(MultiplayerMatch.MatchType.Ranked, MultiplayerMatch.MatchScope.Player);
		this.RefreshNewTags(MultiplayerMatch.MatchType.Unranked, MultiplayerMatch.MatchScope.Player);
		this.RefreshNewTags(MultiplayerMatch.MatchType.Private, MultiplayerMatch.MatchScope.Player);
		this.RefreshNewTags(MultiplayerMatch.MatchType.Tournament, MultiplayerMatch.MatchScope.Player);
	}

	public void OnPlayerStatsButtonClick()
	{
		if (FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.PlayerStats))
		{
			this.OpenPlayerStats();
			return;
		}
		// When the feature is locked, OpenPlayerStats is handed to the unlock prompt as its action
		// instead of being called directly.
		FeatureUnlockIapPanel.Instance.ShowUnlockPrompt(FeatureUnlockManager.FeatureId.PlayerStats, IapService.UnlockSource.MultiplayerMenuScreen_PlayerStatsButton, new Action(this.OpenPlayerStats), null);
	}

	public void ViewSelectedMatch()
	{
		MultiplayerMatch selectedMatch;
		if (this.TryGetSelectedMatch(out selectedMatch))
		{
			selectedMatch.PushToServer(true, true);
		}
	}

	public void OnCommunityMapsModeTabClick()
	{
		this.SelectMatchMode(Match.GameMode.CommunityMaps);
	}

	private void AcceptMultiplayerDisclaimer()
	{
		// Stores 1 under "MDA", the same key RefreshScreen checks, then reruns RefreshScreen so it
		// can pass the disclaimer gate.
		LocalizationKeyProvider.Instance.SetInt("MDA", 1, true);
		this.RefreshScreen();
	}

	public void OnEliminationModeTabClick()
	{
		this.SelectMatchMode(Match.GameMode.Elimination);
	}

	private void OnReplayMatchIdEntered(string replayId)
	{
		MultiplayerScreen.ReplayIdContext context = new MultiplayerScreen.ReplayIdContext();
		context.replayId = replayId;
		context.screen = this;
		int matchId = 0;
		// The input dialog allows digits only, but a long digit string can still overflow int.
		// Example: "99999999999" fails TryParse and goes to the error path.
		if (int.TryParse(context.replayId, out matchId))
		{
			// A parsed id is requested in the All scope; the result is handled by
			// MatchResultReporter, not by this screen.
			MatchResultReporter.Instance.RequestMatch(matchId, MultiplayerMatch.MatchScope.All, true, true, false, false);
			return;
		}
		// After the error dialog, ReopenReplayPrompt5 reopens the input prompt prefilled with the
		// rejected text so the player can correct it.
		DialogService.Get().ShowMessage("Multiplayer", "InvalidMatchIDError", null, null, new Action(context.ReopenReplayPrompt5), null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Error, null, null, null, null);
	}

	public void OnUnrankedButtonClick()
	{
		// The gate decides whether SelectUnrankedMatches runs; this screen does not check the
		// unlock itself.
		FeatureUnlockManager.Instance.ShowUnrankedMatchesGate(IapService.UnlockSource.MultiplayerMenuScreen_UnrankedMatchesButton, new Action(this.SelectUnrankedMatches));
	}

	public MultiplayerMatch.MatchScope SelectedMatchScope
	{
		get
		{
			return this.matchScope;
		}
	}

	private void SelectPrivateMatches()
	{
		this.SelectMatchType(MultiplayerMatch.MatchType.Private);
	}

	/// <summary>
	/// Re-clicking the tab that is already shown forces a refresh. Any other tab first draws its
	/// cached list at once, then either refreshes or only refreshes if stale.
	/// </summary>
	private void SelectMatchScope(MultiplayerMatch.MatchScope matchScope)
	{
		bool flag = this.matchScope == matchScope && this.matchList.IsVisible();
		// For tournaments, switching scope also forces a refresh when no tournament is selected or
		// the storage's selected id differs from it. Example: SelectedTournament ID 12 with a
		// stored id of 7 gives a mismatch, so the list is reloaded.
		if (!flag && this.matchType == MultiplayerMatch.MatchType.Tournament)
		{
			BotGroup storage = MultiplayerMatch.GetStorage(this.matchType, matchScope);
			int num = (storage as MatchSelectionManager).GetSelectedIdC();
			int num2 = (this.SelectedTournament != null) ? this.SelectedTournament.ID : -1;
			flag |= (num2 < 0 || num != num2);
		}
		// This draws cached content without a stale check so the tab responds before any request
		// finishes; note that it also commits matchScope.
		this.ShowMatchList(this.matchType, this.matchMode, matchScope, true, false);
		if (flag)
		{
			this.RefreshMatchList(this.matchType, this.matchMode, matchScope, true, true, true, false, null, null);
		}
		else
		{
			// Without a forced refresh, this second call reloads only if the storage reports the
			// list as stale.
			this.ShowMatchList(this.matchType, this.matchMode, matchScope, true, true);
		}
	}

	public void OnRankedButtonClick()
	{
		this.SelectMatchType(MultiplayerMatch.MatchType.Ranked);
	}

	private static void ShowMainMenu()
	{
		// Static so it can be passed as the disclaimer's second action without capturing this
		// screen.
		ServiceLocator.Get().Open<MainMenuScreen2>();
	}

	public void OnAllModesTabClick()
	{
		this.SelectMatchMode(Match.GameMode.All);
	}

	public void RefreshCurrentMatchList(bool showLoading = true, bool forceRefresh = true, bool updateList = true, bool ignoreSelectedTournament = false, Action onComplete = null, Action onError = null)
	{
		// Re-requests the list for the current selection fields, leaving them unchanged until the
		// response redraws.
		this.RefreshMatchList(this.matchType, this.matchMode, this.matchScope, showLoading, forceRefresh, updateList, ignoreSelectedTournament, onComplete, onError);
	}

	private void UpdatePlayButtonLabel()
	{
		// The localization key is built from the mode's enum name. Example: Domination gives
		// "PlayButton_Domination", so every GameMode value needs a matching key.
		this.playButtonLabel.SetLocalizedText(string.Format("PlayButton_{0}", this.matchMode.ToString()), true);
	}

	/// <summary>
	/// The new mode is stored first so both branches below, and the team setup at the end, use it.
	/// </summary>
	private void SelectMatchMode(Match.GameMode matchMode)
	{
		this.matchMode = matchMode;
		// In match-list view the list is refiltered from cache and then refreshed only if stale.
		// In leaderboard view a reload happens only when the loaded leaderboard is for a different
		// mode.
		if (this.matchList.IsVisible())
		{
			this.ShowMatchList(this.matchType, this.matchMode, this.matchScope, true, false);
			this.ShowMatchList(this.matchType, this.matchMode, this.matchScope, true, true);
		}
		else if (this.leaderboardMode != this.matchMode)
		{
			this.RefreshLeaderboard(this.matchMode, this.matchScope, true, true, new Action(this.OnLeaderboardLoaded));
		}
		this.UpdatePlayButtonLabel();
		TeamSetupScreen teamSetupScreen = ServiceLocator.Get().Find<TeamSetupScreen>();
		// The team setup screen is switched to all modes for All, or to the single chosen mode
		// otherwise, for joined multiplayer matches.
		if (matchMode == Match.GameMode.All)
		{
			teamSetupScreen.ApplyAllModes(MatchController2.GameMode2.MultiplayerMatch_Join, 1, null);
			return;
		}
		teamSetupScreen.ApplyMode(matchMode, MatchController2.GameMode2.MultiplayerMatch_Join, 1, null);
	}

	public void ResetModeFilter()
	{
		this.SelectMatchMode(Match.GameMode.All);
	}

	public void OnRegisterToTournamentButtonClick()
	{
		if (this.SelectedTournament == null)
		{
			Debug.LogError("MultiplayerScreen.OnRegisterToTournamentButtonClick: no tournament selected!");
			return;
		}
		// The first action registers the selected tournament and the second opens its web page;
		// OpenTournamentPage relies on the null check above.
		DialogService.Get().ShowMessage("Multiplayer", "TournamentRegistrationDisclaimer", null, null, new Action(this.RegisterToTournament), new Action(this.OpenTournamentPage), true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.None, null, null, null, null);
	}

	public void ConfirmPlay()
	{
		this.StartSelectedMatch();
	}

	public override void RefreshScreen()
	{
		// Nothing is redrawn until the tutorial check passes.
		if (!MatchResultReporter.Instance.EnsureTutorialCompleted(null))
		{
			return;
		}
		// Until "MDA" holds 1, the disclaimer replaces the whole redraw. Accepting stores 1 and
		// redraws; the second action returns to the main menu.
		if (LocalizationKeyProvider.Instance.GetInt("MDA", 0) != 1)
		{
			DialogService.Get().ShowMessage("Multiplayer", "AsynchronousMultiplayerDisclaimer", null, null, new Action(this.AcceptMultiplayerDisclaimer), new Action(MultiplayerScreen.ShowMainMenu), true, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.None, null, null, null, null);
			return;
		}
		base.RefreshScreen();
		// The register button is hidden on every redraw and shown again only by SelectTournament
		// when that tournament's state allows it.
		this.registerToTournamentButton.Hide();
		// The cached list is drawn first; the second call then refreshes it only if the storage
		// reports it stale.
		this.ShowMatchList(this.matchType, this.matchMode, this.matchScope, true, false);
		this.ShowMatchList(this.matchType, this.matchMode, this.matchScope, true, true);
		// Ghost, league and both leaderboard tabs exist only for Ranked; the All matches tab
		// exists for Ranked and Tournament. Unranked and Private therefore show just the Player
		// tab.
		this.ghostMatchesTab.SetVisible(this.matchType == MultiplayerMatch.MatchType.Ranked);
		this.leagueLeaderboardTab.SetVisible(this.matchType == MultiplayerMatch.MatchType.Ranked);
		this.globalLeaderboardTab.SetVisible(this.matchType == MultiplayerMatch.MatchType.Ranked);
		this.leagueMatchesTab.SetVisible(this.matchType == MultiplayerMatch.MatchType.Ranked);
		this.allMatchesTab.SetVisible(this.matchType == MultiplayerMatch.MatchType.Ranked || this.matchType == MultiplayerMatch.MatchType.Tournament);
		// The mode column is hidden for tournaments or when the shared game config turns match
		// modes off. The community maps tab is always hidden here, even though SelectMatchMode
		// still accepts that mode.
		UiVisibility.SetVisible(this.matchModesColumn, this.matchType != MultiplayerMatch.MatchType.Tournament && !SharedConfigManager.Instance.GameConfig.HideMatchModes, false, VisibilityMode.Default);
		this.communityMapsModeTab.Hide();
		UiVisibility.SetVisible(this.tournamentsColumn, this.matchType == MultiplayerMatch.MatchType.Tournament, false, VisibilityMode.Default);
		// Tournaments swap the play button for the tournament page button, so StartSelectedMatch
		// is not reachable from the play button for that type.
		this.playButton.SetVisible(this.matchType != MultiplayerMatch.MatchType.Tournament);
		this.tournamentButton.SetVisible(this.matchType == MultiplayerMatch.MatchType.Tournament);
		this.UpdatePlayButtonLabel();
		UiVisibility.SetVisible(this.unrankedMatchesLockedTag, !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.UnrankedMatches), false, VisibilityMode.Default);
		UiVisibility.SetVisible(this.privateMatchesLockedTag, !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.PrivateMatches), false, VisibilityMode.Default);
		UiVisibility.SetVisible(this.replayMatchesLockedTag, !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.ReplayMatches), false, VisibilityMode.Default);
		UiVisibility.SetVisible(this.playerStatsLockedTag, !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.PlayerStats), false, VisibilityMode.Default);
		// Sets the stored "MSS" value to 1 each time the screen fully redraws.
		LocalizationKeyProvider.Instance.UpdateInt("MSS", 1, true);
		bool showResetButton = SettingsManager.Instance.IsMPMatchResultRevealed();
		this.resetNewTagsButton.SetVisible(showResetButton);
	}

	/// <summary>
	/// Scans one type's storage and sets that type's "new" flag. A match counts if IsRankable is
	/// true, or if IsLocallyDecided and HasSlot are both true; matches whose engine is outdated
	/// never count. The combined tag and the reset button are then recomputed from all four cached
	/// flags.
	/// </summary>
	private void RefreshNewTags(MultiplayerMatch.MatchType matchType, MultiplayerMatch.MatchScope matchScope)
	{
		BotGroup storage = MultiplayerMatch.GetStorage(matchType, matchScope);
		// newTagBuffer is separate from matchBuffer so a tag scan can run while the list buffer is
		// in use; it is cleared at the end.
		storage.FillMatchList(ref this.newTagBuffer);
		bool hasRankable = false;
		bool hasOwnTurn = false;
		for (int i = 0; i < this.newTagBuffer.Count; i++)
		{
			MultiplayerMatch match = this.newTagBuffer[i];
			if (match.IsEngineOutdated())
			{
				continue;
			}
			if (match.IsRankable())
			{
				hasRankable = true;
			}
			if (match.IsLocallyDecided() && match.HasSlot())
			{
				hasOwnTurn = true;
			}
			// Once both conditions have been found, the rest of the list cannot change either
			// result, so the scan stops early.
			if (hasRankable && hasOwnTurn)
			{
				break;
			}
		}
		switch (matchType)
		{
		case MultiplayerMatch.MatchType.Ranked:
			this.hasNewRankedMatches = hasRankable || hasOwnTurn;
			for (int i = 0; i < this.newRankedMatchTags.Length; i++)
			{
				UiVisibility.SetVisible(this.newRankedMatchTags[i], this.hasNewRankedMatches, false, VisibilityMode.Default);
			}
			break;
		case MultiplayerMatch.MatchType.Unranked:
			this.hasNewUnrankedMatches = hasRankable || hasOwnTurn;
			for (int i = 0; i < this.newUnrankedMatchTags.Length; i++)
			{
				UiVisibility.SetVisible(this.newUnrankedMatchTags[i], this.hasNewUnrankedMatches, false, VisibilityMode.Default);
			}
			break;
		case MultiplayerMatch.MatchType.Private:
			this.hasNewPrivateMatches = hasRankable || hasOwnTurn;
			for (int i = 0; i < this.newPrivateMatchTags.Length; i++)
			{
				UiVisibility.SetVisible(this.newPrivateMatchTags[i], this.hasNewPrivateMatches, false, VisibilityMode.Default);
			}
			break;
		case MultiplayerMatch.MatchType.Tournament:
		{
			this.hasNewTournamentMatches = hasRankable || hasOwnTurn;
			// A tournament also counts as new when any registered tournament reports IsUnlockable,
			// even with no qualifying matches.
			bool hasUnlockableTournament = false;
			List<SaveItem> tournaments = SaveItemRegistry.Instance.GetAll();
			for (int i = 0; i < tournaments.Count; i++)
			{
				if (tournaments[i].IsUnlockable())
				{
					hasUnlockableTournament = true;
					break;
				}
			}
			this.hasNewTournamentMatches |= hasUnlockableTournament;
			for (int i = 0; i < this.newTournamentMatchTags.Length; i++)
			{
				UiVisibility.SetVisible(this.newTournamentMatchTags[i], this.hasNewTournamentMatches, false, VisibilityMode.Default);
			}
			break;
		}
		}
		// The other three flags keep the values from their last scan. Example: ranked true from an
		// earlier call and a tournament scan that finds nothing still leaves the combined tag
		// visible.
		this.hasNewMatches = this.hasNewRankedMatches || this.hasNewUnrankedMatches || this.hasNewPrivateMatches || this.hasNewTournamentMatches;
		for (int i = 0; i < this.newMatchTags.Length; i++)
		{
			UiVisibility.SetVisible(this.newMatchTags[i], this.hasNewMatches, false, VisibilityMode.Default);
		}
		// The reset button is enabled only while some type is marked new; whether it is visible at
		// all is set separately in RefreshScreen.
		this.resetNewTagsButton.SetInteractable(this.hasNewMatches);
		this.newTagBuffer.Clear();
	}

	/// <summary>
	/// Leaderboard and match list share matchScope, so picking a leaderboard tab also changes the
	/// scope later used by the match tabs.
	/// </summary>
	private void SelectLeaderboardScope(MultiplayerMatch.MatchScope matchScope)
	{
		this.matchScope = matchScope;
		// A reload happens when the loaded leaderboard is for another mode or scope, when it is
		// empty, or when the leaderboard is already showing, so a re-click refreshes it. Otherwise
		// the cached entries are just shown.
		if (this.leaderboardMode != this.matchMode || this.leaderboardScope != this.matchScope || !this.leaderboardPlayerList.HasEntries() || this.leaderboardPlayerList.IsVisible())
		{
			this.RefreshLeaderboard(this.matchMode, this.matchScope, true, true, new Action(this.OnLeaderboardLoaded));
		}
		else
		{
			// This switches to leaderboard view without any request.
			this.OnLeaderboardLoaded();
		}
	}

	/// <summary>
	/// The context records which mode and scope were requested. When the response arrives,
	/// ApplyLeaderboardResult records them as loaded, and those values decide whether later tab
	/// clicks need a reload.
	/// </summary>
	public void RefreshLeaderboard(Match.GameMode matchMode, MultiplayerMatch.MatchScope matchScope, bool showLoading = true, bool forceRefresh = true, Action onComplete = null)
	{
		MultiplayerScreen.LeaderboardRefreshContext context = new MultiplayerScreen.LeaderboardRefreshContext();
		context.matchMode = matchMode;
		context.matchScope = matchScope;
		context.onComplete = onComplete;
		context.screen = this;
		Debug.LogFormat("MultiplayerScreen.RefreshLeaderboard matchMode={0}", new object[]
		{
			context.matchMode
		});
		MatchResultReporter.Instance.RequestLeaderboard(context.matchMode, context.matchScope, showLoading, forceRefresh, new Action<MatchResultReporter.LeaderboardResponse>(context.ApplyLeaderboardResult));
	}

	public void OnDominationModeTabClick()
	{
		this.SelectMatchMode(Match.GameMode.Domination);
	}

	public void OnPlayButtonClick()
	{
		this.StartSelectedMatch();
	}

	/// <summary>
	/// Queues four list refreshes, all in Player scope and All mode, spaced by interval. Example:
	/// interval 1 runs ranked at 0, unranked at 1, private at 2 and tournament at 3 seconds. With
	/// the defaults, every flag is false, so no loading is shown and lists are not redrawn.
	/// </summary>
	public void ScheduleStaggeredRefresh(bool showLoading = false, bool forceRefresh = false, bool updateList = false, float interval = 1f)
	{
		MultiplayerScreen.RefreshActions actions = new MultiplayerScreen.RefreshActions();
		actions.showLoading = showLoading;
		actions.forceRefresh = forceRefresh;
		actions.updateList = updateList;
		actions.screen = this;
		// delay is read by each RunDelayed call before it is increased, so the first refresh is
		// queued with no delay.
		float delay = 0f;
		CoroutineRunner.Get().RunDelayed(new Action(actions.RefreshRankedAllNoTrack), delay);
		delay += interval;
		CoroutineRunner.Get().RunDelayed(new Action(actions.RefreshUnrankedAllPlayer), delay);
		delay += interval;
		CoroutineRunner.Get().RunDelayed(new Action(actions.RefreshPrivatePlayer), delay);
		delay += interval;
		CoroutineRunner.Get().RunDelayed(new Action(actions.RefreshTournamentAll), delay);
	}

	public void OnPrivateButtonClick()
	{
		FeatureUnlockManager.Instance.ShowPrivateMatchesGate(IapService.UnlockSource.MultiplayerMenuScreen_PrivateMatchesButton, new Action(this.SelectPrivateMatches));
	}

	public void OnTournamentsButtonClick()
	{
		this.SelectMatchType(MultiplayerMatch.MatchType.Tournament);
	}

	public void OnTournamentButtonClick()
	{
		if (this.SelectedTournament == null)
		{
			Debug.LogError("MultiplayerScreen.OnTournamentButtonClick: no tournament selected!");
			return;
		}
		// The same address building as OpenTournamentPage, but guarded against a missing
		// selection.
		string url = GameServerController.Instance.GetSiteUrl(string.Format("tournament?tournamentID={0}", this.SelectedTournament.ID));
		GameServerController.Instance.OpenWebPage(url, this.SelectedTournament.Name, true);
	}

	public void OnLeagueLeaderboardTabClick()
	{
		this.SelectLeaderboardScope(MultiplayerMatch.MatchScope.League);
	}

	private void OpenReplayPrompt()
	{
		// Opens the input prompt empty; after an invalid entry, ReopenReplayPrompt5 reopens it
		// with text.
		this.PromptReplayMatchId(null);
	}

	public void OnGlobalLeaderboardTabClick()
	{
		this.SelectLeaderboardScope(MultiplayerMatch.MatchScope.All);
	}

	public void OnGhostMatchesTabClick()
	{
		this.SelectMatchScope(MultiplayerMatch.MatchScope.Ghost);
	}

	private void SelectUnrankedMatches()
	{
		this.SelectMatchType(MultiplayerMatch.MatchType.Unranked);
	}

	public void PromptReplayMatchId(string initialText = null)
	{
		DialogManager dialogManager = DialogManager.Get();
		string table = "Multiplayer";
		string key = "ReplayMatchIDInput";
		string text = initialText;
		// The pattern and IntegerNumber content type keep input numeric, and
		// OnReplayMatchIdEntered still validates that it parses as int.
		dialogManager.ShowInputDialog(table, key, null, null, text, 1, 20, new Action<string>(this.OnReplayMatchIdEntered), null, null, null, null, null, "^[0-9]+$", null, InputField.LineType.SingleLine, -1f, -1f, InputField.ContentType.IntegerNumber, null, null, null);
	}

	public void OnLeagueMatchesTabClick()
	{
		this.SelectMatchScope(MultiplayerMatch.MatchScope.League);
	}

	public void ShowMatchListLoading()
	{
		this.SetMatchListLoading(true);
	}

	public void OnAllMatchesTabClick()
	{
		this.SelectMatchScope(MultiplayerMatch.MatchScope.All);
	}

	public void OnPlayerMatchesTabClick()
	{
		this.SelectMatchScope(MultiplayerMatch.MatchScope.Player);
	}

	public Match.GameMode SelectedMatchMode
	{
		get
		{
			return this.matchMode;
		}
	}

	/// <summary>
	/// Switching type always resets to Player scope and All modes before the redraw, so a new type
	/// never inherits a scope tab it may not have, such as Ghost for Unranked.
	/// </summary>
	public void SelectMatchType(MultiplayerMatch.MatchType matchType)
	{
		this.matchType = matchType;
		this.matchScope = MultiplayerMatch.MatchScope.Player;
		this.matchMode = Match.GameMode.All;
		this.RefreshScreen();
		ModeToggle menuButton = null;
		switch (this.matchType)
		{
		case MultiplayerMatch.MatchType.Ranked:
			menuButton = this.rankedMenuButton;
			break;
		case MultiplayerMatch.MatchType.Unranked:
			menuButton = this.unrankedMenuButton;
			break;
		case MultiplayerMatch.MatchType.Tournament:
			menuButton = this.tournamentsMenuButton;
			break;
		case MultiplayerMatch.MatchType.Private:
			menuButton = this.privateMenuButton;
			break;
		}
		if (menuButton != null)
		{
			menuButton.SetSelected(true);
		}
	}

	public void OnReplayButtonClick()
	{
		FeatureUnlockManager.Instance.ShowReplayMatchesGate(IapService.UnlockSource.MultiplayerMenuScreen_ReplayMatchesButton, new Action(this.OpenReplayPrompt));
	}

	/// <summary>
	/// Stores the selection, optionally reloads the tournament list for it, then highlights it by
	/// id in the tournament column. It also sets IsValid and saves the item, so selecting a
	/// tournament writes it back.
	/// </summary>
	public void SelectTournament(SaveItem tournament, bool refreshMatches = true)
	{
		this.SelectedTournament = tournament;
		if (refreshMatches)
		{
			// The reload always uses the Tournament type with the current mode and scope, whatever
			// matchType currently holds.
			this.RefreshMatchList(MultiplayerMatch.MatchType.Tournament, this.matchMode, this.matchScope, true, true, true, false, null, null);
		}
		this.tournamentList.SelectItem(this.SelectedTournament, SaveItem.IdComparer);
		this.SelectedTournament.IsValid = true;
		this.SelectedTournament.SaveWithNodes(false, true);
		// The register button shows only when the tournament's State is Deleted and IsReady is
		// true.
		this.registerToTournamentButton.SetVisible(this.SelectedTournament.State == SaveItem.ObjectState.Deleted && this.SelectedTournament.IsReady);
	}

	public void OnLeaderboardLoaded()
	{
		this.SetMatchListLoading(false);
		// The disclaimer is shown at most once per screen instance, because the flag is not saved.
		// It is shown only when AnyEntryNegative is false for the loaded entries.
		if (!this.leaderboardDisclaimerShown && !this.leaderboardPlayerList.AnyEntryNegative())
		{
			DialogService.Get().ShowMessage("Multiplayer", "LeaderboardPresenceDisclaimer", null, null, null, null, false, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.None, null, null, null, null);
			this.leaderboardDisclaimerShown = true;
		}
	}

	private void OpenTournamentPage()
	{
		// No null check; reached only as the disclaimer's second action after
		// OnRegisterToTournamentButtonClick has confirmed a selection.
		string url = GameServerController.Instance.GetSiteUrl(string.Format("tournament?tournamentID={0}", this.SelectedTournament.ID));
		GameServerController.Instance.OpenWebPage(url, this.SelectedTournament.Name, true);
	}

	[SerializeField]
	private ActionButton playButton;

	[SerializeField]
	private TextLabel playButtonLabel;

	[SerializeField]
	[Header("Matches")]
	private SelectableItemList matchList;

	[SerializeField]
	private RectTransform emptyMatchListMessage;

	[SerializeField]
	private ActionButton resetNewTagsButton;

	[SerializeField]
	private RectTransform[] newMatchTags;

	[SerializeField]
	private RectTransform unrankedMatchesLockedTag;

	[SerializeField]
	private RectTransform privateMatchesLockedTag;

	[SerializeField]
	private RectTransform replayMatchesLockedTag;

	[SerializeField]
	private RectTransform playerStatsLockedTag;

	[SerializeField]
	[Header("Matches filtering")]
	private ModeToggle playerMatchesTab;

	[SerializeField]
	private RectTransform playerMatchesRefreshIcon;

	[SerializeField]
	private ModeToggle ghostMatchesTab;

	[SerializeField]
	private RectTransform ghostMatchesRefreshIcon;

	[SerializeField]
	private ModeToggle leagueMatchesTab;

	[SerializeField]
	private RectTransform leagueMatchesRefreshIcon;

	[SerializeField]
	private ModeToggle allMatchesTab;

	[SerializeField]
	private RectTransform allMatchesRefreshIcon;

	[SerializeField]
	[Header("Matches Modes")]
	private RectTransform matchModesColumn;

	[SerializeField]
	private ModeToggle allModesTab;

	[SerializeField]
	private ModeToggle collectionModeTab;

	[SerializeField]
	private ModeToggle eliminationModeTab;

	[SerializeField]
	private ModeToggle dominationModeTab;

	[SerializeField]
	private ModeToggle communityMapsModeTab;

	[SerializeField]
	[Header("Ranked")]
	private ModeToggle rankedMenuButton;

	[SerializeField]
	private RectTransform[] newRankedMatchTags;

	[SerializeField]
	[Header("Unranked")]
	private ModeToggle unrankedMenuButton;

	[SerializeField]
	private RectTransform[] newUnrankedMatchTags;

	[SerializeField]
	[Header("Tournament")]
	private ModeToggle tournamentsMenuButton;

	[SerializeField]
	private RectTransform tournamentsColumn;

	[SerializeField]
	private RectTransform[] newTournamentMatchTags;

	[SerializeField]
	private ChapterRowView tournamentList;

	[SerializeField]
	private ActionButton tournamentButton;

	[SerializeField]
	private ActionButton registerToTournamentButton;

	[SerializeField]
	[Header("Private")]
	private ModeToggle privateMenuButton;

	[SerializeField]
	private RectTransform[] newPrivateMatchTags;

	[Header("Leaderboard")]
	[SerializeField]
	private ModeToggle leagueLeaderboardTab;

	[SerializeField]
	private RectTransform leagueLeaderboardRefreshIcon;

	[SerializeField]
	private ModeToggle globalLeaderboardTab;

	[SerializeField]
	private RectTransform globalLeaderboardRefreshIcon;

	[SerializeField]
	private LeagueEntryCollection leaderboardPlayerList;

	/// <summary>
	/// Per-type results of the last RefreshNewTags scan for that type; kept so each scan can
	/// recompute the combined flag without rescanning the other types.
	/// </summary>
	private bool hasNewRankedMatches;

	private bool hasNewUnrankedMatches;

	private bool hasNewPrivateMatches;

	private bool hasNewTournamentMatches;

	private bool hasNewMatches;

	/// <summary>
	/// Stays true for this instance once the leaderboard disclaimer has been shown.
	/// </summary>
	private bool leaderboardDisclaimerShown;

	/// <summary>
	/// The current selection. It starts as Ranked, Player and All modes, is reset by
	/// SelectMatchType, and is committed by ShowMatchList when a list is drawn.
	/// </summary>
	private MultiplayerMatch.MatchType matchType = MultiplayerMatch.MatchType.Ranked;

	private MultiplayerMatch.MatchScope matchScope = MultiplayerMatch.MatchScope.Player;

	private Match.GameMode matchMode = Match.GameMode.All;

	/// <summary>
	/// Mode and scope of the leaderboard currently loaded, written only when a leaderboard response
	/// arrives; used to skip reloads that would fetch the same data.
	/// </summary>
	private MultiplayerMatch.MatchScope leaderboardScope = MultiplayerMatch.MatchScope.League;

	private Match.GameMode leaderboardMode = Match.GameMode.All;

	private List<MultiplayerMatch> matchBuffer;

	private List<MultiplayerMatch> newTagBuffer;

	/// <summary>
	/// Reused form for RegisterToTournament requests, reset before each post.
	/// </summary>
	private Dictionary<string, object> requestForm;

	/// <summary>
	/// Holds the refresh flags for ScheduleStaggeredRefresh, so each delayed callback can reach
	/// them and the screen when it runs later.
	/// </summary>
	private sealed class RefreshActions
	{
		internal void RefreshRankedAllNoTrack()
		{
			this.screen.RefreshMatchList(MultiplayerMatch.MatchType.Ranked, Match.GameMode.All, MultiplayerMatch.MatchScope.Player, this.showLoading, this.forceRefresh, this.updateList, false, null, null);
		}

		internal void RefreshPrivatePlayer()
		{
			this.screen.RefreshMatchList(MultiplayerMatch.MatchType.Private, Match.GameMode.All, MultiplayerMatch.MatchScope.Player, this.showLoading, this.forceRefresh, this.updateList, false, null, null);
		}

		internal void RefreshTournamentAll()
		{
			// Unlike the other three, this passes true for ignoreSelectedTournament, so the
			// response handler falls back to the first tournament in the registry.
			this.screen.RefreshMatchList(MultiplayerMatch.MatchType.Tournament, Match.GameMode.All, MultiplayerMatch.MatchScope.Player, this.showLoading, this.forceRefresh, this.updateList, true, null, null);
		}

		internal void RefreshUnrankedAllPlayer()
		{
			this.screen.RefreshMatchList(MultiplayerMatch.MatchType.Unranked, Match.GameMode.All, MultiplayerMatch.MatchScope.Player, this.showLoading, this.forceRefresh, this.updateList, false, null, null);
		}

		internal bool showLoading;

		internal bool forceRefresh;

		internal bool updateList;

		internal MultiplayerScreen screen;
	}

	/// <summary>
	/// Carries one RefreshMatchList call's parameters to its asynchronous success and failure
	/// handlers. Each call gets its own instance, so overlapping requests do not overwrite each
	/// other.
	/// </summary>
	private sealed class RefreshMatchListContext
	{
		internal void HandleTournamentMatchesLoaded(MatchResultReporter.MatchCompletePayload payload)
		{
			// The response is written to the storage for the scope the caller asked for, not the
			// All scope sent for tournaments.
			BotGroup storage = MultiplayerMatch.GetStorage(this.matchType, this.matchScope);
			storage.SyncMatches(payload.Members);
			if (this.matchType == MultiplayerMatch.MatchType.Tournament)
			{
				// Tournament records from the payload are merged into the registry before the
				// fallback below reads its first entry.
				SaveItemRegistry.Instance.MergeRecords(payload.Teams);
				if (this.tournamentId <= 0)
				{
					SaveItem firstTournament = SaveItemRegistry.Instance.GetFirst();
					this.tournamentId = firstTournament.ID;
				}
				(storage as MatchSelectionManager).SetSelectedIdB(this.tournamentId);
			}
			// New tags are recomputed for Player scope or any tournament scope, since
			// RefreshNewTags reads only Player-scope storage for its scans.
			if (this.matchType == MultiplayerMatch.MatchType.Tournament || this.matchScope == MultiplayerMatch.MatchScope.Player)
			{
				this.screen.RefreshNewTags(this.matchType, this.matchScope);
			}
			if (this.updateList)
			{
				// The redraw passes refreshIfStale true, so it uses the freshly synced storage
				// unless that storage still reports itself stale.
				this.screen.ShowMatchList(this.matchType, this.matchMode, this.matchScope, true, true);
			}
			if (this.onComplete != null)
			{
				this.onComplete();
			}
		}

		/// <summary>
		/// Calls onError if one was given, then returns false in every case; the code, message and
		/// handled values are not read.
		/// </summary>
		internal bool HandleWebLoadFailure(DialogSystem.ResponseCode code, string message, bool handled)
		{
			if (this.onError != null)
			{
				this.onError();
			}
			return false;
		}

		internal MultiplayerMatch.MatchType matchType;

		internal MultiplayerMatch.MatchScope matchScope;

		internal int tournamentId;

		internal bool updateList;

		internal Match.GameMode matchMode;

		internal Action onComplete;

		internal Action onError;

		internal MultiplayerScreen screen;
	}

	/// <summary>
	/// Carries the requested mode and scope of one leaderboard request to its response handler.
	/// </summary>
	private sealed class LeaderboardRefreshContext
	{
		internal void ApplyLeaderboardResult(MatchResultReporter.LeaderboardResponse response)
		{
			// The loaded mode and scope are recorded before the entries are set, and both before
			// onComplete, which for tab clicks is OnLeaderboardLoaded.
			this.screen.leaderboardMode = this.matchMode;
			this.screen.leaderboardScope = this.matchScope;
			this.screen.leaderboardPlayerList.SetItems(response.Players, null, false);
			if (this.onComplete != null)
			{
				this.onComplete();
			}
		}

		internal Match.GameMode matchMode;

		internal MultiplayerMatch.MatchScope matchScope;

		internal Action onComplete;

		internal MultiplayerScreen screen;
	}

	/// <summary>
	/// Keeps the rejected replay text so the error dialog's action can reopen the prompt with it.
	/// </summary>
	private sealed class ReplayIdContext
	{
		internal void ReopenReplayPrompt5()
		{
			this.screen.PromptReplayMatchId(this.replayId);
		}

		internal string replayId;

		internal MultiplayerScreen screen;
	}

	/// <summary>
	/// Forwards all arguments unchanged to RefreshCurrentMatchList.
	/// </summary>
	public void RefreshCurrentMatchListAgain(bool showLoading = true, bool forceRefresh = true, bool updateList = true, bool ignoreSelectedTournament = false, Action onComplete = null, Action onError = null)
	{
		this.RefreshCurrentMatchList(showLoading, forceRefresh, updateList, ignoreSelectedTournament, onComplete, onError);
	}
}
