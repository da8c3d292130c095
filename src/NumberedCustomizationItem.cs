/// <summary>
/// Customization item whose base label gets the slot appended, e.g. "Hat" in slot 2 becomes
/// "Hat-2".
/// </summary>
public abstract class NumberedCustomizationItem : CustomizationItem
{
    protected NumberedCustomizationItem() : base() { }

    protected override string GetBaseLabel(int slot, BotClass botClass)
    {
        return string.Format("{0}-{1}", base.GetBaseLabel(slot, botClass), slot);
    }
}
