/*
 * Fills an AI list widget from MatchResultReporter. Each populate method has the reporter fill the
 * entries list through a ref argument with a true or false flag, then passes the list to
 * aiList.SetItems with a last argument of true or false. Each lifecycle override runs base.Start()
 * and then one populate method, so the flag pair used by each hook decides how the list is
 * rebuilt.
 */
using UnityEngine;

public class RosterScreen : HeaderFooterScene
{
	[SerializeField]
	private AINodeList aiList;

	/// <summary>
	/// Starts null and is written only through the ref argument of FillSortedEntries.
	/// </summary>
	private System.Collections.Generic.List<AiBehaviorTree> entries;

	protected override void InitializeScreen()
	{
		// The base setup runs again before every refill, not only on the first Start.
		base.Start();
		RefreshList();
	}

	public void PopulateListInstant()
	{
		// Fill flag true and SetItems argument false. ResetListInstant, PopulatePreview and
		// PopulateFromSource make the same pair of calls.
		MatchResultReporter.Instance.FillSortedEntries(ref this.entries, true);
		this.aiList.SetItems(this.entries, null, false);
	}

	public void PopulateListAnimated()
	{
		MatchResultReporter.Instance.FillSortedEntries(ref this.entries, true);
		this.aiList.SetItems(this.entries, null, true);
	}

	/// <summary>
	/// Fill flag true and SetItems argument true, the same as PopulateListAnimated. Five of the
	/// hooks use this method.
	/// </summary>
	public void RefreshList()
	{
		MatchResultReporter.Instance.FillSortedEntries(ref this.entries, true);
		this.aiList.SetItems(this.entries, null, true);
	}

	public void ResetListInstant()
	{
		MatchResultReporter.Instance.FillSortedEntries(ref this.entries, true);
		this.aiList.SetItems(this.entries, null, false);
	}

	protected override void OnLoadUnfiltered()
	{
		base.Start();
		PopulateListFromCacheInstant();
	}

	protected override void OnResetList()
	{
		base.Start();
		ResetListInstant();
	}

	protected override void Start()
	{
		base.Start();
		PopulateListAnimated();
	}

	/// <summary>
	/// The only method that pairs fill flag false with SetItems true.
	/// </summary>
	public void PopulateListFromCache()
	{
		MatchResultReporter.GetInstance().FillSortedEntries(ref this.entries, false);
		this.aiList.SetItems(this.entries, null, true);
	}

	public void ClearListInstant()
	{
		MatchResultReporter.Instance.FillSortedEntries(ref this.entries, false);
		this.aiList.SetItems(this.entries, null, false);
	}

	protected override void OnPreviewList()
	{
		base.Start();
		PopulatePreview();
	}

	public void PopulateListFromCacheInstant()
	{
		MatchResultReporter.GetInstance().FillSortedEntries(ref this.entries, false);
		this.aiList.SetItems(this.entries, null, false);
	}

	/// <summary>
	/// Uses ClearList, which passes false to both calls, the same as ClearListInstant and
	/// PopulateListFromCacheInstant.
	/// </summary>
	protected override void OnHideList()
	{
		base.Start();
		ClearList();
	}

	public void PopulatePreview()
	{
		MatchResultReporter.Instance.FillSortedEntries(ref this.entries, true);
		this.aiList.SetItems(this.entries, null, false);
	}

	public void PopulateFromSource()
	{
		MatchResultReporter.Instance.FillSortedEntries(ref this.entries, true);
		this.aiList.SetItems(this.entries, null, false);
	}

	protected override void OnRefreshRequested()
	{
		base.Start();
		RefreshList();
	}

	protected override void OnResumeList()
	{
		base.Start();
		RefreshList();
	}

	public void ClearList()
	{
		MatchResultReporter.Instance.FillSortedEntries(ref this.entries, false);
		this.aiList.SetItems(this.entries, null, false);
	}

	protected override void OnRefreshAfterChange()
	{
		base.Start();
		RefreshList();
	}
}
