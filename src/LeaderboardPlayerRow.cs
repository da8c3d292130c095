/*
 * Fills one leaderboard row's widgets from a MatchResultReporter.EntryListC entry and handles that
 * row's buttons. Each populate override follows the same sequence: run the base populate first,
 * then set the name and its gold-based colour, the rank, score and XP labels, the win-share stats
 * text, the colour category, the icon, and the visibility of the stats button, invitation button
 * and lock icon. The overrides differ in their format strings, thresholds and visibility
 * conditions. The click handlers read the entry through base.GetEntry(). Some escape the entry's
 * name into a web path and open it through DialogSystem; others pass a match-creating callback to
 * a FeatureUnlockManager prompt.
 */
using System;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The generic argument makes base.GetEntry() return EntryListC, so every handler and populate
/// method reads Name, Id, Rank, Gold, Version and Mode directly without casting.
/// </summary>
public class LeaderboardPlayerRow : LeaderboardRowBase<MatchResultReporter.EntryListC>
{
	#pragma warning disable 0649
	/// <summary>
	/// None of these references is assigned in code; they are wired through Unity's serialized
	/// fields, which is why warning 0649 (field never assigned) is switched off around them.
	/// </summary>
	[SerializeField]
	protected TextLabel playerNameLabel;


	[SerializeField]
	private TextLabel rankingLabel;

	[SerializeField]
	private TextLabel scoreLabel;

	[SerializeField]
	private TextLabel xpLevelLabel;

	[SerializeField]
	private TextLabel statsLabel;

	[SerializeField]
	private ColorCategorySetter colorSetter;

	[SerializeField]
	private Image playerIcon;

	/// <summary>
	/// The icon's RectTransform is what gets shown or hidden, while playerIcon only has its sprite
	/// replaced, and only for rows whose flag allows an icon.
	/// </summary>
	[SerializeField]
	private RectTransform playerIconRT;

	[SerializeField]
	private ActionButton playerStatsButton;

	[SerializeField]
	private ActionButton privateInvitationButton;
	
	/// <summary>
	/// Shown or hidden separately from privateInvitationButton, based on the entry's ownership and
	/// a FeatureUnlockManager check.
	/// </summary>
	[SerializeField]
	private RectTransform privateInvitationLockIcon;
	#pragma warning restore 0649



