/*
 * Holds the key formats for session entries and a static instance that the constructor assigns.
 * The base constructor runs first, so the field is still unset, or holds an earlier object, while
 * it runs. Every Get…Session accessor and Instance return that same field, so they differ only in
 * name.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SessionManager2 : SessionManagerBase
{
	/// <summary>
	/// The three placeholders take values in order. For example, G1, M2 and P3 give "TSN_G1_M2_P3",
	/// and the count key gives "TSPC_G1_M2_P3".
	/// </summary>
	public const string NormalSessionKeyFormat = "TSN_G{0}_M{1}_P{2}";

	public const string SessionCountKeyFormat = "TSPC_G{0}_M{1}_P{2}";

	private static SessionManager2 instance;

	public const string SessionGameModeKey = "TSGMS";

	public const string MainWindowKey = "MAIW";

	public const string ReminderKey = "REM";

	public SessionManager2() : base()
	{
		SessionManager2.Instance = this;
	}

	public static SessionManager2 Instance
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

	public static SessionManager2 GetSoloSession()
	{
		return SessionManager2.instance;
	}

	public static SessionManager2 GetTournamentSession()
	{
		return SessionManager2.instance;
	}

	public static SessionManager2 GetReplaySession()
	{
		return SessionManager2.instance;
	}

	public static SessionManager2 GetPracticeSession()
	{
		return SessionManager2.instance;
	}

	public static SessionManager2 GetAccountSession()
	{
		return SessionManager2.instance;
	}

	public static SessionManager2 GetCurrentSession()
	{
		return SessionManager2.instance;
	}

	public static SessionManager2 GetMultiplayerSession()
	{
		return SessionManager2.instance;
	}

	public static SessionManager2 GetLobbySession()
	{
		return SessionManager2.instance;
	}

	public static SessionManager2 GetInstance()
	{
		return SessionManager2.instance;
	}

	public static SessionManager2 GetSessionInstance()
	{
		return SessionManager2.instance;
	}

	public static SessionManager2 GetDemoSession()
	{
		return SessionManager2.instance;
	}
}
