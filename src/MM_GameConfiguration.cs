/*
 * Supplies localization keys and key formats as string constants, and builds keys from a
 * controller mode and a match mode by passing each mode's EnumConverter.GetName text to
 * string.Format. A static Instance is set in the constructor, so code elsewhere can reach the
 * provider without holding a reference. Two serialized Inspector fields, statName and statValue,
 * feed the Apply methods, which forward that pair to ReportingBase.SetStat. Keys with no
 * placeholders come back from the Format methods unchanged, while keys with {0} and {1} slots take
 * the two mode names in order.
 */
using UnityEngine;

public class LocalizationKeyProvider : ReportingBase {
	/// <summary>
	/// Three-slot format: the first two slots take names and the '#' before {2} is literal, so
	/// "ML_{0}_{1}_#{2}" with "A", "B" and 7 gives "ML_A_B_#7". The MV, MVT, MVP, MVC and MD
	/// formats below share this shape and differ only in prefix.
	/// </summary>
	public const string MissionLogKeyFormat = "ML_{0}_{1}_#{2}";

	public const string MissionVariableKeyFormat = "MV_{0}_{1}_#{2}";

	public const string MissionVariableTextKeyFormat = "MVT_{0}_{1}_#{2}";

	public const string MissionVariablePercentKeyFormat = "MVP_{0}_{1}_#{2}";

	public const string MissionVariableCountKeyFormat = "MVC_{0}_{1}_#{2}";

	public const string MissionDefinitionKeyFormat = "MD_{0}_{1}_#{2}";

	/// <summary>
	/// Two-slot formats with no '#' suffix; the Format methods below fill {0} with the controller
	/// mode name and {1} with the match mode name.
	/// </summary>
	public const string TextMissionLogKeyFormat = "TML_{0}_{1}";

	public const string TextMissionVariableKeyFormat = "TMV_{0}_{1}";

	public const string TextMissionDefinitionKeyFormat = "TMD_{0}_{1}";

	public const string TextMissionVariablePercentKeyFormat = "TMVP_{0}_{1}";

	/// <summary>
	/// Plain keys with no placeholders, so passing one to string.Format returns it unchanged
	/// whatever arguments follow.
	/// </summary>
	public const string ActionTextLabel = "ATL";

	public const string DefeatPanelMessage = "DPM";

	public const string MissionDetailAlert = "MDA";

	public const string MainMenuCampaignMessage = "MMCM";

	public const string TitleMainMenu = "TMM";

	public const string BattleTowerCommandMessage = "BTCMC";

	public const string IslandTowerCommandMessage = "ITCMC";

	public const string AirTowerCommandMessage = "ATCMC";

	public const string MissionRewardMessage = "MRM";

	public const string TutorialDialogWindowCaption = "TDWC";

	public const string CreditsTitleWindowCaption = "CTWC";

	public const string MissionStatusSheet = "MSS";

	public const string TechSheetSummary = "TSS";

	public const string TechSheetSummaryStrong = "TSSS";

	public const string EquipSheetSummary = "ESSS";

	public const string Asset500Model = "A500M";

	public const string Asset530Model = "A530M";

	public const string Asset610Model = "A610M";

	public const string Asset800Model = "A800M";

	public const string Asset903Model = "A903M";

	public const string Asset1000Model = "A1000M";

	public const string Asset1002Model = "A1002M";

	public const string Asset1200ModelB = "A1200Mb";

	public const string Asset1300Model = "A1300M";

	public const string Asset1307Model = "A1307M";

	public const string Bundle2207Model = "B2207M";

	public const string Version10Rc2Model = "1.0RC2M";

	public const string Version1310Model = "1.3.10M";

	public const string Version1416Model = "1.4.16M";

	public const string MapPointCheckKey = "MP_CK";

	public const string MapPointCheckSurroundRangeKey = "MP_CSRK";

	public const string MapPointCheckMoveRangeKey = "MP_CMRK";

	public const string MapPointCheckLaunchRangeKey = "MP_CLRK";

	public const string MapPointCheckAttackSkillKey = "MP_CASK";

	public const string MapPointCheckSkillGroupKey = "MP_CSGK";

	public const string MapPointCheckMoveGroupKey = "MP_CMGK";

	public const string MapPointCheckSkillNameKey = "MP_CSNK";

	public const string MapPointMoveMarkKey = "MP_MMK";

	public const string MapPointBlockMarkKey = "MP_BMK";

	public const string MapPointMoveBlockSkillKey = "MP_MBSK";

	public const string MapPointCheckSkill = "MP_CS";

	public const string MapPointDamageSkill = "MP_DS";

	public const string MapPointEffectSkill = "MP_ES";

	public const string MapPointCheckValue = "MP_CV";

	public const string MapPointDamageValue = "MP_DV";

	public const string MapPointEffectValue = "MP_EV";

	/// <summary>
	/// One slot, so "CP_{0}_CC" with "3" yields "CP_3_CC".
	/// </summary>
	public const string ComboPointCcKeyFormat = "CP_{0}_CC";

	public const string TurnTimerCcKey = "TT_CC";

	public const string GameModeNameHd = "GM_NHD";

	public const string GameModeNameSv = "GM_NSV";

	public const string GameModeCpValue = "GM_CPV";

	public const string GameModeEpValue = "GM_EPV";

	public const string GameModeDpValue = "GM_DPV";

	public const string GameModeSmsSheet = "GM_SMS";

	public const string GameModeSnsRankKey = "GM_SNSRK";

