/// <summary>
/// Appends a hyphen and the class's Name to the base label, so base "X" with Name "Sniper" gives
/// "X-Sniper"; Def must be non-null.
/// </summary>
public abstract class BotClassLabelFormatter : CustomizationItem
{
    protected BotClassLabelFormatter() : base() {}

    protected override string GetBaseLabel(int ID, BotClass Def)
    {
        return base.GetBaseLabel(ID, Def) + "-" + Def.Name;
    }
}
