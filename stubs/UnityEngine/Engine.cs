// Stand-in for the Unity player loop: frames on a simulated clock, the MonoBehaviour lifecycle,
// coroutines, scene loading through a builder the host fills, and the main-thread callback queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly Queue<Action> mainThread = new Queue<Action>();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static bool loading;
		static string pendingLevel;

		/// <summary>
		/// Builds the named scene's objects and returns its build index; the host fills it.
		/// </summary>
		public static Func<string, int> SceneBuilder;

		/// <summary>
		/// Where logs and printed device output go.
		/// </summary>
		public static Action<string> Output = Console.WriteLine;

		public static float Time { get; private set; }
		public static float DeltaTime { get; private set; }
		public static string LoadedLevel { get; private set; }
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		/// <summary>
		/// Queues a callback for the next frame, as callbacks from other threads reach Unity.
		/// </summary>
		public static void Post(Action action) { mainThread.Enqueue(action); }

		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			return objects.ToArray().Where(o => !o.destroyed && !o.IsPrefab);
		}

		/// <summary>
		/// The live objects without a parent, in the order they were made.
		/// </summary>
		public static GameObject[] Roots()
		{
			return LiveObjects().Where(o => o.transform.parent == null).ToArray();
		}

		/// <summary>
		/// Marks a hierarchy as a prefab: it stays outside every scene and runs nothing.
		/// </summary>
		public static GameObject MakePrefab(GameObject go)
		{
			go.prefab = true;
			return go;
		}

		/// <summary>
		/// Runs one frame: queued callbacks, Start, Update, coroutines, then a pending level load.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			DeltaTime = deltaTime;
			// The clock advances only by the deltaTime passed to each Frame call, not by real
			// elapsed time as in Unity.
			Time += deltaTime;
			int n = mainThread.Count;
			for (int i = 0; i < n; i++) Guard(mainThread.Dequeue());
			foreach (MonoBehaviour b in Runnable())
			{
				if (!b.started && Runnable().Contains(b))
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in Runnable()) if (b.started && !b.destroyed) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && (c.waitFor == null ? Time >= c.wakeTime : c.waitFor.isDone)) Step(c);
			coroutines.RemoveAll(c => c.done);
			keysDown.Clear();
			if (pendingLevel != null) LoadNow();
		}

		static MonoBehaviour[] Runnable()
		{
			return behaviours.Where(b => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy).ToArray();
		}

		internal static void Step(Coroutine c)
		{
			c.waitFor = null;
			while (!c.done)
			{
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); c.done = true; return; }
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) c.wakeTime = Time + ((WaitForSeconds)y).seconds - 0.0001f;
				else if (y is WWW) c.waitFor = (WWW)y;
				else c.wakeTime = Time + 0.0001f;
				return;
			}
		}

		internal static void LoadLevel(string name) { pendingLevel = name; }

		static void LoadNow()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in LiveObjects())
				if (go.transform.parent == null && !go.kept) DestroyObject(go);
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
			LoadedLevel = name;
			loading = true;
			int index = SceneBuilder(name);
			loading = false;
			foreach (GameObject go in LiveObjects())
				if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Wake(c);
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy) Call(b, "OnLevelWasLoaded", index);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (!loading && !c.gameObject.IsPrefab && c.gameObject.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b is null || b.awoken || b.destroyed) return;
			b.awoken = true;
			Call(b, "Awake");
			if (b.enabled && !b.destroyed) Call(b, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (loading || go.IsPrefab) return;
			foreach (GameObject o in Hierarchy(go))
				foreach (Component c in o.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b is null || b.destroyed) continue;
					if (nowActive && o.activeInHierarchy)
					{
						if (!b.awoken) Wake(b);
						else if (b.enabled) Call(b, "OnEnable");
					}
					else if (!nowActive && o.activeSelf && b.awoken && b.enabled) Call(b, "OnDisable");
				}
		}

		static List<GameObject> Hierarchy(GameObject go)
		{
			List<GameObject> all = new List<GameObject> { go };
			foreach (Transform t in go.transform.children.ToArray()) all.AddRange(Hierarchy(t.gameObject));
			return all;
		}

		internal static void DestroyObject(GameObject go)
		{
			if (go.destroyed) return;
			foreach (GameObject o in Hierarchy(go))
			{
				foreach (Component c in o.components.ToArray()) DestroyComponent(c);
				o.destroyed = true;
			}
			go.transform.SetParent(null);
			objects.RemoveAll(o => o.destroyed);
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (!(b is null) && b.awoken)
			{
				if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
			c.destroyed = true;
			behaviours.Remove(b);
		}

		/// <summary>
		/// Calls OnApplicationQuit on every live behaviour.
		/// </summary>
		public static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray()) if (!b.destroyed && b.awoken) Call(b, "OnApplicationQuit");
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo[] found;
			if (!methodCache.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
				methodCache[key] = found = list.ToArray();
			}
			return found;
		}

		static void Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Methods(b.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == args.Length);
			if (m != null) Invoke(m, b, args);
		}

		static void Invoke(MethodInfo m, object target, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Report(e); }
		}

		internal static void Report(Exception e)
		{
			Output("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		/// <summary>
		/// Unity's SendMessage: every MonoBehaviour of an active object gets the call; among
		/// overloads the one whose parameter takes the value, else one without parameters.
		/// </summary>
		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (!go.activeInHierarchy) return;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b is null || b.destroyed) continue;
				MethodInfo[] ms = Methods(b.GetType(), name);
				if (ms.Length == 0) continue;
				received = true;
				MethodInfo m = hasValue ? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && Takes(x.GetParameters()[0].ParameterType, value)) : null;
				if (m != null) { Invoke(m, b, new object[] { value }); continue; }
				m = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
				if (m != null) { Invoke(m, b, new object[0]); continue; }
				Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + "\n" +
					(hasValue ? "Calling function " + name + " with the wrong type of argument" : "Calling function " + name + " with no parameters but the function requires 1."));
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static bool Takes(Type t, object value)
		{
			return value == null ? !t.IsValueType : t.IsInstanceOfType(value);
		}

		/// <summary>
		/// Deep-clones a hierarchy with its components; references inside the copy are remapped.
		/// </summary>
		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool wasLoading = loading;
			loading = true;
			GameObject copy = CopyTree(source, map, null);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			loading = wasLoading;
			if (!loading && copy.activeInHierarchy)
				foreach (GameObject o in Hierarchy(copy)) if (o.activeInHierarchy) foreach (Component c in o.components.ToArray()) Wake(c);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, Transform parent)
		{
			GameObject copy = new GameObject(source.name);
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParent(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localEulerAngles = source.transform.localEulerAngles;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = copy.AddComponent(c.GetType());
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, map, copy.transform);
			return copy;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					// Unlike Unity's Instantiate, this copy skips List fields and fields holding
					// [Serializable] class instances, so the clone keeps the values those fields
					// were initialised with. It also copies public fields marked [NonSerialized],
					// which Unity does not copy.
					object value = f.GetValue(from);
					// As Unity serializes: values, strings, engine objects and arrays of them.
					if (value == null || value.GetType().IsValueType || value is string || value is Object || value is Array)
						f.SetValue(to, Remap(value, map));
				}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (!(o is null) && map.TryGetValue(o, out mapped)) return mapped;
			Array array = value as Array;
			if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}
	}
}
