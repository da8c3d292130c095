/*
 * Instantiates the shared item-slot base for skin colors, adding no members.
 */
using UnityEngine;

public class ButtonListView : ItemSlot<SkinPattern.SkinColor>
{
	public ButtonListView()
	{
	}
}
