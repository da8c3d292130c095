/*
 * Access rule that matches on demo mode. Each override compares a DemoController accessor's
 * IsEnabled result with the serialized demo flag and returns true only when the two agree. With
 * the flag unchecked, the rule matches while demo mode is off; with it checked, it matches while
 * demo mode is on.
 */
using UnityEngine;

public class DemoModeCondition : AccessRuleBase {
	/// <summary>
	/// Target value for every comparison below. It is false unless set, as for any bool field.
	/// </summary>
	[SerializeField]
	private bool demo;

	public DemoModeCondition() {
	}

	/// <summary>
	/// The overrides differ only in the accessor they ask: Instance, GetMenuInstance,
	/// GetSharedInstance or GetInstance. Each result depends only on that accessor's enabled state
	/// and this flag.
	/// </summary>
	protected override bool MatchesInstanceStateA() {
		return DemoController.Instance.IsEnabled() == demo;
	}

	protected override bool MatchesCacheStateA() {
		return DemoController.GetMenuInstance().IsEnabled() == demo;
	}

	protected override bool MatchesStoreStateA() {
		return DemoController.GetSharedInstance().IsEnabled() == demo;
	}

	protected override bool MatchesModeStateA() {
		return DemoController.GetInstance().IsEnabled() == demo;
	}

	protected override bool MatchesModeStateC() {
		return DemoController.GetInstance().IsEnabled() == demo;
	}

	protected override bool MatchesModeStateD() {
		return DemoController.GetInstance().IsEnabled() == demo;
	}

	protected override bool MatchesInstanceStateC() {
		return DemoController.Instance.IsEnabled() == demo;
	}

	protected override bool MatchesCacheStateB() {
		return DemoController.GetMenuInstance().IsEnabled() == demo;
	}

	protected override bool MatchesModeStateE() {
		return DemoController.GetInstance().IsEnabled() == demo;
	}

	protected override bool MatchesInstanceStateD() {
		return DemoController.Instance.IsEnabled() == demo;
	}

	protected override bool MatchesStoreStateB() {
		return DemoController.GetSharedInstance().IsEnabled() == demo;
	}

	protected override bool MatchesStoreStateC() {
		return DemoController.GetSharedInstance().IsEnabled() == demo;
	}

	protected override bool MatchesInstanceStateE() {
		return DemoController.Instance.IsEnabled() == demo;
	}

	protected override bool MatchesInstanceStateB() {
		return DemoController.Instance.IsEnabled() == demo;
	}

	protected override bool MatchesModeStateB() {
		return DemoController.GetInstance().IsEnabled() == demo;
	}

	protected override bool MatchesCacheStateC() {
		return DemoController.GetMenuInstance().IsEnabled() == demo;
	}

	protected override bool MatchesCacheStateD() {
		return DemoController.GetMenuInstance().IsEnabled() == demo;
	}
}
