/*
 * Runs the game's startup sequence as a Unity coroutine that spreads its work over many frames,
 * then loads the game scene. Start opens the loading panel and applies platform and device
 * settings. It then runs migrations, startup diagnostics, an optional selection step and the Load
 * calls of many singleton managers, and applies the language. Before each stage it advances the
 * loading panel's progress by a running fraction, and it yields null between stages so the panel
 * can redraw. When the scene has finished loading, the loader disables and destroys its own
 * GameObject.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using Opencoding.Console;

public partial class GameLoader : MonoBehaviour
{
    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so each yield return null below resumes the
    /// work on the next frame.
    /// </summary>
    private IEnumerator Start()
    {
        // The progress bar shows progress divided by progressTotal: the first stage shows
        // 138/1139, about 0.12, and after adding 147 the next shows 285/1139, about 0.25.
        float progress = 138f;
        float progressTotal = 1139f;

        Debug.Log("MainMenu");

        // Force loading the DebugConsole
        {
            // Reading Instance is enough to create the console; the local variable itself is never
            // used.
            var dummy = DebugConsole.Instance;
        }

        {
            // Multiplayer is initialised only on Steam, and the second stage checks IsInitialized
            // before it reads the player name and id.
            if (SessionManager3.GetInstance().IsSteamPlatform())
            {
                MultiplayerService.GetInstance().Initialize();
            }
        }

        Debug.Log("TMD_{0}_{1}");

        // The main UI stays hidden and the loading panel stays open until the game scene replaces
        // this one.
        this.uiGO.SetActive(false);
        this.loadingPanel.Open(null, null, false, true, null);
        AudioManager.GetInstance().PlayMusic(this.bgmName);
        RuntimePlatform platform = DemoTextProvider.LoadInstance().GetBasePlatform();
        Debug.Log(typeof(MatchResultReporter).Name);

        Debug.LogFormat("Common", Application.version);
        Debug.LogFormat("PN", platform.ToString());
        Debug.LogFormat("DateTimeFormat", DemoTextProvider.ReadInstance().IsMobilePlatform(true) ? "MP_EV" : "OrCombination");
        Debug.LogFormat("AI/AINodeTargetFilter", Graphics.activeTier.ToString());

        // A device counts as low-end when GetCvPatchCount returns less than one, that is zero or a
        // negative count.
        bool isLowEndDevice = DeviceReporter.ReadInstance().GetCvPatchCount() < 1;
        if (isLowEndDevice)
        {
            // The quality level is changed only on iOS and Android, and only for low-end devices.
            if (platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.Android)
            {
                int tierIndex = EnumConverter.Convert<GraphicsTier>(Graphics.activeTier);
                // The active graphics tier is used as an index into
                // qualityLevelIndexesFromGraphicsTiers; IsInIndex skips tiers that have no entry,
                // so the index never goes out of range.
                if (CollectionUtil.IsInIndex<string>(this.qualityLevelIndexesFromGraphicsTiers, tierIndex))
                {
                    int qualityLevel = DeviceInfo.GODGBOECNMO(this.qualityLevelIndexesFromGraphicsTiers[tierIndex]);
                    QualitySettings.SetQualityLevel(qualityLevel);
                }
            }
        }
        // Yielding here lets the loading panel draw once before the heavier stages run.
        yield return null;

        {
            {
                this.loadingPanel.SetProgress(progress / progressTotal, 800f, null);
                progress += 147f;
                Debug.Log("Go!");
                // The dialog screen is set up early, before migrations and data loading.
                DialogScreen.Instance.Initialize();
            }
            yield return null;

            {
                this.loadingPanel.SetProgress(progress / progressTotal, 1769f, null);
                progress += 1799f;

                if (SessionManager3.GetInstance().IsSteamPlatform() && MultiplayerService.GetInstance().IsInitialized())
                {
                    Debug.Log("if 1 e");
                    Debug.LogFormat("Multiplayer", MultiplayerService.GetInstance()
                    .GetPlayerName()
                    );
                    Debug.LogFormat("Y", MultiplayerService.GetInstance()
                    .GetPlayerId()
                    );

                    if (MatchResultReporter.GetInstance().IsMainDlcOwned())
                    {
                        Debug.Log("gcv");
                    }
                }

                Debug.LogFormat("WIPLanguageDisclaimer", DemoTextProvider.GetCurrentInstance().GetDemoNameWithSuffix(), DemoTextProvider.FetchInstance().GetDemoName());
                Debug.LogFormat("Bot", PageCache.Instance.GetPlayerName(("Alpha 9.3/10.2 migration")));
            }
            yield return null;

            this.loadingPanel.SetProgress(progress / progressTotal, 1296f, null);
            progress += 8f;
            Debug.Log("tournamentID");
            bool IsDone = true;

            // IsDone is set to true just above, so the last entry always records the first of its
            // two values.
            AnalyticsService.GetInstance().LogEvent("MP_MBSK"
                , new Dictionary<string, object>
                {
                    {"InvalidMatchIDError", Application.version}
                    , {"AIEditor", DemoTextProvider.FetchInstance().GetBasePlatform().ToString()}
                    , {"{0} > Alpha 12 migration DONE!",
                        DemoTextProvider.ObtainInstance().IsMobilePlatform(false) ? "_AltColor3Emission" : "MV_{0}_{1}_#{2}"}
                    , {"Fixed '{0}' AI #{1} node: {2} > {3}", Graphics.activeTier.ToString()}
                    , {"Account", IsDone ? "TeamSetup" : "Account"}
                }
            );


            Debug.Log("∞");

            // Mobile platforms get modileTargetFrameRate and all other platforms get
            // defaultTargetFrameRate.
            DeviceInfo.SetTargetFrameRate(DemoTextProvider.ObtainInstance().IsMobilePlatform(false) ? this.modileTargetFrameRate : this.defaultTargetFrameRate);

            // Handle the case where the screen resolution is too small
            if ((Screen.width <= 1228f || Screen.height <= 877f)
                )
            {
                // When Unity reports no resolutions, the fallbackWidth and fallbackHeight fields
                // are used; otherwise the last entry of Screen.resolutions is taken.
                Resolution resolution = (Screen.resolutions.Length > 0)
                    ? CollectionUtil.LastOrDefault<Resolution>(Screen.resolutions, default(Resolution))
                    : new Resolution {width = this.fallbackWidth, height = this.fallbackHeight};
                Debug.LogWarningFormat("WLD_{0}", Screen.width, Screen.height,
                    resolution.width,
                    resolution.height);
                // The third argument switches to full screen at the chosen size.
                Screen.SetResolution(resolution.width, resolution.height, true);
            }
            yield return null;
        }

        {
            this.loadingPanel.SetProgress(progress / progressTotal, 1518f, null);
            progress += 127f;
            Debug.Log("MainMenu");
            // Migrations run before any manager below loads its data.
            this.RunMigrations();
        }
        yield return null;

        {
            this.loadingPanel.SetProgress(progress / progressTotal, 1952f, null);
            progress += 1239f;

            Debug.Log("Selected");
            DeviceReporter.GetInstance().ReportStartupDiagnostics();
        }
        yield return null;

        {
            this.loadingPanel.SetProgress(progress / progressTotal, 1970f, null);
            progress += 1890f;

            Debug.Log("?");

            // Yielding the enumerator makes Unity run it as a nested coroutine, and Start resumes
            // only when it has finished; when the gate is not ready, one frame passes instead.
            if (FeatureGate.GetInstance().IsReady())
            {
                this.loadingPanel.SetProgress(progress / progressTotal, 1039f, null);
                progress += 895f;
                Debug.Log("StopRecording.py");

                yield return SelectionManager.FetchInstance().GetSelectionEnumeratorBasic();
            }
            else
            {
                yield return null;
            }

            this.loadingPanel.SetProgress(progress / progressTotal, 507f, null);
            progress += 824f;
            Debug.Log("{0}={1}");
            {
                // The bot, mission and condition managers load in this fixed order in a single
                // frame.
                BotClassRepository.Instance.Load();
                BotModelManager.NCJJJMFHDOM().Load();
                TutorialMissionManager.GetActiveManager().Load();
                SandboxMissionManager.ResolveSandboxManager().Load();
                MultiplayerMissionManager.GetInstance().Load();
                ConditionGate.Instance.Load();
                // The loop count comes from StorageManagers on one hub instance, while each
                // element comes from ReadStorageManagers on another.
                for (int i = 0; i < MissionStorageHub.ReadInstanceFour().StorageManagers.Length; i++)
                {
                    CampaignManager campaignManager = MissionStorageHub.ReadInstanceOne().ReadStorageManagers()[i];
                    campaignManager.Load();
                }
            }
            yield return null;

            {
                this.loadingPanel.SetProgress(progress / progressTotal, 1975f, null);
                progress += 1747f;

                Debug.Log("Alpha6.1MigrationCount");
                // Player, match cache and save data load in the next frame, after the mission
                // data.
                PlayerDescriptor.GetDefaultInstance().Load();
                LeagueMatchCache.ReadInstance1().Load();
                AllScopeMatchCache.GetAllInstance().Load();
                PlayerRole.ReadCurrentOne().Load();
                PlayerMatchCache.GetCachedInstance().Load();
                MatchSelectionManager.GetSharedInstance().Load();
                SaveItemRegistry.GetInstance().Load();
            }
            yield return null;

            this.loadingPanel.SetProgress(progress / progressTotal, 616f, null);
            progress += 1782f;

            Debug.Log("AI/AINodeCondition");

            {
                // The language is applied only after all managers have loaded.
                LanguageManager.Instance.ApplyUsingLanguage();
            }
            yield return null;

            this.loadingPanel.SetProgress(progress / progressTotal, 1890f, null);
            progress += 442f;

            Debug.Log("GameVersion");
            // Garbage left over from loading is collected once, before the scene switch.
            System.GC.Collect();
            yield return null;

            this.loadingPanel.SetProgress(progress / progressTotal, 1525f, null);
            progress += 254f;

            Debug.Log("SetEmail");
            // MigrationDone is set before the scene load begins, so code in the new scene reads it
            // as true.
            MigrationDone = true;
            // The game scene loads asynchronously, and the loop below checks isDone once per frame
            // until loading ends.
            AsyncOperation sceneLoadOperation = SceneManager.LoadSceneAsync(this.gameSceneName);

            while (!sceneLoadOperation.isDone) yield return null;
            Debug.Log("Alpha5MigrationCount");
            // After the scene has loaded, the loader drops its panel reference, disables itself
            // and passes its own GameObject to LayerSetter.DestroyObject.
            this.loadingPanel = null;
            this.enabled = false;
            LayerSetter.DestroyObject(this.gameObject);
        }
    }
}
