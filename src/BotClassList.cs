/// <summary>
/// List view typed to BotClass items; declares no members of its own.
/// </summary>
public class BotClassList : ListViewBase<BotClass>
{
}
