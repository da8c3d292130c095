using System;
using System.Collections.Generic;
using System.Linq;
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
			CampaignChaterUnlockPointsRewardStart: 10, CampaignChaterUnlockPointsRewardInc: 10, CustomizationItemCategories: [], UnlockPointsIAPProducts: [], RuntimeMaxEvaluableNodeCount: 500 }");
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

	// A new player opens the multiplayer hub from the header: past the basic training's warning, then the asynchronous play's disclaimer
	protected static MultiplayerScreen OpenHub()
	{
		MainMenuScreen menu = ServiceLocator.Instance.Get<MainMenuScreen>();
		Click(menu, nameof(MainMenuScreen.OnMultiplayerButtonClick));
		WaitDialog("BasicTrainingDisclaimer");
		Dialogs.Cancel();
		Click(menu, nameof(MainMenuScreen.OnMultiplayerButtonClick));
		WaitDialog("AsynchronousMultiplayerDisclaimer");
		Dialogs.Confirm();
		return ServiceLocator.Instance.Get<MultiplayerScreen>();
	}

	// ... and makes the account its match list asks for
	protected static MultiplayerScreen OpenHub(string player)
	{
		MultiplayerScreen hub = OpenHub();
		WaitDialog("PlayerAccountRequiredDisclaimer");
		Dialogs.Confirm();
		Inputs.Submit(player);
		WaitDialog("EmailRequiredDisclaimer");
		Dialogs.Cancel();
		Idle();
		return hub;
	}

	// The row of the hub's match list showing the match
	protected static MultiplayerMatchUIListElement Row(MultiplayerScreen hub, string matchId)
	{
		var list = Field<SelectableItemList>(hub, "matchList");
		for (int i = 0; i < list.GetItemCount(); i++)
			if (list.GetItemAt(i).GetData().ID.ToString() == matchId) return (MultiplayerMatchUIListElement)list.GetItemAt(i);
		throw new Xunit.Sdk.XunitException("no row for match #" + matchId);
	}

	// The player's team for the mode's multiplayer matches, set up before: three classes running the stock collector
	protected static void SaveTeam(Match.GameMode mode)
	{
		MatchController2 game = MatchController2.Instance;
		var setup = new Match.TeamSetup2(3);
		string[] classes = { "Assault", "Sniper", "MachineGun" };
		for (int i = 0; i < classes.Length; i++) setup.Slots[i] = new Match.TeamSlot { BotId = AIStorageManager.Instance.FindByName("Stock/Collector").ID, WeaponName = classes[i] };
		game.SavePlayerConfig(game.BuildPlayerSetupKey(MatchController2.GameMode2.MultiplayerMatch_Join, mode, 1), mode, setup, 1);
	}

	// Another player's team, as its game commits it
	protected static string Team()
	{
		AiBehaviorTree collector = AIStorageManager.Instance.FindByName("Stock/Collector");
		return Newtonsoft.Json.JsonConvert.SerializeObject(new Match.TeamSetup2
		{
			Slots = new[] { new Match.TeamSlot { BotId = collector.ID, WeaponName = "Assault" }, new Match.TeamSlot { BotId = collector.ID, WeaponName = "Sniper" } },
			Bots = new[] { collector }
		});
	}

	internal static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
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
		Other("bob", "Register", "playerName", "Bob");
		// an account is needed: the hub's match list opens the account flow, a name taken asks again
		MultiplayerScreen hub = OpenHub();
		WaitDialog("PlayerAccountRequiredDisclaimer");
		Dialogs.Confirm();
		Inputs.Submit("bob");
		WaitDialog("RegisterDuplicatePlayerNameError");
		Dialogs.Confirm();
		Assert.Equal("bob", WaitInput("RegisterPlayerNameInput").Text);
		Inputs.Submit("Alice");
		WaitDialog("EmailRequiredDisclaimer");
		Dialogs.Cancel();
		Idle();

		Server.State.Maintenance = true;
		Click(hub, nameof(MultiplayerScreen.OnAllMatchesTabClick));
		WaitDialog("MaintenanceModeError");
		Dialogs.Confirm();
		Server.Dispose();
		Click(hub, nameof(MultiplayerScreen.OnLeagueMatchesTabClick));
		WaitDialog("UnknownRequestError");
	}

	[Fact]
	public void AnnouncementsAndSurveysShowOnceAndTheAnswerReachesTheServer()
	{
		StartGame();
		MultiplayerScreen hub = OpenHub("Alice");
		Server.State.Announcements.Add(Newtonsoft.Json.Linq.JObject.Parse("{ I: 1, L: 'NewSeason', A: 'OpenURL', U: 'https://example.com/season' }"));
		Server.State.Announcements.Add(Newtonsoft.Json.Linq.JObject.Parse("{ I: 2, L: 'FavoriteMode', W: [ 'Collection', 'Elimination', 'Domination' ] }"));
		Click(hub, nameof(MultiplayerScreen.OnAllMatchesTabClick));
		WaitDialog("NewSeason");
		Dialogs.Confirm();
		Assert.Equal("https://example.com/season", Application.lastOpenedUrl);

		var answers = (List<UnityEngine.UI.Button>)typeof(SurveyDialog).GetField("answerButtons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SurveyDialog.GetInstance());
		Assert.Equal(3, answers.Count);
		answers[1].OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
		Wait(() => Server.State.SurveyAnswers.Count > 0);
		Assert.Equal("1", Assert.Single(Server.State.SurveyAnswers).Value);

		// shown once
		Click(hub, nameof(MultiplayerScreen.OnLeagueMatchesTabClick));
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
		CampaignLevel won = MissionStorageHub.Instance.StorageManagers[0].FindById(201);
		LocalizationKeyProvider.Instance.SetInt(won.BuildMissionVictoryKey(), 1); // the player's progress and an AI of her own
		AIStorageManager.Instance.Add(new AiBehaviorTree(AIStorageManager.Instance.FindByName("Stock/Collector")) { Name = "Alice's Collector" });
		int version = DialogScreen.Instance.GetLocalVersion();
		Click(settings, nameof(settings.OnPushPlayerDataButtonClick));
		Wait(() => !DialogScreen.Instance.IsSaving());
		Click(settings, nameof(settings.OnTeamCompositionSaveSplitToggleValueChanged)); // a setting of the player's session, synced too
		Click(settings, nameof(settings.OnPushPlayerDataButtonClick));
		Wait(() => !DialogScreen.Instance.IsSaving());
		Assert.Equal(version + 2, DialogScreen.Instance.GetLocalVersion()); // pushed twice: ahead of a new device's own pushes

		// the second device logs in (the disclaimer's other choice): its push is refused, the server's data is shown against its own
		PlayerLoop.Reset();
		Application.persistentDataPath = System.IO.Path.Combine(DataPath, "C"); // a device of its own
		StartGame();
		Idle();
		settings = SettingsTests.ShowSettings();
		Click(settings, nameof(settings.OnLoginOrRegisterButtonClick));
		Dialogs.Cancel();
		Inputs.Submit("Alice");
		WaitInput("SecurityCodeInput");
		Inputs.Submit(Server.State.SecurityCodeOf("Alice"));
		Assert.Matches(@"This device: \d+ AIs, 0 campaign levels won, last synchronized \d{4}-.+\nServer: pushed from .+ \(Linux\) on \d{4}-", WaitDialog("DataSyncConflictError").Message);
		Dialogs.Confirm();
		Assert.Contains("TDWC", PlayerPrefs.GetString("LocalizationKeyProvider"));
		Assert.Contains("TSGMS", PlayerPrefs.GetString("SessionManager2"));
		Assert.Equal(version + 2, DialogScreen.Instance.GetLocalVersion());
		// without a restart: the solo menu shows her won level, the AI editor's store her AI
		Click(ServiceLocator.Instance.Get<MainMenuScreen>(), nameof(MainMenuScreen.OnSoloButtonClick));
		GameModeMenu solo = ServiceLocator.Instance.Get<GameModeMenu>();
		Click(solo, nameof(GameModeMenu.OnCollectionCampaignButtonClick));
		var level = (CampaignLevelButton)solo.Get<MissionListItem>("missionUIList").Items[0];
		Assert.Equal(201, level.GetData().ID);
		Assert.True(UiVisibility.IsVisible(level.Get<RectTransform>("completeTag"), VisibilityMode.Animated));
		Assert.NotNull(AIStorageManager.Instance.FindByName("Alice's Collector", false));
	}
}

