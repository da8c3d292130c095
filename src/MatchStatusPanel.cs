/*
 * Fills a status panel from values read off PageCache: a name label that is shown only when its
 * cached string is non-empty, an icon sprite picked by the cached icon id, a name colour, and two
 * "#N" rank labels. Start runs the refresh once after the base setup, and calling
 * RefreshGuildStatus again re-reads the cache.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchStatusPanel : ActivatableBehaviour
{
	public void RefreshGuildStatus()
	{
		string text = PageCache.Instance.GetString("?");
		bool flag = !StringUtil.IsNullOrEmpty(text);
		((ActivatableBehaviour)this.playerNameLabel).SetActive(flag);
		if (flag)
		{
			this.playerNameLabel.SetText(text, new object[0]);
		}
		this.playerIcon.sprite = MatchResultReporter.Instance.GetPlayerIconSpriteOrDefault(PageCache.Instance.GetPlayerIconId());
		Color color = Color.white;
		int num = PageCache.Instance.GetPlayerColorIndex();
		// An index of 0 or below keeps white; an index of 3 asks AccessibilityService for the key
		// "Guild3".
		if (num > 0)
		{
			AccessibilityService.GetInstance().TryGetColor(string.Format("Guild{0}", num), ref color, true);
		}
		// The colour is set even when the label was just hidden.
		this.playerNameLabel.SetColor(color, true);
		int num2 = PageCache.Instance.GetGameRound();
		// A round of 0 or below shows "#?", while 7 shows "#7"; the level label below follows the
		// same rule.
		string text2 = ((num2 <= 0) ? "?" : num2.ToString());
		this.globalRankLabel.SetText("#{0}", new object[]
		{
			text2
		});
		int num3 = PageCache.Instance.GetLastLevel();
		string text3 = ((num3 <= 0) ? "?" : num3.ToString());
		this.leagueRankLabel.SetText("#{0}", new object[]
		{
			text3
		});
	}

	protected override void Start()
	{
		base.Start();
		this.RefreshGuildStatus();
	}

	[SerializeField]
	private TextLabel playerNameLabel;

	[SerializeField]
	private Image playerIcon;

	[SerializeField]
	private TextLabel globalRankLabel;

	[SerializeField]
	private TextLabel leagueRankLabel;
}
