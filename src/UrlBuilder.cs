/*
 * Keeps one UrlBuilder reachable through many static getters, and passes PlayerPrefsManager's
 * path, storage and URL calls to the base implementations. It adds demo and tournament variants to
 * the paths it builds. The constructor stores each new object as the shared instance, so every
 * getter returns the most recently built builder, or null before any is built. The public
 * overrides call base methods directly, so an alias such as LoadPath or StoreSetting runs the base
 * OpenPath or WriteValue and does not re-enter another override here. Each protected path builder
 * starts from the base demo path and changes it only when its DemoController instance reports
 * enabled.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class UrlBuilder : PlayerPrefsManager
{
	/// <summary>
	/// All the static getters and Instance read this field, and only the constructor writes it.
	/// </summary>
	private static UrlBuilder instance;

	public static UrlBuilder GetTournamentInstance()
	{
		return UrlBuilder.instance;
	}

	public UrlBuilder() : base()
	{
		UrlBuilder.Instance = this;
	}

	public static UrlBuilder Instance
	{
		get
		{
			return instance;
		}
		private set
		{
			instance = value;
		}
	}

	public static UrlBuilder GetPrimaryInstance()
	{
		return UrlBuilder.instance;
	}

	public static UrlBuilder GetAccountInstance()
	{
		return UrlBuilder.instance;
	}

	public static UrlBuilder GetCurrent()
	{
		return UrlBuilder.instance;
	}

	public static UrlBuilder GetActive()
	{
		return UrlBuilder.instance;
	}

	public static UrlBuilder GetDemoInstance()
	{
		return UrlBuilder.instance;
	}

	public static UrlBuilder GetInstance()
	{
		return UrlBuilder.instance;
	}

	public override void LoadPath(string key, bool shared = false)
	{
		// This calls the base OpenPath, not the OpenPath override below, so LoadPath and OpenPath
		// reach the same base code by separate routes.
		base.OpenPath(key, shared);
	}

	public override void SetStringValue(string key, string value)
	{
		base.WriteValue(key, value);
	}

	public override void OpenPathOnce(string key, bool shared = false)
	{
		base.OpenPath(key, shared);
	}

	public override void OpenPath(string key, bool shared = false)
	{
		base.OpenPath(key, shared);
	}

	public override void StoreEntry(string key, string value)
	{
		base.WriteValue(key, value);
	}

	public override void StoreValue(string key, string value)
	{
		base.WriteValue(key, value);
	}

	public override void StoreSetting(string key, string value)
	{
		base.WriteValue(key, value);
	}

	public override void WriteValue(string key, string value)
	{
		base.WriteValue(key, value);
	}

	public override string BuildAccountUrl(string key, string prefix = null, bool shared = false)
	{
		// BuildAccountUrl, BuildUrl and BuildBaseUrl all pass the same arguments to the base
		// BuildBaseUrl, so they return the same string.
		return base.BuildBaseUrl(key, prefix, shared);
	}

	public override string BuildUrl(string key, string prefix = null, bool shared = false)
	{
		return base.BuildBaseUrl(key, prefix, shared);
	}

	public override string BuildBaseUrl(string key, string prefix = null, bool shared = false)
	{
		return base.BuildBaseUrl(key, prefix, shared);
	}

	protected override string BuildDemoPath(string key, bool shared = false)
	{
		string path = base.BuildDemoPath(key, shared);
		if (DemoController.Instance.IsEnabled())
		{
			// When demo is enabled, a base path such as "settings" becomes "settings_demo";
			// otherwise the path is returned unchanged.
			path = string.Format("{0}_demo", path);
		}
		return path;
	}

	protected override string BuildMultiplayerPath(string key, bool shared = false)
	{
		string path = base.BuildDemoPath(key, shared);
		if (DemoController.GetInstance().IsEnabled())
		{
			path = string.Format("{0}_demo", path);
		}
		return path;
	}

	protected override string BuildTournamentPath(string key, bool shared = false)
	{
		string path = base.BuildDemoPath(key, shared);
		if (DemoController.GetSharedInstance().IsEnabled())
		{
			// Unlike the demo builders, this one turns the base path into a query value, so "6"
			// gives "tournament?tournamentID=6". It does so only while the shared DemoController
			// instance reports enabled.
			path = string.Format("tournament?tournamentID={0}", path);
		}
		return path;
	}

	protected override string BuildAccountPath(string key, bool shared = false)
	{
		string path = base.BuildDemoPath(key, shared);
		if (DemoController.GetMenuInstance().IsEnabled())
		{
			path = string.Format("{0}_demo", path);
		}
		return path;
	}
}
