/*
 * Drives PvP play end to end over a local relay. The constructor loads static data, builds the
 * player's ship and an opponent ship, and joins both the game's PvP manager and a second
 * RealtimeClient to match 7. Each test then acts on one side and checks the other: packets sent by
 * m_opponent cross the relay and are applied to m_ai, while gameplay messages processed locally
 * act on the player's side or go out to the opponent. Delivery takes frames, so tests wait with
 * Until. Dispose closes both connections before it stops the relay and static data.
 */
using System;
using System.Collections.Generic;
using HonorData;
using HonorEnum;
using pg.realtime;
using RealtimeServer.Client.Lib;
using UnityEngine;
using Xunit;
using Sys = CStaticDataCache.eShipSystemTypes;

public class PvPTests : GameTest
{
	/// <summary>
	/// Started with port 0 so the relay picks its own port; the constructor reads the actual Port
	/// afterwards.
	/// </summary>
	readonly GameServer.Relay m_relay = new GameServer.Relay();
	/// <summary>
	/// Plays the remote player. What it sends reaches the game as the opponent's actions, and it
	/// handles what the game sends only when DispatchPackets is called.
	/// </summary>
	readonly RealtimeClient m_opponent = new RealtimeClient();
	CEngagementManager m_engagement;
	/// <summary>
	/// The player's ship sits at the origin with def 2, and m_ai sits 100 along z with def 1. Both
	/// are also set on the engagement manager, whose salvos and defences the tests inspect.
	/// </summary>
	CCombatShipBase m_player;
	CAIShip m_ai;

	/// <summary>A PvP match 7 on the relay: the player (2 stars, a frigate) against an opponent (3 stars) whose corvette is 100 ahead.</summary>
	public PvPTests()
	{
		// globals is kept so that its PlayerData can be set below, once the player ship exists.
		CHonorGlobals globals = LoadStaticData(MakeGlobals());
		EncounterManager.Singleton.m_encounterData = new Encounter { m_encounterType = eEncounterType.kPVP };
		m_engagement = CEngagementManager.Singleton;
		m_player = m_engagement.m_playerShip = Ship<CCombatShipBase>(true, 2, Vector3.zero);
		m_ai = m_engagement.m_aiShip = Ship<CAIShip>(false, 1, new Vector3(0, 0, 100));
		globals.PlayerData = m_player.PlayerData;
		// The player's only PvP record starts at 2 stars. Stars requires exactly this one record,
		// and tests read 3 after a win and 1 after a loss.
		globals.PlayerData.m_pvpData.Add(new CPvPData(2));

		// The game's server address is built from the relay's port before connecting, so
		// ConnectPvpServer reaches this relay. The opponent joins the same match 7.
		m_relay.Start(0);
		CPvPManager.s_realtimeServer = "127.0.0.1:" + m_relay.Port;
		CPvPManager.Singleton.ConnectPvpServer(7);
		m_opponent.Connect("127.0.0.1", m_relay.Port, 7, 3);
	}

	public override void Dispose()
	{
		// Both clients leave before the relay is disposed. Static data is shut down last, just
		// before the base cleanup.
		CPvPManager.Singleton.DisconnectPvpServer();
		m_opponent.Disconnect();
		m_relay.Dispose();
		ShutdownStaticData();
		base.Dispose();
	}

