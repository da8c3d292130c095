// The feature settings store (base of FeatureConfigManager), a ConfigStore.
public class FeatureSettingsStore : ConfigStore
{
}
