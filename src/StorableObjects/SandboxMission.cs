/*
 * A sandbox mission carrying two serialized flags and routing its label overrides to a handful of
 * routines. Name-based overrides set the label key to the mission Name directly, and the prefix
 * helpers set a prefix then call this class's own ShowTitle. Several overrides first write the
 * victory-screen text and, when GenerateMapOnLaunch is set, replace it with a localized formatted
 * string that includes a map set index taken from the current match setup if one exists, else from
 * GetMap.
 */
using UnityEngine;
using Gladiabots.Simulation;
using Gladiabots.Arbitrations;
using Gladiabots.Simulation.Tiles;
using Gladiabots.Comm;
using Gladiabots.Quests;
using Gladiabots.Quests.API;
using Gladiabots.Arbitrations.API;
using Gladiabots.UserInterface;
using Newtonsoft.Json;
using GARVINOR;
using Gladiabots.PinSDK;
using Gladiabots.Tournaments;

[System.Serializable]
public class SandboxMission : Mission
{
    /// <summary>
    /// Serialized under the short JSON key DB; nothing in this class reads it.
    /// </summary>
    [JsonProperty("DB")]
    public bool IsDebugOnly;

    /// <summary>
    /// Serialized under the JSON key RC; not read in this class.
    /// </summary>
    [JsonProperty("RC")]
    public bool IsReleaseCandidate;

