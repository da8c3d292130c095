/*
 * Holds the state fields and public IEnumerator members of a boot iterator nested in GameLoader.
 * MoveNext and Reset only forward to MoveNext6 and Reset2, which carry the step logic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The fields and IEnumerator members of the hand-written boot iterator that no fragment holds
public partial class GameLoader : MonoBehaviour
{

	private sealed partial class StartupSequence2 : IEnumerator, IDisposable, IEnumerator<object>
	{
		public GameLoader owner;
		private int state;
		private object current;
		private bool disposed;
		private float progress;
		private float progressTotal;
		private RuntimePlatform platform;
		private bool isLowEndDevice;
		private bool IsDone;
		private AsyncOperation sceneLoadOperation;

		public object Current { get { return current; } }

		public bool MoveNext()
		{
			return MoveNext6();
		}

		public void Reset()
		{
			Reset2();
		}

		public void Dispose()
		{
			// Dispose only flags the iterator and parks state at -1; it does nothing to a
			// sceneLoadOperation already in flight.
			disposed = true;
			state = -1;
		}
	}
}
