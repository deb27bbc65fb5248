// Stand-in for the realtime client library (RealtimeServer.Client.Lib, pg.realtime): the PvP packets
// with the fields the game reads and writes, and a client that joins a match on the realtime relay
// of the server stand-in over TCP. A packet travels as one line of JSON: its type's name, whether
// the sender wants it back, and its fields. Received packets wait until the game's frame hands them
// to the handlers registered for their types (DispatchPackets), never on the socket's thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace pg.realtime
{
	using RealtimeServer.Client.Lib;

	// Sent by the game: each names the match and the sender's ship (0 for its own).
	public class ActivateDefenseClient : BaseClientPacket
	{
		public int systemType;
		public Dictionary<int, int> salvosAffected;
		public float refreshTime;
	}

	public class DamageShipClient : BaseClientPacket
	{
		public Dictionary<CStaticDataCache.eShipSystemTypes, float> damageTaken;
	}

	public class FireMissilesClient : BaseClientPacket
	{
		public int batteryID, type, numMissiles, salvoID;
	}

	public class InitializeOpponentClient : BaseClientPacket
	{
		public int maxHullHealth, maxShieldHits;
		public float hullRepairPoints, rollTimeStayRolled, rollCooldownTime, rollBaseSpeed;
		public int[] systemMaxStrenghts;
		public float[] systemMaxHealths, systemHealAmounts, offensiveComponentEffects;
	}

	public class ClientDisconnectFromServer : BaseClientPacket
	{
		public ePvPDisconnectionState disconnectionState;
	}

	// Received by the game: shipID 0 is the receiver's own ship.
	public class ActivateDefenseServer : BaseServerPacket
	{
		public int systemType;
		public Dictionary<int, int> salvosAffected;
		public float refreshTime;
	}

	public class DamageShipServer : BaseServerPacket
	{
		public long matchID;
		public Dictionary<CStaticDataCache.eShipSystemTypes, float> damageTaken;
	}

	public class FireMissilesServer : BaseServerPacket
	{
		public int batteryID, type, numMissiles, salvoID;
	}

	public class InitializeOpponentServer : BaseServerPacket
	{
		public int maxHullHealth, maxShieldHits;
		public float hullRepairPoints, rollTimeStayRolled, rollCooldownTime, rollBaseSpeed;
		public int[] systemMaxStrenghts;
		public float[] systemMaxHealths, systemHealAmounts, offensiveComponentEffects;
	}

	public class BattleFinishedServer : BaseServerPacket
	{
		public bool localPlayerWins;
		public int newNumStars;
	}

	public class OpponentDisconnectedServer : BaseServerPacket
	{
		public ePvPDisconnectionState disconnectionState;
		public int newNumStars;
		public bool localWin;
	}
}

namespace RealtimeServer.Client.Lib
{
	public abstract class BaseClientPacket
	{
		public long matchID;
		public int shipID;
	}

	public abstract class BaseServerPacket
	{
		public int shipID;
	}

	/// <summary>A packet to send, and whether the relay also hands it back to its sender.</summary>
	public class ClientPacket
	{
		public BaseClientPacket packet;
		public bool sendToSelf;

		public ClientPacket(BaseClientPacket packet) { this.packet = packet; }
	}

	/// <summary>A packet received: its type's name on the wire and its content.</summary>
	public class ServerPacket
	{
		public string type;
		public BaseServerPacket packet;
	}

	public delegate void ServerPacketHandler(ServerPacket serverPacket, BaseServerPacket basePacket);

	public class RealtimeClient
	{
		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

		readonly Dictionary<string, ServerPacketHandler> m_handlers = new Dictionary<string, ServerPacketHandler>();
		readonly ConcurrentQueue<ServerPacket> m_received = new ConcurrentQueue<ServerPacket>();
		TcpClient m_tcp;
		StreamWriter m_writer;

		public void RegisterHandler(Type packetType, ServerPacketHandler handler)
		{
			m_handlers[packetType.Name] = handler;
		}

		/// <summary>
		/// Joins the match on the relay at host:port, with the stars the player holds; returns once the
		/// relay has taken the player into the match.
		/// </summary>
		public void Connect(string host, int port, long matchID, int stars)
		{
			m_tcp = new TcpClient(host, port);
			m_writer = new StreamWriter(m_tcp.GetStream()) { AutoFlush = true };
			Write(new JsonObject { ["type"] = "Join", ["matchID"] = matchID, ["stars"] = stars });
			StreamReader reader = new StreamReader(m_tcp.GetStream());
			reader.ReadLine();
			new Thread(() => Receive(reader)) { IsBackground = true }.Start();
		}

		public void Send(ClientPacket packet)
		{
			Write(new JsonObject { ["type"] = packet.packet.GetType().Name, ["sendToSelf"] = packet.sendToSelf,
				["packet"] = JsonSerializer.SerializeToNode(packet.packet, packet.packet.GetType(), s_options) });
		}

		void Write(JsonObject line)
		{
			lock (m_writer)
				m_writer.WriteLine(line.ToJsonString());
		}

		void Receive(StreamReader reader)
		{
			try
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					JsonNode node = JsonNode.Parse(line);
					string type = (string)node["type"];
					Type packetType = typeof(BaseServerPacket).Assembly.GetType("pg.realtime." + type);
					if (packetType != null)
						m_received.Enqueue(new ServerPacket { type = type, packet = (BaseServerPacket)node["packet"].Deserialize(packetType, s_options) });
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}

		/// <summary>Hands each packet received since the last call to the handler of its type.</summary>
		public void DispatchPackets()
		{
			ServerPacket packet;
			ServerPacketHandler handler;
			while (m_received.TryDequeue(out packet))
				if (m_handlers.TryGetValue(packet.type, out handler))
					handler(packet, packet.packet);
		}

		public void Disconnect()
		{
			if (m_tcp != null)
				m_tcp.Close();
			m_tcp = null;
		}
	}
}
