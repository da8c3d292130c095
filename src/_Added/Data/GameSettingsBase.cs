using System;
using UnityEngine;

// The player's account as the server last gave it (name, ID, guild, icon, colour) and this install's session ID, kept in PlayerPrefs.
public class GameSettingsBase : MonoBehaviour
{
	/// <summary>
	/// These short strings are the PlayerPrefs key names; renaming one loses the value saved under
	/// the old key.
	/// </summary>
	private const string PlayerNameKey = "PN";
	private const string PlayerIdKey = "PI";
	private const string GuildKey = "PG";
	private const string PlayerIconKey = "PIC";
	private const string PlayerColorKey = "PCI";
	private const string SessionIdKey = "SID";

	public string GetPlayerName(string defaultValue = null)
	{
		return PlayerPrefs.GetString(PlayerNameKey, defaultValue);
	}

	/// <summary>
	/// All four return the player name, whatever they are called.
	/// </summary>
	public string GetString(string defaultValue = null) { return GetPlayerName(defaultValue); }
	public string GetText(string defaultValue = null) { return GetPlayerName(defaultValue); }
	public string GetEntry(string defaultValue = null) { return GetPlayerName(defaultValue); }
	public string LogNative(string defaultValue = null) { return GetPlayerName(defaultValue); }

	public void SetPlayerName(string playerName)
	{
		PlayerPrefs.SetString(PlayerNameKey, playerName);
	}

	public string GetPlayerId()
	{
		return PlayerPrefs.GetString(PlayerIdKey, null);
	}

	public void SetPlayerId(string playerId)
	{
		// A null or empty ID removes the key, so IsLoggedIn turns false.
		if (string.IsNullOrEmpty(playerId))
		{
			PlayerPrefs.DeleteKey(PlayerIdKey);
		}
		else
		{
			PlayerPrefs.SetString(PlayerIdKey, playerId);
		}
	}

	public bool IsLoggedIn()
	{
		return !string.IsNullOrEmpty(GetPlayerId());
	}

	public bool IsConnected() { return IsLoggedIn(); }

	public int GetGuild()
	{
		return PlayerPrefs.GetInt(GuildKey, 0);
	}

	public void SetGuild(int guild)
	{
		PlayerPrefs.SetInt(GuildKey, guild);
	}

	public string GetPlayerIconId()
	{
		return PlayerPrefs.GetString(PlayerIconKey, null);
	}

	public int GetPlayerColorIndex()
	{
		return PlayerPrefs.GetInt(PlayerColorKey, 0);
	}

	// Made once per install, then sent with every server request.
	public string GetSessionId()
	{
		string sessionId = PlayerPrefs.GetString(SessionIdKey, null);
		if (string.IsNullOrEmpty(sessionId))
		{
			// The "N" format gives 32 hex digits without hyphens.
			sessionId = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(SessionIdKey, sessionId);
		}
		return sessionId;
	}
}
