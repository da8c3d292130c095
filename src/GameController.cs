/*
 * Abstract screen base, generic over a Mission subtype with a parameterless constructor, whose
 * subclasses supply items through FillItems.
 */
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using Input = UnityEngine.Input;
using Random = System.Random;
    
public abstract class ItemListScreen<TConfig> : HeaderFooterScene where TConfig : Mission, new()
{
    private List<TConfig> _items;
    protected abstract void FillItems(ref List<TConfig> items);

    protected ItemListScreen() { }  //Class Constructor
    
    protected override void RefreshFooterLayoutOnInit()
    {
        base.RefreshFooterLayoutOnInit();
        // Runs after the base call, so the item refresh follows the base footer layout setup.
        RefreshItems();
    }

    private void RefreshItems()
    {
    }
}
