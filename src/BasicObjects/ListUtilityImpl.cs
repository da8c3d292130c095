/*
 * A mission that applies its serialized target-selector setup when finished and, on copy, takes
 * the slot count and a new target-selector setup built from the source.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Gladiabots;
using GARVINOR;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

[Serializable]
public abstract class ModeSelectedObject : Mission
{
    [JsonProperty("2C")]
    public Match.TeamSetup2 TargetSelector;

    protected ModeSelectedObject()
    {
    }

    public override void OnFinished()
    {
        ApplyLayoutFromZero(2, this.TargetSelector);
    }

    public override void CopyFrom(StorableObject source, bool copyAll = false)
    {
        base.CopyFrom(source, copyAll);
        // The source must be a ModeSelectedObject; otherwise the cast yields null and the next
        // line throws.
        ModeSelectedObject abstractQuessage = source as ModeSelectedObject;
        this.SlotCount = abstractQuessage.SlotCount;
        this.TargetSelector = new Match.TeamSetup2(abstractQuessage.TargetSelector);
    }
}