public class BugReportTests : ServerTest
{

	[Fact]
	public void TheReportSendsTheMessageWithTheLogOrShowsTheErrorWhenTheServerIsGone()
	{
		StartGame();
		ConsoleCommands commands = ServiceLocator.Instance.Get<ConsoleCommands>();
		Click(commands, nameof(ConsoleCommands.OnBugReportButtonClick));
		Assert.False(Inputs.Submit("too short"));
		Debug.Log("a line of the log");
		Assert.True(Inputs.Submit("The bots stop moving after the second respawn."));
		WaitDialog("BugReportSuccess");
		Assert.Equal(new[] { "The bots stop moving after the second respawn." }, Server.State.BugReports);
		Assert.Contains("a line of the log", Server.State.BugLogs[0]);

		Dialogs.Confirm();
		Server.Dispose();
		Click(commands, nameof(ConsoleCommands.OnBugReportButtonClick));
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
		MultiplayerScreen hub = OpenHub("Alice");
		LevelProgressPanel panel = ServiceLocator.Instance.Get<LevelProgressPanel>();
		Assert.Equal(1, MatchResultReporter.Instance.GetLeagueLevel());

		// the ends of two matches of chapter 1's level 2, lost then won
		CampaignLevel level = MissionStorageHub.Instance.StorageManagers[0].GetAll()[1];
		level.ReportMissionResult(false, 3000, 30, 90);
		level.ReportMissionResult(true, 2500, 120, 40);
		Idle();

		// the standing comes with the hub's next match list
		Click(hub, nameof(MultiplayerScreen.OnPlayerMatchesTabClick));
		WaitDialog("LevelUpNotification");
		Assert.Equal(2, MatchResultReporter.Instance.GetLeagueLevel());
		Assert.Equal(120, MatchResultReporter.Instance.GetSavedLeaguePoints());
		Assert.Equal("20/150", Field<UnityEngine.UI.Text>(panel, "scoreLabel").text);
	}
}

