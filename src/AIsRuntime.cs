/*
 * Keeps a globally reachable selection of TargetEntry objects keyed by TargetSelection, on top of
 * the loaded objects of ObjectManagerBase. Each constructor call publishes itself through
 * Instance, so the static accessors return the most recently constructed manager. ToggleOrSelect
 * either selects an entry with an equal key or adds a new one, and the other members read or seed
 * that list.
 */
using System.Collections;
using System.Collections.Generic;

public class SelectionManager : ObjectManagerBase<TargetEntry>
{
    static private SelectionManager instance = null;

    /// <summary>
    /// Coroutine body: it seeds from the favorites only when nothing is loaded, and favorites whose
    /// key is already present are skipped, so a second run adds no duplicates.
    /// </summary>
    public IEnumerator GetSelectionEnumeratorDebug()
    {
        EnsureFullyLoaded();
        if (TotalLoaded() > 0)
        {
            yield break;
        }
        List<TargetEntry> list = FavoriteTargetsManager.Instance.GetAlList();
        for (int i = 0; i < list.Count; i++)
        {
            TargetEntry btai = list[i];
            if (!Contains(btai.Key))
            {
                ToggleOrSelect(btai.Key);
            }
        }
        yield return null;
    }

    public static SelectionManager Instance
    {
        get
        {
            return instance;
        }
        private set
        {
            instance = value;
        }
    }

    /// <summary>
    /// Rebuilds result from the loaded entries whose key has TargetType2 equal to kind, kept in
    /// load order, then sorts them by TargetEntry's own ordering.
    /// </summary>
    public void CollectByKindFromZero(TargetSelection.TargetKind kind, ref List<TargetEntry> result)
    {
        EnsureFullyLoaded();
        ListUtility.Reset(ref result, null);
        for (int i = 0; i < loadedObjects.Count; i++)
        {
            TargetEntry btai = loadedObjects[i];
            if (btai.Key.TargetType2 != kind)
            {
                continue;
            }
            result.Add(btai);
        }
        result.Sort();
    }

    /// <summary>
    /// Linear scan comparing keys with Equals, so the cost grows with the list length.
    /// </summary>
    public bool Contains(TargetSelection program)
    {
        List<TargetEntry> list = GetAlList();
        for (int i = 0; i < list.Count; i++)
        {
            TargetEntry btai = list[i];
            if (btai.Key.Equals(program))
            {
                return true;
            }
        }
        return false;
    }

    public SelectionManager()
    {
        Instance = this;
    }

    public void ToggleOrSelect(TargetSelection program)
    {
        List<TargetEntry> list = GetAlList();
        // Look for if one of those match this selection
        for (int i = 0; i < list.Count; i++)
        {
            TargetEntry btai = list[i];
            if (btai.Key.Equals(program))
            {
                SelectObject(btai, true, true);
                return;
            }
        }
        // Reached only when no existing key equals program; the new entry takes the selection's
        // string form as its name.
        program.PruneUnusedCategories();
        SelectionManager x = this;
        TargetEntry newAI = new TargetEntry();
        newAI.Name = program.ToString();
        newAI.Key = program;
        x.AddObject(newAI, true, true, true, -1);
    }

    public static SelectionManager FetchInstanceC() => Instance;

    public static SelectionManager FetchInstanceD() => Instance;

    public IEnumerator GetSelectionEnumerator() => GetSelectionEnumeratorDebug();

    public IEnumerator GetSelectionEnumeratorBasic() => GetSelectionEnumeratorDebug();

    public void DeselectOrAdd(TargetSelection program) => ToggleOrSelect(program);
}
