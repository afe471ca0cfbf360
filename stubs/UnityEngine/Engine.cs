// Stand-in for the Unity engine (not Unity's code): the player loop, driven by the host. One call
// of Frame is one frame: Start for the new objects, a tap (OnMouseDown), then Start before an
// object's first Update, Update, coroutines, animation clips, OnGUI, then the pending destroys.
// Prefabs built by the host stay out of the scene. Instantiate copies a prefab's hierarchy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static long serial;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Component> fresh = new List<Component>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static int loading;
		private static double clock;
		private static int frame;

		public static TextWriter Out = Console.Out;
		// Exceptions thrown by scripts: printed as Unity's console would, and counted.
		public static int Errors;
		// Builds the named scene; false when the host has no such scene.
		public static Func<string, bool> SceneBuilder;

		public static void Print(string tag, string text) { Out.WriteLine("[" + tag + "] " + text); }

		public static void Reset(int seed)
		{
			foreach (GameObject go in objects.ToArray()) Kill(go);
			pendingDestroys.Clear();
			coroutines.Clear();
			fresh.Clear();
			PlayerPrefs.DeleteAll();
			Random.seed = seed;
			Time.time = 0f;
			Time.timeScale = 1f;
			clock = 0;
			frame = 0;
			Errors = 0;
			Input.tap = null;
		}

		public static IEnumerable<GameObject> SceneObjects()
		{
			for (int i = 0; i < objects.Count; i++) yield return objects[i];
		}

		public static GameObject Prefab(string name) { return new GameObject(name, true); }

		public static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name, parent.prefab);
			go.transform.SetParent(parent.transform);
			return go;
		}

		// Runs the host's scene building as a scene load: Awake once every field is set.
		public static void Build(Action build)
		{
			loading++;
			try { build(); }
			finally { loading--; }
			if (loading > 0) return;
			Component[] created = fresh.ToArray();
			fresh.Clear();
			foreach (Component c in created) Awake(c);
		}

		public static void LoadLevel(string name)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.transform.root.gameObject.kept) Kill(go);
			}
			Print("scene", name);
			if (SceneBuilder != null) SceneBuilder(name);
		}

		public static void LoadPrefs(string path)
		{
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] kv = line.Split('=');
				if (kv.Length == 2 && int.TryParse(kv[1], out int v)) PlayerPrefs.SetInt(kv[0], v);
			}
		}

		public static void SavePrefs(string path)
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in PlayerPrefs.ints) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(path, lines);
		}

		public static void Frame(Vector2? tapScreenPoint)
		{
			frame++;
			clock += Time.deltaTime;
			Time.time = (float)clock;
			Input.tap = tapScreenPoint;
			// As in Unity, the objects made last frame start before the input events come.
			StartNew();
			Camera cam = Camera.main;
			if (tapScreenPoint.HasValue && cam)
			{
				Collider2D hit = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(tapScreenPoint.Value));
				if (hit) Send(hit.gameObject, "OnMouseDown");
			}
			StartNew();
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started && Alive(mb) && mb.enabled) Call(mb, "Update", null);
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!Alive(co.owner) || !co.owner.gameObject) coroutines.Remove(co);
				else if (frame >= co.resumeFrame && Time.time + 1e-4f >= co.resumeTime && !Resume(co)) coroutines.Remove(co);
			}
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c is Animation a && a.enabled && !a.destroyed) a.Advance(Time.deltaTime);
				}
			}
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started && Alive(mb) && mb.enabled) Call(mb, "OnGUI", null);
			}
			for (int i = 0; i < pendingDestroys.Count;)
			{
				KeyValuePair<Object, float> p = pendingDestroys[i];
				if (p.Value <= Time.time + 1e-4f)
				{
					pendingDestroys.RemoveAt(i);
					Kill(p.Key);
				}
				else i++;
			}
			Input.tap = null;
		}

		static void StartNew()
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!mb.started && Alive(mb) && mb.enabled)
				{
					mb.started = true;
					Call(mb, "Start", null);
				}
			}
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static bool IsPendingDestroy(GameObject go)
		{
			return pendingDestroys.Exists(p => ReferenceEquals(p.Key, go) && p.Value <= Time.time + 1e-4f);
		}

		internal static void Created(Component c)
		{
			if (loading > 0) fresh.Add(c);
			else Awake(c);
		}

		static void Awake(Component c)
		{
			if (c.destroyed || c.gameObject.prefab) return;
			// Only Awake is sent here; Unity also calls OnEnable on an enabled behaviour after its
			// Awake, which this stub never does.
			if (c is MonoBehaviour mb) Call(mb, "Awake", null);
			if (c is Animation a && a.playAutomatically && a.enabled) a.Play();
		}

		static bool Alive(MonoBehaviour mb)
		{
			return !mb.destroyed && !mb.gameObject.destroyed && !mb.gameObject.prefab;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour mb) list.Add(mb);
				}
			}
			return list;
		}

		static void Send(GameObject go, string method)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.enabled && Alive(mb)) Call(mb, method, null);
			}
		}

		internal static void Call(MonoBehaviour mb, string method, object arg)
		{
			Type type = mb.GetType();
			string key = type.FullName + "." + method + (arg == null ? "" : "/1");
			if (!methods.TryGetValue(key, out MethodInfo mi))
			{
				for (Type t = type; mi == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1)) mi = m;
					}
				}
				methods[key] = mi;
			}
			if (mi == null) return;
			try
			{
				object result = mi.Invoke(mb, arg == null ? null : new[] { arg });
				if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Report(type.Name + "." + method, e.InnerException);
			}
		}

		internal static bool Resume(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e)
			{
				Report(co.owner.GetType().Name + " coroutine", e);
				return false;
			}
			if (!more) return false;
			co.resumeFrame = frame + 1;
			// Any yielded value other than WaitForSeconds waits one frame here, unlike Unity,
			// where yielding a Coroutine waits until that coroutine finishes.
			co.resumeTime = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
			return true;
		}

		static void Report(string where, Exception e)
		{
			Errors++;
			string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Print("log", e.GetType().Name + " in " + where + ": " + e.Message + " " + at);
		}

		internal static GameObject Clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				CopyFields(p.Key, p.Value, map);
				p.Value.Copied();
			}
			foreach (KeyValuePair<Component, Component> p in pairs) Created(p.Value);
			return root;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name, false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.eulerAngles = source.transform.eulerAngles;
			copy.transform.localScale = source.transform.localScale;
			if (parent != null) copy.transform.SetParent(parent);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in source.transform.children.ToArray()) CloneTree(child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		// Public and [SerializeField] fields are copied (engine components keep all their data);
		// references into the copied hierarchy are pointed at the copy; private fields start fresh.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		/// <summary>
		/// Lists and other non-array reference values are shared between original and copy in this
		/// stub, unlike Unity's Instantiate, which gives the copy its own serialized lists.
		/// </summary>
		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				if (a.Rank == 1)
				{
					for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				}
				return copy;
			}
			return value;
		}

		/// <summary>
		/// Objects die without OnDisable or OnDestroy being sent, unlike Unity, which calls
		/// OnDestroy on destroyed scripts.
		/// </summary>
		internal static void Kill(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
				objects.Remove(go);
				go.transform.SetParent(null);
			}
			else if (o is Component c && !(c is Transform))
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}
	}
}
