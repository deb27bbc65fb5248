// Game server stand-in: PvP results the game reports itself (PvPAIVictory.php, a win against the
// PvP AI; a win earns one star) and the match requests of the running PvP event (RequestPvPMatch.php):
// the first two players who ask get one match id, which the realtime relay pairs them by.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class PvP
	{
		class Store
		{
			/// <summary>By PvP event id: the match whose first player waits for an opponent.</summary>
			public Dictionary<int, long> m_waiting = new Dictionary<int, long>();
			/// <summary>The matches that have both their players.</summary>
			public HashSet<long> m_paired = new HashSet<long>();
			public long m_lastMatchID;
		}

		static readonly ConditionalWeakTable<Server, Store> s_stores = new ConditionalWeakTable<Server, Store>();

		/// <summary>Form field "stars": the stars the player held. Answers with the stars held after the win.</summary>
		public static string PvPAIVictory(Server server, NameValueCollection form)
		{
			int stars;
			int.TryParse(form["stars"], out stars);
			return (stars + 1).ToString();
		}

		/// <summary>
		/// Form: "matchID", the match the player already waits in (none on the first request), and
		/// "wait" = 0 when the player stops waiting. The first player to ask gets a new match and waits
		/// in it; the next one joins it. Answers {"matchID", "opponent": whether the match has its
		/// second player}; while it has none, the player asks again with its matchID. The error
		/// NO_EVENT when no PvP event runs.
		/// </summary>
		public static string RequestPvPMatch(Server server, NameValueCollection form)
		{
			JsonNode pvpEvent = LiveEvents.Current(server, "pvp");
			if (pvpEvent == null)
				return new JsonObject { ["error"] = "NO_EVENT" }.ToJsonString();
			Store store = s_stores.GetOrCreateValue(server);
			int eventID = (int)pvpEvent["row"]["key"];
			long matchID, waiting;
			store.m_waiting.TryGetValue(eventID, out waiting);
			if (!long.TryParse(form["matchID"], out matchID) || matchID == 0)
			{
				if (waiting != 0)
				{
					store.m_waiting.Remove(eventID);
					store.m_paired.Add(waiting);
					return Answer(waiting, true);
				}
				matchID = ++store.m_lastMatchID;
				if (form["wait"] != "0")
					store.m_waiting[eventID] = matchID;
			}
			else if (matchID == waiting && form["wait"] == "0")
				store.m_waiting.Remove(eventID);
			return Answer(matchID, store.m_paired.Contains(matchID));
		}

		static string Answer(long matchID, bool opponent)
		{
			return new JsonObject { ["matchID"] = matchID, ["opponent"] = opponent }.ToJsonString();
		}
	}
}
