// Stand-in for the Lobi SDK (Kayac.Lobi.SDK), the game's ranking and profile service: not its
// code. An account is always ready; the rankings are kept in memory, and every call prints what
// it was asked with the tag [lobi].
using System.Collections.Generic;
using UnityEngine;

namespace Kayac.Lobi.SDK
{
	public static class LobiCoreBridge
	{
		public static bool IsReady() { return true; }

		public static void PresentProfile() { Engine.Print("lobi", "profile"); }
	}

	public static class LobiRankingAPIBridge
	{
		internal static readonly SortedDictionary<string, long> best = new SortedDictionary<string, long>();

		// Keeps the best score per ranking, then answers through the named object's method.
		public static void SendRanking(string gameObjectName, string callbackMethodName, string rankingId, long score)
		{
			if (!best.TryGetValue(rankingId, out long old) || score > old) best[rankingId] = score;
			Engine.Print("lobi", "ranking " + rankingId + " score " + score);
			GameObject receiver = GameObject.Find(gameObjectName);
			if (receiver != null) receiver.SendMessage(callbackMethodName, "ranking " + rankingId + " best " + best[rankingId]);
		}
	}

	public static class LobiRankingBridge
	{
		public static void PresentRanking()
		{
			List<string> rows = new List<string>();
			foreach (KeyValuePair<string, long> kv in LobiRankingAPIBridge.best) rows.Add(kv.Key + " " + kv.Value);
			Engine.Print("lobi", "rankings: " + (rows.Count == 0 ? "none" : string.Join(", ", rows)));
		}
	}
}