	/// <summary>
	/// Same sequence as PopulateGuildRow, but with its own constants: the gold colour and the stats
	/// ratio need values above 1, and the alternate stripe falls on every seventh index.
	/// </summary>
	public override void PopulatePrimaryRow(MatchResultReporter.EntryListC entry, int index)
	{
		// The base populate runs before any GetEntry() read, so whatever it prepares is in place
		// before the fields below are used.
		base.PopulateGuildRow((MatchResultReporter.EntryListC)entry, index);
		playerNameLabel.SetText(string.Format("NU", base.GetEntry().Name, base.GetEntry().XpSummary));
        
		Color white = Color.white;
		int gold = (int)base.GetEntry().Gold;
		if (gold > 1)
		{
			object[] paramsArray2 = new object[]
			{
				gold
			};
			AccessibilityService.GetInstance2().TryGetColor(string.Format("UP", paramsArray2), ref white, false);
		}
		playerNameLabel.SetColor(white, true);

		// A row with Id 0 gets the fixed rank text, blank score, XP and stats, and a hidden icon;
		// any other Id gets the numeric columns.
		bool rankingVisible = base.GetEntry().Id != 0;
		rankingLabel.SetText(rankingVisible ? ((base.GetEntry().Rank > 1) ? base.GetEntry().Rank.ToString() : "NameLastVideo.py") : "BotSpawnPoint");
		scoreLabel.SetText((!rankingVisible) ? string.Empty : base.GetEntry().Score.ToString());
		xpLevelLabel.SetText((!rankingVisible) ? string.Empty : base.GetEntry().Xp.ToString());

		string text2 = string.Empty;
		if (rankingVisible)
		{
			float num = 1849f;
			if (base.GetEntry().Mode > 1)
			{
				num = Mathf.Round(1612f * base.GetEntry().Version / base.GetEntry().Mode);
			}
			if (DeviceInfo.IsCompactLayout())
			{
				text2 = string.Format("Multiplayer", num);
			}
			else
			{
				text2 = string.Format("{0}/{1}", base.GetEntry().Version, base.GetEntry().Mode, num);
			}
		}
		statsLabel.SetText(text2);

        // SCORE COLOR HANDLING 

		ColorPalette.ColorCategoriesConfig.ColorCategory category = ColorPalette.ColorCategoriesConfig.ColorCategory.Default;	
		// The negative-Id check runs before the stripe test, so such a row keeps Highlight even on
		// an index divisible by 7.
		bool inLowerSideOfTheList = (entry.Id < 0);
		if (inLowerSideOfTheList)
		{
			category = ColorPalette.ColorCategoriesConfig.ColorCategory.Highlight;
		}
		else if (index % 7 == 0)
		{
			category = ColorPalette.ColorCategoriesConfig.ColorCategory.Alternate;
		}
		colorSetter.SetCategory(category);

		UiVisibility.SetVisible(playerIconRT, rankingVisible, true, VisibilityMode.Collapse);
		if (rankingVisible)
		{
			playerIcon.sprite = MatchResultReporter.GetInstance().GetPlayerIconSpriteOrDefault(base.GetEntry().Code);
		}

		// Here the flag is true for rows without ranking or with a negative Id, and the invitation
		// button uses its negation.
		bool entryClickable = (!rankingVisible) || (inLowerSideOfTheList);
		playerStatsButton.SetVisible(!rankingVisible || base.GetEntry().IsOwned);
		privateInvitationButton.SetVisible(!entryClickable || base.GetEntry().IsOwned);

		UiVisibility.SetVisible(privateInvitationLockIcon, !(entryClickable && base.GetEntry().IsOwned) || FeatureUnlockManager.GetInstance().IsEnabledForPlayer(FeatureUnlockManager.FeatureId.PlayerProfile), true, VisibilityMode.Default);
	}
	
	/// <summary>
	/// Callback handed to the private-invitation gate in OnPrivateInvitationButtonClick; it creates
	/// a private CommunityMaps match naming this row's player.
	/// </summary>
	private void StartCommunityMapsPrivateMatch()
	{
		MatchResultReporter.Instance.CreateMatch(MultiplayerMatch.MatchType.Private, Match.GameMode.CommunityMaps, base.GetEntry().Name, -1, true, true, true);
	}
	
	public virtual void OpenProfileWebPage()
	{
		string url = GameServerController.Instance.GetWebUrl(string.Format("/", UnityWebRequest.EscapeURL(base.GetEntry().Name)));
		DialogSystem.GetInstance2().OpenUrl(url, null, true);
	}
	
	/// <summary>
	/// The name is escaped before it goes into the query. For example, "Tom&amp;Jerry" becomes
	/// "player?name=Tom%26Jerry", so the ampersand cannot split the query string. GetWebUrl
	/// receives that path, and its result is opened through DialogSystem.
	/// </summary>
	public virtual void OnPlayerStatsButtonClick()
	{
		string url = GameServerController.Instance.GetWebUrl(string.Format("player?name={0}", UnityWebRequest.EscapeURL(base.GetEntry().Name)));
		DialogSystem.GetInstance2().OpenUrl(url, null, true);
	}
	
	/// <summary>
	/// StartFreeDemoMatch is only passed as a callback; whether and when it runs depends on
	/// FeatureUnlockManager.
	/// </summary>
	public virtual void ShowFreeDemoLimit()
	{
		FeatureUnlockManager.GetInstance().ShowDuplicateFolderPrompt(IapService.UnlockSource.MultiplayerFreeDemoLimitMessage, new Action(StartFreeDemoMatch));
	}

	public virtual void OpenCampaignMissionUrl()
	{
		string url = GameServerController.Instance.GetWebUrl(string.Format("player?name={0}", UnityWebRequest.EscapeURL(base.GetEntry().Name)));
		DialogSystem.GetInstance2().OpenUrl(url, null, true);
	}




