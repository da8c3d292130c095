using System;
using System.Collections;
using UnityEngine;

// Runs coroutines and delayed calls for objects that are not MonoBehaviours (or may get disabled).
public class CoroutineRunner : MonoBehaviour
{
	public static CoroutineRunner Instance { get; private set; }

	public CoroutineRunner()
	{
		// The constructor registers the instance, so Instance is set as soon as AddComponent
		// creates the component.
		Instance = this;
	}

	// Created on first use when the scene holds none
	public static CoroutineRunner GetInstance()
	{
		if (Instance == null)
		{
			GameObject runner = new GameObject("CoroutineRunner");
			// The object is kept across scene loads, so pending delayed calls survive a scene
			// change.
			DontDestroyOnLoad(runner);
			runner.AddComponent<CoroutineRunner>();
		}
		return Instance;
	}

	public static CoroutineRunner Get() { return GetInstance(); }

	// Calls action after delay seconds of game time
	public Coroutine RunDelayed(Action action, float delay)
	{
		return StartCoroutine(CallAfter(action, new WaitForSeconds(delay)));
	}

	public Coroutine InvokeAfter(Action action, float delay) { return RunDelayed(action, delay); }

	// Calls action after delay seconds of real time (ignores pauses and time scale)
	public Coroutine InvokeAfterRealtime(Action action, float delay)
	{
		return StartCoroutine(CallAfter(action, new WaitForSecondsRealtime(delay)));
	}

	IEnumerator CallAfter(Action action, object wait)
	{
		yield return wait;
		// A null action only ends the coroutine after the wait.
		if (action != null)
		{
			action();
		}
	}
}
