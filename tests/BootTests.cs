/*
 * These tests boot parts of the game and check what is left behind. Device display stats must
 * survive a restart, and the boot scene must load every repository before asking for the Game
 * scene.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{

	[Fact]
	public void ReportDisplayInfoRecordsTheDisplayAndKeepsTheFirstLaunchVersion()
	{
		// The version set before the first report is the one the first-launch key must keep, even
		// after the version changes.
		Application.version = "1.0.0";
		DeviceReporter reporter = Create<DeviceReporter>();
		reporter.Load();
		// There are three reports in all, two under 1.0.0 and one under 1.1.0, which is why
		// GetGlCount is expected to be 3 after the restart.
		reporter.ReportDisplayInfo();
		reporter.ReportDisplayInfo();
		Application.version = "1.1.0";
		reporter.ReportDisplayInfo();

		// a restart reads the stats back from PlayerPrefs
		PlayerLoop.Reset();
		reporter = Create<DeviceReporter>();
		reporter.Load();
		// These asserts read from a new reporter after the reset, so they check stored values and
		// not the first object's memory.
		Assert.Equal(3, reporter.GetGlCount());
		Assert.Equal("1.0.0", reporter.GetString(DeviceReporter.FlvVersionKey));
		Assert.Equal("1.1.0", reporter.GetString(DeviceReporter.VersionKey));
		Assert.Equal("1920x1080@60fps (Fullscreen)", reporter.GetString(DeviceReporter.ResolutionKey));
	}
}

public class BootSequenceTests : GameTest
{

	[Fact]
	public void TheBootLoadsEveryRepositoryThenAsksForTheGameScene()
	{
		using (GameServerStub server = StartServer())
		{
			PlayerPrefs.SetString("LocalizationKeyProvider", "[{ \"I\": 1, \"N\": \"/\", \"V\": \"3\" }]"); // an older save's sandbox count, moved by the migrations
			GameLoader loader = BootScene.Create();
			// RunUntil returns whether its condition was met, so a boot that never asks for a
			// scene fails here instead of waiting forever.
			Assert.True(PlayerLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.RequestedScenes.Count > 0, 20000));
			// The count of 3, saved under the older key, must be readable at the key the migration
			// writes; the -1 default makes a missing value fail.
			Assert.Equal(3, LocalizationKeyProvider.Instance.GetInt(LocalizationKeyProvider.Instance.FormatMissionVariablePercent(MatchController2.GameMode2.Sandbox, Match.GameMode.BattleRoyale_4Bots), -1));
			Assert.True(loader.Get<UnityEngine.GameObject>("uiGO").activeSelf); // the loading display

			Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.RequestedScenes[0]);
			// Each repository must hold exactly as many objects as its config asset, so none can
			// be dropped or loaded twice without this failing.
			Assert.Equal(Assets.Load<Gladiabots.BotClassesConfig>().Objects.Count, BotClassRepository.Instance.GetAll().Count);
			Assert.Equal(Assets.Load<Gladiabots.BotModelsConfig>().Objects.Count, BotModelManager.Instance.GetAll().Count);
			Assert.Equal(Assets.Load<Gladiabots.SandboxMissionsConfig>().Objects.Count, SandboxMissionManager.Instance.GetAll().Count);
			Assert.Equal(Assets.Load<Gladiabots.TutorialMissionsConfig>().Objects.Count, TutorialMissionManager.Instance.GetAll().Count);
			Assert.Equal(Assets.Load<Gladiabots.CampaignMissionsConfig>().Objects.Count, MissionStorageHub.Instance.ReadStorageManagers()[0].GetAll().Count);
			// Asking for the scene does not switch to it, so this runs frames until Game is
			// actually the active scene.
			Assert.True(PlayerLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game", 100));
		}
	}
}
