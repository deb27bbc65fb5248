// Stand-in for the realtime server's PvP relay: TCP on 127.0.0.1, one JSON line per packet. A client
// joins with {"type":"Join","matchID","stars"}, answered {"type":"Joined"}; the two clients of a
// match id are paired, and each
// packet one sends (type "<Name>Client") reaches the other as "<Name>Server", its shipID turned to
// the receiver's view (0 is one's own ship), and the sender too when it asks for it (sendToSelf).
// A match ends when a client reports its hull at 0 (BattleFinishedServer to both) or leaves
// (ClientDisconnectFromServer, or its connection drops: OpponentDisconnectedServer to both); the
// winner gains a star, the loser loses one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
	public class Relay : IDisposable
	{
		class Player
		{
			public StreamWriter m_writer;
			public long m_matchID;
			public int m_stars;
		}

		/// <summary>The game's ePvPDisconnectionState for a dropped connection.</summary>
		const int kConnectionLost = 1;

		TcpListener m_listener;
		readonly Dictionary<long, List<Player>> m_matches = new Dictionary<long, List<Player>>();
		public int Port { get; private set; }

		/// <summary>Starts relaying on 127.0.0.1; port 0 takes a free one.</summary>
		public void Start(int port)
		{
			m_listener = new TcpListener(IPAddress.Loopback, port);
			m_listener.Start();
			Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			Task.Run(Accept);
		}

		async Task Accept()
		{
			while (true)
			{
				TcpClient client;
				try { client = await m_listener.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(client));
			}
		}

		void Serve(TcpClient client)
		{
			Player player = new Player { m_writer = new StreamWriter(client.GetStream()) { AutoFlush = true } };
			try
			{
				StreamReader reader = new StreamReader(client.GetStream());
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					JsonObject message = JsonNode.Parse(line).AsObject();
					lock (m_matches)
						Pass(player, message);
				}
			}
			catch (IOException) { }
			lock (m_matches)
				Leave(player);
			client.Close();
		}

		void Pass(Player from, JsonObject message)
		{
			string type = (string)message["type"];
			if (type == "Join")
			{
				from.m_matchID = (long)message["matchID"];
				from.m_stars = (int)message["stars"];
				if (!m_matches.ContainsKey(from.m_matchID))
					m_matches[from.m_matchID] = new List<Player>();
				m_matches[from.m_matchID].Add(from);
				Send(from, "Joined", null);
				return;
			}
			List<Player> match;
			if (!m_matches.TryGetValue(from.m_matchID, out match))
				return;
			Player other = match.Find(p => p != from);
			JsonObject packet = message["packet"].AsObject();

			if (type == "ClientDisconnectFromServer")
			{
				Finish(match, from, "OpponentDisconnectedServer", "localWin", packet["disconnectionState"]);
				return;
			}
			string serverType = type.Substring(0, type.Length - "Client".Length) + "Server";
			if ((bool)message["sendToSelf"])
				Send(from, serverType, packet.DeepClone());
			if (other != null)
			{
				JsonObject theirs = packet.DeepClone().AsObject();
				theirs["shipID"] = (int)packet["shipID"] == 0 ? 1 : 0;
				Send(other, serverType, theirs);
			}
			JsonNode hull = type == "DamageShipClient" ? packet["damageTaken"]["kHull"] : null;
			if (hull != null && (float)hull <= 0)
				Finish(match, from, "BattleFinishedServer", "localPlayerWins", null);
		}

		/// <summary>Ends the match lost by loser: each player hears the outcome and its new stars.</summary>
		void Finish(List<Player> match, Player loser, string type, string winField, JsonNode state)
		{
			foreach (Player p in match)
			{
				bool won = p != loser;
				p.m_stars = won ? p.m_stars + 1 : Math.Max(0, p.m_stars - 1);
				JsonObject packet = new JsonObject { [winField] = won, ["newNumStars"] = p.m_stars };
				if (state != null)
					packet["disconnectionState"] = state.DeepClone();
				Send(p, type, packet);
			}
			m_matches.Remove(loser.m_matchID);
		}

		static void Send(Player to, string type, JsonNode packet)
		{
			try { to.m_writer.WriteLine(new JsonObject { ["type"] = type, ["packet"] = packet }.ToJsonString()); }
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}

		/// <summary>
		/// A connection that ends while its match is on loses the match to the other player
		/// (kConnectionLost); alone in it, the player only leaves.
		/// </summary>
		void Leave(Player player)
		{
			List<Player> match;
			if (m_matches.TryGetValue(player.m_matchID, out match) && match.Contains(player))
			{
				if (match.Count > 1)
				{
					Finish(match, player, "OpponentDisconnectedServer", "localWin", JsonValue.Create(kConnectionLost));
					return;
				}
				m_matches.Remove(player.m_matchID);
			}
		}

		public void Dispose() { m_listener.Stop(); }
	}
}