    public override void ApplyIntroSubtitle(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    public override void ApplyArenaName(TextLabel label)
    {
        ApplySandboxKey(label);
    }

    /// <summary>
    /// Sets the key to Name directly with false as the second argument, where ShowTitle passes
    /// true.
    /// </summary>
    public override void ReportNameHidden1(TextLabel label)
    {
        label.SetKey(base.Name, false);
    }

    public override void ReportFormattedLine2(TextLabel label)
    {
        ApplyFormattedKey(label);
    }

    public override void ApplyIntroTitle(TextLabel label)
    {
        ApplySandboxKey(label);
    }

    public override void ReportBaseStatus2(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    private void ApplySandboxKey(TextLabel label)
    {
        label.SetKeyPrefix("Sandbox/Mission");
        ShowTitle(label);
    }

    public override void ReportSandboxMission4(TextLabel label)
    {
        ApplySandboxKey(label);
    }

    public override void ApplyMatchListTitle(TextLabel label)
    {
        ApplySandboxKey(label);
    }

    public override void ReportSandboxMission6(TextLabel label)
    {
        ApplySandboxKey(label);
    }

    public override void ReportHeaderLine2(TextLabel label)
    {
        ApplyHeaderKey(label);
    }

    private void ApplyHeaderKey(TextLabel label)
    {
        label.SetKeyPrefix("H");
        ShowTitle(label);
    }

    public override void ReportBaseStatus3(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    public override void ReportMissingModeWarning(TextLabel label)
    {
        ApplyVictoryScreen(label);
        // ApplyVictoryScreen runs first so label.GetText() below returns its text, which becomes
        // the second format argument.
        if (GenerateMapOnLaunch)
        {
            // The current match setup's GameSetIndex wins; without a setup, GetMap(-1, 1) supplies
            // the set index, while the other seed overrides pass 0 except
            // ReportSkinUnlockMigration.
            int num = MatchController2.Instance.CurrentSetup == null ? GetMap(-1, 1).SetIndex : MatchController2.Instance.CurrentSetup.GameSetIndex;
            label.SetText(LanguageManager.Instance.GetFormatted("Match.GetModeFromMission: match #{0}'s mission is null (missionID={1})!", "A1002M", new string[] { num.ToString(), label.GetText() }));
        }
    }

    public override void ApplyGameScreenTitle(TextLabel label)
    {
        ApplySandboxKey(label);
    }

    public override void ReportHeaderLine3(TextLabel label)
    {
        ApplyHeaderKey(label);
    }

    public override void ReportRegionWarning(TextLabel label)
    {
        ApplyVictoryScreen(label);
        if (GenerateMapOnLaunch)
        {
            int num = MatchController2.Instance.CurrentSetup == null ? GetMap(-1, 0).SetIndex : MatchController2.Instance.CurrentSetup.GameSetIndex;
            // Unlike the other seed overrides, the label's current text is not passed; the array
            // holds the index followed by four nulls.
            label.SetText(LanguageManager.Instance.GetFormatted("T{0}_R{1}", "Y", new string[] { num.ToString(), null, null, null, null }));
        }
    }

    public override void ReportNameHidden2(TextLabel label)
    {
        label.SetKey(base.Name, false);
    }

    public override void ReportSandboxMission8(TextLabel label)
    {
        ApplySandboxKey(label);
    }

    public override void ReportPlayerAIWarning(TextLabel label)
    {
        ApplyVictoryScreen(label);
        if (GenerateMapOnLaunch)
        {
            int num = MatchController2.Instance.CurrentSetup == null ? GetMap(-1, 0).SetIndex : MatchController2.Instance.CurrentSetup.GameSetIndex;
            // Here the label text comes first and the index second.
            label.SetText(LanguageManager.Instance.GetFormatted("ResetPlayerAIsWarning", "resolutionEngineVersion", new string[] { label.GetText(), num.ToString() }));
        }
    }

    public override void ReportFormattedLine3(TextLabel label)
    {
        ApplyFormattedKey(label);
    }

    public override void ReportSkinUnlockMigration(TextLabel label)
    {
        ApplyVictoryScreen(label);
        if (GenerateMapOnLaunch)
        {
            int num = MatchController2.Instance.CurrentSetup == null ? GetMap(-1, 1).SetIndex : MatchController2.Instance.CurrentSetup.GameSetIndex;
            // Eight arguments: label text, index, then six nulls.
            label.SetText(LanguageManager.Instance.GetFormatted("Beta 2.2 RC5 migration", "UnlockingSkins", new string[] { label.GetText(), num.ToString(), null, null, null, null, null, null }));
        }
    }

    public override void ReportSandboxMission9(TextLabel label)
    {
        ApplySandboxKey(label);
    }

    public override void ReportSandboxMission10(TextLabel label)
    {
        ApplySandboxKey(label);
    }

    public override void ReportFormattedLine4(TextLabel label)
    {
        ApplyFormattedKey(label);
    }

    /// <summary>
    /// Overrides the inherited title step, so every private helper here ends by setting the key to
    /// Name with true.
    /// </summary>
    public override void ShowTitle(TextLabel label)
    {
        label.SetKey(base.Name, true);
    }

    public SandboxMission()
        : base()
    {
    }

    public override void ApplyGameScreenSubtitle(TextLabel label)
    {
        ApplyVictoryScreen(label);
        if (GenerateMapOnLaunch)
        {
            int num = MatchController2.Instance.CurrentSetup == null ? GetMap(-1, 0).SetIndex : MatchController2.Instance.CurrentSetup.GameSetIndex;
            // Label text first, index second, as in ReportPlayerAIWarning.
            label.SetText(LanguageManager.Instance.GetFormatted("Game", "ScreenSubtitle_MapGenerationSeedDecorator", new string[] { label.GetText(), num.ToString() }));
        }
    }

    /// <summary>
    /// Prefix helper like ApplySandboxKey and ApplyHeaderKey, differing only in the prefix string.
    /// </summary>
    private void ApplyFormattedKey(TextLabel label)
    {
        label.SetKeyPrefix("{0}{1}");
        ShowTitle(label);
    }

    /// <summary>
    /// Same call as ShowTitle, made directly instead of through a prefix helper.
    /// </summary>
    public override void ReportNameShown2(TextLabel label)
    {
        label.SetKey(base.Name, true);
    }

    public override void ReportHeaderLine4(TextLabel label)
    {
        ApplyHeaderKey(label);
    }
}
