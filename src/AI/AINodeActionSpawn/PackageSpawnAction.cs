/*
 * A resource unit that bots carry: bots queue as candidates, and a resolve pass hands the unit to
 * the first living candidate when all living candidates belong to one team. While a pending target
 * is set, new candidates are ignored. Committing a position clears the pending target and moves
 * the unit, falling back to the recorded spawn position when the new one is out of bounds. It then
 * empties the candidate list and notifies the base class. The spawn position is captured by
 * ApplySpawnPosition and ApplyLinkPosition, and the release overrides drop all held references on
 * disposal.
 */
using ColorPalette;
using System.Collections.Generic;

/// <summary>
/// ボットが運ぶ資源
/// </summary>
public class TeamSetupNode : CombatUnit {
  public override int MaxTargets {
      get { return 2; }
  }
  protected override void ReleaseResources(bool disposing) {
    if (disposing && !IsReleased()) {
      pendingTarget = null;
      if (candidates != null) {
        candidates.Clear();
        candidates = null;
      }
      
      if (candidateTeamIds != null) {
        candidateTeamIds.Clear();
        candidateTeamIds = null;
      }
    }
    base.ReleaseResources(disposing);
  }

  /// <summary>
  /// 候補のボット
  /// </summary>
  private List<Bot> candidates;

  /// <summary>
  /// 候補のチームID
  /// </summary>
  private List<int> candidateTeamIds;

  /// <summary>
  /// 保留中の対象
  /// </summary>
  private Bot pendingTarget;

  /// <summary>
  /// 生成位置
  /// </summary>
  private Vector3L spawnPosition;

  /// <summary>
  /// Same team rule as ResolveCandidates, but the loop starts at index 1, so the first queued bot
  /// is never chosen and its team is not counted.
  /// </summary>
  public override void ResolveFromSecond() {
    base.ResolveCandidates();
    if (!CollectionUtil.IsNullOrEmpty(candidates)) {
      ListUtility.Reset(ref candidateTeamIds, (IEnumerable<int>) null);
      Bot firstAlive = null;
      for (int i = 1; i < candidates.Count; i++) {
        Bot candidate = candidates[i];
        if (candidate.Health <= 0L) {
          continue;
        }

        CollectionUtil.AddUnique(candidateTeamIds, candidate.GetTeamId(), (IEqualityComparer<int>) null);
        if (firstAlive == null) {
          firstAlive = candidate;
        }
      }

      if (candidateTeamIds.Count == 1 && firstAlive != null) {
        firstAlive.CarryResource(this);
      } else {
        candidates.Clear();
      }
    }
  }

  /// <summary>
  /// Does nothing unless a pending target is set. Example: a drop at an out-of-bounds point puts
  /// the unit back at the recorded spawnPosition, while an in-bounds point is used as given.
  /// </summary>
  public void ApplyPosition(Vector3L position) {
    if (pendingTarget == null) {
      return;
    }

    if (MatchController2.Instance.IsOutOfBounds(position)) {
      // 範囲外なら生成位置に戻す。
      position = spawnPosition;
    }

    pendingTarget = null;
    Position = position;
    // Candidates gathered before this move are dropped, so the next resolve only sees bots queued
    // after it.
    ListUtility.Reset(ref candidates, (IEnumerable<Bot>) null);
    // Runs after Position is set, so the base class sees the final position.
    base.OnPositionChanged();
  }

  public override int Stage() {
    return 2;
  }

  /// <summary>
  /// Ignored while a pending target is set, so a held unit collects no new candidates.
  /// </summary>
  public void QueueCandidate(Bot bot) {
    if (pendingTarget != null) {
      return;
    }

    ListUtility.EnsureCreated(ref candidates, (List<Bot>) null);
    candidates.Add(bot);
  }

  public void CancelPending() {
    if (pendingTarget == null) {
      return;
    }

    pendingTarget = null;
  }

  /// <summary>
  /// Only a single team among living candidates lets the first living one carry the unit; otherwise
  /// the list is cleared. After CarryResource the list is kept until a position commit resets it.
  /// </summary>
  public override void ResolveCandidates() {
    base.ResolveCandidates();
    if (!CollectionUtil.IsNullOrEmpty(candidates)) {
      ListUtility.Reset(ref candidateTeamIds, (IEnumerable<int>) null);
      Bot firstAlive = null;
      for (int i = 0; i < candidates.Count; i++) {
        Bot candidate = candidates[i];
        if (candidate.Health <= 0L) {
          continue;
        }

        CollectionUtil.AddUnique(candidateTeamIds, candidate.GetTeamId(), (IEqualityComparer<int>) null);
        if (firstAlive == null) {
          firstAlive = candidate;
        }
      }

      if (candidateTeamIds.Count == 1 && firstAlive != null) {
        firstAlive.CarryResource(this);
      } else {
        candidates.Clear();
      }
    }
  }

  /// <summary>
  /// Marks the unit dirty after the change; ClearPendingTarget and CancelPending clear the target
  /// without marking dirty.
  /// </summary>
  public void SetPendingTarget(Bot pendingTarget) {
    this.pendingTarget = pendingTarget;
    MarkDirty();
  }

  public override string TeamSetupName() {
    return "TeamSetup";
  }

