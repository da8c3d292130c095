using System;
using System.Collections.Generic;
using System.Reflection;
using Gladiabots;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The server jobs: the game's server stand-in on a free port, the boot scene, and what the game scene holds
public abstract class ServerTest : GameTest
{
	protected readonly GameServerStub Server;

	protected ServerTest()
	{
		Server = StartServer();
		Server.State.SharedConfig = Newtonsoft.Json.Linq.JObject.Parse(@"{ Version: 2, InitUnlockPoints: 0, FreeAccountUnlockPointsRewardMultiplier: 1,
			DefaultXPLevel: 1, XPLevelFirstThreshold: 100, XPLevelThresholdIncrement: 50, XPLevelMaxThreshold: 300,
			LevelUpUnlockPointsRewardStart: 10, LevelUpUnlockPointsRewardInc: 5, DefaultLeague: 1, InitEloRating: 1000,
			LeaguePromotionUnlockPointsRewardStart: 20, LeaguePromotionUnlockPointsRewardInc: 10,
			LeagueConfigs: [ { League: 1, PromotionScore: 3010, DemotionScore: 0 }, { League: 2, PromotionScore: 3100, DemotionScore: 2990 } ],
			CampaignChaterUnlockPointsRewardStart: 10, CampaignChaterUnlockPointsRewardInc: 10, CustomizationItemCategories: [], UnlockPointsIAPProducts: [] }");
	}

	public override void Dispose()
	{
		base.Dispose();
		Server.Dispose();
	}

	protected static DialogService Dialogs { get { return DialogService.Instance; } }
	protected static DialogManager Inputs { get { return DialogManager.Instance; } }

