/*
 * Shows one color group as a swatch by passing the group to the base Bind and then painting the
 * serialized image with one of the group's selected-color variants. Each state method passes true
 * to TextUtil.SetColor for its On form and false for its Off form. Selected uses Alt, Hover and
 * Focus-on use Third, Pressed uses Fifth, Disabled and Focus-off use Sixth, and plain Bind uses
 * GetSelectedColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorItemView : ItemViewBase<SkinPattern.ColorGroup>
{
	public override void ApplySelectedOn(SkinPattern.ColorGroup colorGroup, int index)
	{
		// base.Bind is called instead of Bind so that this class's GetSelectedColor tint does not
		// run ahead of the state's own tint.
		base.Bind(colorGroup, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().GetSelectedColorAlt().Color, true);
	}

	public override void ApplyHoverOn(SkinPattern.ColorGroup colorGroup, int index)
	{
		base.Bind(colorGroup, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().GetSelectedColorThird().Color, true);
	}

	public override void ApplyPressedOff(SkinPattern.ColorGroup colorGroup, int index)
	{
		base.Bind(colorGroup, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().GetSelectedColorFifth().Color, false);
	}

	public override void ApplyPressedOn(SkinPattern.ColorGroup colorGroup, int index)
	{
		base.Bind(colorGroup, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().GetSelectedColorFifth().Color, true);
	}

	public ColorItemView()
	{
	}

	/// <summary>
	/// Swatch image assigned in the inspector; every method writes its color.
	/// </summary>
	[SerializeField]
	private Image colorImg;
	public override void ApplyDisabledOff(SkinPattern.ColorGroup colorGroup, int index)
	{
		base.Bind(colorGroup, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().GetSelectedColorSixth().Color, false);
	}

	public override void ApplyDisabledOn(SkinPattern.ColorGroup colorGroup, int index)
	{
		base.Bind(colorGroup, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().GetSelectedColorSixth().Color, true);
	}

	public override void ApplyFocusOn(SkinPattern.ColorGroup colorGroup, int index)
	{
		base.Bind(colorGroup, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().GetSelectedColorThird().Color, true);
	}

	public override void Bind(SkinPattern.ColorGroup colorGroup, int index)
	{
		base.Bind(colorGroup, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().GetSelectedColor().Color, true);
	}

	public override void ApplySelectedOff(SkinPattern.ColorGroup colorGroup, int index)
	{
		base.Bind(colorGroup, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().GetSelectedColorAlt().Color, false);
	}

	public override void ApplyFocusOff(SkinPattern.ColorGroup colorGroup, int index)
	{
		base.Bind(colorGroup, index);
		TextUtil.SetColor(this.colorImg, this.GetItem().GetSelectedColorSixth().Color, false);
	}
}
