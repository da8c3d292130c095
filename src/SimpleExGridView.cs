/*
 * Instantiates the shared list-view base for color groups, adding no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorListView : ListViewBase<SkinPattern.ColorGroup>
{
	public ColorListView()
	{
	}
}
