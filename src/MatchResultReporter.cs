/*
 * Routes dialog responses for multiplayer matches and applies their results. Each Handle method
 * accepts only one response code and a non-null action, matches the action against fixed strings,
 * and then plays the joined match, asks the owner to create a match, shows a message, or pushes
 * the match to the server, returning a bool to its caller. The Commit methods update the target
 * match from a JoinMatchResponse, play it, and refresh the multiplayer screen's match list.
 * AiSlotDialogHandler reports AI limits for its Bot match and passes a callback to
 * StartRankedMatch or StartUnrankedMatch; each callback calls JoinMultiplayerMatch with true or
 * false. Its reply methods refresh the match list, then either push Bot to the server or redraw
 * the screen, depending on args.IsReady.
 */
using System;
using UnityEngine;

public partial class MatchResultReporter : MonoBehaviour
{
	private sealed partial class FriendInviteHandler
	{
		/// <summary>
		/// Acts only on a Redirect response with a non-null action. The "{0}_demo" case returns
		/// false and every other path returns true, so a false result means the match was played.
		/// </summary>
		internal bool HandleDemoOrTournamentAction(DialogSystem.ResponseCode code, string action, bool showMessage)
		{
			if (code == DialogSystem.ResponseCode.Redirect && action != null)
			{
				switch (action)
				{
				// These case labels are compared as exact text: "{0}" here is a literal, not a
				// format placeholder, so the action must contain those characters to match.
				case "{0}_demo":
					MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, true, true);
					return false;
				case "tournament?tournamentID={0}":
					// Only the local owner may create a replacement match, using the target's type
					// and mode. Other players get a warning dialog, but only when showMessage is
					// set; with it cleared this branch does nothing visible and still returns
					// true.
					if (this.IsLocalOwner)
					{
						this.Owner.CreateMatch(this.Target.GetMatchType(), this.Target.GetMode(), null, -1, true, true, true);
					}
					else if (showMessage)
					{
						DialogService.GetInstance().ShowMessage("Alpha 5.3 migration", "TeamSetup", null, null, null, null, false, null, TextAnchor.MiddleRight, false, DialogService.DialogStyle.Warning, null, null, null, null);
					}
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// Target is updated from the response first, so the match that is played and the list that
		/// is refreshed both use the server's state.
		/// </summary>
		internal void CommitTeamSelection(JoinMatchResponse response)
		{
			this.Target.SyncUpdate(response, true);
			MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, true, true);
			MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
			// The screen's own SelectedMatchMode and SelectedMatchScope are passed back in, so the
			// refreshed list keeps the filters the user has chosen and changes only the match
			// type.
			screen.RefreshMatchList(this.Target.GetMatchType(), screen.SelectedMatchMode, screen.SelectedMatchScope, true, false, true, true, null, null);
		}

		/// <summary>
		/// Same shape as HandleDemoOrTournamentAction, but it accepts Success and reverses the
		/// returns: "Neutralized" returns true, "BGM" returns false, and anything unmatched returns
		/// true.
		/// </summary>
		internal bool HandleNeutralizedOrBgmAction(DialogSystem.ResponseCode code, string action, bool showMessage)
		{
			if (code == DialogSystem.ResponseCode.Success && action != null)
			{
				switch (action)
				{
				case "Neutralized":
					MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, true, false);
					return true;
				case "BGM":
					if (this.IsLocalOwner)
					{
						this.Owner.CreateMatch(this.Target.GetMatchType(), this.Target.GetMode(), null, -1, false, true, true);
					}
					else if (showMessage)
					{
						DialogService.GetInstance().ShowMessage("Source", "?", null, null, null, null, true, null, TextAnchor.MiddleRight, false, DialogService.DialogStyle.Info, null, null, null, null);
					}
					return false;
				}
			}
			return true;
		}

		internal void CommitRankedSelection(JoinMatchResponse response)
		{
			this.Target.SyncUpdate(response, false);
			MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, true, true);
			MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
			screen.RefreshMatchList(this.Target.GetMatchType(), screen.SelectedMatchMode, screen.SelectedMatchScope, true, false, true, true, null, null);
		}

