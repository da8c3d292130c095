/*
 * Reports which DLC credit packs the player owns and whether DLC is usable, with demo mode turning
 * DLC off. The constructor registers the shared instance, and the pack-metadata overrides pass
 * through to the base pack code or pack kind. FillDlcAppIdsFromDefault builds the owned-ID list
 * once and then copies that cached list into the caller's list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class DlcPackCatalog : MultiplayerService
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static DlcPackCatalog instance;
  private List<string> ownedDlcAppIds;

  public override string GetPackIdentifier() => base.GetPackCode();

  public override string GetPackTitle() => base.GetPackKind();

  /// <summary>
  /// Demo mode counts as unlocked here, and this check reads the base DLC flag rather than the
  /// override, which reports false in demo mode.
  /// </summary>
  public override bool IsCreditPackUnlocked()
  {
    return DemoController.GetSharedInstance().IsEnabled() || base.IsDlcEnabled();
  }

  public override string GetPackDescription() => base.GetPackKind();

  public void FillDlcAppIdsFromDefault(ref List<string> dlcAppIds)
  {
    ListUtility.Reset<string>(ref dlcAppIds, (IEnumerable<string>) null);
    // The owned list is built only while it is null, so the ownership scan over the configured app
    // IDs runs once and later calls reuse the cached strings.
    if (this.IsDlcEnabled() && this.ownedDlcAppIds == null)
    {
      ListUtility.Reset<string>(ref this.ownedDlcAppIds, (IEnumerable<string>) null);
      for (int index = 0; index < SharedConfigManager.Instance.AppConfig.CreditPackDLCAppIDs.Length; ++index)
      {
        int fromAppID = SharedConfigManager.Instance.AppConfig.CreditPackDLCAppIDs[index];
        if (Instance.IsDlcOwned(fromAppID))
          this.ownedDlcAppIds.Add(fromAppID.ToString());
      }
    }
    if (!CollectionUtil.IsNullOrEmpty((ICollection) this.ownedDlcAppIds))
      dlcAppIds.AddRange((IEnumerable<string>) this.ownedDlcAppIds);
  }

  public override string GetPackIconKey() => base.GetPackKind();

  public override string GetPackPrice() => base.GetPackKind();

  public override string GetPackStoreId() => base.GetPackCode();

  /// <summary>
  /// Each construction replaces the shared instance, so Instance returns the most recently created
  /// catalog.
  /// </summary>
  public DlcPackCatalog() => Instance = this;

  public static DlcPackCatalog Instance
  {
    get => DlcPackCatalog.instance;
    private set => DlcPackCatalog.instance = value;
  }

  public override string GetPackSku() => base.GetPackCode();

  public override string GetPackRegion() => base.GetPackCode();

  public override string GetPackCode() => base.GetPackCode();

  public override string GetPackLabel() => base.GetPackCode();

  public override string GetPackCategory() => base.GetPackCode();

  public override string GetPackBundleId() => base.GetPackKind();

  public override string GetPackKind() => base.GetPackKind();

  public override bool IsDlcEnabled()
  {
    return !DemoController.Instance.IsEnabled() && base.IsDlcEnabled();
  }
}
