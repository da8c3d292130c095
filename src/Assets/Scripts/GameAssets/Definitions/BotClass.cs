/*
 * Holds one bot class's tunable stats: health, shield, movement, weapon, AI timing, respawn and
 * unlock data. The stats are stored as short-keyed JSON fields. Write-only legacy properties map
 * older long JSON keys onto those same fields, and plain setter methods let code assign them
 * directly. GetDisplayStats turns the stats into a fixed-order string array for display and caches
 * it on first use. Availability checks return true in Sandbox matches and otherwise pass
 * UnlockStatus to FeatureUnlockManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BotClass : ColorPalette.StorableObject, IEquatable<BotClass>
{
    /// <summary>
    /// Class name constants compared against Name elsewhere; renaming one without renaming the
    /// stored definition breaks the match.
    /// </summary>
    public const string AssaultName = "Assault";
    public const string ShotgunName = "Shotgun";
    public const string SniperName = "Sniper";
    public const string MachineGunName = "MachineGun";

    /// <summary>
    /// Short JSON keys keep stored definitions compact; changing a key string makes existing data
    /// load into the legacy setters below or not at all.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("H")]
    [Header("Locomotion")]
    public long Health;
    [Newtonsoft.Json.JsonProperty("S")]
    public long Shield;
    [Newtonsoft.Json.JsonProperty("SRC")]
    public long ShieldRefillCooldown;
    [Newtonsoft.Json.JsonProperty("SRD")]
    public long ShieldRefillDuration;

    [Newtonsoft.Json.JsonProperty("MS")]
    [Header("Locomotion")]
    public long MoveSpeed;
    [Newtonsoft.Json.JsonProperty("BMS")]
    public long BallMoveSpeed;
    [Newtonsoft.Json.JsonProperty("RMS")]
    public long RepulsionMoveSpeed;
    [Newtonsoft.Json.JsonProperty("MCR")]
    public long MovingCollisionRadius;
    [Newtonsoft.Json.JsonProperty("SCR")]
    public long ShortCollisionRadius;

    [Newtonsoft.Json.JsonProperty("AA")]
    [Header("Weapon")]
    public long AttackAimingDuration;
    [Newtonsoft.Json.JsonProperty("ABC")]
    public long AttackBulletCount;
    [Newtonsoft.Json.JsonProperty("ABLC")]
    public long AttackBulletLoopCount;
    [Newtonsoft.Json.JsonProperty("ABD")]
    public long AttackBulletDuration;
    [Newtonsoft.Json.JsonProperty("AP")]
    public long AttackPower;
    [Newtonsoft.Json.JsonProperty("SRP")]
    public long ShortRangeAttackPrecision;
    [Newtonsoft.Json.JsonProperty("MRP")]
    public long MediumRangeAttackPrecision;
    [Newtonsoft.Json.JsonProperty("LRP")]
    public long LongRangeAttackPrecision;

    /// <summary>
    /// Counted in simulation steps: GetDisplayStats multiplies it by SimulationStepMilis to show it
    /// as a duration.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("AIP")]
    [Header("AI")]
    public int AiPeriodValue;

    /// <summary>
    /// Respawn delays are floats, unlike the long-valued combat stats above.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("RMY")]
    [Header("Respawn")]
    public float RespawnMinDelay;
    [Newtonsoft.Json.JsonProperty("RNY")]
    public float RespawnMaxDelay;

    [Newtonsoft.Json.JsonProperty("HD")]
    [Header("Misc")]
    public bool IsHidden;
    /// <summary>
    /// Feature id passed to FeatureUnlockManager by IsAvailable and IsUnlockable.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("LF")]
    public FeatureUnlockManager.FeatureId UnlockStatus;
    [Newtonsoft.Json.JsonProperty("MI")]
    public float MoveInterval;

    /// <summary>
    /// Display strings built once by GetDisplayStats; nothing in this class clears it, so Set*
    /// calls made after the first GetDisplayStats are not shown.
    /// </summary>
    string[] valuesCache;

    #region Json legacy compatibility
    /// <summary>
    /// Each property here has only a setter, so it can take a value in from JSON but never give one
    /// back. A document with an old long key such as "MaxHealth" lands in the same field as the new
    /// short key "H".
    /// </summary>
    [Newtonsoft.Json.JsonProperty("AttackBulletCount")]
    public long AttackBulletCountSetting {
        set { AttackBulletCount = value; }
    }

    [Newtonsoft.Json.JsonProperty("MaxHealth")]
    public long MaxHealthSetting {
        set { Health = value; }
    }

    [Newtonsoft.Json.JsonProperty("ShieldArmor")]
    public long ShieldArmorSetting {
        set { Shield = value; }
    }

    [Newtonsoft.Json.JsonProperty("ShieldRefillCooldown")]
    public long ShieldRefillCooldownSetting {
        set { ShieldRefillCooldown = value; }
    }

    [Newtonsoft.Json.JsonProperty("ShieldRefillDuration")]
    public long ShieldRefillDurationSetting {
        set { ShieldRefillDuration = value; }
    }

    [Newtonsoft.Json.JsonProperty("AttackBulletDuration")]
    public long AttackBulletDurationSetting {
        set { AttackBulletDuration = value; }
    }

    [Newtonsoft.Json.JsonProperty("AttackPower")]
    public long AttackPowerSetting {
        set { AttackPower = value; }
    }

    [Newtonsoft.Json.JsonProperty("AttackAimingDuration")]
    public long AttackAimingDurationSetting {
        set { AttackAimingDuration = value; }
    }

    [Newtonsoft.Json.JsonProperty("MoveSpeed")]
    public long MoveSpeedSetting {
        set { MoveSpeed = value; }
    }

    [Newtonsoft.Json.JsonProperty("MovingCollisionRadius")]
    public long MovingCollisionRadiusSetting {
        set { MovingCollisionRadius = value; }
    }

    /// <summary>
    /// The old "AIPeriod" key is read as long and converted to the int AiPeriodValue.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("AIPeriod")]
    public long AiPeriod {
        set { AiPeriodValue = EnumConverter.ToInt<long>(value); }
    }

    [Newtonsoft.Json.JsonProperty("ShortRangeAttackPrecision")]
    public int ShortRangeAttackPrecisionSetting {
        set { ShortRangeAttackPrecision = value; }
    }

    [Newtonsoft.Json.JsonProperty("MediumRangeAttackPrecision")]
    public int MediumRangeAttackPrecisionSetting {
        set { MediumRangeAttackPrecision = value; }
    }

    [Newtonsoft.Json.JsonProperty("LongRangeAttackPrecision")]
    public int LongRangeAttackPrecisionSetting {
        set { LongRangeAttackPrecision = value; }
    }

    [Newtonsoft.Json.JsonProperty("RepulsionMoveSpeed")]
    public long RepulsionMoveSpeedSetting {
        set { RepulsionMoveSpeed = value; }
    }

    [Newtonsoft.Json.JsonProperty("WithBallmoveSpeed")]
    public long BallMoveSpeedSetting {
        set { BallMoveSpeed = value; }
    }
    #endregion

    public void SetAttackPower(long Value) { AttackPower = Value; }
    public void SetAiPeriod(long Value) { AiPeriodValue = EnumConverter.ToInt<long>(Value); }
    public void SetAttackPowerValue(long Value) { AttackPower = Value; }
    public void SetAttackBulletDuration(long Value) { AttackBulletDuration = Value; }
    public void SetHealth(long Value) { Health = Value; }
    public void SetMovingCollisionRadius(long Value) { MovingCollisionRadius = Value; }
    public void SetShortRangeAttackPrecision(int Value) { ShortRangeAttackPrecision = Value; }
    public void SetMediumRangeAttackPrecision(int Value) { MediumRangeAttackPrecision = Value; }
    public void SetShieldRefillCooldown(long Value) { ShieldRefillCooldown = Value; }
    public void SetMoveSpeed(long Value) { MoveSpeed = Value; }
    public void SetShieldRefillDuration(long Value) { ShieldRefillDuration = Value; }
    public void SetHealthRaw(long Value) { Health = Value; }
    public void SetShield(long Value) { Shield = Value; }
    public void AssignShieldRefillDuration(long Value) { ShieldRefillDuration = Value; }
    public void SetAttackAimingDuration(long Value) { AttackAimingDuration = Value; }
    public void AssignShortRangeAttackPrecision(int Value) { ShortRangeAttackPrecision = Value; }
    public void AssignShieldRefillCooldown(long Value) { ShieldRefillCooldown = Value; }
    public void AssignAttackBulletDuration(long Value) { AttackBulletDuration = Value; }
    public void AssignHealth(long Value) { Health = Value; }
    public void SetAttackBulletCount(long Value) { AttackBulletCount = Value; }
    public void AssignAttackAimingDuration(long Value) { AttackAimingDuration = Value; }
    public void AssignAttackBulletCount(long Value) { AttackBulletCount = Value; }
    public void SetBallMoveSpeed(long Value) { BallMoveSpeed = Value; }

    /// <summary>
    /// The Sandbox check reads the running match's mode from MatchController2.Instance, so a match
    /// controller must exist before this is called.
    /// </summary>
    public bool IsAvailable(MatchController2.GameMode2 mode = MatchController2.GameMode2.Campaign)
    {
        if(MatchController2.Instance.GameMode == MatchController2.GameMode2.Sandbox)
            return true;
        return FeatureUnlockManager.Instance.IsFeatureUnlocked(UnlockStatus);
    }

    /// <summary>
    /// Same Sandbox shortcut as IsAvailable, but otherwise asks whether the player owns the feature
    /// rather than whether it is unlocked.
    /// </summary>
    public bool IsUnlockable(MatchController2.GameMode2 mode = MatchController2.GameMode2.Campaign)
    {
        if(MatchController2.Instance.GameMode == MatchController2.GameMode2.Sandbox)
            return true;
        return FeatureUnlockManager.Instance.IsFeatureOwnedByPlayer(UnlockStatus);
    }

    /// <summary>
    /// The array slots are positional, as the trailing index comments mark. Inserting or reordering
    /// an Add shifts every later slot for any code that reads by index.
    /// </summary>
    public string[] GetDisplayStats()
    {
        // A null or empty cache triggers a rebuild; a filled one is returned as-is.
        if(CollectionUtil.IsNullOrEmpty(valuesCache))
        {
            List<string> valuesList = new List<string>();

            valuesList.Add(Health.ToString());//0
            valuesList.Add(Shield.ToString());//1
            // Timing and speed values are divided by 1000 as floats, so 2500 shows as "2.5".
            valuesList.Add((ShieldRefillCooldown / 1_000f).ToString());//2
            valuesList.Add((ShieldRefillDuration / 1_000f).ToString());//3

            valuesList.Add((MoveSpeed / 1_000f).ToString());//4
            valuesList.Add((BallMoveSpeed / 1_000f).ToString());//5

            valuesList.Add(AttackPower.ToString());//6
            valuesList.Add((AttackAimingDuration / 1_000f).ToString());//7
            valuesList.Add(AttackBulletCount.ToString());//8
            valuesList.Add(AttackBulletLoopCount.ToString());//9
            // Burst length: the gaps between shots times the per-shot duration. With 3 bullets and
            // 200 each, (3−1)*200/1000 gives "0.4". A single bullet or none shows "-".
            valuesList.Add(AttackBulletCount <= 1 ?
                    "-" : ((AttackBulletCount - 1) * AttackBulletDuration / 1_000f).ToString());//10
            valuesList.Add(ShortRangeAttackPrecision.ToString());//11
            valuesList.Add(MediumRangeAttackPrecision.ToString());//12
            valuesList.Add(LongRangeAttackPrecision.ToString());//13

            // Converts steps to a duration. With AiPeriodValue 5 and 100 per step, 5*100/1000
            // gives "0.5". This needs MatchController2.Instance to be set.
            valuesList.Add((AiPeriodValue * MatchController2.Instance.SimulationStepMilis()
                / 1_000f).ToString());//14

            valuesCache = valuesList.ToArray();
        }
        return valuesCache;
    }

    /// <summary>
    /// Equality is by Name alone, using ordinal comparison. Other must be non-null, or this throws.
    /// </summary>
    public bool Equals(BotClass Other) => Name.Equals(Other.Name);
}
