/*
 * Drives a combat bot from a behaviour tree and applies the results to the match. On each of the
 * bot's AI turns, PreTurn clears the per-turn caches and walks the active tree through
 * SelectAction. That walk records a visibility result for every visited node in actionRecords and
 * returns the first valid action with its targets. OnLateUpdate then runs that action through
 * ExecuteAction for as long as its record is Visible. UpdateState commits movement, arrival
 * effects, bounds clamping, death and shield refill. Targets come from CollectTargets, are
 * filtered by MatchesFilter in config-defined categories, and are cached per TargetSelection for
 * the turn; FireAtTarget and TakeDamage handle combat.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class Bot : CombatUnit
{
    /// <summary>
    /// Keyed by the precision value chosen in FireAtTarget; each entry holds the ShotStats pool
    /// that shapes hit rolls for shots of that precision. It is reset in Initialize and created
    /// lazily before first use.
    /// </summary>
    private Dictionary<long, ShotStats> shotStatsByPrecision;

    // Used to optimize the filters execution by caching the target categories
    private List<TargetCacheEntry> targetCache;

    /// <summary>
    /// Node budget for one planning pass. PreTurn sets it to zero, SelectAction adds one per Paused
    /// or Finished node it evaluates, and SelectAction compares it against
    /// RuntimeMaxEvaluableNodeCount.
    /// </summary>
    private int evaluatedNodeCount;

    /// <summary>
    /// Set when SelectAction stops early because the node budget ran out; PreTurn clears it before
    /// each planning pass.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool budgetExceeded;

    /// <summary>
    /// Scratch lists reused between calls to avoid allocation. remainingFilters is consumed by
    /// CollectTargets. subTreeTargets and childTargets receive the targets of recursive
    /// SelectAction calls and are then handed to the caller by reference, not copied.
    /// </summary>
    private List<TargetFilter> remainingFilters;
    private List<Entity> subTreeTargets;
    private List<Entity> childTargets;

    // Used to optimize the conditions execution by caching the boolean results of each condition
    private List<ConditionCacheEntry> conditionCache;

    /// <summary>
    /// Scratch list filled with teammates or enemies by the team-wide filters in MatchesFilter;
    /// each filter refills it before reading.
    /// </summary>
    private List<Entity> teamBots;
    /// <summary>
    /// Per-bot integer variables keyed by variable id, created on first access. GetTargetValue
    /// reads them and ExecuteAction sets or increments them.
    /// </summary>
    private Dictionary<int, int> variables;
    /// <summary>
    /// Game time at which the next shot may fire; set during aiming and between bullets in the
    /// GJNJOJBINJA case of ExecuteAction.
    /// </summary>
    private long nextShotTime;
    /// <summary>
    /// Shared scratch list for the targets of the node being evaluated. Both EvaluateCondition and
    /// SelectAction reset and refill it, and SelectAction may hand this very list back as the
    /// chosen targets.
    /// </summary>
    private List<Entity> nodeTargets;
    private TeamSetupNode carriedResource;
    /// <summary>
    /// Game time of the last damage taken; shield refill in UpdateState waits ShieldRefillCooldown
    /// after it.
    /// </summary>
    private long lastHitTime;
    /// <summary>
    /// Game time of the last resource drop, or -1 if the bot has never dropped one; it gates the
    /// catch cooldown in UpdateState.
    /// </summary>
    private long lastDropTime;
    /// <summary>
    /// Snapshot of the action and targets from the last completed turn, taken at the start of
    /// UpdateState. The WasPreviousAction* checks and IsInCurrentTargets read these, not
    /// CurrentAction or CurrentTargets.
    /// </summary>
    private AINode previousAction;
    private List<Entity> previousTargets;
    private long shotsFired;
    /// <summary>
    /// Only incremented for the local player in RegisterHit. killsSinceMove is reset to zero by
    /// MoveTo and by Initialize.
    /// </summary>
    private int killCount;
    private int killsSinceMove;
    private BotClass botClass;
    /// <summary>
    /// Id of the BotSpawnPoint that ScheduleRespawn looks up; it stays negative when Initialize
    /// creates none.
    /// </summary>
    private int spawnPointId;
    /// <summary>
    /// Team of the bot that dealt the killing blow, or -1; Die scores it in Elimination mode only
    /// when it is above zero.
    /// </summary>
    private int killerTeam;
    /// <summary>
    /// Phase shift of this bot's AI period, used by GetNextTurn to spread planning across turns.
    /// </summary>
    private int turnOffset;
    private List<TargetFilter> categoryFilters;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long health;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long shield;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private SkinPattern context;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private BotModel model;

    /// <summary>
    /// Index into actionRecords of the selected action. GetCurrentResult and GetCurrentActionResult
    /// read the record at this index; Cleanup sets it to -1.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int actionIndex;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private AINode currentAction;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private List<Entity> currentTargets;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Entity primaryTarget;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool movePending;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ColorPalette.Vector3L moveTarget;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ColorPalette.Vector3L nextWaypoint;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ColorPalette.Vector3L lookDirection;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ColorPalette.Vector3L aimPoint;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private AiBehaviorTree activeTree;

    /// <summary>
    /// Turn on which the bot last planned, or 0 before its first plan; GetNextTurn schedules from
    /// it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int planTick;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private LinkedTargetBase currentCover;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string weaponName;

    /// <summary>
    /// Entity lists per group id, filled and emptied by the group-list actions and checked by
    /// IsInActionTargets.
    /// </summary>
    private Dictionary<int, List<Entity>> targetsByGroup;

    private List<Entity> selectedTargets;

    /// <summary>
    /// Exposed through ActionPath; its element type matches the path argument taken by
    /// FindActionResult.
    /// </summary>
    private List<IAIReference> actionPath = new List<IAIReference>();

    // Used to optimize the actions execution by caching the actions nodes
    private List<ActionRecord> actionRecords = new List<ActionRecord>();
    /// <summary>
    /// Maps GetRecordKey to an index in actionRecords. FindRecord treats it only as a hint and
    /// checks the stored fields before trusting it.
    /// </summary>
    private Dictionary<int, int> actionRecordIndex = new Dictionary<int, int>();

    /// <summary>
    /// Vector3L.impossible marks that no destination is forced; ExecuteAction puts it back to that
    /// value after each run.
    /// </summary>
    private ColorPalette.Vector3L forcedDestination = ColorPalette.Vector3L.impossible;

    public override string TypeName
    {
        get { return "Bot"; }
    }

    public override int SortOrder
    {
        get { return 0; }
    }

    public SkinPattern Context
    {
        get { return context; }
        private set { context = value; }
    }

    public AINode CurrentAction
    {
        get { return currentAction; }
        private set { currentAction = value; }
    }

    public long Shield
    {
        get { return shield; }
        private set { shield = value; }
    }

    public ColorPalette.Vector3L MoveTarget
    {
        get { return moveTarget; }
        private set { moveTarget = value; }
    }

    public long Health
    {
        get { return health; }
        private set { health = value; }
    }

    public string WeaponName
    {
        get { return weaponName; }
        private set { weaponName = value; }
    }

    public List<IAIReference> ActionPath
    {
        get { return actionPath; }
    }

    public int PlanTick
    {
        get { return planTick; }
        private set { planTick = value; }
    }

    public ColorPalette.Vector3L AimPoint
    {
        get { return aimPoint; }
        set { aimPoint = value; }
    }

    public Entity PrimaryTarget
    {
        get { return primaryTarget; }
        private set { primaryTarget = value; }
    }

    public bool BudgetExceeded
    {
        get { return budgetExceeded; }
        private set { budgetExceeded = value; }
    }

    public AiBehaviorTree ActiveTree
    {
        get { return activeTree; }
        private set { activeTree = value; }
    }

    public BotModel Model
    {
        get { return model; }
        private set { model = value; }
    }

    public bool MovePending
    {
        get { return movePending; }
        private set { movePending = value; }
    }

    public LinkedTargetBase CurrentCover
    {
        get { return currentCover; }
        private set { currentCover = value; }
    }

    public int ActionIndex
    {
        get { return actionIndex; }
        private set { actionIndex = value; }
    }

    public ColorPalette.Vector3L LookDirection
    {
        get { return lookDirection; }
        set { lookDirection = value; }
    }

    public List<Entity> CurrentTargets
    {
        get { return currentTargets; }
        private set { currentTargets = value; }
    }

    public ColorPalette.Vector3L NextWaypoint
    {
        get { return nextWaypoint; }
        set { nextWaypoint = value; }
    }

    public int EvaluatedNodeCount
    {
        get { return evaluatedNodeCount; }
    }

    private void SetWeaponName(string value)
    {
        weaponName = value;
    }

    private void SetShield(long value)
    {
        shield = value;
    }

    /// <summary>
    /// GetLookDirection, GetFacingDirection and GetAimDirection all return the same lookDirection
    /// field.
    /// </summary>
    public ColorPalette.Vector3L GetLookDirection()
    {
        return lookDirection;
    }

    public ColorPalette.Vector3L GetFacingDirection()
    {
        return lookDirection;
    }

    public ColorPalette.Vector3L GetAimDirection()
    {
        return lookDirection;
    }

    public ColorPalette.Vector3L GetMoveTarget()
    {
        return moveTarget;
    }

    public ColorPalette.Vector3L GetNextWaypoint()
    {
        return nextWaypoint;
    }

    public int GetActionIndex()
    {
        return actionIndex;
    }

    /// <summary>
    /// Because a condition can be checked many times during the same turn,
    /// we store a conditions cache, in order to ensure the other calls return the same result
    /// </summary>
    private bool CheckCondition(AINode node)
    {
        // With the cache enabled, identical checks within one planning pass return the first
        // computed result. Two checks count as identical when their kind, inversion, target
        // selector and reference selector all match.
        if (SharedConfigManager.Instance.GameConfig.EnableConditionChecksCache == true)
        {
            ConditionCacheEntry entry = null;
            bool found = false;

            // Linear scan, because entries are matched with Equals on the TargetSelection values
            // rather than by a hash key.
            for (int i = 0; i < conditionCache.Count; i++)
            {
                entry = conditionCache[i];

                if (entry.Condition == node.Condition2 &&
                    entry.Negated == node.InvertCondition &&
                    entry.Selector.Equals(node.TargetNode) &&
                    entry.Reference.Equals(node.ConditionNode))
                {
                    found = true;
                    break;
                }
            }

            // When nothing matched, entry still holds the last element scanned, so the found flag,
            // not entry, decides whether a new entry is created. A matched entry that
            // ResetConditionCache marked as not evaluated is recomputed in place and not added
            // again.
            if (found == false || entry.IsEvaluated == false)
            {
                if (found == false)
                {
                    entry = new ConditionCacheEntry();
                    entry.Condition = node.Condition2;
                    entry.Negated = node.InvertCondition;
                    entry.Selector = node.TargetNode;
                    entry.Reference = node.ConditionNode;
                }

                entry.Result = EvaluateCondition(node);
                entry.IsEvaluated = true;

                if (found == false)
                {
                    conditionCache.Add(entry);
                }
            }

            return entry.Result;
        }

        return EvaluateCondition(node);
    }

    public void AcceptPickup(TargetResolverBase resolver)
    {
        resolver.AddCandidate(this);
    }

    public void AcceptVisitor(TargetResolverBase resolver)
    {
        resolver.AddCandidate(this);
    }

    /// <summary>
    /// The actual result getter, without the cache system
    /// </summary>
    private bool EvaluateCondition(AINode node)
    {
        // nodeTargets is filled only for terminal-type nodes; for other nodes the target value
        // falls back to an empty list. The reference side is computed with no target list, so
        // count-based kinds give 0 for it.
        ListUtility.Reset(ref nodeTargets, null);

        if (node.IsTerminalType())
        {
            ResolveTargets(node.TargetNode, ref nodeTargets);
        }

        int reference = GetTargetValue(node.ConditionNode, null);
        int value = GetTargetValue(node.TargetNode, nodeTargets);

        // Each case compares value with 1 or with reference, then uses equality with "not
        // inverted" as an XNOR. Example: value 3, reference 2 in the LAEHJMHNELJ case gives true,
        // or false when InvertCondition is set.
        switch (node.Condition2)
        {
            case AINode.ConditionKind.NJJDANHNDGJ:
                {
                    return (value >= 1) == (node.InvertCondition == false);
                }
            case AINode.ConditionKind.JOMFDECMDDB:
                {
                    return (value < 1) == (node.InvertCondition == false);
                }
            case AINode.ConditionKind.EIEPHNPKGGH:
                {
                    return (value == reference) == (node.InvertCondition == false);
                }
            case AINode.ConditionKind.DMPKDGFABNL:
                {
                    return (!(value == reference)) == (node.InvertCondition == false);
                }
            case AINode.ConditionKind.BOCGNKDCDCC:
                {
                    return (value >= reference) == (node.InvertCondition == false);
                }
            case AINode.ConditionKind.MLJLIKIHPCM:
                {
                    return (value <= reference) == (node.InvertCondition == false);
                }
            case AINode.ConditionKind.LAEHJMHNELJ:
                {
                    return (value > reference) == (node.InvertCondition == false);
                }
            case AINode.ConditionKind.GGEGLMIAJJM:
                {
                    return (value < reference) == (node.InvertCondition == false);
                }
        }

        // Kinds outside the switch fall through to here. A non-empty list gives MatchesCondition
        // on its first entry, flipped when inverted; an empty list returns true whatever the
        // inversion.
        if (nodeTargets.Count > 0)
        {
            Entity target = nodeTargets[0];
            bool isMatching = MatchesCondition(target, node.Condition2);

            return isMatching != node.InvertCondition;
        }

        return true;
    }

    /// <summary>
    /// Looks up the spawn point recorded in Initialize and arms it to fire delay milliseconds from
    /// now, with this bot's spawn position, class, context and tree.
    /// </summary>
    public void ScheduleAction(long delay)
    {
        long time = MatchController2.Instance.GetCurrentTime() + delay;
        BotSpawnPoint spawnPoint = MatchController2.Instance.FindEntity(spawnPointId) as BotSpawnPoint;

        spawnPoint.Setup(time, delay, turnOffset, base.GetSpawnPosition(), botClass, Context, ActiveTree);
    }

    /// <summary>
    /// Keeps existing entries and only marks them unevaluated, so the next CheckCondition on each
    /// recomputes it in place. CheckCondition reads conditionCache without creating it, so this
    /// must run first; PreTurn calls it before SelectAction.
    /// </summary>
    private void ResetConditionCache()
    {
        if (SharedConfigManager.Instance.GameConfig.EnableConditionChecksCache == false)
        {
            return;
        }

        ListUtility.EnsureCreated(ref conditionCache, null);

        for (int i = 0; i < conditionCache.Count; i++)
        {
            ConditionCacheEntry entry = conditionCache[i];
            entry.IsEvaluated = false;
        }
    }

    /// <summary>
    /// We re-calc cache systematically, if no cache found for the target list of the node
    /// </summary>
    private void ResolveTargets(TargetSelection selection, ref List<Entity> targets)
    {
        // With caching on, the selector is resolved at most once per planning pass. The caller
        // gets its own copy through AddRange, so SelectAction can trim nodeTargets to a single
        // best target without altering the cached list.
        if (SharedConfigManager.Instance.GameConfig.EnableTargetEntitiesCache == false)
        {
            // No cache used, so we calculate directly the list of targets
            CollectTargets(selection, ref targets);

            return;
        }

        ListUtility.Reset(ref targets, null);

        // Get the existing entry in the cache
        TargetCacheEntry entry = null;
        bool found = false;
        // Lookup is by TargetSelection.Equals, so two nodes with equal selectors share one entry.
        for (int i = 0; i < targetCache.Count; i++)
        {
            entry = targetCache[i];
            if (entry.Selector.Equals(selection))
            {
                found = true;
                break;
            }
        }

        // If the cache item is not existing yet
        // or has not been calculated yet
        // We calculate it now, and store it
        if (!found || !entry.IsCached)
        {
            // Setup a cache item
            if (!found)
            {
                entry = new TargetCacheEntry();
                entry.Selector = selection;
            }

            // Fill in the target list and set as calculated
            CollectTargets(selection, ref entry.Targets);
            entry.IsCached = true;

            if (!found)
            {
                targetCache.Add(entry);
            }
        }

        targets.AddRange(entry.Targets);
    }

    /// <summary>
    /// A missing variable counts as 0, because TryGetVariable leaves value at its default on a
    /// miss. Example: variable absent, amount 3 sets it to 3. A negative amount decrements, as the
    /// subtracting action group does.
    /// </summary>
    public void IncrementVariable(int variable, int amount = 1)
    {
        int value = 0;
        TryGetVariable(variable, out value);
        SetVariable(variable, value + amount);
    }

    /// <summary>
    /// The four shield bands split the percentage at 25, 50 and 75 with upper bounds inclusive, so
    /// every percentage falls in exactly one band. GetShieldPercent is an integer, so 100·37/150
    /// truncates to 24 and counts as critical.
    /// </summary>
    private bool IsShieldCritical()
    {
        float percent = GetShieldPercent();
        return percent <= 25f;
    }

    private bool IsShieldLow()
    {
        float percent = GetShieldPercent();
        return percent > 25f && percent <= 50f;
    }

    private bool IsShieldMedium()
    {
        float percent = GetShieldPercent();
        return percent > 50f && percent <= 75f;
    }

    private bool IsShieldHigh()
    {
        float percent = GetShieldPercent();
        return percent > 75f;
    }

    /// <summary>
    /// Same banding as the shield checks, using the truncated integer health percentage: ≤25,
    /// 26–50, 51–75 and above 75.
    /// </summary>
    private bool IsHealthCritical()
    {
        long percent = GetHealthPercent();
        return percent <= 25;
    }

    private bool IsHealthLow()
    {
        long percent = GetHealthPercent();
        return percent > 25 && !(percent > 50);
    }

    private bool IsHealthMedium()
    {
        long percent = GetHealthPercent();
        return percent > 50 && !(percent > 75);
    }

    private bool IsHealthHigh()
    {
        long percent = GetHealthPercent();
        return percent > 75;
    }

    /// <summary>
    /// Depth-first search over the tree. It returns as soon as a node yields an action, writes a
    /// visibility record for each node it touches, and counts valid actions that were found but not
    /// selected in evaluatedActions. targets is reset on entry and on success points to the chosen
    /// target list.
    /// </summary>
    public void SelectAction(AiBehaviorTree tree, AINode node, int parentIndex, out int foundIndex, out int evaluatedActions, out AINode foundAction, ref List<Entity> targets, ref int evaluatedNodes)
    {
        foundIndex = -1;
        foundAction = null;
        evaluatedActions = 0;
        ListUtility.Reset(ref targets, null);

        int recordIndex = -1;
        // A node already recorded in this pass with anything but Collapsed is not evaluated again.
        // Collapsed is both the default for an unrecorded node and the placeholder a Ready node
        // writes while its subtree runs.
        AINode.NodeVisibility recordedResult = GetRecordedResult(parentIndex, tree, node);

        if (recordedResult != AINode.NodeVisibility.Collapsed)
        {
            return;
        }

        // Past the node budget the search stops and flags BudgetExceeded. The one exception is
        // team 2 in Campaign mode, where evaluation continues beyond the limit.
        if (evaluatedNodes >= SharedConfigManager.Instance.GetSharedConfig().RuntimeMaxEvaluableNodeCount)
        {
            if (MatchController2.Instance.GameMode != MatchController2.GameMode2.Campaign || base.GetTeam() != 2)
            {
                BudgetExceeded = true;
                return;
            }
        }

        switch (node.Type2)
        {
            // Active and Group nodes are always marked Visible and then pass on to the child loop
            // below.
            case AINode.NodeType.Active:
            case AINode.NodeType.Group:
                RecordAction(parentIndex, tree, node, AINode.NodeVisibility.Visible);
                break;

            case AINode.NodeType.Paused:
                {
                    evaluatedNodes = evaluatedNodes + 1;
                    bool isValid = true;

                    // For a terminal node, selectors other than None, Self and Unlimited reduce
                    // the resolved list to the single entity picked by SelectBest. The caching in
                    // ResolveTargets copies the list, so this trimming does not leak into the
                    // cache.
                    if (node.IsTerminalType())
                    {
                        ResolveTargets(node.TargetNode, ref nodeTargets);

                        if (!CollectionUtil.IsNullOrEmpty(nodeTargets))
                        {
                            TargetSelection.SelectorKind selector = node.TargetMode;

                            if (selector != TargetSelection.SelectorKind.None && selector != TargetSelection.SelectorKind.Self && selector != TargetSelection.SelectorKind.Unlimited)
                            {
                                Entity best = SelectBest(nodeTargets, node.TargetMode);
                                nodeTargets.Clear();
                                nodeTargets.Add(best);
                            }
                        }

                        // A node needing a target with none resolved is invalid. Otherwise targets
                        // is pointed at the nodeTargets list itself, so the caller holds the
                        // shared scratch list until the next evaluation resets it.
                        if (node.ActionRequiresTarget() && CollectionUtil.IsNullOrEmpty(nodeTargets))
                        {
                            isValid = false;
                        }
                        else
                        {
                            targets = nodeTargets;
                        }
                    }

                    if (isValid)
                    {
                        switch (node.Action2)
                        {
                            // GJNJOJBINJA is valid only while the bot carries nothing.
                            case AINode.ActionKind.GJNJOJBINJA:
                                isValid = !HasCarriedResource();
                                break;

                            // Valid unless the bot itself is the only target. Example: [this] is
                            // invalid, [this, ally] is valid, and an empty list is valid because
                            // the first entry is null.
                            case AINode.ActionKind.CBHMODKHDHE:
                            case AINode.ActionKind.MICGBJPECDM:
                                isValid = targets.Count > 1 || !((object)CollectionUtil.FirstOrDefault(targets, null) == (object)this);
                                break;

                            // Needs empty hands only from resolution version 51 on; older versions
                            // leave it valid.
                            case AINode.ActionKind.DDHFLHPNPME:
                                if (MatchController2.Instance.CurrentSetup.GetResolutionVersion() >= 51)
                                {
                                    isValid = !HasCarriedResource();
                                }
                                break;

                            case AINode.ActionKind.OMAKLIAEFFN:
                            case AINode.ActionKind.LPCNGJAOMEN:
                                isValid = HasCarriedResource();
                                break;

                            // Valid only when the first target is a LinkedTargetBase other than
                            // the cover the bot already holds.
                            case AINode.ActionKind.CILPKBKIEPG:
                                {
                                    LinkedTargetBase cover = CollectionUtil.FirstOrDefault(targets, null) as LinkedTargetBase;
                                    isValid = cover != null && !IsCurrentCover(cover);
                                    break;
                                }

                            case AINode.ActionKind.KKHPOJIDFNN:
                                {
                                    DominationBase dominationBase = CollectionUtil.FirstOrDefault(targets, null) as DominationBase;
                                    isValid = dominationBase != null && dominationBase.IsCapturable;
                                    break;
                                }

                            // These kinds add to a group list in ExecuteAction, so they are valid
                            // only if at least one target is not yet in that group. Otherwise
                            // running them would change nothing.
                            case AINode.ActionKind.DPFEPPAOEKM:
                            case AINode.ActionKind.OOOAHGODDCC:
                            case AINode.ActionKind.LJBGKIHFIBM:
                            case AINode.ActionKind.MOACHFBIMEA:
                            case AINode.ActionKind.BNCJGHPMICM:
                                isValid = false;
                                for (int i = 0; i < targets.Count; i++)
                                {
                                    Entity target = targets[i];
                                    if (!IsInActionTargets(AINode.GetActionWeight(node.Action2), target))
                                    {
                                        isValid = true;
                                        break;
                                    }
                                }
                                break;

                            // These kinds remove from a group list, so they are valid only if at
                            // least one target is currently in that group.
                            case AINode.ActionKind.JLMKJKLMBDG:
                            case AINode.ActionKind.KDAAKHNHGKP:
                            case AINode.ActionKind.EBOGLLIKPIH:
                            case AINode.ActionKind.APONPKJNOFC:
                            case AINode.ActionKind.NEMMEKELGBN:
                                isValid = false;
                                for (int i = 0; i < targets.Count; i++)
                                {
                                    Entity target = targets[i];
                                    if (IsInActionTargets(AINode.GetActionWeight(node.Action2), target))
                                    {
                                        isValid = true;
                                        break;
                                    }
                                }
                                break;

                            // Same rule as the group-list adds, checked against the team's match
                            // slots: valid only if some target is not yet in the slot.
                            case AINode.ActionKind.FIFDFFEJHOH:
                            case AINode.ActionKind.MHJEEKOPDEG:
                            case AINode.ActionKind.CKEEECPNGLC:
                            case AINode.ActionKind.OKHKBPHEFAE:
                            case AINode.ActionKind.JCJCLKAFIMA:
                                isValid = false;
                                for (int i = 0; i < targets.Count; i++)
                                {
                                    Entity target = targets[i];
                                    if (!MatchController2.Instance.HasUnitInSlot(base.GetTeam(), AINode.GetActionCategory(node.Action2), target))
                                    {
                                        isValid = true;
                                        break;
                                    }
                                }
                                break;

                            // Valid only if some target is already in the team's match slot,
                            // mirroring the slot removal in ExecuteAction.
                            case AINode.ActionKind.AENPGEONAFA:
                            case AINode.ActionKind.PFLDFLEJLOE:
                            case AINode.ActionKind.DOACMHBMBCO:
                            case AINode.ActionKind.JPDEJEGMKHI:
                            case AINode.ActionKind.MEHPJEPLMGE:
                                isValid = false;
                                for (int i = 0; i < targets.Count; i++)
                                {
                                    Entity target = targets[i];
                                    if (MatchController2.Instance.HasUnitInSlot(base.GetTeam(), AINode.GetActionCategory(node.Action2), target))
                                    {
                                        isValid = true;
                                        break;
                                    }
                                }
                                break;
                        }
                    }

                    // An action whose config sets ExecuteOnCheck runs immediately during planning.
                    // It leaves foundAction null, so the parent's child loop moves on to the next
                    // sibling. Any other valid action becomes the result and ends the search.
                    if (isValid)
                    {
                        recordIndex = RecordAction(parentIndex, tree, node, AINode.NodeVisibility.Visible);
                        evaluatedActions = evaluatedActions + 1;

                        if (SharedConfigManager.Instance.GameConfig.GetActionConfig(node.Action2).ExecuteOnCheck)
                        {
                            ExecuteAction(node, targets);
                        }
                        else
                        {
                            foundIndex = recordIndex;
                            foundAction = node;
                        }
                    }
                    else
                    {
                        RecordAction(parentIndex, tree, node, AINode.NodeVisibility.Hidden);
                        foundIndex = -1;
                        foundAction = null;
                    }

                    return;
                }

            // A condition node hides itself and its children when the check fails; when it passes,
            // the node is marked Visible and its children are searched below.
            case AINode.NodeType.Finished:
                evaluatedNodes = evaluatedNodes + 1;

                if (!CheckCondition(node))
                {
                    RecordAction(parentIndex, tree, node, AINode.NodeVisibility.Hidden);
                    return;
                }

                RecordAction(parentIndex, tree, node, AINode.NodeVisibility.Visible);
                break;

            // A Ready node first records itself as Collapsed to get an index. Records in the
            // subtree use that index as their ParentIndex, which keeps the same tree node apart
            // when it is reached through different references.
            case AINode.NodeType.Ready:
                {
                    AiBehaviorTree subTree = MatchController2.Instance.CurrentSetup.FindBot(base.GetTeam(), node.ExtraId, false);
                    recordIndex = RecordAction(parentIndex, tree, node, AINode.NodeVisibility.Collapsed);

                    AINode subAction;
                    int subIndex;
                    int subEvaluated = 0;

                    // IsTreeInPath walks the parent chain so that a tree cannot be entered again
                    // from inside itself.
                    if (subTree != null && !IsTreeInPath(parentIndex, subTree))
                    {
                        SelectAction(subTree, subTree.FindRootNode(), recordIndex, out subIndex, out subEvaluated, out subAction, ref subTreeTargets, ref evaluatedNodes);

                        if (subAction != null)
                        {
                            // RecordAction overwrites the Collapsed placeholder at the same index,
                            // so subtree records that point to it stay valid.
                            RecordAction(parentIndex, tree, node, AINode.NodeVisibility.Visible);
                            foundIndex = subIndex;
                            foundAction = subAction;
                            targets = subTreeTargets;
                            return;
                        }
                    }

                    evaluatedActions = evaluatedActions + subEvaluated;
                    // When the subtree found no action, the node shows Visible if anything inside
                    // it was valid, and Hidden otherwise.
                    RecordAction(parentIndex, tree, node, subEvaluated <= 0 ? AINode.NodeVisibility.Hidden : AINode.NodeVisibility.Visible);
                    return;
                }
        }

        // Children are tried in SubNodeIds order with the same parentIndex as this node; ids that
        // the tree cannot resolve are skipped. The first child that yields an action wins.
        for (int i = 0; i < node.SubNodeIds.Count; i++)
        {
            AINode child = tree.FindNodeById(node.SubNodeIds[i]);

            if (child == null)
            {
                continue;
            }

            AINode childAction;
            int childIndex;
            int childEvaluated;

            SelectAction(tree, child, parentIndex, out childIndex, out childEvaluated, out childAction, ref childTargets, ref evaluatedNodes);

            if (childAction != null)
            {
                foundIndex = childIndex;
                foundAction = childAction;
                targets = childTargets;
                return;
            }

            evaluatedActions = evaluatedActions + childEvaluated;
        }
    }

    public void TryCatchResource(TeamSetupNode resource)
    {
        // Registers only when no other bot already has this resource pending.
        if (resource.HasNoPendingTarget())
        {
            resource.AddCandidate(this);
        }
    }

    /// <summary>
    /// Returns how close the bot must get for the action. Null or non-Paused nodes give 0, several
    /// action kinds use fixed config distances, and everything else falls back to
    /// DefaultApproachDistance.
    /// </summary>
    public long GetActionRange(AINode node)
    {
        if (node == null || node.Type2 != AINode.NodeType.Paused)
        {
            return 0;
        }

        switch (node.Action2)
        {
            case AINode.ActionKind.DDHFLHPNPME:
                return SharedConfigManager.Instance.GameConfig.ResourceCatchDistance;
            case AINode.ActionKind.KCFFFLBMMAP:
                return SharedConfigManager.Instance.GameConfig.ItemCatchDistance;
            case AINode.ActionKind.OMAKLIAEFFN:
                return SharedConfigManager.Instance.GameConfig.BaseScoringDistance;
            case AINode.ActionKind.CILPKBKIEPG:
                return SharedConfigManager.Instance.GameConfig.HotspotCaptureDistance;
            case AINode.ActionKind.KKHPOJIDFNN:
                return SharedConfigManager.Instance.GameConfig.BaseCaptureDistance;
        }

        // For CBHMODKHDHE aimed at bots, the range is the sum of both bots' current collision
        // radii from GetApproachValue. It uses PrimaryTarget, not the node's own targets, and
        // needs a live, undisposed Bot there.
        if (node.Action2 == AINode.ActionKind.CBHMODKHDHE && CurrentTargets != null)
        {
            TargetSelection.TargetKind kind = node.TargetNode.TargetType2;

            if (kind == TargetSelection.TargetKind.Any || kind == TargetSelection.TargetKind.Ally || kind == TargetSelection.TargetKind.Enemy)
            {
                Bot targetBot = PrimaryTarget as Bot;

                if (targetBot != null && !targetBot.IsDisposed())
                {
                    return GetApproachValue() + targetBot.GetApproachValue();
                }
            }
        }

        return SharedConfigManager.Instance.GameConfig.DefaultApproachDistance;
    }

    /// <summary>
    /// Empties every cached list and marks it stale while keeping the entries. This relies on
    /// entry.Targets being non-null, which holds because every entry was filled when it was added.
    /// </summary>
    private void ResetTargetCache()
    {
        if (!SharedConfigManager.Instance.GameConfig.EnableTargetEntitiesCache)
        {
            return;
        }

        ListUtility.EnsureCreated(ref targetCache, null);

        for (int i = 0; i < targetCache.Count; i++)
        {
            TargetCacheEntry entry = targetCache[i];
            entry.Targets.Clear();
            entry.IsCached = false;
        }
    }

    /// <summary>
    /// Only plans the move. ComputeNextWaypoint stores one tick's step, and UpdateState later moves
    /// the bot to it. Starting a move also resets killsSinceMove.
    /// </summary>
    public void MoveTo(ColorPalette.Vector3L destination, long range = 0)
    {
        MoveTarget = destination;
        MovePending = true;
        killsSinceMove = 0;
        ComputeNextWaypoint(MoveTarget, range);
    }

    /// <summary>
    /// Returns the cached entity list of a target group, creating it when missing
    /// </summary>
    private List<Entity> GetGroupTargets(int group)
    {
        // Creates the dictionary and the list for a group on first request, so callers always get
        // a live list.
        ListUtility.EnsureCreated(ref targetsByGroup, null);

        List<Entity> groupTargets;
        if (targetsByGroup.TryGetValue(group, out groupTargets) == false)
        {
            groupTargets = new List<Entity>();
            targetsByGroup[group] = groupTargets;
        }

        return groupTargets;
    }

    private int GetRecordKey(int parentIndex, AiBehaviorTree tree, AINode node)
    {
        // Packs the three ids into one hash key. Example: parent 2, tree 3, node 5 gives 20305; a
        // root node has parent -1, giving -9695. FindRecord still checks the record fields, so a
        // key shared by two triples only costs a scan.
        return 10000 * parentIndex + 100 * tree.ID + node.NodeId;
    }

    public long GetShieldPercent()
    {
        // A bot with no maximum shield reports 100 percent. Otherwise the result is a truncated
        // integer: shield 30 of 120 gives 25.
        if (GetMaxShield() > 0)
        {
            return 100L * Shield / GetMaxShield();
        }

        return 100L;
    }

    public bool HasActiveAction()
    {
        return CurrentAction != null && CurrentAction.IsSpecialAction();
    }

    public bool IsAssignedTarget(Entity target)
    {
        // True when the last completed action satisfied IsMoveAction and the target was among that
        // turn's targets.
        return WasPreviousActionHeal() && IsInCurrentTargets(target);
    }

    public bool TryGetVariable(int variable, out int value)
    {
        // The dictionary is created on first use, so reads before any write just miss.
        ListUtility.EnsureCreated(ref variables, null);
        return variables.TryGetValue(variable, out value);
    }

    private bool HasCover()
    {
        return CurrentCover != null;
    }

    /// <summary>
    /// Completes the actions of this turn
    /// </summary>
    public override void UpdateState()
    {
        // The previous action and targets are snapshotted first, so the next planning pass sees
        // this turn's choices. The pending move is then committed by jumping to NextWaypoint.
        base.UpdateState();

        previousAction = CurrentAction;
        ListUtility.Reset(ref previousTargets, CurrentTargets);

        if (MovePending)
        {
            MovePending = false;
            Position = NextWaypoint;

            // Arrival effects apply only to a special action whose new waypoint lies within the
            // action's range of the move target.
            if (CurrentAction != null && CurrentAction.IsSpecialAction() && HasArrived())
            {
                if (
                    CurrentAction.Action2 == AINode.ActionKind.DDHFLHPNPME &&
                    PrimaryTarget is TeamSetupNode
                    )
                {
                    // A bot already carrying gets a tutorial event instead. Otherwise a catch is
                    // allowed if it never dropped a resource or the cooldown has strictly passed.
                    // Example: dropped at 5000 with cooldown 2000, catching is allowed only after
                    // 7000.
                    if (HasCarriedResource())
                    {
                        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_BotTryCatchWhileCarryingResource, false);
                    } else if (lastDropTime < 0 || MatchController2.Instance.GetCurrentTime() > (lastDropTime + SharedConfigManager.Instance.GameConfig.ResourceDropToCatchCooldown)) {
                        TryCatchResource(PrimaryTarget as TeamSetupNode);
                    }
                }

                if (
                    CurrentAction.Action2 == AINode.ActionKind.KCFFFLBMMAP &&
                    PrimaryTarget is TargetResolverBase
                    )
                {
                    AcceptPickup(PrimaryTarget as TargetResolverBase);
                }

                if (
                    CurrentAction.Action2 == AINode.ActionKind.OMAKLIAEFFN &&
                    PrimaryTarget is DominationBase &&
                    HasCarriedResource()
                    )
                {
                    DropResourceOnTrap(PrimaryTarget as DominationBase);
                }

                if (
                    CurrentAction.Action2 == AINode.ActionKind.CILPKBKIEPG &&
                    PrimaryTarget is LinkedTargetBase &&
                    HasCover() == false
                    )
                {
                    OfferCover(PrimaryTarget as LinkedTargetBase);
                }

                if (
                    CurrentAction.Action2 == AINode.ActionKind.KKHPOJIDFNN &&
                    PrimaryTarget is DominationBase
                    )
                {
                    OnTrapTriggered(PrimaryTarget as DominationBase);
                }

            }
        }

        if (MatchController2.Instance.IsOutOfBounds(Position))
        {
            Position = MatchController2.Instance.ClampToMap(Position);
        }

        // Death and refill are exclusive. Refill starts once ShieldRefillCooldown has elapsed
        // since lastHitTime and adds max·tick/duration per tick, capped at the maximum. Example:
        // max 200, tick 100, duration 4000 adds 5 per tick.
        if (Health <= 0)
        {
            Die();
        }
        else
        if (MatchController2.Instance.GetCurrentTime() >= lastHitTime + botClass.ShieldRefillCooldown)
        {
            Shield = Shield + (GetMaxShield() * MatchController2.Instance.GetTickDuration()) / botClass.ShieldRefillDuration;

            if (Shield > GetMaxShield())
            {
                Shield = GetMaxShield();
            }
        }
    }

    public void ClearActionRecords()
    {
        ListUtility.Reset(ref actionRecords, null);
        ListUtility.Reset(ref actionRecordIndex, null);
    }

    /// <summary>
    /// Turns the bot towards the gravity center of all its current targets
    /// </summary>
    private void FaceTargets()
    {
        // Averages target positions with integer division; a zero direction is skipped so the bot
        // keeps its facing when it stands on the centre.
        if (CurrentAction == null || CollectionUtil.IsNullOrEmpty(CurrentTargets))
            return;

        ColorPalette.Vector3L center = ColorPalette.Vector3L.zero;
        Entity target;
        int i;

        for (i = 0; i < CurrentTargets.Count; i++)
        {
            target = CurrentTargets[i];
            center = ColorPalette.Vector3L.Add(center, target.Position);
        }

        center = center.DivideBy(CurrentTargets.Count);

        // Orient to gravity center
        ColorPalette.Vector3L direction = ColorPalette.Vector3L.Subtract(center, Position);

        if (direction.SqrMagnitude() > 0)
        {
            FaceDirection(direction);
        }
    }

    public void Initialize(int team, ColorPalette.Vector3L position, ColorPalette.Vector3L direction, int turnOffset, int spawnPointId = -1)
    {
        base.Initialize(team, position, direction);

        // With no spawn point given, a new one is created at the current position and facing only
        // when respawns are enabled and the Respawn feature is unlocked. Its id is what
        // ScheduleRespawn uses later; otherwise spawnPointId stays negative.
        if (spawnPointId < 0 && MatchController2.Instance.CurrentSetup.GetRespawnDelay() > 0 && TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.Respawn))
        {
            BotSpawnPoint spawnPoint = new BotSpawnPoint();
            spawnPoint.Initialize(GetTeam(), Position, GetForward());
            spawnPointId = spawnPoint.GetId();
        }

        this.spawnPointId = spawnPointId;
        ListUtility.Reset(ref shotStatsByPrecision, null);
        killerTeam = -1;
        killCount = 0;
        killsSinceMove = 0;
        // -1 marks that the bot has never dropped a resource, which lets the first catch skip the
        // cooldown in UpdateState.
        lastDropTime = -1;
        this.turnOffset = turnOffset;
    }

    /// <summary>
    /// Cover raises the cap by an integer multiplier and then a flat bonus. Example: class shield
    /// 100, multiplier 2, bonus 50 gives 250.
    /// </summary>
    public long GetMaxShield(bool inCover)
    {
        long maxShield = botClass.Shield;

        if (inCover)
        {
            maxShield *= SharedConfigManager.Instance.GameConfig.CoverSpotBotShieldMultiplier;
            maxShield += SharedConfigManager.Instance.GameConfig.CoverSpotBotShieldBonus;
        }

        return maxShield;
    }

    public long GetMaxShield()
    {
        return GetMaxShield(IsInCover());
    }

    /// <summary>
    /// Claims the cover only if nobody holds it. Entering a CoverSpot rescales the shield
    /// proportionally to the larger cap: 60 of 100 becomes 60·250/100 = 150. Multiplying before
    /// dividing keeps integer precision, and ReleaseCover applies the inverse.
    /// </summary>
    public void EnterCover(LinkedTargetBase cover)
    {
        if (cover.HasNoTarget() == false)
            return;

        cover.SetTarget(this);
        CurrentCover = cover;

        EntityKind kind = EnumConverter.Parse<EntityKind>(CurrentCover.GetKindName());
        switch (kind)
        {
            case EntityKind.CoverSpot:
                Shield = Shield * GetMaxShield(true) / GetMaxShield(false);
                break;
        }

        // The bot snaps onto the cover and its waypoint follows, so a pending move does not carry
        // it off on the next UpdateState.
        Position = CurrentCover.Position;
        NextWaypoint = CurrentCover.Position;
    }

    public bool CanTarget(Entity target)
    {
        // A target is allowed unless the last action satisfied IsMoveAction; in that case only
        // last turn's targets pass.
        return !WasPreviousActionHeal() || IsInCurrentTargets(target);
    }

    /// <summary>
    /// Turns a selector into a number for conditions and variable actions. Variables, team slot
    /// scores, time in seconds and parsed constants each map to their own kinds, and unlisted kinds
    /// count the supplied targets, 0 for null or empty.
    /// </summary>
    private int GetTargetValue(TargetSelection selection, List<Entity> targets)
    {
        int slot;
        int value = 0;

        switch (selection.TargetType2)
        {
            case TargetSelection.TargetKind.Spell:
            case TargetSelection.TargetKind.Item:
            case TargetSelection.TargetKind.Ward:
            case TargetSelection.TargetKind.Creep:
            case TargetSelection.TargetKind.Boss:
                TryGetVariable(TargetSelection.GetFirstGroupSlot(selection.TargetType2), out value);
                return value;

            case TargetSelection.TargetKind.Summon:
            case TargetSelection.TargetKind.Clone:
            case TargetSelection.TargetKind.Totem:
            case TargetSelection.TargetKind.Pet:
            case TargetSelection.TargetKind.Mount:
                MatchController2.Instance.TryGetSlotScore(base.GetTeam(), TargetSelection.GetSecondGroupSlot(selection.TargetType2), out value);
                return value;

            case TargetSelection.TargetKind.Wall:
            case TargetSelection.TargetKind.Turret:
                // Wall reads the bot's own team slot, Turret reads the mirrored slot.
                slot = selection.TargetType2 != TargetSelection.TargetKind.Wall ? MatchController2.Instance.MirrorSlot(base.GetTeam()) : base.GetTeam();
                return MatchController2.Instance.GetSlotScore(slot);

            // Camp starts from the own slot and Shrine from the mirrored one; the result is the
            // lead over the opposite slot, floored at 0. Example: 7 against 4 gives 3, and 2
            // against 5 gives 0.
            case TargetSelection.TargetKind.Camp:
            case TargetSelection.TargetKind.Shrine:
                slot = selection.TargetType2 != TargetSelection.TargetKind.Camp ? MatchController2.Instance.MirrorSlot(base.GetTeam()) : base.GetTeam();
                int ownScore = MatchController2.Instance.GetSlotScore(slot);
                int otherScore = MatchController2.Instance.GetSlotScore(MatchController2.Instance.MirrorSlot(slot));
                return UnityEngine.Mathf.Max(0, ownScore - otherScore);

            case TargetSelection.TargetKind.Tower:
                // Whole seconds left before the mission timeout, truncated: timeout 180000 at time
                // 45500 gives 134.
                long timeout = MatchController2.Instance.CurrentSetup.GetMissionTimeout();
                return (int)((timeout - MatchController2.Instance.GetCurrentTime()) / 1000L);

            case TargetSelection.TargetKind.Unit:
                return (int)(MatchController2.Instance.GetCurrentTime() / 1000L);

            case TargetSelection.TargetKind.Manual:
                // An unparsable CustomValue gives 0, because int.TryParse sets its output to 0 on
                // failure.
                int parsed = 0;
                int.TryParse(selection.CustomValue, out parsed);
                return parsed;

            case TargetSelection.TargetKind.Structure:
                return 0;

            case TargetSelection.TargetKind.Object:
                return 1;

            default:
                return CollectionUtil.IsNullOrEmpty(targets) ? 0 : targets.Count;
        }
    }

    public void CarryResource(TeamSetupNode resource)
    {
        // Only takes a resource nobody is already pending on; it then marks this bot as pending
        // and refreshes the screen.
        if (!resource.HasNoPendingTarget())
        {
            return;
        }

        resource.SetPendingTarget(this);
        carriedResource = resource;
        MatchController2.Instance.RefreshScreen();
        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_BotCatchResource, true);
    }

    public void SetVariable(int variable, int value)
    {
        ListUtility.EnsureCreated(ref variables, null);
        CollectionUtil.SetValue(variables, variable, value);
    }

    /// <summary>
    /// Outside GJNJOJBINJA this is 0. While aiming it is the fraction of aim time spent: duration
    /// 1000 with 250 left gives 0.75. After shots start it is the share of bullets still to fire: 1
    /// of 4 fired gives 0.75.
    /// </summary>
    public float GetChargeProgress()
    {
        if (!IsCapturing())
        {
            return 0f;
        }

        if (shotsFired == 0)
        {
            float remaining = nextShotTime - MatchController2.Instance.GetCurrentTime();
            float duration = botClass.AttackAimingDuration;
            return (duration - remaining) / duration;
        }

        return (float)(botClass.AttackBulletCount - shotsFired) / (float)botClass.AttackBulletCount;
    }

    /// <summary>
    /// ActionIndex must point at a live record. PreTurn clears the records and SelectAction
    /// rebuilds them before the selected index is stored.
    /// </summary>
    public AINode.NodeVisibility GetCurrentActionResult()
    {
        ListUtility.EnsureCreated(ref actionRecords, null);
        return actionRecords[ActionIndex].Result;
    }

    public bool IsInCover()
    {
        // Only a CoverSpot counts, so other LinkedTargetBase kinds held as cover do not change the
        // shield cap.
        return HasCover() && CurrentCover is CoverSpot;
    }

    public long GetMaxHealth()
    {
        return botClass.Health;
    }

    /// <summary>
    /// Updates the bot info when entering a hotspot
    /// </summary>
    public void EnterCoverOnEntry(LinkedTargetBase cover)
    {
        if (cover.HasNoTarget() == false)
            return;

        cover.SetTarget(this);
        CurrentCover = cover;

        EntityKind kind = EnumConverter.Parse<EntityKind>(CurrentCover.GetKindName());
        switch (kind)
        {
            case EntityKind.Resource:
                Shield = Shield * GetMaxShield(true) / GetMaxShield(false);
                break;
        }

        Position = CurrentCover.Position;
        NextWaypoint = CurrentCover.Position;
    }

    public void SetBehaviourTree(AiBehaviorTree tree)
    {
        // Records from the old tree are dropped so its node ids cannot match nodes of the new one.
        ActiveTree = tree;
        ClearActionRecords();
        CurrentAction = null;
    }

    /// <summary>
    /// Maps a range tier from Zero to Two to the class precision for that tier; any other tier
    /// gives 0.
    /// </summary>
    public long GetTierBonus(MatchController2.OrdinalKind range)
    {
        switch (range)
        {
            case MatchController2.OrdinalKind.Zero:
                return botClass.ShortRangeAttackPrecision;
            case MatchController2.OrdinalKind.One:
                return botClass.MediumRangeAttackPrecision;
            case MatchController2.OrdinalKind.Two:
                return botClass.LongRangeAttackPrecision;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Reads the same per-tier precision values as GetTierBonus, with 1 instead of 0 for other
    /// tiers.
    /// </summary>
    public long GetDamageMultiplier(MatchController2.OrdinalKind range)
    {
        switch (range)
        {
            case MatchController2.OrdinalKind.Zero:
                return botClass.ShortRangeAttackPrecision;
            case MatchController2.OrdinalKind.One:
                return botClass.MediumRangeAttackPrecision;
            case MatchController2.OrdinalKind.Two:
                return botClass.LongRangeAttackPrecision;
            default:
                return 1;
        }
    }

    /// <summary>
    /// The path alternates trees and nodes. Each pair is looked up with the previous match's record
    /// index as parent, and the index of the last pair is returned. Example: [T1, N4, T2, N7] finds
    /// (-1, T1, N4) at index 3, then (3, T2, N7).
    /// </summary>
    private bool FindRecordInPath(List<IAIReference> path, ref int index, int position = 0, int parentIndex = -1)
    {
        if (CollectionUtil.IsNullOrEmpty(path))
        {
            return false;
        }

        if (CollectionUtil.IsNullOrEmpty(actionRecords))
        {
            return false;
        }

        AiBehaviorTree tree = path[position] as AiBehaviorTree;
        AINode node = path[position + 1] as AINode;
        int recordIndex = -1;

        if (FindRecord(parentIndex, tree, node, ref recordIndex))
        {
            int nextPosition = position + 2;

            if (nextPosition > path.Count - 1)
            {
                index = recordIndex;
                return true;
            }

            return FindRecordInPath(path, ref index, nextPosition, recordIndex);
        }

        return false;
    }

    /// <summary>
    /// If the path cannot be resolved, pathIndex stays -1 and the node is looked up as a root-level
    /// record.
    /// </summary>
    private bool FindRecord(List<IAIReference> path, AiBehaviorTree tree, AINode node, ref int index)
    {
        int pathIndex = -1;
        FindRecordInPath(path, ref pathIndex, 0, -1);
        return FindRecord(pathIndex, tree, node, ref index);
    }

    /// <summary>
    /// Tries the dictionary hint first and trusts it only when the stored record's parent, tree and
    /// node match. Otherwise it scans the whole list, so stale or shared keys still resolve
    /// correctly.
    /// </summary>
    private bool FindRecord(int parentIndex, AiBehaviorTree tree, AINode node, ref int index)
    {
        if (CollectionUtil.IsNullOrEmpty(actionRecords))
        {
            return false;
        }

        int key = GetRecordKey(parentIndex, tree, node);

        if (actionRecordIndex.TryGetValue(key, out index))
        {
            ActionRecord cached = actionRecords[index];

            if (cached.ParentIndex == parentIndex && cached.BotId == tree.ID && cached.ActionId == node.NodeId)
            {
                return true;
            }
        }

        index = 0;
        while (index < actionRecords.Count)
        {
            ActionRecord record = actionRecords[index];

            if (record.ParentIndex == parentIndex && record.BotId == tree.ID && record.ActionId == node.NodeId)
            {
                return true;
            }

            index = index + 1;
        }

        return false;
    }

    public void OnTrapTriggered(DominationBase dominationBase)
    {
        MatchController2.Instance.RefreshScreen();
    }

    public bool WasPreviousActionCapture()
    {
        return previousAction != null && previousAction.Action2 == AINode.ActionKind.GJNJOJBINJA;
    }

    /// <summary>
    /// True when the last completed action was GJNJOJBINJA and the given bot was among that turn's
    /// targets.
    /// </summary>
    public bool WasPreviousActionCapture(Bot target)
    {
        return WasPreviousActionCapture() && IsInCurrentTargets((Entity)target);
    }

    public void ComputeNextWaypoint(ColorPalette.Vector3L destination, long range = 0)
    {
        // Advances at most one tick at the current speed from GetActionValue and stops within
        // range of the destination.
        NextWaypoint = Position.MoveTowards(destination, GetActionValue(), MatchController2.Instance.GetTickDuration(), range);
    }

    public bool WasPreviousActionHeal()
    {
        return previousAction != null && previousAction.IsMoveAction();
    }

    public bool WasPreviousActionAttack()
    {
        return previousAction != null && previousAction.IsDefaultAction();
    }

    /// <summary>
    /// Resets the bot values when entering a cover, where the values
    /// were mutated when the bot entered it
    /// </summary>
    public void EnterCoverCompact(LinkedTargetBase cover)
    {
        if (cover.HasNoTarget() == false)
            return;

        cover.SetTarget(this);
        CurrentCover = cover;

        EntityKind kind = EnumConverter.Parse<EntityKind>(CurrentCover.GetKindName());
        switch (kind)
        {
            case EntityKind.HealthPack:
                Shield = Shield * GetMaxShield(false) / GetMaxShield(false);
                break;
        }

        Position = CurrentCover.Position;
        NextWaypoint = CurrentCover.Position;
    }

    /// <summary>
    /// Collapsed doubles as "not recorded yet", which SelectAction reads as "still to evaluate".
    /// </summary>
    private AINode.NodeVisibility GetRecordedResult(int parentIndex, AiBehaviorTree tree, AINode node)
    {
        AINode.NodeVisibility result = AINode.NodeVisibility.Collapsed;
        int index = -1;

        if (FindRecord(parentIndex, tree, node, ref index))
        {
            result = actionRecords[index].Result;
        }

        return result;
    }

    /// <summary>
    /// Resolves the parent through the tree/node path first, then reads that node's record;
    /// Collapsed when either step fails.
    /// </summary>
    public AINode.NodeVisibility FindActionResult(List<IAIReference> path, AiBehaviorTree tree, AINode node, int position = 0, int parentIndex = -1)
    {
        AINode.NodeVisibility result = AINode.NodeVisibility.Collapsed;
        int index = -1;

        if (FindRecord(path, tree, node, ref index))
        {
            result = actionRecords[index].Result;
        }

        return result;
    }

    public void RemoveTargetsFromList(int group, List<Entity> entities)
    {
        List<Entity> groupTargets = GetGroupTargets(group);

        for (int i = 0; i < entities.Count; i++)
        {
            Entity entity = entities[i];
            groupTargets.Remove(entity);
        }
    }

    /// <summary>
    /// AddUnique keeps each entity once per group, so repeated add actions do not create
    /// duplicates; clear empties the group first.
    /// </summary>
    public void AddTargetsToList(int group, List<Entity> entities, bool clear = false)
    {
        List<Entity> groupTargets = GetGroupTargets(group);

        if (clear)
        {
            groupTargets.Clear();
        }

        for (int i = 0; i < entities.Count; i++)
        {
            Entity entity = entities[i];
            CollectionUtil.AddUnique(groupTargets, entity, null);
        }
    }

    public bool HasCarriedResource()
    {
        return carriedResource != null;
    }

    protected override void Cleanup(bool disposing)
    {
        // Runs only once, on the first disposing call, dropping references and emptying owned
        // collections so a disposed bot holds no match state.
        if (disposing && !base.IsDisposed())
        {
            carriedResource = null;
            CurrentCover = null;
            previousAction = null;
            previousTargets = null;
            botClass = null;
            ActionIndex = -1;
            CurrentAction = null;
            CurrentTargets = null;
            PrimaryTarget = null;
            ActiveTree = null;

            if (nodeTargets != null)
            {
                nodeTargets.Clear();
                nodeTargets = null;
            }

            if (categoryFilters != null)
            {
                categoryFilters.Clear();
                categoryFilters = null;
            }

            if (actionRecords != null)
            {
                actionRecords.Clear();
                actionRecords = null;
            }

            if (targetsByGroup != null)
            {
                targetsByGroup.Clear();
                targetsByGroup = null;
            }

            if (variables != null)
            {
                variables.Clear();
                variables = null;
            }
        }

        base.Cleanup(disposing);
    }

    public bool IsCapturing()
    {
        return CurrentAction != null && CurrentAction.Action2 == AINode.ActionKind.GJNJOJBINJA;
    }

    public bool IsCarryActionActive()
    {
        return CurrentAction != null && CurrentAction.Action2 == AINode.ActionKind.DDHFLHPNPME;
    }

    /// <summary>
    /// step counts completed stages, so a wrapped ArgumentOutOfRangeException reports how far the
    /// action got along with the node and target count. The original exception is kept as the inner
    /// one.
    /// </summary>
    private void ExecuteAction(AINode actionNode, List<Entity> actionTargets)
    {
        int step = 0;

        try
        {
            if (actionNode.ActionRequiresTarget() && CollectionUtil.IsNullOrEmpty(actionTargets))
            {
                return;
            }

            step++; //1

            // Starting any special action leaves the current cover, except CILPKBKIEPG aimed at
            // the cover the bot already holds. Releasing restores the shield scaling.
            if (actionNode.IsSpecialAction() && HasCover())
            {
                if (
                    actionNode.Action2 != AINode.ActionKind.CILPKBKIEPG ||
                    !IsCurrentCover(PrimaryTarget as LinkedTargetBase))
                {
                    ReleaseCover();
                }
            }

            step++; //2

            Entity firstTarget = CollectionUtil.IsNullOrEmpty(actionTargets) ? null : actionTargets[0];
            int targetCount = CollectionUtil.IsNullOrEmpty(actionTargets) ? 0 : actionTargets.Count;
            Bot targetBot = firstTarget as Bot;

            step++; //3

            switch (actionNode.Action2)
            {
                case AINode.ActionKind.CBHMODKHDHE: // Move to barycenter of all targets
                    {
                        ColorPalette.Vector3L center = ColorPalette.Vector3L.zero;

                        for (int i = 0; i < targetCount; i++)
                        {
                            Entity target = actionTargets[i];
                            center = ColorPalette.Vector3L.Add(center, target.Position);
                        }

                        // Integer average of the target positions, then a move within the action's
                        // range of it.
                        center = center.DivideBy(targetCount);
                        MoveTo(center, GetActionRange(actionNode));
                        break;
                    }

                case AINode.ActionKind.MICGBJPECDM: // Move away from barycenter of all targets
                    {
                        ColorPalette.Vector3L center = ColorPalette.Vector3L.zero;

                        for (int i = 0; i < targetCount; i++)
                        {
                            Entity target = actionTargets[i];
                            center = ColorPalette.Vector3L.Add(center, target.Position);
                        }

                        center = center.DivideBy(targetCount);

                        // Moves away from the centre by ten times the move speed along the unit
                        // offset. Example: offset (300,0,0) at speed 50 gives 300·50·10/300 = 500,
                        // so the destination is Position − (500,0,0). When on the centre, it backs
                        // off ten forward vectors.
                        ColorPalette.Vector3L offset = ColorPalette.Vector3L.Subtract(center, Position);
                        ColorPalette.Vector3L destination = Position;

                        if (offset.SqrMagnitude() > 0)
                        {
                            destination = ColorPalette.Vector3L.Subtract(destination, ColorPalette.Vector3L.Divide(ColorPalette.Vector3L.Multiply(ColorPalette.Vector3L.Multiply(offset, GetActionValue()), 10), offset.Magnitude()));
                        }
                        else
                        {
                            destination = ColorPalette.Vector3L.Subtract(destination, ColorPalette.Vector3L.Multiply(10, GetForward()));
                        }

                        MoveTo(destination, GetActionRange(actionNode));

                        break;
                    }

                case AINode.ActionKind.DDHFLHPNPME: // Grab a resource
                case AINode.ActionKind.OMAKLIAEFFN: // Move toward the base
                case AINode.ActionKind.CILPKBKIEPG: // Move to a hotspot
                case AINode.ActionKind.KCFFFLBMMAP: // Grab an item
                case AINode.ActionKind.KKHPOJIDFNN: // Capture a base
                    // These kinds move to the first target's position within the range from
                    // GetActionRange; the arrival effect itself happens in UpdateState.
                    if (firstTarget == null)
                    {
                        return;
                    }

                    MoveTo(firstTarget.Position, GetActionRange(actionNode));

                    if (actionNode.Action2 == AINode.ActionKind.DDHFLHPNPME && HasCarriedResource())
                    {
                        TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_BotTryCatchWhileCarryingResource, false);
                    }

                    break;

                case AINode.ActionKind.GJNJOJBINJA: // Shoot
                    {
                        if (targetBot == null)
                        {
                            return;
                        }

                        // Aiming restarts whenever the previous action was not GJNJOJBINJA or the
                        // primary target was not among last turn's targets. Example with
                        // AttackBulletCount 3: aim, fire, wait, fire, wait, fire, then aim again.
                        if (previousAction == null || previousAction.Action2 != AINode.ActionKind.GJNJOJBINJA || IsInCurrentTargets(PrimaryTarget) == false)
                        {
                            nextShotTime = MatchController2.Instance.GetCurrentTime() + botClass.AttackAimingDuration;
                            shotsFired = 0;
                            MatchController2.Instance.RefreshScreen();
                        } else {
                            // ExecuteAction runs every late update, so nextShotTime spaces the
                            // bullets in game time rather than per call.
                            if (MatchController2.Instance.GetCurrentTime() >= nextShotTime)
                            {
                                FireAtTarget(targetBot);
                                shotsFired++;

                                if (shotsFired < botClass.AttackBulletCount)
                                {
                                    nextShotTime = MatchController2.Instance.GetCurrentTime() + botClass.AttackBulletDuration;
                                }
                                else
                                {
                                    shotsFired = 0;
                                    nextShotTime = MatchController2.Instance.GetCurrentTime() + botClass.AttackAimingDuration;
                                }
                            }
                        }

                        break;
                    }

                case AINode.ActionKind.NDFOLCDIAOO: // Do nothing
                    break;

                case AINode.ActionKind.LPCNGJAOMEN: // Release the resource being carried
                    ReleaseCarriedResource();
                    break;

                case AINode.ActionKind.DPFEPPAOEKM:
                case AINode.ActionKind.OOOAHGODDCC:
                case AINode.ActionKind.LJBGKIHFIBM:
                case AINode.ActionKind.MOACHFBIMEA:
                case AINode.ActionKind.BNCJGHPMICM:
                    AddTargetsToList(AINode.GetActionWeight(actionNode.Action2), actionTargets, false);
                    break;

                case AINode.ActionKind.JLMKJKLMBDG:
                case AINode.ActionKind.KDAAKHNHGKP:
                case AINode.ActionKind.EBOGLLIKPIH:
                case AINode.ActionKind.APONPKJNOFC:
                case AINode.ActionKind.NEMMEKELGBN:
                    RemoveTargetsFromList(AINode.GetActionWeight(actionNode.Action2), actionTargets);
                    break;

                case AINode.ActionKind.FIFDFFEJHOH:
                case AINode.ActionKind.MHJEEKOPDEG:
                case AINode.ActionKind.CKEEECPNGLC:
                case AINode.ActionKind.OKHKBPHEFAE:
                case AINode.ActionKind.JCJCLKAFIMA:
                    MatchController2.Instance.AddUnitsToGroup(GetTeam(), AINode.GetActionCategory(actionNode.Action2), actionTargets, false);

                    break;

                case AINode.ActionKind.AENPGEONAFA:
                case AINode.ActionKind.PFLDFLEJLOE:
                case AINode.ActionKind.DOACMHBMBCO:
                case AINode.ActionKind.JPDEJEGMKHI:
                case AINode.ActionKind.MEHPJEPLMGE:
                    MatchController2.Instance.RemoveUnitsFromGroup(GetTeam(), AINode.GetActionCategory(actionNode.Action2), actionTargets);

                    break;

                case AINode.ActionKind.KEEICPGNBKD:
                case AINode.ActionKind.INPGBNGHICI:
                case AINode.ActionKind.FNBOJHEKBIM:
                case AINode.ActionKind.DBABGLJCFAG:
                case AINode.ActionKind.EHAMHIBGIIO:
                    // These groups set, add to or subtract from a variable by the selector's
                    // value, e.g. a value of 4 in the subtracting group lowers the variable by 4.
                    SetVariable(AINode.GetActionGroup(actionNode.Action2), GetTargetValue(actionNode.TargetNode, actionTargets));
                    break;

                case AINode.ActionKind.EFPNILFFKOL:
                case AINode.ActionKind.HHNMKEOJGGJ:
                case AINode.ActionKind.JOFOMBGLEDG:
                case AINode.ActionKind.KGGBMANFNEE:
                case AINode.ActionKind.ICIIOCHIEKN:
                    IncrementVariable(AINode.GetActionGroup(actionNode.Action2), GetTargetValue(actionNode.TargetNode, actionTargets));
                    break;

                case AINode.ActionKind.AJACPBOMKLK:
                case AINode.ActionKind.KDJIPDGKLIO:
                case AINode.ActionKind.MIMFLHDFCLB:
                case AINode.ActionKind.EINCMHJFENC:
                case AINode.ActionKind.OKFBMKMHBKE:
                    IncrementVariable(AINode.GetActionGroup(actionNode.Action2), -GetTargetValue(actionNode.TargetNode, actionTargets));
                    break;

                case AINode.ActionKind.GAJEIKHBPCJ:
                case AINode.ActionKind.EFAPPJGIAGB:
                case AINode.ActionKind.BIGEJCHPBJE:
                case AINode.ActionKind.KLJMJPHECNG:
                case AINode.ActionKind.CJADJNACEBB:
                    // Team slot scores follow the same set, add and subtract pattern, keyed by the
                    // action's weight class.
                    MatchController2.Instance.SetSlotScore(GetTeam(), AINode.GetActionWeightClass(actionNode.Action2), GetTargetValue(actionNode.TargetNode, actionTargets));
                    break;

                case AINode.ActionKind.FAAGENNAOAJ:
                case AINode.ActionKind.BCCPNFEPBHK:
                case AINode.ActionKind.HMFHJEIIAIA:
                case AINode.ActionKind.KLIKBANIGCK:
                case AINode.ActionKind.HJGAFEBLDGF:
                    MatchController2.Instance.AddSlotScore(GetTeam(), AINode.GetActionWeightClass(actionNode.Action2), GetTargetValue(actionNode.TargetNode, actionTargets));
                    break;

                case AINode.ActionKind.LHFAEEAEMKH:
                case AINode.ActionKind.BJDPKGPGCAA:
                case AINode.ActionKind.KLPLFFOKBCG:
                case AINode.ActionKind.LKGAIGLEOHD:
                case AINode.ActionKind.APIBJEJKNFP:
                    MatchController2.Instance.AddSlotScore(GetTeam(), AINode.GetActionWeightClass(actionNode.Action2), -GetTargetValue(actionNode.TargetNode, actionTargets));
                    break;

                default:
                    break;
            }

            step++; //4

            // Clears any forced destination once the action has run.
            if (ColorPalette.Vector3L.AreNotEqual(forcedDestination, ColorPalette.Vector3L.impossible))
            {
                forcedDestination = ColorPalette.Vector3L.impossible;
            }

            step++; //5
        }
        catch (ArgumentOutOfRangeException ex)
        {
            throw new ArgumentOutOfRangeException(string.Format(
                "Bot.ExecuteAction > step={0} actionNode={1} actionTargets={2}",
                step,
                actionNode == null ? "NULL" : actionNode.ToString(),
                actionTargets == null ? "NULL" : string.Format("Count={0}", actionTargets.Count)
            ), ex);
        }
    }

    public bool IsPreviousAttackTarget(Entity target)
    {
        return WasPreviousActionAttack() && IsInCurrentTargets(target);
    }

    public bool IsInCurrentTargets(Entity target)
    {
        return previousTargets.Contains(target);
    }

    /// <summary>
    /// Reuses the index of an existing record for the same parent, tree and node, and overwrites it
    /// in place. This keeps ParentIndex links from child records valid when a Ready node replaces
    /// its Collapsed placeholder.
    /// </summary>
    private int RecordAction(int parentIndex, AiBehaviorTree tree, AINode node, AINode.NodeVisibility result)
    {
        ListUtility.EnsureCreated(ref actionRecords, null);
        ListUtility.EnsureCreated(ref actionRecordIndex, null);

        ActionRecord record = new ActionRecord()
        {
            BotId = tree.ID,
            ActionId = node.NodeId,
            Result = result,
            ParentIndex = parentIndex,
        };

        int index = -1;
        if (FindRecord(parentIndex, tree, node, ref index))
        {
            actionRecords[index] = record;
        } else {
            actionRecords.Add(record);
            index = actionRecords.Count - 1;
        }

        // Update map
        int key = GetRecordKey(parentIndex, tree, node);
        int existingIndex;
        // The map is written only when the key is new or points elsewhere, so a key shared by two
        // triples keeps pointing at the last one written.
        if (actionRecordIndex.TryGetValue(key, out existingIndex) == false || existingIndex != index)
        {
            actionRecordIndex[key] = index;
        }

        return index;
    }

    /// <summary>
    /// Builds the candidate set from the target kind, then applies the selector's filters category
    /// by category in config order, stopping as soon as the list is empty. Ally drops the bot
    /// itself, and kinds without a case yield nothing.
    /// </summary>
    private void CollectTargets(TargetSelection selection, ref List<Entity> targets)
    {
        ListUtility.Reset(ref targets, null);

        switch (selection.TargetType2)
        {
            case TargetSelection.TargetKind.Player: { targets.Add(this); break; }
            case TargetSelection.TargetKind.Any: { MatchController2.Instance.GetAllEntities<Bot>(ref targets, true); break; }
            case TargetSelection.TargetKind.Ally: { MatchController2.Instance.GetTeamEntities<Bot>(GetTeam(), ref targets, true); targets.Remove(this); break; }
            case TargetSelection.TargetKind.Enemy: { MatchController2.Instance.GetEnemyEntities<Bot>(GetTeam(), ref targets); break; }
            case TargetSelection.TargetKind.Hero: { MatchController2.Instance.GetAllEntities<TeamSetupNode>(ref targets, true); break; }
            case TargetSelection.TargetKind.Zone: { MatchController2.Instance.GetAllEntities<HealthPackItem>(ref targets, true); break; }
            case TargetSelection.TargetKind.Other: { MatchController2.Instance.GetAllEntities<DominationBase>(ref targets, true); break; }
            case TargetSelection.TargetKind.Building: { MatchController2.Instance.GetTeamEntities<DominationBase>(GetTeam(), ref targets, true); break; }
            case TargetSelection.TargetKind.Vehicle: { MatchController2.Instance.GetEnemyEntities<DominationBase>(GetTeam(), ref targets); break; }
            case TargetSelection.TargetKind.Area: { MatchController2.Instance.GetTeamEntities<DominationBase>(0, ref targets, true); break; }
            case TargetSelection.TargetKind.Minion: { MatchController2.Instance.GetAllEntities<CoverSpot>(ref targets, true); break; }
        }

        if (CollectionUtil.IsNullOrEmpty(targets))
            return;

        // remainingFilters starts as the selector's filters; each filter is moved into at most one
        // category and never reused.
        ListUtility.Reset(ref remainingFilters, selection.Filters2);

        for (int i = 0; i < SharedConfigManager.Instance.GameConfig.TargetFilterCategoryConfigs.Length; i++)
        {
            TargetSelection.FilterCategoryConfig categoryConfig = SharedConfigManager.Instance.GameConfig.TargetFilterCategoryConfigs[i];
            ListUtility.Reset(ref categoryFilters, null);

            for (int j = 0; j < categoryConfig.Filters.Length; j++)
            {
                TargetSelection.FilterKind filterKind = categoryConfig.Filters[j];

                // For each filter kind in the category, only the first matching filter is taken; a
                // second filter of the same kind stays in remainingFilters for a later category.
                // Filters whose kind appears in no category are never applied.
                for (int k = 0; k < remainingFilters.Count; k++)
                {
                    TargetFilter filter = remainingFilters[k];

                    if (filter.FilterKind != filterKind)
                        continue;

                    categoryFilters.Add(filter);
                    remainingFilters.RemoveAt(k);
                    k--;
                    break;
                }
            }

            if (CollectionUtil.IsNullOrEmpty(categoryFilters) == false)
            {
                // A positive category keeps a target if any of its filters pass (OR). Otherwise a
                // target must pass every filter (AND). A filter passes when its match differs from
                // its Inverted flag. Example: positive with filters A and B keeps a target
                // matching only B; negative drops it.
                bool hasPositiveFilter = selection.IsCategoryEnabled(categoryConfig.Category);

                for (int j = 0; j < targets.Count; j++)
                {
                    Entity target = targets[j];
                    bool keep = !hasPositiveFilter;

                    for (int k = 0; k < categoryFilters.Count; k++)
                    {
                        TargetFilter filter = categoryFilters[k];
                        bool matches = MatchesFilter(filter.FilterKind, target);

                        if (matches != filter.Inverted)
                        {
                            if (hasPositiveFilter == true)
                            {
                                keep = true;
                                break;
                            }
                        } else {
                            if (hasPositiveFilter == false)
                            {
                                keep = false;
                                break;
                            }
                        }
                    }

                    if (keep == false)
                    {
                        // j-- keeps the index on the element that slid into the removed slot.
                        targets.RemoveAt(j--);
                    }
                }
            }

            if (CollectionUtil.IsNullOrEmpty(targets))
            {
                return;
            }
        }
    }

    public override void PreTurn()
    {
        int step = 0;

        try
        {
            // step records how far the turn got, so a wrapped NullReferenceException reports it.
            base.PreTurn();
            step++; //1

            // Only get a new action at the bot's AI period
            if (MatchController2.Instance.GetCurrentTurn() == GetNextTurn())
            {
                ClearActionRecords();
                step++; //2

                ResetTargetCache();
                step++; //3

                ResetConditionCache();
                step++; //4

                evaluatedNodeCount = 0;

                int evaluatedActions = 0;

                if (ActiveTree != null)
                {
                    AINode rootNode = ActiveTree.FindRootNode();
                    step++; //5

                    BudgetExceeded = false;
                    AINode selectedAction;
                    int selectedIndex;

                    SelectAction(ActiveTree, rootNode, -1, out selectedIndex, out evaluatedActions, out selectedAction, ref selectedTargets, ref evaluatedNodeCount);
                    step++; //6

                    // CurrentAction is overwritten even when nothing is selected, so a failed pass
                    // leaves the bot idle. ActionIndex, CurrentTargets and PrimaryTarget change
                    // only on success.
                    CurrentAction = selectedAction;
                    if (selectedAction != null)
                    {
                        ActionIndex = selectedIndex;
                        CurrentTargets = selectedTargets;
                        PrimaryTarget = CollectionUtil.IsNullOrEmpty(CurrentTargets) ? null : CurrentTargets[0];
                    }
                    else
                    {
                        if (MatchController2.Instance.IsMatchOver == false && MatchController2.Instance.GameMode == MatchController2.GameMode2.Tutorial && GetTeam() == 1)
                        {
                            TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_BotHasNoValidAction, false);
                        }
                    }

                    step++; //7
                }

                PlanTick = MatchController2.Instance.GetCurrentTurn();
                MatchController2.Instance.RefreshIfSelected(this);
                step++; //8
            }
            step++; //9
        }
        catch (NullReferenceException ex)
        {
            throw new NullReferenceException(string.Format("Bot.PreTurn > step={0}",
            step), ex);
        }
    }

    /// <summary>
    /// Follows ParentIndex links from the given record toward the root and reports whether any
    /// record on the way belongs to the tree; -1 ends the walk.
    /// </summary>
    private bool IsTreeInPath(int recordIndex, AiBehaviorTree tree)
    {
        ListUtility.EnsureCreated(ref actionRecords, null);

        if (recordIndex < 0)
            return false;

        ActionRecord record = actionRecords[recordIndex];

        if (record.BotId == tree.ID)
            return true;

        return record.ParentIndex < 0 ? false : IsTreeInPath(record.ParentIndex, tree);
    }

    public void DropResourceOnTrap(DominationBase dominationBase)
    {
        // Clears the resource's pending holder and awards the base for the delivery; no drop time
        // is recorded, unlike ReleaseCarriedResource.
        if (HasCarriedResource() == false)
            return;

        carriedResource.ClearPendingTarget();
        carriedResource = null;

        dominationBase.AwardPointsForReset(this);
    }

    public void ScheduleRespawn(long delay)
    {
        long time = MatchController2.Instance.GetCurrentTime() + delay;
        BotSpawnPoint spawnPoint = MatchController2.Instance.FindEntity(spawnPointId) as BotSpawnPoint;

        spawnPoint.Setup(time, delay, turnOffset, base.GetSpawnPosition(), botClass, Context, ActiveTree);
    }

    public long GetHealthPercent()
    {
        // Truncated integer: 37 of 150 gives 24.
        return 100L * Health / GetMaxHealth();
    }

    public long GetShieldCap()
    {
        return GetMaxShield(IsInCover());
    }

    /// <summary>
    /// Health starts full and the shield starts at GetMaxShield, which already counts any cover
    /// held at that moment.
    /// </summary>
    public void Spawn(BotClass botClass, SkinPattern context)
    {
        this.botClass = botClass;
        SetWeaponName(this.botClass.Name);

        Model = BotModelManager.Instance.FindModelByKind(botClass);
        Context = context;

        Health = GetMaxHealth();
        SetShield(GetMaxShield());
    }

    /// <summary>
    /// Same as Spawn, but the model is looked up with FindModel instead of FindModelByKind.
    /// </summary>
    public void SpawnFromDefinition(BotClass botClass, SkinPattern context)
    {
        this.botClass = botClass;
        WeaponName = this.botClass.Name;

        Model = BotModelManager.Instance.FindModel(botClass);
        Context = context;

        Health = GetMaxHealth();
        Shield = GetMaxShield();
    }

    private bool IsCurrentCover(LinkedTargetBase cover)
    {
        // Reference comparison, so only the exact cover instance counts.
        return (object)CurrentCover == (object)cover;
    }

    public bool IsAttackTargetLocked(Entity target)
    {
        return WasPreviousActionAttack() && IsInCurrentTargets(target);
    }

    public void ReleaseCover()
    {
        if (!HasCover())
        {
            return;
        }

        // The kind is read before CurrentCover is cleared. Leaving a CoverSpot then scales the
        // shield back down: 150 of 250 returns to 150·100/250 = 60.
        EntityKind kind = EnumConverter.Parse<EntityKind>(CurrentCover.GetKindName());
        CurrentCover.ClearTarget();
        CurrentCover = null;

        if (kind == EntityKind.CoverSpot)
        {
            Shield = Shield * GetMaxShield(false) / GetMaxShield(true);
        }
    }

    public override void AppendState(StringBuilder builder)
    {
        base.AppendState(builder);
        // Appends tree id, action name, primary target type and id, health, shield and move
        // target; "?" stands in for anything missing.
        builder.AppendFormat("_ai{0}_ac{1}_tg{2}-{3}_hl{4}_sh{5}_md{6}", new object[]
        {
            ActiveTree == null ? "?" : ActiveTree.ID.ToString(),
            CurrentAction == null ? "?" : EnumConverter.ToName<AINode.ActionKind>(CurrentAction.Action2).ToString(),
            PrimaryTarget == null ? "?" : PrimaryTarget.GetTypeName(),
            PrimaryTarget == null ? "?" : PrimaryTarget.GetId().ToString(),
            Health.ToString(),
            Shield.ToString(),
            MoveTarget.ToString()
        });
    }

    /// <summary>
    /// Tests one filter against a candidate, mostly from this bot's point of view. Groups cover
    /// carry and cover state, distance tiers, the target's own distance to nearby objects, health
    /// and shield bands, weapon name, group membership, previous actions, team-wide lookups,
    /// comparisons with this bot, map side and team.
    /// </summary>
    private bool MatchesFilter(TargetSelection.FilterKind kind, Entity target)
    {
        CombatUnit unit = target as CombatUnit;
        Bot bot = target as Bot;
        LinkedTargetBase cover;
        long distance;
        TeamSetupNode squad;
        HealthPackItem platoon;
        Bot structure;
        DominationBase nearestBase;
        CoverSpot projectile;

        switch (kind)
        {
            case TargetSelection.FilterKind.Physical:
                return bot != null && bot.HasCarriedResource();
            case TargetSelection.FilterKind.Dance:
                return bot != null && bot.IsInCover();
            case TargetSelection.FilterKind.Chant:
                // The cover filters look at who holds a LinkedTargetBase: a teammate other than
                // this bot, this bot, the other team, or nobody.
                cover = target as LinkedTargetBase;
                return cover != null && !cover.HasNoTarget() && cover.Target.GetTeam() == GetTeam() && !((object)cover.Target == (object)this);
            case TargetSelection.FilterKind.Bribe:
                cover = target as LinkedTargetBase;
                return cover != null && !cover.HasNoTarget() && (object)cover.Target == (object)this;
            case TargetSelection.FilterKind.Tax:
                cover = target as LinkedTargetBase;
                return cover != null && !cover.HasNoTarget() && !(cover.Target.GetTeam() == GetTeam());
            case TargetSelection.FilterKind.Spy:
                cover = target as LinkedTargetBase;
                return cover != null && cover.HasNoTarget();
            case TargetSelection.FilterKind.Melee:
                return IsInShortRange(target);
            case TargetSelection.FilterKind.Ranged:
                return IsInMediumRange(target);
            case TargetSelection.FilterKind.Magic:
                return IsInLongRange(target);
            case TargetSelection.FilterKind.Freeze:
                return IsBeyondLongRange(target);
            // Fixed distance thresholds: Judge is within 1000, Pardon between 1000 and 2000,
            // Amnesty beyond 2000.
            case TargetSelection.FilterKind.Judge:
                return ColorPalette.Vector3L.CompareDistance(Position, target.Position, 1000) <= 0;
            case TargetSelection.FilterKind.Pardon:
                return ColorPalette.Vector3L.CompareDistance(Position, target.Position, 2000) <= 0 && ColorPalette.Vector3L.CompareDistance(Position, target.Position, 1000) > 0;
            case TargetSelection.FilterKind.Amnesty:
                return ColorPalette.Vector3L.CompareDistance(Position, target.Position, 2000) > 0;
            // These tiers use MatchController2.GetBotDistance on the target position against the
            // configured ranges, bounds inclusive on the upper side.
            case TargetSelection.FilterKind.Detect:
                distance = MatchController2.Instance.GetBotDistance(target.Position);
                return distance <= SharedConfigManager.Instance.GameConfig.ShortRange;
            case TargetSelection.FilterKind.Track:
                distance = MatchController2.Instance.GetBotDistance(target.Position);
                return distance > SharedConfigManager.Instance.GameConfig.ShortRange && !(distance > SharedConfigManager.Instance.GameConfig.MediumRange);
            case TargetSelection.FilterKind.Scout:
                distance = MatchController2.Instance.GetBotDistance(target.Position);
                return distance > SharedConfigManager.Instance.GameConfig.MediumRange && !(distance > SharedConfigManager.Instance.GameConfig.LongRange);
            case TargetSelection.FilterKind.Guard:
                distance = MatchController2.Instance.GetBotDistance(target.Position);
                return distance > SharedConfigManager.Instance.GameConfig.LongRange;
            // From here to Copy, distance is measured from the target's nearest object of each
            // kind to the target itself, not to this bot.
            case TargetSelection.FilterKind.Defend:
                squad = unit.FindNearestSquad();
                return squad != null && unit.IsInShortRange(squad);
            case TargetSelection.FilterKind.Assist:
                squad = unit.FindNearestSquad();
                return squad != null && unit.IsInMediumRange(squad);
            case TargetSelection.FilterKind.Rally:
                squad = unit.FindNearestSquad();
                return squad != null && unit.IsInLongRange(squad);
            case TargetSelection.FilterKind.Inspire:
                squad = unit.FindNearestSquad();
                return squad != null && unit.IsBeyondLongRange(squad);
            case TargetSelection.FilterKind.Weave:
                platoon = unit.FindNearestPlatoon();
                return platoon != null && unit.IsInShortRange(platoon);
            case TargetSelection.FilterKind.Sew:
                platoon = unit.FindNearestPlatoon();
                return platoon != null && unit.IsInMediumRange(platoon);
            case TargetSelection.FilterKind.Tan:
                platoon = unit.FindNearestPlatoon();
                return platoon != null && unit.IsInLongRange(platoon);
            case TargetSelection.FilterKind.Carve:
                platoon = unit.FindNearestPlatoon();
                return platoon != null && unit.IsBeyondLongRange(platoon);
            case TargetSelection.FilterKind.Command:
                structure = unit.FindNearestStructureAt(GetTeam(), this);
                return structure != null && unit.IsInShortRange(structure);
            case TargetSelection.FilterKind.Obey:
                structure = unit.FindNearestStructureAt(GetTeam(), this);
                return structure != null && unit.IsInMediumRange(structure);
            case TargetSelection.FilterKind.Follow:
                structure = unit.FindNearestStructureAt(GetTeam(), this);
                return structure != null && unit.IsInLongRange(structure);
            case TargetSelection.FilterKind.Lead:
                structure = unit.FindNearestStructureAt(GetTeam(), this);
                return structure != null && unit.IsBeyondLongRange(structure);
            case TargetSelection.FilterKind.Pack:
                structure = unit.FindNearestStructureByKey(GetTeam(), null);
                return structure != null && unit.IsInShortRange(structure);
            case TargetSelection.FilterKind.Swarm:
                structure = unit.FindNearestStructureByKey(GetTeam(), null);
                return structure != null && unit.IsInMediumRange(structure);
            case TargetSelection.FilterKind.Horde:
                structure = unit.FindNearestStructureByKey(GetTeam(), null);
                return structure != null && unit.IsInLongRange(structure);
            case TargetSelection.FilterKind.Legion:
                structure = unit.FindNearestStructureByKey(GetTeam(), null);
                return structure != null && unit.IsBeyondLongRange(structure);
            case TargetSelection.FilterKind.Siege:
                nearestBase = unit.FindNearestUnitAt(GetTeam(), null);
                return nearestBase != null && unit.IsInShortRange(nearestBase);
            case TargetSelection.FilterKind.Raid:
                nearestBase = unit.FindNearestUnitAt(GetTeam(), null);
                return nearestBase != null && unit.IsInMediumRange(nearestBase);
            case TargetSelection.FilterKind.Patrol:
                nearestBase = unit.FindNearestUnitAt(GetTeam(), null);
                return nearestBase != null && unit.IsInLongRange(nearestBase);
            case TargetSelection.FilterKind.Hunt:
                nearestBase = unit.FindNearestUnitAt(GetTeam(), null);
                return nearestBase != null && unit.IsBeyondLongRange(nearestBase);
            case TargetSelection.FilterKind.Chase:
                nearestBase = unit.FindNearestUnitByKey(GetTeam(), null);
                return nearestBase != null && unit.IsInShortRange(nearestBase);
            case TargetSelection.FilterKind.Flee:
                nearestBase = unit.FindNearestUnitByKey(GetTeam(), null);
                return nearestBase != null && unit.IsInMediumRange(nearestBase);
            case TargetSelection.FilterKind.Hide:
                nearestBase = unit.FindNearestUnitByKey(GetTeam(), null);
                return nearestBase != null && unit.IsInLongRange(nearestBase);
            case TargetSelection.FilterKind.Forage:
                nearestBase = unit.FindNearestUnitByKey(GetTeam(), null);
                return nearestBase != null && unit.IsBeyondLongRange(nearestBase);
            case TargetSelection.FilterKind.Pray:
                nearestBase = unit.FindNearestUnit(null);
                return nearestBase != null && unit.IsInShortRange(nearestBase);
            case TargetSelection.FilterKind.Preach:
                nearestBase = unit.FindNearestUnit(null);
                return nearestBase != null && unit.IsInMediumRange(nearestBase);
            case TargetSelection.FilterKind.Teach:
                nearestBase = unit.FindNearestUnit(null);
                return nearestBase != null && unit.IsInLongRange(nearestBase);
            case TargetSelection.FilterKind.Study:
                nearestBase = unit.FindNearestUnit(null);
                return nearestBase != null && unit.IsBeyondLongRange(nearestBase);
            case TargetSelection.FilterKind.Read:
                projectile = unit.FindNearestProjectile(null);
                return projectile != null && unit.IsInShortRange(projectile);
            case TargetSelection.FilterKind.Write:
                projectile = unit.FindNearestProjectile(null);
                return projectile != null && unit.IsInMediumRange(projectile);
            case TargetSelection.FilterKind.Scribe:
                projectile = unit.FindNearestProjectile(null);
                return projectile != null && unit.IsInLongRange(projectile);
            case TargetSelection.FilterKind.Copy:
                projectile = unit.FindNearestProjectile(null);
                return projectile != null && unit.IsBeyondLongRange(projectile);
            // Health bands of the target. Slow excludes full health, so Brew alone covers full
            // health.
            case TargetSelection.FilterKind.Heal:
                return bot != null && bot.IsHealthCritical();
            case TargetSelection.FilterKind.Shield:
                return bot != null && bot.IsHealthLow();
            case TargetSelection.FilterKind.Stun:
                return bot != null && bot.IsHealthMedium();
            case TargetSelection.FilterKind.Slow:
                return bot != null && bot.IsHealthHigh() && bot.Health < bot.GetMaxHealth();
            case TargetSelection.FilterKind.Brew:
                return bot != null && !(bot.Health < bot.GetMaxHealth());
            // Silence requires some shield left, so an empty shield matches Cook rather than
            // Silence.
            case TargetSelection.FilterKind.Silence:
                return bot != null && bot.Shield > 0 && bot.IsShieldCritical();
            case TargetSelection.FilterKind.Fear:
                return bot != null && bot.IsShieldLow();
            case TargetSelection.FilterKind.Charm:
                return bot != null && bot.IsShieldMedium();
            case TargetSelection.FilterKind.Sleep:
                return bot != null && bot.IsShieldHigh() && bot.Shield < bot.GetMaxShield();
            case TargetSelection.FilterKind.Cook:
                return bot != null && !(bot.Shield > 0);
            case TargetSelection.FilterKind.Bake:
                return bot != null && !(bot.Shield < bot.GetMaxShield());
            case TargetSelection.FilterKind.Shock:
                return bot != null && bot.WeaponName == "Assault";
            case TargetSelection.FilterKind.Bleed:
                return bot != null && bot.WeaponName == "Shotgun";
            case TargetSelection.FilterKind.Curse:
                return bot != null && bot.WeaponName == "MachineGun";
            case TargetSelection.FilterKind.Bless:
                return bot != null && bot.WeaponName == "Sniper";
            // Membership of the target in this bot's group lists, or in the team's match slots, as
            // set by ExecuteAction.
            case TargetSelection.FilterKind.Haste:
            case TargetSelection.FilterKind.Rage:
            case TargetSelection.FilterKind.Focus:
            case TargetSelection.FilterKind.Regen:
            case TargetSelection.FilterKind.Invisible:
                return IsInActionTargets(AINode.GetFilterWeight(kind), target);
            case TargetSelection.FilterKind.Taunt:
            case TargetSelection.FilterKind.Knockback:
            case TargetSelection.FilterKind.Pull:
            case TargetSelection.FilterKind.Dash:
            case TargetSelection.FilterKind.Teleport:
                return MatchController2.Instance.HasUnitInSlot(GetTeam(), AINode.GetFilterCategory(kind), target);
            // From here the filters ask about the target bot's last completed turn, comparing its
            // previous action and targets with this bot, its team, or neutral objects.
            case TargetSelection.FilterKind.Chain:
                return bot != null && bot.WasPreviousActionCapture(this);
            case TargetSelection.FilterKind.Pierce:
                return bot != null && bot.WasPreviousActionCapture() && bot.IsInCurrentTargets<Bot>(GetTeam(), true, this);
            case TargetSelection.FilterKind.Craft:
                return bot != null && bot.WasPreviousActionCapture() && bot.IsInCurrentTargets<Bot>(GetTeam(), false, null);
            case TargetSelection.FilterKind.Orb:
                return bot != null && bot.IsPreviousAttackTarget(this);
            case TargetSelection.FilterKind.Pulse:
                return bot != null && bot.WasPreviousActionAttack() && bot.IsInCurrentTargets<Bot>(GetTeam(), true, this);
            case TargetSelection.FilterKind.Repair:
                return bot != null && bot.WasPreviousActionAttack() && bot.IsInCurrentTargets<Bot>(GetTeam(), false, null);
            case TargetSelection.FilterKind.Nova:
                return bot != null && bot.WasPreviousActionAttack() && bot.IsInCurrentTargets<TeamSetupNode>(0, true, null);
            case TargetSelection.FilterKind.Paint:
                return bot != null && bot.WasPreviousActionAttack() && bot.IsInCurrentTargets<HealthPackItem>(0, true, null);
            case TargetSelection.FilterKind.Trap:
                return bot != null && bot.WasPreviousActionAttack() && bot.IsInCurrentTargets<DominationBase>(GetTeam(), true, null);
            case TargetSelection.FilterKind.Link:
                return bot != null && bot.WasPreviousActionAttack() && bot.IsInCurrentTargets<DominationBase>(GetTeam(), false, null);
            case TargetSelection.FilterKind.Trade:
                return bot != null && bot.WasPreviousActionAttack() && bot.IsInCurrentTargets<DominationBase>(0, true, null);
            case TargetSelection.FilterKind.Bank:
                return bot != null && bot.WasPreviousActionAttack() && bot.IsInCurrentTargets<CoverSpot>(0, true, null);
            case TargetSelection.FilterKind.Mark:
                return bot != null && bot.IsAssignedTarget(this);
            case TargetSelection.FilterKind.Totem:
                return bot != null && bot.WasPreviousActionHeal() && bot.IsInCurrentTargets<Bot>(GetTeam(), true, this);
            case TargetSelection.FilterKind.Trample:
                return bot != null && bot.WasPreviousActionHeal() && bot.IsInCurrentTargets<Bot>(GetTeam(), false, null);
            case TargetSelection.FilterKind.Recycle:
                return bot != null && bot.WasPreviousActionHeal() && bot.IsInCurrentTargets<TeamSetupNode>(0, true, null);
            case TargetSelection.FilterKind.Sing:
                return bot != null && bot.WasPreviousActionHeal() && bot.IsInCurrentTargets<HealthPackItem>(0, true, null);
            case TargetSelection.FilterKind.Salvage:
                return bot != null && bot.WasPreviousActionHeal() && bot.IsInCurrentTargets<DominationBase>(GetTeam(), true, null);
            case TargetSelection.FilterKind.Gather:
                return bot != null && bot.WasPreviousActionHeal() && bot.IsInCurrentTargets<DominationBase>(GetTeam(), false, null);
            case TargetSelection.FilterKind.Barter:
                return bot != null && bot.WasPreviousActionHeal() && bot.IsInCurrentTargets<DominationBase>(0, true, null);
            case TargetSelection.FilterKind.Vault:
                return bot != null && bot.WasPreviousActionHeal() && bot.IsInCurrentTargets<CoverSpot>(0, true, null);
            // Flank passes for any non-bot, and for bots whose last action was none of the three
            // checked kinds.
            case TargetSelection.FilterKind.Flank:
                return !(bot != null && (bot.WasPreviousActionCapture() || bot.WasPreviousActionHeal() || bot.WasPreviousActionAttack()));
            case TargetSelection.FilterKind.Reflect:
                return bot != null && WasPreviousActionCapture(bot);
            case TargetSelection.FilterKind.Upgrade:
                return IsAssignedTarget(target);
            case TargetSelection.FilterKind.Sell:
                return IsPreviousAttackTarget(target);
            case TargetSelection.FilterKind.Block:
                // Block, Cleave and Sweep pass when any teammate other than this bot has the given
                // relation to the target; Lunge, Charge and Retreat check enemies instead.
                if (bot == null)
                {
                    return false;
                }
                MatchController2.Instance.GetTeamEntities<Bot>(GetTeam(), ref teamBots, true);
                for (int i = 0; i < teamBots.Count; i++)
                {
                    Bot teammate = teamBots[i] as Bot;
                    if ((object)teammate == (object)this)
                    {
                        continue;
                    }
                    if (teammate.WasPreviousActionCapture(bot))
                    {
                        return true;
                    }
                }
                return false;
            case TargetSelection.FilterKind.Cleave:
                MatchController2.Instance.GetTeamEntities<Bot>(GetTeam(), ref teamBots, true);
                for (int i = 0; i < teamBots.Count; i++)
                {
                    Bot teammate = teamBots[i] as Bot;
                    if ((object)teammate == (object)this)
                    {
                        continue;
                    }
                    if (teammate.IsAssignedTarget(target))
                    {
                        return true;
                    }
                }
                return false;
            case TargetSelection.FilterKind.Sweep:
                MatchController2.Instance.GetTeamEntities<Bot>(GetTeam(), ref teamBots, true);
                for (int i = 0; i < teamBots.Count; i++)
                {
                    Bot teammate = teamBots[i] as Bot;
                    if ((object)teammate == (object)this)
                    {
                        continue;
                    }
                    if (teammate.IsPreviousAttackTarget(target))
                    {
                        return true;
                    }
                }
                return false;
            case TargetSelection.FilterKind.Lunge:
                if (bot == null)
                {
                    return false;
                }
                MatchController2.Instance.GetEnemyEntities<Bot>(GetTeam(), ref teamBots);
                for (int i = 0; i < teamBots.Count; i++)
                {
                    Bot enemy = teamBots[i] as Bot;
                    if (enemy.WasPreviousActionCapture(bot))
                    {
                        return true;
                    }
                }
                return false;
            case TargetSelection.FilterKind.Charge:
                MatchController2.Instance.GetEnemyEntities<Bot>(GetTeam(), ref teamBots);
                for (int i = 0; i < teamBots.Count; i++)
                {
                    Bot enemy = teamBots[i] as Bot;
                    if (enemy.IsAssignedTarget(target))
                    {
                        return true;
                    }
                }
                return false;
            case TargetSelection.FilterKind.Retreat:
                MatchController2.Instance.GetEnemyEntities<Bot>(GetTeam(), ref teamBots);
                for (int i = 0; i < teamBots.Count; i++)
                {
                    Bot enemy = teamBots[i] as Bot;
                    if (enemy.IsPreviousAttackTarget(target))
                    {
                        return true;
                    }
                }
                return false;
            // Compare the target's health, shield, or their sum with this bot's own values.
            case TargetSelection.FilterKind.Exchange:
                return bot != null && bot.Health < Health;
            case TargetSelection.FilterKind.Harvest:
                return bot != null && bot.Health == Health;
            case TargetSelection.FilterKind.Sacrifice:
                return bot != null && bot.Health > Health;
            case TargetSelection.FilterKind.Gamble:
                return bot != null && bot.Shield < Shield;
            case TargetSelection.FilterKind.Loot:
                return bot != null && bot.Shield == Shield;
            case TargetSelection.FilterKind.Buy:
                return bot != null && bot.Shield > Shield;
            case TargetSelection.FilterKind.Ambush:
                return bot != null && bot.Health + bot.Shield < Health + Shield;
            case TargetSelection.FilterKind.Stealth:
                return bot != null && bot.Health + bot.Shield == Health + Shield;
            case TargetSelection.FilterKind.Reveal:
                return bot != null && bot.Health + bot.Shield > Health + Shield;
            case TargetSelection.FilterKind.Farm:
                return ColorPalette.Vector3L.AreEqual(target.Position, ColorPalette.Vector3L.zero);
            case TargetSelection.FilterKind.Fish:
                return target.Position.x == 0;
            case TargetSelection.FilterKind.Chop:
                {
                    // The side comes from the sign of the spawn direction's x. From resolution
                    // version 52, a zero x falls back to team: team 1 uses -1 for Chop and 1 for
                    // Dig. Example: spawn x = 300 gives side 1, so a target at x = -50 fails Chop.
                    long side = NumberFormatter.Sign(base.GetSpawnDirection().x);

                    if (MatchController2.Instance.CurrentSetup.GetResolutionVersion() >= 52)
                    {
                        if (base.GetSpawnDirection().x == 0)
                        {
                            side = GetTeam() != 1 ? 1 : -1;
                        }
                    }

                    return NumberFormatter.Sign(target.Position.x) == side;
                }
            case TargetSelection.FilterKind.Dig:
                {
                    long side = -NumberFormatter.Sign(base.GetSpawnDirection().x);

                    if (MatchController2.Instance.CurrentSetup.GetResolutionVersion() >= 52)
                    {
                        if (base.GetSpawnDirection().x == 0)
                        {
                            side = GetTeam() != 1 ? -1 : 1;
                        }
                    }

                    return NumberFormatter.Sign(target.Position.x) == side;
                }
            case TargetSelection.FilterKind.Smelt:
                return target.Position.z > 0;
            case TargetSelection.FilterKind.Forge:
                return target.Position.z < 0;
            case TargetSelection.FilterKind.Elect:
                return (object)target == (object)this;
            // Team filters: Sabotage is a teammate other than self, Frame is another positive
            // team, and Vote is team 0 or below.
            case TargetSelection.FilterKind.Sabotage:
                return (object)target != (object)this && target.GetTeam() == GetTeam();
            case TargetSelection.FilterKind.Frame:
                return target.GetTeam() > 0 && !(target.GetTeam() == GetTeam());
            case TargetSelection.FilterKind.Vote:
                return target.GetTeam() <= 0;
            default:
                return false;
        }
    }

    public AINode.NodeVisibility GetCurrentResult()
    {
        ListUtility.EnsureCreated(ref actionRecords, null);
        return actionRecords[ActionIndex].Result;
    }

    /// <summary>
    /// Speed choice in priority order: carrying a resource, then a special action in progress, then
    /// the class's remaining speed.
    /// </summary>
    public long GetActionValue()
    {
        if (HasCarriedResource())
        {
            return botClass.BallMoveSpeed;
        }

        if (HasActiveAction())
        {
            return botClass.MoveSpeed;
        }

        return botClass.RepulsionMoveSpeed;
    }

    public long GetApproachValue()
    {
        if (HasActiveAction())
        {
            return botClass.MovingCollisionRadius;
        }

        return botClass.ShortCollisionRadius;
    }

    /// <summary>
    /// The shield absorbs damage first. Example: shield 30 and damage 50 leaves shield 0 and 20 to
    /// health (ShieldBroken); damage 10 leaves shield 20 (ShieldHit). Hits on a disposed or dead
    /// bot are ignored.
    /// </summary>
    public void TakeDamage(long damage, ColorPalette.Vector3L origin, ColorPalette.Vector3L direction, Bot attacker, MatchController2.OrdinalKind range)
    {
        if (base.IsDisposed() || Health <= 0)
        {
            return;
        }

        BotActionType hitType = BotActionType.ShieldHit;

        if (Shield > 0)
        {
            if (damage >= Shield)
            {
                damage -= Shield;
                Shield = 0;
                hitType = BotActionType.ShieldBroken;
            }
            else
            {
                Shield -= damage;
                damage = 0;
            }
        }

        if (damage > 0 && Health > 0)
        {
            if (hitType != BotActionType.ShieldBroken)
            {
                hitType = BotActionType.HealthHit;
            }

            // A HealthStepLost order fires when the truncated percentage crosses a multiple of 25:
            // 60 down to 40 moves from step 2 to step 1.
            long previousPercent = GetHealthPercent();
            long previousStep = previousPercent / 25;

            Health -= damage;

            long currentPercent = GetHealthPercent();
            long currentStep = currentPercent / 25;

            // Health is clamped at 0 and the killer is recorded only on the killing hit; Die
            // itself runs later in UpdateState.
            if (Health <= 0)
            {
                Health = 0;

                if (attacker != null)
                {
                    killerTeam = attacker.GetTeam();
                    attacker.RegisterHit(this, range);
                }
            }

            if (currentStep != previousStep)
            {
                AddOrder(BotActionType.HealthStepLost, origin, direction);
            }

            if (base.IsLocalPlayer())
            {
                MatchController2.Instance.CurrentSetup.OnRoundWon(attacker, this, range);
            }
        }

        // Every hit, even one fully absorbed, restarts the shield refill cooldown.
        lastHitTime = MatchController2.Instance.GetCurrentTime();
        AddOrder(hitType, origin, direction);

        if (!MatchController2.Instance.IsMatchOver && MatchController2.Instance.GameMode == MatchController2.GameMode2.Tutorial && GetTeam() == 1)
        {
            TutorialManager.Instance.TriggerEvent(TutorialManager.TutorialEvent.GameScreen_BotHit, false);
        }
    }

    public bool HasArrived()
    {
        // Arrival means the next waypoint is within the current action's range of the move target;
        // a null action gives range 0.
        return ColorPalette.Vector3L.CompareDistance(NextWaypoint, MoveTarget, GetActionRange(CurrentAction)) <= 0;
    }

    public bool IsInActionTargets(int group, Entity entity)
    {
        List<Entity> groupTargets = GetGroupTargets(group);
        return groupTargets.Contains(entity);
    }

    public void OfferCover(LinkedTargetBase cover)
    {
        // Queues the bot on the cover only while nobody holds it.
        if (cover.HasNoTarget())
        {
            cover.QueueTarget(this);
        }
    }

    public void ReceivePickup(TargetResolverBase resolver)
    {
        // Only the HealthPack kind has an effect, and it restores full health; other kinds are
        // ignored.
        EntityKind kind = EnumConverter.Parse<EntityKind>(resolver.GetKindName());
        switch (kind)
        {
            // Restore the bot health
            case EntityKind.HealthPack:

                Health = GetMaxHealth();

                break;
        }
    }

    public override void OnLateUpdate()
    {
        base.OnLateUpdate();

        // Runs every late update while the selected action's record is Visible, so actions must be
        // safe to repeat; shooting paces itself with nextShotTime.
        if (CurrentAction != null && GetCurrentResult() == AINode.NodeVisibility.Visible)
        {
            ExecuteAction(CurrentAction, CurrentTargets);
        }

        FaceTargets();
    }

    /// <summary>
    /// Computes the shots of one attack on the target and spawns the bullets
    /// </summary>
    public void FireAtTarget(Bot target)
    {
        long precision = 0;
        MatchController2.OrdinalKind range = MatchController2.OrdinalKind.Three;

        if (IsInShortRange(target))
        {
            precision = botClass.ShortRangeAttackPrecision;
            range = MatchController2.OrdinalKind.Zero;
        } else if (IsInMediumRange(target)) {
            precision = botClass.MediumRangeAttackPrecision;
            range = MatchController2.OrdinalKind.One;
        } else if (IsInLongRange(target)) {
            precision = botClass.LongRangeAttackPrecision;
            range = MatchController2.OrdinalKind.Two;
        }

        ListUtility.EnsureCreated(ref shotStatsByPrecision, null);

        ShotStats stats;
        // A new precision starts from an all-zero ShotStats. Because it is a struct copy, the
        // updated value is written back each loop.
        shotStatsByPrecision.TryGetValue(precision, out stats);
        const int PrecisionScale = 100;

        long attackPower = botClass.AttackPower;

        // Cover and tutorial adjustments are integer percentages. Example: power 40 with cover
        // multiplier 50 gives 20, and a +25 tutorial modifier then gives 20·125/100 = 25.
        if (target.IsInCover())
        {
            attackPower = attackPower * SharedConfigManager.Instance.GameConfig.CoverSpotDamagesMultiplier / 100;
        }

        if (TutorialManager.Instance.IsTutorialActive())
        {
            Gladiabots.MissionTutorialConfig tutorialConfig = TutorialManager.Instance.GetCurrentConfig();

            if (GetTeam() == 1 && tutorialConfig.PlayerAttackPowerModifier != 0)
            {
                attackPower = attackPower * (100 + tutorialConfig.PlayerAttackPowerModifier) / 100;
            } else if (GetTeam() > 1 && tutorialConfig.NPCAttackPowerModifier != 0) {
                attackPower = attackPower * (100 + tutorialConfig.NPCAttackPowerModifier) / 100;
            }
        }

        ColorPalette.Vector3L start = Position;
        ColorPalette.Vector3L end = target.Position;

        MarkerLayout layout = MatchController2.Instance.GetCurrentMap();
        System.Random random = MatchController2.Instance.GetTeamRandom(GetTeam());
        for (int shot = 0; shot < botClass.AttackBulletLoopCount; shot++)
        {
            // Recalc weapon shot odds
            bool hit = false;

            if (precision > 0)
            {
                // Hit odds come from a pool of ShotHitCalculationPoolSize shots. Example:
                // precision 60, pool size 10: the first shot passes chance 600 and pool 1000.
                // After six hits in six shots, chance is 0 with pool 400. The pool resets after
                // ten shots.
                long chance = precision * SharedConfigManager.Instance.GameConfig.ShotHitCalculationPoolSize - PrecisionScale * stats.PoolHits;
                long pool = PrecisionScale * (SharedConfigManager.Instance.GameConfig.ShotHitCalculationPoolSize - stats.PoolShots);

                hit = HitRoller.Roll(random, chance, pool);
            }

            stats.Attempts = stats.Attempts + 1;
            stats.PoolShots = stats.PoolShots + 1;

            if (hit == true)
            {
                stats.Hits = stats.Hits + 1;
                stats.PoolHits = stats.PoolHits + 1;
            }

            if (stats.PoolShots >= SharedConfigManager.Instance.GameConfig.ShotHitCalculationPoolSize)
            {
                stats.PoolShots = 0;
                stats.PoolHits = 0;
            }

            shotStatsByPrecision[precision] = stats;

            ColorPalette.Vector3L direction = ColorPalette.Vector3L.Subtract(end, start);
            ColorPalette.Vector3L spawnPosition = start;

            // The bullet's spawn point is offset from the shooter along the shot direction by
            // layout.Seed + layout.Checksum; a zero-length direction spawns it at the shooter.
            if (direction.SqrMagnitude() > 0)
            {
                spawnPosition = ColorPalette.Vector3L.Add(spawnPosition, ColorPalette.Vector3L.Divide(ColorPalette.Vector3L.Multiply(direction, layout.Seed + layout.Checksum), direction.Magnitude()));
            }

            Bullet.CreateFromPool(Model.Behaviour, GetTeam(), start, end, spawnPosition, this, range, target, attackPower, hit, shot);

            if (WeaponName == "Sniper" && !hit && target.IsLocalPlayer() && IsLocalPlayer() == false && MatchController2.Instance.CurrentSetup.IsSpecialMatch() == true)
            {
                LocalizationKeyProvider.Instance.IncrementStat("GM_SMS", 1, 0, true);
            }

            if (IsLocalPlayer())
            {
                MatchController2.Instance.CurrentSetup.OnRoundLost(this, range);
            }
        }

        AddOrder(BotActionType.Shoot);
    }

    public long GetMovementBonus()
    {
        long bonus = 0;

        // Only while simulating, with a Visible special action not yet arrived; MICGBJPECDM gives
        // a negative bonus.
        if (MatchController2.Instance.IsSimulating() && CurrentAction != null && GetCurrentResult() == AINode.NodeVisibility.Visible && CurrentAction.IsSpecialAction() && !HasArrived())
        {
            bonus = GetActionValue();

            if (CurrentAction.Action2 == AINode.ActionKind.MICGBJPECDM)
            {
                bonus *= -1;
            }
        }

        return bonus;
    }

    private void Die()
    {
        // The resource is dropped at the bot's position and the cover released, restoring the
        // shield scale, before scoring. Respawn is scheduled before OnDestroyed and Dispose, while
        // botClass, Context and ActiveTree are still set.
        if (HasCarriedResource())
        {
            ReleaseCarriedResource();
        }

        if (HasCover())
        {
            ReleaseCover();
        }

        TutorialManager.Instance.TriggerEvent(GetTeam() != 1 ? TutorialManager.TutorialEvent.GameScreen_EnemyBotDeath : TutorialManager.TutorialEvent.GameScreen_AllyBotDeath, true);

        if (MatchController2.Instance.GetMatchMode() == Match.GameMode.Elimination && killerTeam > 0)
        {
            MatchController2.Instance.IncrementSlotScore(killerTeam);
        }

        if (TutorialManager.Instance.IsFeatureAvailable(TutorialManager.LockedFeature.Respawn))
        {
            long delay = MatchController2.Instance.CurrentSetup.GetRespawnDelay();

            if (delay > 0)
            {
                ScheduleRespawn(delay);
            }
        }

        OnDestroyed();
        base.Dispose();
    }

    public bool IsBeyondRange()
    {
        return ColorPalette.Vector3L.CompareDistance(GetNextWaypoint(), GetMoveTarget(), GetActionRange(CurrentAction)) > 1;
    }

    /// <summary>
    /// Scans last turn's targets for an entity of type T other than excluded whose team equality
    /// with team matches sameTeam. Example: Bot, team 2, sameTeam false finds any bot not on team
    /// 2.
    /// </summary>
    public bool IsInCurrentTargets<T>(int team = 0, bool sameTeam = true, T excluded = default(T)) where T : Entity
    {
        for (int i = 0; i < previousTargets.Count; i++)
        {
            T candidate = previousTargets[i] as T;

            if (candidate == null)
            {
                continue;
            }

            if ((object)candidate == (object)excluded)
            {
                continue;
            }

            if ((candidate.GetTeam() == team) == sameTeam)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// After the first plan, the next one is one AI period later. Before that, the turn is aligned
    /// to the period plus turnOffset. Example: period 4, offset 2 gives turn 3 at turn 1, so the
    /// bot first plans on turn 3.
    /// </summary>
    public int GetNextTurn()
    {
        if (PlanTick > 0)
        {
            return PlanTick + botClass.AiPeriodValue;
        }

        return botClass.AiPeriodValue * ((MatchController2.Instance.GetCurrentTurn() - 1) / botClass.AiPeriodValue) + 1 + turnOffset % botClass.AiPeriodValue;
    }

    public void ReleaseCarriedResource()
    {
        if (!HasCarriedResource())
        {
            return;
        }

        // The resource is placed at the bot's position, and the drop time starts the catch
        // cooldown checked in UpdateState.
        carriedResource.CommitPosition(Position);
        carriedResource = null;
        lastDropTime = MatchController2.Instance.GetCurrentTime();
    }

    public void RegisterHit(Bot target, MatchController2.OrdinalKind range)
    {
        // Kill tracking runs only for the local player: it bumps counters, records maxima under
        // stat keys and adds special-match stats for some weapon and range pairs.
        if (IsLocalPlayer())
        {
            killCount++;
            MatchController2.Instance.CurrentSetup.RecordMaxStat("MP_BMK", killCount);
            killsSinceMove++;
            MatchController2.Instance.CurrentSetup.RecordMaxStat("MP_MBSK", killsSinceMove);

            if (MatchController2.Instance.CurrentSetup.IsSpecialMatch())
            {
                if (WeaponName == "Sniper" && range == MatchController2.OrdinalKind.Zero)
                {
                    LocalizationKeyProvider.Instance.IncrementStat("GM_SNSRK", 1, 0, true);
                }

                if (WeaponName == "Shotgun" && range == MatchController2.OrdinalKind.Two)
                {
                    LocalizationKeyProvider.Instance.IncrementStat("GM_SGLRK", 1, 0, true);
                }
            }

            MatchController2.Instance.CurrentSetup.RecordKill(this, target, range);
        }
    }

    private bool MatchesCondition(Entity target, AINode.ConditionKind condition)
    {
        // Only NJJDANHNDGJ is handled: it holds when a target exists. Every other kind returns
        // false.
        if (condition == AINode.ConditionKind.NJJDANHNDGJ)
        {
            return target != null;
        }

        return false;
    }

    /// <summary>
    /// One cached target list per selector for a planning pass; IsCached is cleared by
    /// ResetTargetCache while the entry itself is kept.
    /// </summary>
    private class TargetCacheEntry
    {
        public TargetSelection Selector;
        public List<Entity> Targets;
        public bool IsCached;
    }

    /// <summary>
    /// One cached condition result per (kind, negation, target selector, reference selector);
    /// IsEvaluated is cleared each pass by ResetConditionCache.
    /// </summary>
    private class ConditionCacheEntry
    {
        public AINode.ConditionKind Condition;
        public bool Negated;
        public TargetSelection Selector;
        public TargetSelection Reference;
        public bool IsEvaluated;
        public bool Result;
    }

    /// <summary>
    /// BotId holds the tree id and ActionId the node id. ParentIndex is the record index of the
    /// enclosing Ready node, or -1 at the root.
    /// </summary>
    private struct ActionRecord
    {
        public int BotId;
        public int ActionId;
        public AINode.NodeVisibility Result;
        public int ParentIndex;
    }

    /// <summary>
    /// Attempts and Hits grow for the bot's life. PoolShots and PoolHits reset together once the
    /// pool size is reached.
    /// </summary>
    private struct ShotStats
    {
        public int Attempts;
        public int Hits;
        public int PoolShots;
        public int PoolHits;
    }
}
