// A list element of the item views (AI, skin and option lists): hooks of their families
public class ItemViewBase<T> : ListItemBase<T>
{
	/// <summary>
	/// Each public hook that takes an item and its index only hands both to Store from
	/// ListItemBase&lt;T&gt;. An override that does not call base therefore leaves Store uncalled
	/// for that item. This group covers the looks of an element: border, disabled, focus, hover,
	/// icon, label, pressed and selected.
	/// </summary>
	public virtual void ApplyBorderTint(T data, int index) { Store(data, index); }
	public virtual void ApplyDisabledOff(T data, int index) { Store(data, index); }
	public virtual void ApplyDisabledOn(T data, int index) { Store(data, index); }
	public virtual void ApplyFocusOff(T data, int index) { Store(data, index); }
	public virtual void ApplyFocusOn(T data, int index) { Store(data, index); }
	public virtual void ApplyHoverOn(T data, int index) { Store(data, index); }
	public virtual void ApplyIconFocus(T data, int index) { Store(data, index); }
	public virtual void ApplyIconTint(T data, int index) { Store(data, index); }
	public virtual void ApplyLabelDim(T data, int index) { Store(data, index); }
	public virtual void ApplyLabelTint(T data, int index) { Store(data, index); }
	public virtual void ApplyPressedOff(T data, int index) { Store(data, index); }
	public virtual void ApplyPressedOn(T data, int index) { Store(data, index); }
	public virtual void ApplySelectedOff(T data, int index) { Store(data, index); }
	public virtual void ApplySelectedOn(T data, int index) { Store(data, index); }
	/// <summary>
	/// The Bind hooks keep the same default. A subclass that fills a title or label overrides one
	/// and calls base to keep Store given the current data and index.
	/// </summary>
	public virtual void BindDetail(T data, int index) { Store(data, index); }
	public virtual void BindEntryCompact(T data, int index) { Store(data, index); }
	public virtual void BindFooter(T data, int index) { Store(data, index); }
	public virtual void BindPrimaryLabel(T data, int index) { Store(data, index); }
	public virtual void BindSecondaryLabel(T data, int index) { Store(data, index); }
	public virtual void BindSubtitle(T data, int index) { Store(data, index); }
	public virtual void BindTitle(T data, int index) { Store(data, index); }
	/// <summary>
	/// These parameterless Handle hooks are protected and empty. Nothing happens by default, and
	/// only this class or a subclass can call them, so an override takes effect only where such
	/// code calls it.
	/// </summary>
	protected virtual void HandleBeginDrag() { }
	protected virtual void HandleCancel() { }
	protected virtual void HandleClear() { }
	protected virtual void HandleClickOpen() { }
	protected virtual void HandleClickToggle() { }
	protected virtual void HandleDeselect() { }
	protected virtual void HandleDrag() { }
	protected virtual void HandleDragEnd() { }
	protected virtual void HandleDragMove() { }
	protected virtual void HandleDropOn() { }
	protected virtual void HandleFocusIn() { }
	protected virtual void HandleFocusOut() { }
	protected virtual void HandleHoverEnter() { }
	protected virtual void HandleHoverStart() { }
	protected virtual void HandleHoverStop() { }
	protected virtual void HandleLongPress() { }
	protected virtual void HandlePressEnd() { }
	protected virtual void HandlePressStart() { }
	protected virtual void HandlePrimaryAction() { }
	protected virtual void HandleScrollEnd() { }
	protected virtual void HandleScrollStart() { }
	protected virtual void HandleSelect() { }
	protected virtual void HandleSelectAll() { }
	protected virtual void HandleSubmit() { }
	protected virtual void HandleZoomIn() { }
	/// <summary>
	/// The parameterless On hooks follow the same rule: they are protected, empty and take no item.
	/// </summary>
	protected virtual void OnCancelEnd() { }
	protected virtual void OnCancelStart() { }
	protected virtual void OnDeselectEnd() { }
	protected virtual void OnDisableAltClick() { }
	protected virtual void OnDisableClick() { }
	protected virtual void OnDragEnd() { }
	protected virtual void OnDragStart() { }
	protected virtual void OnDropEnd() { }
	protected virtual void OnDropStart() { }
	protected virtual void OnHighlightStart() { }
	protected virtual void OnHighlightUpdate() { }
	/// <summary>
	/// These two differ from the other On methods: they are public, take the item and its index,
	/// and pass both to Store, like the Bind and Refresh hooks.
	/// </summary>
	public virtual void OnItemBoundWithImage(T data, int index) { Store(data, index); }
	public virtual void OnItemRefreshed(T data, int index) { Store(data, index); }
	protected virtual void OnMoveEnd() { }
	protected virtual void OnMoveStart() { }
	protected virtual void OnRemoveButtonClick() { }
	protected virtual void OnScrollEnd() { }
	protected virtual void OnSelectEnd() { }
	protected virtual void OnSelectStart() { }
	protected virtual void OnSubmitEnd() { }
	/// <summary>
	/// The Refresh hooks and ShowThumbnail below also default to Store. An override that loads an
	/// image or badge should call base if the stored data must follow the new item.
	/// </summary>
	public virtual void RefreshBadge(T data, int index) { Store(data, index); }
	public virtual void RefreshFallbackIcon(T data, int index) { Store(data, index); }
	public virtual void RefreshIcon(T data, int index) { Store(data, index); }
	public virtual void RefreshPreview(T data, int index) { Store(data, index); }
	public virtual void RefreshPreviewLate(T data, int index) { Store(data, index); }
	public virtual void RefreshThumbnail(T data, int index) { Store(data, index); }
	/// <summary>
	/// The Remove hooks are protected and empty, so an element that does not override them reacts
	/// to none of these events.
	/// </summary>
	protected virtual void RemoveOnCancel() { }
	protected virtual void RemoveOnDeselect() { }
	protected virtual void RemoveOnDoubleClick() { }
	protected virtual void RemoveOnDrag() { }
	protected virtual void RemoveOnEndDrag() { }
	protected virtual void RemoveOnHover() { }
	protected virtual void RemoveOnLongPress() { }
	protected virtual void RemoveOnPointerUp() { }
	protected virtual void RemoveOnSelect() { }
	protected virtual void RemoveOnSubmit() { }
	public virtual void ShowThumbnail(T data, int index) { Store(data, index); }
	/// <summary>
	/// The four color-code hooks return null by default. Null here means the subclass supplies no
	/// code, and an override returns its own string.
	/// </summary>
	protected virtual string ColorCode() { return null; }
	protected virtual string HighlightColorCode() { return null; }
	protected virtual string OutlineColorCode() { return null; }
	protected virtual string ShadowColorCode() { return null; }
}
