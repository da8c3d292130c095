/*
 * A tutorial mission record. Its bot slots (Steps) and tutorial settings are serialized to JSON
 * under short keys, and it fills text labels for its base class's many screen hooks. Each label
 * hook routes to one of three helpers. ShowMissionTutorial and ShowMoveSpeedHint set a string
 * table and then call the base ShowTitle, while ShowChapterTitle sets a chapter key from
 * SlotCount. The Collect methods rebuild an int list from the slots' BotIds. The CopyFrom variants
 * copy base data, then Steps and TutorialConfig, from another TutorialMission.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Newtonsoft.Json;

using ColorPalette;

using Gladiabots;

[Serializable]
public class TutorialMission : ModeSelectedObject
{
    /// <summary>
    /// The JSON keys are short codes; renaming them changes how saved missions read back.
    /// </summary>
    [JsonProperty("1C")]
    public Match.TeamSetup2 Steps;

    [JsonProperty("TT")]
    public MissionTutorialConfig TutorialConfig;

    public override void OnMissionVisitStart(TextLabel label)
    {
        this.ShowMissionTutorial(label);
    }

    public override void OnMissionVisitEnd(TextLabel label)
    {
        this.ShowMissionTutorial(label);
    }

    /// <summary>
    /// Counts as finished once HasVictoryEntries is true; CanPlayPrimary uses the same test.
    /// </summary>
    public override bool IsNotFinished()
    {
        return !this.HasVictoryEntries();
    }

    /// <summary>
    /// ids is passed by ref so Reset can supply or replace the list; then each slot's BotId, from
    /// slot 0 up, is passed to AddUnique.
    /// </summary>
    public void CollectStepIds(ref List<int> ids)
    {
        ListUtility.Reset<int>(ref ids, null);
        for (int a = 0; a < this.Steps.Slots.Length; a++)
        {
            Match.TeamSlot slot = this.Steps.Slots[a];
            CollectionUtil.AddUnique<int>(ids, slot.BotId, null);
        }
    }

    public override void ApplyListenerError(TextLabel label)
    {
        this.ShowMissionTutorial(label);
    }

    public override void ApplyArenaName(TextLabel label)
    {
        this.ShowMissionTutorial(label);
    }

    public override void OnStepVisitC(TextLabel label)
    {
        this.ShowMissionTutorial(label);
    }

    public override void ApplyMatchListTitle(TextLabel label)
    {
        this.ShowMissionTutorial(label);
    }

    public override void OnStepVisitE(TextLabel label)
    {
        this.ShowMissionTutorial(label);
    }

    public override bool CanPlayPrimary()
    {
        return !this.HasVictoryEntries();
    }

    public override void OnStepVisitF(TextLabel label)
    {
        this.ShowMoveSpeedHint(label);
    }

    /// <summary>
    /// source must be a TutorialMission, since the as cast gives null otherwise and reading its
    /// Steps then throws. Steps becomes a new TeamSetup2 built from the source's, and
    /// TutorialConfig is assigned directly.
    /// </summary>
    public override void CopyFrom(StorableObject source, bool keepIdentity = false)
    {
        base.CopyFrom(source, keepIdentity);

        TutorialMission tutorialMission = source as TutorialMission;
        this.Steps = new Match.TeamSetup2(tutorialMission.Steps);
        this.TutorialConfig = tutorialMission.TutorialConfig;
    }

    /// <summary>
    /// Like CollectStepIds but starts at slot 1, so slot 0's BotId is not added from that slot.
    /// With zero or one slot, nothing is added after Reset.
    /// </summary>
    public void CollectStepIdsSkipFirst(ref List<int> ids)
    {
        ListUtility.Reset<int>(ref ids, null);
        for (int a = 1; a < this.Steps.Slots.Length; a++)
        {
            Match.TeamSlot slot = this.Steps.Slots[a];
            CollectionUtil.AddUnique<int>(ids, slot.BotId, null);
        }
    }

    public override void OnStepVisitG(TextLabel label)
    {
        this.ShowMissionTutorial(label);
    }

    public override void OnStepVisitH(TextLabel label)
    {
        this.ShowMoveSpeedHint(label);
    }

    public override void ApplyIntroTitle(TextLabel label)
    {
        this.ShowChapterTitle(label);
    }

    public override void ApplyIntroSubtitle(TextLabel label)
    {
        this.ShowMissionTutorial(label);
    }

    public override void OnStepVisitK(TextLabel label)
    {
        this.ShowMoveSpeedHint(label);
    }

    public override void ApplyGameScreenSubtitle(TextLabel label)
    {
        this.ShowMissionTutorial(label);
    }

    public override void OnStepVisitM(TextLabel label)
    {
        this.ShowMoveSpeedHint(label);
    }

    public override void ApplyGameScreenTitle(TextLabel label)
    {
        this.ShowChapterTitle(label);
    }

    public override void OnStepVisitN(TextLabel label)
    {
        this.ShowMoveSpeedHint(label);
    }

    /// <summary>
    /// Same walk as CollectStepIdsSkipFirst, from slot 1.
    /// </summary>
    public void CollectStepIdsLoop(ref List<int> ids)
    {
        ListUtility.Reset<int>(ref ids, null);
        for (int a = 1; a < this.Steps.Slots.Length; a++)
        {
            Match.TeamSlot slot = this.Steps.Slots[a];
            CollectionUtil.AddUnique<int>(ids, slot.BotId, null);
        }
    }

    /// <summary>
    /// Calls base.CopyFrom, not a base CopyFromAlt, then copies the same two fields as CopyFrom.
    /// </summary>
    public override void CopyFromAlt(StorableObject source, bool keepIdentity = false)
    {
        base.CopyFrom(source, keepIdentity);

        TutorialMission tutorialMission = source as TutorialMission;
        this.Steps = new Match.TeamSetup2(tutorialMission.Steps);
        this.TutorialConfig = tutorialMission.TutorialConfig;
    }

    /// <summary>
    /// The table is set first, then ShowTitle runs on the same label.
    /// </summary>
    public void ShowMoveSpeedHint(TextLabel label)
    {
        label.SetTable("_Texture2MoveSpeed");
        this.ShowTitle(label);
    }

    /// <summary>
    /// Same walk as CollectStepIds, from slot 0.
    /// </summary>
    public void CollectAllStepIds(ref List<int> ids)
    {
        ListUtility.Reset<int>(ref ids, null);
        for (int a = 0; a < this.Steps.Slots.Length; a++)
        {
            Match.TeamSlot slot = this.Steps.Slots[a];
            CollectionUtil.AddUnique<int>(ids, slot.BotId, null);
        }
    }

    public override void OnStepVisitP(TextLabel label)
    {
        this.ShowMoveSpeedHint(label);
    }

    public override void OnStepVisitQ(TextLabel label)
    {
        this.ShowMoveSpeedHint(label);
    }

    public void ShowMissionTutorial(TextLabel label)
    {
        label.SetTable("Tutorial/Mission");
        this.ShowTitle(label);
    }

    public override void OnStepVisitR(TextLabel label)
    {
        this.ShowMissionTutorial(label);
    }

    /// <summary>
    /// The key is built from SlotCount: with SlotCount 3 it is Chapter/3 in the Tutorial table.
    /// </summary>
    private void ShowChapterTitle(TextLabel label)
    {
        label.SetTable("Tutorial");
        label.SetKey(string.Format("Chapter/{0}", this.SlotCount), true);
    }

    /// <summary>
    /// Same copy as CopyFrom, again through base.CopyFrom.
    /// </summary>
    public override void CopyFromTutorialC(StorableObject source, bool keepIdentity = false)
    {
        base.CopyFrom(source, keepIdentity);

        TutorialMission tutorialMission = source as TutorialMission;
        this.Steps = new Match.TeamSetup2(tutorialMission.Steps);
        this.TutorialConfig = tutorialMission.TutorialConfig;
    }

    public override void OnStepVisitS(TextLabel label)
    {
        this.ShowChapterTitle(label);
    }

    public override void CopyFromTutorialD(StorableObject source, bool keepIdentity = false)
    {
        base.CopyFrom(source, keepIdentity);

        TutorialMission tutorialMission = source as TutorialMission;
        this.Steps = new Match.TeamSetup2(tutorialMission.Steps);
        this.TutorialConfig = tutorialMission.TutorialConfig;
    }

    public override void OnStepVisitT(TextLabel label)
    {
        this.ShowMissionTutorial(label);
    }
}
