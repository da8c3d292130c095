using System;
using System.IO;
using System.Linq;
using Gladiabots;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does the Unity player's part for the boot scene, with the game's server stand-in on a free port
public static class Program {
	public static int Main(string[] args) {
		Application.CommandLineArgs = new[] { "Gladiabots" }.Concat(args).ToArray();
		using (GameServerStub server = GameServerStub.Start(0)) {
			Stock(server.State);
			Environment.SetEnvironmentVariable("GLADIABOTS_SERVER_URL", server.Url);
			Debug.Log("Game server stand-in at " + server.Url);
			BootScene.Create();
			bool loaded = PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().name != "Boot", 20000);
			if (!loaded) {
				Console.WriteLine("The boot did not ask for the game scene.");
				return 1;
			}
			Console.WriteLine("Scene asked for: " + SceneManager.RequestedScenes.Last());
			return 0;
		}
	}

	// The server holds the game's shared config and its multiplayer missions, by match mode
	public static void Stock(GameServerState state) {
		state.SharedConfig = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(Assets.DataPath, "DefaultSharedConfig.json")))["Config"];
		foreach (IGrouping<int, MultiplayerMission> mode in Assets.Load<MultiplayerMissionsConfig>().Objects.GroupBy(mission => (int)mission.GetVictorySide()))
			state.MissionsByMode[mode.Key] = mode.Select(mission => mission.ID).ToList();
	}
}