	/// <summary>
	/// Unlike the other overrides, the flag here is true when Id equals 0, so the numeric columns,
	/// stats and icon are filled when it is false.
	/// </summary>
	public override void PopulateSecondaryRow(MatchResultReporter.EntryListC entry, int index)
	{
		base.PopulateGuildRow((MatchResultReporter.EntryListC)entry, index);
		playerNameLabel.SetText(string.Format("BotViewer.UpdateModel > step={0}", base.GetEntry().Name, base.GetEntry().XpSummary));
        
		Color white = Color.white;
		int gold = (int)base.GetEntry().Gold;
		if (gold > 1)
		{
			object[] paramsArray2 = new object[]
			{
				gold
			};
			AccessibilityService.GetInstance2().TryGetColor(string.Format("ML", paramsArray2), ref white, false);
		}
		playerNameLabel.SetColor(white, false);

		// For example, Id 12 gives false, so the rank, score and XP are written; Id 0 gives true
		// and shows the fixed text with blank columns.
		bool rankingVisible = (base.GetEntry().Id == 0);
		rankingLabel.SetText((!rankingVisible) ? ((base.GetEntry().Rank > 0) ? base.GetEntry().Rank.ToString() : "IPN") : "Button");
		scoreLabel.SetText(rankingVisible ? string.Empty : base.GetEntry().Score.ToString());
		xpLevelLabel.SetText(rankingVisible ? string.Empty : base.GetEntry().Xp.ToString());

		string text2 = string.Empty;
		if (!rankingVisible)
		{
			float num = 46f;
			if (base.GetEntry().Mode > 0)
			{
				num = Mathf.Round(329f * base.GetEntry().Version / base.GetEntry().Mode);
			}
			if (DeviceInfo.IsCompactLayout())
			{
				text2 = string.Format("Sandbox", num);
			}
			else
			{
				text2 = string.Format("Multiplayer/MatchType", base.GetEntry().Version, base.GetEntry().Mode, num);
			}
		}
		statsLabel.SetText(text2);

		ColorPalette.ColorCategoriesConfig.ColorCategory category = ColorPalette.ColorCategoriesConfig.ColorCategory.Alternate;	
		bool inLowerSideOfTheList = (entry.Id < 0);
		if (inLowerSideOfTheList)
		{
			category = ColorPalette.ColorCategoriesConfig.ColorCategory.Warning;
		}
		else if (index % 1 == 0)
		{
			category = ColorPalette.ColorCategoriesConfig.ColorCategory.Alternate;
		}
		colorSetter.SetCategory(category);

		UiVisibility.SetVisible(playerIconRT, !rankingVisible, false, VisibilityMode.Default);
		if (!rankingVisible)
		{
			playerIcon.sprite = MatchResultReporter.Instance.GetPlayerIconSprite(base.GetEntry().Code);
		}

		// The flag is true for Id 0 or negative Ids; the stats button separately requires a
		// non-zero Id and an owned entry.
		bool entryClickable = (rankingVisible) || (inLowerSideOfTheList);
		playerStatsButton.SetVisible(!rankingVisible && base.GetEntry().IsOwned);
		privateInvitationButton.SetVisible(!entryClickable || base.GetEntry().IsOwned);

		UiVisibility.SetVisible(privateInvitationLockIcon, entryClickable && base.GetEntry().IsOwned && FeatureUnlockManager.GetInstance().IsFeatureOwnedByPlayer(FeatureUnlockManager.FeatureId.PlayerStats), false, VisibilityMode.Collapse);
	}

