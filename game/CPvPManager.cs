using System;
using System.Collections;
using System.Net.Sockets;
using pg.realtime;
using RealtimeServer.Client.Lib;
using UnityEngine;

/// <summary>How a player left a PvP match before it was won.</summary>
public enum ePvPDisconnectionState
{
	kQuit,
	kConnectionLost
}

/// <summary>
/// Player-against-player play: PvP mode (entered from the star map), the match the game server
/// finds, and the fight against its opponent on the realtime server or against the PvP AI.
/// </summary>
public class CPvPManager : MonoBehaviour
{
	public static CPvPManager Singleton { get; private set; }

	public bool m_inPvpMode;

	void Awake()
	{
		Singleton = this;
	}

	/// <summary>Where the local player is in the PvP flow.</summary>
	public enum eLocalUserPvPState
	{
		kNone,
		kOnPreCombatScreen
	}

	public bool m_playingPvP;
	public bool m_playingPvPAgainstPlayer;
	public bool m_matchEndedDueToOpponentDisconnect;
	public eLocalUserPvPState m_localUserPvPState;

	/// <summary>
	/// Reports a win against the AI to the game server, in its turn among the player's requests; the
	/// server answers the player's new star count.
	/// </summary>
	public void SendPvPAIVictory()
	{
		StartCoroutine(CR_SendPvPAIVictory());
	}

	IEnumerator CR_SendPvPAIVictory()
	{
		CPlayer player = CHonorGlobals.Singleton.PlayerData;
		if (player.m_pvpData.Count == 0)
			player.m_pvpData.Add(new CPvPData(0));
		WWWForm form = new WWWForm();
		form.AddField("stars", player.m_pvpData[0].m_points);
		yield return CHonorGlobals.Singleton.WaitForRequestTurn();
		WWW www = IMGameFace.OpenURL(IMGameFace.m_gameServerURL + "PvPAIVictory.php", form);
		yield return www;
		CHonorGlobals.Singleton.RequestAnswered();
		int stars;
		if (string.IsNullOrEmpty(www.error) && int.TryParse(www.text, out stars))
			player.m_pvpData[0].m_points = stars;
		else
			CIdolDebug.PrintError("PvP AI victory not recorded: " + www.error);
	}

	/// <summary>
	/// A match begins: the stars held now are those the rank screen counts the match's change from.
	/// </summary>
	public void KeepPreviousPoints()
	{
		CPlayer player = CHonorGlobals.Singleton.PlayerData;
		if (player.m_pvpData.Count > 0)
			player.m_pvpData[0].m_previousPoints = player.m_pvpData[0].m_points;
	}

	/// <summary>
	/// Leaves PvP once its match is over: the player is back at the ship overview.
	/// </summary>
	public void ExitPvP()
	{
		m_inPvpMode = false;
		m_playingPvP = false;
		m_playingPvPAgainstPlayer = false;
		m_matchEndedDueToOpponentDisconnect = false;
		m_localUserPvPState = eLocalUserPvPState.kNone;
		CWindowManager.Singleton.OpenWindow("ShipOverview");
		((CShipOverviewUI)CWindowManager.Singleton.GetWindow("ShipOverview")).CloseShipDetails();
	}

	//--------------------------------------------------------------------------
	// Entering PvP from the star map, and the match the game server finds.

	/// <summary>The ship def of the PvP ship the player chose in the ship details, 0 before a choice.</summary>
	public int m_pvpShipDefID;
	/// <summary>How long the player waits for an opponent before fighting the AI, in seconds.</summary>
	public float m_matchSearchTime = 10f;

	/// <summary>
	/// Enters PvP while a PvP event runs: the ship overview opens with the ship details, which in
	/// PvP list the PvP ships; choosing one starts the search for a match.
	/// </summary>
	public void EnterPvP()
	{
		m_inPvpMode = true;
		CAssetManager.Singleton.LoadProject("Encounters/PvP", null, ref m_pvpEncounterProject, transform);
		CWindowManager.Singleton.ClearWindowStack();
		CWindowManager.Singleton.OpenWindow("ShipOverview");
		CShipOverviewUI overview = (CShipOverviewUI)CWindowManager.Singleton.GetWindow("ShipOverview");
		overview.m_initialPvPShipSelection = m_pvpShipDefID == 0;
		overview.m_shipDetails.gameObject.SetActive(true);
		overview.m_shipDetails.SetupItems();
	}

