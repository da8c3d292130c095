/*
 * Gives ScoredBehaviorBase two families of virtual lookups. The bot readers pass their team index,
 * bot id and fallback flag straight to FindBot. The mission readers pass their single flag to
 * CreateMission. Each default returns the delegate's result unchanged, so the names only start to
 * differ once a subclass overrides one of them.
 */
using System;
using System.Collections.Generic;

// Hooks that the subclasses override under their several generated names; the base does nothing more by default
public abstract partial class ScoredBehaviorBase : Match
{
	/// <summary>
	/// Every bot reader defaults useFallback to true, so a caller that passes only team and id gets
	/// FindBot's fallback behaviour. Passing false explicitly is the only way to turn it off
	/// through these methods.
	/// </summary>
	public virtual AiBehaviorTree ReadDirectBlde(int teamIndex, int botId, bool useFallback = true) { return FindBot(teamIndex, botId, useFallback); }
	public virtual AiBehaviorTree ReadDirectCmc(int teamIndex, int botId, bool useFallback = true) { return FindBot(teamIndex, botId, useFallback); }
	public virtual AiBehaviorTree ReadDirectRoot(int teamIndex, int botId, bool useFallback = true) { return FindBot(teamIndex, botId, useFallback); }
	public virtual AiBehaviorTree ReadPrimaryFalse(int teamIndex, int botId, bool useFallback = true) { return FindBot(teamIndex, botId, useFallback); }
	public virtual AiBehaviorTree ReadPrimaryReversed(int teamIndex, int botId, bool useFallback = true) { return FindBot(teamIndex, botId, useFallback); }
	public virtual AiBehaviorTree ReadPrimaryTrue(int teamIndex, int botId, bool useFallback = true) { return FindBot(teamIndex, botId, useFallback); }
	public virtual AiBehaviorTree ReadQuaternaryTrue(int teamIndex, int botId, bool useFallback = true) { return FindBot(teamIndex, botId, useFallback); }
	public virtual AiBehaviorTree ReadRootFalse(int teamIndex, int botId, bool useFallback = true) { return FindBot(teamIndex, botId, useFallback); }
	public virtual AiBehaviorTree ReadSecondaryTrue(int teamIndex, int botId, bool useFallback = true) { return FindBot(teamIndex, botId, useFallback); }
	/// <summary>
	/// The snapshot readers default refresh to false, so CreateMission is asked not to refresh
	/// unless the caller says so. The flag is passed on exactly as received, only under a different
	/// parameter name.
	/// </summary>
	public virtual Mission ReadSnapshotDefault(bool refresh = false) { return CreateMission(refresh); }
	public virtual Mission ReadSnapshotFromCurrent(bool refresh = false) { return CreateMission(refresh); }
	public virtual Mission ReadSnapshotFromFlags(bool refresh = false) { return CreateMission(refresh); }
	public virtual Mission ReadSnapshotFromKovo(bool refresh = false) { return CreateMission(refresh); }
	public virtual Mission ReadSnapshotFromPeb(bool refresh = false) { return CreateMission(refresh); }
	public virtual AiBehaviorTree ReadTertiaryTrue(int teamIndex, int botId, bool useFallback = true) { return FindBot(teamIndex, botId, useFallback); }
	/// <summary>
	/// The resolve readers work the same way with forceReload. They keep no copy of their own, so
	/// whether a call yields a cached or a new Mission depends on CreateMission alone.
	/// </summary>
	public virtual Mission ResolveFromInstanceCache(bool forceReload = false) { return CreateMission(forceReload); }
	public virtual Mission ResolveFromInstanceDefault(bool forceReload = false) { return CreateMission(forceReload); }
	public virtual Mission ResolveFromInstanceStore(bool forceReload = false) { return CreateMission(forceReload); }
	public virtual Mission ResolveFromPrimaryStore(bool forceReload = false) { return CreateMission(forceReload); }
	public virtual Mission ResolveFromPrimaryStoreCopy(bool forceReload = false) { return CreateMission(forceReload); }
	public virtual Mission ResolveFromQuaternaryStore(bool forceReload = false) { return CreateMission(forceReload); }
	public virtual Mission ResolveFromSecondaryCache(bool forceReload = false) { return CreateMission(forceReload); }
	public virtual Mission ResolveFromSecondaryDefault(bool forceReload = false) { return CreateMission(forceReload); }
	public virtual Mission ResolveFromSecondaryStore(bool forceReload = false) { return CreateMission(forceReload); }
	public virtual Mission ResolveFromTertiaryCache(bool forceReload = false) { return CreateMission(forceReload); }
	public virtual Mission ResolveFromTertiaryStore(bool forceReload = false) { return CreateMission(forceReload); }
}
