using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Opencoding.Console;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This panel is used to provide users the choice of the unlock points offers they want to buy.
/// It displays a list of UI element based on a serie of data provided in the Editor, as well
/// as purchase buttons that handle Steam IAP.
/// </summary>
public class UnlockPointsPanel : FeatureUnlockPanelBase
{
    public static UnlockPointsPanel Instance { get; private set; }

    /// <summary>
    /// The list of UI items that will be added in the scroller
    /// </summary>
    [SerializeField]
    private StringRegistry iapProductList = null;

    /// <summary>
    /// The Gladiabot DLC button
    /// </summary>
    [SerializeField]
    private RectTransform steamDLCButton = null;

    /// <summary>
    /// The _Source of the panel
    /// </summary>
    IapService.UnlockSource source;

    /// <summary>
    /// The slot index the panel was opened for
    /// </summary>
    public int SlotIndex { get; private set; }



    /// <summary>
    /// The constructor publishes this panel through Instance, so every accessor below returns the
    /// most recently constructed panel.
    /// </summary>
    public UnlockPointsPanel()
    {
        UnlockPointsPanel.Instance = this;
    }

    public void OnCancelButtonClick()
    {
        AnalyticsService.GetInstance().LogEvent("UnlockPointsIAPPanel_CancelButtonClick", new Dictionary<string, object> { ["Source"] = source });
        base.Hide();
    }



    /// <summary>
    /// Displays the UnlockPoints IAP panel.
    /// </summary>
    /// <param name="source">The _Source of the panel</param>
    /// <param name="slotIndex">The slot index the panel is opened for</param>
    public bool Show(IapService.UnlockSource source, int slotIndex = 0, Action callback = null)
    {
        // On Steam no panel opens. The store's DLC page opens with source in the query, and false
        // tells the caller nothing was shown.
        if (DemoTextProvider.Instance.IsSteamPlatform())
        {
            GameServerController.Instance.OpenUrl(string.Format("https://store.steampowered.com/dlc/871930/Gladiabots/?ref=gb&src={0}", source.ToString()), "Gladiabots DLCs", false);
            return false;
        }

        // Stored before showing so the cancel and purchase-click events log the source this panel
        // was opened for.
        this.source = source;
        SlotIndex = slotIndex;

        // Create _description list for UI elements
        List<string> productIDList = new List<string>();

        // Add points IAP to the list
        if (DemoTextProvider.Instance.IsMobilePlatform(true))
        {
            // Product IDs come from the shared config only on mobile. On other platforms the list
            // stays empty.
            SharedConfigManager.SharedGameConfig sharedGameConfig = SharedConfigManager.Instance.GetSharedConfig();
            foreach (SharedConfigManager.UnlockPointsIAPProduct unlockPointsIAPProduct in sharedGameConfig.UnlockPointsIAPProducts)
            {
                string productID = unlockPointsIAPProduct.ProductID;
                productIDList.Add(productID);
            }
        }

        // A null or empty list hides the product scroller instead of filling it.
        bool isLocalListEmpty = CollectionUtil.IsNullOrEmpty(productIDList);
        ((ActivatableBehaviour)iapProductList).SetVisible(isLocalListEmpty == false);
        if (isLocalListEmpty == false)
            iapProductList.SetItems(productIDList, null, true);

        // Steam DLC button
        bool showSteamDLCButton = DemoTextProvider.Instance.IsSteamPlatform() && !PageCache.Instance.IsDisconnected();
        UiVisibility.SetVisible(steamDLCButton, showSteamDLCButton, false, VisibilityMode.Immediate);

        AnalyticsService.GetInstance().LogEvent("UnlockPointsIAPPanel_Show", new Dictionary<string, object> { ["Source"] = this.source });
        Show();
        return true;
    }

    public void OnIAPButtonClick(string productID)
    {
        AnalyticsService.GetInstance().LogEvent("UnlockPointsIAPPanel_IAPButtonClick", new Dictionary<string, object>
        {
            ["Source"] = source,
            ["ProductID"] = productID
        });
    }

    public static UnlockPointsPanel GetInstance3() { return Instance; }

    public static UnlockPointsPanel GetInstance4() { return Instance; }

    public static UnlockPointsPanel GetInstance8() { return Instance; }

    public static UnlockPointsPanel GetInstance9() { return Instance; }

    public static UnlockPointsPanel GetPanelInstance() { return Instance; }

    public static UnlockPointsPanel GetActiveInstance() { return Instance; }

    /// <summary>
    /// Same as Show, as is OpenForSource.
    /// </summary>
    public bool ShowForSource(IapService.UnlockSource source, int slotIndex = 0, Action callback = null) { return Show(source, slotIndex, callback); }

    public bool OpenForSource(IapService.UnlockSource source, int slotIndex = 0, Action callback = null) { return Show(source, slotIndex, callback); }

}
