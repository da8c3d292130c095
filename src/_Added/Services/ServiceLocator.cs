using System;
using System.Collections.Generic;
using UnityEngine;

// Finds the game's screens by type, and opens them: the screen opened last is the current one, and going back closes it and shows the one before.
public class ServiceLocator : MonoBehaviour
{

	public static ServiceLocator Instance { get; private set; }

	private readonly Dictionary<Type, Component> found = new Dictionary<Type, Component>();
	private readonly List<Component> history = new List<Component>();

	public ServiceLocator()
	{
		Instance = this;
	}

	public static ServiceLocator GetInstance() { return Instance; }
	public static ServiceLocator Get() { return Instance; }
	public static ServiceLocator GetShared() { return Instance; }

	public T Get<T>() where T : Component
	{
		Component component;
		// A cached component that Unity has destroyed compares equal to null, so it is looked up
		// again.
		if (!found.TryGetValue(typeof(T), out component) || component == null)
		{
			// FindObjectsOfTypeAll also returns inactive objects and loaded assets, so hidden
			// screens are found. When several match, the first one returned is kept.
			T[] all = Resources.FindObjectsOfTypeAll<T>();
			component = all.Length > 0 ? all[0] : null;
			if (component == null)
			{
				Debug.LogWarningFormat("ServiceLocator: no {0} in the scene", typeof(T).Name);
				// A miss is not cached, so the next call searches again.
				return null;
			}
			found[typeof(T)] = component;
		}
		return (T)component;
	}

	public T Find<T>() where T : Component { return Get<T>(); }
	public T Resolve<T>() where T : Component { return Get<T>(); }
	public T GetService<T>() where T : Component { return Get<T>(); }
	public T GetPanel<T>() where T : Component { return Get<T>(); }
	public T GetScreen<T>() where T : Component { return Get<T>(); }

	// Looks the screen up again (after a scene load)
	public T Register<T>() where T : Component
	{
		found.Remove(typeof(T));
		return Get<T>();
	}

	public T Open<T>() where T : Component
	{
		T screen = Get<T>();
		if (screen == null) return null;
		SetCurrentScreen(screen);
		SetShown(screen, true);
		return screen;
	}

	// The screen shown last is the current one: the one shown before it goes
	public void SetCurrentScreen(Component screen)
	{
		Component current = GetCurrentScreen();
		// The previous screen is hidden only when it is a different one, so reopening the current
		// screen keeps it shown.
		if (current != null && current != screen) SetShown(current, false);
		// Remove then Add moves a listed screen to the top, so each screen is in the history once.
		history.Remove(screen);
		history.Add(screen);
	}

	// Shows the screen refreshed, as the header's buttons do
	public T ShowPanel<T>() where T : Component
	{
		SceneBase scene = Get<T>() as SceneBase;
		// A SceneBase is only refreshed. It is neither made current nor shown, while other screens
		// open normally.
		if (scene == null) return Open<T>();
		scene.RefreshScreen();
		return scene as T;
	}

	// Back: closes the current screen and shows the previous one
	public void GoBack()
	{
		Component current = GetCurrentScreen();
		if (current == null) return;
		// The current screen leaves the history before it is hidden, so the next lookup returns
		// the one below it.
		history.Remove(current);
		SetShown(current, false);
		Component previous = GetCurrentScreen();
		if (previous != null) SetShown(previous, true);
	}

	public Component GetCurrentScreen()
	{
		// Walks down from the top and drops destroyed screens on the way, so a dead screen is
		// never returned.
		for (int i = history.Count - 1; i >= 0; i--)
		{
			if (history[i] != null) return history[i];
			history.RemoveAt(i);
		}
		return null;
	}

	private static void SetShown(Component screen, bool shown)
	{
		// Screens with their own Show and Hide use them, and all others just toggle their
		// GameObject.
		ActivatableBehaviour activatable = screen as ActivatableBehaviour;
		if (activatable == null)
		{
			screen.gameObject.SetActive(shown);
		}
		else if (shown)
		{
			activatable.Show();
		}
		else
		{
			activatable.Hide();
		}
	}
}
