/// <summary>
/// Screen type deriving from HeaderFooterScene that adds no members of its own.
/// </summary>
public class PlaceholderScreen : HeaderFooterScene
{
}
