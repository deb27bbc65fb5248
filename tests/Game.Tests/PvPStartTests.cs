using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Nodes;
using pg.realtime;
using RealtimeServer.Client.Lib;
using UnityEngine;
using Xunit;
using Sys = CStaticDataCache.eShipSystemTypes;

/// <summary>PvP as the player starts it: from the star map into PvP, a PvP ship chosen, a match or the AI.</summary>
public class PvPStartTests : ServerTest
{
	readonly string m_savedRealtimeServer = CPvPManager.s_realtimeServer;
	readonly GameServer.Relay m_relay = new GameServer.Relay();

	public PvPStartTests()
	{
		m_relay.Start(0);
		CPvPManager.s_realtimeServer = "127.0.0.1:" + m_relay.Port;
	}

	public override void Dispose()
	{
		CPvPManager.Singleton.DisconnectPvpServer();
		m_relay.Dispose();
		CPvPManager.s_realtimeServer = m_savedRealtimeServer;
		base.Dispose();
	}

	static CPvPManager PvP { get { return CPvPManager.Singleton; } }
	static CEngagementManager Fight { get { return CEngagementManager.Singleton; } }

	/// <summary>From the start to the star map, into PvP there, and the first PvP ship chosen.</summary>
	static CShipDetailsUI EnterPvPAndChooseAShip(float searchTime)
	{
		BootToStarMap();
		CStarMap map = (CStarMap)Window("StarMap");
		Assert.True(map.m_pvpButton.activeSelf);
		PvP.m_matchSearchTime = searchTime;
		Click(map.m_pvpButton.transform, null);
		Assert.True(IsOpen("ShipOverview") && PvP.m_inPvpMode && !IsOpen("StarMap"));
		CShipDetailsUI details = ((CShipOverviewUI)Window("ShipOverview")).m_shipDetails;
		Assert.True(details.m_shipsPanel.activeSelf && details.m_firstSelectionMessage.activeSelf && !details.m_closeButton.activeSelf);
		Click(details.m_shipsInventory.m_itemTable.transform.GetChild(1), null);
		return details;
	}

