/*
 * Supplies AI behavior tree storage to ConfigLoaderBase by answering every container request with
 * the one serialized AIsConfig. The primary, default, saved, backup and all other roles resolve to
 * the same object, so a change made through one role shows through every other.
 */
using UnityEngine;
using Gladiabots;
using ColorPalette;

public class AIConfigContainerProvider : ConfigLoaderBase<AiBehaviorTree>
{
    /// <summary>
    /// Set in the Unity inspector; if left empty, every getter below returns null.
    /// </summary>
    [SerializeField]
    protected AIsConfig config;

    /// <summary>
    /// Each override returns config unchanged, so the base class cannot tell these roles apart.
    /// </summary>
    protected override StorableObjectsContainer<AiBehaviorTree> GetContainer()
    {
        return config;
    }

    protected override StorableObjectsContainer<AiBehaviorTree> GetPrimaryContainer()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<AiBehaviorTree> GetDefaultContainer()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<AiBehaviorTree> GetStorableContainer()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<AiBehaviorTree> GetLoadedContainer()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<AiBehaviorTree> GetSourceContainer()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<AiBehaviorTree> GetSavedContainer()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<AiBehaviorTree> GetCachedContainer()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<AiBehaviorTree> GetBackupContainer()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<AiBehaviorTree> GetCurrentContainer()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<AiBehaviorTree> GetSlotContainer()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<AiBehaviorTree> GetActiveContainer()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<AiBehaviorTree> GetLocalContainer()
    {
        return this.config;
    }

    /// <summary>
    /// The stored role is also the same config object as the getters above.
    /// </summary>
    protected override StorableObjectsContainer<AiBehaviorTree> GetStoredContainer()
    {
        return this.config;
    }
}
