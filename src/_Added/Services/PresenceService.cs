/*
 * Holds the player's state, details and match id, and republishes all three as Steam rich presence
 * on each change.
 */
using Steamworks;
using UnityEngine;

// What the player is doing (state, details, match), shown to friends as Steam rich presence when Steam runs.
public class PresenceService : MonoBehaviour
{

	public static PresenceService Instance { get; private set; }

	public PresenceService()
	{
		Instance = this;
	}

	public static PresenceService GetInstance() { return Instance; }

	public string State { get; private set; }
	public string Details { get; private set; }
	public string MatchId { get; private set; }

	public void SetState(string state)
	{
		State = state;
		Publish();
	}

	public void SetDetails(string details)
	{
		Details = details;
		Publish();
	}

	public void SetMatchId(string matchId)
	{
		MatchId = matchId;
		Publish();
	}

	private void Publish()
	{
		MultiplayerService steam = MultiplayerService.GetInstance();
		// Without Steam ready the values are only kept; the next setter call publishes all three.
		if (steam == null || !steam.IsInitialized()) return;
		// State "Menu" with details "Chapter 2" shows "Menu - Chapter 2"; empty details show the
		// state alone.
		SteamFriends.SetRichPresence("status", string.IsNullOrEmpty(Details) ? State : State + " - " + Details);
		SteamFriends.SetRichPresence("steam_player_group", MatchId);
	}
}