	/// <summary>The player chose the ship to fly in PvP: the game asks the server for a match.</summary>
	public void ChoosePvPShip(HonorStatic.CPvpShipData ship)
	{
		if (m_playingPvP || m_searching)
			return;
		m_pvpShipDefID = ship.key;
		CShipOverviewUI overview = (CShipOverviewUI)CWindowManager.Singleton.GetWindow("ShipOverview");
		overview.m_initialPvPShipSelection = false;
		overview.m_shipDetails.SetCurrentShipDef(CStaticDataCache.GetShipDef(ship.key));
		StartCoroutine(CR_FindMatch());
	}

	private bool m_searching;

	/// <summary>
	/// Asks the game server for a match in the running PvP event, again each second while no
	/// opponent has joined, until the search time is over. With an opponent the game joins the
	/// match on the realtime server; with none, or when the server cannot be asked, it fights the AI.
	/// </summary>
	IEnumerator CR_FindMatch()
	{
		m_searching = true;
		float start = Time.time;
		long matchID = 0;
		bool opponent = false;
		while (true)
		{
			bool last = Time.time - start >= m_matchSearchTime;
			WWWForm form = new WWWForm();
			if (matchID != 0)
				form.AddField("matchID", matchID.ToString());
			if (last)
				form.AddField("wait", 0);
			WWW www = IMGameFace.OpenURL(IMGameFace.m_gameServerURL + "RequestPvPMatch.php", form);
			yield return www;
			Hashtable reply = IMGameFace.ServerReply(www);
			if (reply == null)
			{
				CIdolDebug.PrintError("PvP match request failed: " + IMGameFace.s_lastServerFail);
				break;
			}
			matchID = Convert.ToInt64(reply["matchID"]);
			opponent = (bool)reply["opponent"];
			if (opponent || last)
				break;
			yield return new WaitForSeconds(1f);
		}
		m_searching = false;
		if (opponent)
		{
			ConnectPvpServer(matchID);
			if (!m_playingPvPAgainstPlayer)
				yield break;
		}
		m_playingPvP = true;
		StartPvPFight();
	}

	/// <summary>The PvP encounter's project: its encounter is the PvP fight, its engagement the AI's ship.</summary>
	private Ptr<DataEditor.ProjectObject> m_pvpEncounterProject = new Ptr<DataEditor.ProjectObject>();

	/// <summary>
	/// Starts the fight of the PvP encounter: against the opponent of the match, who is told the
	/// player's ship, or against the AI.
	/// </summary>
	void StartPvPFight()
	{
		HonorData.Encounter encounter = (HonorData.Encounter)m_pvpEncounterProject.m_ptr.GetChild(typeof(HonorData.Encounter));
		EncounterManager.Singleton.m_encounterData = encounter;
		CEngagementManager.Singleton.StartEngagement(encounter);
		if (m_playingPvPAgainstPlayer)
			SendInitializeOpponent();
	}

	/// <summary>
	/// The player as PvP fights: in the chosen PvP ship, with the player's officers, stars and missiles.
	/// </summary>
	public CPlayer PvPPilot()
	{
		CPlayer player = CHonorGlobals.Singleton.PlayerData;
		CPlayer pilot = new CPlayer { m_player = true, m_data = player.m_data, m_ship = new CPlayerShip(), m_pvpData = player.m_pvpData,
			m_officers = player.m_officers, m_missileStock = player.m_missileStock };
		pilot.m_ship.m_data.m_defID = m_pvpShipDefID;
		return pilot;
	}

	//--------------------------------------------------------------------------
	// The match against another player, through the realtime server.

	/// <summary>The realtime relay's address (host:port), from the settings.</summary>
	public static string s_realtimeServer = IMGameFace.GetSetting("m_realtimeServer");

	public long m_pvpMatchID;
	private RealtimeClient m_realtimeClient;