public class MultiplayerMatchTests : ServerTest
{

	[Fact]
	public void ARankedMatchIsCreatedWithTheTeamJoinedAndItsResultMovesThePlayerUp_AnOpenOneIsDeletedFromItsRow()
	{
		StartGame();
		SaveTeam(Match.GameMode.Collection);
		MultiplayerScreen hub = OpenHub("Alice");
		TeamSetupScreen teams = ServiceLocator.Instance.Get<TeamSetupScreen>();
		Other("bob", "Register", "playerName", "Bob");

		Click(hub, nameof(MultiplayerScreen.OnCollectionModeTabClick));
		Click(hub, nameof(MultiplayerScreen.OnPlayButtonClick));
		Click(teams, nameof(TeamSetupScreen.OnReadyButtonClick));
		Idle();
		var mine = new List<MultiplayerMatch>();
		PlayerDescriptor.Instance.FillMatchList(ref mine);
		MultiplayerMatch match = Assert.Single(mine);
		string id = match.ID.ToString();
		Assert.True((bool)Other("bob", "GetMatch", "matchID", id)["D"]["P1P"]); // Alice's team committed

		// Bob takes the open seat and commits his team: the match is ready; its end reports the result
		Other("bob", "JoinMatch", "matchID", id);
		Other("bob", "CommitMatch", "matchID", id, "playerConfig", Team());
		int change = 0;
		MatchResultReporter.Instance.ReportMatchResult(match.ID, 1, 12, 4, 0, "hash", result => change = result.Player1Seed);
		Idle();
		Assert.Equal(16, change); // Alice's rating change: a win against an even rating
		Assert.Equal(1, (int)Other("bob", "GetMatch", "matchID", id)["D"]["WPS"]);

		// the win's rating moves Alice up a league: the hub's next standing tells it
		Click(hub, nameof(MultiplayerScreen.OnPlayerMatchesTabClick));
		WaitDialog("LeaguePromotionNotification");
		Dialogs.Confirm();
		Assert.Equal(2, MatchResultReporter.Instance.GetDefaultLeague());
		Assert.Contains("(+16)", Field<TextLabel>(Row(hub, id), "leftPlayerNameLabel").GetText()); // each player's rating change
		Assert.Contains("(-16)", Field<TextLabel>(Row(hub, id), "rightPlayerNameLabel").GetText());

		// an open unranked match is deleted from its row
		Click(hub, nameof(MultiplayerScreen.OnUnrankedButtonClick));
		Idle();
		Click(hub, nameof(MultiplayerScreen.OnPlayButtonClick));
		Click(teams, nameof(TeamSetupScreen.OnReadyButtonClick));
		Idle();
		Click(hub, nameof(MultiplayerScreen.OnPlayerMatchesTabClick));
		Idle();
		var unranked = new List<MultiplayerMatch>();
		PlayerRole.Current.FillMatchList(ref unranked);
		string open = Assert.Single(unranked).ID.ToString();
		Click(Row(hub, open), nameof(MultiplayerMatchUIListElement.OnDeleteButtonClick));
		Idle();
		PlayerRole.Current.FillMatchList(ref unranked);
		Assert.Empty(unranked);
		Assert.Equal("DM", (string)Other("bob", "JoinMatch", "matchID", open)["E"]);
	}
}

