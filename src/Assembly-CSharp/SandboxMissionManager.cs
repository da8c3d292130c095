/*
 * Exposes the sandbox missions stored in a serialized SandboxMissionsConfig and searches them by
 * victory condition. Every container override hands the base class the same config. The static
 * accessors all return the single Instance field, which each constructed manager overwrites. The
 * Find methods walk GetObjects in order and return the first mission whose Victory equals the
 * argument and whose IsReleaseCandidate is true, or null. They differ only in whether they start
 * at index 0 or index 1.
 */
using System.Collections.Generic;

using UnityEngine;

using ColorPalette;

using Gladiabots;

public class SandboxMissionManager : SequencedObjectsBase<SandboxMission>
{
    [SerializeField]
    protected SandboxMissionsConfig config;

    /// <summary>
    /// Set in the constructor, so it points at the most recently constructed manager and is null
    /// before any exists.
    /// </summary>
    public static SandboxMissionManager Instance
    {
        get;
        private set;
    }
    public SandboxMissionManager()
    {
        Instance = this;
    }

    public static SandboxMissionManager GetSandboxManager()
    {
        return Instance;
    }

    /// <summary>
    /// Each container override (missions, routes, waves, levels) returns config, so the base class
    /// reads one asset whichever getter it calls.
    /// </summary>
    protected override StorableObjectsContainer<SandboxMission> GetMissionsContainer()
    {
        return config;
    }

    /// <summary>
    /// A mission qualifies when Victory matches and IsReleaseCandidate is true. For [A: other
    /// condition, B: match but not candidate, C: match and candidate] this returns C; an empty list
    /// or no qualifier gives null.
    /// </summary>
    public SandboxMission FindFirstUnlocked(MatchController2.VictoryCondition victoryCondition)
    {
        // The list is read in the order GetObjects returns, and the first qualifier wins, so order
        // in the config decides between several matches.
        List<SandboxMission> missions = this.GetObjects();
        for (int num = 0; num < missions.Count; num++)
        {
            SandboxMission mission = missions[num];
            if (mission.Victory != victoryCondition)
            {
                continue;
            }

            if (mission.IsReleaseCandidate)
            {
                return mission;
            }
        }
        return null;
    }

    /// <summary>
    /// Starts at index 0 like FindFirstUnlocked, so it returns the same mission for the same list.
    /// </summary>
    public SandboxMission FindFirstUnlockedFromStart(MatchController2.VictoryCondition victoryCondition)
    {
        List<SandboxMission> missions = this.GetObjects();
        for (int num = 0; num < missions.Count; num++)
        {
            SandboxMission mission = missions[num];
            if (mission.Victory != victoryCondition)
            {
                continue;
            }

            if (mission.IsReleaseCandidate)
            {
                return mission;
            }
        }
        return null;
    }

    /// <summary>
    /// Every static accessor here returns Instance unchanged; none creates a manager when it is
    /// null.
    /// </summary>
    public static SandboxMissionManager GetSandboxInstance()
    {
        return Instance;
    }

    public static SandboxMissionManager FetchSandboxManager()
    {
        return Instance;
    }

    public static SandboxMissionManager ResolveSandboxManager()
    {
        return Instance;
    }

    public static SandboxMissionManager LookupSandboxManager()
    {
        return Instance;
    }

    protected override StorableObjectsContainer<SandboxMission> GetRoutesContainer()
    {
        return config;
    }

    /// <summary>
    /// Same search from index 0; the argument is a victory condition and no key is read.
    /// </summary>
    public SandboxMission FindUnlockedByMissionKey(MatchController2.VictoryCondition victoryCondition)
    {
        List<SandboxMission> missions = this.GetObjects();
        for (int i = 0; i < missions.Count; i++)
        {
            SandboxMission mission = missions[i];
            if (mission.Victory != victoryCondition)
            {
                continue;
            }
            
            if (mission.IsReleaseCandidate)
            {
                return mission;
            }
        }
        return null;
    }

    /// <summary>
    /// Also returns config.
    /// </summary>
    protected override StorableObjectsContainer<SandboxMission> GetWavesContainer()
    {
        return config;
    }

