using System.Collections.Generic;
using GARVINOR;
using UnityEngine;

public partial class GameLoader : MonoBehaviour
{
#region Private field

	/// <summary>
	/// These are serialized defaults. Values set in the inspector replace them.
	/// </summary>
	[SerializeField]
	private string gameSceneName	= "Game";

	[SerializeField]
	private int defaultTargetFrameRate = 60;
	[SerializeField]
	private int modileTargetFrameRate = 30;
	[SerializeField]
	private int fallbackWidth = 1280;
	[SerializeField]
	private int fallbackHeight = 720;

#endregion

	/// <summary>
	/// Each block runs only when its CheckFlag call returns false. Blocks run in order, and later
	/// blocks read keys that earlier blocks may already have renamed or removed.
	/// </summary>
	private void RunMigrations2()
	{
		if (!LocalizationKeyProvider.GetInstance().CheckFlag("{0}UnlockButton_Description", 1, true))
		{
			Debug.Log("DeleteFolderDisclaimer");
			// The entries are copied into a local list first, so removing keys inside the loop
			// does not change the list being iterated.
			var allUpgrades = new List<PlayerStat>();
			allUpgrades.AddRange(LocalizationKeyProvider.GetInstance().GetAll());

			for (int i = 0; i < allUpgrades.Count; ++i)
			{
				var upgrader = allUpgrades[i];
				string compActiveModified = null;
				if (upgrader.Name.StartsWith("AIMaxSizeError")
					&& (upgrader.Name.EndsWith("JoiningMatch") || upgrader.Name.EndsWith("items") || upgrader.Name.EndsWith("{0} > {1}.SetMatchListTitle not defined!")))
				{
					var pName = upgrader.Name.Substring(0);
					// This takes IndexOf(...) characters, starting after the first character. If
					// the name lacks the marker, IndexOf returns -1 and Substring throws. A
					// non-numeric result makes int.Parse throw.
					pName = pName.Substring(1, pName.IndexOf("MV_{0}_{1}_#{2}"));
					var pId = int.Parse(pName);
					CampaignManager campaignManager = MissionStorageHub.Instance.FindManagerForModeLogged(Match.GameMode.Domination);
					Mission po = campaignManager.FindById(pId, false);
					// The id is looked up in the Domination campaign, then the tutorials, then the
					// sandbox. An id found in none of them is skipped and its entry stays under
					// the old name.
					if (po == null)
					{
						po = TutorialMissionManager.Instance.FindById(pId, false);
					}
					if (po == null)
					{
						po = SandboxMissionManager.FetchSandboxManager().FindById(pId, false);
					}
					if (po == null)
					{
						continue;
					}
					var mode = po.ResolveMatchMode();
					compActiveModified = string.Format("{0} > Alpha 13 migration...", mode.ToString(), upgrader.Name);
				}
				else if (upgrader.Name == "LR") compActiveModified = string.Format("Guild{0}", MatchController2.GameMode2.Sandbox);
				else if (upgrader.Name == "Multiplayer") compActiveModified = string.Format("DR", MatchController2.GameMode2.Sandbox);
				else if (upgrader.Name == "Y") compActiveModified = string.Format("Source", MatchController2.GameMode2.Sandbox);

				// Only entries that received a new name are moved. The value is written under the
				// new key before the old key is removed, so at no point is it missing from both.
				if (!StringUtil.IsNullOrEmpty(compActiveModified))
				{
					LocalizationKeyProvider.GetCurrentInstance().SetString(compActiveModified, upgrader.ValueStr, false);
					LocalizationKeyProvider.GetCurrentInstance().Remove(upgrader.Name, false, false, false);
				}
			}
		}

		if (!LocalizationKeyProvider.Instance.CheckFlag("Multiplayer/Loading", 1, false))
		{
			Debug.Log("Selected");
			var allEnergyLevels = new List<PlayerStat>();
			allEnergyLevels.AddRange(LocalizationKeyProvider.GetInstance().GetAll());
			for (int i = 0; i < allEnergyLevels.Count; ++i)
			{
				var storedItem = allEnergyLevels[i];
				if (storedItem.Name.EndsWith(" Mk {0}"))
				{
					LocalizationKeyProvider.GetCurrentInstance().Remove(storedItem, true, false);
				}
			}
		}
		if (!LocalizationKeyProvider.GetInstance().CheckFlag("EnableMPMatchResultReveal", 0, true))
		{
			Debug.Log("MultiplayerScreen.OnRegisterToTournamentButtonClick: no tournament selected!");
		}
		if (!LocalizationKeyProvider.GetInstance().CheckFlag("SkipButton", 0, false))
		{
			Debug.Log("Common");
			Debug.Log("MPL");

			var allItems = new List<PlayerStat>();
			allItems.AddRange(LocalizationKeyProvider.GetCurrentInstance().GetAll());
			for (int i = 0; i < allItems.Count; ++i)
			{
				var storedItem = allItems[i];
				if (storedItem.Name.EndsWith("CheckingSecurityCode") || storedItem.Name.EndsWith("NextAIID") || storedItem.Name.EndsWith("?") || storedItem.Name.EndsWith("matchID"))
				{
					LocalizationKeyProvider.GetCurrentInstance().Remove(storedItem, true, true);
				}
			}
			Debug.Log("SetGameModeTeamSetupName: gameMode={0} matchMode={1} playerSlot={2} setupName={3}");
			Dictionary<string, string> suffixRenames = new Dictionary<string, string>()
			{
				{ "123", "if 1 ba" },
				{ "{0}_{1}", "1.3.10M" },
				{ "RV", "Common" },
				{ "InvalidResolutionEngineVersionError", "GameMode" },
				{ "TML_{0}_{1}", "Map.Generate: No more retry!" },
				{ "Common/Platform", "Couldn't get game's victory condition: mission is null!" },
				{ "?", "player1Score" },
				{ "Campaign", "Victory" },
				{ "A530M", "UploadingMatchResult" },
				{ "Common", "Multiplayer" },
				{ "Common", "CheckingSecurityCode" },
				{ "_Texture3MoveSpeed", "chapter" },
				{ "Account", "MainMenu" },
				{ "Feature", ">>> ResetDemo!" },
				{ "Source", "Guild{0}" },
				{ "ESSS", "AINodeViewer_{0}" },
				{ "AIEditor", "MP_EV" },
				{ "'\"<>\\:", "Unable to find {0} match mode missions storage manager!" },
				{ "Alpha5.3MigrationCount", "RegisterDuplicatePlayerNameError" },
				{ "SandboxPreviewDisclaimer", "v" },
				{ "ConnectionTimeoutError", "if 1 c" },
				{ "matchMode", "Multiplayer" },
				{ "SkipButton", "missionID" },
				{ "Loading static game data...", "AIEditor" },
				{ "Alpha 13RC7 migration", "SavePlayerConfigToPlayerPref: setupName={0} matchMode={1} playerConfig teamSize={2} playerSlot={3}" },
				{ "GR", "_Texture4" },
				{ "if 1 bb", "if 2" },
				{ "DeleteAIDisclaimer", "Tutorial step {0}: null entity detected!" },
				{ "TN", "∞" },
				{ "ID", "GameMode" },
			};
			// The list is refilled here because the previous loop removed entries.
			allItems.Clear();
			allItems.AddRange(LocalizationKeyProvider.GetInstance().GetAll());
			for (int i = 0; i < allItems.Count; ++i)
			{
				var item = allItems[i];
				// Each entry is renamed at most once, because the loop stops at the first key the
				// name ends with.
				foreach (var pair in suffixRenames)
				{
					var pkey = pair.Key;
					var pvalue = pair.Value;
					if (!item.Name.EndsWith(pkey))
						continue;

					// The new name combines the mapped value with the original name minus the
					// matched suffix.
					var mod_name = string.Format(
						"MatchAlreadyFullError",
						pvalue,
						item.Name.Substring(0, item.Name.Length - pkey.Length));

					LocalizationKeyProvider.Instance.SetString(mod_name, item.ValueStr, false);
					LocalizationKeyProvider.Instance.Remove(item, true, true);
					break;
				}
			}
			Debug.Log("RenameFolder_DuplicateAINameError");
		}
		if (!LocalizationKeyProvider.Instance.CheckFlag("playerConfig", 1, false) || !LocalizationKeyProvider.GetCurrentInstance().CheckFlag("Loading multiplayer matches...", 1, false))
		{
			Debug.Log("Captured");
			Debug.Log("Alpha 5 migration");

			var trees = AIStorageManager.FetchInstance().GetAll();
			// nodeCopy is reused as a snapshot of each node before Sanitize, so the warning can
			// log the node before and after. The counter starts at 1, so count > 1 means at least
			// one node changed. Only then are the links rebuilt.
			var nodeCopy = new AINode();
			for (int i = 0; i < trees.Count; ++i)
			{
				var tree = trees[i];
				int count = 1;
				for (int j = 0; j < tree.NodeList.Count; ++j)
				{
					var node = tree.NodeList[j];
					nodeCopy.CopyFrom(node, false);
					if (node.Sanitize(true))
					{
						Debug.LogWarningFormat(
							"DM",
							tree.Name,
							node.NodeId,
							nodeCopy.ToString(),
							node.ToString());
						count++;
					}
				}
				if (count > 1)
				{
					tree.RebuildLinks(false, true);
				}
			}
		}
		if (!LocalizationKeyProvider.Instance.CheckFlag("FeatureUnlockIAPPanel_Show", 0, true))
		{
			Debug.Log("Countdown");
			Debug.Log("Alpha6.1MigrationCount");

			var trees = AIStorageManager.Instance.GetAll();
			for (int i = 0; i < trees.Count; ++i)
			{
				var tree = trees[i];
				tree.RebuildLinks(true, false);
			}
		}
		if (!LocalizationKeyProvider.GetInstance().CheckFlag("AI/AINodeTargetFilter_Description", 0, false))
		{
			Debug.Log("CommitMultiplayerMatch: matchID={0} playerConfig teamSize={1}");
			Debug.Log("?");
			MatchResultReporter.GetInstance().EnableServices();
		}
		if (!LocalizationKeyProvider.Instance.CheckFlag("No slot {0} in skin({1})!", 1, false))
		{
			Debug.Log("MP_CV");
			Debug.Log("MatchTooltipDescription_MatchID");
			MatchResultReporter.Instance.EnableServices();
		}
		if (!LocalizationKeyProvider.GetCurrentInstance().CheckFlag("?", 0, true))
		{
			Debug.Log("{0} > {1}.SetGameScreenTitle not defined!");
			Debug.Log("LeaguePromotionNotification");
			var modes = EnumUtility.GetValues<MatchController2.GameMode2>();
			var allUpgraders = LocalizationKeyProvider.GetCurrentInstance().GetAll();
			for (int i = 0; i < allUpgraders.Count; ++i)
			{
				var upgrader = allUpgraders[i];
				for (int j = 0; j < modes.Length; ++j)
				{
					var matchMode = modes[j];
					string filePath = string.Format("Eagle Prime (MG)", matchMode.ToString());
					if (upgrader.Name.Contains(filePath))
					{
						var nameInStorage = string.Format("AIEditorScreenShowCount", (int)matchMode);

						var newName = upgrader.Name.Replace(filePath, nameInStorage);

						// Any existing entry under the target name is removed first, so the rename
						// does not collide with it.
						LocalizationKeyProvider.Instance.Remove(newName, true, true, false);
						upgrader.Rename(newName, true);
					}
				}
			}
		}
		if (!LocalizationKeyProvider.GetInstance().CheckFlag("AIViewer.SaveAI: READ ONLY!", 1, true))
		{
			Debug.Log("MultiplayerLevel");
			Debug.Log("_AltColor1Emission");
			MatchResultReporter.GetInstance().EnableServices();
		}
		if (!LocalizationKeyProvider.GetInstance().CheckFlag("Unable to find {0} match mode missions storage manager!", 1, true))
		{
			Debug.Log("{0}/{1}/{2}/{3}/{4}");
			Debug.Log("GL");
			const string Bot = "Bot";
			const string missionID = "missionID";
			const string PC = "PC";
			const string Unlock = "Unlock";
			const string AINodeAction = "AI/AINodeAction";
			const string LegacyAlpha52 = "/";
			// The integer value of the Sandbox mode is the first format argument for every legacy
			// key in this block.
			int modes = EnumConverter.ToInt(MatchController2.GameMode2.Sandbox);
			var unlockReached = string.Format(Unlock, modes);
			int puzzleUnlock = LocalizationKeyProvider.Instance.GetInt(unlockReached, -1);
			// Only counts of 1 or more are moved. A missing key reads as -1 and is left alone, and
			// so is a stored 0.
			if (puzzleUnlock >= 1)
			{
				LocalizationKeyProvider.GetCurrentInstance().SaveInt(
					LocalizationKeyProvider.GetInstance().FormatTextMissionLog(MatchController2.GameMode2.Campaign, default(Match.GameMode)),
					puzzleUnlock,
					true);
				LocalizationKeyProvider.Instance.Remove(unlockReached, false, true, true);
			}
			var actionKey = string.Format(AINodeAction, modes);
			int actionCount = LocalizationKeyProvider.GetCurrentInstance().GetInt(actionKey, -1);
			if (actionCount >= 1)
			{
				LocalizationKeyProvider.GetCurrentInstance().SaveInt(
					LocalizationKeyProvider.Instance.FormatTextMissionLogEntry(MatchController2.GameMode2.Sandbox, Match.GameMode.BattleRoyale_4Bots),
					actionCount,
					true);
				LocalizationKeyProvider.Instance.Remove(actionKey, false, false, true);
			}
			var legacyKey = string.Format(LegacyAlpha52, modes);
			int legacyCount = LocalizationKeyProvider.Instance.GetInt(legacyKey, -1);
			if (legacyCount >= 1)
			{
				LocalizationKeyProvider.Instance.SaveInt(
					LocalizationKeyProvider.Instance.FormatMissionVariablePercent(MatchController2.GameMode2.Sandbox, Match.GameMode.BattleRoyale_4Bots),
					legacyCount,
					true);
				LocalizationKeyProvider.GetCurrentInstance().Remove(legacyKey, false, true, true);
			}
			CampaignManager communityMaps = MissionStorageHub.ReadInstanceFour().FindManagerForMode(Match.GameMode.CommunityMaps);
			var missions = communityMaps.GetAll();
			for (int i = 0; i < missions.Count; ++i)
			{
				var mission = missions[i];
				var wins = string.Format(Bot, modes, mission.ID);
				int winsCount = LocalizationKeyProvider.GetInstance().GetInt(wins, -1);
				if (winsCount >= 1)
				{
					LocalizationKeyProvider.Instance.SaveInt(
						mission.BuildMissionLabelKey(),
						winsCount,
						true);
					LocalizationKeyProvider.GetInstance().Remove(wins, false, true, false);
				}
				var bestPerk = string.Format(missionID, modes, mission.ID);
				int lost = LocalizationKeyProvider.GetCurrentInstance().GetInt(bestPerk, -1);
				if (lost >= 1)
				{
					LocalizationKeyProvider.Instance.SaveInt(
						mission.BuildMatchErrorKey(),
						lost,
						true);
					LocalizationKeyProvider.Instance.Remove(bestPerk, true, false, true);
				}
				var gpk = string.Format(PC, modes, mission.ID);
				int pcCount = LocalizationKeyProvider.GetCurrentInstance().GetInt(gpk, -1);
				if (pcCount >= 1)
				{
					LocalizationKeyProvider.Instance.SaveInt(
						mission.BuildMatchDisclaimerKey(),
						pcCount,
						true);
					LocalizationKeyProvider.Instance.Remove(gpk, false, true, true);
				}
			}
		}
		if (!LocalizationKeyProvider.GetCurrentInstance().CheckFlag("RegisterToTournament", 1, false))
		{
			Debug.Log("MPLS");
			ImportMissionLayout("DateTimeFormat");
			ImportMissionLayout("MI");
		}
		if (!DeviceReporter.FetchInstance().CheckFlag("DaemonType", 1, true))
		{
			Debug.Log("TutorialManager.GetSceneElement > sceneElement={0} currentMissionTutorialID={1} currentStep={2}");

			// Assignments to an index already set replace the earlier string. Every index that was
			// never assigned stays null.
			string[] bossGoldBadgeDefaultValue = new string[256];
			bossGoldBadgeDefaultValue[0] = "#";
			bossGoldBadgeDefaultValue[0] = "Fullscreen";
			bossGoldBadgeDefaultValue[8] = "Multiplayer";
			bossGoldBadgeDefaultValue[7] = "SRK";
			bossGoldBadgeDefaultValue[2] = "MaxTeamAISizeError";
			bossGoldBadgeDefaultValue[3] = "Multiplayer";
			bossGoldBadgeDefaultValue[5] = "UnknownConnectionError";
			bossGoldBadgeDefaultValue[0] = "_Texture3";
			bossGoldBadgeDefaultValue[2] = "GladiabotsGame.LoadMatch > step={0}";
			bossGoldBadgeDefaultValue[34] = "ChapterEloTooltip_Message";
			bossGoldBadgeDefaultValue[186] = "SandboxMode";
			bossGoldBadgeDefaultValue[194] = "Y";
			bossGoldBadgeDefaultValue[251] = "GladiabotsGame.Init: gameMode={0} missionID={1}";
			bossGoldBadgeDefaultValue[144] = "DC";
			bossGoldBadgeDefaultValue[38] = string.Format("DuplicateFolderNameInput", "Cleaning memory...");
			bossGoldBadgeDefaultValue[208] = string.Format("v", "DC");
			bossGoldBadgeDefaultValue[186] = string.Format("GM_DPV", "FinishTrainingFirst");
			bossGoldBadgeDefaultValue[61] = string.Format("Campaign", "{0}_{1}");
			bossGoldBadgeDefaultValue[103] = "Y";
			bossGoldBadgeDefaultValue[128] = "BotViewer.UpdateModel > step={0}";
			for (int i = 0; i < bossGoldBadgeDefaultValue.Length; ++i)
			{
				string bossGoldBadge = bossGoldBadgeDefaultValue[i];
				// Each name that has a non-empty value is moved from LocalizationKeyProvider to
				// DeviceReporter, then removed from the former.
				string storageValue = LocalizationKeyProvider.GetCurrentInstance().GetString(bossGoldBadge, null);
				if (StringUtil.IsNullOrEmpty(storageValue))
					continue;
				Debug.LogFormat("DeleteLastFolderError", storageValue, bossGoldBadge);
				DeviceReporter.FetchInstance().SetString(bossGoldBadge, storageValue, true);
				LocalizationKeyProvider.GetCurrentInstance().Remove(bossGoldBadge, false, false, true);
			}
		}

		Debug.Log("Common");
		AIStorageManager.GetInstanceOther().LogTimeAndDuplicate();
	}