public class PrivateMatchTests : ServerTest
{

	[Fact]
	public void APrivateMatchIsSetUpInThePopupAfterTheTeamAndAnInvitationIsPlayedAfterAReplayOrDeclined()
	{
		StartGame();
		SaveTeam(Match.GameMode.Collection);
		MultiplayerScreen hub = OpenHub("Alice");
		Other("bob", "Register", "playerName", "Bob");
		TeamSetupScreen teams = ServiceLocator.Instance.Get<TeamSetupScreen>();
		Click(hub, nameof(MultiplayerScreen.OnPrivateButtonClick));
		Idle();
		Click(hub, nameof(MultiplayerScreen.OnCollectionModeTabClick));
		Click(hub, nameof(MultiplayerScreen.OnPlayButtonClick));
		MatchSetupPopup popup = MatchSetupPopup.Instance;
		UnityEngine.UI.InputField opponent = popup.GetComponentInChildren<UnityEngine.UI.InputField>(true);
		opponent.text = "Alice"; // not oneself
		Assert.False(Field<ActionButton>(popup, "okButton").GetComponent<UnityEngine.UI.Button>().IsInteractable());
		opponent.text = "Bob";
		Click(popup, nameof(MatchSetupPopup.OnOKButtonClick));
		Click(teams, nameof(TeamSetupScreen.OnReadyButtonClick));
		Idle();
		var matches = new List<MultiplayerMatch>();
		PlayerMatchCache.Instance.FillMatchList(ref matches);
		MultiplayerMatch match = Assert.Single(matches);
		Assert.Equal(401, match.MissionId); // the server's pick of the mode's missions (the collection one)
		string id = match.ID.ToString();
		var bobs = (Newtonsoft.Json.Linq.JArray)Other("bob", "GetMatchList", "matchType", ((int)MultiplayerMatch.MatchType.Private).ToString(), "matchScope", "1")["D"]["M"];
		Assert.Equal("Alice", (string)Assert.Single(bobs)["P1"]);
		Click(hub, nameof(MultiplayerScreen.OnPlayerMatchesTabClick)); // the selected tab again: the list refreshes
		Idle();
		Assert.Equal("Bob (?)", Field<TextLabel>(Row(hub, id), "rightPlayerNameLabel").GetText()); // the row names the opponent, his score unknown

		// Bob plays it meanwhile: it can no longer be deleted; Alice watches its replay from its row, and leaves it
		Other("bob", "JoinMatch", "matchID", id);
		Other("bob", "CommitMatch", "matchID", id, "playerConfig", Team());
		Other("bob", "SetMatchWinner", "matchID", id, "winnerPlayerSlot", "2", "player1Score", "0", "player2Score", "1");
		Click(Row(hub, id), nameof(MultiplayerMatchUIListElement.OnDeleteButtonClick));
		WaitDialog("CannotDeleteMatchError");
		Dialogs.Confirm();
		Click(hub, nameof(MultiplayerScreen.OnPlayerMatchesTabClick));
		Idle();
		AiEditorScreen game = ServiceLocator.Instance.Get<AiEditorScreen>();
		Click(Row(hub, id), nameof(MultiplayerMatchUIListElement.OnReplayButtonClick));
		Idle();
		Click(game.GetComponentInChildren<MatchIntroPanel>(true), nameof(MatchIntroPanel.OnClick));
		Assert.True(PlayerLoop.RunUntil(() => MatchController2.Instance.GetCurrentTurn() > 50, 2000));
		Click(game, nameof(AiEditorScreen.OnBackButtonClick));
		Dialogs.Confirm();
		Assert.True(hub.IsShown() && Field<SelectableItemList>(hub, "matchList").IsVisible()); // the hub back with its list

		// Bob's invitation: Alice's team is committed and the match plays
		string invitation = (string)Other("bob", "CreateMatch", "matchType", ((int)MultiplayerMatch.MatchType.Private).ToString(), "matchMode", ((int)Match.GameMode.Collection).ToString(),
			"resolutionEngineVersion", SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion.ToString(), "opponentPlayerName", "Alice")["D"]["MI"];
		Other("bob", "CommitMatch", "matchID", invitation, "playerConfig", Team());
		Click(hub, nameof(MultiplayerScreen.OnPlayerMatchesTabClick)); // the selected tab again: refreshed
		Idle();
		Click(Row(hub, invitation), nameof(MultiplayerMatchUIListElement.OnDeployButtonClick));
		Click(teams, nameof(TeamSetupScreen.OnReadyButtonClick));
		Idle();
		Assert.True((bool)Other("bob", "GetMatch", "matchID", invitation)["D"]["P2P"]);
		Assert.True(game.isActiveAndEnabled);
		Click(game, nameof(AiEditorScreen.OnReadyButtonClick)); // its watch button
		Click(game, nameof(AiEditorScreen.OnFastForwardButtonClick));
		Assert.True(PlayerLoop.RunUntil(() => MatchController2.Instance.IsMatchOver, 5000));

		// the next one Alice declines from its row
		Click(game, nameof(AiEditorScreen.OnBackButtonClick)); // the match over: no question
		string declined = (string)Other("bob", "CreateMatch", "matchType", ((int)MultiplayerMatch.MatchType.Private).ToString(), "matchMode", ((int)Match.GameMode.Collection).ToString(), "opponentPlayerName", "Alice")["D"]["MI"];
		Click(hub, nameof(MultiplayerScreen.OnPlayerMatchesTabClick));
		Idle();
		Click(Row(hub, declined), nameof(MultiplayerMatchUIListElement.OnDeleteButtonClick));
		Idle();
		Assert.Equal("DM", (string)Other("bob", "GetMatch", "matchID", declined)["E"]);

		// the match cache keeps the list over a restart
		PlayerLoop.Reset();
		StartGame();
		PlayerMatchCache.Instance.FillMatchList(ref matches);
		Assert.Equal(new[] { id, invitation }, matches.Select(m => m.ID.ToString()).OrderBy(m => m));
	}
}

