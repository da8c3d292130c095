/*
 * Keeps one static reference to a SharedInstanceRoot that the constructor writes, so each newly
 * built instance replaces the one stored before it. The Instance getter and every
 * GetSharedInstance method read that same field, so they all return the same object. Until some
 * instance is constructed, all of them return null.
 */
using System.Diagnostics;

public class SharedInstanceRoot : ActivatableBehaviour
{
	/// <summary>
	/// Hides the backing field from debugger variable views, so only the Instance property shows
	/// the stored value.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static SharedInstanceRoot instance;

	public static SharedInstanceRoot Instance
	{
		get
		{
			return SharedInstanceRoot.instance;
		}
		// Private, so the constructor is the only code that assigns the shared reference.
		private set
		{
			SharedInstanceRoot.instance = value;
		}
	}

	public static SharedInstanceRoot GetSharedInstance1()
	{
		return SharedInstanceRoot.instance;
	}

	public static SharedInstanceRoot GetSharedInstance2()
	{
		return SharedInstanceRoot.instance;
	}

	public static SharedInstanceRoot GetSharedInstance3()
	{
		return SharedInstanceRoot.instance;
	}

	public static SharedInstanceRoot GetSharedInstance4()
	{
		return SharedInstanceRoot.instance;
	}

	public static SharedInstanceRoot GetSharedInstance5()
	{
		return SharedInstanceRoot.instance;
	}

	public static SharedInstanceRoot GetSharedInstance6()
	{
		return SharedInstanceRoot.instance;
	}

	public static SharedInstanceRoot GetSharedInstance7()
	{
		return SharedInstanceRoot.instance;
	}

	public static SharedInstanceRoot GetSharedInstance8()
	{
		return SharedInstanceRoot.instance;
	}

	public static SharedInstanceRoot GetSharedInstance9()
	{
		return SharedInstanceRoot.instance;
	}

	public static SharedInstanceRoot GetSharedInstance10()
	{
		return SharedInstanceRoot.instance;
	}

	public SharedInstanceRoot()
	{
		// Runs on every construction, so the most recently built instance wins and earlier ones
		// are no longer reachable through these accessors.
		SharedInstanceRoot.Instance = this;
	}

	public static SharedInstanceRoot GetSharedInstance11()
	{
		return SharedInstanceRoot.instance;
	}

	public static SharedInstanceRoot GetSharedInstance12()
	{
		return SharedInstanceRoot.instance;
	}

	public static SharedInstanceRoot GetSharedInstance13()
	{
		return SharedInstanceRoot.instance;
	}
}