	/// <summary>
	/// Creates a GameObject at position with a CPlayer marked as player or not, whose ship has hull
	/// 100 and the given def id and whose first missile stock is set to -1. It then adds T and
	/// calls Init with that data.
	/// </summary>
	static T Ship<T>(bool player, int defID, Vector3 position) where T : CCombatShipBase
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.position = position;
		CPlayer data = new CPlayer { m_player = player, m_ship = new CPlayerShip { HullHealth = 100 } };
		data.m_ship.m_data.m_defID = defID;
		data.m_missileStock[0] = -1;
		T ship = go.AddComponent<T>();
		ship.Init(data);
		return ship;
	}

	/// <summary>Runs short frames until done holds.</summary>
	static void Until(Func<bool> done) { RunUntil(done, 0.001f, 400); }

	/// <summary>
	/// Stamps the packet with the match id that both connections joined, then wraps and sends it
	/// from the opponent.
	/// </summary>
	void Send(BaseClientPacket packet)
	{
		packet.matchID = 7;
		m_opponent.Send(new ClientPacket(packet));
	}

	/// <summary>
	/// Assert.Single both returns the record and fails if a second PvP record has been added.
	/// </summary>
	CPvPData Stars { get { return Assert.Single(CHonorGlobals.Singleton.PlayerData.m_pvpData); } }

	[Fact]
	public void OpponentsPacketsReachTheirHandlersAndApplyToTheOpponentsShip()
	{
		// The hull of 50 and the 4 shield hits land on m_ai only after the packet crosses the
		// relay and a frame handles it.
		Send(new InitializeOpponentClient { maxHullHealth = 50, maxShieldHits = 4 });
		Until(() => m_ai.PlayerData.Ship.HullHealth == 50);
		Assert.Equal(4f, m_ai.ShieldDefenseSystem.m_shieldHealth);

		// The opponent fires salvo 9 at the player, as its own ship 0; the player's salvo 5 flies at it.
		Send(new FireMissilesClient { batteryID = 1, type = 0, numMissiles = 3, salvoID = 9 });
		Until(() => m_engagement.m_activeSalvos.ContainsKey(9));
		CFiredMissileBase theirs = m_engagement.m_activeSalvos[9];
		Assert.Equal(new object[] { 3, m_ai }, new object[] { theirs.m_numMissilesInSalvo, theirs.m_owner });
		Assert.Same(theirs, Assert.Single(m_player.m_incomingMissiles));
		// A local message for ship 0 fires salvo 5 of 2 missiles at m_ai, and it becomes m_ai's
		// only incoming missile.
		new CGameplayMessageFireMissiles(0, 0, 0, 2, 5).Process();
		CFiredMissileBase ours = m_engagement.m_activeSalvos[5];
		Assert.Same(ours, Assert.Single(m_ai.m_incomingMissiles));

		// Its counter missiles take one of the player's two missiles; then both of a later salvo.
		Send(new ActivateDefenseClient { systemType = (int)Sys.kAMMDefense, refreshTime = 6, salvosAffected = new Dictionary<int, int> { { 5, 1 } } });
		Until(() => ours.m_numMissilesInSalvo == 1);
		Assert.InRange(m_ai.AMMDefenseSystem.m_refreshTimer, 5.5f, 6f);
		Assert.Contains(m_engagement.m_missileParent.GetComponentsInChildren<CFiredMissileBase>(), m => m.m_owner == m_ai && m.m_def.m_defenseMissile);
		// The same defence processed locally for ship 1 takes the last missile. The salvo is
		// deactivated and dropped from m_activeSalvos and from m_ai's incoming list.
		new CGameplayMessageActivateDefense(1, Sys.kAMMDefense, 6, new Dictionary<int, int> { { 5, 1 } }).Process();
		Assert.False(ours.gameObject.activeSelf || m_engagement.m_activeSalvos.ContainsKey(5));
		Assert.Empty(m_ai.m_incomingMissiles);

		// Each entry lands on its own target: weapons and shields effectiveness become 0.5 and
		// 0.25 while Systems[1] stays 1, kNone's 2 becomes the shield health, and hull 40.9 ends
		// as HullHealth 40.
		Send(new DamageShipClient { damageTaken = new Dictionary<Sys, float> { { Sys.kWeapons, 0.5f }, { Sys.kShields, 0.25f }, { Sys.kNone, 2 }, { Sys.kHull, 40.9f } } });
		Until(() => m_ai.PlayerData.Ship.HullHealth == 40);
		Assert.Equal(new[] { 0.5f, 1f, 0.25f, 2f }, new[] { m_ai.PlayerData.Ship.Systems[0].Effectiveness,
			m_ai.PlayerData.Ship.Systems[1].Effectiveness, m_ai.PlayerData.Ship.Systems[2].Effectiveness, m_ai.ShieldDefenseSystem.m_shieldHealth });

		// A bridge activation with refresh 3 rolls the opponent to 90 degrees about z, and refresh
		// -1 returns it to identity.
		Send(new ActivateDefenseClient { systemType = (int)Sys.kBridge, refreshTime = 3 });
		Until(() => m_ai.transform.localRotation == Quaternion.Euler(0, 0, 90));
		Send(new ActivateDefenseClient { systemType = (int)Sys.kBridge, refreshTime = -1 });
		Until(() => m_ai.transform.localRotation == Quaternion.identity);

		// Its hull at 0 ends the match: the player wins a star and leaves the server.
		Send(new DamageShipClient { damageTaken = new Dictionary<Sys, float> { { Sys.kHull, 0 } } });
		// The points go from 2 to 3, so the win adds one star and opens the after-combat window.
		Until(() => Stars.m_points == 3);
		Assert.True(m_engagement.PlayerVictorious && CWindowManager.Singleton.IsWindowOpen("AfterCombat"));
	}

	[Fact]
	public void MessagesBuildTheirPacketsWithTheMatchIdAndReachTheOpponentThroughTheRelay()
	{
		List<ServerPacket> received = new List<ServerPacket>();
		// The opponent collects every server packet of the five kinds that the messages below turn
		// into.
		foreach (Type type in new[] { typeof(FireMissilesServer), typeof(ActivateDefenseServer), typeof(DamageShipServer), typeof(InitializeOpponentServer), typeof(OpponentDisconnectedServer) })
			m_opponent.RegisterHandler(type, (packet, basePacket) => received.Add(packet));
		CGameplayMessage[] messages = { new CGameplayMessageFireMissiles(0, 1, 0, 2, 4), new CGameplayMessageActivateDefense(0, Sys.kBridge, 2),
			new CGameplayMessageDamageShip(0, new Dictionary<Sys, float> { { Sys.kHull, 30 } }),
			new CGameplayMessageInitializeOpponent(0, 80, 1, 2, 3, 4, new[] { 5 }, new[] { 6f }, new[] { 7f }, 8, new[] { 9f }),
			new CGameplayMessageOpponentDisconnected(ePvPDisconnectionState.kQuit) };
		// Each of these messages builds a packet stamped with match 7, while a battle-finished
		// message builds none.
		Assert.All(messages, m => Assert.Equal(7, m.CreateClientPacket().packet.matchID));
		Assert.Null(new CGameplayMessageBattleFinished().CreateClientPacket());

		foreach (CGameplayMessage message in messages)
			CPvPManager.Singleton.SendGameplayMessage(message);
		// The opponent handles packets only inside DispatchPackets, so the wait calls it on every
		// check.
		Until(() => { m_opponent.DispatchPackets(); return received.Count == 5; });
		FireMissilesServer fired = (FireMissilesServer)received[0].packet;
		// Ship 0 in the message arrives as ship 1 on the opponent's side; battery 1, 2 missiles
		// and salvo 4 arrive unchanged.
		Assert.Equal(new object[] { 1, 1, 2, 4 }, new object[] { fired.shipID, fired.batteryID, fired.numMissiles, fired.salvoID });
		Assert.Equal(30f, ((DamageShipServer)received[2].packet).damageTaken[Sys.kHull]);
		InitializeOpponentServer ship = (InitializeOpponentServer)received[3].packet;
		// From the initialise arguments, 80, 3, 4, the first entry 6 and 8 arrive as max hull,
		// roll base speed, roll cooldown, first system max health and max shield hits.
		Assert.Equal(new object[] { 80, 3f, 4f, 6f, 8 }, new object[] { ship.maxHullHealth, ship.rollBaseSpeed, ship.rollCooldownTime, ship.systemMaxHealths[0], ship.maxShieldHits });
		OpponentDisconnectedServer left = (OpponentDisconnectedServer)received[4].packet;
		// The opponent, which held 3 stars, is told that it won and now has 4.
		Assert.Equal(new object[] { true, 4, ePvPDisconnectionState.kQuit }, new object[] { left.localWin, left.newNumStars, left.disconnectionState });

		// The roll comes back to the sender, whose own ship rolls; leaving loses the match and a star.
		Until(() => Stars.m_points == 1);
		// The player's own roll is to -90 degrees about z, the opposite of the opponent's +90 in
		// the first test.
		Assert.Equal(Quaternion.Euler(0, 0, -90), m_player.transform.localRotation);
		// m_previousPoints keeps the 2 stars held before the loss.
		Assert.Equal(2, Stars.m_previousPoints);
		Assert.False(m_engagement.PlayerVictorious || CPvPManager.Singleton.m_matchEndedDueToOpponentDisconnect);
		Assert.True(CWindowManager.Singleton.IsWindowOpen("AfterCombat"));
	}

	[Fact]
	public void AnOpponentWhoseConnectionDropsLosesTheMatch()
	{
		// Nothing is sent: dropping the opponent's connection alone ends the match in the player's
		// favour with the disconnect flag set.
		m_opponent.Disconnect();
		Until(() => Stars.m_points == 3);
		Assert.True(m_engagement.PlayerVictorious && CPvPManager.Singleton.m_matchEndedDueToOpponentDisconnect);
		Assert.True(CWindowManager.Singleton.IsWindowOpen("AfterCombat"));

		// A disconnect with no new score (-1 stars) leaves the record as it is.
		new CGameplayMessageOpponentDisconnected(ePvPDisconnectionState.kQuit) { m_localWin = true, m_newNumStars = -1 }.Process();
		new CGameplayMessageOpponentDisconnected(ePvPDisconnectionState.kQuit) { m_newNumStars = -1 }.Process();
		// Neither the winning nor the losing variant moves the 3 points.
		Assert.Equal(3, Stars.m_points);
	}

	[Fact]
	public void APvPStartWithNoRelayIsLoggedAndLeavesTheGameOutOfPvP()
	{
		CPvPManager pvp = CPvPManager.Singleton;
		// The test leaves the match and PvP, then stops the relay, so the next connect has nothing
		// to reach.
		pvp.DisconnectPvpServer();
		pvp.ExitPvP();
		m_relay.Dispose();
		// Log returns what is logged while the connect to match 8 fails.
		string log = Log(() => pvp.ConnectPvpServer(8));
		Assert.False(pvp.m_playingPvP || pvp.m_playingPvPAgainstPlayer);
		Assert.Contains("PvP server not reached", log);
		Assert.Equal("NETWORK_ERROR", IMGameFace.s_lastServerFail);
		// s_lastServerFail is static, so it is reset to keep the error out of later tests.
		IMGameFace.s_lastServerFail = string.Empty;
	}

	[Fact]
	public void EachDefenceTakesItsMissilesOutOfTheSalvoAndOnlyEcmAmmAndListlessLasersStartTheirTimer()
	{
		// Places an enemy salvo 9 of 6 missiles aimed at the player directly, without any relay
		// packet.
		CMissileBattery.FireEnemyPvPMissiles(CStaticDataCache.GetMissileDef(0), 1, 6, 9);
		CFiredMissileBase salvo = m_engagement.m_activeSalvos[9];
		// defend processes an activation for ship 0, the player, and returns the count left in
		// salvo 9.
		Func<Sys, Dictionary<int, int>, float, int> defend = (type, salvos, refresh) =>
		{
			new CGameplayMessageActivateDefense(0, type, refresh, salvos).Process();
			return salvo.m_numMissilesInSalvo;
		};
		// An unknown salvo is skipped.
		Assert.Equal(5, defend(Sys.kECMDefense, new Dictionary<int, int> { { 9, 1 }, { 77, 1 } }, 4));
		// Lasers given a salvo list take 2 missiles, leaving 3, but their timer stays 0. Only the
		// listless call below starts it at 5.
		Assert.Equal(3, defend(Sys.kLaserDefense, new Dictionary<int, int> { { 9, 2 } }, 5));
		Assert.Equal(0f, m_player.LaserDefenseSystem.m_refreshTimer);
		Assert.Equal(3, defend(Sys.kLaserDefense, null, 5));
		Assert.Equal(new[] { 4f, 5f }, new[] { m_player.ECMDefenseSystem.m_refreshTimer, m_player.LaserDefenseSystem.m_refreshTimer });
		// Shields and then hull take the rest, 3 to 2 to 0. The emptied salvo is removed and the
		// hull keeps its 100.
		Assert.Equal(2, defend(Sys.kShields, new Dictionary<int, int> { { 9, 1 } }, 0));
		Assert.Equal(0, defend(Sys.kHull, new Dictionary<int, int> { { 9, 2 } }, 0));
		Assert.False(salvo.gameObject.activeSelf || m_engagement.m_activeSalvos.ContainsKey(9));
		Assert.Empty(m_player.m_incomingMissiles);
		Assert.Equal(100f, m_player.PlayerData.Ship.HullHealth);

		// A damage of -1 heals the system instead.
		new CGameplayMessageDamageShip(1, new Dictionary<Sys, float> { { Sys.kBridge, -1 } }).Process();
		// The kBridge entry of -1 makes Systems[1] the ship's healing system, at effectiveness 1.
		Assert.Same(m_ai.PlayerData.Ship.Systems[1], m_ai.PlayerData.Ship.m_systemHealing);
		Assert.Equal(1f, m_ai.PlayerData.Ship.Systems[1].Effectiveness);
	}
}
