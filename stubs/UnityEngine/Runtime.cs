// Stand-in for the Unity engine (not Unity's code): its static services. Time (1/60 s a frame),
// Input (one tap a frame, from the host), Physics2D.OverlapPoint, a fixed Screen, Resources
// (blank placeholder sprites), PlayerPrefs (ints in memory), Application, Debug, WWW and GUI.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float timeScale = 1f;
		public static float deltaTime { get { return timeScale / 60f; } }
	}

	public enum TouchPhase { Began }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		internal static Vector2? tap;

		public static int touchCount { get { return tap.HasValue ? 1 : 0; } }

		public static Touch GetTouch(int index) { return new Touch { phase = TouchPhase.Began, position = tap.Value }; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && tap.HasValue; }

		public static Vector3 mousePosition { get { return tap ?? new Vector2(); } }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Physics2D
	{
		// Among the enabled box colliders of scene objects under the point, the newest one.
		public static Collider2D OverlapPoint(Vector2 point)
		{
			BoxCollider2D hit = null;
			foreach (GameObject go in Engine.SceneObjects())
			{
				foreach (Component c in go.components)
				{
					if (c is BoxCollider2D box && !box.destroyed && box.enabled && box.Contains(point)) hit = box;
				}
			}
			return hit;
		}
	}

	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// Art is missing: every path gives a blank placeholder named by its path.
		public static T Load<T>(string path) where T : Object, new()
		{
			if (!loaded.TryGetValue(typeof(T).Name + ":" + path, out Object o))
			{
				o = new T { name = path };
				loaded[typeof(T).Name + ":" + path] = o;
			}
			return (T)o;
		}
	}

	public static class PlayerPrefs
	{
		internal static readonly SortedDictionary<string, int> ints = new SortedDictionary<string, int>();

		public static int GetInt(string key) { return ints.TryGetValue(key, out int v) ? v : 0; }

		public static void SetInt(string key, int value) { ints[key] = value; }

		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Application
	{
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		public static void OpenURL(string url) { Engine.Print("url", url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("log", message == null ? "Null" : message.ToString()); }
	}

	public class WWW
	{
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}

	public static class GUI
	{
		public static Color color = Color.white;

		public static void DrawTexture(Rect position, Texture image) { }
	}
}
