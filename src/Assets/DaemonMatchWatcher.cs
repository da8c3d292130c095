/*
 * Polls the game server for the next recordable match while its command-line gate is on, then
 * loads and plays each match it receives. A request goes out only after the cooldown has passed,
 * none is already pending, and either the main menu is active or the result screen has shown long
 * enough. Both the success and error handlers clear the pending flag and restart the cooldown.
 */
using System.Collections.Generic;
using UnityEngine;

public class DaemonMatchWatcher : CommandGatedBehaviour {
	[SerializeField] private float requestCooldown;
	[SerializeField] private float gameOverPanelDisplayDuration;
	private MainMenuScreen2 mainMenu;
	private bool requestPending;
	private bool controlObs;
	private string daemonType;
	private int tournamentId;
	private bool obsInGameScene;
	private float nextRequestTime;
	private Dictionary<string, object> requestParams;

	public static DaemonMatchWatcher Instance { get; private set; }

	public bool SkipDisplay { get; private set; }

	/// <summary>
	/// Instance is assigned in the constructor, so the most recently constructed watcher is the one
	/// exposed.
	/// </summary>
	public DaemonMatchWatcher() {
		Instance = this;
	}

	protected override void RunTick() {
		if (mainMenu == null) {
			mainMenu = ServiceLocator.GetInstance().Find<MainMenuScreen2>();
			if (mainMenu == null)
				return;
		}
		if (Time.realtimeSinceStartup >= nextRequestTime) {
			if (!requestPending) {
				// With SkipDisplay set, an active result screen triggers the next request at once
				// instead of waiting gameOverPanelDisplayDuration.
				if (mainMenu.IsActive() ||
					(MatchResultScreen.Instance.IsActive() && (Time.realtimeSinceStartup > MatchResultScreen.Instance.LastUpdateTime + gameOverPanelDisplayDuration || SkipDisplay))) {
					RequestNextMatch();
				}
			}
		}
	}

	private void OnNextMatchReceived(MatchResultReporter.BotDefinition record) {
		// obsInGameScene tracks the current OBS scene, so the game scene is started once rather
		// than for every match.
		if (controlObs && !obsInGameScene) {
			System.Diagnostics.Process.Start("OBS_game");
			obsInGameScene = true;
		}
		if (MatchController2.Instance.IsAiDebuggerOpen())
			MatchController2.Instance.CloseAiDebugger();
		MatchController2.Instance.ClearMatch();
		MultiplayerMatch.MatchType matchType = record.Type;
		MultiplayerMatch match = null;
		match = MultiplayerMatch.CreateMatch(matchType);
		match.ApplyRecord(record);
		match.PushToServer(!SkipDisplay, true);
		// Clearing the flag and pushing nextRequestTime forward lets RunTick ask again after
		// requestCooldown seconds.
		requestPending = false;
		nextRequestTime = Time.realtimeSinceStartup + requestCooldown;
	}

	private void RequestNextMatch() {
		Debug.LogWarning("DaemonMode.WatchNextMatch");
		ListUtility.ResetDictionary(ref requestParams, null);
		requestParams.Add("daemonType", daemonType);
		requestParams.Add("tournamentID", tournamentId);
		requestPending = true;
		GameServerController.Instance.SendRequest<MatchResultReporter.BotDefinition>("GetNextRecordableMatch", requestParams, OnNextMatchReceived, OnNextMatchError, null, null, true, -1f, true);
	}

	private void Start() {
		SkipDisplay = DeviceInfo.GetArgumentValue("SkipDisplay", "-", "Y") == "Y";
		controlObs = DeviceInfo.GetArgumentValue("ControlOBS", "-", "Y") == "Y";
		daemonType = DeviceInfo.GetArgumentValue("DaemonType", "-", "Y");
		// A missing or non-numeric TournamentID leaves tournamentId at 0, since TryParse writes 0
		// on failure.
		int.TryParse(DeviceInfo.GetArgumentValue("TournamentID", "-", "Y"), out tournamentId);
	}

	private bool OnNextMatchError(DialogSystem.ResponseCode code, string message, bool silent) {
		requestPending = false;
		nextRequestTime = Time.realtimeSinceStartup + requestCooldown;
		// Only the no-match code paired with the message "RC" returns to the main menu and
		// switches OBS back; every path returns true.
		if (code == DialogSystem.ResponseCode.NoRecordableMatch && message == "RC") {
			Debug.Log("No recordable match found.");
			ServiceLocator.GetInstance().Open<MainMenuScreen2>();
			if (controlObs && obsInGameScene) {
				System.Diagnostics.Process.Start("OBS_web");
				obsInGameScene = false;
			}
			return true;
		}
		return true;
	}

	public override bool IsEnabled() {
		return base.IsEnabled();
	}
}