	/// <summary>A second player's match request, as the game posts it.</summary>
	JsonNode RequestMatch(long matchID)
	{
		using (HttpClient http = new HttpClient())
		{
			Dictionary<string, string> form = new Dictionary<string, string> { { "matchID", matchID.ToString() } };
			string reply = http.PostAsync(IMGameFace.m_gameServerURL + "RequestPvPMatch.php", new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
			return JsonNode.Parse(reply);
		}
	}

	[Fact]
	public void AloneThePlayerFightsThePvPAIAndGetsItsStarFromTheServer()
	{
		CShipDetailsUI details = EnterPvPAndChooseAShip(1f);
		Assert.Equal("Frigate", details.m_shipName.text);
		RunUntil(() => IsOpen("CombatUI"), 0.05f, 400);
		Assert.True(PvP.m_playingPvP && !PvP.m_playingPvPAgainstPlayer);
		Assert.Equal(HonorEnum.eEncounterType.kPVP, EncounterManager.Singleton.m_encounterData.m_encounterType);
		// The player flies the chosen PvP ship; the AI the PvP encounter's.
		Assert.Equal(new[] { 5, 3 }, new[] { Fight.GetPlayerShip().PlayerData.Ship.m_data.m_defID, Fight.GetAIShip().PlayerData.Ship.m_data.m_defID });
		Assert.Equal(1, Globals.PlayerData.Ship.m_data.m_defID);

		RunUntil(FireUntilOver, 0.05f, 2000, 0);
		CAfterCombatUI after = (CAfterCombatUI)Window("AfterCombat");
		Assert.True(after.m_pvpRankScreen.activeSelf && after.m_pvpRankWinGroup.activeSelf);
		RunUntil(() => Globals.PlayerData.m_pvpData.Count == 1 && Globals.PlayerData.m_pvpData[0].m_points == 1);

		Click(after, "Rank/Continue");
		Click(after, "Victory/Continue");
		Assert.True(IsOpen("ShipOverview") && !IsOpen("AfterCombat") && !details.gameObject.activeSelf);
		Assert.False(PvP.m_inPvpMode || PvP.m_playingPvP || Globals.InCombat);
	}

	[Fact]
	public void TwoPlayersWhoAskMeetInOneMatchAndTheOneWhoseHullEmptiesLosesAStar()
	{
		EnterPvPAndChooseAShip(10f);
		Globals.PlayerData.m_pvpData.Add(new CPvPData(2));
		// The other player asks too: whichever asked first waits, and both get the same match.
		JsonNode theirs = RequestMatch(0);
		long matchID = (long)theirs["matchID"];
		RunUntil(() => (bool)theirs["opponent"] || (bool)(theirs = RequestMatch(matchID))["opponent"]);
		RealtimeClient opponent = new RealtimeClient();
		List<BaseServerPacket> received = new List<BaseServerPacket>();
		foreach (System.Type type in new[] { typeof(InitializeOpponentServer), typeof(FireMissilesServer), typeof(DamageShipServer), typeof(BattleFinishedServer) })
			opponent.RegisterHandler(type, (packet, basePacket) => received.Add(basePacket));
		opponent.Connect("127.0.0.1", m_relay.Port, matchID, 3);
		RunUntil(() => Globals.InCombat, 0.05f, 400);
		Assert.True(PvP.m_playingPvPAgainstPlayer && PvP.m_pvpMatchID == matchID);

		// Its ship reaches the game, which answers with the player's own.
		opponent.Send(new ClientPacket(new InitializeOpponentClient { matchID = matchID, maxHullHealth = 900, maxShieldHits = 2 }));
		RunUntil(() => { opponent.DispatchPackets(); return received.Exists(p => p is InitializeOpponentServer) && Fight.GetAIShip().PlayerData.Ship.HullHealth == 900; });
		Assert.Equal(15, ((InitializeOpponentServer)received.Find(p => p is InitializeOpponentServer)).maxHullHealth);
		// The opponent's shield damage lowers the shield health its ship shows here.
		opponent.Send(new ClientPacket(new DamageShipClient { matchID = matchID, damageTaken = new Dictionary<Sys, float> { { Sys.kShields, 0.5f }, { Sys.kNone, 1 } } }));
		RunUntil(() => Fight.GetAIShip().ShieldDefenseSystem.m_shieldHealth == 1);

		// The player's salvo flies in both games under one id; the opponent's empties the player's hull,
		// which the game reports: the relay ends the match, a star off the player and one to the opponent.
		// The batteries fire the player's own hull missiles, unlimited: the infinity icon before and after the shot.
		CBatteryButton battery = ((CCombatUI)Window("CombatUI")).m_batteryButton;
		Assert.True(battery.m_infinity.activeSelf && battery.m_missileCount.text == "");
		Click(battery, null);
		int ours = Assert.Single(Fight.m_activeSalvos.Keys);
		Engine.Frame(0.02f);
		Assert.True(battery.m_infinity.activeSelf && Globals.PlayerData.GetNumMissiles(0) == -1);
		Fight.GetPlayerShip().PlayerData.Ship.HullHealth = 2;
		opponent.Send(new ClientPacket(new FireMissilesClient { matchID = matchID, batteryID = 0, type = 0, numMissiles = 2, salvoID = 9 }));
		RunUntil(() => { opponent.DispatchPackets(); return received.Exists(p => p is BattleFinishedServer); }, 0.05f, 1000);
		FireMissilesServer fired = (FireMissilesServer)received.Find(p => p is FireMissilesServer);
		Assert.Equal(new[] { 1, 0, ours }, new[] { fired.shipID, fired.batteryID, fired.salvoID });
		Assert.Equal(0f, ((DamageShipServer)received.Find(p => p is DamageShipServer)).damageTaken[Sys.kHull]);
		RunUntil(() => IsOpen("AfterCombat"));
		CPvPData stars = Globals.PlayerData.m_pvpData[0];
		Assert.Equal(new[] { 2, 1, 4 }, new[] { stars.m_previousPoints, stars.m_points, ((BattleFinishedServer)received.Find(p => p is BattleFinishedServer)).newNumStars });

		// The rank screen shows the loss and leads out of PvP, though the player is in the tutorial.
		CAfterCombatUI after = (CAfterCombatUI)Window("AfterCombat");
		Assert.True(after.m_pvpRankScreen.activeSelf && after.m_pvpRankLossGroup.activeSelf && !Fight.PlayerVictorious);
		Click(after, "Rank/Continue");
		Click(after, "Victory/Continue");
		Assert.True(IsOpen("ShipOverview") && !IsOpen("HonorDialog") && Globals.PlayerData.m_data.m_tutorialMode);
		Assert.False(PvP.m_inPvpMode || PvP.m_playingPvPAgainstPlayer || EncounterManager.Singleton.m_encounterData != null);
		opponent.Disconnect();
	}
}
