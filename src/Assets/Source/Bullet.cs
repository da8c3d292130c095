/*
 * Moves pooled projectiles from a start point toward either a target bot or a miss point, and
 * applies damage to the target on arrival. CreateFromPool and CreateAndLaunch reuse the first free
 * instance or construct a new one, fill it through Configure or Launch (which set the same
 * fields), and record it as active. Each UpdateMovement steps the position toward the destination
 * and sets hasArrived. The next Tick or TickArrival then calls OnExpire, which hands the bullet
 * back to the free list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bullet : CombatUnit
{
	public ColorPalette.Vector3L StartPosition { get; private set; }

	public Bot SourceLauncher { get; private set; }

	public ColorPalette.Vector3L TargetPosition { get; private set; }

	/// <summary>
	/// Moves the bullet from the active list to the free list. The instance keeps its old field
	/// values until the next Configure or Launch overwrites them.
	/// </summary>
	public static void ReturnToPool(Bullet bullet)
	{
		Bullet.activeBullets.Remove(bullet);
		Bullet.freeBullets.Add(bullet);
	}

	public override void Tick()
	{
		base.Tick();
		if (this.hasArrived)
		{
			this.OnExpire();
			// This is cleared after OnExpire has already pooled the bullet, so a reused instance
			// does not expire on its first tick.
			this.hasArrived = false;
		}
	}

	public override void TickArrival()
	{
		base.Tick();
		if (this.hasArrived)
		{
			this.OnExpire();
			this.hasArrived = false;
		}
	}

	public Bullet.BulletOwnerKind Owner { get; private set; }

	public bool IsReturning { get; private set; }

	public override int Tier
	{
		get
		{
			return 4;
		}
	}

	public int PierceCount { get; private set; }

	public override string DisplayName
	{
		get
		{
			return "Bullet";
		}
	}

	public static Bullet CreateFromPool(Bullet.BulletOwnerKind ownerKind, int id, ColorPalette.Vector3L startPosition, ColorPalette.Vector3L targetPosition, ColorPalette.Vector3L missPosition, Bot sourceLauncher, MatchController2.OrdinalKind ordinalKind, Bot targetLauncher, long damage, bool isReturning, int pierceCount)
	{
		Bullet bullet = null;
		// Reuses the instance at index 0 of the free list when one exists, and otherwise allocates
		// a new Bullet.
		if (!CollectionUtil.IsNullOrEmpty(Bullet.freeBullets))
		{
			bullet = CollectionUtil.TakeAt<Bullet>(Bullet.freeBullets, 0);
		}
		else
		{
			bullet = new Bullet();
		}
		bullet.Configure(ownerKind, id, startPosition, targetPosition, missPosition, sourceLauncher, ordinalKind, targetLauncher, damage, isReturning, pierceCount);
		Bullet.activeBullets.Add(bullet);
		return bullet;
	}

	public static Bullet CreateAndLaunch(Bullet.BulletOwnerKind ownerKind, int id, ColorPalette.Vector3L startPosition, ColorPalette.Vector3L targetPosition, ColorPalette.Vector3L missPosition, Bot sourceLauncher, MatchController2.OrdinalKind ordinalKind, Bot targetLauncher, long damage, bool isReturning, int pierceCount)
	{
		Bullet bullet = null;
		if (!CollectionUtil.IsNullOrEmpty(Bullet.freeBullets))
		{
			bullet = CollectionUtil.TakeAt<Bullet>(Bullet.freeBullets, 0);
		}
		else
		{
			bullet = new Bullet();
		}
		bullet.Launch(ownerKind, id, startPosition, targetPosition, missPosition, sourceLauncher, ordinalKind, targetLauncher, damage, isReturning, pierceCount);
		Bullet.activeBullets.Add(bullet);
		return bullet;
	}

	protected override void OnDispose(bool disposing)
	{
		// Drops the Bot references only on the first explicit dispose, so disposed bullets do not
		// keep the launchers reachable.
		if (disposing && !base.IsDisposed())
		{
			this.SourceLauncher = null;
			this.TargetLauncher = null;
		}
		base.OnDispose(disposing);
	}

	private long damage;

	private ColorPalette.Vector3L missPosition;

	private MatchController2.OrdinalKind ordinalKind;

	private bool hasArrived;

	public override int GetPoolSize()
	{
		return 8;
	}

	public override void OnExpire()
	{
		base.OnExpire();
		Bullet.ReturnToPool(this);
	}

	public override void OnDespawn()
	{
		base.OnExpire();
		Bullet.ReturnToPool(this);
	}

	public override void OnRecycle()
	{
		base.OnExpire();
		Bullet.ReturnToPool(this);
	}

	public Bullet.BulletOwnerKind GetOwner()
	{
		return this.Owner;
	}

	public Bot GetTargetLauncher()
	{
		return this.TargetLauncher;
	}

	public ColorPalette.Vector3L GetTargetPosition()
	{
		return this.TargetPosition;
	}

	public ColorPalette.Vector3L GetStartPosition()
	{
		return this.StartPosition;
	}

	public override string GetErrorKey()
	{
		return "MaintenanceModeError";
	}

	public void Configure(Bullet.BulletOwnerKind ownerKind, int id, ColorPalette.Vector3L startPosition, ColorPalette.Vector3L targetPosition, ColorPalette.Vector3L missPosition, Bot sourceLauncher, MatchController2.OrdinalKind ordinalKind, Bot targetLauncher, long damage, bool isReturning, int pierceCount)
	{
		// The facing passed to Initialize points at the target when returning and at the miss
		// point otherwise. For example, start (0,0,0) and target (3,0,4) give (3,0,4).
		base.Initialize(id, startPosition, ColorPalette.Vector3L.Subtract((!isReturning) ? missPosition : targetPosition, startPosition));
		this.StartPosition = startPosition;
		this.TargetPosition = targetPosition;
		this.missPosition = missPosition;
		this.SourceLauncher = sourceLauncher;
		this.ordinalKind = ordinalKind;
		this.TargetLauncher = targetLauncher;
		this.damage = damage;
		this.IsReturning = isReturning;
		this.Owner = ownerKind;
		this.PierceCount = pierceCount;
	}

	public void Launch(Bullet.BulletOwnerKind ownerKind, int id, ColorPalette.Vector3L startPosition, ColorPalette.Vector3L targetPosition, ColorPalette.Vector3L missPosition, Bot sourceLauncher, MatchController2.OrdinalKind ordinalKind, Bot targetLauncher, long damage, bool isReturning, int pierceCount)
	{
		base.Initialize(id, startPosition, ColorPalette.Vector3L.Subtract((!isReturning) ? missPosition : targetPosition, startPosition));
		this.StartPosition = startPosition;
		this.TargetPosition = targetPosition;
		this.missPosition = missPosition;
		this.SourceLauncher = sourceLauncher;
		this.ordinalKind = ordinalKind;
		this.TargetLauncher = targetLauncher;
		this.damage = damage;
		this.IsReturning = isReturning;
		this.Owner = ownerKind;
		this.PierceCount = pierceCount;
	}

	public override void UpdateMovement()
	{
		base.UpdateMovement();
		if (this.IsReturning)
		{
			// A returning bullet stops returning once the target's Health reaches 0 or below. That
			// switches it to missPosition for the rest of its flight and cancels the damage on
			// arrival.
			this.IsReturning = (this.TargetLauncher.Health > 0L);
		}
		ColorPalette.Vector3L destination = (!this.IsReturning) ? this.missPosition : this.TargetPosition;
		// Advances Position in place at BulletsMoveSpeed scaled by the frame delta. When
		// MoveTowards returns true, the bullet is treated as arrived.
		if (ColorPalette.Vector3L.MoveTowards(ref this.Position, destination, SharedConfigManager.Instance.GameConfig.BulletsMoveSpeed, MatchController2.Instance.GetDeltaTime(), 0L))
		{
			if (this.IsReturning)
			{
				// The hit direction runs from the target back toward the start point, the reverse
				// of the flight vector.
				ColorPalette.Vector3L hitDirection = ColorPalette.Vector3L.Subtract(this.StartPosition, this.TargetPosition);
				this.TargetLauncher.TakeDamage(this.damage, this.Position, hitDirection, this.SourceLauncher, this.ordinalKind);
			}
			this.hasArrived = true;
		}
	}

	public Bot TargetLauncher { get; private set; }

	public Bullet()
	{
	}

	/// <summary>
	/// These lists are shared by every Bullet: freeBullets holds pooled instances ready for reuse,
	/// and activeBullets holds those handed out and not yet returned.
	/// </summary>
	private static List<Bullet> freeBullets = new List<Bullet>();

	private static List<Bullet> activeBullets = new List<Bullet>();

	public enum BulletOwnerKind
	{
		Unknown,
		Player,
		Enemy,
		Neutral
	}
}
