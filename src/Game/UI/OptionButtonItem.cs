/// <summary>
/// Declares a list view over string data with no members of its own.
/// </summary>
public class OptionButtonItem : ListViewBase<string> {
    
}
