/*
 * Declares an empty subclass of AIConfigContainerProvider plus two classes that each record
 * themselves in a static Instance property from their constructor. Every static accessor on
 * FavoriteTargetsManager and SessionManager just returns that property, so all callers share
 * whichever object was constructed most recently. FavoriteTargetsManager feeds its
 * ConfigLoaderBase from a single serialized asset through all of its container overrides.
 */
using UnityEngine;
using Gladiabots;
using UnityEngine.Events;

public class EmptyAINode : AIConfigContainerProvider
{
}

public class FavoriteTargetsManager : ConfigLoaderBase<TargetEntry>
{
	/// <summary>
	/// The one asset behind every container override, so storable, target, node, item, slot, entry
	/// and backup access all reach the same object; if left unassigned in the inspector, each
	/// override returns null.
	/// </summary>
	[SerializeField] protected Gladiabots.FavoriteAINodeTargetsConfig config;

    protected override GARVINOR.StorableObjectsContainer<TargetEntry> GetConfigContainer()
    {
        return config;
    }

    /// <summary>
    /// Only the constructor sets this. It stays null until an instance is built, and later
    /// constructions replace it.
    /// </summary>
    public static FavoriteTargetsManager Instance { get; private set; }

    public static FavoriteTargetsManager ReadInstance()
    {
        return Instance;
    }

    public static FavoriteTargetsManager FetchInstance()
    {
        return Instance;
    }

    public static FavoriteTargetsManager LookupInstance()
    {
        return Instance;
    }

    public static FavoriteTargetsManager ResolveInstance()
    {
        return Instance;
    }

    protected override GARVINOR.StorableObjectsContainer<TargetEntry> GetStorableContainer()
    {
        return config;
    }

    protected override GARVINOR.StorableObjectsContainer<TargetEntry> GetTargetContainer()
    {
        return config;
    }

    protected override GARVINOR.StorableObjectsContainer<TargetEntry> GetNodeContainer()
    {
        return config;
    }

    protected override GARVINOR.StorableObjectsContainer<TargetEntry> GetItemContainer()
    {
        return config;
    }

    protected override GARVINOR.StorableObjectsContainer<TargetEntry> GetSlotContainer()
    {
        return config;
    }

    protected override GARVINOR.StorableObjectsContainer<TargetEntry> GetEntryContainer()
    {
        return config;
    }

    protected override GARVINOR.StorableObjectsContainer<TargetEntry> GetBackupContainer()
    {
        return config;
    }

	/// <summary>
	/// Runs on every construction, so the newest FavoriteTargetsManager becomes the one all the
	/// static accessors return.
	/// </summary>
	public FavoriteTargetsManager()
	{
		Instance = this;
	}
}

public class SessionManager : AIConfigContainerProvider
{
	/// <summary>
	/// Same pattern: the latest SessionManager constructed replaces Instance.
	/// </summary>
	public SessionManager()
	{
		Instance = this;
	}

	public static SessionManager Instance { get; private set; }

	public static SessionManager GetSession()
	{
		return Instance;
	}

	public static SessionManager FetchSession()
	{
		return Instance;
	}

	public static SessionManager LookupSession()
	{
		return Instance;
	}

	public static SessionManager PeekSession()
	{
		return Instance;
	}

	public static SessionManager ResolveSession()
	{
		return Instance;
	}

	public static SessionManager QuerySession()
	{
		return Instance;
	}

	public static SessionManager ObtainSession()
	{
		return Instance;
	}

	public static SessionManager RetrieveSession()
	{
		return Instance;
	}
}
