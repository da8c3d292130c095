/*
 * Gives every combat unit a queue of bot action orders, tests that place a target in a distance
 * band set by the game config, and a target picker. SelectBest walks a candidate list once and
 * keeps a running best. It replaces the best whenever the comparison chosen by the selector kind
 * favours the next candidate, and most comparisons fall back to IsCloser on ties. Several
 * comparisons measure each candidate against its own nearest helper entity. The FindNearest family
 * finds these by filling the reusable nearbyEntities list from MatchController2 and running
 * SelectBest with the Nearest kind. Range thresholds are read from SharedConfigManager at every
 * call, so config changes apply to the next test.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ColorPalette;

/// <summary>
/// Abstract base that layers orders, range bands and target ranking on top of Entity.
/// </summary>
public abstract class CombatUnit : Entity
{

    protected CombatUnit()
    {
    }

	/// <summary>
	/// Scratch list refilled through a ref argument by each FindNearest lookup. It lives between
	/// calls, so whatever one lookup leaves in it is overwritten by the next lookup on the same
	/// unit.
	/// </summary>
	private List<Entity> nearbyEntities;

	/// <summary>
	/// Pending orders in the order they were added. The list is created with the unit and is only
	/// emptied by ClearOrders, never replaced.
	/// </summary>
	private List<BotActionMessage> orders = new List<BotActionMessage>();

	public void AddOrder(BotActionType actionType, Vector3L position, Vector3L targetPosition)
	{
        // Queues a message carrying both positions. The shorter overloads below leave the omitted
        // fields at their BotActionMessage defaults.
        orders.Add(new BotActionMessage { ActionType = actionType, Position = position, TargetPosition = targetPosition });
    }

	public void AddOrder(BotActionType actionType, Vector3L position)
	{
		orders.Add(new BotActionMessage { ActionType = actionType, Position = position });
	}

	public void AddOrder(BotActionType actionType)
	{
		orders.Add(new BotActionMessage { ActionType = actionType });
	}

	public List<BotActionMessage> GetOrders()
	{
		// Returns the live list, not a copy. Anything a caller adds or removes changes this unit's
		// queue, and a later ClearOrders also empties what the caller holds.
		return orders;
	}

	public void ClearOrders()
	{
        orders.Clear();
	}

	public bool IsInShortRange( Entity target)
	{
		// A comparison of zero counts as inside, so a target at exactly ShortRange is in short
		// range.
		long comparison = ColorPalette.Vector3L.CompareDistance(
			            base.Position
			            , target.Position
			            , SharedConfigManager.Instance.GameConfig.ShortRange);
		//如果距离小于等于普通攻击范围
		return comparison <= 0L;
	}

    public bool IsInMediumRange(Entity target)
    {
        // Medium band: beyond ShortRange but not beyond MediumRange. A target whose comparison
        // with ShortRange is exactly zero stays in short range. One whose comparison with
        // MediumRange is exactly zero is medium, because only a positive result counts as beyond.
        return Vector3L.CompareDistance(
                       base.Position
                       , target.Position
                       , SharedConfigManager.Instance.GameConfig.ShortRange) > 0L 
                       && !(Vector3L.CompareDistance(
                             base.Position
                             , target.Position
                             , SharedConfigManager.Instance.GameConfig.MediumRange) > 0L);
    }

    public bool IsInLongRange(Entity target)
    {
        // Long band: beyond MediumRange but not beyond LongRange. It takes over exactly where the
        // medium band's outer test turns positive, and a zero comparison with LongRange still
        // counts as long.
        return Vector3L.CompareDistance(
                       base.Position
                       , target.Position
                       , SharedConfigManager.Instance.GameConfig.MediumRange) > 0L
                       && !(Vector3L.CompareDistance(
                       base.Position
                       , target.Position
                       , SharedConfigManager.Instance.GameConfig.LongRange) > 0L);
    }

    public bool IsBeyondLongRange(Entity target)
    {
        // Uses the same positive-means-beyond reading as the outer test of the long band.
        return Vector3L.CompareDistance(
			base.Position
			, target.Position
			, SharedConfigManager.Instance.GameConfig.LongRange) > 0L;
	}

	/// <summary>
	/// Returns null for an empty list, otherwise the first element unless a later candidate wins
	/// against the current best. A win replaces best, so a comparison that returns true on a tie
	/// lets later candidates take over. Kinds not handled here leave flag false, so the first
	/// candidate is returned.
	/// </summary>
	protected Entity SelectBest(List<Entity> candidates, TargetSelection.SelectorKind kind)
	{
		Entity best = null;
		for (int i = 0; i < candidates.Count; i++)
		{
			Entity candidate = candidates[i];
			// Only the helper-distance cases below use this cast. They call lookups on the
			// candidate and on the current best as combat units.
			CombatUnit candidateUnit = candidate as CombatUnit;
			if (best == null)
			{
				best = candidate;
			}
			else
			{
				CombatUnit bestUnit = best as CombatUnit;
				bool flag = false;
				switch (kind)
				{
				// Nearest and Farthest rank by distance from this unit, using IsCloser's and
				// IsFarther's tie-break chains.
				case TargetSelection.SelectorKind.Nearest:
					flag = this.IsCloser(candidate, best);
					break;
				case TargetSelection.SelectorKind.Farthest:
					flag = this.IsFarther(candidate, best);
					break;
				// Idle prefers the smaller value GetBotDistance returns for each position, and
				// equal values fall back to IsCloser.
				case TargetSelection.SelectorKind.Idle:
				{
					long num = MatchController2.Instance.GetBotDistance(candidate.Position);
					long num2 = MatchController2.Instance.GetBotDistance(best.Position);
					if (num != num2)
					{
						flag = (num < num2);
					}
					else
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Moving mirrors Idle: the larger GetBotDistance value wins, and ties still go to
				// the nearer entity.
				case TargetSelection.SelectorKind.Moving:
				{
					long num = MatchController2.Instance.GetBotDistance(candidate.Position);
					long num2 = MatchController2.Instance.GetBotDistance(best.Position);
					if (num != num2)
					{
						flag = (num > num2);
					}
					else
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Armored compares the Sign of the x offset between candidate and best with the
				// Sign of this unit's forward x. The candidate wins when they match, so it is
				// preferred when it lies further along the x direction this unit faces. Equal x
				// falls back to IsCloser.
				case TargetSelection.SelectorKind.Armored:
					if (candidate.Position.x != best.Position.x)
					{
						flag = NumberFormatter.Sign(candidate.Position.x - best.Position.x) == NumberFormatter.Sign(this.GetForward().x);
					}
					else
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				// Unarmored is the reverse: the candidate wins when its x offset points against
				// the facing direction.
				case TargetSelection.SelectorKind.Unarmored:
					if (candidate.Position.x != best.Position.x)
					{
						flag = NumberFormatter.Sign(candidate.Position.x - best.Position.x) == -NumberFormatter.Sign(this.GetForward().x);
					}
					else
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				// Magical keeps the highest z and Mechanical below keeps the lowest. Equal z goes
				// to IsCloser.
				case TargetSelection.SelectorKind.Magical:
					if (candidate.Position.z != best.Position.z)
					{
						flag = (candidate.Position.z > best.Position.z);
					}
					else
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				case TargetSelection.SelectorKind.Mechanical:
					if (candidate.Position.z != best.Position.z)
					{
						flag = (candidate.Position.z < best.Position.z);
					}
					else
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				// Organic ranks by the squared length of the position vector itself, which is
				// nearness to the origin rather than to this unit. For example, (3,0,4) gives 25
				// and beats (0,0,6) at 36.
				case TargetSelection.SelectorKind.Organic:
				{
					long num = candidate.Position.SqrMagnitude();
					long num2 = best.Position.SqrMagnitude();
					if (num != num2)
					{
						flag = (num < num2);
					}
					else
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Summoned is the reverse of Organic: the larger squared length wins.
				case TargetSelection.SelectorKind.Summoned:
				{
					long num = candidate.Position.SqrMagnitude();
					long num2 = best.Position.SqrMagnitude();
					if (num != num2)
					{
						flag = (num > num2);
					}
					else
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Spawned keeps the smallest absolute x. Hidden below keeps the largest.
				case TargetSelection.SelectorKind.Spawned:
				{
					long num = Math.Abs(candidate.Position.x);
					long num2 = Math.Abs(best.Position.x);
					if (num != num2)
					{
						flag = (num < num2);
					}
					else
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				case TargetSelection.SelectorKind.Hidden:
				{
					long num = Math.Abs(candidate.Position.x);
					long num2 = Math.Abs(best.Position.x);
					if (num != num2)
					{
						flag = (num > num2);
					}
					else
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Dead measures how far each candidate sits from its own nearest TeamSetupNode,
				// and the smaller squared gap wins. If either lookup finds nothing, setups whose
				// GetVersion is 54 or higher use IsCloser. Older setups leave flag false, so the
				// current best stays.
				case TargetSelection.SelectorKind.Dead:
				{
					TeamSetupNode candidateNode = candidateUnit.FindNearestSquad();
					TeamSetupNode bestNode = bestUnit.FindNearestSquad();
					if (candidateNode != null && bestNode != null)
					{
						long num = Vector3L.Subtract(candidateNode.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestNode.Position, best.Position).SqrMagnitude();
						flag = (num < num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Alive uses the same TeamSetupNode gap as Dead but keeps the larger one, with the
				// same version-gated fallback.
				case TargetSelection.SelectorKind.Alive:
				{
					TeamSetupNode candidateNode = candidateUnit.FindNearestSquad();
					TeamSetupNode bestNode = bestUnit.FindNearestSquad();
					if (candidateNode != null && bestNode != null)
					{
						long num = Vector3L.Subtract(candidateNode.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestNode.Position, best.Position).SqrMagnitude();
						flag = (num > num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Visible uses the gap to each candidate's nearest HealthPackItem, and the smaller
				// wins. Injured below keeps the larger.
				case TargetSelection.SelectorKind.Visible:
				{
					HealthPackItem candidateItem = candidateUnit.FindNearestPlatoon();
					HealthPackItem bestItem = bestUnit.FindNearestPlatoon();
					if (candidateItem != null && bestItem != null)
					{
						long num = Vector3L.Subtract(candidateItem.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestItem.Position, best.Position).SqrMagnitude();
						flag = (num < num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				case TargetSelection.SelectorKind.Injured:
				{
					HealthPackItem candidateItem = candidateUnit.FindNearestPlatoon();
					HealthPackItem bestItem = bestUnit.FindNearestPlatoon();
					if (candidateItem != null && bestItem != null)
					{
						long num = Vector3L.Subtract(candidateItem.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestItem.Position, best.Position).SqrMagnitude();
						flag = (num > num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Allied uses the gap to each candidate's nearest Bot in this unit's player slot.
				// This unit is passed as the exclusion so it never serves as the reference, and
				// the smaller gap wins.
				case TargetSelection.SelectorKind.Allied:
				{
					Bot candidateBot = candidateUnit.FindNearestStructureAt(base.GetPlayerSlot(), this);
					Bot bestBot = bestUnit.FindNearestStructureAt(base.GetPlayerSlot(), this);
					if (candidateBot != null && bestBot != null)
					{
						long num = Vector3L.Subtract(candidateBot.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestBot.Position, best.Position).SqrMagnitude();
						flag = (num < num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Hostile uses the same slot lookup as Allied but keeps the larger gap.
				case TargetSelection.SelectorKind.Hostile:
				{
					Bot candidateBot = candidateUnit.FindNearestStructureAt(base.GetPlayerSlot(), this);
					Bot bestBot = bestUnit.FindNearestStructureAt(base.GetPlayerSlot(), this);
					if (candidateBot != null && bestBot != null)
					{
						long num = Vector3L.Subtract(candidateBot.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestBot.Position, best.Position).SqrMagnitude();
						flag = (num > num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Neutral uses the by-key Bot lookup for this unit's slot with no exclusion, and
				// the smaller gap wins. Boss below keeps the larger.
				case TargetSelection.SelectorKind.Neutral:
				{
					Bot candidateBot = candidateUnit.FindNearestStructureByKey(base.GetPlayerSlot(), null);
					Bot bestBot = bestUnit.FindNearestStructureByKey(base.GetPlayerSlot(), null);
					if (candidateBot != null && bestBot != null)
					{
						long num = Vector3L.Subtract(candidateBot.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestBot.Position, best.Position).SqrMagnitude();
						flag = (num < num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				case TargetSelection.SelectorKind.Boss:
				{
					Bot candidateBot = candidateUnit.FindNearestStructureByKey(base.GetPlayerSlot(), null);
					Bot bestBot = bestUnit.FindNearestStructureByKey(base.GetPlayerSlot(), null);
					if (candidateBot != null && bestBot != null)
					{
						long num = Vector3L.Subtract(candidateBot.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestBot.Position, best.Position).SqrMagnitude();
						flag = (num > num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Elite uses the gap to the nearest DominationBase in this unit's slot, and the
				// smaller wins. Minion below keeps the larger.
				case TargetSelection.SelectorKind.Elite:
				{
					DominationBase candidateBase = candidateUnit.FindNearestUnitAt(base.GetPlayerSlot(), null);
					DominationBase bestBase = bestUnit.FindNearestUnitAt(base.GetPlayerSlot(), null);
					if (candidateBase != null && bestBase != null)
					{
						long num = Vector3L.Subtract(candidateBase.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestBase.Position, best.Position).SqrMagnitude();
						flag = (num < num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				case TargetSelection.SelectorKind.Minion:
				{
					DominationBase candidateBase = candidateUnit.FindNearestUnitAt(base.GetPlayerSlot(), null);
					DominationBase bestBase = bestUnit.FindNearestUnitAt(base.GetPlayerSlot(), null);
					if (candidateBase != null && bestBase != null)
					{
						long num = Vector3L.Subtract(candidateBase.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestBase.Position, best.Position).SqrMagnitude();
						flag = (num > num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Flying uses the by-key DominationBase lookup, and the smaller gap wins. Grounded
				// below keeps the larger.
				case TargetSelection.SelectorKind.Flying:
				{
					DominationBase candidateBase = candidateUnit.FindNearestUnitByKey(base.GetPlayerSlot(), null);
					DominationBase bestBase = bestUnit.FindNearestUnitByKey(base.GetPlayerSlot(), null);
					if (candidateBase != null && bestBase != null)
					{
						long num = Vector3L.Subtract(candidateBase.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestBase.Position, best.Position).SqrMagnitude();
						flag = (num < num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				case TargetSelection.SelectorKind.Grounded:
				{
					DominationBase candidateBase = candidateUnit.FindNearestUnitByKey(base.GetPlayerSlot(), null);
					DominationBase bestBase = bestUnit.FindNearestUnitByKey(base.GetPlayerSlot(), null);
					if (candidateBase != null && bestBase != null)
					{
						long num = Vector3L.Subtract(candidateBase.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestBase.Position, best.Position).SqrMagnitude();
						flag = (num > num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Chosen uses FindNearestUnit, which searches slot 0 regardless of this unit's
				// slot, and the smaller gap wins. Forced below keeps the larger.
				case TargetSelection.SelectorKind.Chosen:
				{
					DominationBase candidateBase = candidateUnit.FindNearestUnit(null);
					DominationBase bestBase = bestUnit.FindNearestUnit(null);
					if (candidateBase != null && bestBase != null)
					{
						long num = Vector3L.Subtract(candidateBase.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestBase.Position, best.Position).SqrMagnitude();
						flag = (num < num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				case TargetSelection.SelectorKind.Forced:
				{
					DominationBase candidateBase = candidateUnit.FindNearestUnit(null);
					DominationBase bestBase = bestUnit.FindNearestUnit(null);
					if (candidateBase != null && bestBase != null)
					{
						long num = Vector3L.Subtract(candidateBase.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestBase.Position, best.Position).SqrMagnitude();
						flag = (num > num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// Healthy uses the gap to each candidate's nearest CoverSpot, and the smaller
				// wins. Marked2 below keeps the larger.
				case TargetSelection.SelectorKind.Healthy:
				{
					CoverSpot candidateCover = candidateUnit.FindNearestProjectile(null);
					CoverSpot bestCover = bestUnit.FindNearestProjectile(null);
					if (candidateCover != null && bestCover != null)
					{
						long num = Vector3L.Subtract(candidateCover.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestCover.Position, best.Position).SqrMagnitude();
						flag = (num < num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				case TargetSelection.SelectorKind.Marked2:
				{
					CoverSpot candidateCover = candidateUnit.FindNearestProjectile(null);
					CoverSpot bestCover = bestUnit.FindNearestProjectile(null);
					if (candidateCover != null && bestCover != null)
					{
						long num = Vector3L.Subtract(candidateCover.Position, candidate.Position).SqrMagnitude();
						long num2 = Vector3L.Subtract(bestCover.Position, best.Position).SqrMagnitude();
						flag = (num > num2);
					}
					else if (MatchController2.Instance.CurrentSetup.GetVersion() >= 54)
					{
						flag = this.IsCloser(candidate, best);
					}
					break;
				}
				// The remaining kinds come in pairs that call opposite Bot comparisons. Strongest
				// keeps the lower raw Health and Weakest the higher.
				case TargetSelection.SelectorKind.Strongest:
					flag = this.HasLessHealth(candidate, best);
					break;
				case TargetSelection.SelectorKind.Weakest:
					flag = this.HasMoreHealth(candidate, best);
					break;

				// Random keeps the lower raw Shield and LowestHealth the higher.
				case TargetSelection.SelectorKind.Random:
					flag = this.HasLessShield(candidate, best);
					break;
				case TargetSelection.SelectorKind.LowestHealth:
					flag = this.HasMoreShield(candidate, best);
					break;

				// LowestArmor keeps the lower health percent and HighestArmor the higher.
				case TargetSelection.SelectorKind.LowestArmor:
					flag = this.HasLowerHealthPercent(candidate, best);
					break;
				case TargetSelection.SelectorKind.HighestArmor:
					flag = this.HasHigherHealthPercent(candidate, best);
					break;

				// Marked keeps the lower shield percent and Attacking the higher.
				case TargetSelection.SelectorKind.Marked:
					flag = this.HasLowerShieldPercent(candidate, best);
					break;
				case TargetSelection.SelectorKind.Attacking:
					flag = this.HasHigherShieldPercent(candidate, best);
					break;

				// Attacked keeps the smaller Health plus Shield and Casting the larger.
				case TargetSelection.SelectorKind.Attacked:
					flag = this.HasLessTotalHealth(candidate, best);
					break;
				case TargetSelection.SelectorKind.Casting:
					flag = this.HasMoreTotalHealth(candidate, best);
					break;
				default:
					break;
				}
				if (flag)
				{
					best = candidate;
				}
			}
		}
		return best;
	}

	/// <summary>
	/// Orders two entities by squared distance to this unit, then by the squared length of their
	/// own positions, then by absolute z, then by absolute x. Squared values keep the math in
	/// integers with no square root. Example with this unit at the origin: (3,0,4) and (0,0,5) both
	/// give 25 at the first two steps, then |z| 4 is less than 5, so the first is closer.
	/// </summary>
	private bool IsCloser(Entity first, Entity second)
    {
        long num = Vector3L.Subtract(first.Position, this.Position).SqrMagnitude();
        long num2 = Vector3L.Subtract(second.Position, this.Position).SqrMagnitude();
        if (num != num2)
        {
            return num < num2;
        }
        long num3 = first.Position.SqrMagnitude();
        long num4 = second.Position.SqrMagnitude();
        if (num3 != num4)
        {
            return num3 < num4;
        }
        long num5 = Math.Abs(first.Position.z);
        long num6 = Math.Abs(second.Position.z);
        if (num5 != num6)
        {
            return num5 < num6;
        }
        long num7 = Math.Abs(first.Position.x);
        long num8 = Math.Abs(second.Position.x);
        // This is a less-or-equal test, so a complete tie returns true, which lets SelectBest move
        // on to a later candidate at an identical position.
        return num7 == num8 || num7 < num8;
    }

    /// <summary>
    /// Same chain as IsCloser with every comparison reversed. A complete tie also returns true.
    /// </summary>
    private bool IsFarther(Entity first, Entity second)
    {
        long num = Vector3L.Subtract(first.Position, this.Position).SqrMagnitude();
        long num2 = Vector3L.Subtract(second.Position, this.Position).SqrMagnitude();
        if (num != num2)
        {
            return num > num2;
        }
        long num3 = first.Position.SqrMagnitude();
        long num4 = second.Position.SqrMagnitude();
        if (num3 != num4)
        {
            return num3 > num4;
        }
        long num5 = Math.Abs(first.Position.z);
        long num6 = Math.Abs(second.Position.z);
        if (num5 != num6)
        {
            return num5 > num6;
        }
        long num7 = Math.Abs(first.Position.x);
        long num8 = Math.Abs(second.Position.x);
        return num7 == num8 || num7 > num8;
    }


    /// <summary>
    /// Raw Health decides first, then GetHealthPercent, then IsCloser. Both entities are read as
    /// Bot through as-casts.
    /// </summary>
    private bool HasLessHealth(Entity first, Entity second)
	{
		Bot firstBot = first as Bot;
		Bot secondBot = second as Bot;
		if (firstBot.Health != secondBot.Health)
		{
			return firstBot.Health < secondBot.Health;
		}
		long num = firstBot.GetHealthPercent();
		long num2 = secondBot.GetHealthPercent();
		if (num != num2)
		{
			return num < num2;
		}
		return this.IsCloser(first, second);
	}

	/// <summary>
	/// Higher Health wins, then higher percent, but the final tie still goes to the nearer entity,
	/// not the farther one.
	/// </summary>
	private bool HasMoreHealth(Entity first, Entity second)
	{
		Bot firstBot = first as Bot;
		Bot secondBot = second as Bot;
		if (firstBot.Health != secondBot.Health)
		{
			return firstBot.Health > secondBot.Health;
		}
		long num = firstBot.GetHealthPercent();
		long num2 = secondBot.GetHealthPercent();
		if (num != num2)
		{
			return num > num2;
		}
		return this.IsCloser(first, second);
	}

	/// <summary>
	/// Raw Shield decides first, then GetShieldPercent, then nearness.
	/// </summary>
	private bool HasLessShield(Entity first, Entity second)
	{
        Bot firstBot = first as Bot;
		Bot secondBot = second as Bot;
		if (firstBot.Shield != secondBot.Shield)
		{
			return firstBot.Shield < secondBot.Shield;
		}
		long num = firstBot.GetShieldPercent();
		long num2 = secondBot.GetShieldPercent();
		if (num != num2)
		{
			return num < num2;
		}
		return this.IsCloser(first, second);
	}

	/// <summary>
	/// Higher Shield wins, then higher shield percent, and a full tie still goes to the nearer
	/// entity.
	/// </summary>
	private bool HasMoreShield( Entity first, Entity second)
	{
        Bot firstBot = first as Bot;
        Bot secondBot = second as Bot;
        if (firstBot.Shield != secondBot.Shield)
        {
            return firstBot.Shield > secondBot.Shield;
        }
        long num = firstBot.GetShieldPercent();
        long num2 = secondBot.GetShieldPercent();
        if (num != num2)
        {
            return num > num2;
        }
        return this.IsCloser(first, second);
    }

    /// <summary>
    /// Percent decides before raw Health. If GetHealthPercent gives 25 for one bot and 40 for the
    /// other, the 25 wins even when its raw Health is larger.
    /// </summary>
    private bool HasLowerHealthPercent(Entity first, Entity second)
	{
		Bot firstBot = first as Bot;
		Bot secondBot = second as Bot;
		long num = firstBot.GetHealthPercent();
		long num2 = secondBot.GetHealthPercent();
		if (num != num2)
		{
			return num < num2;
		}
		if (firstBot.Health != secondBot.Health)
		{
			return firstBot.Health < secondBot.Health;
		}
		return this.IsCloser(first, second);
	}

	/// <summary>
	/// Higher percent wins first, then higher raw Health, then the nearer entity.
	/// </summary>
	private bool HasHigherHealthPercent(Entity first, Entity second)
	{
		Bot firstBot = first as Bot;
		Bot secondBot = second as Bot;
		long num = firstBot.GetHealthPercent();
		long num2 = secondBot.GetHealthPercent();
		if (num != num2)
		{
			return num > num2;
		}
		if (firstBot.Health != secondBot.Health)
		{
			return firstBot.Health > secondBot.Health;
		}
		return this.IsCloser(first, second);
	}

	/// <summary>
	/// Shield percent decides before raw Shield, and a full tie goes to IsCloser.
	/// </summary>
	private bool HasLowerShieldPercent(Entity first, Entity second)
	{
		Bot firstBot = first as Bot;
		Bot secondBot = second as Bot;
		long num = firstBot.GetShieldPercent();
		long num2 = secondBot.GetShieldPercent();
		if (num != num2)
		{
			return num < num2;
		}
		if (firstBot.Shield != secondBot.Shield)
		{
			return firstBot.Shield < secondBot.Shield;
		}
		return this.IsCloser(first, second);
	}

	/// <summary>
	/// Higher shield percent wins first, then higher raw Shield, then the nearer entity.
	/// </summary>
	private bool HasHigherShieldPercent(Entity first, Entity second)
	{
		Bot firstBot = first as Bot;
		Bot secondBot = second as Bot;
		long num = firstBot.GetShieldPercent();
		long num2 = secondBot.GetShieldPercent();
		if (num != num2)
		{
			return num > num2;
		}
		if (firstBot.Shield != secondBot.Shield)
		{
			return firstBot.Shield > secondBot.Shield;
		}
		return this.IsCloser(first, second);
	}

	/// <summary>
	/// Ranks by the sum of Health and Shield. For example, 30 plus 20 gives 50 and beats 45 plus 10
	/// at 55.
	/// </summary>
	private bool HasLessTotalHealth(Entity first, Entity second)
	{
		Bot firstBot = first as Bot;
		Bot secondBot = second as Bot;
		long num = firstBot.Health + firstBot.Shield;
		long num2 = secondBot.Health + secondBot.Shield;
		if (num != num2)
		{
			return num < num2;
		}
		return this.IsCloser(first, second);
	}

	/// <summary>
	/// The larger sum wins, and equal sums go to the nearer entity.
	/// </summary>
	private bool HasMoreTotalHealth(Entity first, Entity second)
	{
		Bot firstBot = first as Bot;
		Bot secondBot = second as Bot;
		long num = firstBot.Health + firstBot.Shield;
		long num2 = secondBot.Health + secondBot.Shield;
		if (num != num2)
		{
			return num > num2;
		}
		return this.IsCloser(first, second);
	}

	/// <summary>
	/// Has MatchController2 fill nearbyEntities with entities of type T, drops this unit from the
	/// list, and picks the nearest by IsCloser's order. Returns null when the list comes back null
	/// or empty. If this unit was the only entry, SelectBest receives an empty list and also
	/// returns null.
	/// </summary>
	public Entity FindNearest<T>() where T : Entity
	{
		Entity result = null;
		MatchController2.Instance.GetEntities<T>(ref this.nearbyEntities, true);
		if (!CollectionUtil.IsNullOrEmpty(this.nearbyEntities))
		{
			this.nearbyEntities.Remove(this);
			result = this.SelectBest(this.nearbyEntities, TargetSelection.SelectorKind.Nearest);
		}
		return result;
	}

	/// <summary>
	/// Same as FindNearest but restricted to one slot, with an optional extra entity to skip.
	/// </summary>
	public Entity FindNearestAt<T>(int slot, Entity exclude = null) where T : Entity
	{
		Entity result = null;
		MatchController2.Instance.GetEntitiesAt<T>(slot, ref this.nearbyEntities, true);
		if (!CollectionUtil.IsNullOrEmpty(this.nearbyEntities))
		{
			this.nearbyEntities.Remove(this);
			if (exclude != null)
			{
				this.nearbyEntities.Remove(exclude);
			}
			// Checked again because removing this unit or the excluded entity can leave the list
			// empty.
			if (!CollectionUtil.IsNullOrEmpty(this.nearbyEntities))
			{
				result = this.SelectBest(this.nearbyEntities, TargetSelection.SelectorKind.Nearest);
			}
		}
		return result;
	}

	/// <summary>
	/// Before the removals only a null list is rejected. The check after them covers both an empty
	/// result and a list emptied by the removals.
	/// </summary>
	public Entity FindNearestByKey<T>(int slot, Entity exclude = null) where T : Entity
	{
		Entity result = null;
		MatchController2.Instance.GetEntitiesByKey<T>(slot, ref this.nearbyEntities);
		if (this.nearbyEntities != null)
		{
			this.nearbyEntities.Remove(this);
			if (exclude != null)
			{
				this.nearbyEntities.Remove(exclude);
			}
			if (!CollectionUtil.IsNullOrEmpty(this.nearbyEntities))
			{
				result = this.SelectBest(this.nearbyEntities, TargetSelection.SelectorKind.Nearest);
			}
		}
		return result;
	}

	public TeamSetupNode FindNearestSquad()
	{
		// Typed wrappers over the generic lookups. The as-cast turns a result of another runtime
		// type into null rather than throwing.
		return this.FindNearest<TeamSetupNode>() as TeamSetupNode;
	}

	public HealthPackItem FindNearestPlatoon()
	{
		return this.FindNearest<HealthPackItem>() as HealthPackItem;
	}

	public Bot FindNearestStructureAt(int slot, Entity exclude = null)
	{
		return this.FindNearestAt<Bot>(slot, exclude) as Bot;
	}

	public Bot FindNearestStructureByKey(int slot, Entity exclude = null)
	{
		return this.FindNearestByKey<Bot>(slot, exclude) as Bot;
	}

	public DominationBase FindNearestUnitAt(int slot, Entity exclude = null)
	{
		return this.FindNearestAt<DominationBase>(slot, exclude) as DominationBase;
	}

	public DominationBase FindNearestUnitByKey(int slot, Entity exclude = null)
	{
		return this.FindNearestByKey<DominationBase>(slot, exclude) as DominationBase;
	}

	public DominationBase FindNearestUnit(Entity exclude = null)
	{
		// Searches slot 0 through FindNearestAt, so the caller's own slot plays no part.
		return this.FindNearestAt<DominationBase>(0, exclude) as DominationBase;
	}

	public CoverSpot FindNearestProjectile(Entity exclude = null)
	{
		return this.FindNearest<CoverSpot>() as CoverSpot;
	}

	public bool IsOwnedByLocalPlayer()
	{
		// Compares this unit's player slot with the local player slot reported by
		// MatchController2.
		return base.GetPlayerSlot() == MatchController2.Instance.GetLocalPlayerSlot();
	}
}