    public static SandboxMissionManager CurrentSandboxManager()
    {
        return Instance;
    }

    /// <summary>
    /// Returns null when nothing qualifies, as the other Find methods also do.
    /// </summary>
    public SandboxMission FindUnlockedOrNull(MatchController2.VictoryCondition victoryCondition)
    {
        List<SandboxMission> missions = this.GetObjects();
        for (int i = 0; i < missions.Count; i++)
        {
            SandboxMission mission = missions[i];
            if (mission.Victory != victoryCondition)
            {
                continue;
            }

            if (mission.IsReleaseCandidate)
            {
                return mission;
            }
        }
        return null;
    }

    protected override StorableObjectsContainer<SandboxMission> GetLevelsContainer()
    {
        return config;
    }

    /// <summary>
    /// Starts at index 1, so the first mission is never returned. If A and B both match and are
    /// candidates, [A, B] yields B, and a one-element list yields null.
    /// </summary>
    public SandboxMission FindUnlockedAfterFirst(MatchController2.VictoryCondition victoryCondition)
    {
        List<SandboxMission> missions = this.GetObjects();
        for (int num = 1; num < missions.Count; num++)
        {
            SandboxMission mission = missions[num];
            if (mission.Victory != victoryCondition)
            {
                continue;
            }

            if (mission.IsReleaseCandidate)
            {
                return mission;
            }
        }
        return null;
    }

    /// <summary>
    /// Index-0 search, same result as FindFirstUnlocked.
    /// </summary>
    public SandboxMission FindUnlockedMatch(MatchController2.VictoryCondition victoryCondition)
    {
        List<SandboxMission> missions = this.GetObjects();
        for (int num = 0; num < missions.Count; num++)
        {
            SandboxMission mission = missions[num];
            if (mission.Victory != victoryCondition)
            {
                continue;
            }

            if (mission.IsReleaseCandidate)
            {
                return mission;
            }
        }
        return null;
    }

    public static SandboxMissionManager ActiveSandboxManager()
    {
        return Instance;
    }

    /// <summary>
    /// Index-1 search, same result as FindUnlockedAfterFirst.
    /// </summary>
    public SandboxMission FindUnlockedFromSecond(MatchController2.VictoryCondition victoryCondition)
    {
        List<SandboxMission> missions = this.GetObjects();
        for (int num = 1; num < missions.Count; num++)
        {
            SandboxMission mission = missions[num];
            if (mission.Victory != victoryCondition)
            {
                continue;
            }

            if (mission.IsReleaseCandidate)
            {
                return mission;
            }
        }
        return null;
    }

    /// <summary>
    /// Index-0 search.
    /// </summary>
    public SandboxMission FindUnlockedLookup(MatchController2.VictoryCondition victoryCondition)
    {
        List<SandboxMission> missions = this.GetObjects();
        for (int num = 0; num < missions.Count; num++)
        {
            SandboxMission mission = missions[num];
            if (mission.Victory != victoryCondition)
            {
                continue;
            }

            if (mission.IsReleaseCandidate)
            {
                return mission;
            }
        }
        return null;
    }

    /// <summary>
    /// Index-1 search, skipping the first mission.
    /// </summary>
    public SandboxMission FindUnlockedSearch(MatchController2.VictoryCondition victoryCondition)
    {
        List<SandboxMission> missions = this.GetObjects();
        for (int num = 1; num < missions.Count; num++)
        {
            SandboxMission mission = missions[num];
            if (mission.Victory != victoryCondition)
            {
                continue;
            }

            if (mission.IsReleaseCandidate)
            {
                return mission;
            }
        }
        return null;
    }

    public static SandboxMissionManager SharedSandboxManager()
    {
        return Instance;
    }

    /// <summary>
    /// Index-0 search.
    /// </summary>
    public SandboxMission FindUnlockedCandidate(MatchController2.VictoryCondition victoryCondition)
    {
        List<SandboxMission> missions = this.GetObjects();
        for (int num = 0; num < missions.Count; num++)
        {
            SandboxMission mission = missions[num];
            if (mission.Victory != victoryCondition)
            {
                continue;
            }

            if (mission.IsReleaseCandidate)
            {
                return mission;
            }
        }
        return null;
    }
}
