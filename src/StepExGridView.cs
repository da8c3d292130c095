/*
 * Instantiates the shared item-slot base for pattern infos, adding no members.
 */
using UnityEngine;

public class ItemListView2 : ItemSlot<SkinPattern.PatternInfo>
{
	public ItemListView2()
	{
	}
}
