// Game server stand-in: the live and PvP events running now (CheckForLiveEvent.php, CheckForPvPEvent.php),
// the leaderboard event's standings, battle tokens, signed scores and free plays
// (GetCurrentLeaderboardStandings.php, SendBattleScoreToLeaderboard.php, GetPostBattleLeaderboardRankAndScore.php),
// the second mode's victory counts and boss (IncrementLiveEventMode2VictoryCount.php, ProcessLiveEventMode2Start.php),
// and the prize pods of ended leaderboard events, each handed out once (CheckForPrizePod.php).
// The events are scheduled in <data folder>/LiveEvents.json, read at each request:
// {"live": [{"start", "end" (UTC, yyyy-MM-dd HH:mm:ss), "victoryGates": [easy, medium, hard], "bossSeconds",
//   "row": the event's CLiveEventDef row, its key the event's id}], "pvp": [{"start", "end", "row"}]}.
// What players send is kept in memory for the server's run.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class LiveEvents
	{
		/// <summary>The key the game signs its leaderboard scores with.</summary>
		const string LeaderboardKey = "YOUR_LEADERBOARD_HMAC_KEY";
		const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
		const int LeaderboardType = 2, TopRows = 10, RowsAroundPlayer = 2;
		static readonly string[] s_difficulties = { "kEasy", "kMedium", "kHard" };

		class Score
		{
			public int m_playerID;
			public string m_name;
			public int m_score;
			public int m_difficulty;
		}

		class EventState
		{
			/// <summary>Scores in the order first sent; the standings keep that order between equal scores.</summary>
			public List<Score> m_scores = new List<Score>();
			public Dictionary<int, int> m_battleTokens = new Dictionary<int, int>();
			public Dictionary<int, DateTime> m_lastFreePlay = new Dictionary<int, DateTime>();
			public Dictionary<int, int[]> m_victories = new Dictionary<int, int[]>();
			public Dictionary<int, DateTime> m_bossUnlocked = new Dictionary<int, DateTime>();
			public bool m_podsGiven;
		}

		class Pod
		{
			public int m_rowID, m_playerID, m_podID, m_eventID, m_position, m_numPlayers;
		}

		class Store
		{
			public Dictionary<int, EventState> m_events = new Dictionary<int, EventState>();
			public List<Pod> m_pods = new List<Pod>();
			public int m_lastBattleToken;
		}

		static readonly ConditionalWeakTable<Server, Store> s_stores = new ConditionalWeakTable<Server, Store>();

		static string Error(string error)
		{
			return new JsonObject { ["error"] = error }.ToJsonString();
		}

		static DateTime Time(JsonNode node)
		{
			return DateTime.ParseExact((string)node, TimeFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>The scheduled events of a kind ("live" or "pvp").</summary>
		static IEnumerable<JsonNode> Schedule(Server server, string kind)
		{
			string file = Path.Combine(server.DataPath, "LiveEvents.json");
			JsonNode schedule = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) : null;
			return schedule == null || schedule[kind] == null ? Enumerable.Empty<JsonNode>() : schedule[kind].AsArray();
		}

		/// <summary>The event of a kind running now, or null.</summary>
		internal static JsonNode Current(Server server, string kind)
		{
			DateTime now = DateTime.UtcNow;
			return Schedule(server, kind).FirstOrDefault(e => Time(e["start"]) <= now && now < Time(e["end"]));
		}

		static EventState State(Server server, JsonNode liveEvent)
		{
			Store store = s_stores.GetOrCreateValue(server);
			int id = (int)liveEvent["row"]["key"];
			EventState state;
			if (!store.m_events.TryGetValue(id, out state))
				store.m_events[id] = state = new EventState();
			return state;
		}

		static string CheckForEvent(Server server, string kind)
		{
			JsonNode running = Current(server, kind);
			if (running == null)
				return "{}";
			JsonObject row = running["row"].DeepClone().AsObject();
			row["EndTime"] = (string)running["end"];
			return new JsonObject { ["event"] = row }.ToJsonString();
		}

		/// <summary>Answers {"event": the live event's row with its EndTime}, or {} when none runs.</summary>
		public static string CheckForLiveEvent(Server server, NameValueCollection form)
		{
			return CheckForEvent(server, "live");
		}

		public static string CheckForPvPEvent(Server server, NameValueCollection form)
		{
			return CheckForEvent(server, "pvp");
		}

		/// <summary>The answer for the signed-in player, the live event running now and the player's state in it; refused when no one is signed in or no event runs.</summary>
		static string Playing(Server server, NameValueCollection form, Func<Accounts.Account, JsonNode, EventState, string> answer)
		{
			Accounts.Account account = Accounts.SignedIn(server, form);
			JsonNode liveEvent = Current(server, "live");
			if (account == null || liveEvent == null)
				throw new Server.Refused(account == null ? "AUTH_FAILED" : "NO_EVENT");
			return answer(account, liveEvent, State(server, liveEvent));
		}

		static List<Score> Standings(EventState state)
		{
			return state.m_scores.OrderByDescending(s => s.m_score).ToList();
		}

		static void AddRows(List<string> fields, List<Score> standings, int from, int to)
		{
			for (int i = from; i < to; i++)
			{
				fields.Add(standings[i].m_playerID + "&" + standings[i].m_name);
				fields.Add(standings[i].m_score.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Answers the top rows (id&amp;name, score), then, for a player ranked below them, BREAK, the
		/// zero-based rank of the first row around the player and those rows; then the time of the
		/// player's last free play (empty for none) and a new battle token for the next score. An
		/// empty leaderboard starts with an empty field.
		/// </summary>
		public static string GetCurrentLeaderboardStandings(Server server, NameValueCollection form)
		{
			return Playing(server, form, (account, liveEvent, state) =>
			{
				List<Score> standings = Standings(state);
				List<string> fields = new List<string>();
				AddRows(fields, standings, 0, Math.Min(TopRows, standings.Count));
				int rank = standings.FindIndex(s => s.m_playerID == account.m_playerID);
				if (rank >= TopRows)
				{
					int from = Math.Max(TopRows, rank - RowsAroundPlayer);
					fields.Add("BREAK");
					fields.Add(from.ToString(CultureInfo.InvariantCulture));
					AddRows(fields, standings, from, Math.Min(standings.Count, rank + RowsAroundPlayer + 1));
				}
				if (fields.Count == 0)
					fields.Add("");
				DateTime lastFreePlay;
				fields.Add(state.m_lastFreePlay.TryGetValue(account.m_playerID, out lastFreePlay) ? lastFreePlay.ToString(TimeFormat, CultureInfo.InvariantCulture) : "");
				int token = ++s_stores.GetOrCreateValue(server).m_lastBattleToken;
				state.m_battleTokens[account.m_playerID] = token;
				fields.Add(token.ToString(CultureInfo.InvariantCulture));
				return string.Join(",", fields);
			});
		}

		/// <summary>
		/// Form: ticks (the battle's score), df (difficulty), data: the base64 HMAC-SHA1 of the battle
		/// token last given to the player, the score and the access token. A score signed with that
		/// token is added to the player's; the token is then used up. A battle after the free-play
		/// cooldown was the free one.
		/// </summary>
		public static string SendBattleScoreToLeaderboard(Server server, NameValueCollection form)
		{
			return Playing(server, form, (account, liveEvent, state) =>
			{
				int token;
				if (!state.m_battleTokens.TryGetValue(account.m_playerID, out token))
					return Error("NO_BATTLE_TOKEN");
				HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(LeaderboardKey));
				string signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(token + form["ticks"] + account.m_accessToken)));
				if (signature != form["data"])
					return Error("BAD_SIGNATURE");
				state.m_battleTokens.Remove(account.m_playerID);

				Score score = state.m_scores.Find(s => s.m_playerID == account.m_playerID);
				if (score == null)
					state.m_scores.Add(score = new Score { m_playerID = account.m_playerID });
				score.m_name = (string)account.m_player["captainName"];
				score.m_score += int.Parse(form["ticks"], CultureInfo.InvariantCulture);
				score.m_difficulty = int.Parse(form["df"], CultureInfo.InvariantCulture);
				DateTime lastFreePlay;
				if (!state.m_lastFreePlay.TryGetValue(account.m_playerID, out lastFreePlay)
					|| lastFreePlay.AddSeconds((int)liveEvent["row"]["freePlayCooldown"]) <= DateTime.UtcNow)
					state.m_lastFreePlay[account.m_playerID] = DateTime.UtcNow;
				return "{}";
			});
		}

		/// <summary>Answers the player's zero-based rank and score, or -1,0 when not ranked.</summary>
		public static string GetPostBattleLeaderboardRankAndScore(Server server, NameValueCollection form)
		{
			return Playing(server, form, (account, liveEvent, state) =>
			{
				List<Score> standings = Standings(state);
				int rank = standings.FindIndex(s => s.m_playerID == account.m_playerID);
				return rank + "," + (rank < 0 ? 0 : standings[rank].m_score);
			});
		}

		/// <summary>
		/// Form: difficulty (kEasy, kMedium, kHard). Counts a victory; once every difficulty's count
		/// reaches its gate the boss is unlocked for the event's bossSeconds.
		/// </summary>
		public static string IncrementLiveEventMode2VictoryCount(Server server, NameValueCollection form)
		{
			return Playing(server, form, (account, liveEvent, state) =>
			{
				int difficulty = Array.IndexOf(s_difficulties, form["difficulty"]);
				if (difficulty < 0)
					return Error("BAD_DIFFICULTY");
				int[] victories;
				if (!state.m_victories.TryGetValue(account.m_playerID, out victories))
					state.m_victories[account.m_playerID] = victories = new int[s_difficulties.Length];
				victories[difficulty]++;
				JsonArray gates = liveEvent["victoryGates"].AsArray();
				bool allReached = true;
				for (int i = 0; i < victories.Length; i++)
					allReached &= victories[i] >= (int)gates[i];
				if (allReached && !state.m_bossUnlocked.ContainsKey(account.m_playerID))
					state.m_bossUnlocked[account.m_playerID] = DateTime.UtcNow;
				return "{}";
			});
		}

		/// <summary>
		/// Answers true and the time left (hh:mm:ss) while the player's boss is unlocked; else false and
		/// each difficulty's victories and gate. When the boss's time is over the counts start again.
		/// </summary>
		public static string ProcessLiveEventMode2Start(Server server, NameValueCollection form)
		{
			return Playing(server, form, (account, liveEvent, state) =>
			{
				DateTime unlocked;
				if (state.m_bossUnlocked.TryGetValue(account.m_playerID, out unlocked))
				{
					TimeSpan left = unlocked.AddSeconds((int)liveEvent["bossSeconds"]) - DateTime.UtcNow;
					if (left > TimeSpan.Zero)
						return "true," + left.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture);
					state.m_bossUnlocked.Remove(account.m_playerID);
					state.m_victories.Remove(account.m_playerID);
				}
				int[] victories;
				if (!state.m_victories.TryGetValue(account.m_playerID, out victories))
					victories = new int[s_difficulties.Length];
				JsonArray gates = liveEvent["victoryGates"].AsArray();
				StringBuilder reply = new StringBuilder("false");
				for (int i = 0; i < victories.Length; i++)
					reply.Append(",").Append(victories[i]).Append(",").Append((int)gates[i]);
				return reply.ToString();
			});
		}

		/// <summary>
		/// Gives each player ranked on a leaderboard event that has ended a prize pod for the
		/// difficulty last played, then hands out the player's first pod, once: pod id, event id, zero-based
		/// final position, number of players, alert title and message, pod row id; empty for none.
		/// </summary>
		public static string CheckForPrizePod(Server server, NameValueCollection form)
		{
			Accounts.Account account = Accounts.SignedIn(server, form);
			if (account == null)
				throw new Server.Refused("AUTH_FAILED");
			Store store = s_stores.GetOrCreateValue(server);
			foreach (JsonNode ended in Schedule(server, "live"))
			{
				JsonNode row = ended["row"];
				EventState state = State(server, ended);
				if (state.m_podsGiven || (int)row["EventType"] != LeaderboardType || Time(ended["end"]) > DateTime.UtcNow)
					continue;
				state.m_podsGiven = true;
				string[] prizes = { "easyPrizeID", "mediumPrizeID", "hardPrizeID" };
				List<Score> standings = Standings(state);
				for (int i = 0; i < standings.Count; i++)
					store.m_pods.Add(new Pod { m_rowID = store.m_pods.Count + 1, m_playerID = standings[i].m_playerID,
						m_podID = (int)row[prizes[standings[i].m_difficulty]], m_eventID = (int)row["key"], m_position = i, m_numPlayers = standings.Count });
			}
			Pod pod = store.m_pods.Find(p => p.m_playerID == account.m_playerID);
			if (pod == null)
				return "";
			store.m_pods.Remove(pod);
			return string.Join(",", pod.m_podID, pod.m_eventID, pod.m_position, pod.m_numPlayers, "Live event over",
				"You finished " + (pod.m_position + 1) + " of " + pod.m_numPlayers + ".", pod.m_rowID);
		}
	}
}
