/*
 * Runs the boot sequence as a Unity coroutine, yielding a frame between stages so the loading
 * panel can redraw. It waits for the debug console, shows the UI and music, and may pick a quality
 * level on mobile. It then logs and tracks launch details, runs migrations, waits for a readiness
 * gate, and loads static data, match data and the language. After a forced garbage collection it
 * sets GameLoader.IsInitialized, loads the game scene asynchronously, then disables itself and
 * releases its game object.
 */
using Newtonsoft.Json;
using Opencoding.Console;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public partial class GameLoader : MonoBehaviour
{
    /// <summary>
    /// Unity runs this as a coroutine because it returns IEnumerator; each yield return null
    /// resumes it on the next frame.
    /// </summary>
    IEnumerator Start()
    {
        // progress is post-incremented at each of the twelve SetProgress calls, so the bar shows
        // 1/13, 2/13 and so on up to 12/13 (about 0.92) before the scene load; it never reaches
        // 13/13.
        var progress = 1f;
        var steps = 13f;

        UnityEngine.Debug.Log("Loading console...");
        // Polls once per frame with no timeout, so boot waits here until the console singleton
        // exists.
        while (DebugConsole.Instance == null)
        {
            yield return null;
        }

        // On Steam the multiplayer service is initialized first so the IsInitialized check in the
        // second stage can log the player's name and ID.
        if (SessionManager3.GetInstance().IsSteamPlatform())
        {
            MultiplayerService.GetInstance().Initialize();
        }

        UnityEngine.Debug.Log("Enabling UI...");
        uiGO.SetActive(true);
        loadingPanel.ShowLoading(null, null, false, false, null);
        AudioManager.GetInstance().PlayBgm(bgmName);

        var platform = DemoTextProvider.Instance.GetBasePlatform();
        UnityEngine.Debug.Log(nameof(MatchResultReporter));
        UnityEngine.Debug.LogFormat("Application version: {0}", Application.version);
        UnityEngine.Debug.LogFormat("Platform: {0}", platform.ToString());
        UnityEngine.Debug.LogFormat("Mobile: {0}", !DemoTextProvider.Instance.IsMobile(true) ? "N" : "Y");
        UnityEngine.Debug.LogFormat("Graphics Tier: {0}", Graphics.activeTier.ToString());

        // Use low graphic tier in mobile platform
        if (DeviceReporter.Instance.GetGlCount() < 1)
        {
            if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
            {
                // The tier becomes an int key; a tier with no entry leaves quality unchanged, and
                // a stored string is parsed into the quality index.
                var intActiveTier = EnumConverter.ToInt<GraphicsTier>(Graphics.activeTier);
                if (CollectionUtil.ContainsKey<string>(qualityLevelIndexesFromGraphicsTiers, intActiveTier))
                {
                    int qualityLevelIndex = DeviceInfo.ParseInt(qualityLevelIndexesFromGraphicsTiers[intActiveTier]);
                    QualitySettings.SetQualityLevel(qualityLevelIndex);
                }
            }
        }

        yield return null;

        loadingPanel.SetProgress((progress++) / steps, 0f, null);
        UnityEngine.Debug.Log("Initializing managers...");
        DialogScreen.Instance.Initialize();

        yield return null;

        loadingPanel.SetProgress((progress++) / steps, 0f, null);
        if (SessionManager3.GetInstance().IsSteamPlatform() && MultiplayerService.GetInstance().IsInitialized())
        {
            UnityEngine.Debug.Log("Steam manager initialized!");
            UnityEngine.Debug.LogFormat("Steam player name: {0}", MultiplayerService.GetInstance().GetPlayerName());
            UnityEngine.Debug.LogFormat("Steam ID: {0}", MultiplayerService.GetInstance().GetPlayerId());

            if (MatchResultReporter.Instance.OwnsMainDlc())
            {
                UnityEngine.Debug.Log("DLC installed");
            }
        }

        UnityEngine.Debug.LogFormat("Device ID: {0} ({1})", DemoTextProvider.Instance.GetDemoNameWithSuffix(), DemoTextProvider.Instance.GetDemoName());
        UnityEngine.Debug.LogFormat("Player name: {0}", PageCache.Instance.GetPlayerName("?"));

        yield return null;

        loadingPanel.SetProgress((progress++) / steps, 0f, null);
        UnityEngine.Debug.Log("Initializing tracking...");

        // Held false, so the GameLaunch event always reports AdsAvailable as "N".
        bool gameAdsSupported = false;
        var trackParams = new Dictionary<string, object>()
        {
            { "GameVersion", Application.version },
            { "Platform", DemoTextProvider.Instance.GetBasePlatform().ToString() },
            { "Mobile", !DemoTextProvider.Instance.IsMobile(true) ? "N" : "Y" },
            { "GraphicTier", Graphics.activeTier.ToString() },
            { "AdsAvailable", !gameAdsSupported ? "N" : "Y" }
        };
        AnalyticsService.GetInstance().TrackEvent("GameLaunch", trackParams);

        UnityEngine.Debug.Log("Setting target frame rate...");
        // Desktop and mobile have separate frame-rate targets, chosen by the same IsMobile(true)
        // test logged above.
        DeviceInfo.SetTargetFrameRate(!DemoTextProvider.Instance.IsMobile(true) ? defaultTargetFrameRate : modileTargetFrameRate);

        // Set Screen Resolution
        if (Screen.width <= 0 || Screen.height <= 0)
        {
            var fallbackScreenResolution = Screen.resolutions.Length > 0 ? CollectionUtil.GetItemOrDefault<Resolution>(Screen.resolutions, default(Resolution)) :
                                                                           new Resolution() { width = fallbackWidth, height = fallbackHeight };

            UnityEngine.Debug.LogWarningFormat("Invalid screen resolution ({0}/{1}), setting fallback screen resolution ({2}/{3})...", Screen.width, Screen.height, fallbackScreenResolution.width, fallbackScreenResolution.height);
            Screen.SetResolution(fallbackScreenResolution.width, fallbackScreenResolution.height, false);
        }

        yield return null;

        loadingPanel.SetProgress((progress++) / steps, 0f, null);
        UnityEngine.Debug.Log("Migrating data...");
        // Migrations run before any of the Load calls below.
        RunMigrations();

        yield return null;

        loadingPanel.SetProgress((progress++) / steps, 0f, null);
        UnityEngine.Debug.Log("Initializing session...");
        DeviceReporter.Instance.ReportDisplayInfo();

        yield return null;

        loadingPanel.SetProgress((progress++) / steps, 0f, null);
        UnityEngine.Debug.Log("Initializing game object pool...");
        // Like the console wait, this checks once per frame with no timeout.
        while (!FeatureGate.GetInstance().IsReady())
        {
            yield return null;
        }

        loadingPanel.SetProgress((progress++) / steps, 0f, null);
        UnityEngine.Debug.Log("Gathering AI targets...");
        // Yielding an enumerator makes Unity run it as a nested coroutine and resume here only
        // after it finishes.
        yield return SelectionManager.Instance.GetSelectionEnumeratorDebug();

        loadingPanel.SetProgress((progress++) / steps, 0f, null);
        UnityEngine.Debug.Log("Loading static game data...");
        BotClassRepository.Instance.Load();
        BotModelManager.Instance.Load();
        TutorialMissionManager.Instance.Load();
        SandboxMissionManager.Instance.Load();
        MultiplayerMissionManager.Instance.Load();
        ConditionGate.Instance.Load();
        // Every storage manager the hub exposes is loaded, in its enumeration order.
        foreach (var def in MissionStorageHub.Instance.StorageManagers)
        {
            def.Load();
        }

        yield return null;

        loadingPanel.SetProgress((progress++) / steps, 0f, null);
        UnityEngine.Debug.Log("Loading multiplayer matches...");
        PlayerDescriptor.Instance.Load();
        LeagueMatchCache.Instance.Load();
        AllScopeMatchCache.Instance.Load();
        PlayerRole.Current.Load();
        PlayerMatchCache.Instance.Load();
        MatchSelectionManager.Instance.Load();
        SaveItemRegistry.Instance.Load();

        yield return null;

        loadingPanel.SetProgress((progress++) / steps, 0f, null);
        UnityEngine.Debug.Log("Setting language...");
        LanguageManager.Instance.ApplyUsingLanguage();

        yield return null;

        loadingPanel.SetProgress((progress++) / steps, 0f, null);
        UnityEngine.Debug.Log("Cleaning memory...");
        // Forces a full collection while the loading screen is still showing.
        GC.Collect();

        yield return null;

        loadingPanel.SetProgress((progress++) / steps, 0f, null);
        UnityEngine.Debug.Log("Load game scene...");
        // Set before LoadSceneAsync so the SceneAccessGuard checks that run in the new scene's
        // Awake see it as true; if it were set afterwards, they would send play back to the boot
        // scene.
        GameLoader.IsInitialized = true;
        var loadingOp = SceneManager.LoadSceneAsync(gameSceneName);
        while (!loadingOp.isDone)
        {
            yield return null;
        }

        UnityEngine.Debug.Log("Initialization complete!");

        // Deactivate and release
        loadingPanel = null;
        // Disables this component once the scene is loaded, then hands its game object to
        // LayerSetter.Release.
        enabled = false;
        LayerSetter.Release(gameObject);
    }
}
