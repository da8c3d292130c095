/*
 * A row of a categorized list whose own value is a category (C) and which owns a nested list view
 * of E elements found among its children, inactive ones included. Expanding or collapsing shows or
 * hides that nested list. Selection, rebinding and collecting the selected values are forwarded to
 * it, and each does nothing when no nested list exists. Awake runs seven lookup hooks after the
 * base Awake, and by default each only caches the nested list, so it is found before the first
 * expand or selection. The other virtual hooks by default store the data, return the nested list
 * or return 1.
 */
using System.Collections.Generic;
using UnityEngine;

// A list element that shows a category (or a folder) and holds the list of its elements
public class BaseFolderItem<C, E> : LeaderboardRowBase<C>
{
	/// <summary>
	/// Cached by FindSubList; stays null while no child has a ListViewBase&lt;E&gt;, so the lookup
	/// is repeated on each call until one exists.
	/// </summary>
	ListViewBase<E> subList;

	/// <summary>
	/// The base Awake runs first; the hook calls after it only look up the nested list.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// An override of one of these hooks that skips FindSubList breaks nothing: every use below
		// goes through FindSubList, which fills the cache lazily.
		CacheAiListAll();
		AssignConditionListIncludingInactiveOnAwake();
		AssignItemListIncludeInactive();
		CacheActionListIncludingInactive();
		EnsureSelectorList();
		FindFilterListAll();
		ResolveTypeListOnInit();
	}

	protected ListViewBase<E> FindSubList()
	{
		if (subList == null)
		{
			// Passing true includes inactive children, so a collapsed (hidden) list is still
			// found; the first match in the hierarchy is taken.
			subList = GetComponentInChildren<ListViewBase<E>>(true);
		}
		return subList;
	}

	/// <summary>
	/// Both return the value the row was bound with, read through GetData.
	/// </summary>
	public C GetCategory() { return GetData(); }
	public C GetValue() { return GetData(); }

	// Shows or hides the category's list
	public void SetExpanded(bool expanded)
	{
		// FindSubList is called twice here and in the methods below; after the first success the
		// second call only reads the cached field.
		if (FindSubList() != null)
		{
			// SetVisible switches the nested list's GameObject, so a collapsed list is inactive,
			// not just transparent.
			FindSubList().SetVisible(expanded);
		}
	}

	/// <summary>
	/// Expand only shows the list; it neither selects nor rebinds anything.
	/// </summary>
	public void Expand() { SetExpanded(true); }
	/// <summary>
	/// Inverted: SetCollapsed(true) hides the list.
	/// </summary>
	public void SetCollapsed(bool collapsed) { SetExpanded(!collapsed); }
	public void Refresh(bool expanded) { SetExpanded(expanded); }
	public void SetHelpState(bool expanded) { SetExpanded(expanded); }

	// Selects the value in the category's list (nothing when the list lacks it); expands the category if asked and found
	public void SelectItem(E value, IEqualityComparer<E> comparer = null, bool expand = false)
	{
		// Short-circuit order: nothing is selected without a nested list, and Expand runs only
		// when the nested SelectItem reports true and expand was asked, so a failed selection
		// never opens the category.
		if (FindSubList() != null && FindSubList().SelectItem(value, comparer) && expand)
		{
			Expand();
		}
	}

	public void SelectValue(E value, IEqualityComparer<E> comparer = null, bool expand = false) { SelectItem(value, comparer, expand); }
	public void HandleAction(E value, IEqualityComparer<E> comparer = null, bool expand = false) { SelectItem(value, comparer, expand); }

	// Shows the category's list again with its values
	public void RefreshItems()
	{
		if (FindSubList() != null)
		{
			// Rebind is run on the nested list only; the category's own binding is not touched.
			FindSubList().Rebind();
		}
	}

	// The category's own toggle (on while some of its elements are selected)
	protected void SetFilterCategoryToggle(bool isOn)
	{
		// Without an advancedToggle the call does nothing.
		if (advancedToggle != null)
		{
			advancedToggle.SetIsOn(isOn);
		}
	}

	// The values of the selected elements of the category's list
	public void CollectSelectedFilters(ref List<E> selected)
	{
		// ref lets the caller pass null and get a new list back; a list passed in is reused and
		// cleared, so its old contents are lost.
		if (selected == null)
		{
			selected = new List<E>();
		}
		selected.Clear();
		// Fetched once so the loop bound and the element reads use the same list.
		ListViewBase<E> list = FindSubList();
		// Example: three elements with the first and third selected fill selected with their two
		// values in list order; no nested list leaves it empty.
		for (int i = 0; list != null && i < list.GetItemCount(); i++)
		{
			if (list.GetItemAt(i).IsSelected)
			{
				selected.Add(list.GetItemAt(i).GetData());
			}
		}
	}

	// Hooks of the category views: their list, their binding, their grid column count (one by default)
	public virtual void AssignConditionListFromChildren() { FindSubList(); }
	/// <summary>
	/// These lookup hooks, like the Cache, Ensure, Find and Resolve ones below, only make sure the
	/// nested list is cached; apart from the seven Awake calls, which run and when is up to the
	/// caller.
	/// </summary>
	public virtual void AssignConditionListFromChildrenOnEnable() { FindSubList(); }
	public virtual void AssignConditionListFromChildrenOnReset() { FindSubList(); }
	public virtual void AssignConditionListFromChildrenOnValidate() { FindSubList(); }
	public virtual void AssignConditionListIncludingInactive() { FindSubList(); }
	public virtual void AssignConditionListIncludingInactiveOnAwake() { FindSubList(); }
	public virtual void AssignItemListActiveOnly() { FindSubList(); }
	public virtual void AssignItemListFromChildren() { FindSubList(); }
	public virtual void AssignItemListFromChildrenAlt() { FindSubList(); }
	public virtual void AssignItemListFromChildrenDeep() { FindSubList(); }
	public virtual void AssignItemListFromChildrenFallback() { FindSubList(); }
	public virtual void AssignItemListFromChildrenInactive() { FindSubList(); }
	public virtual void AssignItemListFromChildrenPassive() { FindSubList(); }
	public virtual void AssignItemListInactiveFallback() { FindSubList(); }
	public virtual void AssignItemListInactiveOnly() { FindSubList(); }
	public virtual void AssignItemListIncludeInactive() { FindSubList(); }
	public virtual void AssignItemListWithInactive() { FindSubList(); }
	/// <summary>
	/// The binding hooks only record the category and index through Store; none is called from this
	/// class, so a subclass decides which one its binding goes through.
	/// </summary>
	public virtual void BindCategoryAlt(C data, int index) { Store(data, index); }
	public virtual void BindCategoryDefault(C data, int index) { Store(data, index); }
	public virtual void BindCategoryFromAlt(C data, int index) { Store(data, index); }
	public virtual void BindCategoryFromConfigAlt(C data, int index) { Store(data, index); }
	public virtual void BindCategoryFromConfigAltTwo(C data, int index) { Store(data, index); }
	public virtual void BindCategoryFromRegistry(C data, int index) { Store(data, index); }
	public virtual void BindCategoryIconA(C data, int index) { Store(data, index); }
	public virtual void BindCategoryIconB(C data, int index) { Store(data, index); }
	public virtual void BindCategoryIconC(C data, int index) { Store(data, index); }
	public virtual void BindCategoryIconD(C data, int index) { Store(data, index); }
	public virtual void BindCategoryIconE(C data, int index) { Store(data, index); }
	public virtual void BindCategoryIconF(C data, int index) { Store(data, index); }
	public virtual void BindCategoryIconG(C data, int index) { Store(data, index); }
	public virtual void BindCategoryIconPrimary(C data, int index) { Store(data, index); }
	public virtual void BindCategoryIconQuaternary(C data, int index) { Store(data, index); }
	public virtual void BindCategoryIconSecondary(C data, int index) { Store(data, index); }
	public virtual void BindCategoryIconTertiary(C data, int index) { Store(data, index); }
	public virtual void BindCategoryWithHelpCheck(C data, int index) { Store(data, index); }
	public virtual void BindCategoryWithHelpInverted(C data, int index) { Store(data, index); }
	public virtual void CacheActionListIncludingInactive() { FindSubList(); }
	public virtual void CacheActionListOnAwake() { FindSubList(); }
	public virtual void CacheActionListOnEnable() { FindSubList(); }
	public virtual void CacheActionListOnReset() { FindSubList(); }
	public virtual void CacheActionListOnStart() { FindSubList(); }
	public virtual void CacheAiListAll() { FindSubList(); }
	public virtual void CacheAiListInactive() { FindSubList(); }
	public virtual void CacheAiListOnAwake() { FindSubList(); }
	public virtual void CacheAiListOnBind() { FindSubList(); }
	public virtual void CacheAiListOnEnable() { FindSubList(); }
	public virtual void CacheAiListOnLoad() { FindSubList(); }
	public virtual void CacheAiListOnReset() { FindSubList(); }
	public virtual void CacheAiListOnStart() { FindSubList(); }
	public virtual void EnsureSelectorList() { FindSubList(); }
	public virtual void EnsureSelectorListInactive() { FindSubList(); }
	public virtual void EnsureSelectorListOnEnable() { FindSubList(); }
	public virtual void FindFilterListAll() { FindSubList(); }
	public virtual void FindFilterListChild() { FindSubList(); }
	public virtual void FindFilterListInactive() { FindSubList(); }
	public virtual void FindFilterListOnEnable() { FindSubList(); }
	public virtual void ResolveTypeListA() { FindSubList(); }
	public virtual void ResolveTypeListC() { FindSubList(); }
	public virtual void ResolveTypeListD() { FindSubList(); }
	public virtual void ResolveTypeListE() { FindSubList(); }
	public virtual void ResolveTypeListOnInit() { FindSubList(); }
	public virtual void ResolveTypeListShallowA() { FindSubList(); }
	public virtual void ResolveTypeListShallowB() { FindSubList(); }
	public virtual void ResolveTypeListShallowC() { FindSubList(); }
	/// <summary>
	/// Same default as the binding hooks: Store only, nothing is displayed.
	/// </summary>
	public virtual void ShowCategoryIconByCatalog(C data, int index) { Store(data, index); }
	public virtual void ShowCategoryIconByFilterAlt(C data, int index) { Store(data, index); }
	public virtual void ShowCategoryIconByKey(C data, int index) { Store(data, index); }
	public virtual void ShowCategoryIconByLabel(C data, int index) { Store(data, index); }
	public virtual void ShowCategoryIconByNamedFilter(C data, int index) { Store(data, index); }
	public virtual void ShowCategoryIconByPrimaryCatalog(C data, int index) { Store(data, index); }
	public virtual void ShowFolderData(C data, int index) { Store(data, index); }
	/// <summary>
	/// Every list getter returns the same nested list, possibly null; none looks for another list.
	/// </summary>
	public virtual ListViewBase<E> GetActionList() { return FindSubList(); }
	public virtual ListViewBase<E> GetFilterActionList() { return FindSubList(); }
	public virtual ListViewBase<E> GetItemSource() { return FindSubList(); }
	public virtual ListViewBase<E> GetItemSourceCopy() { return FindSubList(); }
	public virtual ListViewBase<E> GetConditionSourceA() { return FindSubList(); }
	public virtual ListViewBase<E> GetConditionSourceB() { return FindSubList(); }
	public virtual ListViewBase<E> GetConditionSourceC() { return FindSubList(); }
	public virtual ListViewBase<E> GetConditionSourceD() { return FindSubList(); }
	public virtual ListViewBase<E> GetConditionSourceE() { return FindSubList(); }
	public virtual ListViewBase<E> GetConditionSourceF() { return FindSubList(); }
	public virtual ListViewBase<E> GetConditionSourceG() { return FindSubList(); }
	public virtual ListViewBase<E> GetConditionSourceH() { return FindSubList(); }
	public virtual ListViewBase<E> GetConditionSourceI() { return FindSubList(); }
	public virtual ListViewBase<E> GetConditionSourceJ() { return FindSubList(); }
	public virtual ListViewBase<E> GetConditionSourceK() { return FindSubList(); }
	public virtual ListViewBase<E> GetFilterList() { return FindSubList(); }
	public virtual ListViewBase<E> GetFilterListAlt() { return FindSubList(); }
	public virtual ListViewBase<E> GetFilterListQuaternary() { return FindSubList(); }
	public virtual ListViewBase<E> GetFilterListQuinary() { return FindSubList(); }
	public virtual ListViewBase<E> GetFilterListSecondary() { return FindSubList(); }
	public virtual ListViewBase<E> GetFilterListSenary() { return FindSubList(); }
	public virtual ListViewBase<E> GetFilterListTertiary() { return FindSubList(); }
	public virtual ListViewBase<E> GetPrimarySelectorList() { return FindSubList(); }
	public virtual ListViewBase<E> GetQuaternarySelectorList() { return FindSubList(); }
	public virtual ListViewBase<E> GetQuinarySelectorList() { return FindSubList(); }
	public virtual ListViewBase<E> GetSecondarySelectorList() { return FindSubList(); }
	public virtual ListViewBase<E> GetTertiarySelectorList() { return FindSubList(); }
	public virtual ListViewBase<E> GetTypeList() { return FindSubList(); }
	public virtual ListViewBase<E> GetTypeListB() { return FindSubList(); }
	public virtual ListViewBase<E> GetTypeListC() { return FindSubList(); }
	public virtual ListViewBase<E> GetTypeListD() { return FindSubList(); }
	public virtual ListViewBase<E> GetTypeListE() { return FindSubList(); }
	public virtual ListViewBase<E> GetItemList() { return FindSubList(); }
	public virtual ListViewBase<E> GetItemListForBinding() { return FindSubList(); }
	public virtual ListViewBase<E> GetItemListForCatalog() { return FindSubList(); }
	public virtual ListViewBase<E> GetItemListForDisplay() { return FindSubList(); }
	public virtual ListViewBase<E> GetItemListForFilter() { return FindSubList(); }
	public virtual ListViewBase<E> GetItemListForLookup() { return FindSubList(); }
	public virtual ListViewBase<E> GetItemListForSelection() { return FindSubList(); }
	/// <summary>
	/// The column count hooks all return 1, a single column, until a subclass gives another count;
	/// none is read in this class.
	/// </summary>
	protected virtual int GetColumnCount() { return 1; }
	protected virtual int GetColumnCountAboveOne() { return 1; }
	protected virtual int GetColumnCountFromRegistry() { return 1; }
	protected virtual int GetFilterColumnCountA() { return 1; }
	protected virtual int GetFilterColumnCountB() { return 1; }
	protected virtual int GetFilterColumnCountC() { return 1; }
	protected virtual int ResolveColumnCount() { return 1; }
	protected virtual int ResolveColumnCountAlt() { return 1; }
	protected virtual int ResolveColumnCountFromAlternate() { return 1; }
	protected virtual int ResolveColumnCountFromDefault() { return 1; }
	protected virtual int ResolveColumnCountFromDefaults() { return 1; }
	protected virtual int ResolveColumnCountFromSettings() { return 1; }
	protected virtual int ResolveMultiColumnCount() { return 1; }
}
