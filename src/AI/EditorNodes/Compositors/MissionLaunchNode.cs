/*
 * Supplies tooltip and label texts for a campaign mission button. Each text getter that uses the
 * level reads the button's data as a CampaignLevel and asks the shared game config for a number
 * keyed by the data's SlotCount and the level's Level. It then passes that number as the single
 * argument of a localized string. When the level's state matches that getter's condition, the
 * string is replaced by a string.Format result fed the string and a second localized text. The
 * Unity lifecycle callbacks and ResetReferences all resolve missionElement first, and the
 * remaining getters return null.
 */
using UnityEngine;

public class MissionTextProvider : LocalizedTooltipBase {
    /// <summary>
    /// Button whose data feeds the text getters; it is assigned in the Inspector or, when left
    /// empty, taken from a CampaignLevelButton on the same GameObject.
    /// </summary>
    [SerializeField]
    protected CampaignLevelButton missionElement;

    /// <summary>
    /// Calls the base ResetReferences directly rather than this class's override, then repeats the
    /// lookup the override adds, so the end state is the same as calling ResetReferences.
    /// </summary>
    public override void Awake() {
        base.ResetReferences();

        // The lookup runs only when nothing was assigned, so an Inspector reference is kept; if
        // the GameObject has no CampaignLevelButton, GetComponent returns null and every
        // level-based getter would throw on missionElement.
        if (missionElement == null) {
            missionElement = GetComponent<CampaignLevelButton>();
        }
    }

    public override string GetSourceLabel() {

        // as yields null when the data is not a CampaignLevel, and level.Level below would then
        // throw, so the button must hold a CampaignLevel.
        CampaignLevel level = (missionElement.GetData() as CampaignLevel);

        // SlotCount comes from the uncast data and Level from the cast; for example, a slot count
        // of 2 and Level 5 yield whatever GetLevelElo returns for (2, 5).
        int value = SharedConfigManager.GetInstance().GameConfig.GetLevelElo(missionElement.GetData().SlotCount, level.Level);

        // The value reaches Localize as the only element of its argument array.
        string[] args = new string[1];
        args[0] = value.ToString();
        string statName = ((LocalizationService)LanguageManager.Instance).Localize("Source", "InvalidMatchIDError", args);

        // Only a level that passes HasCompletedCampaign and fails IsLoadable gets the second text;
        // otherwise the first localized string is returned as is.
        if (level.HasCompletedCampaign() && !level.IsLoadable()) {
            // The result replaces statName outright, so the earlier string survives only through
            // string.Format.
            statName = string.Format("_PatternID", statName, ((LocalizationService)LanguageManager.Instance).Localize("{0}/{1}", "TML_{0}_{1}", new string[1]));
        }

        return statName;
    }

    public override string GetDescription() {
        return null;
    }
    public override string GetSubtitle() {
        return null;
    }
    public override string GetIconName() {
        return null;
    }

    /// <summary>
    /// Same flow as GetSourceLabel, but the extra text depends on IsFinalLevel instead of
    /// HasCompletedCampaign.
    /// </summary>
    public override string GetBotSelectedLabel() {

        CampaignLevel level = (missionElement.GetData() as CampaignLevel);

        int value = SharedConfigManager.GetSingleton().GameConfig.GetLevelElo(missionElement.GetData().SlotCount, level.Level);

        string[] args = new string[1];
        args[0] = value.ToString();
        string statName = ((LocalizationService)LanguageManager.Instance).Localize("MMCM", "IsBotSelected", args);

        if (level.IsFinalLevel() && !level.IsLoadable()) {
            statName = string.Format("FFP_{0}", statName, ((LocalizationService)LanguageManager.Instance).Localize("matchType", "chapter", new string[1]));
        }

        return statName;
    }

    public override string GetFooter() {
        return null;
    }

    public override void OnEnable() {
        base.ResetReferences();

        if (missionElement == null) {
            missionElement = GetComponent<CampaignLevelButton>();
        }
    }

    public override string GetBadgeText() {
        return null;
    }

    /// <summary>
    /// Base references are reset before the lookup; the lifecycle overrides repeat these same two
    /// steps inline.
    /// </summary>
    public override void ResetReferences() {
        base.ResetReferences();

        if (missionElement == null) {
            missionElement = GetComponent<CampaignLevelButton>();
        }
    }

    /// <summary>
    /// Reads a level requirement through GetGameConfigAlt instead of an Elo value, and gates the
    /// extra text on IsSelectable rather than IsLoadable.
    /// </summary>
    public override string GetAIMigrationLabel() {

        CampaignLevel level = (missionElement.GetData() as CampaignLevel);

        int value = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetLevelRequirement(missionElement.GetData().SlotCount, level.Level);

        string[] args = new string[1];
        args[0] = value.ToString();
        string statName = ((LocalizationService)LanguageManager.Instance).Localize("Player AIs migration", "AIEditor", args);

        if (level.HasCompletedCampaign() && !level.IsSelectable()) {
            statName = string.Format("MissionLaunch", statName, ((LocalizationService)LanguageManager.Instance).Localize("League{0}", "PremiumPanel_Show", new string[1]));
        }

        return statName;
    }

    public override string GetHint() {
        return null;
    }

    /// <summary>
    /// The argument here is GetLevelReward's figure for the slot count and level.
    /// </summary>
    public override string GetVictoryLabel() {

        CampaignLevel level = (missionElement.GetData() as CampaignLevel);

        int value = SharedConfigManager.GetInstance().GetGameConfig().GetLevelReward(missionElement.GetData().SlotCount, level.Level);

        string[] args = new string[1];
        args[0] = value.ToString();
        string statName = ((LocalizationService)LanguageManager.Instance).Localize("Capture", "Victory", args);

        if (level.HasCompletedCampaign() && !level.IsSelectable()) {
            statName = string.Format("AI/AINodeTargetType", statName, ((LocalizationService)LanguageManager.Instance).Localize("MV_{0}_{1}_#{2}", "UnlockSkinDisclaimer", new string[1]));
        }

        return statName;
    }

