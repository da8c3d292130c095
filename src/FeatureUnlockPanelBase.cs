/// <summary>
/// Adds nothing to PanelBase and is the parent of FeatureUnlockIapPanel.
/// </summary>
public class FeatureUnlockPanelBase : PanelBase
{
	public FeatureUnlockPanelBase()
	{
	}
}
