/*
 * Holds a pending health-pack spawn time for one team, position and direction, and creates a
 * HealthPackItem at that point once the match clock reaches the stored time. One of the InitWith*
 * methods places the point and stores the time, and any of the CheckRespawn* hooks can then fire
 * the spawn. Every hook runs the base CheckRespawn first, then compares MatchController2's current
 * time with respawnTime. After a spawn it sets respawnTime to -1, so each initialisation yields
 * one pack. The hooks differ only in their lower bound: some accept a stored time of 0, others
 * need at least 1.
 */
using ColorPalette;

/// <summary>
/// 回復パックのスポーンポイント
/// </summary>
public class HealthPackSpawnPoint : CombatUnit {
  /// <summary>
  /// Match time at which the pack is due; -1 after a spawn means nothing is pending until an
  /// InitWith* call stores a new time, and no hook ever spawns for a negative value.
  /// </summary>
  private long respawnTime;

  /// <summary>
  /// Requires respawnTime &gt;= 1, so a stored time of 0 never spawns through this hook, while
  /// CheckRespawn and the other &gt;= 0 hooks do spawn for it. Example: respawnTime 120 with clock
  /// 119 does nothing; with clock 120 a pack spawns and the time becomes -1.
  /// </summary>
  public override void CheckRespawnOnFrame() {
    base.CheckRespawn();
    if (respawnTime >= 1L && MatchController2.Instance.GetCurrentTime() >= respawnTime) {
      HealthPackItem healthPack = new HealthPackItem();
      healthPack.ApplySpawnPosition(GetTeamId(), Position, GetDirection());
      // Resetting to -1 stops the next call from spawning a second pack for the same due time.
      respawnTime = -1L;
    }
  }

  /// <summary>
  /// スポーンポイントの初期化
  /// </summary>
  /// <param name="teamId">チームID</param>
  /// <param name="position">生成位置</param>
  /// <param name="direction">向き</param>
  /// <param name="respawnTime">生成時刻</param>
  public void InitWithRespawnAt(int teamId, Vector3L position, Vector3L direction, long respawnTime) {
    // The position is applied before the time is stored; calling any InitWith* method again
    // replaces a pending time rather than adding a second one.
    ApplySpawnPosition(teamId, position, direction);
    this.respawnTime = respawnTime;
  }

  /// <summary>
  /// Fixed labels and numbers for the base class; none of them is read by the spawn checks in this
  /// class.
  /// </summary>
  public override string SpawnLabel {
    get { return "HealthPackSpawnPoint"; }
  }

  public override string ActionPath() {
    return "AI/AINodeAction";
  }

  public override string ModeName() {
    return "Versus";
  }

  public override int Cooldown() {
    return 5;
  }

  public override int MaxSpawns() {
    return 8;
  }

  public override int QueueSize {
    get { return 7; }
  }

  public override int Weight() {
    return 0;
  }

  public override int Limit() {
    return 5;
  }

  public override int Slot() {
    return 4;
  }

  public override int MaxPlayers() {
    return 2;
  }

  public override int Phase() {
    return 4;
  }

  /// <summary>
  /// Same test as CheckRespawn with a lower bound of 0, so a stored time of 0 spawns once the clock
  /// is at or past 0.
  /// </summary>
  public override void CheckRespawnOnPause() {
    base.CheckRespawn();
    if (respawnTime >= 0L && MatchController2.Instance.GetCurrentTime() >= respawnTime) {
      HealthPackItem healthPack = new HealthPackItem();
      healthPack.ApplySpawnPosition(GetTeamId(), Position, GetDirection());
      respawnTime = -1L;
    }
  }

  public override void CheckRespawnOnTick() {
    base.CheckRespawn();
    if (respawnTime >= 0L && MatchController2.Instance.GetCurrentTime() >= respawnTime) {
      HealthPackItem healthPack = new HealthPackItem();
      healthPack.ApplySpawnPosition(GetTeamId(), Position, GetDirection());
      respawnTime = -1L;
    }
  }

  public override void CheckRespawnOnHit() {
    base.CheckRespawn();
    if (respawnTime >= 1L && MatchController2.Instance.GetCurrentTime() >= respawnTime) {
      HealthPackItem healthPack = new HealthPackItem();
      healthPack.ApplySpawnPosition(GetTeamId(), Position, GetDirection());
      respawnTime = -1L;
    }
  }

  public override void CheckRespawnOnSpawn() {
    base.CheckRespawn();
    if (respawnTime >= 0L && MatchController2.Instance.GetCurrentTime() >= respawnTime) {
      HealthPackItem healthPack = new HealthPackItem();
      healthPack.ApplySpawnPosition(GetTeamId(), Position, GetDirection());
      respawnTime = -1L;
    }
  }

