/*
 * Fills a league progress panel from MatchResultReporter values: the league label, score text,
 * progress bar fill, and whether the max-league group and the promotion reward group are shown.
 * RefreshLeagueProgress does all of this in one pass and runs once from Start, after the base
 * Start.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LeagueProgressView: ActivatableBehaviour {

    [SerializeField]
    private Image progressBar;

    [SerializeField]
    private TextLabel leagueLabel;

    [SerializeField]
    private Text scoreLabel;

    [SerializeField]
    private RectTransform maxLeagueGroup;

    [SerializeField]
    private RectTransform leaguePromotionRewardGroup;

    [SerializeField]
    private TextLabel leaguePromotionRewardLabel;

    public void RefreshLeagueProgress() {
        int currentLeague = MatchResultReporter.Instance.GetDefaultLeague();

        leagueLabel.SetKey(string.Format("League{0}", currentLeague), true);

        int currentScore = MatchResultReporter.Instance.GetStartingElo();
        int minScore = MatchResultReporter.Instance.GetDemotionScore();
        int maxScore = MatchResultReporter.Instance.GetPromotionScore();
        // A negative promotion score switches on the max-league layout.
        bool isMaxLeague = maxScore < 0;

        UiVisibility.SetVisible(maxLeagueGroup, isMaxLeague, false, VisibilityMode.KEECNPGPKPJ);

        string scoreText = !isMaxLeague ? string.Format("{0}/{1}", currentScore, maxScore) : currentScore.ToString();

        TextUtil.SetText(scoreLabel, scoreText);

        float fillAmount = 1;
        int minScoreCalculation = minScore;
        int maxScoreCalculation = maxScore;

        if (isMaxLeague) {

            // Without a promotion score, the bar's upper bound comes from the safe demotion
            // threshold.
            maxScoreCalculation = MatchResultReporter.Instance.GetSafeDemotionThreshold();

        }

        // With demotion at 1000, promotion at 1400 and a score of 1200, the fill is 200 / 400 =
        // 0.5. The cast makes this a floating-point division.
        fillAmount = (float)(currentScore - minScoreCalculation) / (maxScoreCalculation - minScoreCalculation);

        TextUtil.SetFillAmount(progressBar, fillAmount);

        int maxLeague = MatchResultReporter.Instance.GetDefaultLeague2();
        // The next league's reward is looked up only when the current league equals
        // GetDefaultLeague2; otherwise it stays 0.
        int leaguePromotionRewardDiamondCount = currentLeague != maxLeague ? 0 : SharedConfigManager.Instance.GetLeagueRewardPoints(currentLeague + 1);
        bool showLeaguePromotionReward = !isMaxLeague && leaguePromotionRewardDiamondCount > 0;

        UiVisibility.SetVisible(leaguePromotionRewardGroup, showLeaguePromotionReward, false, VisibilityMode.KEECNPGPKPJ);

        if (showLeaguePromotionReward) {

            leaguePromotionRewardLabel.SetText(NumberFormatter.Format(leaguePromotionRewardDiamondCount));

        }
    }

    protected override void Start() {
        
		base.Start();
		
		RefreshLeagueProgress();

	}
}
