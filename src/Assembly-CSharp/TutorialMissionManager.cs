/*
 * Gives the base ModeObjectsBase access to the tutorial missions held in a serialized
 * TutorialMissionsConfig, and exposes the manager through a static Instance. Every container
 * override returns that one config, and every static accessor returns Instance.
 */
using UnityEngine;

using ColorPalette;

using Gladiabots;

public class TutorialMissionManager : ModeObjectsBase<TutorialMission>
{
    [SerializeField]
    protected TutorialMissionsConfig config;

    /// <summary>
    /// Overwritten by each constructor call, so it holds the latest manager; it stays null until
    /// one is constructed.
    /// </summary>
    public static TutorialMissionManager Instance
    {
        get;
        private set;
    }
    public TutorialMissionManager()
    {
        Instance = this;
    }

    /// <summary>
    /// The steps, missions, tutorials, catalog and other container getters all answer with config,
    /// so whichever one the base class calls reads the same asset.
    /// </summary>
    protected override StorableObjectsContainer<TutorialMission> GetStepsContainer()
    {
        return config;
    }
    protected override StorableObjectsContainer<TutorialMission> GetMissionsContainer()
    {
        return config;
    }
    protected override StorableObjectsContainer<TutorialMission> GetTutorialsContainer()
    {
        return config;
    }

    protected override StorableObjectsContainer<TutorialMission> GetCatalogContainer()
    {
        return config;
    }

    /// <summary>
    /// Same value as the Instance getter.
    /// </summary>
    public static TutorialMissionManager GetManager()
    {
        return Instance;
    }

    protected override StorableObjectsContainer<TutorialMission> GetLibraryContainer()
    {
        return config;
    }

    protected override StorableObjectsContainer<TutorialMission> GetRegistryContainer()
    {
        return config;
    }

    protected override StorableObjectsContainer<TutorialMission> GetArchiveContainer()
    {
        return config;
    }
    protected override StorableObjectsContainer<TutorialMission> GetIndexContainer()
    {
        return config;
    }

    /// <summary>
    /// Returns Instance as is, with no null check or lazy creation.
    /// </summary>
    public static TutorialMissionManager GetActiveManager()
    {
        return Instance;
    }

    public static TutorialMissionManager GetCurrentManager()
    {
        return Instance;
    }

    public static TutorialMissionManager FetchManager()
    {
        return Instance;
    }

    protected override StorableObjectsContainer<TutorialMission> GetBundleContainer()
    {
        return config;
    }

    public static TutorialMissionManager ResolveManager()
    {
        return Instance;
    }

    protected override StorableObjectsContainer<TutorialMission> GetRosterContainer()
    {
        return config;
    }

    protected override StorableObjectsContainer<TutorialMission> GetDirectoryContainer()
    {
        return config;
    }

    public static TutorialMissionManager LookupManager()
    {
        return Instance;
    }
}
