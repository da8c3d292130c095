/*
 * Picks which bot receives this unit from candidates gathered between resolutions. AddCandidate
 * collects bots into a lazily created list. ResolveCandidates hands the unit to the first living
 * one, but only when all living candidates share a team. ReleaseResources drops both lists on
 * disposal.
 */
using ColorPalette;
using System.Collections.Generic;

/// <summary>
/// 候補のボットから受け取り先を決める基底クラス
/// </summary>
public abstract class TargetResolverBase : CombatUnit {
  /// <summary>
  /// 候補のボット
  /// </summary>
  private List<Bot> candidates;

  /// <summary>
  /// 候補のチームID
  /// </summary>
  private List<int> candidateTeamIds;

  /// <summary>
  /// 候補を追加する
  /// </summary>
  /// <param name="bot">候補のボット</param>
  public void AddCandidate(Bot bot) {
    ListUtility.EnsureCreated(ref candidates, (List<Bot>) null);
    candidates.Add(bot);
  }

  /// <summary>
  /// Example: A (team 1, health 10), B (team 2, health 0), C (team 1) gives team IDs [1], so A
  /// receives the unit; if B had health 5 the IDs are [1, 2] and the list is cleared. With no
  /// living candidate the count is 0 and the list is cleared too, while after a hand-off the list
  /// is kept.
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
        firstAlive.ReceivePickup(this);
        MarkDirty();
      } else {
        candidates.Clear();
      }
    }
  }

  protected override void ReleaseResources(bool disposing) {
    if (disposing && !IsReleased()) {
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
}
