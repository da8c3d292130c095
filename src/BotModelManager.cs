/*
 * Resolves bot models from one BotModelsConfig asset, either by name or id through the inherited
 * FindItem or, on a miss, by scanning all loaded models for a bot class. Each scan refills the
 * shared matchBuffer. It filters on class name, the hidden flag and TutorialManager availability,
 * then hands the list to CollectionUtil.PickOrDefault with null as the fallback. The constructor
 * publishes the instance through a static property that the accessor methods return.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotModelManager : ConfigLoaderBase<BotModel>
{
    /// <summary>
    /// Serialized reference to the asset. It stays null until set in the inspector, and every
    /// container override returns it.
    /// </summary>
    [SerializeField]
    private Gladiabots.BotModelsConfig config = null;

    public static BotModelManager Instance { get; private set; }

    /// <summary>
    /// Reusable list shared by every Find method; each lookup overwrites its contents, so what it
    /// holds is only valid until the next lookup on this manager.
    /// </summary>
    private List<BotModel> matchBuffer = null;

    /// <summary>
    /// All four container overrides return the same config, so the base class reads models, storage
    /// and loaded state from one asset.
    /// </summary>
    protected override ColorPalette.StorableObjectsContainer<BotModel> GetModelsContainer()
    {
        return config;
    }
    protected override ColorPalette.StorableObjectsContainer<BotModel> GetContainer()
    {
        return config;
    }
    protected override ColorPalette.StorableObjectsContainer<BotModel> GetStorageContainer()
    {
        return config;
    }

    protected override ColorPalette.StorableObjectsContainer<BotModel> GetLoadedContainer()
    {
        return config;
    }

    /// <summary>
    /// Because Instance is assigned here, the most recently constructed manager is what Instance
    /// and all three static accessors return.
    /// </summary>
    public BotModelManager() : base()
    {
        Instance = this;
    }

    /// <summary>
    /// Passes includeHidden as true, so hidden models stay candidates; null is the fallback passed
    /// to PickOrDefault.
    /// </summary>
    public BotModel FindModel(BotClass botClass)
    {
        CollectMatches(botClass, ref matchBuffer, true);
        return CollectionUtil.PickOrDefault(matchBuffer, null);
    }

    /// <summary>
    /// warnIfMissing only reaches FindItem; the class-based fallback runs without a warning and may
    /// itself come back null.
    /// </summary>
    public BotModel FindModelByName(string name, BotClass botClass, bool warnIfMissing = true)
    {
        BotModel ct = FindItem(name, warnIfMissing);
        return ct != null ? ct : FindModel(botClass);
    }

    public BotModel FindModelById(int id, BotClass botClass, bool warnIfMissing = true)
    {
        BotModel ct = FindItem(id, warnIfMissing);
        return ct != null ? ct : FindModel(botClass);
    }

    public BotModel LookupModelByNameAny(string name, BotClass botClass, bool warnIfMissing = true)
    {
        BotModel ct = FindItem(name, warnIfMissing);
        return ct != null ? ct : FindModel(botClass);
    }

    /// <summary>
    /// On a name miss this falls back to a scan that never considers the first model in the loaded
    /// list.
    /// </summary>
    public BotModel LookupModelByNameSkippingFirst(string name, BotClass botClass, bool warnIfMissing = true)
    {
        BotModel ct = FindItem(name, warnIfMissing);
        return ct != null ? ct : FindAnyModelSkippingFirst(botClass);
    }

    /// <summary>
    /// The id miss falls back to FindModelByKind, which filters exactly like FindModel.
    /// </summary>
    public BotModel FindModelByIdOrKind(int id, BotClass botClass, bool warnIfMissing = true)
    {
        BotModel ct = FindItem(id, warnIfMissing);
        return ct != null ? ct : FindModelByKind(botClass);
    }

    public BotModel LookupModelByName(string name, BotClass botClass, bool warnIfMissing = true)
    {
        BotModel ct = FindItem(name, warnIfMissing);
        return ct != null ? ct : FindModel(botClass);
    }

    /// <summary>
    /// Passes false, so models with IsHidden set are left out of the candidates.
    /// </summary>
    public BotModel FindNonFlaggedModel(BotClass botClass)
    {
        CollectVisibleMatches(botClass, ref matchBuffer, false);
        return CollectionUtil.PickOrDefault(matchBuffer, null);
    }

    public BotModel FindAnyModelSkippingFirst(BotClass botClass)
    {
        CollectMatchesSkippingFirst(botClass, ref matchBuffer, true);
        return CollectionUtil.PickOrDefault(matchBuffer, null);
    }

    public BotModel FindModelIncludingFlagged(BotClass botClass)
    {
        CollectVisibleMatches(botClass, ref matchBuffer, true);
        return CollectionUtil.PickOrDefault(matchBuffer, null);
    }

    public BotModel LookupModelByNameOrKind(string name, BotClass botClass, bool warnIfMissing = true)
    {
        BotModel ct = FindItem(name, warnIfMissing);
        return ct != null ? ct : FindModelByKind(botClass);
    }

    public BotModel LookupModelByNameOrKindFallback(string name, BotClass botClass, bool warnIfMissing = true)
    {
        BotModel ct = FindItem(name, warnIfMissing);
        return ct != null ? ct : FindModelByKind(botClass);
    }

    public BotModel FindModelSkippingFirst(BotClass botClass)
    {
        CollectMatchesSkippingFirst(botClass, ref matchBuffer, false);
        return CollectionUtil.PickOrDefault(matchBuffer, null);
    }

    public BotModel FindVisibleModel(BotClass botClass)
    {
        CollectVisibleMatches(botClass, ref matchBuffer, false);
        return CollectionUtil.PickOrDefault(matchBuffer, null);
    }

    public BotModel FindModelByKind(BotClass botClass)
    {
        CollectMatches(botClass, ref matchBuffer, true);
        return CollectionUtil.PickOrDefault(matchBuffer, null);
    }

    /// <summary>
    /// Starts at index 1, so allModels[0] is never a candidate; e.g. with models [A, B, C] all of
    /// the requested class and available, results holds only B and C.
    /// </summary>
    public void CollectMatchesSkippingFirst(BotClass botClass, ref List<BotModel> results, bool includeHidden = true)
    {
        ListUtility.ResetList<BotModel>(ref results, null);
        List<BotModel> allModels = ((Initializer<BotModel>)this).GetAllItems();
        for (int i = 1; i < allModels.Count; ++i)
        {
            var ct = allModels[i];
            if (!includeHidden)
            {
                // The hidden filter applies only when includeHidden is false.
                if (ct.IsHidden) { continue; }
            }

            if (ct.ClassName != botClass.Name) { continue; }
            // Availability is checked last, so TutorialManager is only consulted for
            // unhidden-or-allowed models of the requested class.
            if (!TutorialManager.Instance.IsBotModelAvailable(ct)) { continue; }
            results.Add(ct);
        }
    }

    /// <summary>
    /// Same filters as the skipping variant, but from index 0; results is taken by ref so
    /// ListUtility.ResetList can act on the caller's variable before the scan.
    /// </summary>
    public void CollectMatches(BotClass botClass, ref List<BotModel> results, bool includeHidden = true)
    {
        ListUtility.ResetList<BotModel>(ref results, null);
        List<BotModel> allModels = ((Initializer<BotModel>)this).GetAllItems();
        for (int i = 0; i < allModels.Count; ++i)
        {
            var ct = allModels[i];
            if (!includeHidden)
            {
                if (ct.IsHidden) { continue; }
            }

            if (ct.ClassName != botClass.Name) { continue; }
            if (!TutorialManager.Instance.IsBotModelAvailable(ct)) { continue; }
            results.Add(ct);
        }
    }

    public void CollectVisibleMatches(BotClass botClass, ref List<BotModel> results, bool includeHidden = true)
    {
        ListUtility.ResetList<BotModel>(ref results, null);
        List<BotModel> allModels = ((Initializer<BotModel>)this).GetAllItems();
        for (int i = 0; i < allModels.Count; ++i)
        {
            var ct = allModels[i];
            if (!includeHidden)
            {
                if (ct.IsHidden) { continue; }
            }

            if (ct.ClassName != botClass.Name) { continue; }
            if (!TutorialManager.Instance.IsBotModelAvailable(ct)) { continue; }
            results.Add(ct);
        }
    }

    /// <summary>
    /// All three static accessors return the same Instance value.
    /// </summary>
    public static BotModelManager GetInstance() { return Instance; }
    public static BotModelManager GetSingleton() { return Instance; }
    public static BotModelManager GNPPDIGBCLF() { return Instance; }
}
