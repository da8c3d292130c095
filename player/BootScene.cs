using System.Collections.Generic;
using System.IO;
using Gladiabots;
using Opencoding.Console;
using UnityEngine;

// The boot scene, built in code as Unity would load it: the GameLoader with its serialized fields
public static class BootScene
{

	static T Add<T>(GameObject parent) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	public static GameLoader Create()
	{
		// inactive while its fields are set: Awake runs once the scene is whole, as Unity loads a scene
		var root = new GameObject("Boot");
		root.SetActive(false);
		Object.DontDestroyOnLoad(root);

		// services and stores that others reach from their Awake
		Add<DebugConsole>(root);
		Add<ServiceLocator2>(root);
		Add<UrlBuilder>(root);
		Add<SharedConfigManager>(root)
			.Set("appConfig", Assets.Load<GladiabotsConfig>())
			.Set("gameConfig", Assets.Load<GladiabotsGameConfig>())
			.Set("editorConfig", ScriptableObject.CreateInstance<GladiabotsEditorConfig>())
			.Set("defaultSharedConfig", Assets.Load<DefaultSharedConfig>());
		Add<LanguageManager>(root)
			.Set("textsPath", Path.Combine(Assets.DataPath, "texts.json"))
			.Set("supportedLanguages", new List<string> { "en", "fr" })
			.Set("languageLocalNames", new[] { "English", "Français" });
		Add<LocalizationKeyProvider>(root);
		Add<DeviceReporter>(root);
		Add<PageCache>(root);
		Add<DemoTextProvider>(root);
		Add<DemoController>(root).Set("commandArgName", "Demo").Set("shortTimeout", 60f).Set("longTimeout", 300f);
		Add<DaemonMatchWatcher>(root).Set("commandArgName", "Daemon");
		Add<DlcPackCatalog>(root);
		Add<AnalyticsService>(root);
		Add<AudioManager>(root);
		Add<DialogService>(root);
		Add<DialogManager>(root);
		Add<GameServerController>(root);
		// the stores of the player's data: mission progress (LocalizationKeyProvider), team setups (SessionManager2), AIs (AIStorageManager)
		Add<DialogScreen>(root).Set("syncedKeys", new[] { "LocalizationKeyProvider", "SessionManager2", "AIStorageManager" });
		Add<MatchResultReporter>(root);

		// repositories and caches
		Add<FavoriteTargetsManager>(root).Set("config", Assets.Load<FavoriteAINodeTargetsConfig>());
		Add<SelectionManager>(root);
		Add<SessionManager>(root).Set("config", Assets.Load<AIsConfig>());
		Add<AIStorageManager>(root);
		Add<BotClassRepository>(root).Set("config", Assets.Load<BotClassesConfig>());
		Add<BotModelManager>(root).Set("config", Assets.Load<BotModelsConfig>());
		TutorialMissionsConfig tutorials = Assets.Load<TutorialMissionsConfig>();
		tutorials.Objects.Find(mission => mission.ID == 101).TutorialConfig = Assets.Load<MissionTutorialConfig>(); // FirstSteps
		Add<TutorialMissionManager>(root).Set("config", tutorials);
		Add<SandboxMissionManager>(root).Set("config", Assets.Load<SandboxMissionsConfig>());
		Add<MultiplayerMissionManager>(root).Set("config", Assets.Load<MultiplayerMissionsConfig>());
		Add<ConditionGate>(root);
		// a campaign a game mode, on the levels of its mode (none yet for community maps and battle royale)
		var modes = new[] { Match.GameMode.Collection, Match.GameMode.Elimination, Match.GameMode.Domination, Match.GameMode.CommunityMaps, Match.GameMode.BattleRoyale_1Bot };
		var configs = new[] { Assets.Load<CampaignMissionsConfig>(), Assets.Load<CampaignMissionsConfig>("EliminationCampaignMissionsConfig"),
			Assets.Load<CampaignMissionsConfig>("DominationCampaignMissionsConfig"), ScriptableObject.CreateInstance<CampaignMissionsConfig>(), ScriptableObject.CreateInstance<CampaignMissionsConfig>() };
		var campaigns = new CampaignManager[modes.Length];
		for (int i = 0; i < modes.Length; i++)
			campaigns[i] = Add<CampaignManager>(root).Set("config", configs[i]).Set("matchMode", modes[i]);
		Add<MissionStorageHub>(root).Set("storageManagers", campaigns);
		foreach (Component cache in new Component[] { Add<PlayerDescriptor>(root), Add<LeagueMatchCache>(root), Add<AllScopeMatchCache>(root), Add<PlayerRole>(root), Add<PlayerMatchCache>(root), Add<GhostMatchCache>(root), Add<MatchSelectionManager>(root) })
			cache.Set("lastMatchListUpdateTimePlayerPrefKey", "MLU_" + cache.GetType().Name).Set("matchListValidityTimeOut", 60f).Set("maxMatchCount", 50);
		MatchSelectionManager.Instance.Set("selectedTournamentIDPlayerPrefKey", "STI");
		Add<SaveItemRegistry>(root);

		// the loader, with its UI and loading panel (the boot scene's own: gone with it)
		var ui = new GameObject("UI");
		LoadingPanel loadingPanel = Add<LoadingPanel>(ui);
		GameLoader loader = Add<GameLoader>(root)
			.Set("loadingPanel", loadingPanel)
			.Set("bgmName", "Menu")
			.Set("uiGO", ui)
			.Set("qualityLevelIndexesFromGraphicsTiers", new[] { "0", "1", "2" });
		root.SetActive(true);
		return loader;
	}
}