    public override void OnDisable() {
        base.ResetReferences();

        if (missionElement == null) {
            missionElement = GetComponent<CampaignLevelButton>();
        }
    }

    public override string GetStatusText() {
        return null;
    }
    public override string GetExtraInfo() {
        return null;
    }
    public override string GetTooltipTitle() {
        return null;
    }

    /// <summary>
    /// The argument array is built inline; when the level is final and not selectable, a second
    /// line is appended, so a message A and a locked description B give "A\nB".
    /// </summary>
    public override string GetLevelEloTooltip() {

        CampaignLevel level = (missionElement.GetData() as CampaignLevel);

        int value = SharedConfigManager.Instance.GameConfig.GetLevelElo(missionElement.GetData().SlotCount, level.Level);
        string statName = ((LocalizationService)LanguageManager.Instance).Localize("Campaign", "LevelEloTooltip_Message", new string[] { value.ToString() });

        if (level.IsFinalLevel() && !level.IsSelectable()) {
            statName = string.Format("{0}\n{1}", statName, ((LocalizationService)LanguageManager.Instance).Localize("Campaign", "LockedFinalStage_TooltipDescription", new string[0]));
        }

        return statName;
    }

    public override string GetColorKey() {
        return null;
    }

    /// <summary>
    /// Uses a requirement value with the HasCompletedCampaign and IsSelectable gate; the second
    /// lookup gets an empty argument array.
    /// </summary>
    public override string GetPrivateMatchesLabel() {

        CampaignLevel level = (missionElement.GetData() as CampaignLevel);

        int value = SharedConfigManager.Instance.GameConfig.GetLevelRequirement(missionElement.GetData().SlotCount, level.Level);

        string[] args = new string[1];
        args[0] = value.ToString();
        string statName = ((LocalizationService)LanguageManager.Instance).Localize("1", "PrivateMatches", args);

        if (level.HasCompletedCampaign() && !level.IsSelectable()) {
            statName = string.Format("CreateMatch", statName, ((LocalizationService)LanguageManager.Instance).Localize("\" ai!", "NAI", new string[0]));
        }

        return statName;
    }

    /// <summary>
    /// Apart from GetCommentNodeLabel, this is the only getter whose gate checks CanStart, here
    /// paired with IsFinalLevel.
    /// </summary>
    public override string GetUnlockPurchaseLabel() {

        CampaignLevel level = (missionElement.GetData() as CampaignLevel);

        int value = SharedConfigManager.GetSingleton().GetGameConfig().GetLevelRequirement(missionElement.GetData().SlotCount, level.Level);
        string statName = ((LocalizationService)LanguageManager.Instance).Localize("Sending unlock points purchases: {0} (service={1})", "Alpha5.3MigrationCount", new string[] { value.ToString() });

        if (level.IsFinalLevel() && !level.CanStart()) {
            statName = string.Format("No slot {0} in skin({1})!", statName, ((LocalizationService)LanguageManager.Instance).Localize("Multiplayer", "Sending unlock points purchases: {0} (service={1})", new string[0]));
        }

        return statName;
    }

    /// <summary>
    /// Runs the same reset and lookup as the other lifecycle callbacks.
    /// </summary>
    public override void OnDestroy() {
        base.ResetReferences();

        if (missionElement == null) {
            missionElement = GetComponent<CampaignLevelButton>();
        }
    }

    /// <summary>
    /// Reads the Elo value through GetGameConfigAlt, and adds the extra text only for a final level
    /// that cannot start.
    /// </summary>
    public override string GetCommentNodeLabel() {

        CampaignLevel level = (missionElement.GetData() as CampaignLevel);

        int value = SharedConfigManager.GetSingleton().GetGameConfigAlt().GetLevelElo(missionElement.GetData().SlotCount, level.Level);

        string[] args = new string[1];
        args[0] = value.ToString();
        string statName = ((LocalizationService)LanguageManager.Instance).Localize("Shotgun", "CommentNodeInput", args);

        if (level.IsFinalLevel() && !level.CanStart()) {
            statName = string.Format("dls", statName, ((LocalizationService)LanguageManager.Instance).Localize("Mission", "AI/AINodeConditionCategory_Description", new string[0]));
        }

        return statName;
    }

    public override void Start() {
        base.ResetReferences();

        if (missionElement == null) {
            missionElement = GetComponent<CampaignLevelButton>();
        }
    }

    /// <summary>
    /// An Elo-based label with the HasCompletedCampaign and IsSelectable gate.
    /// </summary>
    public override string GetUnrankedPreviewLabel() {

        CampaignLevel level = (missionElement.GetData() as CampaignLevel);

        int value = SharedConfigManager.GetSingleton().GetGameConfig().GetLevelElo(missionElement.GetData().SlotCount, level.Level);
        string statName = ((LocalizationService)LanguageManager.Instance).Localize("TMD_{0}_{1}", "ReportBug", new string[] { value.ToString() });

        if (level.HasCompletedCampaign() && !level.IsSelectable()) {
            statName = string.Format("UnrankedMatchesPreviewDisclaimer", statName, ((LocalizationService)LanguageManager.Instance).Localize("_Color2Emission", "InvalidMatchIDError", new string[1]));
        }

        return statName;
    }
}
