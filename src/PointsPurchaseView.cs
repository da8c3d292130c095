/*
 * Displays the player's unlock-point count in pointsLabel and opens UnlockPointsPanel for buying
 * more. Each refresh method reads GetUnlockPoints from a PageCache instance, through one of
 * several accessors, and writes the count as text. The start overrides run base.Start and then one
 * refresh, so the label is filled when the component starts. The buy methods pass iapSource,
 * either 0 or 1, and null to the panel; they call either ShowForSource or OpenForSource.
 */
using UnityEngine;

public class PointsPurchaseView : ActivatableBehaviour
{
	[SerializeField]
	private TextLabel pointsLabel = null;

	/// <summary>
	/// Set in the inspector and passed unchanged to every UnlockPointsPanel call in this class.
	/// </summary>
	[SerializeField]
	private IapService.UnlockSource iapSource;

	/// <summary>
	/// Runs base.Start rather than a base OnStartPointsA, so base start-up completes before the
	/// points are read.
	/// </summary>
	protected override void OnStartPointsA()
	{
		base.Start();
		RefreshPointsOnStart();
	}

	/// <summary>
	/// int.ToString() with no format gives plain digits without grouping; for example, 1250 points
	/// shows as "1250".
	/// </summary>
	public void RefreshPointsMain()
	{
		int num = PageCache.GetInstance().GetUnlockPoints();
		pointsLabel.SetText(num.ToString());
	}

	protected override void OnStartPointsB()
	{
		base.Start();
		RefreshPointsMim();
	}

	public void RefreshPointsPeb()
	{
		int num = PageCache.GetSharedInstance().GetUnlockPoints();
		pointsLabel.SetText(num.ToString());
	}

	/// <summary>
	/// Uses ShowForSource with 1 as the second argument, while BuyPointsPackB through
	/// BuyPointsPackG use OpenForSource.
	/// </summary>
	public virtual void BuyPointsPackA()
	{
		UnlockPointsPanel.GetInstance9().ShowForSource(iapSource, 1, null);
	}

	protected override void OnStartPointsC()
	{
		base.Start();
		RefreshPointsMimTwo();
	}

	public void RefreshPointsClk()
	{
		int num = PageCache.Instance.GetUnlockPoints();
		pointsLabel.SetText(num.ToString());
	}

	public virtual void BuyPointsPackB()
	{
		UnlockPointsPanel.GetInstance3().OpenForSource(iapSource, 1, null);
	}

	public void RefreshPointsPebTwo()
	{
		int num = PageCache.GetSharedInstance().GetUnlockPoints();
		pointsLabel.SetText(num.ToString());
	}

	/// <summary>
	/// Passes 0 rather than 1 as the second argument.
	/// </summary>
	public virtual void BuyPointsPackC()
	{
		UnlockPointsPanel.GetInstance4().OpenForSource(iapSource, 0, null);
	}

	public void RefreshPointsMjg()
	{
		int num = PageCache.GetInstance().GetUnlockPoints();
		pointsLabel.SetText(num.ToString());
	}

	protected override void OnStartPointsD()
	{
		base.Start();
		RefreshPointsClkThree();
	}

	public void RefreshPointsClkTwo()
	{
		int num = PageCache.Instance.GetUnlockPoints();
		pointsLabel.SetText(num.ToString());
	}

	public virtual void BuyPointsPackD()
	{
		UnlockPointsPanel.GetPanelInstance().OpenForSource(iapSource, 1, null);
	}

	public void RefreshPointsPebThree()
	{
		int num = PageCache.GetSharedInstance().GetUnlockPoints();
		pointsLabel.SetText(num.ToString());
	}

	public void RefreshPointsOnStart()
	{
		int num = PageCache.GetSharedInstance().GetUnlockPoints();
		pointsLabel.SetText(num.ToString());
	}

	public void RefreshPointsMim()
	{
		int num = PageCache.GetCachedInstance().GetUnlockPoints();
		pointsLabel.SetText(num.ToString());
	}

	public virtual void BuyPointsPackE()
	{
		UnlockPointsPanel.GetInstance8().OpenForSource(iapSource, 0, null);
	}

	/// <summary>
	/// Reaches the panel through Instance and calls ShowForSource with 0.
	/// </summary>
	public virtual void OnPurchaseButtonClick()
	{
		UnlockPointsPanel.Instance.ShowForSource(iapSource, 0, null);
	}

	public void RefreshPointsClkThree()
	{
		int num = PageCache.Instance.GetUnlockPoints();
		pointsLabel.SetText(num.ToString());
	}

	public virtual void BuyPointsPackF()
	{
		UnlockPointsPanel.Instance.OpenForSource(iapSource, 1, null);
	}

	public virtual void BuyPointsPackG()
	{
		UnlockPointsPanel.GetActiveInstance().OpenForSource(iapSource, 1, null);
	}

	protected override void OnStartPointsE()
	{
		base.Start();
		RefreshPointsMain();
	}

	/// <summary>
	/// Base start-up runs before the label is filled, matching the order in the other start
	/// overrides.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		RefreshPointsOnEnable();
	}

	/// <summary>
	/// Called from Start in this class and reads the points through PageCache.Instance.
	/// </summary>
	public void RefreshPointsOnEnable()
	{
		int num = PageCache.Instance.GetUnlockPoints();
		pointsLabel.SetText(num.ToString());
	}

	public virtual void BuyPointsPackH()
	{
		UnlockPointsPanel.GetPanelInstance().ShowForSource(iapSource, 1, null);
	}

	/// <summary>
	/// Refreshes through RefreshPointsClkTwo, which also reads PageCache.Instance.
	/// </summary>
	protected override void OnStartPointsF()
	{
		base.Start();
		RefreshPointsClkTwo();
	}

	/// <summary>
	/// Reads through GetCachedInstance, as RefreshPointsMim does.
	/// </summary>
	public void RefreshPointsMimTwo()
	{
		int num = PageCache.GetCachedInstance().GetUnlockPoints();
		pointsLabel.SetText(num.ToString());
	}
}
