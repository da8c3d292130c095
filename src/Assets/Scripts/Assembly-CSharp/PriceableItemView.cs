/*
 * Shows a priced customization item's price or exclusive-locked tag, based on the customization
 * screen's selected slot and character, and drives its hover info. With touch input, selection
 * stands in for hover. Otherwise pointer enter and exit show and hide it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class PriceableItemView<T> : ItemViewBase<T>, IPointerEnterHandler, IPointerExitHandler where T : CustomizationItem
{
	[SerializeField]
	protected RectTransform exclusiveLockedTag;

	[SerializeField]
	protected TextLabel priceLabel;

	public override void BindItem(T item, int index)
	{
		base.BindItem(item, index);
		SkinCustomizationScreen skinCustomizationScreen = ServiceLocator2.GetInstance().Get<SkinCustomizationScreen>();
		bool flag = GetItem().IsAvailableFor(skinCustomizationScreen.SelectedSlot, skinCustomizationScreen.SelectedCharacterKey);
		bool flag2 = GetItem().HasExclusiveAccess();
		bool flag3 = GetItem().IsExclusive && !flag2;
		// The price shows only for an item that is neither unavailable nor exclusive-locked. For
		// example, a non-exclusive item that is not yet available shows its tier price.
		bool flag4 = !flag3 && !flag;
		priceLabel.SetVisible(flag4);
		if (flag4)
		{
			priceLabel.SetLabelText(item.GetTierPrice().ToString());
		}
		// The tag needs both an exclusive item without access and the item being unavailable.
		UiVisibility.SetVisible(exclusiveLockedTag, flag3 && !flag, false, VisibilityMode.Animated);
		advancedToggle.Refresh();
	}

	protected abstract void ShowHoverInfo();

	protected override void RefreshState()
	{
		base.RefreshState();
		// Touch has no pointer hover, so a selected item shows its info here instead.
		if (DemoTextProvider.Instance.IsTouchInput(true))
		{
			if (IsSelected)
			{
				ShowHoverInfo();
			}
			else
			{
				ShowLockedState();
			}
		}
		else
		{
			ShowLockedState();
		}
	}

	protected abstract void HideHoverInfo();

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (!DemoTextProvider.Instance.IsTouchInput(true))
		{
			ShowHoverInfo();
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (!DemoTextProvider.Instance.IsTouchInput(true))
		{
			HideHoverInfo();
		}
	}

	protected abstract void ShowLockedState();

	protected PriceableItemView()
		: base()
	{
	}
}