	/// <summary>
	/// Joins the match on the realtime server: each kind of server packet goes to its handler,
	/// which queues it on the engagement as a gameplay message.
	/// </summary>
	public void ConnectPvpServer(long matchID)
	{
		m_pvpMatchID = matchID;
		m_playingPvP = true;
		m_playingPvPAgainstPlayer = true;
		m_opponentInitialized = false;
		m_realtimeClient = new RealtimeClient();
		m_realtimeClient.RegisterHandler(typeof(ActivateDefenseServer), CGameplayMessageActivateDefense.HandleActivateDefenseServerPacket);
		m_realtimeClient.RegisterHandler(typeof(BattleFinishedServer), CGameplayMessageBattleFinished.HandlePvPStateServerPacket);
		m_realtimeClient.RegisterHandler(typeof(DamageShipServer), CGameplayMessageDamageShip.HandleDamageShipServerPacket);
		m_realtimeClient.RegisterHandler(typeof(FireMissilesServer), CGameplayMessageFireMissiles.HandleFireMissilesServerPacket);
		m_realtimeClient.RegisterHandler(typeof(InitializeOpponentServer), CGameplayMessageInitializeOpponent.HandleInitializeOpponentServerPacket);
		m_realtimeClient.RegisterHandler(typeof(OpponentDisconnectedServer), CGameplayMessageOpponentDisconnected.HandlePvPStateServerPacket);

		string[] address = s_realtimeServer.Split(':');
		CPlayer player = CHonorGlobals.Singleton.PlayerData;
		try
		{
			m_realtimeClient.Connect(address[0], int.Parse(address[1]), matchID, player.m_pvpData.Count > 0 ? player.m_pvpData[0].m_points : 0);
		}
		catch (SocketException e)
		{
			// A relay that cannot be reached is a network failure: the game stays out of PvP.
			CIdolDebug.PrintError("PvP server not reached: " + e.Message);
			IMGameFace.s_lastServerFail = "NETWORK_ERROR";
			m_realtimeClient = null;
			ExitPvP();
		}
	}

	/// <summary>Sends the message's packet to the opponent (and back here if the message asks).</summary>
	public void SendGameplayMessage(CGameplayMessage message)
	{
		ClientPacket packet = message.CreateClientPacket();
		if (packet != null && m_realtimeClient != null)
		{
			packet.sendToSelf = message.m_sendToSelf;
			m_realtimeClient.Send(packet);
		}
	}

	void Update()
	{
		if (m_realtimeClient != null)
			m_realtimeClient.DispatchPackets();
	}

	public void DisconnectPvpServer()
	{
		if (m_realtimeClient != null)
			m_realtimeClient.Disconnect();
		m_realtimeClient = null;
	}

	/// <summary>The opponent's ship as the opponent reports it: its hull and shields at full.</summary>
	public void InitializePvPOpponent(CGameplayMessageInitializeOpponent opponent)
	{
		CCombatShipBase ship = CEngagementManager.Singleton.GetAIShip();
		ship.PlayerData.Ship.HullHealth = opponent.m_maxHullHealth;
		ship.ShieldDefenseSystem.m_shieldHealth = opponent.m_maxShieldHits;
		// The player's own report goes out when its fight starts, which can be before the opponent
		// has joined the match; the opponent's first report is answered with it again.
		if (!m_opponentInitialized)
		{
			m_opponentInitialized = true;
			SendInitializeOpponent();
		}
	}

	private bool m_opponentInitialized;

	/// <summary>Reports the player's ship to the opponent: its hull and shields at full.</summary>
	public void SendInitializeOpponent()
	{
		CCombatShipBase ship = CEngagementManager.Singleton.GetPlayerShip();
		SendGameplayMessage(new CGameplayMessageInitializeOpponent(0, (int)ship.PlayerData.Ship.HullHealth, 0f, 0f, 0f, 0f,
			null, null, null, (int)ship.ShieldDefenseSystem.m_shieldHealth, null));
	}

	/// <summary>The opponent left: the match is won.</summary>
	public void OpponentDisconnectedFromMatch(ePvPDisconnectionState state)
	{
		CIdolDebug.Print("PvP opponent left the match: " + state);
		m_matchEndedDueToOpponentDisconnect = true;
		CEngagementManager.Singleton.PlayerVictorious = true;
		CEngagementManager.Singleton.EndEngagement();
		DisconnectPvpServer();
	}

	/// <summary>The local player left: the match is lost.</summary>
	public void LocalDisconnectedFromMatch(ePvPDisconnectionState state)
	{
		CIdolDebug.Print("PvP match left: " + state);
		CEngagementManager.Singleton.PlayerVictorious = false;
		CEngagementManager.Singleton.EndEngagement();
		DisconnectPvpServer();
	}
}
