/*
 * Keeps one bot as Target and picks a new one from queued bots. ResolveTargets first calls
 * ReleaseCover on a current target whose distance comparison against the configured
 * HotspotCaptureDistance is positive. Then, if no target is set, the first living queued bot
 * enters cover, provided every living queued bot is on one team. Target has a private setter and
 * is set or cleared only by SetTarget, ClearTarget and ReleaseResources.
 */
using ColorPalette;
using System.Collections.Generic;

/// <summary>
/// 対象のボットを保持する基底クラス
/// </summary>
public abstract class LinkedTargetBase : CombatUnit {
  /// <summary>
  /// 候補のボット
  /// </summary>
  private List<Bot> queuedTargets;

  /// <summary>
  /// 候補のチームID
  /// </summary>
  private List<int> candidateTeamIds;

  /// <summary>
  /// 対象のボット
  /// </summary>
  public Bot Target { get; private set; }

  /// <summary>
  /// 候補を追加する
  /// </summary>
  /// <param name="bot">候補のボット</param>
  public void QueueTarget(Bot bot) {
    ListUtility.EnsureCreated(ref queuedTargets, (List<Bot>)null);
    queuedTargets.Add(bot);
  }

  public bool HasNoTarget() {
    return Target == null;
  }

  public void SetTarget(Bot bot) {
    Target = bot;
  }

  public void ClearTarget() {
    if (Target == null) {
      return;
    }

    Target = null;
  }

  public override void ResolveTargets() {
    base.ResolveTargets();
    // This step does not itself clear Target; the queue step below checks HasNoTarget again
    // afterwards.
    if (!HasNoTarget() && Vector3L.CompareDistance(Position, Target.Position, SharedConfigManager.Instance.GameConfig.HotspotCaptureDistance) > 0L) {
      Target.ReleaseCover();
    }

    if (HasNoTarget() && !CollectionUtil.IsNullOrEmpty(queuedTargets)) {
      ListUtility.Reset(ref candidateTeamIds, (IEnumerable<int>) null);
      Bot firstAlive = null;
      for (int i = 0; i < queuedTargets.Count; i++) {
        Bot candidate = queuedTargets[i];
        if (candidate.Health <= 0L) {
          continue;
        }

        // Dead bots were skipped above, so only living candidates decide whether the queue is
        // uncontested.
        CollectionUtil.AddUnique(candidateTeamIds, candidate.GetTeamId(), (IEqualityComparer<int>) null);
        if (firstAlive == null) {
          firstAlive = candidate;
        }
      }

      if (candidateTeamIds.Count == 1 && firstAlive != null) {
        firstAlive.EnterCover(this);
      }
      // The queue is emptied whether or not a bot entered cover, so each batch of queued bots is
      // tried only once.
      queuedTargets.Clear();
    }
  }

  protected override void ReleaseResources(bool disposing) {
    if (disposing && !IsReleased()) {
      Target = null;
      if (queuedTargets != null) {
        queuedTargets.Clear();
        queuedTargets = null;
      }
      
      if (candidateTeamIds != null) {
        candidateTeamIds.Clear();
        candidateTeamIds = null;
      }
    }
    base.ReleaseResources(disposing);
  }
}
