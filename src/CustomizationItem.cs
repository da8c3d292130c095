/// <summary>
/// Base type for a cosmetic with a variant string, a tier and exclusive and hidden flags;
/// subclasses supply the key for its category. Pricing reads that category's TierPrices, and the
/// variant key and path strings build on an overridable base label.
/// </summary>
public abstract class CustomizationItem
{
    public string Variant;
    public int Tier;
    public bool IsExclusive;
    public bool IsHidden;

    protected CustomizationItem() { }

    protected abstract string GetLookupKey();

    public virtual int GetTier()
    {
        return Tier;
    }

    public virtual bool IsAvailableFor(int slot, BotClass botClass)
    {
        return ConditionGate.Instance.HasKeyAtOrEmpty(this, slot, botClass);
    }

    public bool HasExclusiveAccess()
    {
        return !IsExclusive || FeatureUnlockManager.Instance.IsFeatureUnlocked(FeatureUnlockManager.FeatureId.ExclusiveSkins);
    }

    public bool CanBeUsed(int slot, BotClass botClass)
    {
        // Usable if the gate allows it, or if it is exclusive and the exclusive-skins feature is
        // unlocked.
        return IsAvailableFor(slot, botClass) || IsExclusive && HasExclusiveAccess();
    }

    public int GetTierPrice()
    {
        int tier = GetTier();
        // Tiers below 1 are free; tier n reads TierPrices[n-1], e.g. tier 2 costs TierPrices[1].
        if (tier < 1) { return 0; }
        string cameraName = GetLookupKey();
        int[] prices = SharedConfigManager.Instance.FindCustomizationCategoryOrLog(cameraName).TierPrices;
        return prices[tier - 1];
    }

    protected virtual string GetBaseLabel(int slot, BotClass botClass)
    {
        return GetLookupKey();
    }

    public string GetVariantKey(int slot, BotClass botClass)
    {
        return string.Format("{0}_{1}", GetBaseLabel(slot, botClass), Variant);
    }

    public string GetFullPath(int slot, BotClass botClass)
    {
        // With base label "Hat", Variant "red" and tier 3, this gives "Hat_red/3".
        return string.Format("{0}/{1}", GetVariantKey(slot, botClass), GetTier());
    }

    public override string ToString()
    {
        return string.Format("{0}_{1}", Tier, Variant);
    }
}
