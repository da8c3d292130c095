/*
 * Base type of every object in the match simulation, which keeps an entity's id, team, facing,
 * spawn placement and per-turn positions. Initialize puts the entity into
 * MatchController2.Instance's registry. MarkDirty and OnPositionChanged take it out and bring it
 * back, and Dispose removes it for good through a chain of virtual cleanup calls. Chains of
 * virtual name and number properties give each subtype a kind name and a kind index. The match
 * uses the kind index to choose a view prefab. The per-turn hooks are empty here except PreTurn,
 * and the match loop calls them in a fixed order.
 */
using System.Text;
using ColorPalette;

// A thing of the match simulation (bot, bullet, base, resource, item, spawn point...).
public abstract class Entity
{
	/// <summary>
	/// Written directly by subtypes; PreTurn copies it into previousPosition at the start of each
	/// turn.
	/// </summary>
	public Vector3L Position;

	/// <summary>
	/// Stays 0 until the match registers the entity.
	/// </summary>
	private int id;
	private int team;
	private Vector3L forward;
	private Vector3L spawnPosition;
	private Vector3L spawnForward;
	private Vector3L previousPosition;
	private bool disposed;
	private bool dead;

	protected Entity()
	{
	}

	// Kind name and kind index of each entity type: a type overrides one of each chain
	public virtual string TypeName { get { return DisplayName; } }
	public virtual string DisplayName { get { return ZoneType; } }
	public virtual string ZoneType { get { return SpawnLabel; } }
	public virtual string SpawnLabel { get { return Category; } }
	public virtual string Category { get { return GetType().Name; } }
	/// <summary>
	/// With no override, SortOrder ends at MaxTargets and is -1, so such an entity gets no view
	/// from the match.
	/// </summary>
	public virtual int SortOrder { get { return Tier; } }
	public virtual int Tier { get { return Priority; } }
	public virtual int Priority { get { return QueueSize; } }
	public virtual int QueueSize { get { return Capacity; } }
	public virtual int Capacity { get { return MaxTargets; } }
	public virtual int MaxTargets { get { return -1; } }

	public string GetKindName() { return TypeName; }
	public string GetTypeName() { return TypeName; }

	public virtual void Initialize(int team, Vector3L position, Vector3L direction)
	{
		MatchController2 match = MatchController2.Instance;
		if (match != null)
		{
			// an entity initialized again (pooled bullet) comes back as a new one
			match.UnregisterEntity(this);
		}
		this.team = team;
		Position = position;
		previousPosition = position;
		forward = direction;
		spawnPosition = position;
		spawnForward = direction;
		disposed = false;
		dead = false;
		// Reset to 0 so that RegisterEntity hands out a fresh id. Example: a bullet that was 7
		// comes back under the next free id, such as 12. Without a MatchController2 instance it
		// stays unregistered with id 0.
		id = 0;
		if (match != null)
		{
			match.RegisterEntity(this);
		}
	}

	/// <summary>
	/// Each of these aliases re-runs Initialize in full, including unregistering, the new id and
	/// placement as spawn position.
	/// </summary>
	public virtual void ResetState(int team, Vector3L position, Vector3L direction) { Initialize(team, position, direction); }
	public virtual void ApplySpawnPosition(int team, Vector3L position, Vector3L direction) { Initialize(team, position, direction); }
	public virtual void ApplyLinkPosition(int team, Vector3L position, Vector3L direction) { Initialize(team, position, direction); }
	public virtual void ResetCaptureState(int team, Vector3L position, Vector3L direction) { Initialize(team, position, direction); }
	public virtual void StartCapture(int team, Vector3L position, Vector3L direction) { Initialize(team, position, direction); }
	public virtual void StartScoringPhase(int team, Vector3L position, Vector3L direction) { Initialize(team, position, direction); }

	// Called by the match when it registers the entity
	public void SetId(int id)
	{
		this.id = id;
	}

	public int GetId() { return id; }
	public int GetEntityId() { return id; }
	public int OICAPLNIELF() { return id; }
	public int GetOwnerId() { return id; }
	public int GetPlayerIndex() { return id; }

	public int GetTeam() { return team; }
	public int GetTeamId() { return team; }
	public int GetPlayerSlot() { return team; }
	public int GetSlot() { return team; }
	public int GetTeamIndex() { return team; }
	public int GetSlotIndex() { return team; }
	public int GetSkinIndex() { return team; }

	/// <summary>
	/// Changes the team in place; team filters of the match read it on their next call.
	/// </summary>
	public void SetTeamId(int team)
	{
		this.team = team;
	}

	public Vector3L GetForward() { return forward; }
	public Vector3L GetDirection() { return forward; }

	public void FaceDirection(Vector3L direction)
	{
		forward = direction;
	}

