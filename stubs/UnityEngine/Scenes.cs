// Stand-in for the Unity engine's scene manager: keeps the name of the loaded scene, fires its events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		static Scene active = new Scene { name = "Boot", buildIndex = 0 };
		static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();
		// every scene asked for, in order: the host reads it
		public static readonly List<string> RequestedScenes = new List<string>();
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { RequestedScenes.Add(sceneName); Load(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			RequestedScenes.Add(sceneName);
			var op = new AsyncOperation();
			pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
			return op;
		}

		// the next frame finishes the loads asked for, once their activation is allowed
		internal static void FinishLoads()
		{
			foreach (var p in pending.ToArray())
			{
				if (!p.Value.allowSceneActivation) continue;
				pending.Remove(p);
				// Async loads all finish as Single here, whatever mode was asked; Unity keeps the
				// other scenes on an Additive load.
				Load(p.Key, LoadSceneMode.Single);
				p.Value.Complete();
			}
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			Scene old = active;
			if (mode == LoadSceneMode.Single)
			{
				GameObject.Clear();
				sceneUnloaded?.Invoke(old);
			}
			// buildIndex is 0 for Boot, else 1; in Unity it is the scene's place in the build
			// list.
			active = new Scene { name = sceneName, buildIndex = sceneName == "Boot" ? 0 : 1 };
			sceneLoaded?.Invoke(active, mode);
			activeSceneChanged?.Invoke(old, active);
		}

		internal static void ResetScenes() { sceneLoaded = null; pending.Clear(); RequestedScenes.Clear(); active = new Scene { name = "Boot", buildIndex = 0 }; }
	}
}
