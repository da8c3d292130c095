/*
 * Defines the JSON shapes this reporter exchanges, plus small callback holders for dialogs and
 * values. The payload structs map short wire keys to readable field names through Newtonsoft.Json
 * attributes. When serializing or filling them, the key must match the JSON, not the field name.
 * DialogHandlers checks a dialog's response code and key and may open a follow-up dialog. It can
 * ask the multiplayer screen for a replay match ID built from SlotIndex, and it forwards a
 * received player colour to ChangeHandler. CampaignResultRequest forwards strings to one stored
 * handler through sixteen identical entry points.
 */
using System;
using UnityEngine;
using Gladiabots;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;
using Object = UnityEngine.Object;

using UnityEngine.Networking;


public partial class MatchResultReporter : MonoBehaviour
{
	/// <summary>
	/// Members take the default underlying values 0, 1 and 2 in declaration order; inserting a
	/// member shifts the numbers of those after it.
	/// </summary>
	public enum PlayerOptions
	{
		Default,
		Secondary,
		Tertiary
	}

	/// <summary>
	/// Renaming a C# field here is harmless, but changing a JsonProperty string changes what is
	/// read and written; a key absent from incoming JSON leaves its field at 0, false or null.
	/// </summary>
	public struct JoinMatchResponse
	{
		[JsonProperty("M")]
		public int Mode;
		[JsonProperty("S")]
		public int Score;
	}

	/// <summary>
	/// Shares the S, L, ML, TS and PP keys with LeaderboardResponse, but carries team entries under
	/// T and bot records under M instead of players under P.
	/// </summary>
	public struct MatchCompletePayload
	{
		[JsonProperty("S")]
		public int Seed;
		[JsonProperty("L")]
		public int Level;
		[JsonProperty("ML")]
		public int MaxLevel;
		[JsonProperty("TS")]
		public int TimeStamp;
		[JsonProperty("PP")]
		public int PlayerCount;
		[JsonProperty("T")]
		public EntryListA[] Teams;
		[JsonProperty("M")]
		public BotRecord[] Members;
	}

	public struct CreateMatchResponse
	{
		[JsonProperty("NM")]
		public bool IsNamed;
		[JsonProperty("MI")]
		public int MatchIndex;
	}

	public struct MatchResultPayload
	{
		[JsonProperty("P1SD")]
		public int Player1Seed;
	}

	public struct MatchConfigResponse
	{
		/// <summary>
		/// The colour arrives as a Match.TeamSetup2 value, which the DialogHandlers Raise methods
		/// pass on to ChangeHandler.
		/// </summary>
		[JsonProperty("PC")]
		public Match.TeamSetup2 PlayerColor;
	}

	public struct LeaderboardResponse
	{
		[JsonProperty("S")]
		public int Seed;
		[JsonProperty("L")]
		public int Level;
		[JsonProperty("ML")]
		public int MaxLevel;
		[JsonProperty("TS")]
		public int TimeStamp;
		[JsonProperty("PP")]
		public int PlayerCount;
		[JsonProperty("P")]
		public EntryListC[] Players;
	}

	/// <summary>
	/// Its last eight keys, TI through RD, have the same names and types as the last eight of
	/// BotRecord, so both structs read those fields from the same JSON.
	/// </summary>
	public struct BotDefinition
	{
		[JsonProperty("ID")]
		public int Id;
		[JsonProperty("TP")]
		public MultiplayerMatch.MatchType Type;
		[JsonProperty("LN")]
		public string DisplayName;
		[JsonProperty("VXM")]
		public float MaxVelocity;
		[JsonProperty("DFXM")]
		public float ForwardFriction;
		[JsonProperty("DRXM")]
		public float RotationRange;
		[JsonProperty("MI")]
		public int Mode;
		[JsonProperty("R")]
		public int Rank;
		[JsonProperty("MGS")]
		public int MagazineSize;
		[JsonProperty("P1C")]
		public Match.TeamSetup2 Player1Class;
		[JsonProperty("P2C")]
		public Match.TeamSetup2 Player2Class;
		[JsonProperty("P1N")]
		public string Player1Name;
		[JsonProperty("P2N")]
		public string Player2Name;
		[JsonProperty("P1I")]
		public string Player1Icon;
		[JsonProperty("P2I")]
		public string Player2Icon;
		[JsonProperty("P1L")]
		public bool Player1Locked;
		[JsonProperty("P2L")]
		public bool Player2Locked;
		[JsonProperty("P1P")]
		public bool Player1Ready;
		[JsonProperty("P2P")]
		public bool Player2Ready;
		[JsonProperty("LPS")]
		public int LeftSlot;
		[JsonProperty("WPS")]
		public int WeaponSlot;
		[JsonProperty("LWS")]
		public int LeftWeaponSlot;
		[JsonProperty("P1X")]
		public int Player1X;
		[JsonProperty("P2X")]
		public int Player2X;
		[JsonProperty("P1D")]
		public int Player1Depth;
		[JsonProperty("P1S")]
		public int Player1Speed;
		[JsonProperty("P2S")]
		public int Player2Speed;
		[JsonProperty("TI")]
		public int TargetIndex;
		[JsonProperty("MT")]
		public int MaxTurns;
		[JsonProperty("AC")]
		public string ActionCode;
		[JsonProperty("MA")]
		public int MaxArmor;
		[JsonProperty("TA")]
		public int TargetArmor;
		[JsonProperty("BA")]
		public int BaseArmor;
		[JsonProperty("TS")]
		public int TimeStamp;
		[JsonProperty("RD")]
		public int RespawnDelay;
	}