	// The direction and the position the entity had when it was placed (the callers use them crosswise)
	public Vector3L GetSpawnPosition() { return spawnForward; }
	public Vector3L GetSpawnDirection() { return spawnPosition; }

	// Position at the start of the current turn, for the views to move smoothly
	public Vector3L GetPreviousPosition() { return previousPosition; }

	public bool IsDisposed() { return disposed; }
	public bool IsReleased() { return disposed; }
	/// <summary>
	/// OnDestroyed only sets a flag. A dead entity stays registered and keeps receiving turn hooks
	/// until it is disposed or unregistered.
	/// </summary>
	public bool IsDead() { return dead || disposed; }

	public void OnDestroyed()
	{
		dead = true;
	}

	public bool IsLocalPlayer()
	{
		// False whenever no MatchController2 instance exists.
		return MatchController2.Instance != null && team == MatchController2.Instance.GetLocalPlayerSlot();
	}

	public bool IsControllable()
	{
		return MatchController2.Instance != null && MatchController2.Instance.IsPlayerActive(team);
	}

	public bool IsInTutorial() { return IsControllable(); }

	// Bot data reached through an entity reference: its tags and its AI
	public bool KNDCEDHGCNC(int group, Entity entity)
	{
		// False for any entity that is not a Bot.
		Bot bot = this as Bot;
		return bot != null && bot.IsInActionTargets(group, entity);
	}

	public AiBehaviorTree BDDDBGKKEFA
	{
		get
		{
			Bot bot = this as Bot;
			// Null for any entity that is not a Bot.
			return bot == null ? null : bot.ActiveTree;
		}
	}

	// Takes the entity out of the match for a while (a carried resource, a picked item)
	public void MarkDirty()
	{
		if (MatchController2.Instance != null)
		{
			// Unregistering releases the view but keeps the id. OnPositionChanged therefore
			// re-registers it under the same id, and the next sync creates a new view.
			MatchController2.Instance.UnregisterEntity(this);
		}
	}

	// Puts an entity taken out by MarkDirty back, at its new position
	public void OnPositionChanged()
	{
		// Both positions are set to the new place, so views do not move between the old and the
		// new location.
		previousPosition = Position;
		if (!disposed && MatchController2.Instance != null)
		{
			MatchController2.Instance.RegisterEntity(this);
		}
	}

	public void Dispose()
	{
		// A second call does nothing, and registration happens only while the entity is still in
		// the match.
		if (disposed)
		{
			return;
		}
		if (MatchController2.Instance != null)
		{
			MatchController2.Instance.UnregisterEntity(this);
		}
		// Unregistering comes first, so the view has played its events before cleanup runs.
		Cleanup(true);
	}

	/// <summary>
	/// Expiry, despawn and recycling all end in Dispose.
	/// </summary>
	public virtual void OnExpire() { Dispose(); }
	public virtual void OnDespawn() { OnExpire(); }
	public virtual void OnRecycle() { OnExpire(); }

	// Dispose chain: each type overrides one link and calls base; the last link marks the entity disposed
	protected virtual void Cleanup(bool disposing) { OnDispose(disposing); }
	protected virtual void OnDispose(bool disposing) { ClearBotListsOnDispose(disposing); }
	protected virtual void ClearBotListsOnDispose(bool disposing) { ReleaseResources(disposing); }
	/// <summary>
	/// By default the chain runs Cleanup, then OnDispose, then ClearBotListsOnDispose, then
	/// ReleaseResources. Both ClearBotListsOnRelease links rejoin at ClearBotListsOnDispose, and
	/// ReleaseState and ReleaseAll go straight to ReleaseResources.
	/// </summary>
	protected virtual void ClearBotListsOnRelease(bool disposing) { ClearBotListsOnDispose(disposing); }
	protected virtual void ClearBotListsOnRelease2(bool disposing) { ClearBotListsOnDispose(disposing); }
	protected virtual void ReleaseState(bool disposing) { ReleaseResources(disposing); }
	protected virtual void ReleaseAll(bool disposing) { ReleaseResources(disposing); }

	/// <summary>
	/// Only a true argument marks the entity disposed, and Dispose always passes true. An override
	/// that does not call base leaves IsDisposed false, so Dispose could run its chain again.
	/// </summary>
	protected virtual void ReleaseResources(bool disposing)
	{
		if (disposing)
		{
			disposed = true;
		}
	}

	// Per-turn hooks, called by the match loop in this order: PreTurn, OnLateUpdate, UpdateMovement
	public virtual void PreTurn()
	{
		// An override that skips base leaves GetPreviousPosition one turn behind.
		previousPosition = Position;
	}

