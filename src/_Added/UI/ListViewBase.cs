using System.Collections.Generic;

// A UI list whose elements can be picked: one by value or index, several at once (the "active" ones), or removed
public class ListViewBase<T> : ItemCollection<T>
{

	// Selects the element showing that value; tells whether there is one
	public bool SelectItem(T value, IEqualityComparer<T> comparer = null)
	{
		int index = IndexOf(value, comparer);
		// IndexOf gives a negative index when no element shows the value, and that index is still
		// passed on.
		SelectIndex(index);
		return index >= 0;
	}

	// The folder views call it to show which value is the current one: selects the element showing it, none if no element does
	public void RemoveItem(T value, IEqualityComparer<T> comparer = null)
	{
		SelectItem(value, comparer);
	}

	// Makes active the elements showing one of these values, and only them
	public void SetupListItems(ICollection<T> activeValues, IEqualityComparer<T> comparer = null)
	{
		if (comparer == null)
		{
			comparer = EqualityComparer<T>.Default;
		}
		// This checks every element against every value. A null collection deselects all elements,
		// and SetSelected runs even for elements whose state does not change.
		for (int i = 0; i < GetItemCount(); i++)
		{
			bool active = false;
			if (activeValues != null)
			{
				foreach (T value in activeValues)
				{
					if (comparer.Equals(value, GetItemAt(i).GetData()))
					{
						active = true;
						break;
					}
				}
			}
			GetItemAt(i).SetSelected(active);
		}
	}

	public int GetActiveCount()
	{
		int count = 0;
		for (int i = 0; i < GetItemCount(); i++)
		{
			// IsSelected reads the toggle when the element has one.
			if (GetItemAt(i).IsSelected)
			{
				count++;
			}
		}
		return count;
	}
}
