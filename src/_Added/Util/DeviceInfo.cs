using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The device the game runs on: screen shape, command line, frame rate, quality levels, quitting.
public static class DeviceInfo
{

	public static bool IsPortrait()
	{
		// A square screen counts as landscape.
		return Screen.height > Screen.width;
	}

	// Narrow layouts (portrait screens) show shorter texts
	public static bool IsCompactLayout()
	{
		return IsPortrait();
	}

	// Value of the command-line argument prefix+name: "-Name=Value" or "-Name Value"; flagValue when the argument stands alone, null when it is absent
	public static string GetArgumentValue(string name, string prefix, string flagValue)
	{
		string[] args = Application.CommandLineArgs;
		if (args == null || string.IsNullOrEmpty(name))
		{
			return null;
		}
		// A null prefix matches the bare name.
		string key = (prefix ?? string.Empty) + name;
		for (int i = 0; i < args.Length; i++)
		{
			string arg = args[i];
			// Case is ignored. For example, key "-level" matches "-Level=3" and returns "3".
			if (arg.StartsWith(key + "=", System.StringComparison.OrdinalIgnoreCase))
			{
				return arg.Substring(key.Length + 1);
			}
			if (string.Equals(arg, key, System.StringComparison.OrdinalIgnoreCase))
			{
				// The next argument is taken as the value unless it starts with the prefix, which
				// marks another option. With no prefix, any next argument is taken.
				bool hasValue = i + 1 < args.Length && (string.IsNullOrEmpty(prefix) || !args[i + 1].StartsWith(prefix));
				return hasValue ? args[i + 1] : flagValue;
			}
		}
		return null;
	}

	public static void SetTargetFrameRate(int frameRate)
	{
		Application.targetFrameRate = frameRate;
	}

	// Quality level index written in the config (-1 when unreadable)
	public static int ParseInt(string text)
	{
		int value;
		// The invariant culture keeps parsing independent of the device locale.
		return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : -1;
	}

	public static int ToInt32(string text) { return ParseInt(text); }

	public static List<string> GetQualityLevels()
	{
		// Each call returns a new list, so callers can change it freely.
		return new List<string>(QualitySettings.names);
	}

	// Share of a time budget the device can afford: mobile devices get half
	public static float GetPerformanceFactor()
	{
		// For example, a 16 ms budget becomes 8 ms on mobile.
		return Application.isMobilePlatform ? 0.5f : 1f;
	}

	public static bool IsConnected()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	// Only handheld devices vibrate
	public static void Vibrate(float duration, float intensity)
	{
		if (SystemInfo.deviceType == DeviceType.Handheld)
		{
			Debug.LogFormat("Vibrate({0}s, {1})", duration, intensity);
		}
	}

	public static void Quit()
	{
		Application.Quit();
	}
}
