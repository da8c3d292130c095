using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The server jobs: the game's server stand-in on a free port, the boot scene, and what the game scene holds
public abstract class ServerTest : GameTest {
	protected readonly GameServerStub Server;

	protected ServerTest() {
		Server = GameServerStub.Start(0);
		Server.State.SharedConfig = Newtonsoft.Json.Linq.JObject.Parse(@"{ Version: 1, InitUnlockPoints: 0, FreeAccountUnlockPointsRewardMultiplier: 1,
			DefaultXPLevel: 1, XPLevelFirstThreshold: 100, XPLevelThresholdIncrement: 50, XPLevelMaxThreshold: 300,
			LevelUpUnlockPointsRewardStart: 10, LevelUpUnlockPointsRewardInc: 5, DefaultLeague: 1, InitEloRating: 1000,
			LeaguePromotionUnlockPointsRewardStart: 20, LeaguePromotionUnlockPointsRewardInc: 10,
			LeagueConfigs: [ { League: 1, PromotionScore: 3010, DemotionScore: 0 }, { League: 2, PromotionScore: 3100, DemotionScore: 2990 } ],
			CampaignChaterUnlockPointsRewardStart: 10, CampaignChaterUnlockPointsRewardInc: 10, CustomizationItemCategories: [], UnlockPointsIAPProducts: [] }");
		Environment.SetEnvironmentVariable(DialogSystem.ServerUrlVariable, Server.Url);
	}

	public override void Dispose() {
		base.Dispose();
		Server.Dispose();
	}

	protected static DialogService Dialogs { get { return DialogService.Instance; } }
	protected static DialogManager Inputs { get { return DialogManager.Instance; } }

	protected static void Boot() {
		GameLoader loader = BootScene.Create();
		foreach (Type type in new[] { typeof(UrlBuilder), typeof(DemoController), typeof(DaemonMatchWatcher), typeof(ServiceLocator), typeof(ServiceLocator2), typeof(FeatureConfigManager), typeof(SettingsManager), typeof(MatchStatusPanel), typeof(MatchController2), typeof(MainMenuScreen2), typeof(TeamSetupScreen),
			typeof(FeatureUnlockManager), typeof(AccessibilityService), typeof(CoroutineRunner), typeof(RewardPanel), typeof(SessionManager2), typeof(SurveyDialog), typeof(GhostMatchCache), typeof(TutorialManager),
			typeof(MultiplayerScreen), typeof(MatchSetupPopup) })
			Make(type, null, type.Name, 2);
		foreach (Component cache in new Component[] { PlayerDescriptor.Instance, GhostMatchCache.Instance, LeagueMatchCache.Instance, AllScopeMatchCache.Instance, PlayerRole.Current, PlayerMatchCache.Instance, MatchSelectionManager.Instance })
			cache.Set("lastMatchListUpdateTimePlayerPrefKey", "MLU_" + cache.GetType().Name).Set("matchListValidityTimeOut", 60f).Set("maxMatchCount", 50);
		NoNullArrays(SharedConfigManager.Instance.AppConfig);
		NoNullArrays(SharedConfigManager.Instance.GameConfig);
		PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Game" || !Busy(loader), 2000);
	}

