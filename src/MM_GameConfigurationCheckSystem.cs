/*
 * Answers whether a key is present in, or missing from, the keyed record store it inherits, using
 * base.FindRecord with either false or true as the second argument. Every string-key check first
 * asks a DemoController accessor whether demo mode is enabled and, if it is, returns a fixed
 * answer without any lookup. Feature-id overloads use the id's ToString text as the key. Item
 * overloads first test the item's tier and only then build the key with GetVariantKey.
 * Constructing one sets the static Instance, which both getters return.
 */
using UnityEngine;

public class ConditionGate : KeyedStore<StorableRecord> {
	public static ConditionGate Instance {
		get;
		private set;
	}

	public ConditionGate() {
		Instance = this;
	}

	public static ConditionGate GetInstance() {
		return Instance;
	}

	public static ConditionGate GetCurrentInstance() {
		return Instance;
	}

	/// <summary>
	/// In demo mode this reports every key as present. Otherwise it looks the key up with false as
	/// FindRecord's flag and reports whether a record came back. HasKeyInDebug, HasKeyInStore and
	/// HasKeyInMode differ only in which DemoController accessor they ask.
	/// </summary>
	public bool HasKey(string key) {
		if (DemoController.Instance.IsEnabled())
		{
			return true;
		}
		return base.FindRecord(key, false) != null;
	}

	public bool HasKey(FeatureUnlockManager.FeatureId feature) {
		return HasKey(feature.ToString());
	}

	/// <summary>
	/// A tier below zero counts as missing without a lookup. Otherwise the variant key for this
	/// index and bot class goes to IsMissingFromStore, so in demo mode an item with a tier of zero
	/// or more is never missing. IsMissingAtOrNone has the same body.
	/// </summary>
	public bool IsMissingAtOrEmpty(CustomizationItem item, int index, BotClass botClass) {
		if (item.GetTier() < 0)
		{
			return true;
		}
		string text = item.GetVariantKey(index, botClass);
		return IsMissingFromStore(text);
	}

	public bool IsMissingKind(FeatureUnlockManager.FeatureId feature) {
		return IsMissingFromStore(feature.ToString());
	}

	/// <summary>
	/// At the tier edge this is the opposite of IsMissingAtOrEmpty: a tier below zero gives false
	/// here. HasKeyAtSafe has the same body.
	/// </summary>
	public bool HasKeyAt(CustomizationItem item, int index, BotClass botClass) {
		if (item.GetTier() < 0)
		{
			return false;
		}
		string text = item.GetVariantKey(index, botClass);
		return HasKey(text);
	}

	public bool HasKeyAtSafe(CustomizationItem item, int index, BotClass botClass) {
		if (item.GetTier() < 0)
		{
			return false;
		}
		string text = item.GetVariantKey(index, botClass);
		return HasKey(text);
	}

	public bool IsPresentKind(FeatureUnlockManager.FeatureId feature) {
		return IsPresent(feature.ToString());
	}

	/// <summary>
	/// Passes true as FindRecord's flag, unlike HasKey, which passes false; demo mode still reports
	/// the key as present.
	/// </summary>
	public bool IsPresent(string key) {
		if (DemoController.GetSharedInstance().IsEnabled())
		{
			return true;
		}
		return base.FindRecord(key, true) != null;
	}

	public bool IsMissingAtOrNone(CustomizationItem item, int index, BotClass botClass) {
		if (item.GetTier() < 0)
		{
			return true;
		}
		string text = item.GetVariantKey(index, botClass);
		return IsMissingFromStore(text);
	}

	public bool HasKeyInDebug(string key) {
		if (DemoController.Instance.IsEnabled())
		{
			return true;
		}
		return base.FindRecord(key, false) != null;
	}

	public bool IsMissingKindInStore(FeatureUnlockManager.FeatureId feature) {
		return IsMissingFromStore(feature.ToString());
	}

	/// <summary>
	/// Here the demo rule is inverted: with demo mode on, this returns false for every key.
	/// Features checked through the two FeatureId wrappers below therefore read as absent during
	/// demo.
	/// </summary>
	public bool IsPresentOrDebugOff(string key) {
		if (DemoController.Instance.IsEnabled())
		{
			return false;
		}
		return base.FindRecord(key, true) != null;
	}

	public bool IsPresentKindInDebug(FeatureUnlockManager.FeatureId feature) {
		return IsPresentOrDebugOff(feature.ToString());
	}

	public bool IsPresentKindAlt(FeatureUnlockManager.FeatureId feature) {
		return IsPresentOrDebugOff(feature.ToString());
	}

	public bool HasKeyInStore(string key) {
		if (DemoController.GetSharedInstance().IsEnabled())
		{
			return true;
		}
		return base.FindRecord(key, false) != null;
	}

	/// <summary>
	/// In demo mode nothing is reported missing. Otherwise a key is missing when FindRecord with
	/// true returns no record. IsMissingFromStore uses the same logic through a different accessor.
	/// </summary>
	public bool IsMissingKey(string key) {
		if (DemoController.GetMenuInstance().IsEnabled())
		{
			return false;
		}
		return base.FindRecord(key, true) == null;
	}

	public bool HasKeyInMode(string key) {
		if (DemoController.GetInstance().IsEnabled())
		{
			return true;
		}
		return base.FindRecord(key, false) != null;
	}

	/// <summary>
	/// A tier below zero returns false here, the reverse of IsMissingAtOrEmpty. For example, tier
	/// -1 gives false here and true there, with no lookup in either.
	/// </summary>
	public bool IsMissingAt(CustomizationItem item, int index, BotClass botClass) {
		if (item.GetTier() < 0)
		{
			return false;
		}
		string key = item.GetVariantKey(index, botClass);
		return IsMissingKey(key);
	}

	/// <summary>
	/// The threshold here is 1, not 0: a tier-0 item returns true without a lookup, while HasKeyAt
	/// would look its key up. IsMissingAtOrEmptyB uses the same threshold.
	/// </summary>
	public bool HasKeyAtOrEmpty(CustomizationItem item, int index, BotClass botClass) {
		if (item.GetTier() < 1)
		{
			return true;
		}
		string text = item.GetVariantKey(index, botClass);
		return HasKey(text);
	}

	public bool IsMissingAtOrEmptyB(CustomizationItem item, int index, BotClass botClass) {
		if (item.GetTier() < 1)
		{
			return true;
		}
		string text = item.GetVariantKey(index, botClass);
		return IsMissingFromStore(text);
	}

	public bool IsMissingFromStore(string key) {
		if (DemoController.GetSharedInstance().IsEnabled())
		{
			return false;
		}
		return base.FindRecord(key, true) == null;
	}
}