public class MultiplayerHubTests : ServerTest
{

	[Fact]
	public void TheTournamentsAreListedAndThePlayerRegistersToTheOneSelectedInItsRow()
	{
		StartGame();
		OpenHub("Alice");
		// a registered player's next launch, the training won: a moment after the start, the multiplayer lists refresh, the tournaments' too
		WinTheBasicTraining();
		int version = DialogScreen.Instance.GetLocalVersion();
		PlayerLoop.Reset();
		StartGame();
		float start = Time.time;
		Wait(() => Time.time > start + 4f);
		Idle();
		WaitDialog("EmailRequiredDisclaimer"); // no e-mail yet: the reminder
		Assert.Equal(version + 1, DialogScreen.Instance.GetLocalVersion()); // in sync with the server: only the won training is pushed
		Dialogs.Cancel();
		Server.State.Tournaments.Add(Newtonsoft.Json.Linq.JObject.Parse("{ I: 6, N: 'Summer Cup', S: 1, R: true }"));
		Click(ServiceLocator.Instance.Get<MainMenuScreen2>(), nameof(MainMenuScreen2.OnMultiplayerButtonClick)); // the home's, its disclaimers seen
		MultiplayerScreen hub = ServiceLocator.Instance.Get<MultiplayerScreen>();
		Assert.True(Field<SelectableItemList>(hub, "matchList").IsVisible() && !Field<LeagueEntryCollection>(hub, "leaderboardPlayerList").IsVisible()); // its match list, not the leaderboard
		var tournaments = Field<ChapterRowView>(hub, "tournamentList");
		Click(hub, nameof(MultiplayerScreen.OnTournamentsButtonClick));
		Idle();
		Assert.Equal(1, tournaments.GetItemCount()); // as listed at the start
		Click(hub, nameof(MultiplayerScreen.OnPlayerMatchesTabClick)); // the selected tab again: refreshed
		Idle();
		Assert.Equal(2, tournaments.GetItemCount());
		Assert.Equal("Arena Cup", hub.SelectedTournament.Name); // the server's running one first, until the player picks another

		Click(tournaments.GetItemAt(1), "Click"); // the row's own button
		Idle();
		Assert.Equal("Summer Cup", hub.SelectedTournament.Name);
		Click(hub, nameof(MultiplayerScreen.OnTournamentsButtonClick)); // the tournaments again: the list fresh, the picked one still offers its registration
		Idle();
		Click(hub, nameof(MultiplayerScreen.OnTournamentButtonClick));
		Assert.EndsWith("tournament?tournamentID=6", Application.lastOpenedUrl);
		Click(hub, nameof(MultiplayerScreen.OnRegisterToTournamentButtonClick));
		Assert.Equal("TournamentRegistrationDisclaimer", Dialogs.Current.Key);
		Dialogs.Confirm();
		WaitDialog("TournamentRegistrationConfirmation");
		Assert.Contains("Alice/6", Server.State.TournamentRegistrations);
	}

