/*
 * A list cell that shows one skin texture and forwards UI events on itself to the skin
 * customization screen. Binding a texture stores it through the base item view and then hands it
 * to the TiledImage field for display. Every event override looks up SkinCustomizationScreen
 * through ServiceLocator2 when it runs, so the screen must be registered before any event reaches
 * the cell. Each override then calls one of four screen methods, passing the bound item where the
 * method takes one: ApplySelectedTexture, RefreshTextureIfSelected, HideTextureList or
 * HideTextureListPanel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The item type is fixed to SkinPattern.SkinTexture, so GetItem() yields the texture that img
/// displays and that the screen receives.
/// </summary>
public class HoverableListItem : PriceableItemView<SkinPattern.SkinTexture>,IPointerEnterHandler
{
	/// <summary>
	/// The TiledImage that draws the bound texture; it must be assigned, since every bind method
	/// dereferences it.
	/// </summary>
	[SerializeField]
	TiledImage img;

	public override void OnItemBoundWithImage(SkinPattern.SkinTexture data, int index)
{
		// This calls the base BindItem, not the override below, so img receives the data once,
		// through ApplyItemData.
		base.BindItem(data, index);
		// img is given GetItem() after base.BindItem has run, rather than the raw argument.
		img.ApplyItemData(GetItem());
	}

	protected override void OnHighlightStart()
	{
		// The screen is fetched on each event rather than kept in a field, so it is only needed
		// once events start arriving.
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.HideTextureList();
	}

	protected override void OnHighlightUpdate()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		// Previews this cell's texture on the screen while the highlight lasts.
		level.ApplySelectedTexture(GetItem());

	}

	protected override void ShowLockedState()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.HideTextureList();
	}

	protected override void OnSelectStart()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		// RefreshTextureIfSelected gets the item, so the screen can tell whether this texture is
		// the selected one.
		level.RefreshTextureIfSelected(GetItem());
	}

	public override void OnItemRefreshed(SkinPattern.SkinTexture data, int index)
	{
		// Same order as the other bind paths: base state first, then the image via AssignItemData.
		base.BindItem(data, index);
		img.AssignItemData(GetItem());
	}

	protected override void OnSelectEnd()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.RefreshTextureIfSelected(GetItem());
	}

	protected override void HideHoverInfo()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.RefreshTextureIfSelected(GetItem());
	}

	public override void BindItem(SkinPattern.SkinTexture data, int index)
	{
		// The override of BindItem; when it is called, img is also updated, through
		// ReplaceItemData.
		base.BindItem(data, index);
		img.ReplaceItemData(GetItem());
	}

	protected override void OnCancelEnd()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.ApplySelectedTexture(GetItem());
	}

	protected override void OnDragStart()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.ApplySelectedTexture(GetItem());
	}

	protected override void OnDragEnd()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.RefreshTextureIfSelected(GetItem());
	}

	protected override void OnDropStart()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.RefreshTextureIfSelected(GetItem());
	}

	protected override void OnDropEnd()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.ApplySelectedTexture(GetItem());
	}

	protected override void ShowHoverInfo()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.ApplySelectedTexture(GetItem());
	}

	protected override void OnScrollEnd()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		// This is the only handler that calls HideTextureListPanel rather than HideTextureList.
		level.HideTextureListPanel();
	}

	protected override void OnMoveStart()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.RefreshTextureIfSelected(GetItem());
	}

	protected override void OnMoveEnd()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.HideTextureList();
	}

	protected override void OnDeselectEnd()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.HideTextureList();
	}

	protected override void OnSubmitEnd()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.RefreshTextureIfSelected(GetItem());
	}

	protected override void OnCancelStart()
	{
		var level = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		level.RefreshTextureIfSelected(GetItem());
	}
}
