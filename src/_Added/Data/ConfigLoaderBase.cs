/*
 * Loads a repository's items by copying the Objects of a StorableObjectsContainer<T> asset into a
 * new list. The container is found through a long chain of protected virtual getters, each calling
 * the next, which ends in one that returns null. A subclass supplies the asset by overriding any
 * getter in the chain, and every getter above that override then yields it. With no override
 * anywhere, LoadItems logs a warning and returns an empty list.
 */
using System.Collections.Generic;

// A read-only repository filled from a config container (ScriptableObject asset).
public abstract class ConfigLoaderBase<T> : Initializer<T> where T : StorableObject
{
	protected override List<T> LoadItems()
	{
		// GetContainer is the head of the chain and is read once per load, so an override is
		// consulted afresh on every load.
		ColorPalette.StorableObjectsContainer<T> container = GetContainer();
		List<T> items = new List<T>();
		// A missing container warns with the loader's name and leaves the list empty. A container
		// whose Objects is null also yields an empty list, but without a warning.
		if (container == null)
		{
			UnityEngine.Debug.LogWarningFormat("{0} > no config container!", name);
		}
		else if (container.Objects != null)
		{
			items.AddRange(container.Objects);
		}
		// The returned list is never null, though it may be empty.
		return items;
	}

	/// <summary>
	/// Overriding GetContainer itself bypasses the rest of the chain. If a subclass overrides two
	/// getters, the higher one wins, because the lower one is never reached.
	/// </summary>
	protected virtual ColorPalette.StorableObjectsContainer<T> GetContainer() { return GetConfigContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigContainer() { return GetStorableContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetStorableContainer() { return GetTargetContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetTargetContainer() { return GetNodeContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetNodeContainer() { return GetItemContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetItemContainer() { return GetSlotContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetSlotContainer() { return GetEntryContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetEntryContainer() { return GetBackupContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetBackupContainer() { return GetModelsContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetModelsContainer() { return GetStorageContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetStorageContainer() { return GetLoadedContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetLoadedContainer() { return GetPrimaryContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetPrimaryContainer() { return GetDefaultContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetDefaultContainer() { return GetSourceContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetSourceContainer() { return GetSavedContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetSavedContainer() { return GetCachedContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetCachedContainer() { return GetCurrentContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetCurrentContainer() { return GetActiveContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetActiveContainer() { return GetLocalContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetLocalContainer() { return GetStoredContainer(); }
	/// <summary>
	/// Every link returns its successor's result unchanged, so the order of links matters only for
	/// which getter sits above which.
	/// </summary>
	protected virtual ColorPalette.StorableObjectsContainer<T> GetStoredContainer() { return GetConfigVariantOne(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigVariantOne() { return GetConfigVariantTwo(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigVariantTwo() { return GetConfigVariantThree(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigVariantThree() { return GetConfigVariantFour(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigVariantFour() { return GetConfigVariantFive(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigVariantFive() { return GetConfigVariantSix(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigVariantSix() { return GetConfigVariantSeven(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigVariantSeven() { return GetConfigVariantEight(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigVariantEight() { return GetConfigVariantNine(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigVariantNine() { return GetConfigVariantTen(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigVariantTen() { return GetConfigVariantEleven(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigVariantEleven() { return GetConfigVariantTwelve(); }
	/// <summary>
	/// For example, a subclass that overrides GetLevelsContainer to return its asset makes
	/// GetContainer return that asset after passing through each link down to GetLevelsContainer.
	/// The getters below it go unused.
	/// </summary>
	protected virtual ColorPalette.StorableObjectsContainer<T> GetConfigVariantTwelve() { return GetClassesConfig(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetClassesConfig() { return GetClassesConfigSource(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetClassesConfigSource() { return GetLevelsContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetLevelsContainer() { return GetMissionsContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetMissionsContainer() { return GetRoutesContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetRoutesContainer() { return GetWavesContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetWavesContainer() { return GetArchiveContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetArchiveContainer() { return GetBundleContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetBundleContainer() { return GetCatalogContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetCatalogContainer() { return GetDirectoryContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetDirectoryContainer() { return GetIndexContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetIndexContainer() { return GetLibraryContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetLibraryContainer() { return GetRegistryContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetRegistryContainer() { return GetRosterContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetRosterContainer() { return GetStepsContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetStepsContainer() { return GetTutorialsContainer(); }
	/// <summary>
	/// The chain runs on through the Provide getters in the same way, with each one simply handing
	/// back what the next one returns.
	/// </summary>
	protected virtual ColorPalette.StorableObjectsContainer<T> GetTutorialsContainer() { return ProvideCampaignContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> ProvideCampaignContainer() { return ProvideConfigContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> ProvideConfigContainer() { return ProvideLevelContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> ProvideLevelContainer() { return ProvideMissionContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> ProvideMissionContainer() { return ProvideStoreContainer(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> ProvideStoreContainer() { return GetMissionConfigContainer(); }
	/// <summary>
	/// GetMissionConfigContainer and its Alt variants are the last links. An override on any of
	/// them still serves every getter above it.
	/// </summary>
	protected virtual ColorPalette.StorableObjectsContainer<T> GetMissionConfigContainer() { return GetMissionConfigContainerAlt1(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetMissionConfigContainerAlt1() { return GetMissionConfigContainerAlt2(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetMissionConfigContainerAlt2() { return GetMissionConfigContainerAlt3(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetMissionConfigContainerAlt3() { return GetMissionConfigContainerAlt4(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetMissionConfigContainerAlt4() { return GetMissionConfigContainerAlt5(); }
	protected virtual ColorPalette.StorableObjectsContainer<T> GetMissionConfigContainerAlt5() { return GetMissionConfigContainerAlt6(); }
	/// <summary>
	/// This null at the end of the chain is what makes a loader without any override reach the
	/// warning in LoadItems.
	/// </summary>
	protected virtual ColorPalette.StorableObjectsContainer<T> GetMissionConfigContainerAlt6() { return null; }
}
