/*
 * Fills one row of a multiplayer match list from a MultiplayerMatch and handles the row's button
 * clicks. SetElementData runs first and, in stages, works out the outcome colours for both
 * players, the name and level labels, which buttons are shown or usable, and the alternating
 * background. It also stores requestedPlayerName, the opponent or first-team name, which the
 * delete and private-invitation buttons and CreatePrivateMatch read later. The click handlers pass
 * GetData() to MatchResultReporter, GameServerController, FeatureUnlockManager or
 * MatchController2. GetTooltipText builds a localized multi-line summary of the same match.
 */
using System;
using System.Text;
using Gladiabots;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerMatchUIListElement : LeaderboardRowBase<MultiplayerMatch>
{
    /// <summary>
    /// Static, so it is shared by every row. It is filled on the first row whose engine is outdated
    /// and reused after that.
    /// </summary>
    private static string cachedJoinTooltip;

    [SerializeField]
    private Image matchModeIcon;
    [SerializeField]
    private ColorCategorySetter backgroundColorSetter;
    [SerializeField]
    private ActionButton replayButton;
    [SerializeField]
    private ColorCategorySetter replayButtonColorSetter;
    [SerializeField]
    private ListElementBase replayButtonTooltip;
    [SerializeField]
    private ActionButton deployButton;
    [SerializeField]
    private ListElementBase deployButtonTooltip;
    [SerializeField]
    private ActionButton tournamentButton;
    [SerializeField]
    private ActionButton deleteButton;
    [SerializeField]
    private ActionButton privateInvitationButton;
    [SerializeField]
    private RectTransform privateInvitationLockIcon;
    [SerializeField]
    private ActionButton sandboxButton;
    [SerializeField]
    private RectTransform sandboxLockIcon;

    [SerializeField]
    private TextLabel leftPlayerNameLabel;
    [SerializeField]
    private Image leftPlayerIcon;
    [SerializeField]
    private ColorCategorySetter leftPlayerResultColorSetter;
    [SerializeField]
    private TextLabel rightPlayerNameLabel;
    [SerializeField]
    private Image rightPlayerIcon;
    [SerializeField]
    private ColorCategorySetter rightPlayerResultColorSetter;
    [SerializeField]
    private RectTransform savedTag;

    /// <summary>
    /// Set on each SetElementData call and read later by the click handlers. A null or empty value
    /// hides the private invitation button and shows the delete button.
    /// </summary>
    private string requestedPlayerName;
    
    #region Element data
    public override void SetElementData(MultiplayerMatch pData, int pElementIndex)
    {
        // Counts finished stages so the catch at the end can report where a NullReferenceException
        // happened. For example, step=3 means the failure came inside the outcome switch, and
        // step=2 means it came while reading the mode config, its icon or the outcome.
        int step = 0;
        try
        {
            base.SetElementData(pData, pElementIndex);
            step++;

            bool engineOutdated = GetData().IsEngineOutdated();
            step++;
            MultiplayerScreen multiplayerScreen = ServiceLocator.GetInstance().GetService<MultiplayerScreen>();

            GladiabotsGameConfig.MatchModeConfig modeConfig = SharedConfigManager.Instance.GameConfig.RequireMatchModeConfig(GetData().GetMode());
            matchModeIcon.sprite = modeConfig.Icon;

            MultiplayerMatch.MatchOutcome result = GetData().GetOutcome();

            bool canPlayReplay = true;
            bool pending = false;
            bool highlightReplay = false;
            step++;

            ColorPalette.ColorCategoriesConfig.ColorCategory leftColor = default;
            // Picks the left player's result colour. Unverified and Unresolved also turn off
            // replay, and Pending marks the row as not yet played. A Tie on an outdated engine
            // leaves leftColor at its default value.
            switch(result)
            {
                case MultiplayerMatch.MatchOutcome.Pending:
                    if(!engineOutdated && GetData().HasSlot())
                        leftColor = ColorPalette.ColorCategoriesConfig.ColorCategory.Common;
                    else
                        leftColor = ColorPalette.ColorCategoriesConfig.ColorCategory.Highlighted;
                    pending = true;
                    break;

                case MultiplayerMatch.MatchOutcome.Unverified:
                    canPlayReplay = false;
                    leftColor = ColorPalette.ColorCategoriesConfig.ColorCategory.Highlighted;
                    break;

                case MultiplayerMatch.MatchOutcome.Unresolved:
                    leftColor = ColorPalette.ColorCategoriesConfig.ColorCategory.Highlighted;
                    canPlayReplay = false;
                    break;

                case MultiplayerMatch.MatchOutcome.Won:
                    // The left side always shows team 1. So when PlayerSlot is 2, a Won outcome is
                    // painted as Failure on the left and Success on the right.
                    leftColor = GetData().PlayerSlot == 2 ? ColorPalette.ColorCategoriesConfig.ColorCategory.Failure : ColorPalette.ColorCategoriesConfig.ColorCategory.Success;
                    break;
                    
                case MultiplayerMatch.MatchOutcome.Lost:
                    leftColor = GetData().PlayerSlot == 2 ? ColorPalette.ColorCategoriesConfig.ColorCategory.Success : ColorPalette.ColorCategoriesConfig.ColorCategory.Failure;
                    break;

                case MultiplayerMatch.MatchOutcome.Abandoned:
                    leftColor = ColorPalette.ColorCategoriesConfig.ColorCategory.Neutral;
                    break;

                case MultiplayerMatch.MatchOutcome.Tie:
                    if(!engineOutdated)
                    {
                        leftColor = ColorPalette.ColorCategoriesConfig.ColorCategory.Common;
                        highlightReplay = true;
                    }
                    break;
            }

            step++;
            leftPlayerResultColorSetter.SetColorCategory(leftColor);
            ColorPalette.ColorCategoriesConfig.ColorCategory rightColor = leftColor;
            // The right colour mirrors the left only for Success and Failure. Every other
            // category, such as Highlighted or Neutral, is shown the same on both sides.
            switch(leftColor)
            {
                case ColorPalette.ColorCategoriesConfig.ColorCategory.Success:
                    rightColor = ColorPalette.ColorCategoriesConfig.ColorCategory.Failure;
                    break;
                case ColorPalette.ColorCategoriesConfig.ColorCategory.Failure:
                    rightColor = ColorPalette.ColorCategoriesConfig.ColorCategory.Success;
                    break;
            }
            rightPlayerResultColorSetter.SetColorCategory(rightColor);

            step++;
            requestedPlayerName = null;
            // In Player scope with a slot, the name kept is the opponent's: slot 1 keeps Team2Name
            // and any other slot keeps Team1Name. A pending MatchRecord2 keeps null. Without a
            // slot, or in any other scope, Team1Name is kept.
            if(GetData().HasSlot() && multiplayerScreen.SelectedMatchScope == MultiplayerMatch.MatchScope.Player)
            {
                if(!(GetData() is MatchRecord2) || !pending)
                {
                    requestedPlayerName = GetData().PlayerSlot != 1 ? GetData().Team1Name : GetData().Team2Name;
                }
            }
            else
            {
                requestedPlayerName = GetData().Team1Name;
            }

            // A score of zero or less is shown as "?". A non-zero Difficulty is appended through
            // GetAbsoluteEloChangeString, with the right side getting the negated value. For
            // example, Difficulty 20 gives the string for 20 on the left and the string for -20 on
            // the right.
            string level = GetData().PlayerOneScore <= 0 ? "?" : GetData().PlayerOneScore.ToString();
            if (GetData().Difficulty != 0)
            {
                level = string.Format("{0}{1}", level, NumberFormatter.GetAbsoluteEloChangeString(GetData().Difficulty));
            }
            if(!StringUtil.IsStringNullOrEmpty(GetData().Team1Name))
            {
                leftPlayerNameLabel.SetLocalizedKey("PlayerLabel_Left", true);
                leftPlayerNameLabel.SetParameters(new string[] { GetData().Team1Name, level });
            }
            else
            {
                leftPlayerNameLabel.SetLocalizedKey("PlayerLabel_WaitingForLocalPlayerCommit", true);
            }
            UnityEngine.Color leftPlayerNameLabelColor = Color.white;
            // Team1Score is read as a guild ID here. A positive value looks up the colour category
            // "Guild{id}", for example "Guild3", and overwrites the white default through the ref
            // parameter.
            int leftPlayerGuildID = GetData().Team1Score;
            if (leftPlayerGuildID > 0)
                AccessibilityService.GetInstance().GetColorCategory(string.Format("Guild{0}", leftPlayerGuildID), ref leftPlayerNameLabelColor, true);
            leftPlayerNameLabel.SetColor(leftPlayerNameLabelColor, true);

            leftPlayerIcon.sprite = MatchResultReporter.Instance.GetPlayerIconSpriteOrDefault(GetData().Team1Icon);

            string rightPlayerLevel = GetData().PlayerTwoScore <= 0 ? "?" : GetData().PlayerTwoScore.ToString();
            if (GetData().Difficulty != 0)
            {
                rightPlayerLevel = string.Format("{0}{1}", rightPlayerLevel, NumberFormatter.GetAbsoluteEloChangeString(-GetData().Difficulty));
            }

            if(!StringUtil.IsStringNullOrEmpty(GetData().Team2Name))
            {
                rightPlayerNameLabel.SetLocalizedKey("PlayerLabel_Right", true);
                rightPlayerNameLabel.SetParameters(new string[] { GetData().Team2Name, rightPlayerLevel });
            }
            else
            {
                rightPlayerNameLabel.SetLocalizedKey("PlayerLabel_WaitingForLocalPlayerCommit", true);
            }
            UnityEngine.Color rightPlayerNameLabelColor = Color.white;
            int rightPlayerGuildID = GetData().Team2Score;
            if (rightPlayerGuildID > 0)
                AccessibilityService.GetInstance().GetColorCategory(string.Format("Guild{0}", rightPlayerGuildID), ref rightPlayerNameLabelColor, true);
            rightPlayerNameLabel.SetColor(rightPlayerNameLabelColor, true);

            rightPlayerIcon.sprite = MatchResultReporter.Instance.GetPlayerIconSpriteOrDefault(GetData().Team2Icon);

            step++;
            UiVisibility.SetVisibility(savedTag, GetData().WinRecorded, false, VisibilityMode.Animated);
            // Deploy and replay are shown one at a time: deploy only while pending, replay
            // otherwise. Both turn unusable when the engine is outdated, and replay also turns
            // unusable for unverified or unresolved results.
            deployButton.SetVisibility(pending);
            replayButton.SetVisibility(!pending);
            replayButtonColorSetter.SetType(highlightReplay ? "SpecialButton" : "Button");
            deployButton.SetInteractability(!engineOutdated);
            replayButton.SetInteractability(!engineOutdated && canPlayReplay);

            string replayButtonTooltipString = null;
            if(engineOutdated)
            {
                // The message is prefixed with two line breaks so it sits below any other tooltip
                // text.
                if(StringUtil.IsStringNullOrEmpty(cachedJoinTooltip))
                {
                    cachedJoinTooltip = string.Format("\n\n{0}", LanguageManager.Instance.GetText("Multiplayer", "InvalidResolutionEngineVersionError_Message", new string[0]));
                }
                replayButtonTooltipString = cachedJoinTooltip;
            }
            // Passing null when the engine is current clears a warning left over from a previous
            // use of this row.
            deployButtonTooltip.SetText(replayButtonTooltipString);
            replayButtonTooltip.SetText(replayButtonTooltipString);

            step++;
            tournamentButton.SetVisibility(GetData() is MatchRecord);
            // Delete is shown when there is no name to invite, or for a MatchRecord2 that is
            // pending or cannot be replayed. It stays unclickable for MatchRecord and
            // RankedMatchEntity data.
            deleteButton.SetVisibility(StringUtil.IsStringNullOrEmpty(requestedPlayerName) || (GetData() is MatchRecord2 && (pending || !canPlayReplay)));
            deleteButton.SetInteractability(!(GetData() is MatchRecord || GetData() is RankedMatchEntity));
            bool showPrivateInvitationButton = !StringUtil.IsStringNullOrEmpty(requestedPlayerName);
            privateInvitationButton.SetVisibility(showPrivateInvitationButton);
            // The lock icon appears only over a visible invitation button while private matches
            // are still locked. The button itself stays clickable so the gate can be shown.
            UiVisibility.SetVisibility(privateInvitationLockIcon, showPrivateInvitationButton && !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.PrivateMatches), false, VisibilityMode.Animated);

            step++;
            Mission mission = GetData().GetMission(false);
            // A sandbox rematch needs a mission that generates its map on launch, a non-negative
            // GameSetIndex and a match that is no longer pending. OnSandboxButtonClick reuses that
            // index.
            bool canCreateRematch = mission != null && mission.GenerateMapOnLaunch && GetData().GameSetIndex >= 0 && !pending;
            sandboxButton.SetInteractability(canCreateRematch);
            UiVisibility.SetVisibility(sandboxLockIcon, canCreateRematch && !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.SandboxMode), false, VisibilityMode.Animated);

            step++;
            // Alternates by index: even rows such as 0 and 2 get Common, and odd rows get Neutral.
            backgroundColorSetter.SetColorCategory(pElementIndex % 2 == 0 ? ColorPalette.ColorCategoriesConfig.ColorCategory.Common : ColorPalette.ColorCategoriesConfig.ColorCategory.Neutral);
        }
        catch(NullReferenceException e)
        {
            // Rethrows with the stage count in the message and keeps the original exception as the
            // inner exception.
            throw new NullReferenceException(string.Format("MultiplayerMatchUIListElement.SetElementData > step={0}", step), e);
        }
    }

    /// <summary>
    /// Returns "?" when the row has no data, before any builder is taken from StringBuilderPool.
    /// Each localized line is optional except the match ID.
    /// </summary>
    public string GetTooltipText()
    {
        if(GetData() == null)
        {
            return "?";
        }

        StringBuilder title = StringBuilderPool.GetTemp();
        if(GetData().LastPlayedTime > 0)
        {
            // LastPlayedTime is treated as a Unix timestamp and shown in the device's local time.
            // The format string comes from localization, so the date layout follows the chosen
            // language.
            DateTime dateTime = UnixTimeConverter.Timestamp2Datetime(GetData().LastPlayedTime);
            DateTime localTime = dateTime.ToLocalTime();
            string dateStr = localTime.ToString(LanguageManager.Instance.GetText("Common", "DateTimeFormat", new string[0]));
            title.Append(LanguageManager.Instance.GetText("Multiplayer", "MatchTooltipDescription_JoinTime", new string[] { dateStr }));
            title.AppendLine();
        }

        title.Append(LanguageManager.Instance.GetText("Multiplayer", "MatchTooltipDescription_MatchID", new string[] { GetData().ID.ToString() }));
        title.AppendLine();

        Mission mission = GetData().GetMission(false);
        if(mission != null)
        {
            title.Append(LanguageManager.Instance.GetText("Multiplayer", "MatchTooltipDescription_Map", new string[] { LanguageManager.Instance.GetText("Multiplayer/Mission", mission.Name, new string[0]) }));
            title.AppendLine();
        }

        // The seed line appears only for an index above zero. SetElementData instead accepts zero
        // when deciding whether a rematch is possible.
        if(GetData().GameSetIndex > 0)
        {
            title.Append(LanguageManager.Instance.GetText("Multiplayer", "MatchTooltipDescription_MapGenerationSeed", new string[] { GetData().GameSetIndex.ToString() }));
            title.AppendLine();
        }

        // The pooled builder is passed to ToStringAndFree, so it must not be used after this line.
        return StringUtil.ToStringAndFree(title);
    }

    public string GetDetailedTooltipText()
    {
        return GetTooltipText();
    }
    #endregion

    public void OnReplayButtonClick()
    {
        // Replay goes through the match's own PushToServer, with both flags set to true.
        GetData().PushToServer(true, true);
    }

    public void OnDeployButtonClick()
    {
        // Joining is passed as a callback, so it runs only when StartRankedMatch invokes it, with
        // this row's data at that time.
        MatchResultReporter.Instance.StartRankedMatch(GetData(), GetData().MissionId, GetData().GetMode(), () => { JoinMatch(); });
    }

    public void OnDeleteButtonClick()
    {
        MatchResultReporter.Instance.RemoveMatch(GetData(), null);
    }

    private void JoinMatch()
    {
        MatchResultReporter.Instance.JoinMultiplayerMatch(GetData(), false);
    }

    public void OnTournamentButtonClick()
    {
        // Builds a server URL from the match ID. It opens with the selected tournament's name, so
        // a tournament must be selected on MultiplayerScreen when this is clicked.
        string url = GameServerController.Instance.GetUrl(string.Format("match?matchID={0}", GetData().ID));
        MultiplayerScreen multiplayerScreen = ServiceLocator.GetInstance().GetService<MultiplayerScreen>();
        GameServerController.Instance.OpenWithAuthentication(url, multiplayerScreen.SelectedTournament.Name, true);
    }

    public void OnPrivateInvitationButtonClick()
    {
        // CreatePrivateMatch runs only if the gate invokes the callback. The gate is also where a
        // locked feature is handled.
        FeatureUnlockManager.Instance.ShowPrivateMatchesGate(IapService.UnlockSource.MultiplayerMatch_PrivateInvitationButton, () => CreatePrivateMatch());
    }

    private void CreatePrivateMatch()
    {
        MultiplayerScreen multiplayerScreen = ServiceLocator.GetInstance().GetService<MultiplayerScreen>();
        // Invites requestedPlayerName, as worked out in SetElementData, to a private match in the
        // same mode as this row.
        MatchResultReporter.Instance.CreateMatch(MultiplayerMatch.MatchType.Private, GetData().GetMode(), requestedPlayerName, -1, true, true, true);
    }

    public void OnSandboxButtonClick()
    {
        // Returns silently when no mission is found. The button is usually not interactable then,
        // because the rematch check in SetElementData also requires a mission.
        Mission mission = GetData().GetMission(false);
        if(mission == null)
        {
            return;
        }

        MatchController2.VictoryCondition victoryCondition = mission.Victory;
        // The sandbox mission is looked up by the match's victory condition. The map is then
        // rebuilt from this row's GameSetIndex, so the rematch uses the same generated map.
        SandboxMission sandboxMission = SandboxMissionManager.Instance.FindUnlockedLookup(victoryCondition);
        MatchController2.Instance.PlaySandboxMissionFromMap(sandboxMission, true, GetData().GameSetIndex);
    }
}
