/*
 * Manager for multiplayer missions that exposes the most recently constructed instance statically
 * and looks missions up by match game mode. Every container accessor returns the same serialized
 * config, from which the base class loads its list. Each lookup converts the game mode to a
 * victory condition and returns the first loaded mission with that condition, logging an error and
 * returning null when none matches; two of them skip the first loaded mission.
 */
using System.Collections.Generic;
using UnityEngine;
using GARVINOR;
using Gladiabots.Simulation;
using Gladiabots.Simulation.Tiles;
using Gladiabots.Trophies.Exceptions;
using Gladiabots.Arbitrations;
using Gladiabots.Multiplayer;
using Gladiabots.Marketplace;

public class MultiplayerMissionManager : SequencedObjectsBase<MultiplayerMission>
{
    /// <summary>
    /// Assigned in the constructor, so it refers to the manager built last and is null before any
    /// is built; the five static getters below all return it.
    /// </summary>
    public static MultiplayerMissionManager Instance { get; private set; }

    /// <summary>
    /// Serialized asset reference returned by all seven container overrides.
    /// </summary>
    [SerializeField]
    protected Gladiabots.MultiplayerMissionsConfig config;

    public MultiplayerMissionManager()
    {
        MultiplayerMissionManager.Instance = this;
    }

    public static MultiplayerMissionManager GetInstance()
    {
        return Instance;
    }

    public static MultiplayerMissionManager GetCurrentInstance()
    {
        return Instance;
    }

    public static MultiplayerMissionManager GetSharedInstance()
    {
        return Instance;
    }

    public static MultiplayerMissionManager GetActiveInstance()
    {
        return Instance;
    }

    public static MultiplayerMissionManager GetDefaultInstance()
    {
        return Instance;
    }

    /// <summary>
    /// The primary and six alternate container overrides all hand back config.
    /// </summary>
    protected override StorableObjectsContainer<MultiplayerMission> GetMissionConfigContainer()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<MultiplayerMission> GetMissionConfigContainerAlt1()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<MultiplayerMission> GetMissionConfigContainerAlt2()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<MultiplayerMission> GetMissionConfigContainerAlt3()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<MultiplayerMission> GetMissionConfigContainerAlt4()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<MultiplayerMission> GetMissionConfigContainerAlt5()
    {
        return this.config;
    }

    protected override StorableObjectsContainer<MultiplayerMission> GetMissionConfigContainerAlt6()
    {
        return this.config;
    }

    /// <summary>
    /// Converts the mode once, then scans from index 0 in load order, so with several missions
    /// sharing a victory condition the earliest wins.
    /// </summary>
    public MultiplayerMission FindMissionForMode(Match.GameMode mode)
    {
        MatchController2.VictoryCondition matchMode = MatchController2.ToVictoryCondition(mode);
        List<MultiplayerMission> even = this.GetLoadedObjects();
        for (int i = 0; i < even.Count; i++)
        {
            MultiplayerMission mission = even[i];
            if (mission.Victory == matchMode)
            {
                return mission;
            }
        }
        Debug.LogErrorFormat("Unable to find a multiplayer mission for {0} match mode!", new object[]
        {
            mode.ToString()
        });
        return null;
    }

    /// <summary>
    /// Starts at index 1, so a match held only by the first loaded mission is not found and null is
    /// returned after logging.
    /// </summary>
    public MultiplayerMission FindMissionForModeFromSecond(Match.GameMode mode)
    {
        MatchController2.VictoryCondition matchMode = MatchController2.ToVictoryCondition(mode);
        List<MultiplayerMission> even = this.GetLoadedObjects();
        for (int i = 1; i < even.Count; i++)
        {
            MultiplayerMission mission = even[i];
            if (mission.Victory == matchMode)
            {
                return mission;
            }
        }
        Debug.LogErrorFormat("TypeFiltersCombination", new object[]
        {
            mode.ToString()
        });
        return null;
    }

    /// <summary>
    /// Same scan as FindMissionForModeFromSecond, starting at index 1, differing only in the logged
    /// message.
    /// </summary>
    public MultiplayerMission FindMissionForModeUnbounded(Match.GameMode mode)
    {
        MatchController2.VictoryCondition matchMode = MatchController2.ToVictoryCondition(mode);
        List<MultiplayerMission> even = this.GetLoadedObjects();
        for (int i = 1; i < even.Count; i++)
        {
            MultiplayerMission mission = even[i];
            if (mission.Victory == matchMode)
            {
                return mission;
            }
        }
        Debug.LogErrorFormat("AIEditor", new object[]
        {
            mode.ToString()
        });
        return null;
    }

    /// <summary>
    /// Same scan from index 0 as FindMissionForMode; when nothing matches it returns null rather
    /// than any fallback mission.
    /// </summary>
    public MultiplayerMission FindMissionForModeOrDefault(Match.GameMode mode)
    {
        MatchController2.VictoryCondition matchMode = MatchController2.ToVictoryCondition(mode);
        List<MultiplayerMission> even = this.GetLoadedObjects();
        for (int i = 0; i < even.Count; i++)
        {
            MultiplayerMission mission = even[i];
            if (mission.Victory == matchMode)
            {
                return mission;
            }
        }
        Debug.LogErrorFormat("AIEditor", new object[]
        {
            mode.ToString()
        });
        return null;
    }
}
