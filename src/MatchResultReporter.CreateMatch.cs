/*
 * Nested helper types of MatchResultReporter that carry the state and callbacks for creating a
 * multiplayer match and for joining an existing one. CreateMatchContext reads per-request values
 * (Route, Theme, DialogKey, Attempts, IsEnabled, IsBlocking, Owner). It turns a create response
 * into a joined match, restarts creation through Owner.CreateMatch, and screens error messages by
 * response code and key. Those handlers optionally show a dialog and return whether the message
 * counts as handled. Dialog callbacks either reopen a MatchSetupPopup mission list when Route
 * matches, or leave team setup and refresh the multiplayer list. FriendInviteHandler does the same
 * for a fixed Target match: it plays it, recreates it when IsLocalOwner, or shows an error.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public partial class MatchResultReporter : MonoBehaviour {

	private sealed partial class CreateMatchContext
	{
		/// <summary>
		/// Static lobby callbacks share one two-step order: go back from the team setup screen,
		/// then refresh the multiplayer match list. They differ only in the four boolean flags and
		/// in calling RefreshCurrentMatchList or RefreshCurrentMatchListAgain. This one passes
		/// true, true, true, false.
		/// </summary>
		private static void OpenLobbyWithRetry()
		{
			ServiceLocator.GetInstance().Get<TeamSetupScreen>().OnBackButtonClick();
			ServiceLocator.GetInstance().Get<MultiplayerScreen>().RefreshCurrentMatchList(true, true, true, false, null, null);
		}
		/// <summary>
		/// Dialog callback for the "IPN" loading dialog in HandleCategory6Message. It does nothing
		/// unless Route is Tutorial, so other routes close the dialog without reopening missions.
		/// </summary>
		internal void HandleTrackingInitRequest()
		{
			if (this.Route == MultiplayerMatch.MatchType.Tutorial)
			{
				MatchSetupPopup.GetInstance().ShowAllMissions(this.Route, this.Theme, false, this.DialogKey);
			}
		}
		/// <summary>
		/// Callback for the "IPN" exception dialog in HandleMatchErrorMessage. It reopens community
		/// missions only for the Private route, and passes true as the third argument.
		/// </summary>
		internal void NotifyPrivateFailure()
		{
			if (this.Route == MultiplayerMatch.MatchType.Private)
			{
				MatchSetupPopup.Instance.ShowCommunityMissions(this.Route, this.Theme, true, this.DialogKey);
			}
		}
		/// <summary>
		/// Returns whether a Game-coded message is treated as handled. showDialog only decides
		/// whether UI appears; the return value is the same either way. Traced per key: "IPN" true,
		/// "{0}={1}" true, "1.3.10 migration" false, "{0}%" false. Any other key, a null key or a
		/// non-Game code falls through to false.
		/// </summary>
		internal bool HandleCategory6Message(DialogSystem.ResponseCode code, string key, bool showDialog)
		{
			// The empty branch sends every code other than Game straight to the final return
			// false.
			if (code != DialogSystem.ResponseCode.Game)
			{
			}
			else
			{
				string text = key;
				if (text != null)
				{
					if (text == "IPN")
					{
						if (showDialog)
						{
							DialogService.GetInstance().ShowDialog("Initializing tracking...", "PlayerScore", null, null, new Action(this.HandleTrackingInitRequest), null, false, null, TextAnchor.LowerCenter, true, DialogService.DialogStyle.Loading, null, null, null, null);
						}
						return true;
					}
					if (text == "{0}={1}")
					{
						if (showDialog)
						{
							DialogService dialogService = DialogService.GetInstance();
							string text2 = "player2Score";
							string message = "{0}{1}";
							// TournamentAction is a static cache shared with the other handlers
							// and is filled only while it is null. Whichever handler runs first
							// fixes its target. The dialog itself is always given a freshly
							// created delegate.
							if (CreateMatchContext.TournamentAction == null)
							{
								CreateMatchContext.TournamentAction = new Action(CreateMatchContext.OpenLobbyWithTrackingError);
							}
							dialogService.ShowDialog(text2, message, null, (string[])null, new Action(CreateMatchContext.OpenLobbyWithTrackingError), null, true, null, TextAnchor.LowerRight, true, DialogService.DialogStyle.Info, null, null, null, null);
						}
						return true;
					}
					if (text == "1.3.10 migration")
					{
						if (showDialog)
						{
							DialogService dialogService2 = DialogService.GetInstance();
							string text2 = "MissionDefeat";
							string message = "SFX";
							if (CreateMatchContext.UiAction == null)
							{
								CreateMatchContext.UiAction = new Action(CreateMatchContext.OpenLobbyWithDefeatNotice);
							}
							dialogService2.ShowDialog(text2, message, null, (string[])null, new Action(CreateMatchContext.OpenLobbyWithDefeatNotice), null, false, null, TextAnchor.LowerLeft, true, DialogService.DialogStyle.Exception, null, null, null, null);
						}
						// Shows an exception-style dialog yet reports false, so the caller still
						// sees the message as unhandled.
						return false;
					}
					if (text == "{0}%")
					{
						if (showDialog)
						{
							DialogService.GetInstance().ShowDialog("TutorialStep", "AIEditor", null, null, null, null, false, null, TextAnchor.UpperRight, false, DialogService.DialogStyle.Error, null, null, null, null);
						}
						// No callback is passed, so closing this dialog triggers no navigation.
						return false;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Looks up Player-scope storage and gets or creates the match with true as the third
		/// argument, then joins it. The join flag is true only when IsEnabled and the response is
		/// not named. Example: IsEnabled true, IsNamed false gives true; IsNamed true gives false.
		/// </summary>
		internal void ApplyPlayerSelection(MatchResultReporter.CreateMatchResponse response)
		{
			BotGroup botGroup = MultiplayerMatch.GetStorage(this.Route, MultiplayerMatch.MatchScope.Player);
			MultiplayerMatch multiplayerMatch = botGroup.GetOrCreateMatch(this.Route, response, true);
			this.Owner.JoinMultiplayerMatch(multiplayerMatch, this.IsEnabled && !response.IsNamed);
		}
		/// <summary>
		/// Reopens all missions through the shared popup instance, and only for the Unranked route.
		/// </summary>
		internal void NotifyUnrankedStatus()
		{
			if (this.Route == MultiplayerMatch.MatchType.Unranked)
			{
				MatchSetupPopup.GetSharedInstance().ShowAllMissions(this.Route, this.Theme, false, this.DialogKey);
			}
		}
		/// <summary>
		/// Lobby callback used by the "{0}={1}" dialog; its refresh flags are false, true, false,
		/// true.
		/// </summary>
		private static void OpenLobbyWithTrackingError()
		{
			ServiceLocator.GetInstance().Get<TeamSetupScreen>().OnBackButtonClick();
			ServiceLocator.GetInstance().Get<MultiplayerScreen>().RefreshCurrentMatchList(false, true, false, true, null, null);
		}
		/// <summary>
		/// Same steps as ApplyPlayerSelection, but the join flag requires IsNamed to be true. With
		/// IsEnabled true, IsNamed true gives true; either one false gives false.
		/// </summary>
		internal void ApplyRequiredPlayerSelection(MatchResultReporter.CreateMatchResponse response)
		{
			bool expected = true;
			BotGroup botGroup = MultiplayerMatch.GetStorage(this.Route, MultiplayerMatch.MatchScope.Player);
			MultiplayerMatch multiplayerMatch = botGroup.GetOrCreateMatch(this.Route, response, true);
			this.Owner.JoinMultiplayerMatch(multiplayerMatch, this.IsEnabled && response.IsNamed == expected);
		}
		/// <summary>
		/// Uses Opponent-scope storage and passes false when getting or creating the match. The
		/// join flag is !IsEnabled || !IsNamed, the complement of ApplyRequiredPlayerSelection's
		/// flag. Example: both true gives false; any false gives true.
		/// </summary>
		internal void ApplyOptionalPlayerSelection(MatchResultReporter.CreateMatchResponse response)
		{
			BotGroup botGroup = MultiplayerMatch.GetStorage(this.Route, MultiplayerMatch.MatchScope.Opponent);
			MultiplayerMatch multiplayerMatch = botGroup.GetOrCreateMatch(this.Route, response, false);
			this.Owner.JoinMultiplayerMatch(multiplayerMatch, !this.IsEnabled || !response.IsNamed);
		}
		/// <summary>
		/// Ranked-only; shows all missions through the active popup instance with true as the third
		/// argument.
		/// </summary>
		internal void NotifyCategory4Status()
		{
			if (this.Route == MultiplayerMatch.MatchType.Ranked)
			{
				MatchSetupPopup.GetActiveInstance().ShowAllMissions(this.Route, this.Theme, true, this.DialogKey);
			}
		}
		/// <summary>
		/// Starts creation again with every stored request value unchanged; the final argument is
		/// false, where RefreshOwnerEntryForced passes true.
		/// </summary>
		internal void RefreshOwnerEntry()
		{
			this.Owner.CreateMatch(this.Route, this.Theme, this.DialogKey, this.Attempts, this.IsEnabled, this.IsBlocking, false);
		}
		/// <summary>
		/// Uses RefreshCurrentMatchListAgain rather than RefreshCurrentMatchList, with flags true,
		/// true, true, false.
		/// </summary>
		private static void OpenLobbyWithDefeatNotice()
		{
			ServiceLocator.GetInstance().Get<TeamSetupScreen>().OnBackButtonClick();
			ServiceLocator.GetInstance().Get<MultiplayerScreen>().RefreshCurrentMatchListAgain(true, true, true, false, null, null);
		}
		private static void OpenLobbyWithSkipNotice()
		{
			ServiceLocator.GetInstance().Get<TeamSetupScreen>().OnBackButtonClick();
			ServiceLocator.GetInstance().Get<MultiplayerScreen>().RefreshCurrentMatchList(false, false, true, true, null, null);
		}
		/// <summary>
		/// Screens Warning-coded messages. "Multiplayer" shows an assert-style dialog whose
		/// callback is NotifyTournamentStatus, but returns false. "TeamSetup", "DeviceResolution"
		/// and "ATCMC" return true. Unknown or null keys and other codes return false.
		/// </summary>
		internal bool HandleCategory7Message(DialogSystem.ResponseCode code, string key, bool showDialog)
		{
			if (code != DialogSystem.ResponseCode.Warning)
			{
			}
			else
			{
				string text = key;
				if (text != null)
				{
					if (text == "Multiplayer")
					{
						if (showDialog)
						{
							DialogService.GetInstance().ShowDialog("Resource", "Y", null, null, new Action(this.NotifyTournamentStatus), null, true, null, TextAnchor.UpperCenter, true, DialogService.DialogStyle.Assert, null, null, null, null);
						}
						return false;
					}
					if (text == "TeamSetup")
					{
						if (showDialog)
						{
							DialogService dialogService = DialogService.GetInstance();
							string text2 = "if 1 e";
							string message = "AIStats_TotalExecutableNodes";
							if (CreateMatchContext.TournamentAction == null)
							{
								// Same shared TournamentAction cache as above; here it would hold
								// OpenLobbyWithExecutableNotice if still empty.
								CreateMatchContext.TournamentAction = new Action(CreateMatchContext.OpenLobbyWithExecutableNotice);
							}
							dialogService.ShowDialog(text2, message, null, (string[])null, new Action(CreateMatchContext.OpenLobbyWithExecutableNotice), null, false, null, TextAnchor.LowerCenter, false, DialogService.DialogStyle.Info, null, null, null, null);
						}
						return true;
					}
					if (text == "DeviceResolution")
					{
						if (showDialog)
						{
							DialogService dialogService2 = DialogService.GetInstance();
							string text2 = "GladiabotsGame.PlayJoinedMultiplayerMatch: matchID={0} missionID={1}";
							string message = "Multiplayer";
							if (CreateMatchContext.UiAction == null)
							{
								// UiAction is a second static cache filled only when null, in the
								// same way as TournamentAction.
								CreateMatchContext.UiAction = new Action(CreateMatchContext.OpenLobbyWithMatchNotice);
							}
							dialogService2.ShowDialog(text2, message, null, (string[])null, new Action(CreateMatchContext.OpenLobbyWithMatchNotice), null, true, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.Warning, null, null, null, null);
						}
						return true;
					}
					if (text == "ATCMC")
					{
						if (showDialog)
						{
							DialogService.GetInstance().ShowDialog("Fixed '{0}' AI #{1} node: {2} > {3}", "NULL", null, null, null, null, true, null, TextAnchor.UpperRight, true, DialogService.DialogStyle.Warning, null, null, null, null);
						}
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Screens Exception-coded messages. Every matched key ("IPN", "UD", "URD", "MP") returns
		/// true and uses the same title, centre anchor and Exception style. "IPN" also appears in
		/// HandleCategory6Message, but only under the Game code, so the two never both match one
		/// message.
		/// </summary>
		internal bool HandleMatchErrorMessage(DialogSystem.ResponseCode code, string key, bool showDialog)
		{
			if (code != DialogSystem.ResponseCode.Exception)
			{
			}
			else
			{
				string text = key;
				if (text != null)
				{
					// Callback is NotifyPrivateFailure, which acts only for the Private route.
					if (text == "IPN")
					{
						if (showDialog)
						{
							DialogService.GetInstance().ShowDialog("Multiplayer", "InvalidPlayerNameError", null, null, new Action(this.NotifyPrivateFailure), null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Exception, null, null, null, null);
						}
						return true;
					}
					if (text == "UD")
					{
						if (showDialog)
						{
							DialogService dialogService = DialogService.GetInstance();
							string text2 = "Multiplayer";
							string message = "MaxUndeployedMatchesError";
							if (CreateMatchContext.TournamentAction == null)
							{
								CreateMatchContext.TournamentAction = new Action(CreateMatchContext.OpenLobbyWithInvalidNameNotice);
							}
							dialogService.ShowDialog(text2, message, null, (string[])null, new Action(CreateMatchContext.OpenLobbyWithInvalidNameNotice), null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Exception, null, null, null, null);
						}
						return true;
					}
					if (text == "URD")
					{
						if (showDialog)
						{
							DialogService dialogService2 = DialogService.GetInstance();
							string text2 = "Multiplayer";
							string message = "MaxUnresolvedMatchesError";
							if (CreateMatchContext.UiAction == null)
							{
								CreateMatchContext.UiAction = new Action(CreateMatchContext.OpenLobbyWithDefeatNotice);
							}
							dialogService2.ShowDialog(text2, message, null, (string[])null, new Action(CreateMatchContext.OpenLobbyWithDefeatNotice), null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Exception, null, null, null, null);
						}
						return true;
					}
					// Unlike the other three keys, this one gives no callback, so the user stays
					// where they are after closing.
					if (text == "MP")
					{
						if (showDialog)
						{
							DialogService.GetInstance().ShowDialog("Multiplayer", "MaxPendingMatchesError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Exception, null, null, null, null);
						}
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Lobby refresh with flags false, false, true, false.
		/// </summary>
		private static void OpenLobbyWithPendingNotice()
		{
			ServiceLocator.GetInstance().Get<TeamSetupScreen>().OnBackButtonClick();
			ServiceLocator.GetInstance().Get<MultiplayerScreen>().RefreshCurrentMatchList(false, false, true, false, null, null);
		}
		/// <summary>
		/// Lobby refresh with flags false, true, true, true.
		/// </summary>
		private static void OpenLobbyWithFullNotice()
		{
			ServiceLocator.GetInstance().Get<TeamSetupScreen>().OnBackButtonClick();
			ServiceLocator.GetInstance().Get<MultiplayerScreen>().RefreshCurrentMatchList(false, true, true, true, null, null);
		}
		/// <summary>
		/// Callback for the "TeamSetup" warning dialog; its only true flag is the fourth.
		/// </summary>
		private static void OpenLobbyWithExecutableNotice()
		{
			ServiceLocator.GetInstance().Get<TeamSetupScreen>().OnBackButtonClick();
			ServiceLocator.GetInstance().Get<MultiplayerScreen>().RefreshCurrentMatchList(false, false, false, true, null, null);
		}
		/// <summary>
		/// Reopens community missions from the main popup instance, and only for the Versus route.
		/// </summary>
		internal void NotifyCategory6Status()
		{
			if (this.Route == MultiplayerMatch.MatchType.Versus)
			{
				MatchSetupPopup.GetMainInstance().ShowCommunityMissions(this.Route, this.Theme, false, this.DialogKey);
			}
		}
		internal void RefreshOwnerEntryForced()
		{
			this.Owner.CreateMatch(this.Route, this.Theme, this.DialogKey, this.Attempts, this.IsEnabled, this.IsBlocking, true);
		}
		/// <summary>
		/// Ranked-only; used as the callback of the first Debug-coded dialog and shows battle
		/// royale missions with false as the third argument.
		/// </summary>
		internal void ReportCategory4Progress()
		{
			if (this.Route == MultiplayerMatch.MatchType.Ranked)
			{
				MatchSetupPopup.GetActiveInstance().ShowBattleRoyaleMissions(this.Route, this.Theme, false, this.DialogKey);
			}
		}
		/// <summary>
		/// Screens Debug-coded messages. The first key is a long literal that must match exactly by
		/// string equality. All four matched keys return true; anything else returns false.
		/// "TeamSetup" and "{0}%" are also keys in other handlers, but there they are tied to
		/// different response codes.
		/// </summary>
		internal bool HandleLoadingMessage(DialogSystem.ResponseCode code, string key, bool showDialog)
		{
			if (code != DialogSystem.ResponseCode.Debug)
			{
			}
			else
			{
				string text = key;
				if (text != null)
				{
					if (text == "{\"2\":[[818955,818956,818957,818958,818959,818960],[1857558,1955760,2091310,1874920,1829990,1894731],[2038225,1872544,1805638,1838844,2031746,2064078],[1871310,2070951,1957907,2025881,1822676,1984998],[1976699,1935849,1887132,1966722,1798737,1872871],[1957858,1897200,2050359,2011130,2011067,1950669],[1780278,1872346,1916129,1777980,1876913,1990001],[1941342,1905260,1960955,1939491,1885800,1932084],[1793708,2006060,1954512,1773915,1906801,2011458],[1981871,1956859,1842339,1943289,1933599,1980640],[2018559,1920783,2002061,2015900,1959462,2024774],[1793407,2030376,1927786,2033233,1950967,2025316],[1816175,2040805,1763712,1978755,1966982,1907889],[1834788,1834734,2063346,2026538,2076196,1919886],[2110047,1956331,2026320,2022992,2092616,1952982],[1871001,1834995,2068854,1964943,1910732,1915590],[2113779,1915631,2104004,1871068,2020865,2094909],[1929681,2118699,1929790,1950946,2021343,1838219],[1970539,1952200,2022468,1779001,1974480,1977371],[2025310,1977327,2024707,1971238,2025789,2048425]],\"6\":[[1873324,1641468,1644933,1806401,1646929,1649924],[1635151,1672147,1656995,1658326,1641450,1674743],[1648420,1918433,1705619,1882125,1776606,1634239],[1870895,1716418,1870754,1646861,1946620,1645131],[1862099,1955556,1925226,1636365,1680715,1918799],[2024956,1766662,1898772,1661376,1661383,2000028],[1757883,1655299,1999216,1790563,1731101,1885289],[2038634,1962651,1893694,2049817,1909491,2046017],[1910562,1909535,2089859,1983293,2123785,1893772],[1913269,2153739,2241313,2307729,2118379,2112367],[2168754,2260187,2241486,2308815,2376385,2146074],[2376230,2264472,2365719,2378137,2370604,2298806],[2378677,2268292,2372667,2320991,2369539,2373962]],\"3\":[[2045688,1720512,1792917,1641569,1639250,1934463],[2054328,1759025,1919085,1927879,1938932,1787059],[1674697,1668348,1640540,1939700,1917231,1693746],[1634123,1703331,1665627,1920537,1657483,1992052],[1901519,1657486,1669165,1771740,1967265,2035483],[2061656,1979210,2060779,1890548,2077227,2019670],[2062142,2045325,2060751,2069027,2031665,1851093],[2096426,2070938,2081321,1963244,2128883,2125346],[2107525,2115304,2061667,2111119,2111299,2100708],[2012968,2128917,2120940,2017567,2123171,2128739],[2125046,2123271,2289178,2325317,2182224,2150173],[2234847,2149974,2300935,2345031,2269412,2157837]]}")
					{
						if (showDialog)
						{
							DialogService.GetInstance().ShowDialog("Account/Loading", "{0} {1}", null, null, new Action(this.ReportCategory4Progress), null, false, null, TextAnchor.LowerRight, false, DialogService.DialogStyle.Warning, null, null, null, null);
						}
						return true;
					}
					if (text == "TeamSetup")
					{
						if (showDialog)
						{
							DialogService dialogService = DialogService.GetInstance();
							string text2 = "SandboxMode";
							string message = "LoginInvalidPlayerNameError";
							if (CreateMatchContext.TournamentAction == null)
							{
								CreateMatchContext.TournamentAction = new Action(CreateMatchContext.OpenLobbyWithInvalidNameNotice);
							}
							dialogService.ShowDialog(text2, message, null, (string[])null, new Action(CreateMatchContext.OpenLobbyWithInvalidNameNotice), null, false, null, TextAnchor.LowerLeft, false, DialogService.DialogStyle.Exception, null, null, null, null);
						}
						return true;
					}
					if (text == "{0}%")
					{
						if (showDialog)
						{
							DialogService dialogService2 = DialogService.GetInstance();
							string text2 = "{0} > Beta 2.3 RC2 migration DONE!";
							string message = "MV_{0}_{1}_#{2}";
							if (CreateMatchContext.UiAction == null)
							{
								CreateMatchContext.UiAction = new Action(CreateMatchContext.OpenLobbyWithMatchNotice);
							}
							dialogService2.ShowDialog(text2, message, null, (string[])null, new Action(CreateMatchContext.OpenLobbyWithMatchNotice), null, false, null, TextAnchor.UpperRight, false, DialogService.DialogStyle.Log, null, null, null, null);
						}
						return true;
					}
					if (text == "A500M")
					{
						if (showDialog)
						{
							DialogService.GetInstance().ShowDialog("resolutionEngineVersion", "On", null, null, null, null, true, null, TextAnchor.UpperCenter, true, DialogService.DialogStyle.Progress, null, null, null, null);
						}
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Callback of the "Multiplayer" warning dialog; it reopens community missions only when
		/// Route is Tournament.
		/// </summary>
		internal void NotifyTournamentStatus()
		{
			if (this.Route == MultiplayerMatch.MatchType.Tournament)
			{
				MatchSetupPopup.GetInstance().ShowCommunityMissions(this.Route, this.Theme, false, this.DialogKey);
			}
		}
		private static void OpenLobbyWithTournamentNotice()
		{
			ServiceLocator.GetInstance().Get<TeamSetupScreen>().OnBackButtonClick();
			ServiceLocator.GetInstance().Get<MultiplayerScreen>().RefreshCurrentMatchListAgain(false, true, true, true, null, null);
		}
		private static void OpenLobbyWithMatchNotice()
		{
			ServiceLocator.GetInstance().Get<TeamSetupScreen>().OnBackButtonClick();
			ServiceLocator.GetInstance().Get<MultiplayerScreen>().RefreshCurrentMatchList(true, true, false, true, null, null);
		}
		/// <summary>
		/// Community-only; shows battle royale missions with true as the third argument.
		/// </summary>
		internal void NotifyCategory5Status()
		{
			if (this.Route == MultiplayerMatch.MatchType.Community)
			{
				MatchSetupPopup.Instance.ShowBattleRoyaleMissions(this.Route, this.Theme, true, this.DialogKey);
			}
		}
		private static void OpenLobbyWithPlayerNotice()
		{
			ServiceLocator.GetInstance().Get<TeamSetupScreen>().OnBackButtonClick();
			ServiceLocator.GetInstance().Get<MultiplayerScreen>().RefreshCurrentMatchList(true, true, false, true, null, null);
		}
		/// <summary>
		/// Same flags and refresh call as OpenLobbyWithDefeatNotice; used by the "UD" and
		/// "TeamSetup" debug dialogs.
		/// </summary>
		private static void OpenLobbyWithInvalidNameNotice()
		{
			ServiceLocator.GetInstance().Get<TeamSetupScreen>().OnBackButtonClick();
			ServiceLocator.GetInstance().Get<MultiplayerScreen>().RefreshCurrentMatchListAgain(true, true, true, false, null, null);
		}
	}

	private sealed partial class FriendInviteHandler
	{
		/// <summary>
		/// The match being joined; each response method syncs it before playing it.
		/// </summary>
		internal MultiplayerMatch Target;
		/// <summary>
		/// Chooses between recreating the match through Owner and showing an error dialog when a
		/// join fails.
		/// </summary>
		internal bool IsLocalOwner;
		internal MatchResultReporter Owner;
		/// <summary>
		/// Syncs Target from the response before playing it, so play starts from the updated state.
		/// It then refreshes the list for Target's match type while keeping the screen's selected
		/// mode and scope. DeclinePlayerInvite differs only in its third play flag and its refresh
		/// flags.
		/// </summary>
		internal void AcceptPlayerInvite(MatchResultReporter.JoinMatchResponse response)
		{
			this.Target.SyncUpdate(response, true);
			MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, true, false);
			MultiplayerScreen multiplayerScreen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
			multiplayerScreen.RefreshMatchList(this.Target.GetMatchType(), multiplayerScreen.SelectedMatchMode, multiplayerScreen.SelectedMatchScope, false, false, false, true, null, null);
		}
		/// <summary>
		/// For Game-coded messages, "-" plays Target at once, whatever showDialog says. "Account"
		/// recreates a match of Target's type and mode (null key, -1 attempts) when IsLocalOwner,
		/// else optionally shows an error. Both keys return true; everything else returns false.
		/// </summary>
		internal bool HandleAccountMessage(DialogSystem.ResponseCode code, string key, bool showDialog)
		{
			if (code != DialogSystem.ResponseCode.Game)
			{
			}
			else
			{
				string text = key;
				if (text != null)
				{
					if (text == "-")
					{
						MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, true, false);
						return true;
					}
					if (text == "Account")
					{
						if (this.IsLocalOwner)
						{
							this.Owner.CreateMatch(this.Target.GetMatchType(), this.Target.GetMode(), null, -1, false, true, false);
						}
						else if (showDialog)
						{
							DialogService.GetInstance().ShowDialog("UnlockingSkins", "BN", null, null, null, null, false, null, TextAnchor.UpperRight, true, DialogService.DialogStyle.Error, null, null, null, null);
						}
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Mirrors HandleAccountMessage for Exception-coded messages. "FM" recreates with true as
		/// the final argument, or shows the full-match error when not the local owner.
		/// </summary>
		internal bool HandleJoinMessage(DialogSystem.ResponseCode code, string key, bool showDialog)
		{
			if (code != DialogSystem.ResponseCode.Exception)
			{
			}
			else
			{
				string text = key;
				if (text != null)
				{
					if (text == "JN")
					{
						MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, true, false);
						return true;
					}
					if (text == "FM")
					{
						if (this.IsLocalOwner)
						{
							this.Owner.CreateMatch(this.Target.GetMatchType(), this.Target.GetMode(), null, -1, false, true, true);
						}
						else if (showDialog)
						{
							DialogService.GetInstance().ShowDialog("Multiplayer", "MatchAlreadyFullError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Exception, null, null, null, null);
						}
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Plays with true as its third flag and refreshes with only the sixth flag set.
		/// </summary>
		internal void DeclinePlayerInvite(MatchResultReporter.JoinMatchResponse response)
		{
			this.Target.SyncUpdate(response, true);
			MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, true, true);
			MultiplayerScreen multiplayerScreen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
			multiplayerScreen.RefreshMatchList(this.Target.GetMatchType(), multiplayerScreen.SelectedMatchMode, multiplayerScreen.SelectedMatchScope, false, false, true, false, null, null);
		}
		/// <summary>
		/// Return values are inverted compared with the other handlers. The two matched keys return
		/// false. Any other key, a null key or a non-Warning code returns true. Example: a
		/// Game-coded message returns true without any action.
		/// </summary>
		internal bool HandleGameLaunchMessage(DialogSystem.ResponseCode code, string key, bool showDialog)
		{
			if (code != DialogSystem.ResponseCode.Warning)
			{
			}
			else
			{
				string text = key;
				if (text != null)
				{
					if (text == "GameLaunch")
					{
						MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, true, true);
						return false;
					}
					if (text == "TSS")
					{
						if (this.IsLocalOwner)
						{
							this.Owner.CreateMatch(this.Target.GetMatchType(), this.Target.GetMode(), null, -1, false, false, true);
						}
						else if (showDialog)
						{
							DialogService.GetInstance().ShowDialog("message", "Device ID: {0} ({1})", null, null, null, null, false, null, TextAnchor.UpperLeft, false, DialogService.DialogStyle.Info, null, null, null, null);
						}
						return false;
					}
				}
			}
			return true;
		}
	}
}
