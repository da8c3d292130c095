/*
 * Describes one bot model's presentation. It links to a BotClass by ClassName and names the
 * locomotion and weapon models along with their scale factors. It also holds aim-hold tuning,
 * hit-feedback offsets and an unlock feature id. Unlock queries all pass UnlockStatus to
 * FeatureUnlockManager, reaching it either through Instance or through GetInstance(). Read-only
 * aliases expose the model ids and scales without adding JSON keys.
 */
using System;
using UnityEngine;

[Serializable]
public class BotModel : ColorPalette.StorableObject, IEquatable<BotModel>
{
    /// <summary>
    /// Must match a BotClass Name for FindBotClass to resolve it.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("C")]
    public string ClassName;
    [Newtonsoft.Json.JsonProperty("LM")]
    [Header("Locomotion")]
    public string LocomotionModel;
    [Newtonsoft.Json.JsonProperty("WM")]
    [Header("Weapon")]
    public string WeaponModel;
    [Newtonsoft.Json.JsonProperty("BT")]
    public Bullet.BulletOwnerKind Behaviour;
    [Newtonsoft.Json.JsonProperty("AHF")]
    public float AimHoldFactor;
    [Newtonsoft.Json.JsonProperty("AHL")]
    public float AimHoldLength;
    [Newtonsoft.Json.JsonProperty("AHR")]
    public float AimHoldRadius;
    [Newtonsoft.Json.JsonProperty("HD")]
    public bool IsHidden;
    [Newtonsoft.Json.JsonProperty("LF")]
    public FeatureUnlockManager.FeatureId UnlockStatus;
    /// <summary>
    /// These initializers stay in effect when the data carries no value for the key, e.g.
    /// locomotion scale 0.3.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("SSC")]
    public float ShieldSpeedScale = 1f;
    [Newtonsoft.Json.JsonProperty("LMS")]
    public float LocomotionSpeedScale = 0.3f;
    [Newtonsoft.Json.JsonProperty("WMS")]
    public float WeaponSpeedScale = 1f;

    public bool IsPurchasable()
    {
        return FeatureUnlockManager.Instance.IsFeatureOwnedByPlayer(UnlockStatus);
    }

    public bool Equals(BotModel Other) => Name.Equals(Other.Name);
    /// <summary>
    /// The name matchers differ only in culture rules: InvariantCulture variants apply linguistic
    /// case folding, Ordinal variants compare characters directly.
    /// </summary>
    public bool MatchesNameInvariant(BotModel Other) => Name.Equals(Other.Name, StringComparison.InvariantCultureIgnoreCase);

    /// <summary>
    /// Calls GetDef on the repository directly, so GetByName's fallback is bypassed; false is
    /// passed as the Error flag. BotClassRepository.Instance must already be set.
    /// </summary>
    public BotClass FindBotClass()
    {
        return BotClassRepository.Instance.GetDef(ClassName, false);
    }

    public bool IsUnlocked()
    {
        return FeatureUnlockManager.Instance.IsFeatureUnlocked(UnlockStatus);
    }

    public bool IsUnlockedInProfile() => FeatureUnlockManager.GetInstance().IsFeatureUnlocked(UnlockStatus);
    public bool MatchesNameOrdinalIgnoreCase(BotModel Other) => Name.Equals(Other.Name, StringComparison.OrdinalIgnoreCase);
    /// <summary>
    /// Returns CanUseFeature as-is, despite the name.
    /// </summary>
    public bool IsLocked() => FeatureUnlockManager.Instance.CanUseFeature(UnlockStatus);

    public BotClass FindBotClassOrDefault()
    {
        // Same lookup as FindBotClass, but passes true as the Error flag.
        return BotClassRepository.Instance.GetDef(ClassName, true);
    }

    public bool IsUnlockedInSaveData() => FeatureUnlockManager.GetInstance().IsFeatureUnlocked(UnlockStatus);
    public bool MatchesNameIgnoringCase(BotModel Other) => Name.Equals(Other.Name, StringComparison.InvariantCultureIgnoreCase);
    public bool IsOwnedInProfile() => FeatureUnlockManager.GetInstance().IsEnabledForPlayer(UnlockStatus);
    public bool IsPurchasableNow() => FeatureUnlockManager.Instance.IsFeatureOwnedByPlayer(UnlockStatus);
    public bool IsLockedInProfile() => FeatureUnlockManager.GetInstance().CanUseFeature(UnlockStatus);
    public bool IsUnlockedNow() => FeatureUnlockManager.Instance.IsFeatureUnlocked(UnlockStatus);
    public bool IsLockedInSaveData() => FeatureUnlockManager.GetInstance().CanUseFeature(UnlockStatus);
    public bool IsLockedNow() => FeatureUnlockManager.Instance.CanUseFeature(UnlockStatus);
    public bool MatchesNameCaseless(BotModel Other) => Name.Equals(Other.Name, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The JsonIgnore aliases keep these getters out of serialized output, so each value is stored
    /// once under its own key.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore] public string BodyId => LocomotionModel;
    [Newtonsoft.Json.JsonIgnore] public string WeaponId => WeaponModel;
    [Newtonsoft.Json.JsonIgnore] public float BodyModelScale => LocomotionSpeedScale;
    [Newtonsoft.Json.JsonIgnore] public float WeaponModelScale => WeaponSpeedScale;
    [Newtonsoft.Json.JsonIgnore] public float ShieldScale => ShieldSpeedScale;

    /// <summary>
    /// Hit-feedback fields have no JsonProperty attribute, so any JSON key for them is the field
    /// name itself.
    /// </summary>
    [Header("Hit feedback")]
    public float HitOffsetStrength = 0.1f;
    public float HitOffsetSpread = 0.05f;
    public float HitOffsetFadeSpeed = 10f;
}