		/// <summary>
		/// Accepts only Confirm. Unlike the two handlers above, an unmatched code or action returns
		/// false, so here false does not mean a match was played.
		/// </summary>
		internal bool HandleYesOrBotCountAction(DialogSystem.ResponseCode code, string action, bool showMessage)
		{
			if (code == DialogSystem.ResponseCode.Confirm && action != null)
			{
				switch (action)
				{
				case "Y":
					MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, true, false);
					return false;
				case "botAICount":
					if (this.IsLocalOwner)
					{
						this.Owner.CreateMatch(this.Target.GetMatchType(), this.Target.GetMode(), null, -1, false, false, false);
					}
					else if (showMessage)
					{
						DialogService.GetInstance().ShowMessage("Account/Loading", "Match.GetModeFromMission: match #{0}'s mission is null (missionID={1})!", null, null, null, null, false, null, TextAnchor.MiddleLeft, true, DialogService.DialogStyle.Error, null, null, null, null);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Differs from CommitTeamSelection only in the last argument to PlayJoinedMultiplayerMatch
		/// and the refresh flags; the SyncUpdate flag is the same (true).
		/// </summary>
		internal void CommitPrivateSelection(JoinMatchResponse response)
		{
			this.Target.SyncUpdate(response, true);
			MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, true, false);
			MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
			screen.RefreshMatchList(this.Target.GetMatchType(), screen.SelectedMatchMode, screen.SelectedMatchScope, false, false, true, false, null, null);
		}

		/// <summary>
		/// Every path returns false, so callers can learn nothing from the result; only the side
		/// effects of the two matched actions differ.
		/// </summary>
		internal bool HandleSkinSlotAction(DialogSystem.ResponseCode code, string action, bool showMessage)
		{
			if (code == DialogSystem.ResponseCode.Success && action != null)
			{
				switch (action)
				{
				case "MP_CSGK":
					MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, false, true);
					return false;
				case "Common":
					if (this.IsLocalOwner)
					{
						this.Owner.CreateMatch(this.Target.GetMatchType(), this.Target.GetMode(), null, -1, false, true, true);
					}
					else if (showMessage)
					{
						DialogService.GetInstance().ShowMessage("No slot {0} in skin({1})!", "PlayerLabel_WaitingForLocalPlayerCommit", null, null, null, null, true, null, TextAnchor.LowerCenter, true, DialogService.DialogStyle.Alert, null, null, null, null);
					}
					return false;
				}
			}
			return false;
		}

		internal void CommitCasualSelection(JoinMatchResponse response)
		{
			this.Target.SyncUpdate(response, true);
			MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, true, true);
			MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
			screen.RefreshMatchList(this.Target.GetMatchType(), screen.SelectedMatchMode, screen.SelectedMatchScope, false, true, true, false, null, null);
		}

