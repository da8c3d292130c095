/*
 * A multiplayer mission whose label overrides all delegate to a few routines. Many reuse the
 * inherited ApplyVictoryScreen; the rest pick one of three private helpers, each of which sets a
 * key prefix on the label and then calls the inherited ShowTitle. No state is kept here, so each
 * override's output depends only on the label and the inherited members.
 */
using UnityEngine;
using Gladiabots.UserInterface;
using Gladiabots.Simulation;
using Gladiabots.Arbitrations;
using Gladiabots.Comm;
using Gladiabots.Arbitrations.API;
using Newtonsoft.Json;
using GARVINOR;
using Gladiabots.Trophies;

[System.Serializable]
public class MultiplayerMission : Mission
{
    /// <summary>
    /// Delegates to the inherited ApplyVictoryScreen, as the other Default-named overrides,
    /// ApplyIntroSubtitle and ApplyErrorColor do.
    /// </summary>
    public override void ApplyGameScreenSubtitle(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    public override void ReportDefaultMission2(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    /// <summary>
    /// All target-selector report overrides share ApplyTargetSelectorKey.
    /// </summary>
    public override void ReportTargetSelectorMission1(TextLabel label)
    {
        ApplyTargetSelectorKey(label);
    }

    /// <summary>
    /// Game-screen title, intro title, match-list title, arena name and the Multiplayer-named
    /// reports share ApplyMultiplayerKey.
    /// </summary>
    public override void ApplyGameScreenTitle(TextLabel label)
    {
        ApplyMultiplayerKey(label);
    }

    public override void ApplyIntroTitle(TextLabel label)
    {
        ApplyMultiplayerKey(label);
    }

    public override void ReportDefaultMission3(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    /// <summary>
    /// Both chapter report overrides go through ApplyChapterKey.
    /// </summary>
    public override void ReportChapterMission1(TextLabel label)
    {
        ApplyChapterKey(label);
    }

    public override void ReportDefaultMission4(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    public override void ReportTargetSelectorMission2(TextLabel label)
    {
        ApplyTargetSelectorKey(label);
    }

    public override void ReportTargetSelectorMission3(TextLabel label)
    {
        ApplyTargetSelectorKey(label);
    }

    public override void ReportTargetSelectorMission4(TextLabel label)
    {
        ApplyTargetSelectorKey(label);
    }

    /// <summary>
    /// The prefix is set before ShowTitle runs so it is already in place when the title is shown.
    /// </summary>
    private void ApplyMultiplayerKey(TextLabel label)
    {
        label.SetKeyPrefix("Multiplayer/Mission");
        ShowTitle(label);
    }

    public override void ReportChapterMission2(TextLabel label)
    {
        ApplyChapterKey(label);
    }

    /// <summary>
    /// Same order as ApplyMultiplayerKey, prefix first and then ShowTitle; only the prefix string
    /// differs.
    /// </summary>
    private void ApplyTargetSelectorKey(TextLabel label)
    {
        label.SetKeyPrefix("Unable to find {0} target selector config!");
        ShowTitle(label);
    }

    public override void ApplyMatchListTitle(TextLabel label)
    {
        ApplyMultiplayerKey(label);
    }

    public override void ReportDefaultMission5(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    public override void ApplyIntroSubtitle(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    public override void ReportMultiplayerMission4(TextLabel label)
    {
        ApplyMultiplayerKey(label);
    }

    public override void ReportTargetSelectorMission5(TextLabel label)
    {
        ApplyTargetSelectorKey(label);
    }

    public override void ReportDefaultMission7(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    public override void ReportDefaultMission8(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    public override void ReportMultiplayerMission5(TextLabel label)
    {
        ApplyMultiplayerKey(label);
    }

    public override void ApplyArenaName(TextLabel label)
    {
        ApplyMultiplayerKey(label);
    }

    public override void ReportMultiplayerMission7(TextLabel label)
    {
        ApplyMultiplayerKey(label);
    }

    /// <summary>
    /// Third prefix helper, with the same prefix-then-ShowTitle order.
    /// </summary>
    private void ApplyChapterKey(TextLabel label)
    {
        label.SetKeyPrefix("Chapter {0} - Level {1}");
        ShowTitle(label);
    }

    public override void ReportMultiplayerMission8(TextLabel label)
    {
        ApplyMultiplayerKey(label);
    }

    public override void ReportDefaultMission9(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    /// <summary>
    /// Despite its name this writes the victory-screen text through ApplyVictoryScreen and sets no
    /// colour here.
    /// </summary>
    public override void ApplyErrorColor(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    public override void ReportDefaultMission11(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    public override void ReportDefaultMission12(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    public override void ReportDefaultMission13(TextLabel label)
    {
        ApplyVictoryScreen(label);
    }

    /// <summary>
    /// Last of the Multiplayer-named reports, handled like ApplyMultiplayerKey's other callers.
    /// </summary>
    public override void ReportMultiplayerMission9(TextLabel label)
    {
        ApplyMultiplayerKey(label);
    }
}