  public override string MobileLabelFormat() {
    return "Mobile: {0}";
  }

  public override int Slots() {
    return 3;
  }

  /// <summary>
  /// Same clean-up as ReleaseResources, but it finishes through base.ReleaseResources rather than a
  /// base ReleaseState.
  /// </summary>
  protected override void ReleaseState(bool disposing) {
    if (disposing && !IsReleased()) {
      pendingTarget = null;
      if (candidates != null) {
        candidates.Clear();
        candidates = null;
      }
      
      if (candidateTeamIds != null) {
        candidateTeamIds.Clear();
        candidateTeamIds = null;
      }
    }
    base.ReleaseResources(disposing);
  }

  public void AssignPendingTarget(Bot pendingTarget) {
    this.pendingTarget = pendingTarget;
    MarkDirty();
  }

  public void ClearPendingTarget() {
    if (pendingTarget == null) {
      return;
    }

    pendingTarget = null;
  }

  public bool HasNoPendingTarget() {
    return pendingTarget == null;
  }

  /// <summary>
  /// Same steps as ApplyPosition: only acts while a target is pending and falls back to
  /// spawnPosition when out of bounds.
  /// </summary>
  public void CommitPosition(Vector3L position) {
    if (pendingTarget == null) {
      return;
    }

    if (MatchController2.Instance.IsOutOfBounds(position)) {
      // 範囲外なら生成位置に戻す。
      position = spawnPosition;
    }

    pendingTarget = null;
    Position = position;
    ListUtility.Reset(ref candidates, (IEnumerable<Bot>) null);
    base.OnPositionChanged();
  }

  public bool IsAvailable() {
    return pendingTarget == null;
  }

  /// <summary>
  /// Records the position so that later position commits can fall back to it.
  /// </summary>
  public override void ApplySpawnPosition(int teamId, Vector3L position, Vector3L direction) {
    base.ApplySpawnPosition(teamId, position, direction);
    // 生成位置
    spawnPosition = position;
  }

  public TeamSetupNode() {
  }

  public bool IsFree() {
    return pendingTarget == null;
  }

  public void AddCandidate(Bot bot) {
    if (pendingTarget != null) {
      return;
    }

    ListUtility.EnsureCreated(ref candidates, (List<Bot>) null);
    candidates.Add(bot);
  }

  public bool IsReady() {
    return pendingTarget == null;
  }

  public override string Category {
      get { return "Resource"; }
  }

  public void CommitNearPosition(Vector3L position) {
    if (pendingTarget == null) {
      return;
    }

    if (MatchController2.Instance.IsOutOfBounds(position)) {
      // 範囲外なら生成位置に戻す。
      position = spawnPosition;
    }

    pendingTarget = null;
    Position = position;
    ListUtility.Reset(ref candidates, (IEnumerable<Bot>) null);
    base.OnPositionChanged();
  }

  /// <summary>
  /// Calls base.ApplySpawnPosition, bypassing the override above, and then records the spawn
  /// position the same way.
  /// </summary>
  public override void ApplyLinkPosition(int teamId, Vector3L position, Vector3L direction) {
    base.ApplySpawnPosition(teamId, position, direction);
    // 生成位置
    spawnPosition = position;
  }

  public override void ResolveSingleCandidate() {
    base.ResolveCandidates();
    if (!CollectionUtil.IsNullOrEmpty(candidates)) {
      ListUtility.Reset(ref candidateTeamIds, (IEnumerable<int>) null);
      Bot firstAlive = null;
      for (int i = 0; i < candidates.Count; i++) {
        Bot candidate = candidates[i];
        // Health above 1 is required here, so a bot on exactly 1 health is skipped, unlike
        // ResolveCandidates, where any positive health counts.
        if (candidate.Health <= 1L) {
          continue;
        }

        CollectionUtil.AddUnique(candidateTeamIds, candidate.GetTeamId(), (IEqualityComparer<int>) null);
        if (firstAlive == null) {
          firstAlive = candidate;
        }
      }

      if (candidateTeamIds.Count == 1 && firstAlive != null) {
        firstAlive.CarryResource(this);
      } else {
        candidates.Clear();
      }
    }
  }

  /// <summary>
  /// Same release steps as ReleaseState, ending in base.ReleaseResources.
  /// </summary>
  protected override void ReleaseAll(bool disposing) {
    if (disposing && !IsReleased()) {
      pendingTarget = null;
      if (candidates != null) {
        candidates.Clear();
        candidates = null;
      }
      
      if (candidateTeamIds != null) {
        candidateTeamIds.Clear();
        candidateTeamIds = null;
      }
    }
    base.ReleaseResources(disposing);
  }

  /// <summary>
  /// Same steps as ApplyPosition, including the out-of-bounds fallback and the candidate reset.
  /// </summary>
  public void CommitLastPosition(Vector3L position) {
    if (pendingTarget == null) {
      return;
    }

    if (MatchController2.Instance.IsOutOfBounds(position)) {
      // 範囲外なら生成位置に戻す。
      position = spawnPosition;
    }

    pendingTarget = null;
    Position = position;
    ListUtility.Reset(ref candidates, (IEnumerable<Bot>) null);
    base.OnPositionChanged();
  }
}
