/*
 * Shows the player's league level, points progress toward the next level and any level-up reward,
 * refreshing on Start or whenever RefreshDefaultProgress is called. The other classes form a
 * string list of quality options: each item marks the current Unity quality level and applies its
 * own index as the quality level when closed.
 */
using UnityEngine;

public class LevelProgressPanel : ActivatableBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image progressBar;
    [SerializeField]
    private TextLabel levelLabel;
    [SerializeField]
    private UnityEngine.UI.Text scoreLabel;

    [SerializeField]
    private UnityEngine.RectTransform progressGroup;
    [SerializeField]
    private UnityEngine.RectTransform maxLevelGroup;
    [SerializeField]
    private UnityEngine.RectTransform levelUpRewardGroup;
    [SerializeField]
    private TextLabel levelUpRewardLabel;

    protected override void Start()
    {
        base.Start();
        RefreshDefaultProgress();
    }

    public void RefreshDefaultProgress()
    {
        int level = MatchResultReporter.Instance.GetLeagueLevel();
        levelLabel.SetParameters(new string[] { level.ToString() });

        int levelStart = MatchResultReporter.Instance.GetLevelStartPoints();
        int nextLevel = MatchResultReporter.Instance.GetLevelEndPoints();
        // A non-positive end-points value means the top level. The bar then stays full and the
        // score text is left as it was.
        bool isMaxLevel = nextLevel <= 0;

        UiVisibility.SetVisible(progressGroup, !isMaxLevel, false, VisibilityMode.Deactivate);
        UiVisibility.SetVisible(maxLevelGroup, isMaxLevel, false, VisibilityMode.Deactivate);

        float progress = 1f;
        if (!isMaxLevel)
        {
            int points = MatchResultReporter.Instance.GetSavedLeaguePoints();
            TextUtil.SetText(scoreLabel, string.Format("{0}/{1}", points - levelStart, nextLevel - levelStart));
            // Points are measured from the level's start. For example, start 100, end 300 and
            // points 150 give "50/200" and a fill of 0.25.
            progress = (points - levelStart) / (float)(nextLevel - levelStart);
        }
        TextUtil.SetFillAmount(progressBar, progress);

        // The reward belongs to the next level, so it is hidden at the top level or when the
        // reward is zero or less.
        int reward = SharedConfigManager.Instance.GetLevelUpUnlockPoints(level + 1);
        bool showReward = !isMaxLevel && reward > 0;
        UiVisibility.SetVisible(levelUpRewardGroup, showReward, false, VisibilityMode.Deactivate);
        if (showReward)
        {
            levelUpRewardLabel.SetText(NumberFormatter.FormatNumber(reward));
        }
    }
}
public class StringOption : ListViewBase<string>
{
}

public class QualityOptionItem : ItemViewBase<string>
{
    [SerializeField]
    protected TextLabel qualityNameLabel;

    public override void BindQualityOption(string item, int index)
    {
        base.BindQualityOption(item, index);

        qualityNameLabel.SetKey(base.GetItem(), true);
        // The item's list position is compared directly with the active quality level index.
        advancedToggle.SetIsOn(index == UnityEngine.QualitySettings.GetQualityLevel());
    }

    protected override void ApplyQualityOnClose()
    {
        base.ApplyQualityOnClose();
        // Closing applies this item's list index as the new quality level.
        UnityEngine.QualitySettings.SetQualityLevel(base.GetIndex());
    }
}
