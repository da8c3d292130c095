/// <summary>
/// Holds a timed spawn order and, once its timer completes during a tick, creates one Bot at its
/// own position with the stored direction, slot, class, profile and behaviour tree. Setup arms the
/// point by storing a start time and duration. Initialize and ResetState disarm it by setting
/// StartTime to -1, which every check treats as idle. Tick and TickWithSpawn both poll
/// IsReadyToSpawn and differ only in which Bot spawn call they use. Each spawn sets StartTime back
/// to -1, so one Setup yields at most one bot.
/// </summary>
public class BotSpawnPoint : CombatUnit
{
	private ColorPalette.Vector3L spawnDirection;

	private AiBehaviorTree behaviourTree;

	private int spawnSlot;

	public bool IsSpawnWindowOpen()
	{
		if (GetStartTimeValue() < 1L)
		{
			return false;
		}
		return this.GetProgress() < 1775f;
	}

	public override string DisplayName
	{
		get
		{
			return "BotSpawnPoint";
		}
	}

	public BotClass SpawnTeam { get; private set; }

	public long GetDurationValue()
	{
		return this.Duration;
	}

	public SkinPattern Profile { get; private set; }

	public long GetStartTimeCopy()
	{
		return this.StartTime;
	}

	public override int Tier
	{
		get
		{
			return 5;
		}
	}

	/// <summary>
	/// Computes 1 - (StartTime - now) / Duration in float. For example, StartTime 100, now 90 and
	/// Duration 50 give 1 - 10/50 = 0.8, and now 100 gives exactly 1. A Duration of 0 yields an
	/// infinity or NaN rather than an exception, because the division is done in float.
	/// </summary>
	public float GetProgress()
	{
		long now = MatchController2.Instance.GetCurrentTime();
		return 1f - (float)(this.StartTime - now) / (float)this.Duration;
	}

	public override void Tick()
	{
		base.Tick();
		if (this.IsReadyToSpawn())
		{
			this.SpawnBotFromDefinition();
		}
	}

	public BotClass GetSpawnTeam()
	{
		return this.SpawnTeam;
	}

	public bool IsInProgress()
	{
		return this.StartTime >= 0L && this.GetProgress() < 1f;
	}

	public override void ResetState(int id, ColorPalette.Vector3L position, ColorPalette.Vector3L direction)
	{
		base.Initialize(id, position, direction);
		this.StartTime = -1L;
	}

	public bool IsWithinWindow()
	{
		return this.StartTime < 0L || this.GetProgress() < 904f;
	}

	public long Duration { get; private set; }

	public long StartTime { get; private set; }

	public long GetDurationCopy()
	{
		return this.Duration;
	}

	public override int GetCategoryIndex()
	{
		return 7;
	}

	public bool IsInSpawnRange()
	{
		return this.GetStartTimeValue() >= 1L && this.GetProgress() < 920f;
	}

	public SkinPattern GetProfile()
	{
		return this.Profile;
	}

	public bool IsReadyToSpawn()
	{
		// A StartTime below 0 means disarmed, so a point is only ready after Setup has stored a
		// non-negative start time and progress has reached 1.
		return this.StartTime >= 0L && this.GetProgress() >= 1f;
	}

	private void SpawnBot()
	{
		Bot bot = new Bot();
		bot.Initialize(this.GetTeamId(), this.Position, this.spawnDirection, this.spawnSlot, this.GetOwnerId());
		bot.Spawn(this.GetSpawnTeam(), this.Profile);
		bot.SetBehaviourTree(this.behaviourTree);
		this.StartTime = -1L;
	}

	public long GetStartTimeValue()
	{
		return this.StartTime;
	}

	public override void TickWithSpawn()
	{
		base.Tick();
		if (this.IsReadyToSpawn())
		{
			this.SpawnBot();
		}
	}

	public bool IsAwaitingRespawn()
	{
		return this.GetStartTimeCopy() < 1L || this.GetProgress() < 469f;
	}

	public void Setup(long startTime, long duration, int spawnSlot, ColorPalette.Vector3L direction, BotClass botClass, SkinPattern profile, AiBehaviorTree behaviourTree)
	{
		this.StartTime = startTime;
		this.Duration = duration;
		this.spawnSlot = spawnSlot;
		this.spawnDirection = direction;
		this.SpawnTeam = botClass;
		this.Profile = profile;
		this.behaviourTree = behaviourTree;
	}

	private void SpawnBotFromDefinition()
	{
		Bot bot = new Bot();
		bot.Initialize(this.GetTeamId(), this.Position, this.spawnDirection, this.spawnSlot, this.GetOwnerId());
		bot.SpawnFromDefinition(this.SpawnTeam, this.Profile);
		bot.SetBehaviourTree(this.behaviourTree);
		this.StartTime = -1L;
	}

	public override void Initialize(int id, ColorPalette.Vector3L position, ColorPalette.Vector3L direction)
	{
		base.Initialize(id, position, direction);
		this.StartTime = -1L;
	}

	public long GetDurationSnapshot()
	{
		return this.Duration;
	}
}