	public struct BotRecord
	{
		[JsonProperty("I")]
		public int Id;
		[JsonProperty("M")]
		public int Mode;
		[JsonProperty("R")]
		public int Rank;
		/// <summary>
		/// These times are long, unlike the int stamp under TS, so they can hold values beyond the
		/// int range.
		/// </summary>
		[JsonProperty("CT")]
		public long CreatedTime;
		[JsonProperty("ST")]
		public long StartTime;
		[JsonProperty("P1")]
		public string Player1Name;
		[JsonProperty("P2")]
		public string Player2Name;
		[JsonProperty("PC1")]
		public string Player1Color;
		[JsonProperty("PC2")]
		public string Player2Color;
		[JsonProperty("G1")]
		public int Group1;
		[JsonProperty("G2")]
		public int Group2;
		/// <summary>
		/// The keys I1 and I2 feed the speed fields, so key letters do not follow field names here.
		/// </summary>
		[JsonProperty("I1")]
		public int Player1Speed;
		[JsonProperty("I2")]
		public int Player2Speed;
		[JsonProperty("X1")]
		public int Player1X;
		[JsonProperty("X2")]
		public int Player2X;
		[JsonProperty("C1")]
		public bool Player1Champion;
		[JsonProperty("C2")]
		public bool Player2Champion;
		[JsonProperty("S")]
		public int Scale;
		[JsonProperty("W")]
		public int Width;
		[JsonProperty("WW")]
		public int WorldWidth;
		[JsonProperty("D")]
		public int Depth;
		[JsonProperty("TI")]
		public int TargetIndex;
		[JsonProperty("MT")]
		public int MaxTurns;
		[JsonProperty("AC")]
		public string ActionCode;
		[JsonProperty("MA")]
		public int MaxArmor;
		[JsonProperty("TA")]
		public int TargetArmor;
		[JsonProperty("BA")]
		public int BaseArmor;
		[JsonProperty("TS")]
		public int TimeStamp;
		[JsonProperty("RD")]
		public int RespawnDelay;
	}

	private struct AiReplyArgs
	{
		[JsonProperty("R")]
		public bool IsReady;
	}

	private sealed partial class DialogHandlers
	{
		/// <summary>
		/// Gets the MultiplayerScreen service and asks it for a replay match ID, passing SlotIndex
		/// formatted by NumberFormatter; the secondary and fallback variants below do exactly the
		/// same.
		/// </summary>
		internal void NavigateToTarget()
		{
			// The result is used without a null check, so the screen must already be registered
			// when this runs.
			MultiplayerScreen screen = ServiceLocator.GetInstance().GetService<MultiplayerScreen>();
			screen.PromptReplayMatchId(NumberFormatter.FormatNumber(SlotIndex));
		}

		/// <summary>
		/// Returns true for any response but Declined and for any other key. Only a Declined
		/// response with the matching key returns false, and a confirmation dialog wired to
		/// NavigateToTarget opens only if confirmed is true.
		/// </summary>
		internal bool HandleDisclaimerPopup(DialogSystem.ResponseCode code, string key, bool confirmed)
		{
			if (code != DialogSystem.ResponseCode.Declined)
			{
				return true;
			}
			switch (key)
			{
				case "REM":
					{
						if (confirmed)
						{
							DialogService.GetInstance().ShowDialog("SecurityCodeDisclaimer", "Source", null, null, new Action(this.NavigateToTarget), null, false, null, TextAnchor.LowerLeft, true, DialogService.DialogStyle.Confirmation, null, null, null, null);
						}
						return false;
					}
			}
			return true;
		}