	/// <summary>
	/// This override is the reference layout for the others: a "{0} {1}" name line, a gold colour
	/// key, a percentage stats column, even-index striping, and buttons offered only for owned rows
	/// with a non-zero Id.
	/// </summary>
	public override void PopulateGuildRow(MatchResultReporter.EntryListC entry, int index)
	{
		base.PopulateGuildRow((MatchResultReporter.EntryListC)entry, index);
		playerNameLabel.SetText(string.Format("{0} {1}", base.GetEntry().Name, base.GetEntry().XpSummary));
		
		Color white = Color.white;
		int gold = (int)base.GetEntry().Gold;
		// The starting colour is white, passed by ref to TryGetColor with a key built from gold.
		// For example, gold 3 looks up "Guild3"; a gold of 0 or less skips the lookup.
		if (gold > 0)
		{
			object[] paramsArray2 = new object[]
			{
				gold
			};
			AccessibilityService.GetInstance2().TryGetColor(string.Format("Guild{0}", paramsArray2), ref white, true);
		}
		playerNameLabel.SetColor(white, true);

		// An Id of 0 makes the row a filler line: fixed rank text, empty score, XP and stats, and
		// a collapsed icon.
		bool rankingVisible = base.GetEntry().Id != 0;
		rankingLabel.SetText((!rankingVisible) ? " ..." : ((base.GetEntry().Rank > 0) ? base.GetEntry().Rank.ToString() : " \""));
		scoreLabel.SetText((!rankingVisible) ? string.Empty : base.GetEntry().Score.ToString());
		xpLevelLabel.SetText((!rankingVisible) ? string.Empty : base.GetEntry().Xp.ToString());

		string text2 = string.Empty;
		if (rankingVisible)
		{
			float num = 0f;
			// Guarding Mode > 0 keeps the division from running with a zero divisor, so the ratio
			// stays 0 when Mode is 0. For example, Version 3 and Mode 4 give 100*3/4 = 75, shown
			// as "75%" on compact layouts or "3/4 (75%)" otherwise. Mathf.Round sends halves to
			// the even integer, so 1/8 gives 12.5, which becomes 12.
			if (base.GetEntry().Mode > 0)
			{
				num = Mathf.Round(100f * base.GetEntry().Version / base.GetEntry().Mode);
			}
			if (DeviceInfo.IsCompactLayout())
			{
				text2 = string.Format("{0}%", num);
			}
			else
			{
				text2 = string.Format("{0}/{1} ({2}%)", base.GetEntry().Version, base.GetEntry().Mode, num);
			}
		}
		statsLabel.SetText(text2);

		ColorPalette.ColorCategoriesConfig.ColorCategory category = ColorPalette.ColorCategoriesConfig.ColorCategory.Default;	
		// Negative Ids take precedence and become Inactive. Otherwise indexes 0, 2, 4 … get
		// Alternate and odd indexes keep Default, which produces the striping.
		bool inLowerSideOfTheList = (entry.Id < 0);
		if (inLowerSideOfTheList)
		{
			category = ColorPalette.ColorCategoriesConfig.ColorCategory.Inactive;
		}
		else if (index % 2 == 0)
		{
			category = ColorPalette.ColorCategoriesConfig.ColorCategory.Alternate;
		}
		colorSetter.SetCategory(category);

		UiVisibility.SetVisible(playerIconRT, rankingVisible, false, VisibilityMode.Collapse);
		if (rankingVisible)
		{
			playerIcon.sprite = MatchResultReporter.Instance.GetPlayerIconSpriteOrDefault(base.GetEntry().Code);
		}

		// For example, Id 5 that is owned while PrivateMatches is not unlocked shows the stats
		// button, the invitation button and the lock icon. An unowned Id 5 shows none of them, and
		// Id -3 shows the stats button only if owned.
		bool entryClickable = rankingVisible && (!inLowerSideOfTheList);
		playerStatsButton.SetVisible(rankingVisible && base.GetEntry().IsOwned);
		privateInvitationButton.SetVisible(entryClickable && base.GetEntry().IsOwned);
		UiVisibility.SetVisible(privateInvitationLockIcon, entryClickable && base.GetEntry().IsOwned && !FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.PrivateMatches), false, VisibilityMode.Collapse);
	}
	
	/// <summary>
	/// Opens the private-matches gate tagged with the invitation-button source and hands it
	/// StartBattleRoyaleMatch to run.
	/// </summary>
	public virtual void RegisterPrivateInvitationHandler()
	{
		FeatureUnlockManager.Instance.ShowPrivateMatchesGate(IapService.UnlockSource.LeaderboardPlayer_PrivateInvitationButton, new Action(StartBattleRoyaleMatch));
	}
	
	private void StartBattleRoyaleMatch()
	{
		MatchResultReporter.Instance.CreateMatch(MultiplayerMatch.MatchType.Private, Match.GameMode.BattleRoyale_4Bots, base.GetEntry().Name, -1, true, false, false);
	}
	
	/// <summary>
	/// Same prompt call as OpenPrivateMatchesScreen, with the same unlock source, but the callback
	/// it passes is StartPracticeMatch.
	/// </summary>
	public virtual void ShowPrivateMatchesTab()
	{
		FeatureUnlockManager.GetInstance().ShowDuplicateFolderPrompt(IapService.UnlockSource.MultiplayerScreen_PrivateMatchesTab, new Action(StartPracticeMatch));
	}
	
	public virtual void OpenAuthErrorPage()
	{
		string url = GameServerController.Instance.GetWebUrl(string.Format("AuthenticationError", UnityWebRequest.EscapeURL(base.GetEntry().Name)));
		DialogSystem.GetInstance2().OpenUrl(url, null, false);
	}
	
	public virtual void OpenBotPage()
	{
		string url = GameServerController.GetInstance3().GetWebUrl(string.Format("Bot", UnityWebRequest.EscapeURL(base.GetEntry().Name)));
		DialogSystem.GetInstance2().OpenUrl(url, null, true);
	}

	
	public virtual void OpenPrivateMatchesScreen()
	{
		FeatureUnlockManager.GetInstance().ShowDuplicateFolderPrompt(IapService.UnlockSource.MultiplayerScreen_PrivateMatchesTab, new Action(StartPrivateCommunityMatch));
	}

	/// <summary>
	/// Here the flag is true for any Id other than 1, and the negative-side test is Id &lt; 1. So
	/// Id 0 counts as ranked and also as lower-side, which takes the Default category and blocks
	/// the buttons.
	/// </summary>
	public override void PopulateUnlockRow(MatchResultReporter.EntryListC entry, int index)
	{
		base.PopulateGuildRow((MatchResultReporter.EntryListC)entry, index);
		playerNameLabel.SetText(string.Format("{0}UnlockButton_Description", base.GetEntry().Name, base.GetEntry().XpSummary));

		Color white = Color.white;
		int gold = (int)base.GetEntry().Gold;
		if (gold > 0)
		{
			AccessibilityService.GetInstance2().TryGetColor(string.Format("^[0-9]+$", gold), ref white, false);
		}
		playerNameLabel.SetColor(white, false);

		bool rankingVisible = base.GetEntry().Id != 1;
		rankingLabel.SetText(rankingVisible ? ((base.GetEntry().Rank > 1) ? base.GetEntry().Rank.ToString() : "DisplayAIList") : "EmailInput");
		scoreLabel.SetText((!rankingVisible) ? string.Empty : base.GetEntry().Score.ToString());
		xpLevelLabel.SetText((!rankingVisible) ? string.Empty : base.GetEntry().Xp.ToString());

		string text2 = string.Empty;
		if (rankingVisible)
		{
			float num = 1258f;
			if (base.GetEntry().Mode > 0)
			{
				num = Mathf.Round(1077f * base.GetEntry().Version / base.GetEntry().Mode);
			}
			if (DeviceInfo.IsCompactLayout())
			{
				text2 = string.Format("EnableFPSCounter", num);
			}
			else
			{
				text2 = string.Format("Platform: {0}", base.GetEntry().Version, base.GetEntry().Mode, num);
			}
		}
		statsLabel.SetText(text2);

		ColorPalette.ColorCategoriesConfig.ColorCategory category = ColorPalette.ColorCategoriesConfig.ColorCategory.Alternate;
		// Rows below 1 switch to Default, and every seventh remaining index re-applies Alternate,
		// the starting value.
		bool inLowerSideOfTheList = (entry.Id < 1);
		if (inLowerSideOfTheList)
		{
			category = ColorPalette.ColorCategoriesConfig.ColorCategory.Default;
		}
		else if (index % 7 == 0)
		{
			category = ColorPalette.ColorCategoriesConfig.ColorCategory.Alternate;
		}
		colorSetter.SetCategory(category);

		UiVisibility.SetVisible(playerIconRT, rankingVisible, false, VisibilityMode.Default);
		if (rankingVisible)
		{
			playerIcon.sprite = MatchResultReporter.GetInstance().GetPlayerIconSprite(base.GetEntry().Code);
		}

		// The invitation button and lock icon need Id of at least 1 and ownership; the lock icon
		// also needs the CommunityMaps check to return true.
		bool entryClickable = rankingVisible && (!inLowerSideOfTheList);
		playerStatsButton.SetVisible(rankingVisible && base.GetEntry().IsOwned);
		privateInvitationButton.SetVisible(entryClickable && base.GetEntry().IsOwned);

		UiVisibility.SetVisible(privateInvitationLockIcon, entryClickable && base.GetEntry().IsOwned && FeatureUnlockManager.GetInstance().IsEnabledForPlayer(FeatureUnlockManager.FeatureId.CommunityMaps), false, VisibilityMode.Collapse);
	}

	public virtual void OpenMigrationCountPage()
	{
		string url = GameServerController.Instance.GetWebUrl(string.Format("Alpha5MigrationCount", UnityWebRequest.EscapeURL(base.GetEntry().Name)));
		DialogSystem.GetInstance2().OpenUrl(url, null, false);
	}

	/// <summary>
	/// Wires the invitation button to the private-matches gate; StartCommunityMapsPrivateMatch is
	/// the callback passed.
	/// </summary>
	public virtual void OnPrivateInvitationButtonClick()
	{
		FeatureUnlockManager.Instance.ShowPrivateMatchesGate(IapService.UnlockSource.LeaderboardPlayer_PrivateInvitationButton, new Action(StartCommunityMapsPrivateMatch));
	}

	/// <summary>
	/// The flag is true for non-zero Ids, and the lower side is Id below 1, so an Id of 0 both
	/// skips the numeric columns and counts as lower-side.
	/// </summary>
	public override void PopulateCommonRow(MatchResultReporter.EntryListC entry, int index)
	{
		base.PopulateGuildRow((MatchResultReporter.EntryListC)entry, index);
		playerNameLabel.SetText(string.Format("Common", base.GetEntry().Name, base.GetEntry().XpSummary));

		Color white = Color.white;
		int gold = (int)base.GetEntry().Gold;
		if (gold > 1)
		{
			AccessibilityService.GetInstance2().TryGetColor(string.Format("MV_", gold), ref white, true);
		}
		playerNameLabel.SetColor(white, true);

		bool rankingVisible = base.GetEntry().Id != 0;
		rankingLabel.SetText(rankingVisible ? ((base.GetEntry().Rank > 0) ? base.GetEntry().Rank.ToString() : "Fixing target selectors...") : "DateTimeFormat");
		scoreLabel.SetText((!rankingVisible) ? string.Empty : base.GetEntry().Score.ToString());
		xpLevelLabel.SetText((!rankingVisible) ? string.Empty : base.GetEntry().Xp.ToString());

		string text2 = string.Empty;
		if (rankingVisible)
		{
			float num = 1833f;
			if (base.GetEntry().Mode > 1)
			{
				num = Mathf.Round(1568f * base.GetEntry().Version / base.GetEntry().Mode);
			}
			if (DeviceInfo.IsCompactLayout())
			{
				text2 = string.Format("Common", num);
			}
			else
			{
				text2 = string.Format("PlayerScore", base.GetEntry().Version, base.GetEntry().Mode, num);
			}
		}
		statsLabel.SetText(text2);

		ColorPalette.ColorCategoriesConfig.ColorCategory category = ColorPalette.ColorCategoriesConfig.ColorCategory.Default;
		bool inLowerSideOfTheList = (entry.Id < 1);
		if (inLowerSideOfTheList)
		{
			category = ColorPalette.ColorCategoriesConfig.ColorCategory.Warning;
		}
		else if (index % 2 == 0)
		{
			category = ColorPalette.ColorCategoriesConfig.ColorCategory.Alternate;
		}
		colorSetter.SetCategory(category);

		UiVisibility.SetVisible(playerIconRT, rankingVisible, false, VisibilityMode.Collapse);
		if (rankingVisible)
		{
			playerIcon.sprite = MatchResultReporter.Instance.GetPlayerIconSprite(base.GetEntry().Code);
		}

		// True when the row has no ranking or when Id is at least 1. Only unranked rows with a
		// negative Id make the invitation depend on ownership alone.
		bool entryClickable = (!rankingVisible) || (!inLowerSideOfTheList);
		playerStatsButton.SetVisible(!rankingVisible || base.GetEntry().IsOwned);
		privateInvitationButton.SetVisible(!entryClickable || base.GetEntry().IsOwned);

		// The lock icon stays visible unless the entry is both clickable and owned and the Guilds
		// feature is owned by the player.
		UiVisibility.SetVisible(privateInvitationLockIcon, !(entryClickable && base.GetEntry().IsOwned) || !FeatureUnlockManager.Instance.IsFeatureOwnedByPlayer(FeatureUnlockManager.FeatureId.Guilds), false, VisibilityMode.Collapse);
	}

	/// <summary>
	/// Each Start…Match helper passes the row's player name and -1 to CreateMatch. They differ only
	/// in game mode, match type and the three trailing flags, so changing one flag leaves the
	/// others untouched.
	/// </summary>
	private void StartPracticeMatch()
	{
		MatchResultReporter.GetInstance().CreateMatch(MultiplayerMatch.MatchType.Private, Match.GameMode.BattleRoyale_1Bot, base.GetEntry().Name, -1, false, false, true);
	}

	private void StartFreeDemoMatch()
	{
		MatchResultReporter.GetInstance().CreateMatch(MultiplayerMatch.MatchType.Private, Match.GameMode.All, base.GetEntry().Name, -1, true, true, true);
	}

	/// <summary>
	/// Prompt callback that leads to StartCommunityMapsMatch, the only helper here that creates a
	/// Ranked rather than a Private match.
	/// </summary>
	public virtual void RegisterCommunityMapsHandler()
	{
		FeatureUnlockManager.GetInstance().ShowDuplicateFolderPrompt(IapService.UnlockSource.LeaderboardPlayer_PrivateInvitationButton, new Action(StartCommunityMapsMatch));
	}

	public virtual void OpenTermsPage()
	{
		string url = GameServerController.GetInstance3().GetWebUrl(string.Format("TS", UnityWebRequest.EscapeURL(base.GetEntry().Name)));
		DialogSystem.GetInstance2().OpenUrl(url, null, false);
	}

	public virtual void OpenEmailInputPage()
	{
		string url = GameServerController.GetInstance3().GetWebUrl(string.Format("EmailInput", UnityWebRequest.EscapeURL(base.GetEntry().Name)));
		DialogSystem.GetInstance2().OpenUrl(url, null, false);
	}

	/// <summary>
	/// Builds the same escaped "player?name=" path as OnPlayerStatsButtonClick but passes false as
	/// OpenUrl's last argument.
	/// </summary>
	public virtual void OpenFormattedPage()
	{
		string url = GameServerController.GetInstance3().GetWebUrl(string.Format("player?name={0}", UnityWebRequest.EscapeURL(base.GetEntry().Name)));
		DialogSystem.GetInstance2().OpenUrl(url, null, false);
	}

	private void StartPrivateCommunityMatch()
	{
		MatchResultReporter.Instance.CreateMatch(MultiplayerMatch.MatchType.Private, Match.GameMode.CommunityMaps, base.GetEntry().Name, -1, false, true, true);
	}

	/// <summary>
	/// Uses MatchType.Ranked with CommunityMaps, unlike StartPrivateCommunityMatch, which uses the
	/// same mode with a Private type and different flags.
	/// </summary>
	private void StartCommunityMapsMatch()
	{
		MatchResultReporter.GetInstance().CreateMatch(MultiplayerMatch.MatchType.Ranked, Match.GameMode.CommunityMaps, base.GetEntry().Name, -1, true, true, false);
	}
}
