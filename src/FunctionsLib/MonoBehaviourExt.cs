/*
 * Generic base that answers navigation and progress queries over a loaded, ordered list of
 * missions. Missions are grouped into modes by SlotCount, and a mode counts as won when each of
 * its missions has victory entries. GetHighestMode, GetLastCompletedMode and GetNextUnlockableMode
 * build on each other to find how far the player has advanced through consecutive modes starting
 * at 1.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Gladiabots.Simulation.Tiles;
using Gladiabots.Simulation;
using UnityEngine.Networking;
using Gladiabots.Comm;
using Gladiabots.Arbitrations;
using Gladiabots.Multiplayer;
using Gladiabots.UserInterface;
using Gladiabots.Marketplace;
using Gladiabots.Trophies;
using Gladiabots.GameDataGeneration;
using Newtonsoft.Json.Serialization;
using GARVINOR;
using TMPro;

public abstract class SequencedObjectsBase<T> : ConfigLoaderBase<T>, IMissionSequence
    where T : Mission, new()
{
    protected SequencedObjectsBase() { }

    /// <summary>
    /// Gives -1 when the mission is not in the loaded list.
    /// </summary>
    public int IndexOfObject(Mission mission)
    {
        EnsureLoaded();
        return loadedObjects.IndexOf(mission as T);
    }

    /// <summary>
    /// If the mission is not found, the index is -1 and the first loaded object is returned; the
    /// last object yields null.
    /// </summary>
    public Mission GetNextObject(Mission mission)
    {
        this.EnsureLoaded();
        int index = this.IndexOfObject(mission);
        return index + 1 < loadedObjects.Count ? (Mission)loadedObjects[index + 1] : null;
    }

    /// <summary>
    /// The first object, or a mission not found (index -1, so -2), yields null.
    /// </summary>
    public Mission GetPreviousObject(Mission mission)
    {
        this.EnsureLoaded();
        int index = this.IndexOfObject(mission);
        return index - 1 >= 0 ? (Mission)loadedObjects[index - 1] : null;
    }

    /// <summary>
    /// An empty list counts as all completed.
    /// </summary>
    public bool AllCompleted()
    {
        this.EnsureLoaded();
        for (int i = 0; i < loadedObjects.Count; i++)
        {
            Mission mission = loadedObjects[i] as Mission;
            if (!mission.HasVictoryEntries())
            {
                return false;
            }
        }
        return true;
    }

    public int CountCompleted()
    {
        this.EnsureLoaded();
        int playedMissionsNumber = 0;
        for (int i = 0; i < loadedObjects.Count; i++)
        {
            Mission mission = loadedObjects[i] as Mission;
            if (mission.HasVictoryEntries()) playedMissionsNumber++;
        }
        return playedMissionsNumber;
    }

    /// <summary>
    /// False for an empty list; stops at the first mission whose primary can be played.
    /// </summary>
    public bool AnyUnlocked()
    {
        this.EnsureLoaded();
        for (int i = 0; i < loadedObjects.Count; i++)
        {
            Mission mission = loadedObjects[i] as Mission;
            if (mission.CanPlayPrimary())
            {
                return true;
            }
        }
        return false;
    }

    public virtual bool IsModeAvailable(int mode)
    {
        List<T> list = GetLoadedObjects();
        for (int i = 0; i < list.Count; i++)
        {
            T storableObject = list[i];
            if (storableObject.SlotCount == mode && storableObject.IsSelectable())
            {
                return true;
            }
        }
        return false;
    }

    public virtual bool IsModeCompleted(int mode)
    {
        return AreAllModeMissionsWon(mode);
    }

    // Returns whether all the missions of the specified mode have been won or not
    private bool AreAllModeMissionsWon(int mode)
    {
        // A mode with no missions counts as won, which matters to GetLastCompletedMode.
        List<T> list = GetLoadedObjects();
        for (int i = 0; i < list.Count; i++)
        {
            T storableObject = list[i];
            if (storableObject.SlotCount == mode && !storableObject.HasVictoryEntries())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Resets the caller's list through ListUtility.ResetList, then fills it with the missions
    /// whose SlotCount equals mode, in load order.
    /// </summary>
    public void GetMissionsForMode(int mode, ref List<Mission> missions)
    {
        ListUtility.ResetList<Mission>(ref missions);
        List<T> list = GetLoadedObjects();
        for (int i = 0; i < list.Count; i++)
        {
            T storableObject = list[i];
            if (storableObject.SlotCount == mode)
            {
                missions.Add(storableObject);
            }
        }
    }

    public int CountCompletedForMode(int mode)
    {
        int playedMissionsNumber = 0;
        List<T> list = GetLoadedObjects();
        for (int i = 0; i < list.Count; i++)
        {
            T mission = list[i];
            if (mission.SlotCount == mode && mission.HasVictoryEntries()) playedMissionsNumber++;
        }
        return playedMissionsNumber;
    }

    /// <summary>
    /// Unlike the won checks, this tests primary entries; a mode with no missions passes.
    /// </summary>
    public bool AllForModeSucceeded(int mode)
    {
        List<T> list = GetLoadedObjects();
        for (int i = 0; i < list.Count; i++)
        {
            T missionProgress = list[i];
            if (missionProgress.SlotCount == mode && !missionProgress.HasPrimaryEntries())
            {
                return false;
            }
        }
        return true;
    }

    public bool AnyAvailableForMode(int mode)
    {
        List<T> list = GetLoadedObjects();
        for (int i = 0; i < list.Count; i++)
        {
            T storableObject = list[i];
            if (storableObject.SlotCount == mode && storableObject.CanPlayPrimary())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes the last loaded mission's SlotCount as the highest mode, so the list is expected in
    /// rising mode order; 1 when there is no last object.
    /// </summary>
    public int GetHighestMode()
    {
        Mission lastMission = (Mission)GetLastObject();
        return lastMission == null ? 1 : lastMission.SlotCount;
    }

    /// <summary>
    /// Walks modes from 1 upward and returns the one before the first unwon mode, e.g. with highest
    /// mode 3 and modes 1 and 2 won, mode 3 fails and 2 is returned; 0 when mode 1 is not won.
    /// </summary>
    public int GetLastCompletedMode()
    {
        int endChapter = GetHighestMode();
        for (int i = 1; i <= endChapter; i++)
        {
            if (!IsModeCompleted(i))
            {
                return i - 1;
            }
        }
        return endChapter;
    }

    /// <summary>
    /// Returns -1 once every mode up to the highest is won, else the mode after the last completed
    /// one, e.g. 2 completed of 3 gives 3.
    /// </summary>
    public int GetNextUnlockableMode()
    {
        int chapterNumber = GetHighestMode();
        int firstUnfinishedChapter = GetLastCompletedMode();
        return firstUnfinishedChapter >= chapterNumber ? -1 : firstUnfinishedChapter + 1;
    }
}
