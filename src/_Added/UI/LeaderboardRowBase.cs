// A list element of the row lists (leaderboards, missions, chapters, matches, shop)
public class LeaderboardRowBase<T> : ListItemBase<T>
{

	/// <summary>
	/// All five getters return the same GetData() value whatever their names say. None converts it,
	/// so each one gives the row's T as GetData returns it.
	/// </summary>
	public T GetEntry() { return GetData(); }
	public T GetMission() { return GetData(); }
	public T GetModel() { return GetData(); }
	public T GetKey() { return GetData(); }
	public T GetChapterIndex() { return GetData(); }

	/// <summary>
	/// The Apply and On...Click hooks are public, take nothing and do nothing by default. A row
	/// subclass overrides the ones its layout uses, and calling one on a plain row has no effect.
	/// </summary>
	public virtual void ApplyFifthItem() { }
	public virtual void ApplyFirstItem() { }
	public virtual void ApplyFirstItemUncounted() { }
	public virtual void ApplyFourthItem() { }
	public virtual void ApplySecondItem() { }
	public virtual void ApplySecondItemUncounted() { }
	public virtual void ApplySeventhItem() { }
	public virtual void ApplySixthItemUncounted() { }
	public virtual void ApplyThirdItem() { }
	public virtual void ApplyThirdItemUncounted() { }
	public virtual void OnAiEditorToggleClick() { }
	public virtual void OnAmmClick() { }
	public virtual void OnCapturedClick() { }
	public virtual void OnEngineVersionClick() { }
	public virtual void OnMatchTypeClick() { }
	public virtual void OnSecondaryClick() { }
	public virtual void OnSecurityCodeClick() { }
	public virtual void OnSpecialButtonClick() { }
	public virtual void OnTeamSetupClick() { }
	public virtual void OnTutorialClick() { }
	public virtual void OnWorldClick() { }
	/// <summary>
	/// The Populate and Refresh...Lock hooks only hand the data and index to Store. An override
	/// that fills or locks the row should call base to keep that step.
	/// </summary>
	public virtual void PopulateCommonRow(T data, int index) { Store(data, index); }
	public virtual void PopulatePrimaryRow(T data, int index) { Store(data, index); }
	public virtual void PopulateSecondaryRow(T data, int index) { Store(data, index); }
	public virtual void PopulateUnlockRow(T data, int index) { Store(data, index); }
	public virtual void RefreshAiEditorLock(T data, int index) { Store(data, index); }
	public virtual void RefreshBlueprintsLock(T data, int index) { Store(data, index); }
	public virtual void RefreshBotAssaultLock(T data, int index) { Store(data, index); }
	public virtual void RefreshSandboxInstanceLock(T data, int index) { Store(data, index); }
	public virtual void RefreshSandboxModeLock(T data, int index) { Store(data, index); }
	public virtual void RefreshSoloMissionsLock(T data, int index) { Store(data, index); }
}
