// The example host: builds the scene named by its argument (GameView or DuelView), then reads one
// command a line from standard input until its end: 'wait S', 'tap X Y', 'tap NAME', 'show'.
// PlayerPrefs are kept in playerprefs.txt in the current folder between runs.
using System;
using UnityEngine;

public static class Program
{
	const string PrefsFile = "playerprefs.txt";

	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "GameView";
		Engine.Reset(args.Length > 1 ? int.Parse(args[1]) : Environment.TickCount);
		Engine.LoadPrefs(PrefsFile);
		Engine.SceneBuilder = Scenes.Build;
		if (!Scenes.Build(scene))
		{
			Console.Error.WriteLine("unknown scene: " + scene + " (GameView or DuelView)");
			return 2;
		}
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Host.Command(line)) Console.Error.WriteLine("commands: wait S | tap X Y | tap NAME | show");
			Engine.SavePrefs(PrefsFile);
		}
		return 0;
	}
}