		/// <summary>
		/// Every path returns true. The only effect is an error-style dialog wired to
		/// OpenSlotEditor, shown when the code is Closed, the key matches and confirmed is true.
		/// </summary>
		internal bool HandleAIEditorPopup(DialogSystem.ResponseCode code, string key, bool confirmed)
		{
			if (code != DialogSystem.ResponseCode.Closed)
			{
				return true;
			}
			switch (key)
			{
				case "ML_{0}_#{1}":
					{
						if (confirmed)
						{
							DialogService.GetInstance().ShowDialog("'\"<>\\:", "AIEditor/AI", null, null, new Action(this.OpenSlotEditor), null, true, null, TextAnchor.MiddleRight, true, DialogService.DialogStyle.Error, null, null, null, null);
						}
						return true;
					}
			}
			return true;
		}

		/// <summary>
		/// Every path returns false. A warning dialog wired to NavigateToTarget opens only for an
		/// Accepted response with the matching key when confirmed is true.
		/// </summary>
		internal bool HandleMultiplayerPopup(DialogSystem.ResponseCode code, string key, bool confirmed)
		{
			if (code != DialogSystem.ResponseCode.Accepted)
			{
				return false;
			}
			switch (key)
			{
				case "Multiplayer":
					{
						if (confirmed)
						{
							DialogService.GetInstance().ShowDialog("MD_{0}_{1}_#{2}", "MaxUnresolvedMatchesError", null, null, new Action(this.NavigateToTarget), null, false, null, TextAnchor.LowerLeft, false, DialogService.DialogStyle.Warning, null, null, null, null);
						}
						return false;
					}
			}
			return false;
		}

		internal void NavigateToSecondaryTarget()
		{
			MultiplayerScreen screen = ServiceLocator.GetInstance().GetService<MultiplayerScreen>();
			screen.PromptReplayMatchId(NumberFormatter.FormatNumber(SlotIndex));
		}

		internal void NavigateToFallbackTarget()
		{
			MultiplayerScreen screen = ServiceLocator.GetInstance().GetService<MultiplayerScreen>();
			screen.PromptReplayMatchId(NumberFormatter.FormatNumber(SlotIndex));
		}

		/// <summary>
		/// Returns false only for an Accepted response with the "Common/Platform" key, then opens
		/// an info dialog wired to OpenSlotEditor if confirmed is true; every other case returns
		/// true.
		/// </summary>
		internal bool HandlePlatformPopup(DialogSystem.ResponseCode code, string key, bool confirmed)
		{
			if (code != DialogSystem.ResponseCode.Accepted)
			{
				return true;
			}
			switch (key)
			{
				case "Common/Platform":
					{
						if (confirmed)
						{
							DialogService.GetInstance().ShowDialog("DefaultFolderName", "Fixing player {0} bot config size ({1} < {2})", null, null, new Action(this.OpenSlotEditor), null, true, null, TextAnchor.UpperRight, true, DialogService.DialogStyle.Info, null, null, null, null);
						}
						return false;
					}
			}
			return true;
		}

		/// <summary>
		/// Passes the response's PlayerColor to ChangeHandler and does nothing when no handler is
		/// set; RaiseSelectionChanged and RaiseValueChanged do the same.
		/// </summary>
		internal void RaisePlayerColorChanged(MatchConfigResponse response)
		{
			if (ChangeHandler != null)
			{
				ChangeHandler(response.PlayerColor);
			}
		}

		internal void RaiseSelectionChanged(MatchConfigResponse response)
		{
			if (ChangeHandler != null)
			{
				ChangeHandler(response.PlayerColor);
			}
		}

		internal void RaiseValueChanged(MatchConfigResponse response)
		{
			if (ChangeHandler != null)
			{
				ChangeHandler(response.PlayerColor);
			}
		}
	}

	private sealed class CampaignResultRequest
	{
		/// <summary>
		/// The one target for all sixteen Notify methods; assigning it with = replaces any earlier
		/// handler rather than adding to it.
		/// </summary>
		internal Action<string> ValueHandler;

		/// <summary>
		/// Passes the value through unchanged, null included, and does nothing when no handler is
		/// set; each of the fifteen methods after it behaves the same.
		/// </summary>
		internal void NotifyFirst(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifySecond(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifyThird(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifyFourth(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifyFifth(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifySixth(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifySeventh(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifyEighth(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifyNinth(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifyTenth(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifyEleventh(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifyTwelfth(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifyThirteenth(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifyFourteenth(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		internal void NotifyFifteenth(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}

		/// <summary>
		/// Nothing here catches exceptions, so one thrown by the handler reaches the caller.
		/// </summary>
		internal void NotifySixteenth(string value)
		{
			if (ValueHandler != null)
			{
				ValueHandler(value);
			}
		}
	}
}
