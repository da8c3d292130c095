/*
 * Keeps a list of values and a parallel list of element views, with views[i] showing values[i].
 * SetItems reuses existing views when the prefab is unchanged, destroys surplus ones and
 * instantiates missing ones, then binds each view with SetElement. A different prefab discards all
 * views first. Selection is one index: SetItems resets it to -1, SelectIndex pushes it to every
 * view and Rebind reapplies it. Element views call back through OnElementClicked and ReplaceValue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Base of the UI lists: shows a collection of values as one element view per value
public class ItemCollection<T> : ActivatableBehaviour
{
	[SerializeField]
	protected GameObject elementPrefab;
	[SerializeField]
	protected RectTransform content;

	readonly List<T> values = new List<T>();
	readonly List<ListItemBase<T>> views = new List<ListItemBase<T>>();
	GameObject usedPrefab;
	int selectedIndex = -1;

	public List<ListItemBase<T>> ItemViews { get { return views; } }
	public List<ListItemBase<T>> Items { get { return views; } }

	public void SetItems(ICollection<T> items, GameObject prefab = null, bool rebuildLayout = true)
	{
		values.Clear();
		if (items != null)
		{
			values.AddRange(items);
		}
		selectedIndex = -1;
		GameObject viewPrefab = prefab != null ? prefab : elementPrefab;
		if (viewPrefab != usedPrefab)
		{
			RemoveViews(0);
			usedPrefab = viewPrefab;
		}
		// Example: 5 views and 3 values destroy the views at 4 and 3, leaving 0 to 2 to be bound
		// again.
		RemoveViews(values.Count);
		Transform parent = content != null ? content : transform;
		while (views.Count < values.Count)
		{
			if (viewPrefab == null)
			{
				Debug.LogErrorFormat("{0}: no element prefab to show {1} items", name, values.Count);
				// Drops the values that got no view, so values and views keep the same length for
				// the binding loop and Rebind.
				values.RemoveRange(views.Count, values.Count - views.Count);
				break;
			}
			GameObject element = Instantiate(viewPrefab, parent, false);
			element.SetActive(true);
			ListItemBase<T> view = element.GetComponent<ListItemBase<T>>();
			if (view == null)
			{
				Debug.LogErrorFormat("{0}: the element prefab {1} has no {2}", name, viewPrefab.name, typeof(ListItemBase<T>).Name);
				Destroy(element);
				values.RemoveRange(views.Count, values.Count - views.Count);
				break;
			}
			views.Add(view);
		}
		for (int i = 0; i < values.Count; i++)
		{
			views[i].SetElement(this, values[i], i);
		}
		if (rebuildLayout)
		{
			// Lays out now so element sizes are right in this frame, using the content rect when
			// set, else this object's.
			LayoutRebuilder.ForceRebuildLayoutImmediate(content != null ? content : GetRectTransform());
		}
	}

	public void Fill(ICollection<T> items, GameObject prefab = null, bool rebuildLayout = true) { SetItems(items, prefab, rebuildLayout); }
	public void SetEntries(ICollection<T> items, GameObject prefab = null, bool rebuildLayout = true) { SetItems(items, prefab, rebuildLayout); }

	void RemoveViews(int keep)
	{
		// Walks from the end so RemoveAt does not shift elements still to be visited.
		for (int i = views.Count - 1; i >= keep; i--)
		{
			if (views[i] != null)
			{
				Destroy(views[i].gameObject);
			}
			views.RemoveAt(i);
		}
	}

	public int GetItemCount()
	{
		return views.Count;
	}

	public int GetCount() { return GetItemCount(); }
	public int GetEntryCount() { return GetItemCount(); }

	public bool HasEntries()
	{
		return views.Count > 0;
	}

	public ListItemBase<T> GetItemAt(int index)
	{
		return views[index];
	}

	public ListItemBase<T> GetItem(int index) { return GetItemAt(index); }
	public ListItemBase<T> GetEntryAt(int index) { return GetItemAt(index); }

	// Selects one element (-1 for none)
	public void SelectIndex(int index)
	{
		// Any out-of-range index, e.g. 5 with 3 views, becomes -1 and deselects all.
		selectedIndex = index >= 0 && index < views.Count ? index : -1;
		for (int i = 0; i < views.Count; i++)
		{
			views[i].SetSelected(i == selectedIndex);
		}
	}

	public int GetSelectedIndex()
	{
		return selectedIndex;
	}

	internal void OnElementClicked(ListItemBase<T> view)
	{
		// a toggle element holds its selection in its toggle
		if (view.GetSelectionToggle() == null || view.GetComponent<Button>() != null)
		{
			// IndexOf gives -1 for a view not in this list, which clears the selection.
			SelectIndex(views.IndexOf(view));
		}
	}

	// Binds the element views again to their values, keeping the selection
	internal void Rebind()
	{
		for (int i = 0; i < views.Count; i++)
		{
			views[i].SetElement(this, values[i], i);
			views[i].SetSelected(i == selectedIndex);
		}
	}

	// An element changed its value
	internal void ReplaceValue(int index, T value)
	{
		if (index >= 0 && index < values.Count)
		{
			values[index] = value;
		}
	}

	protected int IndexOf(T value, IEqualityComparer<T> comparer)
	{
		if (comparer == null)
		{
			// A null comparer means the type's default equality; the first match is returned, -1
			// when absent.
			comparer = EqualityComparer<T>.Default;
		}
		for (int i = 0; i < values.Count; i++)
		{
			if (comparer.Equals(values[i], value))
			{
				return i;
			}
		}
		return -1;
	}
}
