/// <summary>
/// Access rule whose overrides take no input and hold no state, each returning a fresh answer from
/// PageCache on every call. Every ServiceReady override returns IsPromptAllowedOnDevice, and every
/// ServiceSettled override returns IsPromptAllowed, so a Ready check and a Settled check can
/// disagree whenever those two PageCache answers differ. The overrides reach PageCache through the
/// Instance, GetInstance, GetSharedInstance and GetCachedInstance accessors. Within each family,
/// the accessor used is the only difference between overrides. To change what either family
/// reports, change the matching PageCache method or the accessor an override calls.
/// </summary>
public class ServiceStateCondition : AccessRuleBase {

	public ServiceStateCondition() {
	}

	protected override bool ServiceReadyA() {
		return PageCache.GetInstance().IsPromptAllowedOnDevice();
	}

	protected override bool ServiceReadyB() {
		return PageCache.GetSharedInstance().IsPromptAllowedOnDevice();
	}

	protected override bool ServiceReadyC() {
		return PageCache.Instance.IsPromptAllowedOnDevice();
	}

	protected override bool ServiceReadyD() {
		return PageCache.GetCachedInstance().IsPromptAllowedOnDevice();
	}

	protected override bool ServiceSettledA() {
		return PageCache.Instance.IsPromptAllowed();
	}

	protected override bool ServiceReadyE() {
		return PageCache.GetCachedInstance().IsPromptAllowedOnDevice();
	}

	protected override bool ServiceReadyF() {
		return PageCache.GetSharedInstance().IsPromptAllowedOnDevice();
	}

	protected override bool ServiceReadyG() {
		return PageCache.Instance.IsPromptAllowedOnDevice();
	}

	protected override bool ServiceSettledB() {
		return PageCache.Instance.IsPromptAllowed();
	}

	protected override bool ServiceReadyH() {
		return PageCache.Instance.IsPromptAllowedOnDevice();
	}

	protected override bool ServiceReadyI() {
		return PageCache.GetInstance().IsPromptAllowedOnDevice();
	}

	protected override bool ServiceSettledC() {
		return PageCache.GetSharedInstance().IsPromptAllowed();
	}

	protected override bool ServiceReadyJ() {
		return PageCache.Instance.IsPromptAllowedOnDevice();
	}

	protected override bool ServiceReadyK() {
		return PageCache.GetCachedInstance().IsPromptAllowedOnDevice();
	}

	protected override bool ServiceSettledD() {
		return PageCache.GetInstance().IsPromptAllowed();
	}

	protected override bool ServiceReadyL() {
		return PageCache.GetSharedInstance().IsPromptAllowedOnDevice();
	}

	protected override bool ServiceSettledE() {
		return PageCache.Instance.IsPromptAllowed();
	}

	protected override bool ServiceReadyM() {
		return PageCache.GetSharedInstance().IsPromptAllowedOnDevice();
	}

	protected override bool ServiceSettledF() {
		return PageCache.Instance.IsPromptAllowed();
	}
}