	[Fact]
	public void TheHubListsTheMatchesOfTheScopeAndModeAndTheLeaderboard()
	{
		StartGame();
		Other("bob", "Register", "playerName", "Bob");
		string engine = SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion.ToString();
		Other("bob", "CreateMatch", "matchType", ((int)MultiplayerMatch.MatchType.Ranked).ToString(), "matchMode", ((int)Match.GameMode.Collection).ToString(), "resolutionEngineVersion", engine);
		MultiplayerScreen hub = OpenHub("Alice");
		var matchList = Field<SelectableItemList>(hub, "matchList");
		var leaderboard = Field<LeagueEntryCollection>(hub, "leaderboardPlayerList");
		Assert.Equal(0, matchList.GetItemCount()); // the player's own ranked matches

		Click(hub, nameof(MultiplayerScreen.OnAllMatchesTabClick));
		Assert.Equal("Refreshing the match list...", Dialogs.Last.Message);
		Idle();
		Assert.Equal(MultiplayerMatch.MatchScope.All, hub.SelectedMatchScope);
		Assert.Equal(1, matchList.GetItemCount());
		Click(hub, nameof(MultiplayerScreen.OnEliminationModeTabClick));
		Assert.Equal(0, matchList.GetItemCount());
		Click(hub, nameof(MultiplayerScreen.OnCollectionModeTabClick));
		Assert.Equal(1, matchList.GetItemCount());
		Click(hub, nameof(MultiplayerScreen.OnGhostMatchesTabClick)); // the ghost matches' list has its cache
		Idle();
		Assert.Equal(MultiplayerMatch.MatchScope.Ghost, hub.SelectedMatchScope);

		Click(hub, nameof(MultiplayerScreen.OnGlobalLeaderboardTabClick));
		Idle();
		Assert.Equal(2, leaderboard.GetItemCount());
		Assert.Equal("LeaderboardPresenceDisclaimer", Dialogs.Current.Key);
		Dialogs.Confirm();
		Assert.False(matchList.IsVisible());

		// Bob's row: his stats page, an invitation set up in the popup
		LeaderboardPlayerRow bob = Enumerable.Range(0, leaderboard.GetItemCount()).Select(i => (LeaderboardPlayerRow)leaderboard.GetItemAt(i)).Single(r => r.GetEntry().Name == "Bob");
		Click(bob, nameof(LeaderboardPlayerRow.OnPlayerStatsButtonClick));
		Assert.EndsWith("player?name=Bob", Application.lastOpenedUrl);
		Click(bob, nameof(LeaderboardPlayerRow.OnPrivateInvitationButtonClick));
		MatchSetupPopup popup = MatchSetupPopup.Instance;
		Assert.True(popup.IsVisible());
		Assert.Equal("Bob", popup.GetComponentInChildren<UnityEngine.UI.InputField>(true).text);
		Click(popup, nameof(MatchSetupPopup.OnCancelButtonClick));
		Assert.False(popup.IsVisible());

		// a replay by its ID: an unknown ID asks again
		Click(hub, nameof(MultiplayerScreen.OnReplayButtonClick));
		WaitInput("ReplayMatchIDInput");
		Assert.False(Inputs.Submit("#1"));
		Assert.True(Inputs.Submit("999"));
		WaitDialog("InvalidMatchIDError");
		Dialogs.Confirm();
		Assert.Equal("999", WaitInput("ReplayMatchIDInput").Text);
		Inputs.Cancel();

		// a private match Bob set up against Alice waits for her team: the private tags show it as new
		Click(hub, nameof(MultiplayerScreen.OnPrivateButtonClick));
		Idle();
		Assert.False(UiVisibility.IsVisible(Field<RectTransform[]>(hub, "newPrivateMatchTags")[0], VisibilityMode.Default));
		string id = (string)Other("bob", "CreateMatch", "matchType", ((int)MultiplayerMatch.MatchType.Private).ToString(), "matchMode", ((int)Match.GameMode.Collection).ToString(),
			"resolutionEngineVersion", engine, "opponentPlayerName", "Alice")["D"]["MI"];
		Other("bob", "CommitMatch", "matchID", id, "playerConfig", Team());
		Click(hub, nameof(MultiplayerScreen.OnPlayerMatchesTabClick));
		Idle();
		Assert.Equal(1, matchList.GetItemCount());
		Assert.True(UiVisibility.IsVisible(Field<RectTransform[]>(hub, "newPrivateMatchTags")[0], VisibilityMode.Default));
		Assert.True(UiVisibility.IsVisible(Field<RectTransform[]>(hub, "newMatchTags")[0], VisibilityMode.Default));
	}
}
