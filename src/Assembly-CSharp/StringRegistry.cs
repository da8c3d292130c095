/// <summary>
/// A collection of strings whose behaviour comes entirely from ItemCollection&lt;string&gt;.
/// </summary>
public class StringRegistry : ItemCollection<string>
{
}
