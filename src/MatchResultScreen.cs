/*
 * Builds and runs the end-of-match screen: it picks the title, result text, tip, reward figures,
 * outcome art and follow-up buttons from the match result and game mode, and routes each button to
 * the next screen or match action. ShowResult is the entry point: it stores the winning team,
 * shows the screen, then fills it through ShowMatchOutcome. ShowMatchOutcome also keeps the
 * current match, and the outro animation event and leaderboard button read it later.
 * SetOutroActive swaps between the outro and in-game object sets and tells MatchController2 which
 * view is live.
 */
using System;
using UnityEngine;

public class MatchResultScreen : ActivatableBehaviour
{
	[HeaderAttribute("Outro")]
	[SerializeField]
	private BotSlotController teamSetupScene;

	[SerializeField]
	private GameObject[] outroGOs;

	[HeaderAttribute("Game")]
	[SerializeField]
	private GameObject[] gameGOs;

	private Match.TeamSetup2 winnerTeamSetup;

	[SerializeField]
	[HeaderAttribute("Labels")]
	private TextLabel titleLabel;

	[SerializeField]
	private RectTransform[] victoryElements;

	[SerializeField]
	private RectTransform[] drawElements;

	[SerializeField]
	private RectTransform[] defeatElements;

	[SerializeField]
	[HeaderAttribute("Result")]
	private RectTransform resultGroup;

	[SerializeField]
	private TextLabel resultLabel;

	[SerializeField]
	private TextLabel tipLabel;

	/// <summary>
	/// Passed as the upper argument of RandomRange.Range(1, tipCount, null) when building a
	/// "Tip{n}" localization key.
	/// </summary>
	[SerializeField]
	private int tipCount;

	[SerializeField]
	[HeaderAttribute("XP")]
	private RectTransform xpRewardGroup;

	[SerializeField]
	private TextLabel xpRewardLabel;

	[SerializeField]
	private ColorCategorySetter xpRewardLabelColorSetter;

	[SerializeField]
	private RectTransform xpProgressGroup;

	[SerializeField]
	[HeaderAttribute("Score")]
	private RectTransform scoreRewardGroup;

	[SerializeField]
	private TextLabel leagueScoreRewardLabel;

	[SerializeField]
	private ColorCategorySetter leagueScoreRewardLabelColorSetter;

	[SerializeField]
	private RectTransform scoreProgressGroup;

	[HeaderAttribute("Buttons")]
	[SerializeField]
	private ActionButton nextLevelButton;

	[SerializeField]
	private ActionButton retryButton;

	[SerializeField]
	private ActionButton replayButton;

	[SerializeField]
	private ActionButton rewatchButton;

	[SerializeField]
	private ActionButton playAgainMultiplayerButton;

	[SerializeField]
	private ActionButton watchNextReplayButton;

	[SerializeField]
	private ActionButton trySoloButton;

	[SerializeField]
	private ActionButton tryMultiplayerButton;

	[SerializeField]
	private ActionButton continueTutorialButton;

	[SerializeField]
	private ActionButton campaignLeaderboardButton;

	[SerializeField]
	private ActionButton closeButton;

	private Match match;

	/// <summary>
	/// Used as color category names: the highlighted one marks the suggested next action and the
	/// regular one marks the rest.
	/// </summary>
	[SerializeField]
	private string highlightedButtonColorPrefix = "SpecialButton";

	[SerializeField]
	private string regularButtonColorPrefix = "Button";

	/// <summary>
	/// Clears the current match before GameModeMenu selects a campaign variant.
	/// </summary>
	public void OnTrySoloModeButtonClick()
	{
		base.Hide();
		MatchController2.Instance.ClearMatch();
		ServiceLocator.GetShared().GetService<GameModeMenu>().SelectBestCampaignVariant();
	}

	public void OnNextLevelButtonClick()
	{
		base.Hide();
		MatchController2.Instance.ReplayNextMatch();
	}

	/// <summary>
	/// Every construction overwrites the static Instance, so it refers to the most recently created
	/// screen.
	/// </summary>
	public MatchResultScreen()
	{
		Instance = this;
	}

