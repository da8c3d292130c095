/*
 * Places map markers (optional central pieces, grouped entities and their mirrored or rotated
 * twins) on a grid inside a randomly scaled zone, with every random draw taken from one seeded
 * System.Random so the same seed and configuration give the same layout. GenerateMap runs the
 * process: it picks the zone size and symmetry, places central entities, then fills each entity
 * type group by group, asking CollectCandidateCells for the grid cells that satisfy every distance
 * constraint against the markers already placed. CollectCandidateCells also counts, in each
 * marker's InspectorGroup, how many cells that marker ruled out. When no cell is left,
 * HandleGenerationFailure first uses those counts to delete the worst marker pair and rerun the
 * passes, then restarts with a new seed, then tries configured fallback seeds, and finally aborts.
 * All working state lives in instance fields that these methods share, and GenerateMap clears it
 * at the start of each call.
 */
using ColorPalette;
using Gladiabots;
using System;
using System.Collections.Generic;
using UnityEngine;
public partial class MapGenerator : MonoBehaviour
{
    /// <summary>
    /// What HandleGenerationFailure tells GenerateMap to do: Retry reruns both placement passes
    /// over the markers that survive, Restart calls GenerateMap again with nextSeed, and Abort
    /// makes GenerateMap return false.
    /// </summary>
    private enum GenerationResult
    {
        Retry = 0,
        Restart = 1,
        Abort = 2,
    }
    /// <summary>
    /// Working list of placed markers, copied into the layout only on success; changes are made on
    /// a local copy that is then stored back at the same index.
    /// </summary>
    private List<MarkerLayout.Marker> entries;
    private Gladiabots.MapGenerationConfig config;
    private MarkerLayout.SymmetryMode symmetry;
    private MatchController2.VictoryCondition victoryCondition;
    /// <summary>
    /// Result of the last CollectCandidateCells call; GenerateMap reads it right after a successful
    /// call, before the next call clears it.
    /// </summary>
    private List<Vector3L> candidateCells;
    /// <summary>
    /// Scratch list of groups that still have room while entities are spread over groups.
    /// </summary>
    private List<int> availableGroups = new List<int>();
    /// <summary>
    /// Zone extents after random scaling; half of each is the default bound on either side of the
    /// origin.
    /// </summary>
    private long zoneWidth;
    private long zoneDepth;
    /// <summary>
    /// Marker-pair removals made for the current seed, compared with MaxEntityRemovalTryCount;
    /// reset by each GenerateMap call, including restarts.
    /// </summary>
    private int entityRemovalTryCount;
    /// <summary>
    /// Number of seeds already tried; a restart passes this plus one to the recursive call.
    /// </summary>
    private int generationTryCount;
    /// <summary>
    /// Central-spawn roll per entity type index, cached so a Retry pass keeps the first decision
    /// instead of drawing again.
    /// </summary>
    private Dictionary<int, bool> centralEntityRolls;
    /// <summary>
    /// Target entity count per type index, cached for the same reason as the central rolls.
    /// </summary>
    private Dictionary<int, int> entityCounts;
    private Dictionary<int, int> groupCounts;
    /// <summary>
    /// Per type index, a map from group index to the number of entities that group should hold.
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> groupSizes;
    /// <summary>
    /// Seed chosen by HandleGenerationFailure just before it returns Restart.
    /// </summary>
    private int nextSeed;
    private bool useFallbackSeeds;
    /// <summary>
    /// Resolved team size, used for Bot counts and for indexing the fallback seed lists.
    /// </summary>
    private int teamSize;
    public MapGenerator()
    {
        // Registers the instance as the shared singleton; the most recently constructed instance
        // wins.
        Instance = this;
    }
    public System.Random RandomSource { get; private set; }
    public static MapGenerator Instance { get; private set; }
    /// <summary>
    /// Exact-position check by linear scan; GenerateMap uses it to see whether the origin is
    /// already taken in Rotate mode.
    /// </summary>
    private bool IsOccupied(Vector3L position)
    {
        for (int index = 0; index < entries.Count; index++)
        {
            if (Vector3L.AreEqual(entries[index].Position, position))
                return true;
        }
        return false;
    }
    /// <summary>
    /// InspectorGroup serves here as a per-marker conflict count, so it is zeroed before each
    /// candidate search and counts only that search's rejections.
    /// </summary>
    private void ResetConflictCounts()
    {
        for (int index = 0; index < entries.Count; index++)
        {
            MarkerLayout.Marker entry = entries[index];
            entry.InspectorGroup = 0;
            entries[index] = entry;
        }
    }
    /// <summary>
    /// GenerateMap uses a nonzero result to skip a type that already has a central marker, which
    /// keeps a Retry pass from adding a second one.
    /// </summary>
    private int CountCentralEntities(EntityKind kind)
    {
        int count = 0;
        for (int index = 0; index < entries.Count; index++)
        {
            MarkerLayout.Marker entry = entries[index];
            if (entry.Kind != kind)
                continue;
            if (!IsOnSymmetryAxis(entry.Position))
                continue;
            count++;
        }
        return count;
    }
    /// <summary>
    /// Counts a side's markers rather than raw entries so the result can be compared with the
    /// rolled entity count. Slot 0 markers off the axis come in twin pairs worth half each, slot 1
    /// markers count fully, and their slot 2 twins add nothing. With group set, only markers of
    /// that group are counted.
    /// </summary>
    private int CountPlacedEntities(EntityKind kind, int group = -1, bool weighByTeam = true)
    {
        float count = 0;
        for (int index = 0; index < entries.Count; index++)
        {
            MarkerLayout.Marker entry = entries[index];
            if (entry.Kind != kind)
                continue;
            if (group >= 0 && entry.EditorOrder != group)
                continue;
            if (weighByTeam)
            {
                // Slots other than 0 and 1 add nothing. Example: a central slot-0 marker plus one
                // off-axis slot-0 pair gives 1 + 0.5 + 0.5 = 2.
                switch (entry.Slot)
                {
                    case 0:
                        if (IsOnSymmetryAxis(entry.Position))
                            count++;
                        else
                        {
                            count += 0.5f;
                        }
                        break;
                    case 1:
                        count++;
                        break;
                }
            }
            else
                count++;
        }
        // Rounds up so an unpaired half still counts: three off-axis slot-0 markers give 1.5,
        // which becomes 2.
        return NumberFormatter.CeilToInt(count);
    }
    /// <summary>
    /// Resources, control points, holes and Domination bots are neutral (team 0). Battle-royale
    /// bases use group + 1 for both the primary and its twin. Every other case keeps defaultTeam,
    /// which is 1 for primaries and 2 for twins.
    /// </summary>
    private int GetTeam(int defaultTeam, int group, EntityKind kind)
    {
        switch (kind)
        {
            case EntityKind.Resource:
            case EntityKind.ControlPoint:
            case EntityKind.Hole:
                return 0;
            case EntityKind.Bot:
                if (this.victoryCondition == MatchController2.VictoryCondition.Domination)
                {
                    return 0;
                }
                break;
            case EntityKind.Base:
                switch (this.victoryCondition)
                {
                    case MatchController2.VictoryCondition.BattleRoyale_1Bot:
                        return group + 1;
                    case MatchController2.VictoryCondition.BattleRoyale_4Bots:
                        return group + 1;
                    default:
                        return defaultTeam;
                }
        }
        return defaultTeam;
    }
    /// <summary>
    /// MirrorZ's axis is the line x = 0, MirrorX's is z = 0, and any other mode, including Rotate,
    /// has only the origin as its fixed point.
    /// </summary>
    private bool IsOnSymmetryAxis(Vector3L position)
    {
        switch (symmetry)
        {
            case MarkerLayout.SymmetryMode.MirrorZ:
                return position.x == 0;
            case MarkerLayout.SymmetryMode.MirrorX:
                return position.z == 0;
            default:
                return Vector3L.AreEqual(position, Vector3L.zero);
        }
    }
    /// <summary>
    /// Deletes the marker that blocked the most cells in the last candidate search, together with
    /// the marker at its symmetric position, so that no unpaired twin is left behind.
    /// </summary>
    private void RemoveMostConflictingEntity()
    {
        int maxConflicts = -1;
        MarkerLayout.Marker worstEntry = new MarkerLayout.Marker();
        int worstIndex = -1;
        for (int index = 0; index < entries.Count; index++)
        {
            MarkerLayout.Marker entry = entries[index];
            // In Rotate mode the central marker at the origin is never removed.
            if (IsOnSymmetryAxis(entry.Position) && symmetry == MarkerLayout.SymmetryMode.Rotate)
                continue;
            // A strict comparison means the earliest of several equally conflicting markers is
            // chosen.
            if (entry.InspectorGroup > maxConflicts)
            {
                worstEntry = entry;
                worstIndex = index;
                maxConflicts = entry.InspectorGroup;
            }
        }
        // A maximum of zero means no marker blocked any cell, so nothing is removed and the retry
        // reruns with the same markers.
        if (maxConflicts > 0)
        {
            entries.RemoveAt(worstIndex);
            Vector3L symmetricalPosition = worstEntry.Position;
            Vector3L symmetricalForward = worstEntry.Forward;
            // Only the first marker found at the symmetric position is removed.
            GetSymmetricalTransform(symmetry, worstEntry.Position, worstEntry.Forward, ref symmetricalPosition, ref symmetricalForward);
            for (int index = 0; index < entries.Count; index++)
            {
                if (Vector3L.AreEqual(entries[index].Position, symmetricalPosition))
                {
                    entries.RemoveAt(index);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Builds a layout from seed and returns true on success or false after exhausting every
    /// recovery step. The caller's teamSize, when positive, overrides the mode's team size, but an
    /// active match setup overrides both. Each restart calls this method again with a new seed,
    /// which resets the removal counter.
    /// </summary>
    public bool GenerateMap(MarkerLayout layout, MatchController2.VictoryCondition victoryCondition, int seed, bool storeSeed = true, int generationTryCount = 0, int teamSize = 0, bool useFallbackSeeds = true)
    {
        this.victoryCondition = victoryCondition;
        this.generationTryCount = generationTryCount;
        this.useFallbackSeeds = useFallbackSeeds;
        Debug.LogFormat("Map.Generate: starting generation using seed={0}, tryCount={1}...", new object[] { seed, this.generationTryCount });
        RandomSource = new System.Random(seed);
        // Restarts pass false, so the layout keeps the seed the caller first asked for rather than
        // the replacement seed.
        if (storeSeed)
            layout.GroupIndex = seed;
        // The active match setup's engine version, when there is one, takes precedence over the
        // global one when choosing the generation config.
        int engineVersion = SharedConfigManager.Instance.GameConfig.ResolutionEngineVersion;
        if (MatchController2.Instance.CurrentSetup != null)
            engineVersion = MatchController2.Instance.CurrentSetup.GetResolutionEngineVersion();
        this.config = SharedConfigManager.Instance.GameConfig.GetMatchModeConfigByKey(this.victoryCondition).GetMapGenerationConfig(engineVersion);
        // Clearing every cache here is what separates one seed's attempt from the next.
        ListUtility.ClearOrCreate(ref entries);
        ListUtility.ClearOrCreate(ref centralEntityRolls);
        ListUtility.ClearOrCreate(ref entityCounts);
        ListUtility.ClearOrCreate(ref groupCounts);
        ListUtility.ClearOrCreate(ref groupSizes);
        // Both fields receive the unscaled zone size.
        layout.Seed = config.GenerationZoneSize;
        layout.Checksum = config.GenerationZoneSize;
        long widthScale = HitRoller.Range(RandomSource, config.MinScale, config.MaxScale);
        long depthScale = HitRoller.Range(RandomSource, config.MinScale, config.MaxScale);
        // Scales are percentages: a zone size of 2000 with a scale of 80 gives 2000 * 80 / 100 =
        // 1600.
        zoneWidth = (config.GenerationZoneSize * widthScale) / 100;
        zoneDepth = (config.GenerationZoneSize * depthScale) / 100;
        int[] weights = new int[config.SymmetryConfigs.Length];
        int symmetryIndex;
        Gladiabots.MapGenerationConfig.SymmetryConfig symmetryConfig;
        for (symmetryIndex = 0; symmetryIndex < config.SymmetryConfigs.Length; symmetryIndex++)
        {
            symmetryConfig = config.SymmetryConfigs[symmetryIndex];
            weights[symmetryIndex] = symmetryConfig.Weight;
        }
        // Each symmetry's chance is its weight divided by the sum of all weights.
        int pickedIndex = SnapMath.PickWeightedIndex(weights, RandomSource);
        this.symmetry = config.SymmetryConfigs[pickedIndex].Symmetry;
        layout.Sort = symmetry;
        this.entityRemovalTryCount = 0;
        Gladiabots.GladiabotsGameConfig.MatchModeConfig matchModeConfig = SharedConfigManager.Instance.GameConfig.GetMatchModeConfigByKey(this.victoryCondition);
        // Priority for the team size: the match setup, then the positive teamSize argument, then
        // the mode config.
        this.teamSize = matchModeConfig.TeamSize;
        if (teamSize > 0)
            this.teamSize = teamSize;
        if (MatchController2.Instance.CurrentSetup != null)
        {
            int setupTeamSize = MatchController2.Instance.CurrentSetup.GetTeamSize();
            if (setupTeamSize != this.teamSize)
                this.teamSize = setupTeamSize;
        }
        // Each iteration is one pass of central placement followed by group placement; a Retry
        // jumps back here with the markers that were not removed, and a completed pass leaves the
        // loop.
        while (true)
        {
            bool restartPass = false;
            for (int typeIndex = 0; typeIndex < config.EntityTypeConfigs.Length; typeIndex++)
            {
                MapGenerationConfig.EntityTypeConfig typeConfig = config.EntityTypeConfigs[typeIndex];
                if (typeConfig.Disabled)
                    continue;
                // A type that already has a central marker from an earlier pass is not placed
                // again.
                if (CountCentralEntities(typeConfig.Type) > 0)
                    continue;
                // In Rotate mode the origin is the only central cell, so once it is occupied no
                // further type can be central and the central pass ends.
                if (symmetry == MarkerLayout.SymmetryMode.Rotate && IsOccupied(Vector3L.zero))
                    break;
                bool spawnCentral = false;
                // The roll happens only once per type per seed and is reused on later passes.
                if (!centralEntityRolls.TryGetValue(typeIndex, out spawnCentral))
                {
                    spawnCentral = HitRoller.Roll(RandomSource, typeConfig.CentralEntityProbability, 100);
                    centralEntityRolls[typeIndex] = spawnCentral;
                }
                if (!spawnCentral)
                    continue;
                // The search is restricted to the symmetry axis and skips the mirror-distance
                // check.
                if (CollectCandidateCells(typeConfig, 0, 0, true, false, false))
                {
                    MarkerLayout.Marker centralEntry = new MarkerLayout.Marker();
                    centralEntry.Kind = typeConfig.Type;
                    centralEntry.Position = CollectionUtil.GetRandomElement(candidateCells, Vector3L.zero, RandomSource);
                    centralEntry.Forward = Vector3L.right;
                    // The central marker is neutral (slot 0) in group 0 and gets no twin.
                    centralEntry.Slot = 0;
                    centralEntry.EditorOrder = 0;
                    centralEntry.Duration = HitRoller.Range(RandomSource, typeConfig.MinSpawnTime, typeConfig.MaxSpawnTime);
                    centralEntry.InspectorLocked = false;
                    entries.Add(centralEntry);
                }
                else
                {
                    GenerationResult result = HandleGenerationFailure(typeConfig);
                    switch (result)
                    {
                        case GenerationResult.Retry:
                            restartPass = true;
                            break;
                        case GenerationResult.Restart:
                            // The teamSize and useFallbackSeeds passed on here are the arguments
                            // of this call, not the resolved fields, so the setup override is
                            // applied afresh in the new call.
                            return GenerateMap(layout, this.victoryCondition, nextSeed, false, this.generationTryCount + 1, teamSize, useFallbackSeeds);
                        case GenerationResult.Abort:
                            return false;
                    }
                    if (restartPass)
                        break;
                }
            }
            if (restartPass)
                continue;
            // Second pass: fills each type group by group, adding a twin for each entity unless
            // the type disables twins.
            for (int typeIndex = 0; typeIndex < config.EntityTypeConfigs.Length; typeIndex++)
            {
                MapGenerationConfig.EntityTypeConfig typeConfig = config.EntityTypeConfigs[typeIndex];
                if (typeConfig.Disabled)
                    continue;
                int entityCount = 0;
                if (!entityCounts.TryGetValue(typeIndex, out entityCount))
                {
                    int minCount = typeConfig.MinEntityCount;
                    int maxCount = typeConfig.MaxEntityCount;
                    // Bot counts equal the team size unless the config lets them vary.
                    if (typeConfig.Type == EntityKind.Bot && !config.OverrideTeamSize)
                        minCount = maxCount = this.teamSize;
                    entityCount = HitRoller.Range(RandomSource, minCount, maxCount);
                    entityCounts[typeIndex] = entityCount;
                }
                int groupCount = 0;
                if (!groupCounts.TryGetValue(typeIndex, out groupCount))
                {
                    if (!groupSizes.ContainsKey(typeIndex))
                        groupSizes.Add(typeIndex, new Dictionary<int, int>());
                    // With no group range configured, every entity is its own group of size 1.
                    if (typeConfig.MinGroupCount == 0 && typeConfig.MaxGroupCount == 0)
                    {
                        groupCount = entityCount;
                        for (int group = 0; group < groupCount; group++)
                        {
                            groupSizes[typeIndex][group] = 1;
                        }
                    }
                    else
                    {
                        int minGroupCount = typeConfig.MinGroupCount;
                        int maxGroupCount = typeConfig.MaxGroupCount;
                        // Makes sure the groups can hold every entity: 5 entities with at most 2
                        // per group need ceil(5 / 2) = 3 groups, so a range of 1 to 2 becomes 3 to
                        // 3.
                        if (typeConfig.GroupMaxEntityCount > 0)
                        {
                            int requiredGroupCount = NumberFormatter.CeilToInt((float)entityCount / typeConfig.GroupMaxEntityCount);
                            minGroupCount = Mathf.Max(minGroupCount, requiredGroupCount);
                            maxGroupCount = Mathf.Max(maxGroupCount, requiredGroupCount);
                        }
                        groupCount = HitRoller.Range(RandomSource, minGroupCount, maxGroupCount);
                        ListUtility.ClearOrCreate(ref availableGroups);
                        int group;
                        for (group = 0; group < groupCount; group++)
                        {
                            availableGroups.Add(group);
                            groupSizes[typeIndex].Add(group, 0);
                        }
                        // Without a per-group limit, the type's maximum entity count caps a group
                        // instead.
                        int maxGroupSize = typeConfig.GroupMaxEntityCount <= 0 ? typeConfig.MaxEntityCount : typeConfig.GroupMaxEntityCount;
                        // Each entity goes to a random group that still has room, and a group
                        // leaves the pool once it reaches maxGroupSize; sizes of 2, 2, 1 are one
                        // outcome for the example above.
                        for (int entityIndex = 0; entityIndex < entityCount; entityIndex++)
                        {
                            int pickedGroup = CollectionUtil.GetRandomElement(availableGroups, 0, RandomSource);
                            groupSizes[typeIndex][pickedGroup] = groupSizes[typeIndex][pickedGroup] + 1;
                            if (groupSizes[typeIndex][pickedGroup] >= maxGroupSize)
                                availableGroups.Remove(pickedGroup);
                        }
                    }
                    groupCounts[typeIndex] = groupCount;
                }
                // Counts from what is already placed, so a Retry resumes the fill instead of
                // repeating it; remaining counts pairs, since the twin side is not counted.
                for (int remaining = entityCount - CountPlacedEntities(typeConfig.Type, -1, true), groupIndex = 0; groupIndex < groupCount && remaining > 0; groupIndex++)
                {
                    // placed starts from the markers this group already has, so only the missing
                    // ones are added.
                    for (int groupSize = groupSizes[typeIndex][groupIndex], placed = CountPlacedEntities(typeConfig.Type, groupIndex, true); placed < groupSize; placed++)
                    {
                        MarkerLayout.Marker entry = new MarkerLayout.Marker();
                        Vector3L position = Vector3L.zero;
                        Vector3L forward = Vector3L.zero;
                        // Primaries use team 1 unless GetTeam makes the kind neutral or gives it a
                        // battle-royale team.
                        int team = GetTeam(1, groupIndex, typeConfig.Type);
                        // Only primary searches enable the mirror-distance check, which tests
                        // where the twin would land.
                        if (CollectCandidateCells(typeConfig, team, groupIndex, false, false, true))
                        {
                            position = CollectionUtil.GetRandomElement(candidateCells, Vector3L.zero, RandomSource);
                            // The marker faces along x toward the x = 0 line: a marker at x = 300
                            // faces left, and any marker at x <= 0 faces right.
                            forward = position.x > 0 ? Vector3L.left : Vector3L.right;
                            entry.Kind = typeConfig.Type;
                            entry.Position = position;
                            entry.Forward = forward;
                            entry.Slot = team;
                            entry.EditorOrder = groupIndex;
                            entry.Duration = HitRoller.Range(RandomSource, typeConfig.MinSpawnTime, typeConfig.MaxSpawnTime);
                            entry.InspectorLocked = false;
                            entries.Add(entry);
                        }
                        else
                        {
                            GenerationResult result = HandleGenerationFailure(typeConfig);
                            switch (result)
                            {
                                case GenerationResult.Retry:
                                    restartPass = true;
                                    break;
                                case GenerationResult.Restart:
                                    return GenerateMap(layout, this.victoryCondition, nextSeed, false, this.generationTryCount + 1, teamSize, useFallbackSeeds);
                                case GenerationResult.Abort:
                                    return false;
                            }
                            if (restartPass)
                                break;
                        }
                        // Add symmetrical entity if needed
                        if (!typeConfig.DontCreateSymmetricalEntity)
                        {
                            MarkerLayout.Marker symmetricalEntry = new MarkerLayout.Marker();
                            Vector3L symmetricalPosition = Vector3L.zero;
                            Vector3L symmetricalForward = Vector3L.zero;
                            // The twin's position and facing are derived from the primary, not
                            // searched for independently.
                            GetSymmetricalTransform(symmetry, position, forward, ref symmetricalPosition, ref symmetricalForward);
                            int symmetricalTeam = GetTeam(2, groupIndex, typeConfig.Type);
                            // The twin is accepted only if its exact symmetric cell survives a
                            // search made for the twin's team with placingSymmetricalEntity set.
                            if (CollectCandidateCells(typeConfig, symmetricalTeam, groupIndex, false, true) && candidateCells.Contains(symmetricalPosition))
                            {
                                symmetricalEntry.Kind = typeConfig.Type;
                                symmetricalEntry.Position = symmetricalPosition;
                                symmetricalEntry.Forward = symmetricalForward;
                                symmetricalEntry.Slot = symmetricalTeam;
                                symmetricalEntry.EditorOrder = groupIndex;
                                // The twin shares the primary's duration, so both sides spawn at
                                // the same time.
                                symmetricalEntry.Duration = entry.Duration;
                                // InspectorLocked marks twins; the IgnoreSymmetricalEntity filters
                                // in CollectCandidateCells read it.
                                symmetricalEntry.InspectorLocked = true;
                                entries.Add(symmetricalEntry);
                            }
                            else
                            {
                                // The primary was already added, so it is removed again to avoid
                                // leaving an entity without its twin.
                                CollectionUtil.RemoveLast(entries);
                                switch (HandleGenerationFailure(typeConfig))
                                {
                                    case GenerationResult.Retry:
                                        restartPass = true;
                                        break;
                                    case GenerationResult.Restart:
                                        return GenerateMap(layout, this.victoryCondition, nextSeed, false, this.generationTryCount + 1, teamSize, useFallbackSeeds);
                                    case GenerationResult.Abort:
                                        return false;
                                }
                                if (restartPass)
                                    break;
                            }
                        }
                        // One primary-and-twin pair counts as one entity toward the rolled count.
                        remaining--;
                    }
                    if (restartPass)
                        break;
                }
                if (restartPass)
                    break;
            }
            if (restartPass)
                continue;
            break;
        }
        Debug.LogWarning("Map.Generate: generation success!");
        // The working list is copied out and sorted only after both passes finish without a Retry.
        layout.Entries = entries.ToArray();
        layout.EnsureEntriesSorted();
        System.GC.Collect();
        return true;
    }
    /// <summary>
    /// Fills candidateCells with grid cells where a typeConfig entity of the given team and group
    /// can go, and returns false when none remain. It runs three filters in order: min/max distance
    /// to each existing marker, distance to the closest matching marker, and, with
    /// checkMirrorDistance, distance between a cell and its own symmetric image. The first two
    /// filters add to the InspectorGroup of the markers they blame.
    /// </summary>
    public bool CollectCandidateCells(Gladiabots.MapGenerationConfig.EntityTypeConfig typeConfig, int team, int group, bool central = false, bool placingSymmetricalEntity = false, bool checkMirrorDistance = false)
    {
        ResetConflictCounts();
        ListUtility.ClearOrCreate(ref candidateCells);
        // A configured bound of zero counts as unset and becomes half the scaled zone on that
        // side.
        long minX = typeConfig.MinX == 0 ? -zoneWidth / 2 : typeConfig.MinX;
        long maxX = typeConfig.MaxX == 0 ? zoneWidth / 2 : typeConfig.MaxX;
        long minZ = typeConfig.MinZ == 0 ? -zoneDepth / 2 : typeConfig.MinZ;
        long maxZ = typeConfig.MaxZ == 0 ? zoneDepth / 2 : typeConfig.MaxZ;
        // Twins search the symmetric region: under Rotate or MirrorZ an x range of 100..500
        // becomes -500..-100, and under Rotate or MirrorX the z range flips the same way.
        if (team == 2)
        {
            switch (symmetry)
            {
                case MarkerLayout.SymmetryMode.Rotate:
                case MarkerLayout.SymmetryMode.MirrorZ:
                    long previousMinX = minX;
                    minX = -maxX;
                    maxX = -previousMinX;
                    break;
            }
            switch (symmetry)
            {
                case MarkerLayout.SymmetryMode.Rotate:
                case MarkerLayout.SymmetryMode.MirrorX:
                    long previousMinZ = minZ;
                    minZ = -maxZ;
                    maxZ = -previousMinZ;
                    break;
            }
        }
        // Central placement collapses the free axes onto the symmetry axis: MirrorZ fixes x = 0,
        // MirrorX fixes z = 0, and Rotate fixes both.
        if (central)
        {
            switch (symmetry)
            {
                case MarkerLayout.SymmetryMode.MirrorZ:
                    minX = 0;
                    maxX = 0;
                    break;
                case MarkerLayout.SymmetryMode.MirrorX:
                    minZ = 0;
                    maxZ = 0;
                    break;
                case MarkerLayout.SymmetryMode.Rotate:
                    minX = 0;
                    maxX = 0;
                    minZ = 0;
                    maxZ = 0;
                    break;
            }
        }
        // Integer division truncates toward zero, so bounds snap inward to the grid: with a
        // tessellation size of 100, a range of -750..750 becomes -700..700.
        minX = config.TessellationSize * (minX / config.TessellationSize);
        maxX = config.TessellationSize * (maxX / config.TessellationSize);
        minZ = config.TessellationSize * (minZ / config.TessellationSize);
        maxZ = config.TessellationSize * (maxZ / config.TessellationSize);
        for (long z = minZ; z <= maxZ; z += config.TessellationSize)
        {
            for (long x = minX; x <= maxX; x += config.TessellationSize)
            {
                Vector3L cell = new Vector3L(x, 0, z);
                // Axis cells are left to central placement, so non-central markers never sit where
                // they would be their own twin.
                if (!central && IsOnSymmetryAxis(cell))
                    continue;
                candidateCells.Add(cell);
            }
        }
        if (CollectionUtil.IsNullOrEmpty(candidateCells))
            return false;
        // Filter one: each existing marker whose kind takes part in a constraint rejects cells
        // that break that constraint's distance limits.
        for (int entryIndex = 0; entryIndex < entries.Count && candidateCells.Count > 0; entryIndex++)
        {
            MarkerLayout.Marker entry = entries[entryIndex];
            for (int constraintIndex = 0; constraintIndex < config.EntityConstraintConfigs.Length && candidateCells.Count > 0; constraintIndex++)
            {
                MapGenerationConfig.EntityConstraintConfig constraint = config.EntityConstraintConfigs[constraintIndex];
                if (constraint.Disabled)
                    continue;
                // With IgnoreSymmetricalEntity, a primary search ignores twins and a twin search
                // ignores primaries; markers on the axis are always considered.
                if (constraint.IgnoreSymmetricalEntity && placingSymmetricalEntity != entry.InspectorLocked && !IsOnSymmetryAxis(entry.Position))
                    continue;
                // A distance of zero disables that limit, as the positive checks below show.
                long minDistanceSqr = constraint.MinDistance * constraint.MinDistance;
                long maxDistanceSqr = constraint.MaxDistance * constraint.MaxDistance;
                if (entry.Kind != constraint.Type1 && entry.Kind != constraint.Type2)
                    continue;
                for (int cellIndex = 0; cellIndex < candidateCells.Count; cellIndex++)
                {
                    Vector3L cell = candidateCells[cellIndex];
                    // Applies only when the existing marker and the new type are the constraint's
                    // two ends, in either order.
                    if (entry.Kind == constraint.Type1 && typeConfig.Type != constraint.Type2 || entry.Kind == constraint.Type2 && typeConfig.Type != constraint.Type1)
                        continue;
                    // CheckTeam limits the constraint to same-team or different-team pairs, and
                    // CheckGroup does the same for groups.
                    if (constraint.CheckTeam && (constraint.SameTeam && entry.Slot != team || !constraint.SameTeam && entry.Slot == team))
                        continue;
                    if (constraint.CheckGroup && (constraint.SameGroup && entry.EditorOrder != group || !constraint.SameGroup && entry.EditorOrder == group))
                        continue;
                    long distanceSqr;
                    Vector3L offset = Vector3L.Subtract(entry.Position, cell);
                    distanceSqr = offset.SqrMagnitude();
                    // Example: MinDistance 300 gives 90000; a marker at offset (200, 0, 100) is
                    // 50000 away, so the cell is dropped and the marker's conflict count goes up.
                    if (maxDistanceSqr > 0 && distanceSqr > maxDistanceSqr || minDistanceSqr > 0 && distanceSqr < minDistanceSqr)
                    {
                        entry.InspectorGroup = entry.InspectorGroup + 1;
                        entries[entryIndex] = entry;
                        // Decrementing the index keeps the loop from skipping the cell that shifts
                        // into the removed slot.
                        candidateCells.RemoveAt(cellIndex--);
                    }
                }
            }
        }
        if (CollectionUtil.IsNullOrEmpty(candidateCells))
            return false;
        // Filter two: for constraints with a positive MaxDistanceFromClosest, each cell must have
        // its nearest matching marker within that distance.
        for (int constraintIndex = 0; constraintIndex < config.EntityConstraintConfigs.Length && candidateCells.Count > 0; constraintIndex++)
        {
            MapGenerationConfig.EntityConstraintConfig constraint = config.EntityConstraintConfigs[constraintIndex];
            if (constraint.Disabled)
                continue;
            if (typeConfig.Type != constraint.Type1 && typeConfig.Type != constraint.Type2)
                continue;
            if (constraint.MaxDistanceFromClosest <= 0)
                continue;
            long maxClosestDistanceSqr = (constraint.MaxDistanceFromClosest * constraint.MaxDistanceFromClosest);
            for (int cellIndex = 0; cellIndex < candidateCells.Count; cellIndex++)
            {
                Vector3L cell = candidateCells[cellIndex];
                long closestDistanceSqr = long.MaxValue;
                int closestIndex = -1;
                for (int entryIndex = 0; entryIndex < entries.Count && candidateCells.Count > 0; entryIndex++)
                {
                    MarkerLayout.Marker entry = entries[entryIndex];
                    if (constraint.IgnoreSymmetricalEntity && placingSymmetricalEntity != entry.InspectorLocked && !IsOnSymmetryAxis(entry.Position))
                        continue;
                    if (typeConfig.Type == constraint.Type1 && entry.Kind != constraint.Type2 || typeConfig.Type == constraint.Type2 && entry.Kind != constraint.Type1)
                        continue;
                    if (constraint.CheckTeam && (constraint.SameTeam && entry.Slot != team || !constraint.SameTeam && entry.Slot == team))
                        continue;
                    if (constraint.CheckGroup && (constraint.SameGroup && entry.EditorOrder != group || !constraint.SameGroup && entry.EditorOrder == group))
                        continue;
                    long distanceSqr;
                    Vector3L offset = Vector3L.Subtract(entry.Position, cell);
                    distanceSqr = offset.SqrMagnitude();
                    if (distanceSqr < closestDistanceSqr)
                    {
                        closestDistanceSqr = distanceSqr;
                        closestIndex = entryIndex;
                    }
                }
                // When no matching marker exists yet, the cell is kept, so this rule only applies
                // once a partner is on the map; otherwise the nearest marker is blamed.
                if (closestDistanceSqr > maxClosestDistanceSqr && closestIndex >= 0)
                {
                    MarkerLayout.Marker closestEntry = entries[closestIndex];
                    closestEntry.InspectorGroup = closestEntry.InspectorGroup + 1;
                    entries[closestIndex] = closestEntry;
                    candidateCells.RemoveAt(cellIndex--);
                }
            }
        }
        if (CollectionUtil.IsNullOrEmpty(candidateCells))
            return false;
        // Filter three: rejects cells whose own twin would break a same-type constraint, because
        // the twin will sit at the cell's symmetric image.
        if (checkMirrorDistance)
        {
            for (int constraintIndex = 0; constraintIndex < config.EntityConstraintConfigs.Length && candidateCells.Count > 0; constraintIndex++)
            {
                MapGenerationConfig.EntityConstraintConfig constraint = config.EntityConstraintConfigs[constraintIndex];
                if (constraint.Disabled)
                    continue;
                // Only constraints between the new type and itself apply.
                if (constraint.Type1 != typeConfig.Type || constraint.Type2 != typeConfig.Type)
                    continue;
                // Constraints that apply only across different groups are skipped, because a twin
                // shares its primary's group.
                if (constraint.CheckGroup && !constraint.SameGroup)
                    continue;
                // Same-team constraints are skipped for teamed markers but kept for neutral ones
                // (team 0), whose twins also get team 0 from GetTeam.
                if (team > 0 && constraint.CheckTeam && constraint.SameTeam)
                    continue;
                // Constraints that ignore twins have no bearing on the distance to the twin.
                if (constraint.IgnoreSymmetricalEntity)
                    continue;
                long minDistanceSqr = constraint.MinDistance * constraint.MinDistance;
                long maxDistanceSqr = constraint.MaxDistance * constraint.MaxDistance;
                long maxClosestDistanceSqr = (constraint.MaxDistanceFromClosest * constraint.MaxDistanceFromClosest);
                for (int cellIndex = 0; cellIndex < candidateCells.Count; cellIndex++)
                {
                    Vector3L cell = candidateCells[cellIndex];
                    Vector3L mirroredCell = Vector3L.zero;
                    Vector3L mirroredForward = Vector3L.zero;
                    // Example under MirrorZ: a cell at x = 200 mirrors to x = -200, giving 160000;
                    // with MinDistance 500 (250000) the cell is removed.
                    GetSymmetricalTransform(symmetry, cell, Vector3L.right, ref mirroredCell, ref mirroredForward);
                    long distanceSqr = Vector3L.Subtract(cell, mirroredCell).SqrMagnitude();
                    // MaxDistanceFromClosest also caps the distance to the twin; no conflict
                    // counts are added here.
                    if (maxDistanceSqr > 0 && distanceSqr > maxDistanceSqr || (minDistanceSqr > 0 && distanceSqr < minDistanceSqr || maxClosestDistanceSqr > 0 && distanceSqr > maxClosestDistanceSqr))
                    {
                        candidateCells.RemoveAt(cellIndex--);
                    }
                }
            }
        }
        return !CollectionUtil.IsNullOrEmpty(candidateCells);
    }
    /// <summary>
    /// Escalates on each failure: removal of the worst marker pair while the removal budget lasts,
    /// then a fresh seed while the seed budget lasts, then a fallback seed for the team size, then
    /// Abort.
    /// </summary>
    private GenerationResult HandleGenerationFailure(Gladiabots.MapGenerationConfig.EntityTypeConfig typeConfig)
    {
        if (entityRemovalTryCount < config.MaxEntityRemovalTryCount)
        {
            RemoveMostConflictingEntity();
            entityRemovalTryCount = entityRemovalTryCount + 1;
            return GenerationResult.Retry;
        }
        else if (generationTryCount < config.MaxGenerationTryCount)
        {
            // The new seed comes from the current random stream, so a given starting seed always
            // leads to the same chain of restarts.
            nextSeed = HitRoller.Range(RandomSource, 0, Int32.MaxValue);
            return GenerationResult.Restart;
        }
        else
        {
            // Fallback lists are indexed by team size minus one: a team size of 3 reads index 2,
            // which needs at least three lists.
            if (this.useFallbackSeeds && config.TeamSizeFallbackSeeds.Count >= this.teamSize)
            {
                Gladiabots.MapGenerationConfig.TeamSizeFallbackConfig fallbackConfig = config.TeamSizeFallbackSeeds[this.teamSize - 1];
                if (!CollectionUtil.IsNullOrEmpty(fallbackConfig.Seeds))
                {
                    this.nextSeed = CollectionUtil.GetRandomElement(config.TeamSizeFallbackSeeds[this.teamSize - 1].Seeds, 0, RandomSource);
                    return GenerationResult.Restart;
                }
            }
            Debug.LogError("Map.Generate: No more retry!");
            // The user sees a locked error dialog before GenerateMap returns false.
            DialogService.GetInstance().ShowMessage("Game", "MapGenerationError", null, null, null, null, true, null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.Locked, null, null, null, null);
            return GenerationResult.Abort;
        }
    }
    // MirrorZ mirrors across the Z axis (x negated), MirrorX across the X axis (z negated), Rotate turns half a turn around the centre
    public void GetSymmetricalTransform(MarkerLayout.SymmetryMode mode, Vector3L position, Vector3L forward, ref Vector3L symmetricalPosition, ref Vector3L symmetricalForward)
    {
        // Example: MirrorZ maps (300, 0, -200) to (-300, 0, -200), and Rotate maps it to (-300, 0,
        // 200); y is never changed.
        long xSign = mode == MarkerLayout.SymmetryMode.MirrorX ? 1L : -1L;
        long zSign = mode == MarkerLayout.SymmetryMode.MirrorZ ? 1L : -1L;
        symmetricalPosition = new Vector3L(xSign * position.x, position.y, zSign * position.z);
        symmetricalForward = new Vector3L(xSign * forward.x, forward.y, zSign * forward.z);
    }
    /// <summary>
    /// Same result as GetSymmetricalTransform, exposed under another name.
    /// </summary>
    public void GetSymmetricPlacement(MarkerLayout.SymmetryMode mode, Vector3L position, Vector3L forward, ref Vector3L symmetricalPosition, ref Vector3L symmetricalForward)
    {
        GetSymmetricalTransform(mode, position, forward, ref symmetricalPosition, ref symmetricalForward);
    }
}
