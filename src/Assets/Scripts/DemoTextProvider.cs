/*
 * Wraps the base session manager so that its text getters change only while a DemoController check
 * reports enabled. Each getter takes the base demo name, or the suffixed base name, and asks one
 * of several DemoController accessors whether it is enabled. Only then does it format; with the
 * check off, every getter returns the base value unchanged. The platform getters all forward to
 * the base platform. The most recently constructed object is shared through a static property,
 * which seven look-up methods return as is.
 */
using System;
using Gladiabots;
using UnityEngine;
using Random = System.Random;
using Newtonsoft.Json;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class DemoTextProvider : SessionManager3
{
    /// <summary>
    /// Set by the constructor, so it holds the last instance created and stays null until one
    /// exists; none of the static look-ups below creates an instance.
    /// </summary>
    public static DemoTextProvider Instance { get; private set; }

    public DemoTextProvider()
    {
        DemoTextProvider.Instance = this;
    }

	public static DemoTextProvider GetCurrentInstance()
	{
		return Instance;
	}

	public static DemoTextProvider ReadInstance()
	{
		return Instance;
	}

	public static DemoTextProvider FetchInstance()
	{
		return Instance;
	}

	public static DemoTextProvider LoadInstance()
	{
		return Instance;
	}

	public static DemoTextProvider QueryInstance()
	{
		return Instance;
	}

	public static DemoTextProvider ObtainInstance()
	{
		return Instance;
	}

	public static DemoTextProvider ResolveInstance()
	{
		return Instance;
	}

	public override string GetTitleVariantOne()
	{
		// Reads base.GetDemoName rather than the override below, so the "_demo" ending that
		// GetDemoName adds never appears here and is never applied twice.
		string curAddress = base.GetDemoName();
		if(DemoController.GetMenuInstance().IsEnabled())
		{
			curAddress = string.Format("if 2 a", curAddress);
		}
		return curAddress;
	}

	public override UnityEngine.RuntimePlatform GetRuntimePlatform()
	{
		// Forwards to the base platform, as do the other platform getters, so overriding
		// GetBasePlatform in this class does not change what they return.
		return base.GetBasePlatform();
	}

	public override string GetTutorialVariant()
	{
		string curAddress = base.GetDemoName();
		if(DemoController.GetSharedInstance().IsEnabled())
		{
			curAddress = string.Format("Tutorial", curAddress);
		}
		return curAddress;
	}

	public override UnityEngine.RuntimePlatform GetRuntimePlatformFallback()
	{
		return base.GetBasePlatform();
	}

	public override string GetMultiplayerStatusMessage()
	{
		string curAddress = base.GetDemoName();
		if(DemoController.GetInstance().IsEnabled())
		{
			curAddress = string.Format("Unexpected multiplayer match statuses found during comparison! ({0}={1}/{2}={3})", curAddress);
		}
		return curAddress;
	}

	public override string GetChineseVariant()
	{
		string curAddress = base.GetDemoName();
		if(DemoController.GetMenuInstance().IsEnabled())
		{
			curAddress = string.Format("CN", curAddress);
		}
		return curAddress;
	}

	public override UnityEngine.RuntimePlatform GetRuntimePlatformSecondary()
	{
		return base.GetBasePlatform();
	}

	public override string GetQuestionMarkVariant()
	{
		string curAddress = base.GetDemoName();
		if(DemoController.Instance.IsEnabled())
		{
			curAddress = string.Format("?", curAddress);
		}
		return curAddress;
	}

	public override string GetDemoName()
	{
		string curAddress = base.GetDemoName();
		if(DemoController.Instance.IsEnabled())
		{
			// Example: a base name "arena" becomes "arena_demo" when the check is on and stays
			// "arena" when it is off.
			curAddress = string.Format("{0}_demo", curAddress);
		}
		return curAddress;
	}

	public override string GetMssVariant()
	{
		string curAddress = base.GetDemoName();
		if(DemoController.Instance.IsEnabled())
		{
			curAddress = string.Format("MSS", curAddress);
		}
		return curAddress;
	}

	public override string GetDemoNameWithSuffix()
	{
		// Starts from the suffixed base name, so "_demo" goes after whatever suffix the base adds.
		string text = base.GetDemoNameWithSuffix();
		if (DemoController.Instance.IsEnabled())
		{
			text = string.Format("{0}_demo", text);
		}
		return text;
	}

	public override UnityEngine.RuntimePlatform GetRuntimePlatformTertiary()
	{
		return base.GetBasePlatform();
	}

	public override string GetInvalidMatchVariant()
	{
		string curAddress = base.GetDemoName();
		if(DemoController.GetSharedInstance().IsEnabled())
		{
			curAddress = string.Format("InvalidMatchIDError", curAddress);
		}
		return curAddress;
	}

	public override string GetMissionVariant()
	{
		string curAddress = base.GetDemoNameWithSuffix();
		if(DemoController.GetInstance().IsEnabled())
		{
			curAddress = string.Format("missionID", curAddress);
		}
		return curAddress;
	}

	public override UnityEngine.RuntimePlatform GetBasePlatform()
	{
		return base.GetBasePlatform();
	}

	public override string GetNoRewardVariant()
	{
		string curAddress = base.GetDemoName();
		if(DemoController.GetMenuInstance().IsEnabled())
		{
			curAddress = string.Format("NoReward", curAddress);
		}
		return curAddress;
	}

	public override string GetDateTimeVariant()
	{
		string curAddress = base.GetDemoNameWithSuffix();
		if(DemoController.GetMenuInstance().IsEnabled())
		{
			curAddress = string.Format("DateTimeFormat", curAddress);
		}
		return curAddress;	
	}
}
