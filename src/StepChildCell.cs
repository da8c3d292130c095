/*
 * Shows one skin pattern as a thumbnail and forwards the cell's input events to the skin
 * customization screen. Each bind variant passes the pattern to base.BindItem and then picks a
 * sprite from it for the screen's SelectedCharacterKey, each through its own FindThumbnail lookup.
 * Each event handler resolves the screen from ServiceLocator2 at call time and makes one of three
 * calls with the item from GetItem(): HideColorPatternList, RefreshPatternIfSelected or
 * SetColorPatternAndRefresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThumbnailItemView : PriceableItemView<SkinPattern.PatternInfo>
{
	/// <summary>
	/// The sprite depends on SelectedCharacterKey, so a cell keeps the previous character's image
	/// until one of these bind methods runs again after the key changes.
	/// </summary>
	public override void ShowThumbnail(SkinPattern.PatternInfo patternInfo, int index)
	{
		// base.BindItem is called directly, so this class's own BindItem lookup with FindThumbnail
		// does not also run and set a different sprite.
		base.BindItem(patternInfo, index);
		// The screen is looked up on every call instead of being kept in a field, so the cell uses
		// whatever instance the locator holds at that moment.
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		this.thumbnail.sprite = patternInfo.FindThumbnailSkipZero(skinCustomizationScreen.SelectedCharacterKey);
	}

	/// <summary>
	/// Closes the pattern list; ShowLockedState, HandleLongPress, HandleScrollEnd and HandleZoomIn
	/// make the same call.
	/// </summary>
	protected override void HandlePrimaryAction()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.HideColorPatternList();
	}

	public override void RefreshThumbnail(SkinPattern.PatternInfo patternInfo, int index)
	{
		base.BindItem(patternInfo, index);
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		this.thumbnail.sprite = patternInfo.FindThumbnailSkipZero(skinCustomizationScreen.SelectedCharacterKey);
	}

	/// <summary>
	/// Passes the current pattern to RefreshPatternIfSelected; HandleDropOn, HandleSubmit,
	/// HandleClear, HideHoverInfo, HandleFocusIn and HandleScrollStart make the same call.
	/// </summary>
	protected override void HandleBeginDrag()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.RefreshPatternIfSelected(this.GetItem());
	}

	/// <summary>
	/// Applies the pattern through SetColorPatternAndRefresh; HandleDragEnd, HandleDragMove,
	/// HandleHoverEnter, ShowHoverInfo, HandleCancel, HandleSelectAll and HandleFocusOut do the
	/// same.
	/// </summary>
	protected override void HandleDrag()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		// GetItem() is read when the event fires, so a cell rebound mid-gesture passes its new
		// pattern, not the one it held when the gesture started.
		skinCustomizationScreen.SetColorPatternAndRefresh(this.GetItem());
	}

	protected override void HandleDragEnd()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.SetColorPatternAndRefresh(this.GetItem());
	}

	protected override void HandleDragMove()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.SetColorPatternAndRefresh(this.GetItem());
	}

	protected override void HandleHoverEnter()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.SetColorPatternAndRefresh(this.GetItem());
	}

	/// <summary>
	/// Showing hover info applies the pattern, but HideHoverInfo only calls
	/// RefreshPatternIfSelected, so this view issues no separate revert call when the hover ends.
	/// </summary>
	protected override void ShowHoverInfo()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.SetColorPatternAndRefresh(this.GetItem());
	}

	protected override void HandleDropOn()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.RefreshPatternIfSelected(this.GetItem());
	}

	protected override void HandleCancel()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.SetColorPatternAndRefresh(this.GetItem());
	}

	/// <summary>
	/// Uses FindThumbnailLoopZero. The other variants differ only in the lookup they use:
	/// ShowThumbnail and RefreshThumbnail use SkipZero, RefreshBadge uses StepZero, RefreshPreview
	/// and RefreshPreviewLate use SkipFirst, and RefreshFallbackIcon uses LoopOne.
	/// </summary>
	public override void RefreshIcon(SkinPattern.PatternInfo patternInfo, int index)
	{
		base.BindItem(patternInfo, index);
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		this.thumbnail.sprite = patternInfo.FindThumbnailLoopZero(skinCustomizationScreen.SelectedCharacterKey);
	}

	protected override void ShowLockedState()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.HideColorPatternList();
	}

	/// <summary>
	/// The plain bind path, using FindThumbnail with the same character key that the variants use.
	/// </summary>
	public override void BindItem(SkinPattern.PatternInfo patternInfo, int index)
	{
		base.BindItem(patternInfo, index);
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		this.thumbnail.sprite = patternInfo.FindThumbnail(skinCustomizationScreen.SelectedCharacterKey);
	}

	protected override void HandleSubmit()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.RefreshPatternIfSelected(this.GetItem());
	}

	protected override void HandleSelectAll()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.SetColorPatternAndRefresh(this.GetItem());
	}

	protected override void HandleClear()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.RefreshPatternIfSelected(this.GetItem());
	}

	protected override void HandleLongPress()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.HideColorPatternList();
	}

	protected override void HideHoverInfo()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.RefreshPatternIfSelected(this.GetItem());
	}

	public override void RefreshBadge(SkinPattern.PatternInfo patternInfo, int index)
	{
		base.BindItem(patternInfo, index);
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		this.thumbnail.sprite = patternInfo.FindThumbnailStepZero(skinCustomizationScreen.SelectedCharacterKey);
	}

	protected override void HandleFocusIn()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.RefreshPatternIfSelected(this.GetItem());
	}

	protected override void HandleFocusOut()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.SetColorPatternAndRefresh(this.GetItem());
	}

	protected override void HandleScrollStart()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.RefreshPatternIfSelected(this.GetItem());
	}

	public override void RefreshPreview(SkinPattern.PatternInfo patternInfo, int index)
	{
		base.BindItem(patternInfo, index);
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		this.thumbnail.sprite = patternInfo.FindThumbnailSkipFirst(skinCustomizationScreen.SelectedCharacterKey);
	}

	protected override void HandleScrollEnd()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.HideColorPatternList();
	}

	public ThumbnailItemView()
	{
	}

	/// <summary>
	/// Target image for every thumbnail lookup; assigned in the inspector.
	/// </summary>
	[SerializeField]
	private Image thumbnail;
	protected override void HandleZoomIn()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.HideColorPatternList();
	}

	public override void RefreshFallbackIcon(SkinPattern.PatternInfo patternInfo, int index)
	{
		base.BindItem(patternInfo, index);
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		this.thumbnail.sprite = patternInfo.FindThumbnailLoopOne(skinCustomizationScreen.SelectedCharacterKey);
	}

	/// <summary>
	/// Same body as RefreshPreview, so calling either one after the other leaves the same sprite.
	/// </summary>
	public override void RefreshPreviewLate(SkinPattern.PatternInfo patternInfo, int index)
	{
		base.BindItem(patternInfo, index);
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		this.thumbnail.sprite = patternInfo.FindThumbnailSkipFirst(skinCustomizationScreen.SelectedCharacterKey);
	}
}
