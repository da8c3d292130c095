// Stand-in for the Unity engine's static services: Time, Debug (to standard output)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public static class Time
	{
		static float time_;
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get { return time_; } }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		public static int frameCount { get; private set; }

		/// <summary>
		/// Time, deltaTime and frameCount move only when the host calls this, while Unity advances
		/// them by itself each frame.
		/// </summary>
		internal static void Advance(float frame)
		{
			unscaledDeltaTime = frame;
			deltaTime = frame * timeScale;
			time_ += deltaTime;
			frameCount++;
		}
		internal static void ResetClock() { time_ = 0; frameCount = 0; timeScale = 1f; clock.Restart(); }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static event Action<string, string, LogType> Logged;

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string trace = type == LogType.Exception || type == LogType.Error ? Environment.StackTrace : "";
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Logged?.Invoke(text, trace, type);
			Application.RaiseLog(text, trace, type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
	}

	// Kept in <persistentDataPath>/PlayerPrefs.json, written on each change
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(loadedFrom)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(loadedFrom)) ?? new Dictionary<string, object>()
						: new Dictionary<string, object>();
				}
				return values;
			}
		}
		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { Set(key, (long)value); }
		public static void SetFloat(string key, float value) { Set(key, (double)value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is double d ? (float)d : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
		PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32, WSAPlayerX = 18
	}
	public enum SystemLanguage { English = 10, French = 14, German = 15, Spanish = 34, Italian = 21, Portuguese = 28, Russian = 30, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Polish = 27, Unknown = 43 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string version = "1.0.0";
		public static string productName = "Gladiabots";
		/// <summary>
		/// Stays LinuxPlayer unless a caller sets it, whatever the host runs on, while Unity
		/// reports the platform it actually runs on.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static int targetFrameRate = -1;
		/// <summary>
		/// Comes from an environment variable or from a folder under local application data, unlike
		/// Unity, which builds the path from the company and product names.
		/// </summary>
		public static string persistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Gladiabots");
		public static string dataPath = AppContext.BaseDirectory;
		// the player's command line; the host sets it
		public static string[] CommandLineArgs = Environment.GetCommandLineArgs();
		public static string lastOpenedUrl;
		public static int quitCount;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event Action quitting;
		internal static void RaiseLog(string text, string trace, LogType type) { logMessageReceived?.Invoke(text, trace, type); }

		/// <summary>
		/// Only records and logs the address, and no browser opens, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { lastOpenedUrl = url; Debug.Log("OpenURL: " + url); }
		public static void Quit() { Quit(0); }
		/// <summary>
		/// Nothing closes here: the call is counted and logged and raises quitting, where Unity
		/// would end the player.
		/// </summary>
		public static void Quit(int exitCode) { quitCount++; Debug.Log("Application.Quit(" + exitCode + ")"); quitting?.Invoke(); }
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static bool fullScreen = true;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions = {
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
		};
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed text here, while Unity reports the device's model.
		/// </summary>
		public static string deviceModel { get { return "Stand-in PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	// The player keeps the chosen quality level in its prefs, as Unity's standalone player does
	public static class QualitySettings
	{
		const string LevelKey = "UnityGraphicsQuality";
		public static string[] names = { "Low", "Medium", "High" };
		/// <summary>
		/// When nothing is stored, the last level (High) is returned, while Unity starts from the
		/// project's default level.
		/// </summary>
		public static int GetQualityLevel() { return PlayerPrefs.GetInt(LevelKey, names.Length - 1); }
		public static void SetQualityLevel(int index) { PlayerPrefs.SetInt(LevelKey, Mathf.Clamp(index, 0, names.Length - 1)); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, LeftCommand = 310, RightCommand = 309,
		Mouse0 = 323, Mouse1, Mouse2
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
	}

	// No key is pressed unless a caller sets it
	public static class Input
	{
		public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> Up = new HashSet<KeyCode>();
		public static readonly List<Touch> Touches = new List<Touch>();
		public static Vector3 mousePosition;
		public static Vector2 mouseScrollDelta;
		public static bool GetKey(KeyCode key) { return Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Up.Contains(key); }
		public static bool GetMouseButton(int button) { return Held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return Down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return Up.Contains(KeyCode.Mouse0 + button); }
		public static bool anyKeyDown { get { return Down.Count > 0; } }
		public static int touchCount { get { return Touches.Count; } }
		public static Touch GetTouch(int index) { return Touches[index]; }
		public static bool touchSupported { get { return false; } }
	}

	// Layer names: Unity's built-in ones, then the project's own layers in the order they are first asked for
	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		/// <summary>
		/// An unknown name is added and given the next free index, so the first one gets 8, until
		/// 32 names exist. Unity instead returns -1 for a layer the project does not define.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int index = names.IndexOf(layerName);
			if (index >= 0) return index;
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}

	public enum GraphicsTier { Tier1, Tier2, Tier3 }
	public static class Graphics
	{
		public static GraphicsTier activeTier = GraphicsTier.Tier3;
	}

	// Assets that a scene would reference are registered by the host under their path
	public static class Resources
	{
		public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
		public static Object Load(string path) { return Assets.TryGetValue(path, out Object o) ? o : null; }
		// every loaded component of the type, active or not
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return GameObject.All().SelectMany(g => g.Components()).OfType<T>().ToArray(); }
	}

	// Inspector and serialization attributes
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	public class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	/// <summary>
	/// The line counts are dropped here, while Unity keeps them in the minLines and maxLines
	/// fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { }
	/// <summary>
	/// The item name is dropped here, while Unity keeps it in the menuItem field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
		public string oldName { get; }
	}
}
