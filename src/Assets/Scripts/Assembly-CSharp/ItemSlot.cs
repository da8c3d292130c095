/// <summary>
/// Generic list view over customization items, adding nothing to ListViewBase.
/// </summary>
public class ItemSlot<T> : ListViewBase<T> where T : CustomizationItem
{
	public ItemSlot()
		: base()
	{
	}
}
