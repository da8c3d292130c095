/*
 * Shows one category row: ShowCategory runs the base step, keys the label by the category, and
 * then sizes the optional grid from GetGridColumnCount, which subclasses can override.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class CategorizedItemView<CATEGORY_T, ELEMENT_T> : BaseFolderItem<CATEGORY_T, ELEMENT_T>
    where CATEGORY_T : System.IConvertible
{
    [SerializeField] protected TextLabel label;
    [SerializeField] protected Image categoryIcon;
    [SerializeField] private GridLayoutGroup listGrid;
    [SerializeField] private int defaultListGridColumnCount;

    public override void ShowCategory(CATEGORY_T category, int index)
    {
        base.ShowCategory(category, index);
        label.SetKey(category, true);
        if (listGrid != null)
        {
            listGrid.constraintCount = GetGridColumnCount();
        }
    }
    
    /// <summary>
    /// Returns the Inspector value by default; an override changes the column count that
    /// ShowCategory applies.
    /// </summary>
    protected virtual int GetGridColumnCount()
    {
        return defaultListGridColumnCount;
    }
}