	public virtual void OnLateUpdate() { }
	public virtual void UpdateMovement() { }
	/// <summary>
	/// The match then calls UpdateState, then ResolveCandidates with ResolveTargets, then
	/// UpdateCapture, CheckRespawn and Tick, in that order.
	/// </summary>
	public virtual void UpdateState() { }
	public virtual void ResolveCandidates() { }
	public virtual void ResolveTargets() { }
	public virtual void UpdateCapture() { }
	public virtual void CheckRespawn() { }
	public virtual void Tick() { }

	/// <summary>
	/// These aliases only forward to the hook named in their body, and the match loop never calls
	/// them itself.
	/// </summary>
	public virtual void ResolveFromSecond() { ResolveCandidates(); }
	public virtual void ResolveSingleCandidate() { ResolveCandidates(); }
	public virtual void CheckRespawnOnFrame() { CheckRespawn(); }
	public virtual void CheckRespawnOnPause() { CheckRespawn(); }
	public virtual void CheckRespawnOnTick() { CheckRespawn(); }
	public virtual void CheckRespawnOnHit() { CheckRespawn(); }
	public virtual void CheckRespawnOnSpawn() { CheckRespawn(); }
	public virtual void CheckRespawnOnReset() { CheckRespawn(); }
	public virtual void CheckRespawnOnLoad() { CheckRespawn(); }
	public virtual void CheckRespawnOnExit() { CheckRespawn(); }
	public virtual void TickArrival() { Tick(); }
	public virtual void TickWithSpawn() { Tick(); }

	// A line of the entity's state (match logs)
	public virtual void AppendState(StringBuilder builder)
	{
		// Example: a Bot with id 5 on team 2 writes "Bot5_tm2_ps" followed by Position's text,
		// assuming the default TypeName chain.
		builder.AppendFormat("{0}{1}_tm{2}_ps{3}", TypeName, id, team, Position);
	}

	// Constants the entity types define under their own names
	public virtual int GetPoolSize() { return 0; }
	/// <summary>
	/// The one default here that is not a constant: it follows SortOrder, which is also the view
	/// prefab index.
	/// </summary>
	public virtual int GetCategoryIndex() { return SortOrder; }
	public virtual int GetSlotCount() { return 0; }
	public virtual int GetSpawnWeight() { return 0; }
	public virtual int GetPriority() { return 0; }
	public virtual int GetRangeBand() { return 0; }
	public virtual int GetSizeClass() { return 0; }
	public virtual int GetUpgradeLimit() { return 0; }
	public virtual int GetTeamSize() { return 0; }
	public virtual int GetStartingLevel() { return 0; }
	public virtual int Cooldown() { return 0; }
	public virtual int MaxSpawns() { return 0; }
	public virtual int Weight() { return 0; }
	public virtual int Limit() { return 0; }
	public virtual int Slot() { return 0; }
	public virtual int MaxPlayers() { return 0; }
	public virtual int Phase() { return 0; }
	public virtual int MaxStack() { return 0; }
	public virtual int Level() { return 0; }
	public virtual int Index() { return 0; }
	public virtual int Rarity() { return 0; }
	public virtual int Stage() { return 0; }
	public virtual int Slots() { return 0; }
	public virtual string GetErrorKey() { return string.Empty; }
	public virtual string GetGameModeName() { return string.Empty; }
	public virtual string ActionPath() { return string.Empty; }
	public virtual string ModeName() { return string.Empty; }
	public virtual string CancelClickKey() { return string.Empty; }
	public virtual string Group() { return string.Empty; }
	public virtual string GetModelCode() { return string.Empty; }
	/// <summary>
	/// A pass-through format, so formatting a value with it yields the value unchanged;
	/// MobileLabelFormat below has the same default.
	/// </summary>
	public virtual string GetNameFormat() { return "{0}"; }
	public virtual string GetChassisCode() { return string.Empty; }
	public virtual string GetWeaponName() { return string.Empty; }
	public virtual string GetRarityName() { return string.Empty; }
	public virtual string GetAssetPathFormat() { return string.Empty; }
	public virtual string GetTutorialKey() { return string.Empty; }
	public virtual string GetColorKey() { return string.Empty; }
	public virtual string SpawnTableJson() { return string.Empty; }
	public virtual string ModeCode() { return string.Empty; }
	public virtual string MatchCommittedErrorKey() { return string.Empty; }
	public virtual string KeyFormat() { return string.Empty; }
	public virtual string SourceName() { return string.Empty; }
	public virtual string Mode() { return string.Empty; }
	public virtual string ColorName() { return string.Empty; }
	public virtual string Suffix() { return string.Empty; }
	public virtual string ItemCode() { return string.Empty; }
	public virtual string TeamSetupName() { return string.Empty; }
	public virtual string MobileLabelFormat() { return "{0}"; }
}
