/*
 * Runs the match simulation as fixed-length turns and keeps one view object per registered entity.
 * Update turns real frame time, scaled by the play speed, into whole turns of simulationStepMilis
 * each, and PlayTurn passes every registered entity through the same sequence of phase hooks.
 * FastForwardTo instead plays turns with no view updates, in batches per frame, until a target
 * simulated time is reached. Entities register and unregister themselves through the
 * MatchController2 instance. SyncViewers creates views lazily from a prefab chosen by the entity's
 * SortOrder, and a view is released when its entity leaves. Several members cast this to
 * MatchController2 and only work on that subclass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The match loop.
public class BaseMatchController : MonoBehaviour
{
	/// <summary>
	/// Team filter meaning any team; no real team uses -1, since Matches compares against it before
	/// comparing the entity's own team.
	/// </summary>
	private const int AllTeams = -1;
	/// <summary>
	/// Caps turns per normal frame; when the cap is hit, the leftover time is dropped, so a long
	/// stall slows the match instead of making later frames try to catch up.
	/// </summary>
	private const int MaxTurnsPerFrame = 20;
	/// <summary>
	/// Turns per frame while fast-forwarding; a target far ahead is reached over several frames,
	/// for example 3000 turns takes 15 frames.
	/// </summary>
	private const int CatchUpTurnsPerFrame = 200;

	[SerializeField]
	private long simulationStepMilis = 100;
	[SerializeField]
	private EntityViewerBase[] entityViewerPrefabs;
	[SerializeField]
	private Transform entitiesContainer;
	[SerializeField]
	private float effectsLifetime = 5f;

	protected List<EntityViewerBase> entityViewers = new List<EntityViewerBase>();
	/// <summary>
	/// Registration order is the order in which every phase visits entities.
	/// </summary>
	private readonly List<Entity> entities = new List<Entity>();
	private readonly Dictionary<int, Entity> entitiesById = new Dictionary<int, Entity>();
	private readonly Dictionary<int, EntityViewerBase> viewersById = new Dictionary<int, EntityViewerBase>();
	private readonly Dictionary<int, System.Random> teamRandoms = new Dictionary<int, System.Random>();
	/// <summary>
	/// Reused snapshot buffer for RunPhase, so that each phase does not allocate a new list.
	/// </summary>
	private readonly List<Entity> turnEntities = new List<Entity>();
	private int nextEntityId = 1;
	private int turn;
	private float pendingMilis;
	private bool isSimulating;
	/// <summary>
	/// Simulated time to reach in milliseconds; -1 means no fast-forward is running, and IsHeadless
	/// reads exactly this.
	/// </summary>
	private long fastForwardTarget = -1;
	private Action onFastForwardDone;

	protected virtual void Awake()
	{
		// A container left unassigned in the inspector is created as a child, so spawned views and
		// effects always have a parent.
		if (entitiesContainer == null)
		{
			entitiesContainer = new GameObject("Entities").transform;
			entitiesContainer.SetParent(transform, false);
		}
	}

	protected virtual void Update()
	{
		// While fast-forwarding, the normal clock, view sync and refresh are skipped for the whole
		// frame.
		if (fastForwardTarget >= 0)
		{
			CatchUp();
			return;
		}
		int turns = 0;
		if (isSimulating)
		{
			// Frame time in milliseconds, scaled by the play speed. Example: a 16.7 ms frame at
			// speed 2 adds 33.4, so with a step of 100 one turn plays about every third frame.
			pendingMilis += Time.unscaledDeltaTime * 1000f * GetTurnDuration();
			while (pendingMilis >= simulationStepMilis && turns < MaxTurnsPerFrame)
			{
				PlayTurn();
				pendingMilis -= simulationStepMilis;
				turns++;
			}
			// Drops the backlog only when the cap stopped the loop, even if the backlog had just
			// been used up.
			if (turns >= MaxTurnsPerFrame)
			{
				pendingMilis = 0f;
			}
		}
		// Runs every frame, paused or not, so entities registered outside PlayTurn still get
		// views.
		SyncViewers();
		// Refreshing the counters replaces the plain view refresh, and only on frames that played
		// a turn; the base RefreshPlayerCounters just refreshes the views.
		if (turns > 0 && ShouldRefreshCounters())
		{
			RefreshPlayerCounters();
		}
		else
		{
			RefreshViewers();
		}
	}

	// Simulated speed factor: the play speed
	protected virtual float GetTurnDuration()
	{
		return Time.timeScale;
	}

	private void PlayTurn()
	{
		// The turn number is raised before the hooks run, so during the phases GetCurrentTime
		// already reports the end time of this turn.
		turn++;
		for (int i = 0; i < entities.Count; i++)
		{
			// events of entities that no view plays would pile up
			CombatUnit unit = entities[i] as CombatUnit;
			// Units with no view have their orders cleared every turn, because only a view
			// consumes them.
			if (unit != null && !viewersById.ContainsKey(unit.GetId()))
			{
				unit.ClearOrders();
			}
		}
		// Every phase completes for all entities before the next phase starts, so for example all
		// movement is applied before any state update reads positions.
		RunPhase(e => e.PreTurn());
		RunPhase(e => e.OnLateUpdate());
		ApplyRepulsion();
		RunPhase(e => e.UpdateMovement());
		RunPhase(e => e.UpdateState());
		RunPhase(e => { e.ResolveCandidates(); e.ResolveTargets(); });
		RunPhase(e => { e.UpdateCapture(); e.CheckRespawn(); e.Tick(); });
	}

	/// <summary>
	/// Iterates a snapshot because hooks may register or unregister entities. An entity removed
	/// earlier in the same phase fails IsRegistered and is skipped. An entity added during a phase
	/// waits for the next phase.
	/// </summary>
	private void RunPhase(Action<Entity> hook)
	{
		turnEntities.Clear();
		turnEntities.AddRange(entities);
		for (int i = 0; i < turnEntities.Count; i++)
		{
			Entity entity = turnEntities[i];
			if (IsRegistered(entity))
			{
				hook(entity);
			}
		}
	}

	// Between the bots' moves and their application (MatchController2 pushes overlapping bots apart)
	protected virtual void ApplyRepulsion()
	{
	}

	private void CatchUp()
	{
		int turns = 0;
		// Stops at the target or at the per-frame batch size; the simulated time always moves in
		// whole steps, so it can overshoot a target that lies between two steps.
		while (GetCurrentTime() < fastForwardTarget && turns < CatchUpTurnsPerFrame)
		{
			PlayTurn();
			turns++;
		}
		// Target not reached yet; the next frame's Update calls CatchUp again.
		if (GetCurrentTime() < fastForwardTarget)
		{
			return;
		}
		// still headless: the views take the reached state and drop the events of the skipped turns
		SyncViewers();
		RefreshViewers();
		fastForwardTarget = -1;
		pendingMilis = 0f;
		// The callback is cleared before it runs, so the callback may start another FastForwardTo
		// without having it erased.
		Action onReached = onFastForwardDone;
		onFastForwardDone = null;
		if (onReached != null)
		{
			onReached();
		}
	}

	// Runs the match up to a simulated time as fast as possible, then calls onReached
	public void FastForwardTo(long targetTime, Action onReached)
	{
		// Negative targets become 0. isSimulating is set so that normal play continues after the
		// target is reached.
		fastForwardTarget = Math.Max(0L, targetTime);
		onFastForwardDone = onReached;
		isSimulating = true;
	}

	public void RestartClock()
	{
		// Drops the partial turn, so the next turn begins a full step from now.
		pendingMilis = 0f;
	}

	public bool IsHeadless() { return fastForwardTarget >= 0; }
	public bool IsReplaying() { return IsHeadless(); }
	public bool IsInstantPlayback() { return IsHeadless(); }

	// Time
	public long SimulationStepMilis() { return simulationStepMilis; }
	public long GetTickDuration() { return simulationStepMilis; }
	public long GetDeltaTime() { return simulationStepMilis; }
	public int GetCurrentTurn() { return turn; }
	public int GetTurn() { return turn; }
	/// <summary>
	/// Example: turn 25 with a 100 ms step is 2500 ms; the int is widened to long before
	/// multiplying.
	/// </summary>
	public long GetTurnTime(int turn) { return turn * simulationStepMilis; }
	public long GetCurrentTime() { return GetTurnTime(turn); }
	public long GetElapsedTime() { return GetCurrentTime(); }

	// How far the next turn is, 0..1, for the views to move between turns
	public float GetTurnProgress()
	{
		// Example: with 50 ms pending and a 100 ms step this returns 0.5. After a capped frame it
		// reads 0.
		return Mathf.Clamp01(pendingMilis / simulationStepMilis);
	}

	/// <summary>
	/// Clearing the team generators makes each team's random sequence start again from its seed.
	/// Entities and views are kept.
	/// </summary>
	public void ResetTurn()
	{
		turn = 0;
		pendingMilis = 0f;
		isSimulating = false;
		teamRandoms.Clear();
	}

	// Running, pause and speed

	public void StartSimulation()
	{
		isSimulating = true;
		pendingMilis = 0f;
	}

	public bool IsSimulating() { return isSimulating; }
	public bool IsAiDebuggerOpen() { return isSimulating; }

	// Stops a running match; false when none runs
	public virtual bool CloseAiDebugger()
	{
		if (!isSimulating)
		{
			return false;
		}
		StopMatch(false);
		return true;
	}

	public void StopMatch(bool clearEntities)
	{
		isSimulating = false;
		// Cancels a running fast-forward without calling its callback.
		fastForwardTarget = -1;
		onFastForwardDone = null;
		pendingMilis = 0f;
		if (clearEntities)
		{
			// With true, every entity is disposed through ClearEntities.
			ClearEntities(true);
		}
	}

	public void FinishMatch()
	{
		StopMatch(false);
	}

	public bool IsGameOver()
	{
		// Always false on a plain BaseMatchController.
		MatchController2 game = this as MatchController2;
		return game != null && game.IsMatchOver;
	}

	/// <summary>
	/// These read and the following setters write Unity's global Time.timeScale, which also scales
	/// every other timeScale-driven system in the game.
	/// </summary>
	public bool IsTimePaused() { return Time.timeScale == 0f; }
	public bool IsFastForwarding() { return Time.timeScale > 1f; }
	public bool IsSlowMotion() { return Time.timeScale > 0f && Time.timeScale < 1f; }

	// Pause
	public virtual void OnMatchReset()
	{
		Time.timeScale = 0f;
	}

	// Play at normal speed
	public virtual void OnMatchEnd()
	{
		Time.timeScale = 1f;
	}

	public virtual void OnFastForward(float timeScale)
	{
		Time.timeScale = timeScale;
	}

	public virtual void OnSlowMotion(float timeScale)
	{
		Time.timeScale = timeScale;
	}

	public virtual void OnMatchPaused(float timeScale)
	{
		Time.timeScale = timeScale;
	}

	// The match has left its deployment phase: the views show their running state
	public virtual void OnMatchUnloaded()
	{
		for (int i = 0; i < entityViewers.Count; i++)
		{
			entityViewers[i].RefreshUI();
		}
	}

	public virtual bool IsPlayerActive(int playerSlot)
	{
		// Slots 0 and below count as no player.
		return playerSlot > 0;
	}

	public int PlayerCount
	{
		get
		{
			// The highest team number among entities, not the number of distinct teams. Example:
			// teams 1 and 3 give 3; no entities gives 0.
			int count = 0;
			for (int i = 0; i < entities.Count; i++)
			{
				count = Math.Max(count, entities[i].GetTeam());
			}
			return count;
		}
	}

	// Deterministic random numbers of a team
	public System.Random GetTeamRandom(int team)
	{
		System.Random random;
		if (!teamRandoms.TryGetValue(team, out random))
		{
			// Seeded with the team number, so the same team gets the same sequence in every match
			// after ResetTurn or ClearEntities.
			random = new System.Random(team);
			teamRandoms[team] = random;
		}
		return random;
	}

	public System.Random GetSlotSeed(int slot)
	{
		return GetTeamRandom(slot);
	}

	/// <summary>
	/// Throws InvalidCastException unless this object is a MatchController2; the same holds for
	/// RequestSandboxMission.
	/// </summary>
	public void AddSlotScore(int playerSlot, int counterId, int amount)
	{
		((MatchController2)this).IncrementSlotVariable(playerSlot, counterId, amount);
	}

	public void RequestSandboxMission(SandboxMission mission, bool showIntro, int mapSeed)
	{
		((MatchController2)this).PlaySandboxMissionFromMap(mission, showIntro, mapSeed);
	}

	// Entities
	public void RegisterEntity(Entity entity)
	{
		// Ids of 0 or below get the next free number. Positive ids are kept, which lets an entity
		// re-register under its old id.
		if (entity.GetId() <= 0)
		{
			entity.SetId(nextEntityId++);
		}
		// A second registration under a taken id is ignored, even when the entity is a different
		// object.
		if (entitiesById.ContainsKey(entity.GetId()))
		{
			return;
		}
		entitiesById[entity.GetId()] = entity;
		entities.Add(entity);
	}

	public void UnregisterEntity(Entity entity)
	{
		// Identity check: an entity that only holds a copy of a registered id does not remove the
		// real holder.
		if (!IsRegistered(entity))
		{
			return;
		}
		entitiesById.Remove(entity.GetId());
		entities.Remove(entity);
		OnUnitRemoved(entity);
	}

	// The entity left the match: its view plays its last events and goes
	public virtual void OnUnitRemoved(Entity unit)
	{
		EntityViewerBase viewer;
		if (!viewersById.TryGetValue(unit.GetId(), out viewer))
		{
			return;
		}
		// The view plays its queued events before release, so the entity's last hits or captures
		// are still shown.
		viewersById.Remove(unit.GetId());
		entityViewers.Remove(viewer);
		viewer.ProcessEntityQueue();
		viewer.ReleaseBot();
	}

	private bool IsRegistered(Entity entity)
	{
		Entity registered;
		return entitiesById.TryGetValue(entity.GetId(), out registered) && registered == entity;
	}

	public void ClearEntities(bool dispose)
	{
		// Views are released first and the view map is cleared, so UnregisterEntity finds no view
		// to process for the cleared entities.
		for (int i = entityViewers.Count - 1; i >= 0; i--)
		{
			entityViewers[i].ReleaseBot();
		}
		entityViewers.Clear();
		viewersById.Clear();
		// Works on a copy because Dispose and UnregisterEntity remove entries from entities while
		// it loops.
		List<Entity> cleared = new List<Entity>(entities);
		for (int i = 0; i < cleared.Count; i++)
		{
			if (dispose)
			{
				cleared[i].Dispose();
			}
			else
			{
				UnregisterEntity(cleared[i]);
			}
		}
		entities.Clear();
		entitiesById.Clear();
		// Ids restart at 1 for the next match.
		nextEntityId = 1;
		teamRandoms.Clear();
	}

	// The match is set up: the entities get their views
	public void PrepareEntities()
	{
		SyncViewers();
		RefreshViewers();
	}

	public Entity FindEntity(int id)
	{
		Entity entity;
		entitiesById.TryGetValue(id, out entity);
		return entity;
	}

	public List<Entity> GetAliveUnits()
	{
		// The registry list itself, not a copy. It holds every registered entity, dead or not, and
		// changing it changes what the turns visit.
		return entities;
	}

	public void GetEntities<T>(ref List<Entity> list, bool clear) where T : Entity { Collect<T>(AllTeams, false, ref list, clear); }
	public void GetAllEntities<T>(ref List<Entity> list, bool clear) where T : Entity { Collect<T>(AllTeams, false, ref list, clear); }
	public void FindAllEntities<T>(ref List<Entity> list, bool clear) where T : Entity { Collect<T>(AllTeams, false, ref list, clear); }
	public void CollectEntities<T>(ref List<Entity> list, bool clear) where T : Entity { Collect<T>(AllTeams, false, ref list, clear); }
	public void CollectFromAllTeams<T>(ref List<Entity> list, bool clear) where T : Entity { Collect<T>(AllTeams, false, ref list, clear); }
	public void GetEntitiesAt<T>(int team, ref List<Entity> list, bool clear) where T : Entity { Collect<T>(team, false, ref list, clear); }
	public void GetTeamEntities<T>(int team, ref List<Entity> list, bool clear) where T : Entity { Collect<T>(team, false, ref list, clear); }
	public void FindEntities<T>(int team, ref List<Entity> list, bool clear) where T : Entity { Collect<T>(team, false, ref list, clear); }
	public void CollectSlotEntities<T>(int team, ref List<Entity> list, bool clear) where T : Entity { Collect<T>(team, false, ref list, clear); }
	public void SetSizeAndFillWithAllocated<T>(int team, ref List<Entity> list, bool clear) where T : Entity { Collect<T>(team, false, ref list, clear); }
	public void GetEntitiesByKey<T>(int team, ref List<Entity> list) where T : Entity { Collect<T>(team, true, ref list, true); }
	public void GetEnemyEntities<T>(int team, ref List<Entity> list) where T : Entity { Collect<T>(team, true, ref list, true); }
	public int CountEntities<T>() where T : Entity { return Count<T>(AllTeams, false); }
	public int CountAliveInSlot<T>(int team) where T : Entity { return Count<T>(team, false); }
	public int CountEnemiesOf<T>(int team) where T : Entity { return Count<T>(team, true); }

	// The entities of type T of a team (AllTeams: of any), or of the teams at war with it
	private void Collect<T>(int team, bool enemies, ref List<Entity> list, bool clear) where T : Entity
	{
		// A null list is created. An existing list is cleared only when asked; otherwise matches
		// are appended to it.
		if (list == null)
		{
			list = new List<Entity>();
		}
		else if (clear)
		{
			list.Clear();
		}
		for (int i = 0; i < entities.Count; i++)
		{
			if (Matches<T>(entities[i], team, enemies))
			{
				list.Add(entities[i]);
			}
		}
	}

	private int Count<T>(int team, bool enemies) where T : Entity
	{
		int count = 0;
		for (int i = 0; i < entities.Count; i++)
		{
			if (Matches<T>(entities[i], team, enemies))
			{
				count++;
			}
		}
		return count;
	}

	private static bool Matches<T>(Entity entity, int team, bool enemies) where T : Entity
	{
		if (!(entity is T))
		{
			return false;
		}
		if (enemies)
		{
			// Enemies are entities on any positive team other than the given one. Example: for
			// team 1, entities of teams 2 and 3 match, and those of teams 0 and 1 do not.
			return entity.GetTeam() > 0 && entity.GetTeam() != team;
		}
		return team == AllTeams || entity.GetTeam() == team;
	}

	// Views
	private void SyncViewers()
	{
		if (entityViewerPrefabs == null)
		{
			return;
		}
		for (int i = 0; i < entities.Count; i++)
		{
			Entity entity = entities[i];
			// Only entities that do not have a view yet are handled, so each entity gets at most
			// one view.
			if (viewersById.ContainsKey(entity.GetId()))
			{
				continue;
			}
			int kind = entity.SortOrder;
			if (kind < 0 || kind >= entityViewerPrefabs.Length || entityViewerPrefabs[kind] == null)
			{
				continue;
			}
			// Activated before binding, because a prefab may be stored inactive.
			EntityViewerBase viewer = Instantiate(entityViewerPrefabs[kind], entitiesContainer);
			viewer.gameObject.SetActive(true);
			viewersById[entity.GetId()] = viewer;
			entityViewers.Add(viewer);
			viewer.BindEntityHidden(entity);
		}
	}

	private void RefreshViewers()
	{
		for (int i = 0; i < entityViewers.Count; i++)
		{
			entityViewers[i].LayoutTagsFinal();
		}
	}

	// The views show what depends on the selection and the counters
	protected virtual void RefreshPlayerCounters()
	{
		RefreshViewers();
	}

	public bool ShouldRefreshCounters()
	{
		// False while headless and when no views exist.
		return !IsHeadless() && entityViewers.Count > 0;
	}

	public EntityViewerBase FindViewer(int id)
	{
		EntityViewerBase viewer;
		viewersById.TryGetValue(id, out viewer);
		return viewer;
	}

	public EntityViewerBase GetViewer(int id) { return FindViewer(id); }
	public EntityViewerBase GetEntityViewer(int id) { return FindViewer(id); }

	// A short-lived effect in the match's space
	public GameObject SpawnObject(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		GameObject effect;
		if (prefab != null)
		{
			effect = Instantiate(prefab, position, rotation, entitiesContainer);
		}
		else
		{
			effect = new GameObject("Effect");
			effect.transform.SetParent(entitiesContainer, false);
			effect.transform.SetPositionAndRotation(position, rotation);
		}
		// Every spawned object destroys itself after effectsLifetime seconds, with or without a
		// prefab.
		Destroy(effect, effectsLifetime);
		return effect;
	}

	public GameObject SpawnEffect(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return SpawnObject(prefab, position, rotation);
	}

	public Vector3 WorldToLocal(Vector3 position)
	{
		// Converts a world point into the container's local space, where views and effects live.
		return entitiesContainer.InverseTransformPoint(position);
	}

	public void SetGameViewActive(bool active)
	{
		// Hides or shows every view and effect at once, because they are all children of the
		// container.
		entitiesContainer.gameObject.SetActive(active);
	}

}