	public const string GameModeSglRankKey = "GM_SGLRK";

	public const string PlayerRank = "PR";

	public const string DisplayCaption = "DC";

	public const string UpgradePanel = "UP";

	public const string NavigationAi = "NAI";

	/// <summary>
	/// One slot, so "SMAU_{0}" with "x" yields "SMAU_x".
	/// </summary>
	public const string SmartAudioKeyFormat = "SMAU_{0}";

	/// <summary>
	/// SerializeField makes Unity store this private field and show it in the Inspector, and Header
	/// draws an "Override" heading above it. statName and statValue are the pair that each Apply
	/// method passes to SetStat.
	/// </summary>
	[SerializeField]
	[Header("Override")]
	private string statName;

	[SerializeField]
	private string statValue;

	[EditorButton("Override stat", "OverrideStat", true)]
	public bool ShouldOverrideStat;

	/// <summary>
	/// Static handle to the most recently constructed provider. It is null until a constructor has
	/// run.
	/// </summary>
	public static LocalizationKeyProvider Instance {
		get;
		private set;
	}

	/// <summary>
	/// Because the assignment happens in the constructor, each new instance replaces the previous
	/// one in Instance.
	/// </summary>
	public LocalizationKeyProvider() {
		Instance = this;
	}

	/// <summary>
	/// Returns the same Instance as GetInstance, so callers may use either method.
	/// </summary>
	public static LocalizationKeyProvider GetCurrentInstance() {
		return Instance;
	}

	public static LocalizationKeyProvider GetInstance() {
		return Instance;
	}

	/// <summary>
	/// string.Format substitutes only where the format has {n} slots. "MissionDefeat" has none, so
	/// this returns "MissionDefeat" for every mode pair, and the other methods built on plain
	/// literals behave the same way.
	/// </summary>
	public string FormatMissionDefeatLabel(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format("MissionDefeat", EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	/// <summary>
	/// Only {0} appears, so the controller mode name is inserted and the match mode name has no
	/// slot, giving "Unable to find &lt;controller name&gt; condition category config!".
	/// </summary>
	public string FormatConditionCategoryError(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format("Unable to find {0} condition category config!", EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	/// <summary>
	/// Follows the same pattern as the method above: the controller mode name fills {0} and the
	/// match mode name is not placed.
	/// </summary>
	public string FormatConfigUpdateMessage(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format("Updating shared game config to version {0}", EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	public string FormatGroupLabel(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format("GR", EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	public string FormatSetCampaignMissionResult(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format("SetCampaignMissionResult", EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	/// <summary>
	/// PlayerRank is "PR" with no slots, so the result is "PR" whatever modes are passed.
	/// </summary>
	public string FormatPlayerRank(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format(PlayerRank, EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	/// <summary>
	/// "Guild{0}" yields "Guild" followed directly by the controller mode name, with no separator.
	/// </summary>
	public string FormatGuildLabel(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format("Guild{0}", EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	public string FormatAccountLabel(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format("Account", EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	public string FormatUnlockLabel(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format("Unlock", EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	public string FormatMaintenanceModeError(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format("MaintenanceModeError", EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	/// <summary>
	/// Builds "TMV_&lt;controller name&gt;_&lt;match name&gt;", so names "A" and "B" give
	/// "TMV_A_B".
	/// </summary>
	public string FormatTextMissionVariable(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format(TextMissionVariableKeyFormat, EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	/// <summary>
	/// Uses the same two-slot build with the "TMD_" prefix.
	/// </summary>
	public string FormatTextMissionDefinition(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format(TextMissionDefinitionKeyFormat, EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	/// <summary>
	/// Produces the same key as FormatTextMissionLogEntry at the end of the class.
	/// </summary>
	public string FormatTextMissionLog(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format(TextMissionLogKeyFormat, EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	public string FormatBgmLabel(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format("BGM", EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	public string FormatAiEditorLabel(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format("AIEditor", EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	/// <summary>
	/// Uses TextMissionVariablePercentKeyFormat, so the key starts with "TMVP_" and has two slots,
	/// not the three-slot "MVP_" form.
	/// </summary>
	public string FormatMissionVariablePercent(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format(TextMissionVariablePercentKeyFormat, EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}

	/// <summary>
	/// Forwards the serialized statName/statValue pair to ReportingBase.SetStat with true as the
	/// third argument. ApplyOverrideStat and ApplyStatDefault make the identical call, so the three
	/// methods differ only in how they are reached.
	/// </summary>
	public void ApplyStat() {
		base.SetStat(statName, statValue, true);
	}

	/// <summary>
	/// ContextMenu adds an "OverrideStat" item to this component's context menu in the Unity
	/// Inspector, which runs the method below in the editor.
	/// </summary>
	[ContextMenu("OverrideStat")]
	public void ApplyOverrideStat() {
		base.SetStat(statName, statValue, true);
	}

	public void ApplyStatDefault() {
		base.SetStat(statName, statValue, true);
	}

	/// <summary>
	/// Gives the same result as FormatTextMissionLog: "TML_&lt;controller name&gt;_&lt;match
	/// name&gt;", for example "TML_A_B" for names "A" and "B".
	/// </summary>
	public string FormatTextMissionLogEntry(MatchController2.GameMode2 controllerMode, Match.GameMode matchMode) {
		return string.Format(TextMissionLogKeyFormat, EnumConverter.GetName<MatchController2.GameMode2>(controllerMode), EnumConverter.GetName<Match.GameMode>(matchMode));
	}
}
