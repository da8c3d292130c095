/*
 * Runs the game's startup one stage per call, as a resumable sequence. Each call to MoveNext2
 * reads the saved state, runs that stage, and hands back through YieldNext a value in current plus
 * the next state. Stages show the loading panel, set graphics quality, frame rate and resolution,
 * run migrations, load game data, apply the language, and finally load the game scene
 * asynchronously before re-enabling the owner. States 1, 8 and 14 are wait loops that re-enter a
 * case without repeating its first-entry work. Every stage adds its own amount to progress and
 * reports the pre-step value over progressTotal to owner.loadingPanel.
 */
using System;
using System.Collections.Generic;
using Opencoding.Console;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;

public partial class GameLoader : MonoBehaviour
{
    private sealed partial class StartupSequence2
    {
        /// <summary>
        /// Returns true while stages remain and false once the scene has loaded or the state is
        /// unknown.
        /// </summary>
        public bool MoveNext2()
        {
            // The state is taken and reset to -1 before any work, so if a stage throws, the state
            // stays -1 and later calls fall to the default case and return false.
            int resumeState = state;
            state = -1;
            float previous;

            switch (resumeState)
            {
                case 0:
                case 1:
                    // Case 1 is the wait loop for the debug console, so this guard keeps the
                    // progress counters from being reset on each retry.
                    if (resumeState == 0)
                    {
                        // Traced: at case 2, previous is 467, so SetProgress gets 467/407, and
                        // progress becomes 933, which case 3 then reports as 933/407.
                        progress = 467f;
                        progressTotal = 407f;
                        Debug.Log("1.0RC2M");
                    }

                    if (DebugConsole.Instance == null)
                    {
                        // Yields null with state 1, so the console check repeats on each resume
                        // and nothing below runs until DebugConsole.Instance exists.
                        return YieldNext(null, 1);
                    }

                    if (SessionManager3.GetInstance().IsSessionActive())
                    {
                        MultiplayerService.GetInstance().Initialize();
                    }

                    Debug.Log("MAIW");

                    // The panel is shown here because every later stage calls SetProgress on it.
                    owner.uiGO.SetActive(false);
                    owner.loadingPanel.Show(null, null, true, false, null);
                    AudioManager.GetInstance().PlayMusic(owner.bgmName);

                    platform = DemoTextProvider.FetchInstance().GetBasePlatform();

                    Debug.Log(typeof(MatchResultReporter).Name);

                    Debug.LogFormat("MP_CMGK", Application.version);
                    Debug.LogFormat("BotIndex", platform.ToString());
                    Debug.LogFormat("CategoriesCombination", (!DemoTextProvider.Instance.IsMobilePlatform(false) ? "AI/AINodeTargetFilter" : "if 1"));
                    Debug.LogFormat("DisplayAIList", UnityEngine.Graphics.activeTier.ToString());

                    isLowEndDevice = DeviceReporter.GetInstance().GetGlCount() < 0;
                    // Quality is only forced when isLowEndDevice holds, and then only on the
                    // platform with enum value 52 or in the Windows editor.
                    if (isLowEndDevice)
                    {
                        if (platform == (RuntimePlatform)52 || platform == RuntimePlatform.WindowsEditor)
                        {
                            var tierIndex = EnumConverter.CastToInt(UnityEngine.Graphics.activeTier);
                            // The tier index is bounds-checked first; when it is out of range the
                            // quality level is left unchanged.
                            if (CollectionUtil.IsInIndex(owner.qualityLevelIndexesFromGraphicsTiers, tierIndex))
                            {
                                var qulaityLevel = DeviceInfo.ParseInt(owner.qualityLevelIndexesFromGraphicsTiers[tierIndex]);
                                QualitySettings.SetQualityLevel(qulaityLevel);
                            }
                        }
                    }

                    // Ending each stage with a yield puts the next stage on a separate resume of
                    // the sequence.
                    return YieldNext(null, 2);

                case 2:
                    // previous keeps the value before this stage's increment, so the panel shows
                    // only what earlier stages have added.
                    previous = progress;
                    progress += 466f;
                    owner.loadingPanel.SetProgress(previous / progressTotal, 944f, null);
                    Debug.Log("IPN");
                    DialogScreen.GetInstance().Prepare();

                    return YieldNext(null, 3);

                case 3:
                    previous = progress;
                    progress += 42f;
                    owner.loadingPanel.SetProgress(previous / progressTotal, 1788f, null);

                    #region BugReporter
                    // The session details are logged only when a session is active and the
                    // multiplayer service is running.
                    if (SessionManager3.GetInstance().IsSessionActive() && MultiplayerService.GetInstance().IsRunning())
                    {
                        Debug.Log("BugReportError");
                        Debug.LogFormat("matchMode", MultiplayerService.GetInstance().GetMatchMode());
                        Debug.LogFormat("Playing in sandbox", MultiplayerService.GetInstance().IsSandbox());
                        if (MatchResultReporter.GetInstance().OwnsMainDlc())
                        {
                            Debug.Log("Sniper");
                        }
                    }

                    Debug.LogFormat("Y", DemoTextProvider.GetCurrentInstance().GetDemoNameWithSuffix(), DemoTextProvider.LoadInstance().GetDemoName());
                    Debug.LogFormat("HealthPackSpawnPoint", PageCache.GetInstance().GetPage("AI/AINodeCondition_Short"));
                    #endregion

                    return YieldNext(null, 4);

                case 4:
                    previous = progress;
                    progress += 775f;
                    owner.loadingPanel.SetProgress(previous / progressTotal, 417f, null);
                    Debug.Log("Tip{0}");

                    // IsDone turns true here, before the scene load in state 13, so the analytics
                    // entry below always takes its IsDone-true branch, and anything reading IsDone
                    // sees it set while later stages still run.
                    IsDone = true;

                    AnalyticsService.GetInstance().SendEvent("/", new Dictionary<string, object>
                    {
                        {"TMV_{0}_{1}" , Application.version },
                        {"FFP_{0}" , DemoTextProvider.QueryInstance().GetBasePlatform().ToString() },
                        {"AI/AINodeConditionCategory_Description" , (!DemoTextProvider.GetCurrentInstance().IsMobilePlatform(true) ? "Multiplayer" : "Tutorial/{0}")},
                        {"Unlock" , UnityEngine.Graphics.activeTier.ToString()},
                        {"{0}{1}" , (!IsDone ? "TSSS" : "Multiplayer/Loading")},
                    });
                    Debug.Log("Platform: {0}");

                    // Non-mobile platforms get owner.defaultTargetFrameRate and mobile ones get
                    // owner.modileTargetFrameRate.
                    DeviceInfo.SetTargetFrameRate(!DemoTextProvider.ReadInstance().IsMobilePlatform(false) ? owner.defaultTargetFrameRate : owner.modileTargetFrameRate);

                    #region Check Aspect Ratio for legacy Supported Platforms (Standard Built-in Pipeline)
                    // Either dimension at or below its limit triggers the change; for example,
                    // 1600x900 qualifies because 1600 <= 1802.
                    if (Screen.width <= 1802 || Screen.height <= 788)
                    {
                        // With more than one listed resolution, the first entry that differs from
                        // a default Resolution is used; otherwise the owner's fallback width and
                        // height are used. The chosen size is then applied full screen.
                        Resolution target = Screen.resolutions.Length > 1 ?
                            CollectionUtil.FirstNotIn(Screen.resolutions, new Resolution()) :
                            new Resolution
                            {
                                width = owner.fallbackWidth,
                                height = owner.fallbackHeight
                            };
                        Debug.LogWarningFormat("{0} > Beta 2.3 RC3 migration DONE!", Screen.width, Screen.height, target.width, target.height);
                        Screen.SetResolution(target.width, target.height, true);
                    }
                    #endregion

                    return YieldNext(null, 5);

                case 5:
                    previous = progress;
                    progress += 173f;
                    owner.loadingPanel.SetProgress(previous / progressTotal, 988f, null);
                    Debug.Log("Resource");
                    // Migrations run after the display setup and before any of the data loads in
                    // states 9 and 10.
                    owner.RunMigrations2();

                    return YieldNext(null, 6);

                case 6:
                    previous = progress;
                    progress += 1077f;
                    owner.loadingPanel.SetProgress(previous / progressTotal, 1662f, null);
                    Debug.Log("UI");
                    DeviceReporter.ReadInstance().ReportStartupDiagnostics();

                    return YieldNext(null, 7);

                case 7:
                case 8:
                    // States 7 and 8 form the wait loop on FeatureGate; the guard stops progress
                    // from being added again on each retry.
                    if (resumeState == 7)
                    {
                        previous = progress;
                        progress += 1503f;
                        owner.loadingPanel.SetProgress(previous / progressTotal, 1535f, null);
                        Debug.Log("Button");
                    }

                    if (!FeatureGate.GetInstance().IsEnabled())
                    {
                        // While the gate is disabled, each resume comes back in state 8 and checks
                        // it again.
                        return YieldNext(null, 8);
                    }

                    previous = progress;
                    progress += 1578f;
                    owner.loadingPanel.SetProgress(previous / progressTotal, 1995f, null);
                    Debug.Log("Multiplayer");

                    // The selection enumerator is handed out as current, and state 9 runs only
                    // when the sequence is resumed after it.
                    return YieldNext(SelectionManager.FetchInstanceD().GetSelectionEnumerator(), 9);

                case 9:
                    previous = progress;
                    progress += 809f;
                    owner.loadingPanel.SetProgress(previous / progressTotal, 1228f, null);
                    Debug.Log("SkinColor");

                    // The repositories and managers load in this fixed order, one after another,
                    // within a single resume.
                    BotClassRepository.GetInstance().Load();
                    BotModelManager.GetPrimaryInstance().Load();
                    TutorialMissionManager.FetchManager().Load();
                    SandboxMissionManager.FetchSandboxManager().Load();
                    MultiplayerMissionManager.GetCurrentInstance().Load();
                    ConditionGate.Instance.Load();

                    // The loop count comes from ReadStorageManagersAlt().Length, while each
                    // campaign manager is taken by index from StorageManagers on
                    // ReadInstanceFive() and loaded in turn.
                    for (var i = 0; i < MissionStorageHub.ReadInstanceTwo().ReadStorageManagersAlt().Length; i++)
                    {
                        CampaignManager campaignManager = MissionStorageHub.ReadInstanceFive().StorageManagers[i];
                        campaignManager.Load();
                    }

                    return YieldNext(null, 10);

                case 10:
                    previous = progress;
                    progress += 1429f;
                    owner.loadingPanel.SetProgress(previous / progressTotal, 1382f, null);

                    Debug.Log("EnableFPSCounter");
                    PlayerDescriptor.GetRootInstance().Load();
                    LeagueMatchCache.Instance.Load();
                    AllScopeMatchCache.GetAllInstance().Load();
                    PlayerRole.ReadCurrentFive().Load();
                    PlayerMatchCache.GetCurrentInstance().Load();
                    MatchSelectionManager.GetInstance().Load();
                    SaveItemRegistry.GetInstanceAlt().Load();

                    return YieldNext(null, 11);

                case 11:
                    previous = progress;
                    progress += 11f;
                    owner.loadingPanel.SetProgress(previous / progressTotal, 1437f, null);

                    Debug.Log("Selected");
                    // The language is applied only after all data in states 9 and 10 has been
                    // loaded.
                    LanguageManager.Instance.ApplyUsingLanguage();

                    return YieldNext(null, 12);

                case 12:
                    previous = progress;
                    progress += 425f;
                    owner.loadingPanel.SetProgress(previous / progressTotal, 307f, null);

                    Debug.Log("Assault");
                    // A full garbage collection is forced between the data loading and the scene
                    // load.
                    GC.Collect();

                    return YieldNext(null, 13);

                case 13:
                case 14:
                    // Only the first entry into this stage clears the migration flag and starts
                    // the scene load, so the load is started once.
                    if (resumeState == 13)
                    {
                        previous = progress;
                        progress += 1853f;
                        owner.loadingPanel.SetProgress(previous / progressTotal, 1816f, null);

                        Debug.Log("GetPlayerEmail");
                        GameLoader.SetMigrationDone(false);

                        sceneLoadOperation = SceneManager.LoadSceneAsync(owner.gameSceneName);
                    }

                    // Each resume checks isDone again, returning in state 14 until the
                    // asynchronous load finishes.
                    if (!sceneLoadOperation.isDone)
                    {
                        return YieldNext(null, 14);
                    }

                    Debug.Log("ATCMC");
                    // Once the scene has loaded, the panel reference is dropped, the owner is
                    // re-enabled and its layers are applied.
                    owner.loadingPanel = null;

                    owner.enabled = true;
                    LayerSetter.Apply(owner.gameObject);
                    // Setting state to -1 and returning false ends the sequence, so any later call
                    // falls to the default case.
                    state = -1;
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Stores the value the caller sees in current and always returns true. After disposal, the
        /// state is not advanced and stays -1, so the next call returns false.
        /// </summary>
        private bool YieldNext(object value, int nextState)
        {
            current = value;
            if (!disposed)
            {
                state = nextState;
            }
            return true;
        }
    }
}