	// Whether the behaviour still runs a coroutine (a request waiting for its answer)
	protected static bool Busy(MonoBehaviour behaviour)
	{
		var running = (System.Collections.IList)typeof(MonoBehaviour).GetField("coroutines", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(behaviour);
		return running.Count > 0;
	}

	// Waits for every request sent to be answered
	protected static void Idle() { Wait(() => !Busy(GameServerController.Instance)); }

	// Registers the player through the account dialogs
	protected static void Register(string name)
	{
		GameServerController.Instance.ShowPlayerAccountRequiredDisclaimer();
		Dialogs.Confirm();
		Inputs.Submit(name);
		WaitDialog("EmailRequiredDisclaimer");
		Dialogs.Cancel();
	}

	// Another player's game: a request to the server in its own session
	protected Newtonsoft.Json.Linq.JObject Other(string session, string service, params string[] fields)
	{
		var form = new Dictionary<string, string> { { "s", session } };
		for (int i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
		using (var http = new System.Net.Http.HttpClient())
			return Newtonsoft.Json.Linq.JObject.Parse(http.PostAsync(Server.Url + service, new System.Net.Http.FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
	}

	protected static bool Wait(Func<bool> condition) { return PlayerLoop.RunUntil(condition, 5000); }

	// Waits for the dialog (section/key) to show
	protected static DialogService.Dialog WaitDialog(string key)
	{
		Wait(() => Dialogs.Current != null && Dialogs.Current.Key == key);
		Assert.Equal(key, Dialogs.Current == null ? null : Dialogs.Current.Key);
		return Dialogs.Current;
	}

	protected static DialogManager.InputDialog WaitInput(string key)
	{
		Wait(() => Inputs.Current != null && Inputs.Current.Key == key);
		Assert.Equal(key, Inputs.Current == null ? null : Inputs.Current.Key);
		return Inputs.Current;
	}
}

public class AccountTests : ServerTest
{

	[Fact]
	public void RegisterSetEmailGetTheSecurityCodeThenChangeAccount()
	{
		Server.State.SharedConfig["InitUnlockPoints"] = 150;
		StartGame();
		AudioAndGameSettingsScreen settings = SettingsTests.ShowSettings();
		Click(settings, nameof(settings.OnLoginOrRegisterButtonClick)); // shown while not connected
		WaitDialog("PlayerAccountRequiredDisclaimer");
		Dialogs.Confirm();
		Assert.True(Inputs.Submit("Alice"));
		WaitDialog("EmailRequiredDisclaimer");
		Assert.Equal("Alice", PageCache.Instance.GetPlayerName());
		Assert.Equal(150, PageCache.Instance.GetUnlockPoints());
		Assert.Equal(2, SharedConfigManager.Instance.GetSharedConfigVersion()); // the server's newer config
		Dialogs.Cancel(); // the e-mail later

		// connected: the account's buttons show
		Click(settings, nameof(settings.OnCloseButtonClick));
		settings = SettingsTests.ShowSettings();
		Click(settings, nameof(settings.OnSetEmailButtonClick));
		WaitInput("EmailInput");
		Assert.True(Inputs.Submit("alice@example.com"));
		Idle();
		Assert.Equal("alice@example.com", Server.State.EmailOf("Alice"));
		Click(settings, nameof(settings.OnGetSecurityCodeButtonClick));
		Assert.Equal(Server.State.SecurityCodeOf("Alice"), WaitDialog("SecurityCodeDisclaimer").Parameters[0]);
		Dialogs.Confirm();

		// another player's account: its name, then its security code (e-mailed by the server)
		Other("bob", "Register", "playerName", "Bob");
		Click(settings, nameof(settings.OnChangeAccountButtonClick));
		Assert.True(Inputs.Submit("bob"));
		WaitInput("SecurityCodeInput");
		Assert.True(Inputs.Submit(Server.State.SecurityCodeOf("Bob")));
		Wait(() => PageCache.Instance.GetPlayerName() == "Bob");
		Assert.Equal("Bob", PageCache.Instance.GetPlayerName());
	}
}

public class ServerAnswerTests : ServerTest
{

	[Fact]
	public void EachErrorCodeShowsItsDialog()
	{
		StartGame();
		// an account is needed: the disclaimer opens the account flow
		MatchResultReporter.Instance.RequestMatchList(MultiplayerMatch.MatchType.Ranked, MultiplayerMatch.MatchScope.Player);
		WaitDialog("PlayerAccountRequiredDisclaimer");
		Dialogs.Confirm();
		Other("bob", "Register", "playerName", "Bob");
		Inputs.Submit("bob");
		WaitDialog("RegisterDuplicatePlayerNameError");
		Dialogs.Confirm();
		Assert.Equal("bob", WaitInput("RegisterPlayerNameInput").Text);
		Inputs.Cancel();

		GameServerController.Instance.ChangeAccount();
		Inputs.Submit("Nobody");
		WaitDialog("LoginInvalidPlayerNameError");
		Dialogs.Confirm();
		Inputs.Submit("Bob");
		WaitInput("SecurityCodeInput");
		Inputs.Submit("WRONG1");
		WaitDialog("LoginInvalidSecurityCodeError");
		Dialogs.Confirm();
		Inputs.Cancel();

		Server.State.Maintenance = true;
		MatchResultReporter.Instance.RequestMatchList(MultiplayerMatch.MatchType.Ranked, MultiplayerMatch.MatchScope.Player);
		WaitDialog("MaintenanceModeError");
		Dialogs.Confirm();
		Server.Dispose();
		MatchResultReporter.Instance.RequestMatchList(MultiplayerMatch.MatchType.Ranked, MultiplayerMatch.MatchScope.Player);
		WaitDialog("UnknownRequestError");
	}

	[Fact]
	public void AnnouncementsAndSurveysShowOnceAndTheAnswerReachesTheServer()
	{
		StartGame();
		Server.State.Announcements.Add(Newtonsoft.Json.Linq.JObject.Parse("{ I: 1, L: 'NewSeason', A: 'OpenURL', U: 'https://example.com/season' }"));
		Server.State.Announcements.Add(Newtonsoft.Json.Linq.JObject.Parse("{ I: 2, L: 'FavoriteMode', W: [ 'Collection', 'Elimination', 'Domination' ] }"));
		GameServerController.Instance.SendRequest<int>("GetPlayerDataVersion");
		WaitDialog("NewSeason");
		Dialogs.Confirm();
		Assert.Equal("https://example.com/season", Application.lastOpenedUrl);

		var answers = (List<UnityEngine.UI.Button>)typeof(SurveyDialog).GetField("answerButtons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SurveyDialog.GetInstance());
		Assert.Equal(3, answers.Count);
		answers[1].onClick.Invoke();
		Wait(() => Server.State.SurveyAnswers.Count > 0);
		Assert.Equal("1", Assert.Single(Server.State.SurveyAnswers).Value);

		// shown once
		GameServerController.Instance.SendRequest<int>("GetPlayerDataVersion");
		Idle();
		Assert.Null(Dialogs.Current);
	}
}

public class PlayerDataSyncTests : ServerTest
{

	[Fact]
	public void LoggingInOnAnotherDeviceShowsTheConflictAndKeepingTheServersDataAppliesIt()
	{
		StartGame();
		Click(ServiceLocator.Instance.Get<MainMenuScreen>(), nameof(MainMenuScreen.OnAIEditorButtonClick));
		WaitDialog("BasicTrainingDisclaimer"); // shown once: the player's progress, kept under a synced key
		Dialogs.Cancel();
		AudioAndGameSettingsScreen settings = SettingsTests.ShowSettings();
		Click(settings, nameof(settings.OnLoginOrRegisterButtonClick));
		Dialogs.Confirm();
		Inputs.Submit("Alice");
		WaitDialog("EmailRequiredDisclaimer");
		Dialogs.Cancel();
		Idle();
		int version = DialogScreen.Instance.GetLocalVersion();
		Click(settings, nameof(settings.OnPushPlayerDataButtonClick));
		Wait(() => !DialogScreen.Instance.IsSaving());
		Click(settings, nameof(settings.OnTeamCompositionSaveSplitToggleValueChanged)); // a setting of the player's session, synced too
		Click(settings, nameof(settings.OnPushPlayerDataButtonClick));
		Wait(() => !DialogScreen.Instance.IsSaving());
		Assert.Equal(version + 2, DialogScreen.Instance.GetLocalVersion()); // pushed twice: ahead of a new device's own pushes

		// the second device logs in (the disclaimer's other choice): its push is refused, the server's data is shown against its own
		PlayerLoop.Reset();
		PlayerPrefs.DeleteAll();
		StartGame();
		Idle();
		settings = SettingsTests.ShowSettings();
		Click(settings, nameof(settings.OnLoginOrRegisterButtonClick));
		Dialogs.Cancel();
		Inputs.Submit("Alice");
		WaitInput("SecurityCodeInput");
		Inputs.Submit(Server.State.SecurityCodeOf("Alice"));
		WaitDialog("DataSyncConflictError");
		Dialogs.Confirm();
		Assert.Contains("TDWC", PlayerPrefs.GetString("LocalizationKeyProvider"));
		Assert.Contains("TSGMS", PlayerPrefs.GetString("SessionManager2"));
		Assert.Equal(version + 2, DialogScreen.Instance.GetLocalVersion());
	}
}

public class BugReportTests : ServerTest
{

	[Fact]
	public void TheReportSendsTheMessageWithTheLogOrShowsTheErrorWhenTheServerIsGone()
	{
		StartGame();
		ConsoleCommands commands = ServiceLocator.Instance.Get<ConsoleCommands>();
		commands.OnBugReportButtonClick();
		Assert.False(Inputs.Submit("too short"));
		Debug.Log("a line of the log");
		Assert.True(Inputs.Submit("The bots stop moving after the second respawn."));
		WaitDialog("BugReportSuccess");
		Assert.Equal(new[] { "The bots stop moving after the second respawn." }, Server.State.BugReports);
		Assert.Contains("a line of the log", Server.State.BugLogs[0]);

		Dialogs.Confirm();
		Server.Dispose();
		commands.OnBugReportButtonClick();
		Inputs.Submit("The bots stop moving after the third respawn.");
		WaitDialog("BugReportError");
	}
}

public class CampaignResultTests : ServerTest
{

	[Fact]
	public void AWonLevelReportsItsScoreAndTheNextStandingLevelsThePlayerUp()
	{
		StartGame();
		Register("Alice");
		LevelProgressPanel panel = ServiceLocator.Instance.Get<LevelProgressPanel>();
		Assert.Equal(1, MatchResultReporter.Instance.GetLeagueLevel());

		CampaignLevel level = MissionStorageHub.Instance.StorageManagers[0].GetAll()[1]; // chapter 1, level 2
		level.ReportMissionResult(false, 3000, 30, 90);
		level.ReportMissionResult(true, 2500, 120, 40);
		Idle();

		// the standing comes with the next match list
		MatchResultReporter.Instance.RequestMatchList(MultiplayerMatch.MatchType.Ranked, MultiplayerMatch.MatchScope.Player);
		WaitDialog("LevelUpNotification");
		Assert.Equal(2, MatchResultReporter.Instance.GetLeagueLevel());
		Assert.Equal(120, MatchResultReporter.Instance.GetSavedLeaguePoints());
		Assert.Equal("20/150", ((UnityEngine.UI.Text)typeof(LevelProgressPanel).GetField("scoreLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel)).text);
	}
}

public class MultiplayerMatchTests : ServerTest
{

	[Fact]
	public void ARankedMatchIsCreatedJoinedCommittedAndItsResultReported()
	{
		StartGame();
		Register("Alice");
		Other("bob", "Register", "playerName", "Bob");

		MatchResultReporter.Instance.CreateMatch(MultiplayerMatch.MatchType.Ranked, Match.GameMode.Collection, null, -1, true, true, false);
		Idle();
		WaitDialog("BasicTrainingDisclaimer"); // the hub, refreshed: the player skips the basic training
		Dialogs.Cancel();
		var mine = new List<MultiplayerMatch>();
		PlayerDescriptor.Instance.FillMatchList(ref mine);
		MultiplayerMatch match = Assert.Single(mine);
		Assert.True(match.ID > 0);

		// Alice's game played the match it created and committed her team; Bob takes the open seat and commits his: the match is ready
		Other("bob", "JoinMatch", "matchID", match.ID.ToString());
		Other("bob", "CommitMatch", "matchID", match.ID.ToString(), "playerConfig", "{}");
		Assert.True((bool)Other("bob", "GetMatch", "matchID", match.ID.ToString())["D"]["P1P"]);

		int change = 0;
		MatchResultReporter.Instance.ReportMatchResult(match.ID, 1, 12, 4, 0, "hash", result => change = result.Player1Seed);
		Idle();
		Assert.Equal(16, change); // Alice's rating change: a win against an even rating
		Assert.Equal(1, (int)Other("bob", "GetMatch", "matchID", match.ID.ToString())["D"]["WPS"]);

		// the win's rating moves Alice up a league: the next standing tells it
		MatchResultReporter.Instance.RequestMatchList(MultiplayerMatch.MatchType.Ranked, MultiplayerMatch.MatchScope.Player);
		WaitDialog("LeaguePromotionNotification");
		Dialogs.Confirm();
		Assert.Equal(2, MatchResultReporter.Instance.GetDefaultLeague());

		// a played match cannot be deleted; an open one can
		MatchResultReporter.Instance.RemoveMatch(match);
		WaitDialog("CannotDeleteMatchError");
		Dialogs.Confirm();
		MatchResultReporter.Instance.CreateMatch(MultiplayerMatch.MatchType.Unranked, Match.GameMode.Collection, null, -1, true, true, false);
		Idle();
		var unranked = new List<MultiplayerMatch>();
		PlayerRole.Current.FillMatchList(ref unranked);
		MultiplayerMatch open = Assert.Single(unranked);
		MatchResultReporter.Instance.RemoveMatch(open);
		Idle();
		PlayerRole.Current.FillMatchList(ref unranked);
		Assert.Empty(unranked);
		Assert.Equal("DM", (string)Other("bob", "JoinMatch", "matchID", open.ID.ToString())["E"]);
	}
}

public class PrivateMatchTests : ServerTest
{

	[Fact]
	public void APrivateMatchIsSetUpInThePopupAfterTheTeamAndItsListElementDeletesIt()
	{
		StartGame();
		Register("Alice");
		Other("bob", "Register", "playerName", "Bob");

		MatchResultReporter.Instance.CreateMatch(MultiplayerMatch.MatchType.Private, Match.GameMode.Collection);
		MatchSetupPopup popup = MatchSetupPopup.Instance;
		UnityEngine.UI.InputField opponent = popup.GetComponentInChildren<UnityEngine.UI.InputField>(true);
		opponent.text = "Alice"; // not oneself
		popup.OnOKButtonClick();
		opponent.text = "Bob";
		popup.OnOKButtonClick();
		ServiceLocator.Instance.Get<TeamSetupScreen>().OnReadyButtonClick();
		Idle();
		var matches = new List<MultiplayerMatch>();
		PlayerMatchCache.Instance.FillMatchList(ref matches);
		MultiplayerMatch match = Assert.Single(matches);
		Assert.Equal(401, match.MissionId); // the server's pick of the mode's missions (the collection one)
		var bobs = (Newtonsoft.Json.Linq.JArray)Other("bob", "GetMatchList", "matchType", ((int)MultiplayerMatch.MatchType.Private).ToString(), "matchScope", "1")["D"]["M"];
		Assert.Equal("Alice", (string)Assert.Single(bobs)["P1"]);

		// the hub's list refresh stores the list: the match cache keeps it over a restart
		ServiceLocator.Instance.Get<MultiplayerScreen>().RefreshMatchList(MultiplayerMatch.MatchType.Private, Match.GameMode.All, MultiplayerMatch.MatchScope.Player);
		Idle();
		PlayerLoop.Reset();
		StartGame();
		PlayerMatchCache.Instance.FillMatchList(ref matches);
		match = Assert.Single(matches);
		Assert.Equal("Bob", match.Team2Name);

		MultiplayerScreen screen = ServiceLocator.Instance.Get<MultiplayerScreen>();
		screen.RefreshMatchList(MultiplayerMatch.MatchType.Private, Match.GameMode.All, MultiplayerMatch.MatchScope.Player);
		Idle();
		var element = (MultiplayerMatchUIListElement)MultiplayerHubTests.Field<SelectableItemList>(screen, "matchList").GetItemAt(0);
		MultiplayerHubTests.Field<ActionButton>(element, "deleteButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Idle();
		PlayerMatchCache.Instance.FillMatchList(ref matches);
		Assert.Empty(matches);

		// Bob's invitation: Alice declines it from its row
		Other("bob", "CreateMatch", "matchType", ((int)MultiplayerMatch.MatchType.Private).ToString(), "matchMode", ((int)Match.GameMode.Collection).ToString(), "opponentPlayerName", "Alice");
		screen.RefreshMatchList(MultiplayerMatch.MatchType.Private, Match.GameMode.All, MultiplayerMatch.MatchScope.Player);
		Idle();
		element = (MultiplayerMatchUIListElement)MultiplayerHubTests.Field<SelectableItemList>(screen, "matchList").GetItemAt(0);
		MultiplayerHubTests.Field<ActionButton>(element, "deleteButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Idle();
		PlayerMatchCache.Instance.FillMatchList(ref matches);
		Assert.Empty(matches);
	}
}

public class MultiplayerHubTests : ServerTest
{

	[Fact]
	public void TheTournamentsAreListedAndThePlayerRegistersToTheSelectedOne()
	{
		StartGame();
		Register("Alice");
		LocalizationKeyProvider.Instance.SetInt("MDA", 1, true); // the multiplayer disclaimer accepted before
		Server.State.Tournaments.Add(Newtonsoft.Json.Linq.JObject.Parse("{ I: 5, N: 'Spring Cup', S: 1, R: true }"));
		MultiplayerScreen screen = ServiceLocator.Instance.Get<MultiplayerScreen>();
		var tournaments = Field<ChapterRowView>(screen, "tournamentList");
		screen.OnTournamentsButtonClick();
		WaitDialog("BasicTrainingDisclaimer");
		Dialogs.Cancel();
		screen.OnTournamentsButtonClick();
		Idle();
		Assert.Equal(1, tournaments.GetItemCount());
		Assert.Equal("Spring Cup", screen.SelectedTournament.Name);
		Assert.True(Field<ActionButton>(screen, "registerToTournamentButton").gameObject.activeSelf);

		screen.OnRegisterToTournamentButtonClick();
		Assert.Equal("TournamentRegistrationDisclaimer", Dialogs.Current.Key);
		Dialogs.Confirm();
		WaitDialog("TournamentRegistrationConfirmation");
		Assert.Contains("Alice/5", Server.State.TournamentRegistrations);
	}

	internal static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	[Fact]
	public void TheHubListsTheMatchesOfTheScopeAndModeAndTheLeaderboard()
	{
		StartGame();
		Register("Alice");
		Other("bob", "Register", "playerName", "Bob");
		string engine = SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion.ToString();
		Other("bob", "CreateMatch", "matchType", ((int)MultiplayerMatch.MatchType.Ranked).ToString(), "matchMode", ((int)Match.GameMode.Collection).ToString(), "resolutionEngineVersion", engine);
		MultiplayerScreen screen = ServiceLocator.Instance.Get<MultiplayerScreen>();
		var matchList = Field<SelectableItemList>(screen, "matchList");
		var leaderboard = Field<LeagueEntryCollection>(screen, "leaderboardPlayerList");

		// the first visit warns that the basic training is not done, the next asks to accept the asynchronous play
		screen.SelectMatchType(MultiplayerMatch.MatchType.Ranked);
		WaitDialog("BasicTrainingDisclaimer");
		Dialogs.Cancel();
		screen.SelectMatchType(MultiplayerMatch.MatchType.Ranked);
		WaitDialog("AsynchronousMultiplayerDisclaimer");
		Dialogs.Confirm();
		Idle();
		Assert.Equal(0, matchList.GetItemCount());

		screen.OnAllMatchesTabClick();
		Assert.Equal("Refreshing the match list...", Dialogs.Last.Message);
		Idle();
		Assert.Equal(MultiplayerMatch.MatchScope.All, screen.SelectedMatchScope);
		Assert.Equal(1, matchList.GetItemCount());
		screen.OnEliminationModeTabClick();
		Assert.Equal(0, matchList.GetItemCount());
		screen.OnCollectionModeTabClick();
		Assert.Equal(1, matchList.GetItemCount());
		screen.OnGhostMatchesTabClick(); // the ghost matches' list has its cache
		Idle();
		Assert.Equal(MultiplayerMatch.MatchScope.Ghost, screen.SelectedMatchScope);

		screen.OnGlobalLeaderboardTabClick();
		Idle();
		Assert.Equal(2, leaderboard.GetItemCount());
		Assert.Equal("LeaderboardPresenceDisclaimer", Dialogs.Current.Key);
		Dialogs.Confirm();

		// a replay by its ID: an unknown ID asks again
		screen.OnReplayButtonClick();
		WaitInput("ReplayMatchIDInput");
		Assert.False(Inputs.Submit("#1"));
		Assert.True(Inputs.Submit("999"));
		WaitDialog("InvalidMatchIDError");
		Dialogs.Confirm();
		Assert.Equal("999", WaitInput("ReplayMatchIDInput").Text);
		Inputs.Cancel();

		// a private match Bob set up against Alice waits for her team: the private tags show it as new
		screen.RefreshAllNewTags();
		Assert.False(UiVisibility.IsVisible(Field<RectTransform[]>(screen, "newPrivateMatchTags")[0], VisibilityMode.Default));
		Assert.False(UiVisibility.IsVisible(Field<RectTransform[]>(screen, "newMatchTags")[0], VisibilityMode.Default));
		string id = (string)Other("bob", "CreateMatch", "matchType", ((int)MultiplayerMatch.MatchType.Private).ToString(), "matchMode", ((int)Match.GameMode.Collection).ToString(),
			"resolutionEngineVersion", engine, "opponentPlayerName", "Alice")["D"]["MI"];
		Other("bob", "CommitMatch", "matchID", id, "playerConfig", "{}");
		screen.SelectMatchType(MultiplayerMatch.MatchType.Private);
		Idle();
		Assert.Equal(1, matchList.GetItemCount());
		Assert.True(UiVisibility.IsVisible(Field<RectTransform[]>(screen, "newPrivateMatchTags")[0], VisibilityMode.Default));
		Assert.True(UiVisibility.IsVisible(Field<RectTransform[]>(screen, "newMatchTags")[0], VisibilityMode.Default));
	}
}
