// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Transform)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{


	public class Object
	{
		private string name_;
		internal bool destroyed;

		public virtual string name { get { return name_ ?? ""; } set { name_ = value; } }


		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// Instantiate: clones a GameObject with its children and components, or a ScriptableObject
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// The clone is awoken inside Clone before the position and rotation are set, so its
			// Awake sees the original's pose; in Unity the new object already stands at the given
			// pose when Awake runs.
			T copy = (T)Clone(original, null, false);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T copy = Instantiate(original, position, rotation);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null) t.SetParent(parent, true);
			return copy;
		}
		public static Object Instantiate(Object original) { return Clone(original, null, false); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false); }

		static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				SerializedCopy.CopyFields(so, copy, new Dictionary<object, object>());
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			GameObject clone = SerializedCopy.CloneHierarchy(source, map);
			clone.name = source.name + "(Clone)";
			clone.transform.SetParent(parent, worldPositionStays);
			foreach (var pair in map.ToList())
				if (pair.Key is Component src && !(src is Transform))
					SerializedCopy.CopyFields(src, pair.Value, map);
			clone.AwakeTree();
			if (original is GameObject) return clone;
			return (Object)map[original];
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			if (t > 0f) { PlayerLoop.Later(t, () => DestroyImmediate(obj)); return; }
			PlayerLoop.Later(0f, () => DestroyImmediate(obj));
			if (obj is GameObject go) go.MarkForDestroy();
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			// For an Object that is neither a GameObject nor a Component, such as a
			// ScriptableObject, only the destroyed flag is set and no OnDestroy message is sent,
			// which Unity does send.
			if (obj is GameObject go) go.DestroyNow();
			else if (obj is Component c) c.gameObject.RemoveComponent(c);
			else obj.destroyed = true;
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		/// <summary>
		/// Only components on active GameObjects are searched, so asking for GameObject or a
		/// ScriptableObject type gives an empty array here, while Unity returns such loaded
		/// objects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.All().Where(g => g.activeInHierarchy).SelectMany(g => g.Components()).OfType<T>()
				.Where(c => !(c is Behaviour b) || b.enabled).ToArray();
		}
	}

	// Unity's serializer copy: public and [SerializeField] fields, references inside the copied hierarchy remapped
	static class SerializedCopy
	{

		internal static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
		{
			var clone = new GameObject(source.name, false);
			clone.activeSelfFlag = source.activeSelf;
			clone.tag = source.tag;
			clone.layer = source.layer;
			map[source] = clone;
			foreach (Component c in source.Components())
			{
				Component copy;
				if (c is Transform t)
				{
					copy = clone.transform;
					if (c is RectTransform && !(clone.transform is RectTransform)) copy = clone.ReplaceTransform(new RectTransform());
					((Transform)copy).CopyLocal(t);
				}
				else
				{
					copy = clone.AttachComponent(c.GetType());
					if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabled;
				}
				map[c] = copy;
			}
			foreach (Transform child in source.transform.Children())
			{
				GameObject childClone = CloneHierarchy(child.gameObject, map);
				childClone.transform.SetParentInternal(clone.transform);
			}
			return clone;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						yield return f;
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (value is Object uo) return map.TryGetValue(uo, out object mapped) ? mapped : uo;
			// Unity does not serialize delegates; here the clone shares the source's delegate.
			if (value is Delegate) return value;
			Type type = value.GetType();
			if (type.IsArray)
			{
				var source = (Array)value;
				var array = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) array.SetValue(CopyValue(source.GetValue(i), map), i);
				return array;
			}
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			// Unity does not serialize non-serializable classes or dictionaries, so in its clone
			// such fields keep what the new instance's initialisers give; this stub hands the
			// source's own object to the clone, shared by both.
			if (type.IsValueType || !type.IsSerializable || value is IEnumerable) return value;
			object clone = Activator.CreateInstance(type, true);
			CopyFields(value, clone, map);
			return clone;
		}
	}

	public class GameObject : Object
	{
		static readonly List<GameObject> all = new List<GameObject>();
		internal static IEnumerable<GameObject> All() { return all.ToList(); }
		internal static void Clear()
		{
			foreach (GameObject g in all.Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) g.DestroyNow();
		}

		readonly List<Component> components = new List<Component>();
		Transform transform_;
		internal bool activeSelfFlag = true;
		internal bool dontDestroy;
		internal bool awoken;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool awake)
		{
			this.name = name;
			transform_ = new Transform();
			transform_.Attach(this);
			components.Add(transform_);
			all.Add(this);
			awoken = awake;
		}

		internal IEnumerable<Component> Components() { return components.ToList(); }

		internal Transform ReplaceTransform(Transform t)
		{
			components[components.IndexOf(transform_)] = t;
			t.Attach(this);
			transform_.MoveChildrenTo(t);
			transform_ = t;
			return t;
		}

		public Transform transform { get { return transform_; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return !destroyed && activeSelfFlag && (transform_.parent == null || transform_.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (value == activeSelfFlag) return;
			bool before = activeInHierarchy;
			activeSelfFlag = value;
			if (before != activeInHierarchy) PropagateActive(activeInHierarchy);
		}

		internal void PropagateActive(bool nowActive)
		{
			if (nowActive)
			{
				foreach (Component c in Components()) if (c is Behaviour b && b.gameObject == this) { if (!b.awoken) b.DoAwake(); }
				foreach (Component c in Components()) if (c is Behaviour b && b.enabled && b.gameObject == this) b.DoEnable();
			}
			else
			{
				foreach (Component c in Components()) if (c is Behaviour b && b.enabled && b.awoken) b.DoDisable();
			}
			foreach (Transform child in transform_.Children())
				if (child.gameObject.activeSelfFlag) child.gameObject.PropagateActive(nowActive);
		}

		internal void AwakeTree()
		{
			awoken = true;
			if (activeInHierarchy) PropagateActive(true);
		}

		internal Component AttachComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform)) return transform_ is RectTransform ? transform_ : ReplaceTransform(new RectTransform());
			Component c = AttachComponent(type);
			if (awoken && activeInHierarchy && c is Behaviour b)
			{
				b.DoAwake();
				if (b.enabled && b.gameObject == this) b.DoEnable();
			}
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal void RemoveComponent(Component c)
		{
			if (!components.Remove(c)) return;
			if (c is Behaviour b && b.awoken)
			{
				if (b.enabled && activeInHierarchy) b.DoDisable();
				b.DoDestroy();
			}
			c.destroyed = true;
		}

		internal void MarkForDestroy()
		{
			bool before = activeInHierarchy;
			if (before) PropagateActive(false);
			activeSelfFlag = false;
		}

		internal void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) PropagateActive(false);
			foreach (Transform child in transform_.Children()) child.gameObject.DestroyNow();
			foreach (Component c in Components())
			{
				if (c is Behaviour b && b.awoken) b.DoDestroy();
				c.destroyed = true;
			}
			transform_.SetParentInternal(null);
			destroyed = true;
			all.Remove(this);
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var result = new List<T>();
			Collect(this, includeInactive, result);
			return result.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			result.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform_.Children()) Collect(child.gameObject, includeInactive, result);
		}
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var result = new List<T>();
			for (Transform t = transform_; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.components.OfType<T>());
			return result.ToArray();
		}

		/// <summary>
		/// The options are ignored: with RequireReceiver Unity logs an error when no component has
		/// the method, while this stub stays silent.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in Components())
				if (c is MonoBehaviour mb) mb.CallMessage(methodName, value);
		}

		/// <summary>
		/// Unity's Find also takes a path with '/' through the hierarchy; here the whole string
		/// must equal one object's name.
		/// </summary>
		public static GameObject Find(string name) { return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		GameObject gameObject_;
		internal void Attach(GameObject go) { gameObject_ = go; }

		public GameObject gameObject { get { return gameObject_; } }
		public Transform transform { get { return gameObject_ == null ? null : gameObject_.transform; } }
		public override string name { get { return gameObject_ == null ? base.name : gameObject_.name; } set { if (gameObject_ == null) base.name = value; else gameObject_.name = value; } }

		public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject_.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject_.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject_.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponentsInParent<T>() { return gameObject_.GetComponentsInParent<T>(); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject_.SendMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		internal bool awoken;
		bool started;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (value == enabledFlag) return;
				enabledFlag = value;
				if (gameObject == null || !gameObject.activeInHierarchy || !awoken) return;
				if (value) DoEnable(); else DoDisable();
			}
		}
		public bool isActiveAndEnabled { get { return enabledFlag && gameObject != null && gameObject.activeInHierarchy; } }

		internal void DoAwake() { awoken = true; PlayerLoop.Register(this); Message("Awake"); }
		internal void DoEnable() { Message("OnEnable"); }
		internal void DoDisable() { Message("OnDisable"); }
		internal void DoDestroy() { (this as MonoBehaviour)?.StopAllCoroutines(); Message("OnDestroy"); PlayerLoop.Unregister(this); }
		internal void DoStartOnce() { if (started) return; started = true; Message("Start"); }
		internal bool Started { get { return started; } }

		internal void Message(string name) { (this as MonoBehaviour)?.CallMessage(name, null); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var so = (T)Activator.CreateInstance(typeof(T), true);
			(so as object as ScriptableObject).Message("Awake");
			(so as object as ScriptableObject).Message("OnEnable");
			return so;
		}
		internal void Message(string name)
		{
			for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) { m.Invoke(this, null); return; }
			}
		}
	}
}
