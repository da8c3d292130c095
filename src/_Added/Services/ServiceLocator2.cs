using System;
using System.Collections.Generic;
using UnityEngine;

// Finds the game's panels and views by type, shown or not (the lookup of ServiceLocator, under the names its callers use)
public class ServiceLocator2 : ServiceLocator
{

	/// <summary>
	/// The base constructor runs first and sets ServiceLocator.Instance to this object as well.
	/// </summary>
	public static new ServiceLocator2 Instance { get; private set; }

	public ServiceLocator2()
	{
		Instance = this;
	}

	public static new ServiceLocator2 GetInstance() { return Instance; }
	public static new ServiceLocator2 GetShared() { return Instance; }

	public T CreatePanel<T>() where T : Component { return Get<T>(); }
	public T GetModelByType<T>() where T : Component { return Get<T>(); }
	public T FindService<T>() where T : Component { return Get<T>(); }

	// Fills the list with every instance of the type
	public void FindAll<T>(ref List<T> results) where T : Component
	{
		// A null list is created. An existing list is emptied and reused, then filled with
		// inactive objects and assets too.
		if (results == null) results = new List<T>();
		results.Clear();
		results.AddRange(Resources.FindObjectsOfTypeAll<T>());
	}
}
