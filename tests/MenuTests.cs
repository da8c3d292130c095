using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Job 3: the shared game config (server answer, PlayerPrefs "SGCS", default) and the reward maths
public class SharedConfigTests : GameTest {

	static SharedConfigManager.SharedGameConfig Config(int version, int rewardStart, int rewardInc) {
		return new SharedConfigManager.SharedGameConfig {
			Version = version, DefaultLeague = 1,
			LevelUpUnlockPointsRewardStart = rewardStart, LevelUpUnlockPointsRewardInc = rewardInc,
			LeaguePromotionUnlockPointsRewardStart = 2 * rewardStart, LeaguePromotionUnlockPointsRewardInc = 2 * rewardInc,
			CampaignChaterUnlockPointsRewardStart = 3 * rewardStart, CampaignChaterUnlockPointsRewardInc = 3 * rewardInc,
		};
	}

	// What the scene holds for the shared config: the prefs store, platform, account cache, views refresher
	static SharedConfigManager Scene() {
		Create<UrlBuilder>();
		Create<DemoController>();
		Create<DemoTextProvider>();
		Create<PageCache>();
		Create<ServiceLocator2>();
		Create<SettingsManager>();
		var defaults = ScriptableObject.CreateInstance<DefaultSharedConfig>();
		defaults.Config = Config(3, 10, 5);
		return Create<SharedConfigManager>().Set("defaultSharedConfig", defaults);
	}

	[Fact]
	public void ServerConfigReplacesTheStoredOneOnlyWhenNewerAndGivesTheRewards() {
		SharedConfigManager manager = Scene();
		Assert.Equal(3, manager.GetSharedConfigVersion()); // nothing stored: the default
		Assert.Equal(10, manager.GetLevelUpUnlockPoints(2));

		manager.UpdateSharedConfigIfNewer(Config(2, 99, 99)); // older than the default: ignored
		Assert.Equal(10, manager.GetLevelUpUnlockPoints(2));
		manager.UpdateSharedConfigIfNewer(Config(4, 20, 10));

		// a restart reads the server's config back from PlayerPrefs "SGCS"
		PlayerLoop.Reset();
		manager = Scene();
		Assert.Equal(4, manager.GetSharedConfigVersion());
		Assert.Equal(40, manager.GetLevelUpUnlockPoints(4));    // 20 + (3-1)*10
		Assert.Equal(60, manager.GetLeagueRewardPoints(3));     // 40 + (2-1)*20
		Assert.Equal(120, manager.GetCampaignChapterPoints(3)); // 60 + (3-1)*30
		manager.UpdateSharedConfigIfNewer(Config(4, 1, 1));      // same version: kept
		Assert.Equal(40, manager.GetLevelUpUnlockPoints(4));
	}
}

// Job 2: save migrations turn old saved stats and AIs into the current form
public class SaveMigrationTests : GameTest {

	static void Migrate(GameLoader loader, string method) {
		typeof(GameLoader).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(loader, null);
	}

	// the AI part of the game config asset (node sizes, the actions), as its data gives them
	internal static void GiveAINodeSizes() {
		Gladiabots.GladiabotsGameConfig game = SharedConfigManager.Instance.GameConfig;
		game.NodeTypeConfigs = System.Array.ConvertAll((AINode.NodeType[])System.Enum.GetValues(typeof(AINode.NodeType)),
			t => new AINode.TypeConfig { Type = t, MinSize = new Vector2(160, 60) });
		game.ActionConfigs = new[] {
			new AINode.ActionConfig { Action = AINode.ActionKind.GJNJOJBINJA, Disabled = true },
			new AINode.ActionConfig { Action = AINode.ActionKind.MICGBJPECDM },
		};
		game.TargetSelectorConfigs = game.TargetSelectorConfigs ?? new TargetSelection.SelectorConfig[0];
		game.TargetFilterConfigs = game.TargetFilterConfigs ?? new TargetSelection.FilterConfig[0];
	}

	[Fact]
	public void OldStatsAndAIsTakeTheCurrentForm() {
		GameLoader loader = BootScene.Create();
		Create<UrlBuilder>();
		MissionStorageHub.Instance.StorageManagers[0].Set("matchMode", Match.GameMode.Collection);
		LocalizationKeyProvider stats = LocalizationKeyProvider.Instance;
		stats.Load();
		DeviceReporter.Instance.Load();
		AIStorageManager.Instance.Load();
		GiveAINodeSizes();

		// an old save: Alpha stat names, a campaign result under the mission's ID, an AI with a disabled action and broken links
		stats.SetString("GameLaunchCount", "7");
		stats.SetString("Options_ToggleClick", "2");
		stats.SetString("MV_0_2_#818955", "3");
		var ai = new AiBehaviorTree("Old AI");
		AINode root = ai.NodeList[0];
		var action = new AINode(AINode.NodeType.Paused, new ColorPalette.Vector2I(0, -2)) { Action2 = AINode.ActionKind.GJNJOJBINJA };
		ai.AddNode(action, false);
		root.SubNodeIds.AddRange(new[] { action.NodeId, action.NodeId, 99 });
		ai.MigrationVersion = 0;
		AIStorageManager.Instance.Add(ai);

		Migrate(loader, "RunMigrations");
		Assert.Equal("7", DeviceReporter.Instance.GetString("GL"));    // renamed "GL", then moved to the device stats
		Assert.Null(stats.GetString("GL"));
		Assert.Null(stats.GetString("GameLaunchCount"));
		Assert.Null(stats.GetString("Options_ToggleClick"));
		Assert.Equal(3, stats.GetInt("MV_0_2_#1-1"));                 // the 1.3.10 mission layout: chapter 1, level 1
		Assert.Null(stats.GetString("MV_0_2_#818955"));
		Assert.Equal(AINode.ActionKind.MICGBJPECDM, action.Action2);   // a disabled action repaired
		Assert.Equal(new List<int> { action.NodeId }, root.SubNodeIds); // links rebuilt
		Assert.Equal(AiBehaviorTree.LatestMigrationVersion, ai.MigrationVersion);

		// the boot's copy moves its keys to the device stats too
		stats.SetString("SRK", "4");
		Migrate(loader, "RunMigrations2");
		Assert.Equal("4", DeviceReporter.Instance.GetString("SRK"));
		Assert.Null(stats.GetString("SRK"));
	}
}
