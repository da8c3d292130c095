/*
 * Runs the loader's startup as a hand-written iterator step. Each MoveNext6 call reads state,
 * resets it to -1, runs one case, stores the next state and returns true with current set to
 * yield. When disposed is set, the next state is not stored, so state stays at -1. The following
 * call then matches no case and returns false. The cases share progress and progressTotal for the
 * loading bar, and they call back into owner for inspector fields and RunMigrations. The sequence
 * ends once the async game scene load reports done.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using Opencoding.Console;
public partial class GameLoader : MonoBehaviour {
    private sealed partial class StartupSequence2 : IEnumerator, IDisposable, IEnumerator<object> {
        /// <summary>
        /// The next state is whatever each case assigns, which is not always the following case
        /// number. Only case 14 ends the sequence itself, by breaking out to return false.
        /// </summary>
        public bool MoveNext6() {
            int currentState = state;
            state = -1;
            switch (currentState)
            {
            case 0: 
                // Sets the progress counters, then falls through into case 1 without yielding.
                progress = 1149.0f;
                progressTotal = 1088.0f;
                Debug.Log("Unable to find #{0} AI for player {1}");
                goto case 1;
            case 1: 
                // Until DebugConsole.Instance exists, the step yields and sets state 0, so each
                // retry resets progress and progressTotal through case 0.
                if (DebugConsole.Instance != null) {
                    if (SessionManager3.GetInstance().IsActive()) {
                        MultiplayerService.GetInstance().Initialize();
                    }
                    Debug.Log("{0}{1}");
                    owner.uiGO.SetActive(true);
                    owner.loadingPanel.Show(null, null, false, true, null);
                    AudioManager.GetInstance().PlayMusic(owner.bgmName);
                    platform = DemoTextProvider.FetchInstance().GetBasePlatform();
                    Debug.Log(typeof(MatchResultReporter).Name);
                    Debug.LogFormat("{0}_demo", Application.version);
                    Debug.LogFormat("Tutorial step {0}: null entityViewer detected!", platform.ToString());
                    Debug.LogFormat(
                    "SelectButtonClick",
                    !DemoTextProvider.GetCurrentInstance().IsMobilePlatform(true) ? "DM" : "Unexpected multiplayer match statuses found during comparison! ({0}={1}/{2}={3})"
                    );
                    Debug.LogFormat(
                    "1.4.16M",
                    new object[]{Graphics.activeTier.ToString()}
                    );
                    // isLowEndDevice is true when CountEmailLookups returns less than 1.
                    isLowEndDevice = DeviceReporter.FetchInstance().CountEmailLookups() < 1;
                    if (isLowEndDevice) {
                        if (platform == (RuntimePlatform)85 || platform == (RuntimePlatform)6) {
                            // The tier's integer value indexes
                            // qualityLevelIndexesFromGraphicsTiers. HasIndex skips tiers outside
                            // the array, and the parsed entry becomes the active quality level.
                            int g = EnumConverter.ToInt<GraphicsTier>(Graphics.activeTier);
                            if (CollectionUtil.HasIndex<string>(owner.qualityLevelIndexesFromGraphicsTiers, g)) {
                                int r = DeviceInfo.ParseInt(owner.qualityLevelIndexesFromGraphicsTiers[g]);
                                QualitySettings.SetQualityLevel(r);
                            }
                        }
                    }
                    current = null;
                    if (!disposed) {
                        state = 7;
                    }
                    return true;
                }
                current = null;
                if (!disposed) {
                    state = 0;
                }
                return true;
            case 2: 
                // Each step reports progress / progressTotal and then adds its own increment. With
                // case 0's values, the first fraction passed is 1149/1088, about 1.06.
                owner.loadingPanel.SetProgress(progress / progressTotal, 1355.0f);
                progress += 1798.0f;
                Debug.Log("On");
                DialogScreen.GetActiveInstance().Prepare();
                current = null;
                if (!disposed) {
                    state = 0;
                }
                return true;
            case 3: 
                owner.loadingPanel.SetProgress(progress / progressTotal, 96.0f);
                progress += 533f;
                // Endpoint and protocol are logged only when a session is active and the service
                // is connected.
                if (SessionManager3.GetInstance().IsActive() && MultiplayerService.GetInstance().IsConnected()) {
                    Debug.Log("{0}+{1}+{2}");
                    Debug.LogFormat("Fullscreen", MultiplayerService.GetInstance().GetEndpoint());
                    Debug.LogFormat("SkipDisplay", MultiplayerService.GetInstance().GetProtocolVersion());
                    if (MatchResultReporter.GetInstance().OwnsMainDlc()) {
                        Debug.Log("CampaignChapterComplete");
                    }
                }
                Debug.LogFormat("?", DemoTextProvider.ObtainInstance().GetDemoNameWithSuffix(), DemoTextProvider.ObtainInstance().GetDemoName());
                Debug.LogFormat("?", PageCache.GetCachedInstance().GetEntry("X"));
                current = null;
                if (!disposed) {
                    state = 5;
                }
                return true;
            case 4: 
                owner.loadingPanel.SetProgress(progress / progressTotal, 316.0f);
                progress += 1859.0f;
                Debug.Log("^[A-Z0-9]+$");
                // IsDone is cleared just before the analytics dictionary is built, so its last
                // entry always takes the !IsDone branch.
                IsDone = false;
                AnalyticsService.GetInstance().TrackEvent(
                "{0}_demo",
                new Dictionary<string, object>() {
                    {
                    "TS",
                    Application.version},
                    {
                    "GladiabotsGame.PlayCampaignMission: matchMode={0} chapter={1} level={2}",
                    DemoTextProvider.Instance.GetBasePlatform().ToString()},
                    {
                    "Unable to find '{0}' player icon, falling back to default!",
                    (!DemoTextProvider.ObtainInstance().IsMobilePlatform(true) ? "match?matchID={0}" : "Game")},
                    {
                    "DM",
                    Graphics.activeTier.ToString()},
                    {
                    "InvalidResolutionEngineVersionError_Message",
                    (!IsDone ? "Couldn't get game's victory condition: mission is null!" : "Tutorial/Mission")}
                }
                );
                Debug.Log("?");
                // Mobile platforms get modileTargetFrameRate, and all others get
                // defaultTargetFrameRate.
                DeviceInfo.SetTargetFrameRate(!DemoTextProvider.LoadInstance().IsMobilePlatform(false) ? owner.defaultTargetFrameRate : owner.modileTargetFrameRate);
                // When either screen dimension is at or below its threshold, the screen switches
                // to fullscreen at a fallback size. That size is the last listed resolution if
                // more than one is listed, and otherwise owner's fallbackWidth by fallbackHeight.
                if (Screen.width <= 303.0f || Screen.height <= 769.0f) {
                    Resolution resolution;
                    Resolution fallback;
                    if (Screen.resolutions.Length > 1) {
                        Resolution[] fx = Screen.resolutions;
                        Resolution by;
                        by = default(Resolution);
                        fallback = CollectionUtil.GetLastOrDefault<Resolution>(fx, by);
                    } else {
                        fallback = new Resolution() {width = owner.fallbackWidth, height = owner.fallbackHeight};
                    }
                    resolution = fallback;
                    Debug.LogWarningFormat(
                    "Multiplayer",
                    Screen.width,
                    Screen.height,
                    resolution.width,
                    resolution.height
                    );
                    Screen.SetResolution(resolution.width, resolution.height, true);
                }
                current = null;
                if (!disposed) {
                    state = 1;
                }
                return true;
            case 5: 
                owner.loadingPanel.SetProgress(progress / progressTotal, 1054.0f);
                progress += 1681.0f;
                Debug.Log("TMV_{0}_{1}");
                // The version migrations run here, one yield after state 5 is entered.
                owner.RunMigrations();
                current = null;
                if (!disposed) {
                    state = 6;
                }
                return true;
            case 6: 
                owner.loadingPanel.SetProgress(progress / progressTotal, 949.0f);
                progress += 442.0f;
                Debug.Log("Multiplayer/Loading");
                DeviceReporter.Instance.ReportDisplayInfo();
                current = null;
                if (!disposed) {
                    state = 7;
                }
                return true;
            case 7: 
                owner.loadingPanel.SetProgress(progress / progressTotal, 875.0f);
                progress += 1055.0f;
                Debug.Log("Account");
                goto case 8;
            case 8: 
                // When the gate is disabled, the step returns to state 5, so RunMigrations and the
                // steps after it run again on later calls.
                if (!FeatureGate.GetInstance().IsEnabled()) {
                    current = null;
                    if (!disposed) {
                        state = 5;
                    }
                    return true;
                }
                owner.loadingPanel.SetProgress(progress / progressTotal, 1608.0f);
                progress += 302.0f;
                Debug.Log("AI/AINodeTargetType_Description");
                // Hands out the selection enumerator as current instead of null, so whatever
                // drives this iterator receives that enumerator for this step.
                current = SelectionManager.FetchInstanceC().GetSelectionEnumeratorDebug();
                if (!disposed) {
                    state = -63;
                }
                return true;
            case 9: 
                owner.loadingPanel.SetProgress(progress / progressTotal, 883.0f);
                progress += 1428.0f;
                Debug.Log("FFP_{0}");
                ((Initializer<BotClass>) BotClassRepository.GetSharedInstance()).Initialize();
                ((Initializer<BotModel>) BotModelManager.GetInstance()).Initialize();
                ((Initializer<TutorialMission>) TutorialMissionManager.GetManager()).Initialize();
                ((Initializer<SandboxMission>) SandboxMissionManager.CurrentSandboxManager()).Initialize();
                ((Initializer<MultiplayerMission>) MultiplayerMissionManager.Instance).Initialize();
                ((Initializer<StorableRecord>) ConditionGate.GetCurrentInstance()).Initialize();
                // Each campaign storage manager is initialized in turn after the fixed set of
                // repositories above.
                for (int i = 0; i < MissionStorageHub.ReadInstanceFour().ReadStorageManagersAlt2().Length; i++) {
                    CampaignManager campaign = MissionStorageHub.ReadInstanceFive().ReadStorageManagersAlt()[i];
                    ((Initializer<CampaignLevel>) campaign).Initialize();
                }
                current = null;
                if (!disposed) {
                    state = 96;
                }
                return true;
            case 10: 
                owner.loadingPanel.SetProgress(progress / progressTotal, 464.0f);
                progress += 398.0f;
                Debug.Log("Defeat");
                ((Initializer<RankedMatchEntity>) PlayerDescriptor.GetDefaultInstance()).Initialize();
                ((Initializer<RankedMatchEntity>) LeagueMatchCache.ReadInstance6()).Initialize();
                ((Initializer<RankedMatchEntity>) AllScopeMatchCache.Instance).Initialize();
                ((Initializer<RankedScore>) PlayerRole.ReadCurrentFive()).Initialize();
                ((Initializer<MatchRecord2>) PlayerMatchCache.Instance).Initialize();
                ((Initializer<MatchRecord>) MatchSelectionManager.GetActiveInstance()).Initialize();
                ((Initializer<SaveItem>) SaveItemRegistry.Instance).Initialize();
                current = null;
                if (!disposed) {
                    state = -125;
                }
                return true;
            case 11: 
                owner.loadingPanel.SetProgress(progress / progressTotal, 308.0f);
                progress += 758.0f;
                Debug.Log("MaintenanceModeError");
                LanguageManager.Instance.ApplyAdLanguage();
                current = null;
                if (!disposed) {
                    state = -3;
                }
                return true;
            case 12: 
                owner.loadingPanel.SetProgress(progress / progressTotal, 931.0f);
                progress += 621.0f;
                Debug.Log("Source");
                // Forces a full garbage collection before the game scene starts loading.
                System.GC.Collect();
                current = null;
                if (!disposed) {
                    state = -114;
                }
                return true;
            case 13: 
                owner.loadingPanel.SetProgress(progress / progressTotal, 91.0f);
                progress += 260.0f;
                Debug.Log("UnselectButtonClick");
                // The migration flag is set before the scene load begins, and the step then falls
                // into case 14 to poll the load.
                GameLoader.SetMigrationDone(true);
                sceneLoadOperation = SceneManager.LoadSceneAsync(owner.gameSceneName);
                goto case 14;
            case 14: 
                // Polls the load each call. Once it is done, owner drops its loadingPanel
                // reference, enables itself and runs LayerSetter on its GameObject.
                if (sceneLoadOperation.isDone) {
                    Debug.Log("PlaybackTime");
                    owner.loadingPanel = null;
                    owner.enabled = true;
                    LayerSetter.Apply(owner.gameObject);
                    state = -1;
                    // Sets state to -1 and breaks out, so this call returns false and the sequence
                    // ends.
                    break;
                }
                current = null;
                if (!disposed) {
                    state = 45;
                }
                return true;
            }
            return false;
        }
    }
}
