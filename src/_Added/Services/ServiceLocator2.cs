using System;
using System.Collections.Generic;
using UnityEngine;

// Finds the game's panels and views by type, shown or not.
public class ServiceLocator2 : MonoBehaviour {

	public static ServiceLocator2 Instance { get; private set; }

	private readonly Dictionary<Type, Component> found = new Dictionary<Type, Component>();

	public ServiceLocator2() {
		Instance = this;
	}

	public static ServiceLocator2 GetInstance() { return Instance; }
	public static ServiceLocator2 GetShared() { return Instance; }
	public static ServiceLocator2 CBLGMEKHPBF() { return Instance; }

	public T Get<T>() where T : Component {
		Component component;
		if (!found.TryGetValue(typeof(T), out component) || component == null) {
			T[] all = Resources.FindObjectsOfTypeAll<T>();
			component = all.Length > 0 ? all[0] : null;
			if (component == null) {
				Debug.LogWarningFormat("ServiceLocator2: no {0} in the scene", typeof(T).Name);
				return null;
			}
			found[typeof(T)] = component;
		}
		return (T)component;
	}

	public T Find<T>() where T : Component { return Get<T>(); }
	public T Resolve<T>() where T : Component { return Get<T>(); }
	public T GetPanel<T>() where T : Component { return Get<T>(); }
	public T CreatePanel<T>() where T : Component { return Get<T>(); }
	public T GetModelByType<T>() where T : Component { return Get<T>(); }
	public T FindService<T>() where T : Component { return Get<T>(); }
	public T ELMGDIJHJMM<T>() where T : Component { return Get<T>(); }

	// Fills the list with every instance of the type
	public void IPPPDCGBEEA<T>(ref List<T> results) where T : Component {
		if (results == null) results = new List<T>();
		results.Clear();
		results.AddRange(Resources.FindObjectsOfTypeAll<T>());
	}
}
