// Plays a scene of the host through the stand-in frame loop, as a person would with the host's
// commands, and reads what happened.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
	readonly StringWriter log = new StringWriter();

	public Play(string scene, int seed = 1, Action before = null)
	{
		Engine.Reset(seed);
		Engine.Out = log;
		Engine.SceneBuilder = Scenes.Build;
		if (before != null) before();
		Assert.True(Scenes.Build(scene));
	}

	public string Output { get { return log.ToString(); } }

	public void Wait(float seconds) { Host.Wait(seconds); }

	public void Tap(string name) { Assert.True(Host.Tap(name), "no " + name); }

	public void Tap(Component c) { Host.Tap(c.transform.position); }

	// Runs frames until the condition holds, at most the given seconds.
	public bool Until(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !condition(); i++) Engine.Frame(null);
		return condition();
	}

	public GameObject Find(string name) { return GameObject.Find(name); }

	public string Text(string name) { return Find(name).GetComponent<TextMesh>().text; }

	public string Sprite(string name) { return Find(name).GetComponent<SpriteRenderer>().sprite.name; }

	public List<T> All<T>() where T : Component
	{
		List<T> found = new List<T>();
		foreach (GameObject go in Engine.SceneObjects())
		{
			T c = go.GetComponent<T>();
			if (c != null) found.Add(c);
		}
		return found;
	}

	public void Dispose()
	{
		Engine.Out = Console.Out;
		Assert.True(Engine.Errors == 0, "script exceptions:\n" + Output);
	}
}
