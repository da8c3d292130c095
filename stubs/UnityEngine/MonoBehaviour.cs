// Stand-in for the Unity engine's MonoBehaviour, its messages and coroutines
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{

	public class MonoBehaviour : Behaviour
	{
		readonly List<Coroutine> coroutines = new List<Coroutine>();
		readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

		internal void CallMessage(string name, object arg)
		{
			for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsAbstract || m.ContainsGenericParameters) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1 || (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType)) continue;
					object result;
					try
					{
						result = m.Invoke(this, ps.Length == 0 ? null : new[] { arg });
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException);
						return;
					}
					if (result is IEnumerator routine) StartCoroutine(routine);
					return;
				}
			}
		}

		/// <summary>
		/// Unity refuses to start a coroutine on an inactive GameObject and logs an error; this
		/// stub starts and steps it regardless.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.Stop(); coroutines.Remove(routine); } }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToList()) StopCoroutine(c); }

		/// <summary>
		/// Unity logs an error when the named method cannot be found; here CallMessage then does
		/// nothing.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
			PlayerLoop.Later(time, () =>
			{
				int i = invokes.FindIndex(p => p.Key == methodName);
				if (i < 0 || destroyed) return;
				invokes.RemoveAt(i);
				CallMessage(methodName, null);
			});
		}
		public void CancelInvoke(string methodName) { invokes.RemoveAll(p => p.Key == methodName); }

		internal void TickCoroutines()
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				// Here a coroutine only pauses while its behaviour is disabled or its object
				// inactive, and resumes later; in Unity disabling the behaviour does not stop it,
				// and deactivating the GameObject stops it for good.
				if (!isActiveAndEnabled && !c.Done) continue;
				c.Step();
				if (c.Done) coroutines.Remove(c);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly MonoBehaviour owner;
		object waiting;
		internal bool Done { get; private set; }

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
		internal void Stop() { Done = true; stack.Clear(); }

		bool Waiting()
		{
			switch (waiting)
			{
				case null: return false;
				case WaitForSeconds w: return Time.time < w.until;
				case WaitForSecondsRealtime w: return Time.realtimeSinceStartup < w.until;
				case Coroutine c: return !c.Done;
				case AsyncOperation a: return !a.isDone;
				case CustomYieldInstruction y: return y.keepWaiting;
				default: return false;
			}
		}

		// Runs the routine until its next yield that is not yet over
		internal void Step()
		{
			if (Done || Waiting()) return;
			waiting = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is WaitForSecondsRealtime r) r.until = Time.realtimeSinceStartup + r.seconds;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
				waiting = y;
				if (y is AsyncOperation op && op.isDone) { waiting = null; }
				return;
			}
			Done = true;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		internal float until;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		internal readonly float seconds;
		internal float until;
		public WaitForSecondsRealtime(float time) { seconds = time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		bool done;
		public bool allowSceneActivation = true;
		public virtual bool isDone { get { return done; } }
		/// <summary>
		/// Unity calls a handler added after completion at once; with this plain event such a
		/// handler is never called.
		/// </summary>
		public event Action<AsyncOperation> completed;
		internal void Complete() { done = true; completed?.Invoke(this); }
	}

	// The host's part: runs the frames that Unity's player would run
	public static class PlayerLoop
	{
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
		public static float FrameTime = 1f / 60f;

		internal static void Register(Behaviour b) { if (!behaviours.Contains(b)) behaviours.Add(b); }
		internal static void Unregister(Behaviour b) { behaviours.Remove(b); }
		internal static void Later(float delay, Action action) { timers.Add(new KeyValuePair<float, Action>(Time.time + delay, action)); }

		public static void RunFrame()
		{
			Time.Advance(FrameTime);
			foreach (Behaviour b in behaviours.ToList())
				if (b.isActiveAndEnabled && !b.destroyed) b.DoStartOnce();
			foreach (Behaviour b in behaviours.ToList())
				if (b.isActiveAndEnabled && b.Started && !b.destroyed) b.Message("Update");
			foreach (Behaviour b in behaviours.ToList())
				if (b is MonoBehaviour mb && !b.destroyed) mb.TickCoroutines();
			foreach (Behaviour b in behaviours.ToList())
				if (b.isActiveAndEnabled && b.Started && !b.destroyed) b.Message("LateUpdate");
			foreach (var t in timers.Where(t => t.Key <= Time.time).ToList()) { timers.Remove(t); t.Value(); }
			SceneManagement.SceneManager.FinishLoads();
		}
		public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); }
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			// a millisecond a frame, more while web requests are out, so that answers given in real time can arrive
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				RunFrame();
				System.Threading.Thread.Sleep(Networking.UnityWebRequest.InFlight > 0 ? 5 : 1);
			}
			return condition();
		}

		// Ends every object and timer and starts the clock again (a fresh player)
		public static void Reset()
		{
			foreach (GameObject g in GameObject.All()) if (g.transform.parent == null) g.DestroyNow();
			behaviours.Clear();
			timers.Clear();
			Time.ResetClock();
			SceneManagement.SceneManager.ResetScenes();
		}
	}
}
