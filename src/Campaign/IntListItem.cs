/// <summary>
/// Concrete ItemCollection over plain int values, adding no members of its own.
/// </summary>
public class IntListItem : ItemCollection<int> {
}