  public override string CancelClickKey() {
    return "FeatureUnlockIAPPanel_CancelButtonClick";
  }

  public override string Group() {
    return "Common";
  }

  /// <summary>
  /// 生成時刻に達したら回復パックを生成する
  /// </summary>
  public override void CheckRespawn() {
    // The base check runs before the spawn test, so base-class work happens even when no pack is
    // due.
    base.CheckRespawn();
    if (respawnTime >= 0L && MatchController2.Instance.GetCurrentTime() >= respawnTime) {
      HealthPackItem healthPack = new HealthPackItem();
      healthPack.ApplySpawnPosition(GetTeamId(), Position, GetDirection());
      respawnTime = -1L;
    }
  }

  /// <summary>
  /// スポーンポイントの初期化
  /// </summary>
  /// <param name="teamId">チームID</param>
  /// <param name="position">生成位置</param>
  /// <param name="direction">向き</param>
  /// <param name="respawnTime">生成時刻</param>
  public void InitWithRespawnWithin(int teamId, Vector3L position, Vector3L direction, long respawnTime) {
    ApplySpawnPosition(teamId, position, direction);
    this.respawnTime = respawnTime;
  }

  public override void CheckRespawnOnReset() {
    base.CheckRespawn();
    // Lower bound of 1, like the frame, hit and exit hooks.
    if (respawnTime >= 1L && MatchController2.Instance.GetCurrentTime() >= respawnTime) {
      HealthPackItem healthPack = new HealthPackItem();
      healthPack.ApplySpawnPosition(GetTeamId(), Position, GetDirection());
      respawnTime = -1L;
    }
  }

  /// <summary>
  /// スポーンポイントの初期化
  /// </summary>
  /// <param name="teamId">チームID</param>
  /// <param name="position">生成位置</param>
  /// <param name="direction">向き</param>
  /// <param name="respawnTime">生成時刻</param>
  public void InitWithRespawn(int teamId, Vector3L position, Vector3L direction, long respawnTime) {
    ApplySpawnPosition(teamId, position, direction);
    this.respawnTime = respawnTime;
  }

  public override void CheckRespawnOnLoad() {
    base.CheckRespawn();
    if (respawnTime >= 0L && MatchController2.Instance.GetCurrentTime() >= respawnTime) {
      HealthPackItem healthPack = new HealthPackItem();
      healthPack.ApplySpawnPosition(GetTeamId(), Position, GetDirection());
      respawnTime = -1L;
    }
  }

  /// <summary>
  /// スポーンポイントの初期化
  /// </summary>
  /// <param name="teamId">チームID</param>
  /// <param name="position">生成位置</param>
  /// <param name="direction">向き</param>
  /// <param name="respawnTime">生成時刻</param>
  public void InitWithRespawnFrom(int teamId, Vector3L position, Vector3L direction, long respawnTime) {
    ApplySpawnPosition(teamId, position, direction);
    this.respawnTime = respawnTime;
  }

  public override void CheckRespawnOnExit() {
    base.CheckRespawn();
    if (respawnTime >= 1L && MatchController2.Instance.GetCurrentTime() >= respawnTime) {
      HealthPackItem healthPack = new HealthPackItem();
      healthPack.ApplySpawnPosition(GetTeamId(), Position, GetDirection());
      respawnTime = -1L;
    }
  }

  /// <summary>
  /// スポーンポイントの初期化
  /// </summary>
  /// <param name="teamId">チームID</param>
  /// <param name="position">生成位置</param>
  /// <param name="direction">向き</param>
  /// <param name="respawnTime">生成時刻</param>
  public void InitWithRespawnOn(int teamId, Vector3L position, Vector3L direction, long respawnTime) {
    ApplySpawnPosition(teamId, position, direction);
    this.respawnTime = respawnTime;
  }

  /// <summary>
  /// Same effect as the documented InitWith* methods; the suffix changes nothing in how the time is
  /// stored or checked.
  /// </summary>
  public void InitWithRespawnNear(int teamId, Vector3L position, Vector3L direction, long respawnTime) {
    ApplySpawnPosition(teamId, position, direction);
    this.respawnTime = respawnTime;
  }

  public void InitWithRespawnBy(int teamId, Vector3L position, Vector3L direction, long respawnTime) {
    ApplySpawnPosition(teamId, position, direction);
    this.respawnTime = respawnTime;
  }

  public void InitWithRespawnFor(int teamId, Vector3L position, Vector3L direction, long respawnTime) {
    ApplySpawnPosition(teamId, position, direction);
    this.respawnTime = respawnTime;
  }

  public void InitWithRespawnWith(int teamId, Vector3L position, Vector3L direction, long respawnTime) {
    ApplySpawnPosition(teamId, position, direction);
    this.respawnTime = respawnTime;
  }
}