	/// <summary>
	/// Each of these view overrides resets the base view first, then sets the outro state. The game
	/// view turns the outro off.
	/// </summary>
	protected override void ShowGameView()
	{
		base.ResetView();
		SetOutroActive(false);
	}

	public static MatchResultScreen Instance
	{
		get;
		private set;
	}

	public float LastUpdateTime
	{
		get;
		private set;
	}

	/// <summary>
	/// Unlike OnPlayAgainMultiplayerButtonClick, this clears the current match before showing the
	/// multiplayer screen.
	/// </summary>
	public void OnTryMultiplayerModeButtonClick()
	{
		base.Hide();
		MatchController2.Instance.ClearMatch();
		MultiplayerScreen multiplayerScreen = ServiceLocator.GetShared().GetService<MultiplayerScreen>();
		multiplayerScreen.Show();
	}

	protected override void ShowOutroView()
	{
		base.ResetView();
		SetOutroActive(true);
	}

	public void OnContinueTrainingButtonClick()
	{
		base.Hide();
		ServiceLocator.GetShared().GetService<GameModeMenu>().SelectTutorialToggle();
	}

	protected override void ResetView()
	{
		base.ResetView();
		SetOutroActive(false);
	}

	/// <summary>
	/// The two object sets are always given opposite states, and the controller's game view follows
	/// the game set. True shows the outro and hides the game.
	/// </summary>
	private void SetOutroActive(bool outroActive)
	{
		for (int i = 0; i < outroGOs.Length; i++)
		{
			outroGOs[i].SetActive(outroActive);
		}
		for (int j = 0; j < gameGOs.Length; j++)
		{
			gameGOs[j].SetActive(!outroActive);
		}
		MatchController2.Instance.SetGameViewActive(!outroActive);
	}

	public void OnPlayAgainMultiplayerButtonClick()
	{
		base.Hide();
		MultiplayerScreen multiplayerScreen = ServiceLocator.GetShared().GetService<MultiplayerScreen>();
		multiplayerScreen.Show();
		multiplayerScreen.StartSelectedMatch();
	}

	/// <summary>
	/// Restores the game objects before asking the controller to FinishMatch and then OnMatchEnd,
	/// in that order.
	/// </summary>
	public void OnCloseButtonClick()
	{
		base.Hide();
		SetOutroActive(false);
		MatchController2.Instance.FinishMatch();
		MatchController2.Instance.OnMatchEnd();
	}

	/// <summary>
	/// A winnerSide of 1 picks Team1. Any other value, including a negative draw value, picks
	/// Team2. The team is stored before the screen is filled because OnSwitchToOutroAnimEvent reads
	/// it later. onShown runs after the content is set.
	/// </summary>
	public void ShowResult(bool victory, bool showChapterReward, int winnerSide, Match currentMatch, MatchController2.GameMode2 gameMode, bool showProgress = false, Action onShown = null)
	{
		winnerTeamSetup = ((winnerSide != 1) ? currentMatch.Team2 : currentMatch.Team1);
		base.Hide();
		Show();
		ShowMatchOutcome(victory, showChapterReward, winnerSide, currentMatch, gameMode, showProgress);
		if (onShown != null)
		{
			onShown();
		}
	}

	/// <summary>
	/// Reads the match stored by the last ShowMatchOutcome and casts its mission to CampaignLevel.
	/// The button is only made visible after a campaign victory.
	/// </summary>
	public void OnCampaignLeaderboardButtonClick()
	{
		CampaignLevel campaignLevel = match.GetMission(false) as CampaignLevel;
		string text = GameServerController.Instance.GetCampaignLeaderboardText(campaignLevel.GetVictorySide(), campaignLevel.SlotCount, campaignLevel.Level);
		DialogSystem.GetShared().ShowMessage(text, null, true);
	}

	public void OnReplayButtonClick()
	{
		base.Hide();
		MatchController2.Instance.ReplayCurrentMission();
	}

