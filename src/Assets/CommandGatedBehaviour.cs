/*
 * Runs a subclass's per-frame RunTick only while the gate reports enabled; the gate is decided on
 * the first check and cached.
 */
using UnityEngine;

public abstract class CommandGatedBehaviour : MonoBehaviour {

	// Exposed fields
	[SerializeField] private bool enabledOnMobile;
	[SerializeField] private string commandArgName;

	// Private fields
	private bool checkDone;
	private bool enabled_;

	// Virtual methods
	public virtual bool IsEnabled() {

		if (!checkDone) {
			if (enabledOnMobile && SessionManager3.GetInstance().IsMobilePlatform(true))
				enabled_ = true;
			else
				enabled_ = DeviceInfo.GetArgumentValue(commandArgName, "-", "Y") == "Y";
			checkDone = true;
			if (enabled_)
				Debug.LogFormat("{0} enabled!", commandArgName);
		}
		return enabled_;
	}

	// Overrideable methods
	protected abstract void RunTick();

	// Event handlers
	void Update() {
		if (!IsEnabled()) {
			// Disabling the component stops further Update calls, so a gated-off behaviour checks
			// once and then goes idle.
			enabled = false;
			return;
		}
		RunTick();
	}
}