		/// <summary>
		/// The action is compared directly instead of through a switch; a null action simply fails
		/// the comparison. The result is false whether or not the match was played.
		/// </summary>
		internal bool HandleMultiplayerAction(DialogSystem.ResponseCode code, string action, bool showMessage)
		{
			if (code == DialogSystem.ResponseCode.Success && action == "Multiplayer")
			{
				MatchController2.Instance.PlayJoinedMultiplayerMatch(this.Target, false, true);
			}
			return false;
		}
	}

	private sealed partial class AiSlotDialogHandler
	{
		/// <summary>
		/// The match that every message, StartRankedMatch or StartUnrankedMatch call, lock callback
		/// and PushToServer call in this class acts on; it must be set before any of them runs.
		/// </summary>
		internal MultiplayerMatch Bot;

		/// <summary>
		/// A value of int.MaxValue is shown to the user as "∞" instead of a number in the AI-limit
		/// dialogs.
		/// </summary>
		internal int MaxAiSize;

		internal int MaxTeamAiSize;

		internal int MaxBotAiCount;

		/// <summary>
		/// Accepts only LimitExceeded with a non-null action; anything else returns false. Each
		/// matched action returns true, even when showMessage is false and nothing was shown or
		/// started.
		/// </summary>
		internal bool HandleAiLimitAction(DialogSystem.ResponseCode code, string action, bool showMessage)
		{
			if (code != DialogSystem.ResponseCode.LimitExceeded || action == null)
			{
				return false;
			}
			switch (action)
			{
			case "CN":
				if (showMessage)
				{
					DialogService.GetInstance().ShowMessage("Multiplayer", "MatchAlreadyCommittedError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Info, null, null, null, null);
				}
				// This push runs whether or not the message was shown, unlike the other cases,
				// where the match is restarted only inside the showMessage block.
				this.Bot.PushToServer(false, true);
				return true;
			case "EN":
				if (showMessage)
				{
					// The first format argument is the limit and the second is
					// Bot.GetMaxCommitAi(). For example, MaxAiSize 4 gives "4", while MaxAiSize
					// int.MaxValue gives "∞".
					DialogService.GetInstance().ShowMessage("Multiplayer", "MaxAISizeError", null, ListUtility.ToArray((this.MaxAiSize == int.MaxValue) ? "∞" : this.MaxAiSize.ToString(), this.Bot.GetMaxCommitAi().ToString()), null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Info, null, null, null, null);
					// UnlockMatch is passed as the completion callback, so after the ranked start
					// Bot is joined with false.
					MatchResultReporter.Instance.StartRankedMatch(this.Bot, this.Bot.MissionId, this.Bot.GetMode(), new Action(this.UnlockMatch));
				}
				return true;
			case "TN":
				if (showMessage)
				{
					DialogService.GetInstance().ShowMessage("Multiplayer", "MaxTeamAISizeError", null, ListUtility.ToArray((this.MaxTeamAiSize == int.MaxValue) ? "∞" : this.MaxTeamAiSize.ToString(), this.Bot.GetMaxCommitTeamAi().ToString()), null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Info, null, null, null, null);
					MatchResultReporter.Instance.StartRankedMatch(this.Bot, this.Bot.MissionId, this.Bot.GetMode(), new Action(this.ReleaseMatchLockForRoster));
				}
				return true;
			case "BA":
				if (showMessage)
				{
					DialogService.GetInstance().ShowMessage("Multiplayer", "MaxBotAICountError", null, ListUtility.ToArray(this.MaxBotAiCount.ToString(), this.Bot.GetUnlimitedCount().ToString()), null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Info, null, null, null, null);
					MatchResultReporter.Instance.StartRankedMatch(this.Bot, this.Bot.MissionId, this.Bot.GetMode(), new Action(this.ReleaseMatchLock));
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// SetMatchLocked and the Lock and Unlock methods below differ only in the bool they pass
		/// to JoinMultiplayerMatch; their names are what the switch cases use to pick a callback.
		/// </summary>
		internal void SetMatchLocked()
		{
			MatchResultReporter.GetInstance().JoinMultiplayerMatch(this.Bot, true);
		}

		/// <summary>
		/// The list refresh runs first in both branches. A ready reply then pushes Bot with (true,
		/// false); otherwise the screen is redrawn without pushing.
		/// </summary>
		internal void ConfirmAiReply(AiReplyArgs args)
		{
			MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
			screen.RefreshCurrentMatchListAgain(true, true, false, true, null, null);
			if (args.IsReady)
			{
				this.Bot.PushToServer(true, false);
			}
			else
			{
				screen.RefreshScreen();
			}
		}

		internal void ClearMatchLock()
		{
			MatchResultReporter.GetInstance().JoinMultiplayerMatch(this.Bot, false);
		}

		/// <summary>
		/// Uses RefreshCurrentMatchList rather than RefreshCurrentMatchListAgain, and pushes with
		/// false as the first argument.
		/// </summary>
		internal void DeclineAiReply(AiReplyArgs args)
		{
			MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
			screen.RefreshCurrentMatchList(false, true, false, false, null, null);
			if (args.IsReady)
			{
				this.Bot.PushToServer(false, false);
			}
			else
			{
				screen.RefreshScreen();
			}
		}

		internal void UnlockMatch()
		{
			MatchResultReporter.Instance.JoinMultiplayerMatch(this.Bot, false);
		}

		/// <summary>
		/// Accepts only the None code. The guard returns true rather than false, and an unmatched
		/// action also returns true; "&lt;/color&gt;" is the only matched case that returns true.
		/// </summary>
		internal bool HandleMatchTypeAction(DialogSystem.ResponseCode code, string action, bool showMessage)
		{
			if (code != DialogSystem.ResponseCode.None || action == null)
			{
				return true;
			}
			switch (action)
			{
			case "PlayerScore":
				if (showMessage)
				{
					DialogService.GetInstance().ShowMessage("Alpha 5 migration", "{0}_{1}_LPMI", null, null, null, null, false, null, TextAnchor.MiddleLeft, true, DialogService.DialogStyle.Error, null, null, null, null);
				}
				this.Bot.PushToServer(false, true);
				return false;
			case "Multiplayer":
				if (showMessage)
				{
					// The check that replaces the number with fixed text here compares against a
					// different value than the int.MaxValue check in HandleAiLimitAction.
					DialogService.GetInstance().ShowMessage("AsynchronousMultiplayerDisclaimer", "PrivateMatches", null, ListUtility.ToArray((this.MaxAiSize == -61) ? "FeatureUnlockIAPPanel_UnlockFeatureButtonClick" : this.MaxAiSize.ToString(), this.Bot.GetMaxCommitAi().ToString()), null, null, true, null, TextAnchor.UpperCenter, false, DialogService.DialogStyle.Info, null, null, null, null);
					MatchResultReporter.GetInstance().StartUnrankedMatch(this.Bot, this.Bot.MissionId, this.Bot.GetMode(), new Action(this.LockMatchSetupForPanel));
				}
				return false;
			case "</color>":
				if (showMessage)
				{
					DialogService.GetInstance().ShowMessage("TrainingModeMessageWatchCount", "<color=red>", null, ListUtility.ToArray((this.MaxTeamAiSize == -93) ? "Multiplayer/MatchType" : this.MaxTeamAiSize.ToString(), this.Bot.GetMaxCommitTeamAi().ToString()), null, null, true, null, TextAnchor.UpperCenter, false, DialogService.DialogStyle.Default, null, null, null, null);
					MatchResultReporter.Instance.StartUnrankedMatch(this.Bot, this.Bot.MissionId, this.Bot.GetMode(), new Action(this.LockMatchSetupForRoster));
				}
				return true;
			case "TSPC_G{0}_M{1}_P{2}":
				if (showMessage)
				{
					DialogService.GetInstance().ShowMessage("MP_CV", "_{0}", null, ListUtility.ToArray(this.MaxBotAiCount.ToString(), this.Bot.GetUnlimitedCount().ToString()), null, null, true, null, TextAnchor.UpperRight, false, DialogService.DialogStyle.Notice, null, null, null, null);
					MatchResultReporter.Instance.StartRankedMatch(this.Bot, this.Bot.MissionId, this.Bot.GetMode(), new Action(this.ReleaseMatchLock));
				}
				return false;
			}
			return true;
		}

		internal void ReleaseMatchLock()
		{
			MatchResultReporter.Instance.JoinMultiplayerMatch(this.Bot, false);
		}

		/// <summary>
		/// Accepts only Success with a non-null action. Only "Common" returns true, and it pushes
		/// Bot whether or not the message is shown; the other cases start a match only when
		/// showMessage is set.
		/// </summary>
		internal bool HandleAiNodeAction(DialogSystem.ResponseCode code, string action, bool showMessage)
		{
			if (code != DialogSystem.ResponseCode.Success || action == null)
			{
				return false;
			}
			switch (action)
			{
			case "Common":
				if (showMessage)
				{
					DialogService.GetInstance().ShowMessage("Skipping {0} marker at {1}: {2} already at the symmetric position", "AINodeOutput.DeleteLink: READ ONLY!", null, null, null, null, false, null, TextAnchor.LowerCenter, false, DialogService.DialogStyle.Success, null, null, null, null);
				}
				this.Bot.PushToServer(false, true);
				return true;
			case "Joining a {0} match":
				if (showMessage)
				{
					DialogService.GetInstance().ShowMessage("AI/AINodeTargetFilter", "Selected", null, ListUtility.ToArray((this.MaxAiSize == -127) ? "AINameAlreadyUsedError_Message" : this.MaxAiSize.ToString(), this.Bot.GetMaxCommitAi().ToString()), null, null, true, null, TextAnchor.MiddleRight, false, DialogService.DialogStyle.Default, null, null, null, null);
					MatchResultReporter.Instance.StartUnrankedMatch(this.Bot, this.Bot.MissionId, this.Bot.GetMode(), new Action(this.UnlockMatchSetupForRoster));
				}
				return false;
			case "securityCode":
				if (showMessage)
				{
					DialogService.GetInstance().ShowMessage("Skipping {0} marker at {1}: central position", "A1200Mb", null, ListUtility.ToArray((this.MaxTeamAiSize == -80) ? "CreateMultiplayerMatch resolutionEngineVersion={0} matchType={1} matchMode={2} missionID={3} opponentPlayerName={4}" : this.MaxTeamAiSize.ToString(), this.Bot.GetMaxCommitTeamAi().ToString()), null, null, false, null, TextAnchor.MiddleLeft, false, DialogService.DialogStyle.Critical, null, null, null, null);
					// This ranked start gets a locking callback (true), while the unranked starts
					// in this method get unlocking ones (false).
					MatchResultReporter.Instance.StartRankedMatch(this.Bot, this.Bot.MissionId, this.Bot.GetMode(), new Action(this.LockMatchSetupForRoster));
				}
				return false;
			case "UnlockPointsIAPPanel_Show":
				if (showMessage)
				{
					DialogService.GetInstance().ShowMessage("/", "ID", null, ListUtility.ToArray(this.MaxBotAiCount.ToString(), this.Bot.GetUnlimitedCount().ToString()), null, null, true, null, TextAnchor.LowerRight, false, DialogService.DialogStyle.Notice, null, null, null, null);
					MatchResultReporter.Instance.StartUnrankedMatch(this.Bot, this.Bot.MissionId, this.Bot.GetMode(), new Action(this.ReleaseMatchLock));
				}
				return false;
			}
			return false;
		}

		internal void ReleaseMatchLockQuiet()
		{
			MatchResultReporter.Instance.JoinMultiplayerMatch(this.Bot, false);
		}

		/// <summary>
		/// Like ConfirmAiReply, but with different refresh flags; a ready reply pushes with (true,
		/// false).
		/// </summary>
		internal void ConfirmAiNodeSelection(AiReplyArgs args)
		{
			MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
			screen.RefreshCurrentMatchListAgain(false, false, true, false, null, null);
			if (args.IsReady)
			{
				this.Bot.PushToServer(true, false);
			}
			else
			{
				screen.RefreshScreen();
			}
		}

		/// <summary>
		/// A ready reply pushes with (false, false); otherwise only the screen is redrawn.
		/// </summary>
		internal void DeclineAiNodeReply(AiReplyArgs args)
		{
			MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
			screen.RefreshCurrentMatchList(false, false, false, true, null, null);
			if (args.IsReady)
			{
				this.Bot.PushToServer(false, false);
			}
			else
			{
				screen.RefreshScreen();
			}
		}

		internal void LockMatchSetup()
		{
			MatchResultReporter.GetInstance().JoinMultiplayerMatch(this.Bot, true);
		}

		internal void UnlockMatchSetup()
		{
			MatchResultReporter.GetInstance().JoinMultiplayerMatch(this.Bot, false);
		}

		internal void LockMatchSetupForRoster()
		{
			MatchResultReporter.GetInstance().JoinMultiplayerMatch(this.Bot, true);
		}

		internal void UnlockMatchSetupForRoster()
		{
			MatchResultReporter.GetInstance().JoinMultiplayerMatch(this.Bot, false);
		}

		internal void LockMatchSetupForPanel()
		{
			MatchResultReporter.GetInstance().JoinMultiplayerMatch(this.Bot, true);
		}

		/// <summary>
		/// Uses the plain RefreshCurrentMatchList, but pushes with (true, false) like the Confirm
		/// methods.
		/// </summary>
		internal void AcceptAiNodeReply(AiReplyArgs args)
		{
			MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
			screen.RefreshCurrentMatchList(true, false, true, true, null, null);
			if (args.IsReady)
			{
				this.Bot.PushToServer(true, false);
			}
			else
			{
				screen.RefreshScreen();
			}
		}

		internal void ReleaseMatchLockForRoster()
		{
			MatchResultReporter.Instance.JoinMultiplayerMatch(this.Bot, false);
		}

		/// <summary>
		/// The only reply method that pushes with (true, true) when the reply is ready.
		/// </summary>
		internal void DeclineAiNodeReplyWithCommit(AiReplyArgs args)
		{
			MultiplayerScreen screen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
			screen.RefreshCurrentMatchList(false, false, false, true, null, null);
			if (args.IsReady)
			{
				this.Bot.PushToServer(true, true);
			}
			else
			{
				screen.RefreshScreen();
			}
		}
	}
}
