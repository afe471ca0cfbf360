// The host's commands: runs frames of the stand-in engine, turns world points and object names
// into taps, and prints the screen's stand-in.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Host
{
	// Runs one command line; false when it is not a command.
	public static bool Command(string line)
	{
		string[] words = line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		switch (words[0])
		{
			case "wait":
				if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return false;
				Wait(seconds);
				return true;
			case "tap":
				if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
					&& float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
				{
					Tap(new Vector2(x, y));
					return true;
				}
				if (words.Length < 2) return false;
				string name = line.Trim().Substring(4).Trim();
				// A board's buttons come after its open animation: wait for the object up to a second.
				for (int i = 0; i < 60 && GameObject.Find(name) == null; i++) Engine.Frame(null);
				if (!Tap(name)) Engine.Print("host", "no active object named " + name);
				return true;
			case "show":
				foreach (string row in Show()) Engine.Out.WriteLine(row);
				return true;
		}
		return false;
	}

	public static void Wait(float seconds)
	{
		for (int i = (int)System.Math.Round(seconds * 60f); i > 0; i--) Engine.Frame(null);
	}

	// A tap at a world point: one frame.
	public static void Tap(Vector2 world)
	{
		Engine.Frame(Camera.main.WorldToScreenPoint(world));
	}

	// A tap on the active object so named, at the middle of its collider.
	public static bool Tap(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) return false;
		Vector3 p = go.transform.position;
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		if (box != null) p = new Vector3(p.x + box.center.x, p.y + box.center.y, 0f);
		Tap(p);
		return true;
	}

	public static List<string> Show()
	{
		List<string> rows = new List<string>();
		foreach (GameObject go in Engine.SceneObjects())
		{
			if (go.transform.parent == null) Show(go.transform, "", rows);
		}
		return rows;
	}

	static void Show(Transform t, string indent, List<string> rows)
	{
		string row = indent + t.name + " " + t.position;
		SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
		if (sr != null && sr.sprite != null) row += " sprite=" + sr.sprite.name;
		if (t.renderer != null && !t.renderer.enabled) row += " hidden";
		TextMesh text = t.GetComponent<TextMesh>();
		if (text != null) row += " text=\"" + text.text.Replace("\n", "\\n") + "\"";
		BoxCollider2D box = t.GetComponent<BoxCollider2D>();
		if (box != null) row += box.enabled ? " collider=on" : " collider=off";
		rows.Add(row);
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ", rows);
	}
}