	/// <summary>
	/// Until every tutorial mission is complete, the tip always asks the player to finish training.
	/// Only after that is a numbered tip picked at random.
	/// </summary>
	private string GetTipKey()
	{
		if (!TutorialMissionManager.Instance.AllCompleted())
		{
			return "FinishTrainingFirst";
		}
		return string.Format("Tip{0}", RandomRange.Range(1, tipCount, null));
	}

	/// <summary>
	/// The retry is issued first, then the tutorial system is told the retry button was clicked.
	/// </summary>
	public void OnRetryButtonClick()
	{
		base.Hide();
		MatchController2.Instance.RetryMatch();
		TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_RetryButtonClick, true);
	}

	/// <summary>
	/// Relies on match and winnerTeamSetup set by ShowResult, so it must fire after that call.
	/// </summary>
	public void OnSwitchToOutroAnimEvent()
	{
		SetOutroActive(true);
		teamSetupScene.LayoutMatch(match.GetMode(), winnerTeamSetup, false, false, -1);
		DeviceInfo.Vibrate(1f, 0.02f);
	}

	public void OnWatchNextReplayButtonClick()
	{
		base.Hide();
		MultiplayerScreen multiplayerScreen = ServiceLocator.GetShared().GetService<MultiplayerScreen>();
		multiplayerScreen.Show();
		multiplayerScreen.ViewSelectedMatch();
	}

	/// <summary>
	/// Starts from victory/defeat defaults, lets each game mode override keys, alignment, rewards
	/// and button flags, then applies everything to the UI in one pass at the end.
	/// </summary>
	public void ShowMatchOutcome(bool victory, bool showChapterReward, int winnerSide, Match currentMatch, MatchController2.GameMode2 gameMode, bool showProgress = false)
	{
		this.match = currentMatch;
		Mission mission = this.match.GetMission(false);
		Mission nextMission = mission.GetNextMission();
		Outcome outcome = ((!victory) ? Outcome.Defeat : Outcome.Victory);
		string titleKey = ((!victory) ? "Defeat" : "Victory");
		string[] titleArgs = null;
		string resultKey = ((!victory) ? "MissionDefeat" : "MissionVictory");
		string[] resultArgs = null;
		string tipKey = null;
		TextAnchor resultAlignment = TextAnchor.MiddleCenter;
		bool showResultGroup = true;
		bool showRewards = false;
		// Only true when a next mission exists, and later code only sets it to false. This keeps
		// the nextMission.IsSelectable() call further down from seeing null.
		bool showNextLevel = victory && nextMission != null;
		bool showRetry = !victory;
		bool showReplay = victory;
		bool showRewatch = false;
		bool showPlayAgain = false;
		bool showWatchNextReplay = false;
		bool showTrySolo = false;
		bool showTryMultiplayer = false;
		bool showContinueTutorial = false;
		bool showCampaignLeaderboard = false;
		bool showClose = true;
		bool isRanked = false;
		switch (gameMode)
		{
		case MatchController2.GameMode2.Campaign:
		{
			CampaignLevel campaignLevel = mission as CampaignLevel;
			if (victory)
			{
				// The final level of a chapter adds chapter-complete text. For example, with
				// CampaignChapterLevelCount 10, level 10 and SlotCount 3: if the highest mode is
				// 3, the whole campaign is complete. If it is 4, only the chapter is complete, and
				// "3" is passed as the format argument.
				if (campaignLevel.Level >= SharedConfigManager.Instance.GameConfig.CampaignChapterLevelCount)
				{
					int highestMode = (campaignLevel.StorageManager as CampaignManager).GetHighestMode();
					if (campaignLevel.SlotCount >= highestMode)
					{
						titleKey = "CampaignComplete";
						resultKey = "CampaignComplete";
						showTryMultiplayer = true;
						showReplay = false;
						showClose = false;
						showNextLevel = false;
					}
					else
					{
						titleKey = "CampaignChapterComplete";
						resultKey = "CampaignChapterComplete";
						resultArgs = ListUtility.ToArray(campaignLevel.SlotCount.ToString());
					}
					resultAlignment = TextAnchor.MiddleLeft;
					if (showChapterReward)
					{
						RewardPanel rewardPanel = ServiceLocator2.GetShared().FindService<RewardPanel>();
						// Chapter points are shown only when the caller passes showChapterReward.
						rewardPanel.ShowPoints(SharedConfigManager.Instance.GetCampaignChapterPoints(campaignLevel.SlotCount), 3f);
					}
				}
				showCampaignLeaderboard = true;
			}
			else
			{
				// When training is unfinished, the tip and the continue-tutorial button both point
				// the player back to training.
				tipKey = GetTipKey();
				if (!TutorialMissionManager.Instance.AllCompleted())
				{
					showContinueTutorial = true;
				}
			}
			break;
		}
		case MatchController2.GameMode2.Tutorial:
		{
			showClose = false;
			TutorialMission tutorialMission = mission as TutorialMission;
			if (victory)
			{
				// Each tutorial chapter (SlotCount 1, 2 or 3) gets its own completion message. It
				// appears only when that chapter's mode is completed and the flag check for its
				// key returns false. Otherwise a tutorial win keeps the defaults, with no close
				// button.
				if (tutorialMission.SlotCount == 1 && TutorialMissionManager.Instance.IsModeCompleted(tutorialMission.SlotCount) && !LocalizationKeyProvider.Instance.IsFlagSet("BTCMC", 1, true))
				{
					titleKey = "TutorialChapter1Complete";
					resultKey = "TutorialChapter1Complete";
					resultAlignment = TextAnchor.MiddleLeft;
					showTrySolo = true;
					showTryMultiplayer = false;
					showContinueTutorial = true;
					showReplay = false;
					showNextLevel = false;
				}
				else if (tutorialMission.SlotCount == 2 && TutorialMissionManager.Instance.IsModeCompleted(tutorialMission.SlotCount) && !LocalizationKeyProvider.Instance.IsFlagSet("ITCMC", 1, true))
				{
					titleKey = "TutorialChapter2Complete";
					resultKey = "TutorialChapter2Complete";
					resultAlignment = TextAnchor.MiddleLeft;
					showTryMultiplayer = true;
					showContinueTutorial = true;
					showReplay = false;
					showNextLevel = false;
				}
				else if (tutorialMission.SlotCount == 3 && TutorialMissionManager.Instance.IsModeCompleted(tutorialMission.SlotCount) && !LocalizationKeyProvider.Instance.IsFlagSet("ATCMC", 1, true))
				{
					titleKey = "TutorialChapter3Complete";
					resultKey = "TutorialChapter3Complete";
					resultAlignment = TextAnchor.MiddleLeft;
					showTryMultiplayer = true;
					showReplay = false;
					showNextLevel = false;
				}
			}
			break;
		}
		case MatchController2.GameMode2.MultiplayerMatch_Creation:
		case MatchController2.GameMode2.MultiplayerMatch_Join:
		case MatchController2.GameMode2.MultiplayerMatch_Replay:
		{
			MultiplayerMatch multiplayerMatch = this.match as MultiplayerMatch;
			showNextLevel = false;
			showRetry = false;
			showReplay = false;
			showRewatch = true;
			// Play-again is hidden for a MatchRecord. Rewatch is always offered, and the
			// watch-next-replay button is rechecked when buttons are applied.
			showPlayAgain = !(multiplayerMatch is MatchRecord);
			showWatchNextReplay = true;
			isRanked = multiplayerMatch.GetMatchType() == MultiplayerMatch.MatchType.Ranked;
			// A null result key hides the result label in every multiplayer case.
			resultKey = null;
			if (multiplayerMatch.HasSlot())
			{
				// A negative winnerSide marks a draw. This is the only branch where a slotted
				// match can reach the Draw outcome.
				if (winnerSide < 0)
				{
					outcome = Outcome.Draw;
				}
				// Difficulty is the score change from slot 1's view and is flipped for slot 2. For
				// example, Difficulty 12 shows "-12" in the Defeat color for slot 2, and zero
				// shows the italic "NoReward" text.
				int scoreChange = multiplayerMatch.Difficulty;
				int displayedScoreChange = scoreChange;
				if (multiplayerMatch.PlayerSlot == 2)
				{
					scoreChange *= -1;
					displayedScoreChange *= -1;
				}
				if (scoreChange == 0)
				{
					leagueScoreRewardLabel.SetFontStyle(FontStyle.Italic);
					leagueScoreRewardLabel.SetKey("NoReward", true);
					leagueScoreRewardLabelColorSetter.SetCategory("Draw");
				}
				else
				{
					leagueScoreRewardLabel.SetFontStyle(FontStyle.Normal);
					leagueScoreRewardLabel.SetRawText(NumberFormatter.FormatSigned(displayedScoreChange));
					leagueScoreRewardLabelColorSetter.SetCategory((displayedScoreChange <= 0) ? "Defeat" : "Victory");
				}
				// The base XP takes PlayerTwoScore for slot 1 and PlayerOneScore otherwise. It is
				// scaled by RatingMean on a win, RatingVolatility on a draw, and RatingDeviation
				// on a loss. For example, a base of 40 with a factor of 0.5 gives 20.
				float xp = ((multiplayerMatch.PlayerSlot != 1) ? multiplayerMatch.PlayerOneScore : multiplayerMatch.PlayerTwoScore);
				if (winnerSide == multiplayerMatch.PlayerSlot)
				{
					xp *= multiplayerMatch.RatingMean;
				}
				else if (winnerSide < 0)
				{
					xp *= multiplayerMatch.RatingVolatility;
				}
				else if (winnerSide != multiplayerMatch.PlayerSlot)
				{
					xp *= multiplayerMatch.RatingDeviation;
				}
				// Rounds the scaled value to the nearest whole number. A result of zero shows
				// "NoReward" instead of "+0".
				int xpReward = Mathf.RoundToInt(xp);
				if (xpReward == 0)
				{
					xpRewardLabel.SetFontStyle(FontStyle.Italic);
					xpRewardLabel.SetKey("NoReward", true);
					xpRewardLabelColorSetter.SetCategory("Draw");
				}
				else
				{
					xpRewardLabel.SetFontStyle(FontStyle.Normal);
					xpRewardLabel.SetRawText(NumberFormatter.FormatSigned(xpReward));
					xpRewardLabelColorSetter.SetCategory((xpReward <= 0) ? "Defeat" : "Victory");
				}
				showRewards = true;
				// A win keeps the default title. A loss may offer the tutorial. A draw switches
				// the title to "Draw".
				switch (outcome)
				{
				case Outcome.Victory:
					break;
				case Outcome.Defeat:
					if (!TutorialMissionManager.Instance.AllCompleted())
					{
						showContinueTutorial = true;
					}
					break;
				default:
					if (outcome == Outcome.Draw)
					{
						titleKey = "Draw";
					}
					break;
				}
			}
			else if (winnerSide > 0)
			{
				outcome = Outcome.Victory;
				string winnerName = ((winnerSide != 1) ? multiplayerMatch.Team2Name : multiplayerMatch.Team1Name);
				titleKey = "PlayerVictory";
				titleArgs = ListUtility.ToArray(winnerName);
			}
			else
			{
				outcome = Outcome.Draw;
				titleKey = "Draw";
			}
			break;
		}
		case MatchController2.GameMode2.Sandbox:
			showNextLevel = false;
			break;
		}
		// Format arguments are attached only when some were collected. The same pattern is used
		// for the result label.
		titleLabel.SetKey(titleKey, CollectionUtil.IsNullOrEmpty(titleArgs));
		if (!CollectionUtil.IsNullOrEmpty(titleArgs))
		{
			titleLabel.SetFormatArgs(titleArgs);
		}
		UiVisibility.SetVisible(resultGroup, showResultGroup, false, VisibilityMode.Animated);
		if (showResultGroup)
		{
			// The tip is only evaluated inside the result group, so hiding the group leaves the
			// tip label's state unchanged.
			bool hasResult = !StringUtil.IsNullOrEmpty(resultKey);
			resultLabel.SetVisible(hasResult);
			if (hasResult)
			{
				resultLabel.SetAlignment(resultAlignment);
				resultLabel.SetKey(resultKey, CollectionUtil.IsNullOrEmpty(resultArgs));
				if (!CollectionUtil.IsNullOrEmpty(resultArgs))
				{
					resultLabel.SetFormatArgs(resultArgs);
				}
			}
			bool hasTip = !StringUtil.IsNullOrEmpty(tipKey);
			tipLabel.SetVisible(hasTip);
			if (hasTip)
			{
				tipLabel.SetKey(tipKey, true);
			}
		}
		// XP shows whenever rewards were computed, score only for ranked matches. The progress
		// bars also need showProgress.
		UiVisibility.SetVisible(xpRewardGroup, showRewards, false, VisibilityMode.Animated);
		UiVisibility.SetVisible(scoreRewardGroup, showRewards && isRanked, false, VisibilityMode.Animated);
		UiVisibility.SetVisible(xpProgressGroup, showRewards && showProgress, false, VisibilityMode.Animated);
		UiVisibility.SetVisible(scoreProgressGroup, showRewards && showProgress && isRanked, false, VisibilityMode.Animated);
		// Outcome holds exactly one value, so exactly one of the three element sets ends up
		// visible.
		for (int i = 0; i < victoryElements.Length; i++)
		{
			UiVisibility.SetVisible(victoryElements[i], outcome == Outcome.Victory, false, VisibilityMode.Animated);
		}
		for (int j = 0; j < drawElements.Length; j++)
		{
			UiVisibility.SetVisible(drawElements[j], outcome == Outcome.Draw, false, VisibilityMode.Animated);
		}
		for (int k = 0; k < defeatElements.Length; k++)
		{
			UiVisibility.SetVisible(defeatElements[k], outcome == Outcome.Defeat, false, VisibilityMode.Animated);
		}
		nextLevelButton.SetVisible(showNextLevel);
		if (showNextLevel)
		{
			nextLevelButton.SetInteractable(nextMission.IsSelectable());
		}
		retryButton.SetVisible(showRetry);
		replayButton.SetVisible(showReplay);
		rewatchButton.SetVisible(showRewatch);
		playAgainMultiplayerButton.SetVisible(showPlayAgain);
		watchNextReplayButton.SetVisible(showWatchNextReplay);
		// The flag only allows the button. It stays visible only if the multiplayer screen has a
		// selected match to play next.
		if (showWatchNextReplay)
		{
			MultiplayerScreen multiplayerScreen = ServiceLocator.GetShared().GetService<MultiplayerScreen>();
			MultiplayerMatch nextReplay;
			watchNextReplayButton.SetVisible(multiplayerScreen.TryGetSelectedMatch(out nextReplay));
		}
		trySoloButton.SetVisible(showTrySolo);
		tryMultiplayerButton.SetVisible(showTryMultiplayer);
		continueTutorialButton.SetVisible(showContinueTutorial);
		campaignLeaderboardButton.SetVisible(showCampaignLeaderboard);
		closeButton.SetVisible(showClose);
		// Highlights one suggested action. Continue-tutorial wins when shown, then next level or
		// play again. Retry is highlighted only when neither next level nor continue-tutorial is
		// shown.
		retryButton.GetComponent<ColorCategorySetter>().SetCategory((showNextLevel || showContinueTutorial) ? regularButtonColorPrefix : highlightedButtonColorPrefix);
		nextLevelButton.GetComponent<ColorCategorySetter>().SetCategory(showContinueTutorial ? regularButtonColorPrefix : highlightedButtonColorPrefix);
		playAgainMultiplayerButton.GetComponent<ColorCategorySetter>().SetCategory(showContinueTutorial ? regularButtonColorPrefix : highlightedButtonColorPrefix);
		continueTutorialButton.GetComponent<ColorCategorySetter>().SetCategory(!showContinueTutorial ? regularButtonColorPrefix : highlightedButtonColorPrefix);
		// Records the real time at which the outcome was last filled in.
		LastUpdateTime = UnityEngine.Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Which of the victory, draw or defeat element sets is shown.
	/// </summary>
	private enum Outcome
	{
		Victory = 0,
		Draw = 1,
		Defeat = 2
	}
}
