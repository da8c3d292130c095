/*
 * Shows one skin color as a tinted swatch and forwards input events to the skin customization
 * screen. Binding methods pass the color to base.BindItem and tint the serialized image with that
 * color. BindItem, ApplyIconFocus, ApplyIconTint and ApplyBorderTint pass true to
 * TextUtil.SetColor, while the two label methods pass false. The four color-code overrides all
 * format that same color with ColorFormatter.ToHex, and each handler resolves the screen from
 * ServiceLocator2 at call time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonItemView : PriceableItemView<SkinPattern.SkinColor>
{
	/// <summary>
	/// Only this handler calls ApplyColorOption; ShowHoverInfo and HandleSelect instead call
	/// ApplySelectedSlotColor with the same item.
	/// </summary>
	protected override void HandleClickOpen()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.ApplyColorOption(this.GetItem());
	}

	protected override void ShowHoverInfo()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.ApplySelectedSlotColor(this.GetItem());
	}

	/// <summary>
	/// Closes the color list; HandlePressEnd and ShowLockedState make the same call.
	/// </summary>
	protected override void HandleClickToggle()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.HideColorList();
	}

	public override void ApplyLabelDim(SkinPattern.SkinColor skinColor, int index)
	{
		// base.BindItem is called directly so that this class's BindItem, which passes true, does
		// not tint the image first.
		base.BindItem(skinColor, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().Color, false);
	}

	/// <summary>
	/// The refresh calls are split: HandleHoverStart, HideHoverInfo and HandleDeselect use
	/// RefreshColorIfSelected, while HandleHoverStop and HandlePressStart use
	/// RefreshSkinColorIfSelected.
	/// </summary>
	protected override void HandleHoverStart()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.RefreshColorIfSelected(this.GetItem());
	}

	protected override void HandleHoverStop()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.RefreshSkinColorIfSelected(this.GetItem());
	}

	protected override void HandlePressStart()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.RefreshSkinColorIfSelected(this.GetItem());
	}

	protected override void HandlePressEnd()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.HideColorList();
	}

	public override void ApplyIconFocus(SkinPattern.SkinColor skinColor, int index)
	{
		base.BindItem(skinColor, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().Color, true);
	}

	protected override void HideHoverInfo()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.RefreshColorIfSelected(this.GetItem());
	}

	/// <summary>
	/// Returns the hex form of the color read through GetItem() at call time, so it follows a
	/// rebind; the shadow, outline and highlight codes return the identical string.
	/// </summary>
	protected override string ColorCode()
	{
		return ColorFormatter.ToHex(this.GetItem().Color);
	}

	protected override void HandleSelect()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.ApplySelectedSlotColor(this.GetItem());
	}

	protected override string ShadowColorCode()
	{
		return ColorFormatter.ToHex(this.GetItem().Color);
	}

	public override void BindItem(SkinPattern.SkinColor skinColor, int index)
	{
		base.BindItem(skinColor, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().Color, true);
	}

	protected override string OutlineColorCode()
	{
		return ColorFormatter.ToHex(this.GetItem().Color);
	}

	protected override string HighlightColorCode()
	{
		return ColorFormatter.ToHex(this.GetItem().Color);
	}

	protected override void HandleDeselect()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.RefreshColorIfSelected(this.GetItem());
	}

	public ButtonItemView()
	{
	}

	public override void ApplyIconTint(SkinPattern.SkinColor skinColor, int index)
	{
		base.BindItem(skinColor, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().Color, true);
	}

	public override void ApplyLabelTint(SkinPattern.SkinColor skinColor, int index)
	{
		base.BindItem(skinColor, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().Color, false);
	}

	protected override void ShowLockedState()
	{
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Resolve<SkinCustomizationScreen>();
		skinCustomizationScreen.HideColorList();
	}

	public override void ApplyBorderTint(SkinPattern.SkinColor skinColor, int index)
	{
		base.BindItem(skinColor, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().Color, true);
	}

	/// <summary>
	/// Swatch image that every bind method tints; assigned in the inspector.
	/// </summary>
	[SerializeField]
	private Image colorImg;
}
