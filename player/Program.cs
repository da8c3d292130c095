using System;
using System.IO;
using System.Linq;
using Gladiabots;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does the Unity player's part, with the game's server stand-in on a free port: loads the boot scene
public static class Program
{
	public static int Main(string[] args)
	{
		Application.CommandLineArgs = new[] { "Gladiabots" }.Concat(args).ToArray();
		using (GameServerStub server = GameServerStub.Start(0))
		{
			Stock(server.State);
			Environment.SetEnvironmentVariable("GLADIABOTS_SERVER_URL", server.Url);
			Debug.Log("Game server stand-in at " + server.Url);
			if (!Start())
			{
				Console.WriteLine("The main menu did not show.");
				return 1;
			}
			Console.WriteLine("Main menu shown");
			return 0;
		}
	}

	// The boot scene, the game scene once the boot asks for it, then frames until the main menu shows
	public static bool Start()
	{
		SceneManager.sceneLoaded -= GameScene.OnSceneLoaded;
		SceneManager.sceneLoaded += GameScene.OnSceneLoaded;
		BootScene.Create();
		return PlayerLoop.RunUntil(MainMenuShown, 20000);
	}

	// a first launch: the home screen starts the first tutorial, which the game screen shows in its place
	public static bool MainMenuShown()
	{
		bool shown = UnityEngine.Object.FindObjectOfType<MainMenuScreen2>() != null || UnityEngine.Object.FindObjectOfType<AiEditorScreen>() != null && TutorialManager.Instance.IsTutorialActive();
		return SceneManager.GetActiveScene().name == "Game" && shown && !LoadingPanel.GetInstance().IsShown();
	}

	// The server holds the game's shared config, its running tournaments and its multiplayer missions, by match mode
	public static void Stock(GameServerState state)
	{
		state.SharedConfig = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(Assets.DataPath, "DefaultSharedConfig.json")))["Config"];
		state.Tournaments.AddRange(JArray.Parse(File.ReadAllText(Path.Combine(Assets.DataPath, "Tournaments.json"))).Cast<JObject>());
		foreach (IGrouping<int, MultiplayerMission> mode in Assets.Load<MultiplayerMissionsConfig>().Objects.GroupBy(mission => (int)mission.GetVictorySide()))
			state.MissionsByMode[mode.Key] = mode.Select(mission => mission.ID).ToList();
	}
}
