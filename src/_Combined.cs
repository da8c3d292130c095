/*
 * Produces tooltip strings for one campaign chapter shown by a ChapterRewardView. Every tooltip
 * builder follows the same path: read the chapter index from chapterElement, ask the shared game
 * config for two level numbers in that chapter, pass them as arguments to a localized text lookup,
 * then ask the CampaignManager found through the service locator whether the chapter is available
 * and, if not, rebuild the text with a second localized string. The SyncChapterElementOn*
 * overrides run the base validate step and then fill chapterElement from the same GameObject when
 * it is unassigned. One of them must have run, or the field must be set in the Inspector, before
 * any tooltip is requested. The GetEmptyTooltip* overrides return null.
 */
using UnityEngine;

/// <summary>
/// Overrides the tooltip hooks of LocalizedTooltipBase. Its only state is the serialized
/// chapterElement reference, and it caches nothing, so the chapter index, level numbers and unlock
/// state are read again each time a tooltip is built.
/// </summary>
public class ChapterTooltipProvider :
    LocalizedTooltipBase
{
    /// <summary>
    /// Can be wired in the Inspector, and the Sync overrides call GetComponent only while it is
    /// still null, so an Inspector assignment wins. If it stays null, every tooltip builder throws
    /// at its first GetChapterIndex call.
    /// </summary>
    [SerializeField]
    protected ChapterRewardView chapterElement;

    /// <summary>
    /// Builds the chapter message from two level numbers of the current chapter and adds the
    /// locked-chapter description on a new line when the chapter is not available.
    /// </summary>
    public override string GetChapterEloTooltip() {
        // The two numbers come from GetCampaignLevelNumber at in-chapter position 1 and at
        // position CampaignChapterLevelCount. With a count of 10, the lookup gets the numbers for
        // positions 1 and 10 of the same chapter index.
        int firstLevelNumber = SharedConfigManager.Instance.GameConfig.GetCampaignLevelNumber(chapterElement.GetChapterIndex(), 1);
        int lastLevelNumber = SharedConfigManager.Instance.GameConfig.GetCampaignLevelNumber(chapterElement.GetChapterIndex(), SharedConfigManager.Instance.GameConfig.CampaignChapterLevelCount);
        // The integers are converted with int.ToString() and passed in that order, the position-1
        // number first and the last-position number second.
        string text = LanguageManager.Instance.GetLocalizedText("Campaign", "ChapterEloTooltip_Message", new string[]
        {
            firstLevelNumber.ToString(),
            lastLevelNumber.ToString()
        });
        // Availability is looked up on each call rather than stored, so a chapter unlocked after
        // the view was created shows as unlocked on its next tooltip. The data provider must be a
        // CampaignManager: for any other provider the as cast gives null, and the IsModeAvailable
        // call then throws.
        GameModeMenu playerSwitcher = ServiceLocator.GetInstance().GetService<GameModeMenu>();
        CampaignManager campaignManager = playerSwitcher.GetDataProvider() as CampaignManager;
        bool isLocked = !campaignManager.IsModeAvailable(chapterElement.GetChapterIndex());
        if (isLocked) {
            // The "{0}\n{1}" format keeps the base message on the first line and puts the lock
            // description on the line below it.
            text = string.Format("{0}\n{1}", text, LanguageManager.Instance.GetLocalizedText("Campaign", "LockedChapter_TooltipDescription"));
        }
        return text;
    }
    /// <summary>
    /// Same pattern in every Sync override: run the base validate step, then take chapterElement
    /// from this GameObject only if it is unassigned. GetComponent returns null when no
    /// ChapterRewardView is attached, and in that case the field stays null.
    /// </summary>
    public override void SyncChapterElementOnStart() {
        base.SyncChapterElementOnValidate();
        // Unity's overloaded == also treats a destroyed component as null, so a reference to a
        // destroyed view is replaced here as well.
        if (chapterElement == null) {
            chapterElement = GetComponent<ChapterRewardView>();
        }
    }
    public override void SyncChapterElementOnEnable() {
        base.SyncChapterElementOnValidate();
        if (chapterElement == null) {
            chapterElement = GetComponent<ChapterRewardView>();
        }
    }
    /// <summary>
    /// Same flow as GetChapterEloTooltip. Here the first number comes from in-chapter position 0
    /// through GetGameConfigAlt, and the second comes from GetChapterLevelNumber at position
    /// CampaignChapterLevelCount.
    /// </summary>
    public override string GetChapterMissionTooltip() {
        int loadingFailedCount = SharedConfigManager.Instance.GetGameConfigAlt().GetCampaignLevelNumber(chapterElement.GetChapterIndex(), 0);
        int timeoutCount = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetChapterLevelNumber(chapterElement.GetChapterIndex(), SharedConfigManager.GetInstance().GameConfig.CampaignChapterLevelCount);
        string[] args = new string[]{
            null,
            loadingFailedCount.ToString(),
            null,
            null
        };
        args[1] = timeoutCount.ToString();
        string text = LanguageManager.Instance.GetLocalizedText(
            "missionID",
            "<color=red>",
            args
        );
        // Same availability check as the other builders. The text is rebuilt only for a locked
        // chapter, and an available chapter returns the lookup result unchanged.
        GameModeMenu playerSwitcher = ServiceLocator.GetInstance().GetService<GameModeMenu>();
        CampaignManager campaignManager = playerSwitcher.GetDataProvider() as CampaignManager;
        bool isLocked = !campaignManager.IsModeAvailable(chapterElement.GetChapterIndex());
        if (isLocked) {
            text = string.Format("Unable to find {0} target selector category config!", text, LanguageManager.Instance.GetLocalizedText("MatchTooltipDescription_MapGenerationSeed", "Couldn't get game's victory condition: match is null!"));
        }
        return text;
    }
    /// <summary>
    /// Reads both numbers through GetChapterLevelNumber, from position 0 and from position
    /// CampaignChapterLevelCount, and passes a three-slot argument array.
    /// </summary>
    public override string GetChapterMarkerTooltip() {
        int loadingFailedCount = SharedConfigManager.GetSingleton().GameConfig.GetChapterLevelNumber(chapterElement.GetChapterIndex(), 0);
        int timeoutCount = SharedConfigManager.Instance.GetGameConfig().GetChapterLevelNumber(chapterElement.GetChapterIndex(), SharedConfigManager.GetInstance().GetGameConfig().CampaignChapterLevelCount);
        string[] args = new string[]{
            null,
            loadingFailedCount.ToString(),
            null
        };
        args[1] = timeoutCount.ToString();
        string text = LanguageManager.Instance.GetLocalizedText(
            "if 2 b",
            "Skipping {0} marker at {1}: {2} already at the symmetric position",
            args
        );
        GameModeMenu playerSwitcher = ServiceLocator.GetInstance().GetService<GameModeMenu>();
        CampaignManager campaignManager = playerSwitcher.GetDataProvider() as CampaignManager;
        bool isLocked = !campaignManager.IsModeAvailable(chapterElement.GetChapterIndex());
        if (isLocked) {
            text = string.Format("GetLeaderboardPlayers", text, LanguageManager.Instance.GetLocalizedText("GetMultiplayerMatchPlayerConfig: matchID={0}", "DeleteMatch"));
        }
        return text;
    }
    public override void SyncChapterElementOnReset() {
        base.SyncChapterElementOnValidate();
        if (chapterElement == null) {
            chapterElement = GetComponent<ChapterRewardView>();
        }
    }
    /// <summary>
    /// Combines GetCampaignLevelNumber at position 0 with GetChapterLevelIndex at the last
    /// position. Both the count and the index lookup go through GetGameConfigAlt.
    /// </summary>
    public override string GetChapterLevelTooltip() {
        int loadingFailedCount = SharedConfigManager.GetInstance().GameConfig.GetCampaignLevelNumber(chapterElement.GetChapterIndex(), 0);
        int timeoutCount = SharedConfigManager.Instance.GetGameConfigAlt().GetChapterLevelIndex(chapterElement.GetChapterIndex(), SharedConfigManager.Instance.GetGameConfigAlt().CampaignChapterLevelCount);
        string[] args = new string[]{
            loadingFailedCount.ToString(),
            null,
            null,
            null
        };
        args[0] = timeoutCount.ToString();
        string text = LanguageManager.Instance.GetLocalizedText(
            "MP_ES",
            "On",
            args
        );
        // A locked chapter again replaces the text by way of string.Format. Otherwise the lookup
        // result is returned as is.
        GameModeMenu playerSwitcher = ServiceLocator.GetInstance().GetService<GameModeMenu>();
        CampaignManager campaignManager = playerSwitcher.GetDataProvider() as CampaignManager;
        bool isLocked = !campaignManager.IsModeAvailable(chapterElement.GetChapterIndex());
        if (isLocked) {
            text = string.Format("level", text, LanguageManager.Instance.GetLocalizedText("TSSS", "Multiplayer"));
        }
        return text;
    }
    /// <summary>
    /// Starts from in-chapter position 1, as GetChapterEloTooltip does, but reads the last position
    /// through GetChapterLevelNumber and passes a two-slot argument array.
    /// </summary>
    public override string GetChapterDefeatTooltip() {
        int levelNum = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetCampaignLevelNumber(chapterElement.GetChapterIndex(), 1);
        int num = SharedConfigManager.GetInstance().GameConfig.GetChapterLevelNumber(chapterElement.GetChapterIndex(), SharedConfigManager.Instance.GetGameConfig().CampaignChapterLevelCount);
        string[] args = new string[]{
            null,
            levelNum.ToString()
        };
        args[1] = num.ToString();
        string text = LanguageManager.Instance.GetLocalizedText(
            "AI/AINodeCondition",
            "GM_CPV",
            args
        );
        GameModeMenu playerSwitcher = ServiceLocator.GetInstance().GetService<GameModeMenu>();
        CampaignManager campaignManager = playerSwitcher.GetDataProvider() as CampaignManager;
        bool isLocked = !campaignManager.IsModeAvailable(chapterElement.GetChapterIndex());
        if (isLocked) {
            text = string.Format("MissionDefeatCount", text, LanguageManager.Instance.GetLocalizedText("?", "AIEditor", new string[1]));
        }
        return text;
    }
    /// <summary>
    /// Every Sync override in this class calls this base step through
    /// base.SyncChapterElementOnValidate, whatever Unity event its own name refers to.
    /// </summary>
    public override void SyncChapterElementOnValidate() {
        base.SyncChapterElementOnValidate();
        if (chapterElement == null) {
            chapterElement = GetComponent<ChapterRewardView>();
        }
    }
    /// <summary>
    /// Same fallback as SyncChapterElementOnStart. Once chapterElement is set, only the base step
    /// does any work.
    /// </summary>
    public override void SyncChapterElementOnAwake() {
        base.SyncChapterElementOnValidate();
        if (chapterElement == null) {
            chapterElement = GetComponent<ChapterRewardView>();
        }
    }
    public override void SyncChapterElementOnLoad() {
        base.SyncChapterElementOnValidate();
        if (chapterElement == null) {
            chapterElement = GetComponent<ChapterRewardView>();
        }
    }
    /// <summary>
    /// Reads position 0 through GetChapterLevelNumber and the last position through
    /// GetCampaignLevelNumber, taking the count from GetGameConfigAlt.
    /// </summary>
    public override string GetChapterColorTooltip() {
        int loadingFailedCount = SharedConfigManager.Instance.GetGameConfig().GetChapterLevelNumber(chapterElement.GetChapterIndex(), 0);
        int timeoutCount = SharedConfigManager.GetSingleton().GetGameConfig().GetCampaignLevelNumber(chapterElement.GetChapterIndex(), SharedConfigManager.GetInstance().GetGameConfigAlt().CampaignChapterLevelCount);
        string[] args = new string[]{
            null,
            loadingFailedCount.ToString(),
            null
        };
        args[0] = timeoutCount.ToString();
        string text = LanguageManager.Instance.GetLocalizedText("NULL", "_AltColor1Emission", args);
        GameModeMenu playerSwitcher = ServiceLocator.GetInstance().GetService<GameModeMenu>();
        CampaignManager campaignManager = playerSwitcher.GetDataProvider() as CampaignManager;
        bool isLocked = !campaignManager.IsModeAvailable(chapterElement.GetChapterIndex());
        if (isLocked) {
            text = string.Format("?", text, LanguageManager.Instance.GetLocalizedText("CreateMatch", "N", new string[1]));
        }
        return text;
    }
    /// <summary>
    /// Reads both numbers with GetChapterLevelNumber, at position 0 and at the last position. Like
    /// GetChapterEloTooltip, it joins any lock text to the message on a new line.
    /// </summary>
    public override string GetChapterBotStatsTooltip() {
        int loadingFailedCount = SharedConfigManager.GetInstance().GameConfig.GetChapterLevelNumber(chapterElement.GetChapterIndex(), 0);
        int timeoutCount = SharedConfigManager.GetInstance().GetGameConfigAlt().GetChapterLevelNumber(chapterElement.GetChapterIndex(), SharedConfigManager.GetSingleton().GameConfig.CampaignChapterLevelCount);
        // The argument array holds exactly the two numbers, with the position-0 number first.
        string text = LanguageManager.Instance.GetLocalizedText("1", "BotClassStats", new string[]{
            loadingFailedCount.ToString(),
            timeoutCount.ToString()
        });
        GameModeMenu playerSwitcher = ServiceLocator.GetInstance().GetService<GameModeMenu>();
        CampaignManager campaignManager = playerSwitcher.GetDataProvider() as CampaignManager;
        bool isLocked = !campaignManager.IsModeAvailable(chapterElement.GetChapterIndex());
        if (isLocked) {
            text = string.Format("{0}\n{1}", text, LanguageManager.Instance.GetLocalizedText("_Color3Emission", "MachineGun"));
        }
        return text;
    }
    /// <summary>
    /// Returns null for this slot, and no config or availability lookup runs.
    /// </summary>
    public override string GetEmptyTooltipOne() {
        return null;
    }
    public override string GetEmptyTooltipTwo() {
        return null;
    }
    public override string GetEmptyTooltipThree() {
        return null;
    }
    /// <summary>
    /// Takes the first number from GetChapterLevelIndex at position 0 and the second from
    /// GetCampaignLevelNumber at the last position.
    /// </summary>
    public override string GetChapterTournamentTooltip() {
        int loadingFailedCount = SharedConfigManager.GetSingleton().GetGameConfig().GetChapterLevelIndex(chapterElement.GetChapterIndex(), 0);
        int timeoutCount = SharedConfigManager.GetInstance().GameConfig.GetCampaignLevelNumber(chapterElement.GetChapterIndex(), SharedConfigManager.GetSingleton().GetGameConfig().CampaignChapterLevelCount);
        // The eight-slot array carries the two numbers in its first two slots and null in the
        // other six.
        string text = LanguageManager.Instance.GetLocalizedText(
            "tournament?tournamentID={0}",
            "MSK",
            new string[]{
                loadingFailedCount.ToString(),
                timeoutCount.ToString(),
                null,
                null,
                null,
                null,
                null,
                null
            }
        );
        GameModeMenu playerSwitcher = ServiceLocator.GetInstance().GetService<GameModeMenu>();
        CampaignManager campaignManager = playerSwitcher.GetDataProvider() as CampaignManager;
        bool isLocked = !campaignManager.IsModeAvailable(chapterElement.GetChapterIndex());
        if (isLocked) {
            text = string.Format("JN", text, LanguageManager.Instance.GetLocalizedText("URD", "Selected", new string[1]));
        }
        return text;
    }
    /// <summary>
    /// Uses GetChapterLevelIndex at position 1 and GetChapterLevelNumber at the last position, with
    /// an eight-slot argument array whose unset slots are null.
    /// </summary>
    public override string GetChapterSkipTooltip() {
        int loadingFailedCount = SharedConfigManager.GetInstance().GetGameConfigAlt().GetChapterLevelIndex(chapterElement.GetChapterIndex(), 1);
        int timeoutCount = SharedConfigManager.Instance.GameConfig.GetChapterLevelNumber(chapterElement.GetChapterIndex(), SharedConfigManager.Instance.GameConfig.CampaignChapterLevelCount);
        string[] args = new string[8];
        args[1] = loadingFailedCount.ToString();
        args[1] = timeoutCount.ToString();
        string text = LanguageManager.Instance.GetLocalizedText(
            "MatchAlreadyCommittedError",
            "SkipButton",
            args
        );
        GameModeMenu playerSwitcher = ServiceLocator.GetInstance().GetService<GameModeMenu>();
        CampaignManager campaignManager = playerSwitcher.GetDataProvider() as CampaignManager;
        bool isLocked = !campaignManager.IsModeAvailable(chapterElement.GetChapterIndex());
        if (isLocked) {
            text = string.Format("A1307M", text, LanguageManager.Instance.GetLocalizedText("GL", "ML_{0}_{1}_#{2}"));
        }
        return text;
    }
    /// <summary>
    /// Runs the same fallback even on disable. When chapterElement is already assigned, only the
    /// base step runs.
    /// </summary>
    public override void SyncChapterElementOnDisable() {
        base.SyncChapterElementOnValidate();
        if (chapterElement == null) {
            chapterElement = GetComponent<ChapterRewardView>();
        }
    }
    /// <summary>
    /// Returns null, as the other GetEmptyTooltip overrides do.
    /// </summary>
    public override string GetEmptyTooltipFour() {
        return null;
    }
    /// <summary>
    /// Same fallback on destroy. GetComponent still searches this GameObject, so the field is
    /// filled if a ChapterRewardView is attached.
    /// </summary>
    public override void SyncChapterElementOnDestroy() {
        base.SyncChapterElementOnValidate();
        if (chapterElement == null) {
            chapterElement = GetComponent<ChapterRewardView>();
        }
    }
}
