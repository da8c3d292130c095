/*
 * Serves BotClass definitions loaded from a BotClassesConfig asset through a static instance that
 * the constructor sets, so the most recently constructed repository is the one every static
 * accessor returns. Lookups by id or name go to the base class. When the base returns null, they
 * return a fallback definition from base.GetRandomDef instead. Two lazily built lists cache the
 * non-hidden classes. One is shared by the "available", "filtered" and "visible" getters. The
 * other keeps the first definition regardless of IsHidden and backs the "FromSecond" getters.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotClassRepository : ConfigLoaderBase<BotClass>
{
    static BotClassRepository instance;
    [SerializeField] Gladiabots.BotClassesConfig config;
    /// <summary>
    /// Shared cache for GetAvailableClasses, GetFilteredClasses and GetVisibleClasses; whichever
    /// runs first builds it.
    /// </summary>
    List<BotClass> VList;
    /// <summary>
    /// Shared cache for the three *FromSecond getters.
    /// </summary>
    List<BotClass> VListFromSecond;

    public static BotClassRepository Instance
    {
        get { return instance; }
        private set { instance = value; }
    }

    public static BotClassRepository GetInstance() { return instance; }

    public static BotClassRepository GetSharedInstance() { return instance; }

    /// <summary>
    /// Assigns the static instance, so Instance stays null until one repository has been
    /// constructed.
    /// </summary>
    public BotClassRepository() : base() { BotClassRepository.instance = this; }

    public BotClass GetById(int ID, bool Error = true)
    {
        BotClass Def;
        // The Error flag is passed straight to the base lookup. A null result is replaced rather
        // than returned, so callers never receive null from this method.
        Def = base.FindById(ID, Error);
        if(Def != null) return Def;
        else
            return GetPlaceholderClass();
    }

    public BotClass GetByName(string Name, bool Error = true)
    {
        BotClass Def;
        Def = base.GetDef(Name, Error);
        if(Def != null) return Def;
        else
            return GetDefaultClass();
    }

    public List<BotClass> GetAvailableClasses()
    {
        // Built once and then returned by reference. Callers share this list, and definitions
        // added later are not picked up.
        if(VList == null)
        {
            ListUtility.CreateFreshList(ref VList, null);
            VList.AddRange(base.GetDefinitions());
            for(int i = 0; i < VList.Count; i++)
            {
                BotClass Ref = VList[i];
                // Decrementing i after RemoveAt re-checks the item that shifted into the removed
                // slot. Without it, two hidden classes in a row would leave the second one in.
                if(Ref.IsHidden) VList.RemoveAt(i--);
            }
        }
        return VList;
    }

    public List<BotClass> GetFilteredClasses()
    {
        if(VList == null)
        {
            ListUtility.CreateFreshList(ref VList, null);
            VList.AddRange(base.GetDefinitions());
            for(int i = 0; i < VList.Count; i++)
            {
                BotClass Ref = VList[i];
                if(Ref.IsHidden) VList.RemoveAt(i--);
            }
        }
        return VList;
    }

    public BotClass GetPlaceholderClass()
    {
        return base.GetRandomDef();
    }

    public List<BotClass> GetAvailableClassesFromSecond()
    {
        if(VListFromSecond == null)
        {
            ListUtility.CreateFreshList(ref VListFromSecond, null);
            VListFromSecond.AddRange(base.GetDefinitions());
            // Starting at 1 means the element at index 0 is never tested, so it stays in the list
            // even when hidden.
            for(int i = 1; i < VListFromSecond.Count; i++)
            {
                BotClass Ref = VListFromSecond[i];
                if(Ref.IsHidden) VListFromSecond.RemoveAt(i--);
            }
        }
        return VListFromSecond;
    }

    public BotClass GetDefaultClass()
    {
        return base.GetRandomDef();
    }

    /// <summary>
    /// Both config accessors return the same serialized asset, so the base class reads definitions
    /// from it whichever one it calls.
    /// </summary>
    protected override ColorPalette.StorableObjectsContainer<BotClass> GetClassesConfig()
    {
        return config;
    }

    public List<BotClass> GetVisibleClasses()
    {
        if(VList == null)
        {
            ListUtility.CreateFreshList(ref VList, null);
            VList.AddRange(base.GetDefinitions());
            for(int i = 0; i < VList.Count; i++)
            {
                BotClass Ref = VList[i];
                if(Ref.IsHidden) VList.RemoveAt(i--);
            }
        }
        return VList;
    }

    public BotClass GetFallbackClass()
    {
        return base.GetRandomDef();
    }

    public BotClass FindByKey(string Name, bool Error = true)
    {
        BotClass Def;
        Def = base.GetDef(Name, Error);
        if(Def != null) return Def;
        else
            return GetDefaultClass();
    }

    public BotClass FindByLabel(string Name, bool Error = true)
    {
        BotClass Def;
        Def = base.GetDef(Name, Error);
        if(Def != null) return Def;
        else
            return GetDefaultClass();
    }

    /// <summary>
    /// Same as GetByName apart from its fallback call; every fallback method here returns
    /// base.GetRandomDef.
    /// </summary>
    public BotClass FindByCode(string Name, bool Error = true)
    {
        BotClass Def;
        Def = base.GetDef(Name, Error);
        if(Def != null) return Def;
        else
            return GetFallbackClass();
    }

    public BotClass FindByTag(string Name, bool Error = true)
    {
        BotClass Def;
        Def = base.GetDef(Name, Error);
        if(Def != null) return Def;
        else
            return GetFallbackClass();
    }

    public BotClass FindByIdentifier(string Name, bool Error = true)
    {
        BotClass Def;
        Def = base.GetDef(Name, Error);
        if(Def != null) return Def;
        else
            return GetPlaceholderClass();
    }

    protected override ColorPalette.StorableObjectsContainer<BotClass> GetClassesConfigSource()
    {
        return config;
    }

    /// <summary>
    /// Same base lookup as GetById, differing only in which fallback method it calls.
    /// </summary>
    public BotClass FindById(int ID, bool Error = true)
    {
        BotClass Def;
        Def = base.FindById(ID, Error);
        if(Def != null) return Def;
        else
            return GetDefaultClass();
    }

    public List<BotClass> GetVisibleClassesFromSecond()
    {
        if(VListFromSecond == null)
        {
            ListUtility.CreateFreshList(ref VListFromSecond, null);
            VListFromSecond.AddRange(base.GetDefinitions());
            for(int i = 1; i < VListFromSecond.Count; i++)
            {
                BotClass Ref = VListFromSecond[i];
                if(Ref.IsHidden) VListFromSecond.RemoveAt(i--);
            }
        }
        return VListFromSecond;
    }

    public List<BotClass> GetFilteredClassesFromSecond()
    {
        if(VListFromSecond == null)
        {
            ListUtility.CreateFreshList(ref VListFromSecond, null);
            VListFromSecond.AddRange(base.GetDefinitions());
            for(int i = 1; i < VListFromSecond.Count; i++)
            {
                BotClass Ref = VListFromSecond[i];
                if(Ref.IsHidden) VListFromSecond.RemoveAt(i--);
            }
        }
        return VListFromSecond;
    }
}
