// The pop-up of a disclaimer (e.g. the demo's); opened and closed as a panel
public class DisclaimerPopup : PanelBase
{
	static DisclaimerPopup instance;

	public DisclaimerPopup()
	{
		// GetInstance returns the most recently constructed popup, and null before any.
		instance = this;
	}

	public static DisclaimerPopup GetInstance()
	{
		return instance;
	}
}
