/*
 * Rows for lists of save items and campaign chapters. Clicking a save row passes its item to the
 * multiplayer screen. Chapter rows ask the campaign manager, taken from the game mode menu's data
 * provider, whether to show the new tag, the reward and the leaderboard button.
 */
using UnityEngine;

public class ChapterRowView : ListViewBase<SaveItem>
{
	public ChapterRowView()
	{
	}
}
public class PlayerRowView : ItemViewBase<SaveItem>
{
	[SerializeField]
	private TextLabel nameLabel;
	[SerializeField]
	private RectTransform newTag;
	public override void Bind(SaveItem item, int index)
	{
		base.Bind(item, index);
		nameLabel.SetText(GetData().Name);
		// The new tag appears only for items reporting themselves unlockable.
		UiVisibility.SetVisible(newTag, GetData().IsUnlockable(), false, VisibilityMode.Animated);
	}
	protected override void OnClick()
	{
		base.OnClick();
		MultiplayerScreen multiplayerScreen = ServiceLocator.GetInstance().Get<MultiplayerScreen>();
		multiplayerScreen.SelectTournament(GetData(), true);
	}
	public PlayerRowView()
	{
	}
}
public class ChapterRewardView : ChapterListItem
{
	[SerializeField]
	private RectTransform rewardGroup;
	[SerializeField]
	private TextLabel rewardLabel;
	[SerializeField]
	private ActionButton leaderboardButton;
	protected override bool ShouldShowNewTag()
	{
		GameModeMenu gameModeMenu = ServiceLocator.GetInstance().Get<GameModeMenu>();
		CampaignManager campaignManager = (gameModeMenu.GetDataProvider() as CampaignManager);
		bool flag = campaignManager.CanStartMatch(GetData());
		// Both the campaign's start check and the inherited rule must pass.
		return flag && base.ShouldShowNewTag();
	}
	public override void Bind(int chapter, int index)
	{
		base.Bind(chapter, index);
		GameModeMenu gameModeMenu = ServiceLocator.GetInstance().Get<GameModeMenu>();
		CampaignManager campaignManager = (gameModeMenu.GetDataProvider() as CampaignManager);
		bool flag = campaignManager.IsModeCompleted(GetData());
		bool num = campaignManager.IsModeAvailable(GetData());
		// Rewards show only for available, uncompleted chapters; a completed chapter hides the
		// reward but shows the leaderboard button.
		bool flag2 = num && !campaignManager.IsModeCompleted(GetData());
		UiVisibility.SetVisible(rewardGroup, flag2, false, VisibilityMode.Animated);
		if (flag2)
		{
			// The amount comes from shared config, per chapter.
			rewardLabel.SetText(NumberFormatter.Format(SharedConfigManager.Instance.GetCampaignChapterPoints(GetData())));
		}
		leaderboardButton.SetVisible(flag);
	}
	public ChapterRewardView()
	{
	}
	protected override void UpdateChapterLabel()
	{
		// The chapter number is the label's single format argument.
		chapterLabel.SetFormatArgs(new string[] { GetData().ToString() });
	}
}