	// Whether the behaviour still runs a coroutine (a request waiting for its answer)
	protected static bool Busy(MonoBehaviour behaviour) {
		var running = (System.Collections.IList)typeof(MonoBehaviour).GetField("coroutines", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(behaviour);
		return running.Count > 0;
	}

	// Waits for every request sent to be answered
	protected static void Idle() { Wait(() => !Busy(GameServerController.Instance)); }

	// Unity's serializer leaves no serialized array null: an empty one where the asset has none
	protected static void NoNullArrays(object asset) {
		foreach (FieldInfo f in asset.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.FieldType.IsArray && f.GetValue(asset) == null) f.SetValue(asset, Array.CreateInstance(f.FieldType.GetElementType(), 0));
	}

	// A scene object: its serialized widget fields (a component, or an array of them) linked to new ones, as the
	// scene would, to the given depth; it wakes once linked
	protected static Component Make(Type type, Transform parent, string name, int depth) {
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		Component component = type == typeof(Transform) || type == typeof(RectTransform) ? go.AddComponent<RectTransform>() : go.AddComponent(type);
		for (Type t = type; depth > 0 && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) || f.GetValue(component) != null) continue;
				if (f.FieldType.IsAbstract || f.FieldType.IsArray && f.FieldType.GetElementType().IsAbstract) continue;
				if (f.FieldType == typeof(GameObject)) {
					f.SetValue(component, Make(typeof(Transform), go.transform, f.Name, 0).gameObject);
					continue;
				}
				if (typeof(Component).IsAssignableFrom(f.FieldType))
					f.SetValue(component, Make(f.FieldType, go.transform, f.Name, depth - 1));
				else if (f.FieldType.IsArray && typeof(Component).IsAssignableFrom(f.FieldType.GetElementType())) {
					Array items = Array.CreateInstance(f.FieldType.GetElementType(), 1);
					items.SetValue(Make(f.FieldType.GetElementType(), go.transform, f.Name, depth - 1), 0);
					f.SetValue(component, items);
				}
			}
		go.SetActive(true);
		return component;
	}

	protected static T Make<T>(int depth = 2) where T : Component { return (T)Make(typeof(T), null, typeof(T).Name, depth); }

	// Registers the player through the account dialogs
	protected static void Register(string name) {
		GameServerController.Instance.ShowPlayerAccountRequiredDisclaimer();
		Dialogs.Confirm();
		Inputs.Submit(name);
		WaitDialog("EmailRequiredDisclaimer");
		Dialogs.Cancel();
	}

	// Another player's game: a request to the server in its own session
	protected Newtonsoft.Json.Linq.JObject Other(string session, string service, params string[] fields) {
		var form = new Dictionary<string, string> { { "s", session } };
		for (int i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
		using (var http = new System.Net.Http.HttpClient())
			return Newtonsoft.Json.Linq.JObject.Parse(http.PostAsync(Server.Url + service, new System.Net.Http.FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
	}

	protected static bool Wait(Func<bool> condition) { return PlayerLoop.RunUntil(condition, 5000); }

	// Waits for the dialog (section/key) to show
	protected static DialogService.Dialog WaitDialog(string key) {
		Wait(() => Dialogs.Current != null && Dialogs.Current.Key == key);
		Assert.Equal(key, Dialogs.Current == null ? null : Dialogs.Current.Key);
		return Dialogs.Current;
	}

	protected static DialogManager.InputDialog WaitInput(string key) {
		Wait(() => Inputs.Current != null && Inputs.Current.Key == key);
		Assert.Equal(key, Inputs.Current == null ? null : Inputs.Current.Key);
		return Inputs.Current;
	}
}

public class AccountTests : ServerTest {

	[Fact]
	public void RegisterSetEmailThenLogInOnAnotherDeviceWithTheSecurityCode() {
		Boot();
		GameServerController server = GameServerController.Instance;
		server.ShowPlayerAccountRequiredDisclaimer();
		WaitDialog("PlayerAccountRequiredDisclaimer");
		Dialogs.Confirm();
		Assert.True(Inputs.Submit("Alice"));
		WaitDialog("EmailRequiredDisclaimer");
		Assert.Equal("Alice", PageCache.Instance.GetPlayerName());
		Dialogs.Confirm();
		Assert.True(Inputs.Submit("alice@example.com"));
		Idle();
		Assert.Equal("alice@example.com", Server.State.EmailOf("Alice"));

		// another device: a new session, then change account, name, security code (e-mailed by the server)
		PlayerPrefs.DeleteAll();
		server.ChangeAccount();
		Assert.True(Inputs.Submit("alice"));
		WaitInput("SecurityCodeInput");
		Assert.True(Inputs.Submit(Server.State.SecurityCodeOf("Alice")));
		Wait(() => PageCache.Instance.GetPlayerName() == "Alice");
		Assert.Equal("Alice", PageCache.Instance.GetPlayerName());
		Assert.False(string.IsNullOrEmpty(PageCache.Instance.GetPlayerId()));
	}
}

public class PlayerDataSyncTests : ServerTest {

	[Fact]
	public void LoggingInOnAnotherDeviceShowsTheConflictAndKeepingTheServersDataAppliesIt() {
		Boot();
		DialogScreen.Instance.Set("syncedKeys", new[] { "SyncedValue" });
		Register("Alice");
		PlayerPrefs.SetString("SyncedValue", "from the first device");
		Assert.True(DialogScreen.Instance.TryShowPanel(false, false, true));
		Wait(() => !DialogScreen.Instance.IsSaving());
		Assert.Equal(1, DialogScreen.Instance.GetLocalVersion());

		// the second device logs in: its push is refused, the server's data is shown against its own
		PlayerLoop.Reset();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetString("SyncedValue", "from the second device");
		Boot();
		DialogScreen.Instance.Set("syncedKeys", new[] { "SyncedValue" });
		GameServerController.Instance.ChangeAccount();
		Inputs.Submit("Alice");
		WaitInput("SecurityCodeInput");
		Inputs.Submit(Server.State.SecurityCodeOf("Alice"));
		DialogService.Dialog conflict = WaitDialog("DataSyncConflictError");
		Dialogs.Confirm();
		Assert.Equal("from the first device", PlayerPrefs.GetString("SyncedValue"));
		Assert.Equal(1, DialogScreen.Instance.GetLocalVersion());
	}
}

public class BugReportTests : ServerTest {

	[Fact]
	public void TheReportSendsTheMessageWithTheLogOrShowsTheErrorWhenTheServerIsGone() {
		Boot();
		Make<AudioAndGameSettingsScreen>();
		ConsoleCommands commands = Make<ConsoleCommands>();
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

public class CampaignResultTests : ServerTest {

	[Fact]
	public void AWonLevelReportsItsScoreAndTheNextStandingLevelsThePlayerUp() {
		Boot();
		Register("Alice");
		LevelProgressPanel panel = Make<LevelProgressPanel>();
		Assert.Equal(1, MatchResultReporter.Instance.GetLeagueLevel());

		var level = new CampaignLevel { ID = 7, SlotCount = 1, Level = 2 };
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

public class MultiplayerMatchTests : ServerTest {

	[Fact]
	public void ARankedMatchIsCreatedJoinedCommittedAndItsResultReported() {
		Boot();
		Register("Alice");
		Other("bob", "Register", "playerName", "Bob");

		MatchResultReporter.Instance.CreateMatch(MultiplayerMatch.MatchType.Ranked, Match.GameMode.Collection, null, -1, true, true, false);
		Idle();
		var mine = new List<MultiplayerMatch>();
		PlayerDescriptor.Instance.FillMatchList(ref mine);
		MultiplayerMatch match = Assert.Single(mine);
		Assert.True(match.ID > 0);

		// Bob takes the open seat and commits his team, Alice commits hers: the match is ready
		Other("bob", "JoinMatch", "matchID", match.ID.ToString());
		Other("bob", "CommitMatch", "matchID", match.ID.ToString(), "playerConfig", "{}");
		MatchResultReporter.Instance.CommitMultiplayerMatch(match, new Match.TeamSetup2 { Slots = new Match.TeamSlot[0], Bots = new AiBehaviorTree[0] });
		Idle();
		Assert.True((bool)Other("bob", "GetMatch", "matchID", match.ID.ToString())["D"]["P1P"]);

		MatchResultReporter.Instance.ReportMatchResult(match.ID, 1, 12, 4, 0, "hash");
		Idle();
		Assert.Equal(1, (int)Other("bob", "GetMatch", "matchID", match.ID.ToString())["D"]["WPS"]);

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
