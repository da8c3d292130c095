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
