/*
 * Shows a campaign level in the mission list and starts it on click. BindMission sets a reward
 * badge for an uncleared last chapter level, a leaderboard button once the level is cleared, and a
 * locked tag when the campaign cannot start its slot count. The leaderboard button opens a ranking
 * for that level.
 */
using UnityEngine;

public class CampaignLevelButton : MissionItemBase<CampaignLevel>
{
    [SerializeField]
    private RectTransform rewardGroup;
    [SerializeField]
    private TextLabel rewardLabel;
    [SerializeField]
    private ActionButton leaderboardButton;
    [SerializeField]
    private RectTransform lockedTag;

    public override void OnClick()
    {
        base.OnClick();
        var model = GetModel() as CampaignLevel;
        MatchController2.Instance.PlayCampaignMission(model, true);
    }

    public override void BindMission(Mission mission, int row)
    {
        base.BindMission(mission, row);

        var model = GetModel() as CampaignLevel;
        var isCleared = GetModel().HasVictoryEntries();
        // Reward shows only on an uncleared last chapter level; with a chapter count of 10, only
        // level 10 qualifies.
        var isMaxRewardValue = (model.Level == SharedConfigManager.Instance.GameConfig.CampaignChapterLevelCount && !isCleared);
        UiVisibility.SetVisible(rewardGroup, isMaxRewardValue, false, VisibilityMode.Fade);
        if (isMaxRewardValue)
        {
            rewardLabel.SetText(NumberFormatter.Format(SharedConfigManager.Instance.GetCampaignChapterPoints(GetModel().SlotCount)));
        }
        leaderboardButton.SetVisible(isCleared);
        var modeMenu = ServiceLocator.GetInstance().Resolve<GameModeMenu>();
        var campaign = modeMenu.GetDataProvider() as CampaignManager;
        // The campaign manager is the mode menu's data provider; if it refuses this slot count,
        // the level shows locked.
        var isTaken = campaign.CanStartMatch(GetModel().SlotCount);
        UiVisibility.SetVisible(lockedTag, !isTaken, false, VisibilityMode.Fade);
        if (!isTaken)
        {
            // Locked levels hide the new tag at once instead of fading it.
            UiVisibility.SetVisibleInstant(newTag, false, VisibilityMode.Fade);
        }
    }

    #region LeaderboardButtonGroup
    public void OnLeaderboardButtonClick()
    {
        var model = GetModel() as CampaignLevel;
        var rankingItemId = GameServerController.Instance.GetRankingItemId(GetModel().GetVictorySide(), GetModel().SlotCount, model.Level);
        DialogSystem.GetInstance().ShowRanking(rankingItemId, null, true);
    }
    #endregion
}
