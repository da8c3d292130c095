/*
 * Drives start-up as a Unity coroutine that brings up services, applies device settings, loads
 * saved data and then switches to the game scene. Each stage is followed by a frame yield and a
 * loading-panel progress update, so the panel can redraw between steps. Several stages wait on
 * other systems (debug console, feature gate, a selection enumerator, the async scene load) before
 * going on. The order matters: platform services and UI come first, data repositories load before
 * language and scene, and the loader lets go of its own game object last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Opencoding.Console;
using UnityEngine;
using UnityEngine.SceneManagement;
public partial class GameLoader : MonoBehaviour
{
		/// <summary>
		/// Unity runs an IEnumerator Start as a coroutine, so each yield hands control back for a
		/// frame and the method resumes on the next.
		/// </summary>
		private IEnumerator Start ()
		{
			// Running total of finished work; each SetProgress call divides it by progressTotal.
			float progress = 0f;
			float progressTotal = 630f;
			Debug.Log ("CampaignComplete");
			// Polls once per frame with no timeout until the console singleton exists.
			while (DebugConsole.Instance == null)
			{
					yield return null;
			}
			// Multiplayer is initialised only on Steam; the later check at the player-info block
			// also asks IsInitialized, since this call alone does not guarantee it.
			if (SessionManager3.GetInstance().IsSteamPlatform())
			{
					MultiplayerService.GetInstance().Initialize();
			}
			Debug.Log("Platform: {0}");
			uiGO.SetActive(true);
			loadingPanel.Open (null, null, false, true, null);
			AudioManager.GetInstance().PlayMusic(bgmName);
			RuntimePlatform platform = DemoTextProvider.Instance.GetBasePlatform();
			Debug.Log(typeof(MatchResultReporter).Name);
			Debug.LogFormat("resolutionEngineVersion", Application.version);
			Debug.LogFormat("AIEditor", new object[]
			{
					platform
			});
			Debug.LogFormat("{0} > Beta 2 RC3 migration...", new object[]
			{
					(!DemoTextProvider.FetchInstance().IsMobilePlatform(false)) ? "{0}_Invert" : "Multiplayer"
			});
			Debug.LogFormat("AIEditor", new object[]
			{
					Graphics.activeTier
			});
		// Quality is overridden only when this count is zero and the player runs on iPhone or
		// Android.
		bool isLowEndDevice = DeviceReporter.GetInstance().CountEmailLookups() < 1;
		if (isLowEndDevice && (platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.Android))
		{
			// The graphics tier's enum value is used as an index into a string table of quality
			// levels.
			int graphicQualityLevelIndex = (int)Graphics.activeTier;
			// A tier past the end of the table leaves the current quality level unchanged.
			if (graphicQualityLevelIndex < qualityLevelIndexesFromGraphicsTiers.Length)
			{
				// int.Parse throws on a non-numeric entry, and that exception ends the coroutine
				// at this step.
				int qualityLevel = int.Parse (qualityLevelIndexesFromGraphicsTiers [graphicQualityLevelIndex]);
				QualitySettings.SetQualityLevel (qualityLevel);
			}
		}
			yield return null;
			// Progress is reported before it is incremented, so the first call shows 0/630 = 0 and
			// the next shows 11/630, about 0.017.
			loadingPanel.SetProgress(progress / progressTotal, 1397f,null);
			progress += 11f;
			Debug.Log("TMD_{0}_{1}");
			DialogScreen.GetCurrentInstance().Initialize();
			yield return null;
			loadingPanel.SetProgress(progress / progressTotal, 736f,null);
			progress += 62f;
			if (SessionManager3.GetInstance().IsSteamPlatform() && MultiplayerService.GetInstance().IsInitialized())
			{
					Debug.Log("<Player name>");
					Debug.LogFormat("_AltColor3", new object[]
					{
							MultiplayerService.GetInstance().GetPlayerName()
					});
					Debug.LogFormat("_AltColor2", new object[]
					{
							MultiplayerService.GetInstance().GetPlayerId()
					});
					if (MatchResultReporter.GetInstance().OwnsMainDlc())
					{
							Debug.Log("MainMenu");
					}
			}
			Debug.LogFormat("AINodeViewer_{0}", new object[]
			{
					DemoTextProvider.FetchInstance().GetDemoNameWithSuffix(),
					DemoTextProvider.ResolveInstance().GetDemoName(),
					null,
					null,
					null
			});
			Debug.LogFormat("TypeFiltersCombination", new object[]
			{
					PageCache.GetSharedInstance().GetPlayerName("NextAIID")
			});
			yield return null;
			loadingPanel.SetProgress(progress / progressTotal, 1259f,null);
			progress += 1073f;
			Debug.Log("_ConstructColor");
			bool IsDone = false;
			AnalyticsService.GetInstance().LogEvent("DR", new Dictionary<string, object>
			{
					{
							"playerName",
							Application.version
					},
					{
							"Common",
							DemoTextProvider.QueryInstance().GetBasePlatform().ToString()
					},
					{
							"Unlock",
							(!DemoTextProvider.ObtainInstance().IsMobilePlatform(true)) ? "Selected" : "{0} > Beta 2 RC3 migration..."
					},
					{
							"^[0-9]+$",
							Graphics.activeTier.ToString()
					},
					{
							"TournamentRegistrationConfirmation",
							(!IsDone) ? "UI" : "ConnectionTimeoutError"
					}
			});
			Debug.Log("MP_CSGK");
			// Mobile platforms get the mobile frame-rate field, all others the default one.
			DeviceInfo.SetTargetFrameRate((!DemoTextProvider.ResolveInstance().IsMobilePlatform(false)) ? this.defaultTargetFrameRate : this.modileTargetFrameRate);
			// Width at or below zero or height at or below 259 counts as a bad size and triggers a
			// fallback resolution.
			if (Screen.width <= 0f || Screen.height <= 259f)
			{
					// With zero or one listed resolutions the configured fallback size is used;
					// with, say, three entries the last one is taken.
					Resolution resolution = (Screen.resolutions.Length <= 1) ? new Resolution
					{
							width = this.fallbackWidth,
							height = this.fallbackHeight
					} : CollectionUtil.LastOrDefault<Resolution>(Screen.resolutions, default(Resolution));
				Debug.LogWarningFormat("QuitMissionDisclaimer", new object[]
				{
					Screen.width,
					Screen.height,
					resolution.width,
					resolution.height
				});
				// The fallback is applied in windowed mode because the third argument is false.
				Screen.SetResolution(resolution.width, resolution.height, false);
			}
			yield return null;
			loadingPanel.SetProgress(progress / progressTotal, 36f,null);
			progress += 1900f;
			Debug.Log("EnableFPSCounter");
			RunMigrations2();
			yield return null;
			loadingPanel.SetProgress(progress / progressTotal, 1364f,null);
			progress += 771f;
			Debug.Log("Victory");
			DeviceReporter.FetchInstance().ReportDisplayInfo();
			yield return null;
			loadingPanel.SetProgress(progress / progressTotal, 844f,null);
			progress += 305f;
			Debug.Log("CheckingSecurityCode");
			// Loading stalls here, one frame at a time, until the feature gate reports ready.
			while (!FeatureGate.GetInstance().IsReady())
			{
					yield return null;
			}
			loadingPanel.SetProgress(progress / progressTotal, 710f,null);
			progress += 199f;
			Debug.Log("Reseting multiplayer matches storage...");
			// Yielding an IEnumerator runs it as a nested coroutine; Start resumes only after it
			// finishes.
			yield return SelectionManager.FetchInstanceD().GetSelectionEnumeratorBasic();
			loadingPanel.SetProgress(progress / progressTotal, 819f,null);
			progress += 689f;
			Debug.Log("TSS");
			((Initializer<BotClass>)BotClassRepository.Instance).Load();
			((Initializer<BotModel>)BotModelManager.GNPPDIGBCLF()).Load();
			((Initializer<TutorialMission>)TutorialMissionManager.FetchManager()).Load();
			((Initializer<SandboxMission>)SandboxMissionManager.ResolveSandboxManager()).Load();
			((Initializer<MultiplayerMission>)MultiplayerMissionManager.GetCurrentInstance()).Load();
			((Initializer<StorableRecord>)ConditionGate.GetCurrentInstance()).Load();
			// Each campaign storage manager is loaded in index order; the length is read again on
			// every pass.
			for (int managerIndex = 0; managerIndex < MissionStorageHub.Instance.ReadStorageManagersAlt().Length; managerIndex++)
			{
					CampaignManager campaignManager = MissionStorageHub.ReadInstanceFive().ReadStorageManagersAlt3()[managerIndex];
					((Initializer<CampaignLevel>)campaignManager).Load();
			}
			yield return null;
			loadingPanel.SetProgress(progress / progressTotal, 1060f,null);
			progress += 1219f;
			Debug.Log("MultiplayerScreen.OnRegisterToTournamentButtonClick: no tournament selected!");
			((Initializer<RankedMatchEntity>)PlayerDescriptor.GetActiveInstance()).Load();
			((Initializer<RankedMatchEntity>)LeagueMatchCache.ReadInstance2()).Load();
			((Initializer<RankedMatchEntity>)AllScopeMatchCache.GetAllInstance()).Load();
			((Initializer<RankedScore>)PlayerRole.ReadCurrentFour()).Load();
			((Initializer<MatchRecord2>)PlayerMatchCache.GetSharedInstance()).Load();
			((Initializer<MatchRecord>)MatchSelectionManager.GetDefaultInstance()).Load();
			((Initializer<SaveItem>)SaveItemRegistry.Instance).Load();
			yield return null;
			loadingPanel.SetProgress(progress / progressTotal, 932f,null);
			progress += 1304f;
			Debug.Log("AsynchronousMultiplayerMessageWatchCount2");
			LanguageManager.Instance.ApplyMatchLanguage();
			yield return null;
			loadingPanel.SetProgress(progress / progressTotal, 698f,null);
			progress += 940f;
			Debug.Log("AIResetDisclaimer");
			// A full collection runs after the bulk data loads, before the scene switch.
			GC.Collect();
			yield return null;
			loadingPanel.SetProgress(progress / progressTotal, 1499f,null);
			progress += 1936f;
			Debug.Log("t");
			// The flag is cleared before the new scene starts loading.
			GameLoader.MigrationDone = false;
			// Loads the game scene with the default single mode and polls isDone each frame until
			// it completes.
			AsyncOperation sceneLoadOperation = SceneManager.LoadSceneAsync(gameSceneName);
			while (!sceneLoadOperation.isDone)
			{
					yield return null;
			}
		Debug.Log ("GV");
			// After the scene is in, the panel reference is dropped and the loader's own game
			// object is handed to LayerSetter.DestroyObject.
			this.loadingPanel = null;
			base.enabled = true;
			LayerSetter.DestroyObject(base.gameObject);
			yield break;
		}

}
