// A list view of entries: the values' element views with their selection (all from ListViewBase)
public class EntryListBase<T> : ListViewBase<T>
{
}
