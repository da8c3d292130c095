// Stand-in for Steamworks.NET, the Steam client API: the Steam client is not running, so SteamAPI.Init fails
using System;

namespace Steamworks
{

	public struct AppId_t
	{
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
		public override string ToString() { return m_AppId.ToString(); }
	}

	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong value) { m_SteamID = value; }
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public static class SteamAPI
	{
		static bool initialized;

		public static bool IsSteamRunning() { return false; }
		public static bool Init()
		{
			initialized = IsSteamRunning();
			return initialized;
		}
		/// <summary>
		/// Does nothing here, while in Steamworks.NET this call dispatches pending Steam callbacks.
		/// </summary>
		public static void RunCallbacks() { }
		public static void Shutdown() { initialized = false; }

		internal static void TestIfAvailableClient()
		{
			if (!initialized) throw new InvalidOperationException("Steamworks is not initialized.");
		}
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID() { SteamAPI.TestIfAvailableClient(); return new CSteamID(0); }
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() { SteamAPI.TestIfAvailableClient(); return ""; }
		public static bool SetRichPresence(string pchKey, string pchValue) { SteamAPI.TestIfAvailableClient(); return false; }
	}

	public static class SteamApps
	{
		public static bool BIsDlcInstalled(AppId_t appID) { SteamAPI.TestIfAvailableClient(); return false; }
	}
}
