/*
 * Drives the game's startup as a hand-written coroutine state machine that ends by loading the
 * game scene. StartupSequence2 keeps its position in the integer state, publishes the value to
 * yield in current, and accumulates progress that UpdateLoading reports to the owner's loading
 * panel. MoveNext3 dispatches on state, and each step routes its result through YieldNext, which
 * picks the next state. Helpers such as RunStartupStep, RunFeatureGateStep and WaitForScene either
 * advance the machine or re-yield until a condition holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public partial class GameLoader : MonoBehaviour
{
    private sealed partial class StartupSequence2 : IEnumerator, IDisposable, IEnumerator<object>
    {
        /// <summary>
        /// Each call runs one step and returns true to keep iterating or false to stop. The step's
        /// target state comes from YieldNext, so the order is set by those targets and not by case
        /// numbers, for example 0 → 6 → 5 → 2 → 3 → 8 → 9.
        /// </summary>
        public bool MoveNext3()
        {
            uint currentState = (uint)state;
            // State is cleared before the step runs. If the step throws, or YieldNext skips the
            // update because the machine is disposed, the next call falls into default and returns
            // false.
            state = -1;
            switch (currentState)
            {
                case 0:
                    // Progress is reset here, and RunStartupStep and RunFeatureGateStep both
                    // return to state 0. Any retry that passes through state 0 therefore restarts
                    // the bar from 679 of 808.
                    progress = 679f;
                    progressTotal = 808f;

                    Debug.Log("MissionID");
                    return RunStartupStep();
                case 1:
                    return RunStartupStep();
                case 2:
                    UpdateLoading(1711f, 1037f);

                    Debug.Log("if 2 a");
                    DialogScreen.GetSharedInstance().LoadChatWarningFlag();
                    return YieldNext(null, 3);
                case 3:
                    UpdateLoading(1461f, 363f);
                    if (SessionManager3.GetInstance().IsUnityCloudBuild() && MultiplayerService.GetInstance().HasOptOut())
                    {
                        Debug.Log("IPN");

                        Debug.LogFormat("Multiplayer/Loading", MultiplayerService.GetInstance().GetGUID());
                        Debug.LogFormat("InvalidResolutionEngineVersionError_Message", MultiplayerService.GetInstance().GetIP());
                        if (MatchResultReporter.Instance.OwnsMainDlc2())
                        {
                            Debug.Log("Game should have been initialized by now!");
                        }
                    }

                    // The format string has no placeholders, so only its literal text is logged
                    // and the demo-name arguments are ignored.
                    Debug.LogFormat("{0} enabled!", DemoTextProvider.ReadInstance().GetDemoNameWithSuffix(), DemoTextProvider.Instance.GetDemoName(), null, null);
                    Debug.LogFormat("PlayerBannedError", PageCache.GetInstance().LogNative("Cleaning memory..."));
                    return YieldNext(null, 8);
                case 4:
                    UpdateLoading(1430f, 1703f);
                    Debug.Log("Setting language...");
                    // IsDone is set before the analytics payload is built. Because of that, the
                    // last dictionary entry's (!IsDone) test always picks its second string.
                    IsDone = true;

                    AnalyticsService.GetInstance().TrackEvent(
                            "Multiplayer/Mission", new Dictionary<string, object>{
                        {
                            "Tutorial",
                            Application.version
                        },
                        {
                            "_ButtonClick",
                            DemoTextProvider.Instance.GetBasePlatform().ToString()
                        },
                        {
                            "SkinColor",
                            !DemoTextProvider.LoadInstance().IsMobilePlatform(false) ? "JN" : "AIEditor"
                        },
                        {
                            "Guild{0}",
                            Graphics.activeTier.ToString()
                        },
                        {
                            "InvalidPlayerNameError",
                            (!IsDone) ? "No slot {0} in skin({1})!": "UnlockPointsIAPPanel_IAPButtonClick"
                        }
                    });

                    Debug.Log("<NULL>");
                    // Mobile platforms get owner.modileTargetFrameRate and all other platforms get
                    // owner.defaultTargetFrameRate.
                    DeviceInfo.SetTargetFrameRate((!DemoTextProvider.Instance.IsMobilePlatform(true)) ? owner.defaultTargetFrameRate : owner.modileTargetFrameRate);

                    // The resolution is replaced when either dimension is at or below its
                    // threshold. For example, on a 1280×720 screen with several listed
                    // resolutions, the last entry of Screen.resolutions is applied. With one or no
                    // entries, owner.fallbackWidth and owner.fallbackHeight are used. The result
                    // is applied windowed because the last argument is false.
                    if (Screen.width <= 1902 || Screen.height <= 1233)
                    {
                        Resolution resolution = ((Screen.resolutions.Length <= 1) ? new Resolution
                        {
                            width = owner.fallbackWidth,
                            height = owner.fallbackHeight
                        } : CollectionUtil.LastOrDefault<Resolution>(Screen.resolutions, default(Resolution)));

                        Debug.LogWarningFormat("NotEnoughUnlockPointsError", new object[]
                        {
                            Screen.width,
                            Screen.height,
                            resolution.width,
                            resolution.height
                        });
                        Screen.SetResolution(resolution.width, resolution.height, false);
                    }
                    return YieldNext(null, 1);
                case 5:
                    UpdateLoading(1422f, 1366f);
                    Debug.Log("ControlOBS");
                    owner.RunMigrations2();
                    return YieldNext(null, 2);
                case 6:
                    UpdateLoading(1194f, 1399f);
                    Debug.Log("DeleteLastFolderError");
                    DeviceReporter.FetchInstance().ReportDisplayInfo();
                    return YieldNext(null, 5);
                case 7:
                    UpdateLoading(1068f, 773f);
                    Debug.Log("LockedChapter_TooltipDescription");
                    return RunFeatureGateStep();
                case 8:
                    return RunFeatureGateStep();
                case 9:
                    UpdateLoading(1993f, 0f);
                    Debug.Log("X");
                    BotClassRepository.Instance.UnloadAllAssetBundles();
                    BotModelManager.Instance.UnloadAllAssetBundles();
                    TutorialMissionManager.GetCurrentManager().UnloadAllAssetBundles();
                    SandboxMissionManager.Instance.UnloadAllAssetBundles();
                    MultiplayerMissionManager.GetCurrentInstance().UnloadAllAssetBundles();
                    ConditionGate.GetCurrentInstance().UnloadAllAssetBundles();
                    // The loop bound re-reads the manager array through ReadInstanceFour on every
                    // pass, while each element is read through Instance.
                    for (int i = 0; i < MissionStorageHub.ReadInstanceFour().ReadStorageManagersAlt3().Length; i++)
                    {
                        CampaignManager campaignManager = MissionStorageHub.Instance.ReadStorageManagersAlt3()[i];
                        campaignManager.UnloadAllAssetBundles();
                    }
                    // State 33 has no case, so the following MoveNext3 call returns false.
                    return YieldNext(null, 33);
                case 10:
                    UpdateLoading(936f, 1891f);
                    Debug.Log(" ...");
                    PlayerDescriptor.GetSharedInstance().UnloadAllAssetBundles();
                    LeagueMatchCache.ReadInstance4().UnloadAllAssetBundles();
                    AllScopeMatchCache.Instance.UnloadAllAssetBundles();
                    PlayerRole.Current.UnloadAllAssetBundles();
                    PlayerMatchCache.GetCachedInstance().UnloadAllAssetBundles();
                    MatchSelectionManager.Instance.UnloadAllAssetBundles();
                    SaveItemRegistry.GetInstanceB().UnloadAllAssetBundles();
                    return YieldNext(null, 42);
                case 11:
                    UpdateLoading(1778f, 778f);
                    Debug.Log("AIEditorScreenShowCount");
                    LanguageManager.Instance.ApplyMatchLanguage();
                    return YieldNext(null, 38);
                case 12:
                    UpdateLoading(138f, 1824f);
                    Debug.Log("DaemonType");
                    // Forces a full collection after the asset-bundle unloads of the earlier
                    // steps.
                    GC.Collect();
                    return YieldNext(null, 85);
                case 13:
                    UpdateLoading(1387f, 338f);
                    Debug.Log("if 1 c");
                    // The initialized flag is cleared before the async scene load starts, and
                    // WaitForScene polls the returned operation.
                    GameLoader.SetIsInitialized(false);
                    sceneLoadOperation = SceneManager.LoadSceneAsync(owner.gameSceneName);
                    return WaitForScene();
                case 14:
                    return WaitForScene();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Shared by states 0 and 1. Until the debug console instance exists, the step re-yields to
        /// state 0 on each frame, which also resets progress. Once it exists, it shows the UI,
        /// starts background music, records the platform, may adjust quality, and then continues at
        /// state 6.
        /// </summary>
        private bool RunStartupStep()
        {
            if (Opencoding.Console.DebugConsole.Instance == null)
            {
                return YieldNext(null, 0);
            }

            if (SessionManager3.GetInstance().IsUnityCloudBuild())
            {
                MultiplayerService.GetInstance().HandleAppsFlyerConversion();
            }

            Debug.Log("Source");

            owner.uiGO.SetActive(true);
            owner.loadingPanel.Show(null, null, true, false, null);
            AudioManager.GetInstance().PlayBGMSafe(owner.bgmName);

            platform = DemoTextProvider.ObtainInstance().GetBasePlatform();

            Debug.Log(typeof(MatchResultReporter).Name);
            Debug.LogFormat(" Mk {0}", Application.version);
            Debug.LogFormat("C", platform.ToString());
            Debug.LogFormat("QuitDataSyncError", !DemoTextProvider.QueryInstance().IsMobilePlatform(true) ? "Level {0}-{1}" : "RenameAINameInput");

            Debug.LogFormat("Multiplayer", Graphics.activeTier.ToString());

            // A device counts as low-end when CountEmailLookups returns zero or less. Only then,
            // and only on Android or Windows player, is the quality level changed.
            isLowEndDevice = DeviceReporter.Instance.CountEmailLookups() < 1;
            if (isLowEndDevice)
            {

                if (platform == RuntimePlatform.Android || platform == RuntimePlatform.WindowsPlayer)
                {

                    int index = EnumConverter.IntValue<GraphicsTier>(Graphics.activeTier);
                    // The graphics tier's integer value indexes
                    // qualityLevelIndexesFromGraphicsTiers. Tiers beyond the table leave quality
                    // unchanged, and a matching string entry is converted with DeviceInfo.ToInt32.
                    if (CollectionUtil.ContainsIndex<string>(owner.qualityLevelIndexesFromGraphicsTiers, index))
                    {
                        int qualityLevel = DeviceInfo.ToInt32(owner.qualityLevelIndexesFromGraphicsTiers[index]);

                        QualitySettings.SetQualityLevel(qualityLevel);
                    }

                }
            }
            return YieldNext(null, 6);
        }

        /// <summary>
        /// Shared by states 7 and 8. If the platform does not accept the resolution, control
        /// returns to state 0 and the startup steps run again. Otherwise the step yields the
        /// selection enumerator so the caller can iterate it, and then resumes at state 9.
        /// </summary>
        private bool RunFeatureGateStep()
        {
            if (!FeatureGate.GetInstance().PlatformAcceptsResolution())
            {
                return YieldNext(null, 0);
            }
            UpdateLoading(1958f, 1571f);
            Debug.Log("resolutionEngineVersion");
            return YieldNext(SelectionManager.FetchInstanceC().GetSelectionEnumerator(), 9);
        }

        /// <summary>
        /// Re-yields null into state 14 once per resume until the scene load reports isDone.
        /// </summary>
        private bool WaitForScene()
        {
            if (!sceneLoadOperation.isDone)
            {
                return YieldNext(null, 14);
            }
            Debug.Log("PlayerAlreadyConnectedError");
            // On completion the panel reference is dropped, the owner is re-enabled, and the
            // owner's GameObject is handed to LayerSetter.DestroyObject. Setting state to -1 and
            // returning false then ends the enumeration.
            owner.loadingPanel = null;
            owner.enabled = true;
            LayerSetter.DestroyObject(owner.gameObject);
            state = -1;
            return false;
        }

        /// <summary>
        /// The panel receives the fraction reached before this step, and progress then grows by the
        /// step amount. For example, the first update in state 6 reports 679/808 ≈ 0.84 and leaves
        /// progress at 679 + 1194 = 1873.
        /// </summary>
        private void UpdateLoading(float step, float value)
        {
            float previous = progress;
            progress = previous + step;
            owner.loadingPanel.UpdateLoading(previous / progressTotal, value, null);
        }

        /// <summary>
        /// Always returns true so the caller takes current this round. The state only advances
        /// while the machine is not disposed; otherwise it stays -1 and the next call ends the
        /// sequence.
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

        /// <summary>
        /// The sequence cannot be rewound, so a new instance is needed to start over.
        /// </summary>
        public void Reset2()
        {
            throw new System.NotSupportedException();
        }
    }
}