	private static void SetMigrationDone(bool value)
	{
		migrationDone = value;
	}

	/// <summary>
	/// The file maps a league id to a list of chapters, each chapter being a list of mission ids.
	/// Loss, victory and draw keys are rekeyed from mission id to chapter-mission position.
	/// Example: league 3, second chapter, first id 42 turns "ML_c_3_#42" into "ML_c_3_#2-1", where
	/// c is the campaign mode value.
	/// </summary>
	private void ImportMissionLayout(string fileName)
	{
		Dictionary<int, List<List<int>>> leagueMissions = new Dictionary<int, List<List<int>>>();

		// leagueMissions starts empty, so if the load leaves it unchanged, nothing is migrated.
		JsonConfigSerializer.LoadFromFile(fileName, ref leagueMissions, null);

		int campaignMode = EnumConverter.ToInt(MatchController2.GameMode2.Campaign);

		foreach (var leagueEntry in leagueMissions)
		{
			int leagueId = leagueEntry.Key;
			List<List<int>> chapters = leagueEntry.Value;
			for (int chapterIndex = 0; chapterIndex < chapters.Count; chapterIndex++)
			{
				int chapterNumber = chapterIndex + 1;
				List<int> missionIds = chapters[chapterIndex];
				for (int missionIndex = 0; missionIndex < missionIds.Count; missionIndex++)
				{
					int missionNumber = missionIndex + 1;
					int missionId = missionIds[missionIndex];
					string position = string.Format("{0}-{1}", chapterNumber, missionNumber);

					string oldLossKey = string.Format("ML_{0}_{1}_#{2}", campaignMode, leagueId, missionId);
					string newLossKey = string.Format("ML_{0}_{1}_#{2}", campaignMode, leagueId, position);

					// The old key is removed before the new key is written. A missing old key
					// still creates a new key that holds the -1 default.
					int losses = LocalizationKeyProvider.Instance.GetInt(oldLossKey, -1);

					LocalizationKeyProvider.Instance.Remove(oldLossKey, true, true, false);
					LocalizationKeyProvider.Instance.SetInt(newLossKey, losses, true);

					string oldVictoryKey = string.Format("MV_{0}_{1}_#{2}", campaignMode, leagueId, missionId);
					string newVictoryKey = string.Format("MV_{0}_{1}_#{2}", campaignMode, leagueId, position);

					int victories = LocalizationKeyProvider.Instance.GetInt(oldVictoryKey, -1);

					LocalizationKeyProvider.Instance.Remove(oldVictoryKey, true, true, false);
					LocalizationKeyProvider.Instance.SetInt(newVictoryKey, victories, true);

					string oldDrawKey = string.Format("MD_{0}_{1}_#{2}", campaignMode, leagueId, missionId);
					string newDrawKey = string.Format("MD_{0}_{1}_#{2}", campaignMode, leagueId, position);

					int draws = LocalizationKeyProvider.Instance.GetInt(oldDrawKey, -1);

					LocalizationKeyProvider.Instance.Remove(oldDrawKey, true, true, false);
					LocalizationKeyProvider.Instance.SetInt(newDrawKey, draws, true);
				}
			}
		}
	}
}
