/*
 * Displays a shop entry keyed by a string, with labels for name, price, unlock points and
 * discount; a purchase click hands that key to UnlockPointsPanel.Instance.OnIAPButtonClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemView : LeaderboardRowBase<string> {
    [SerializeField]
    protected TextLabel nameLabel;
    [SerializeField]
    protected TextLabel priceLabel;
    [SerializeField]
    protected TextLabel unlockPointsLabel;
    [SerializeField]
    protected RectTransform discountGroup;
    [SerializeField]
    protected TextLabel discountLabel;

    public virtual void OnPurchaseButtonClick() {
        UnlockPointsPanel.Instance.OnIAPButtonClick(GetData());
    }
}
