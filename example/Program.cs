// The start: does the engine's part and no more. It builds the first scene's root object with the
// game's own components and runs frames through the engine stand-in; with "pvp", it also clicks as
// a player into a PvP fight.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 3f;

		// The game's server: the one at the address given (a game server stand-in already running, its
		// relay on the next port), else the stand-in and its relay in this process on free ports of 127.0.0.1.
		string serverURL = Array.Find(args, arg => arg.StartsWith("http://"));
		if (serverURL != null)
		{
			Uri address = new Uri(serverURL);
			IMGameFace.m_gameServerURL = address.ToString();
			CPvPManager.s_realtimeServer = address.Host + ":" + (address.Port + 1);
		}
		else
		{
			GameServer.Server server = new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "Data"));
			server.Start(0);
			IMGameFace.m_gameServerURL = "http://127.0.0.1:" + server.Port + "/";
			GameServer.Relay relay = new GameServer.Relay();
			relay.Start(0);
			CPvPManager.s_realtimeServer = "127.0.0.1:" + relay.Port;
		}
		// The same server is the bundle host.
		CBundleManifester.DOWNLOAD_SERVER_URL = IMGameFace.m_gameServerURL;

		new GameObject("Main Camera").AddComponent<Camera>();
		GameObject root = new GameObject("HonorGlobals");
		root.AddComponent<CHonorGlobals>();
		root.AddComponent<CHonorNetworkManager>();
		root.AddComponent<CGameFlow>();

		// Frames at their real pace, so the server's answers arrive as they would in a game; with "pvp",
		// the player's clicks into a PvP fight.
		bool pvp = Array.IndexOf(args, "pvp") > 0;
		for (int frame = 0; frame < seconds * 30; frame++)
		{
			Engine.Frame(1f / 30f);
			if (pvp)
				PlayPvP();
			Thread.Sleep(33);
		}
		CPlayer player = CHonorGlobals.Singleton.PlayerData;
		Debug.Log(player == null ? "No player yet" : player.m_data.m_tutorialMode ? "New player: the tutorial player" : "Signed in: player " + IMGameFace.m_account.PlayerID);
		Debug.Log(CWindowManager.Singleton.IsWindowOpen("StarMap") ? "At the star map of " + CHonorGlobals.Singleton.m_currentSectorFilename : "Not at the star map yet");
		CTutorialManager tutorial = CHonorGlobals.Singleton.m_tutorialManager;
		if (tutorial.m_currentStep != null)
			Debug.Log("Tutorial step: " + tutorial.m_currentStep.m_nodeName + (tutorial.m_activeGlow != null ? ", its target flashing" : ""));
		if (pvp)
			Debug.Log("PvP stars: " + (player.m_pvpData.Count > 0 ? player.m_pvpData[0].m_points : 0));
		Debug.Log("Ran " + Time.frameCount + " frames, " + TickManager.TimeInSeconds.ToString("F1", CultureInfo.InvariantCulture) + " s of game time, " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s in all");
		return 0;
	}

	static bool s_enteredPvP;

	/// <summary>
	/// Clicks as a player would: at the star map into PvP once a PvP event runs, the first PvP ship,
	/// and in the fight the battery whenever it is loaded.
	/// </summary>
	static void PlayPvP()
	{
		CWindowManager windows = CWindowManager.Singleton;
		if (windows == null)
			return;
		CStarMap map = windows.GetWindow("StarMap") as CStarMap;
		if (!s_enteredPvP && windows.IsWindowOpen("StarMap") && map.m_pvpButton.activeSelf)
		{
			s_enteredPvP = true;
			UICamera.Notify(map.m_pvpButton, "OnClick", null);
		}
		CShipOverviewUI overview = windows.GetWindow("ShipOverview") as CShipOverviewUI;
		if (CPvPManager.Singleton.m_inPvpMode && CPvPManager.Singleton.m_pvpShipDefID == 0 && overview.m_shipDetails.m_shipsInventory.m_itemTable.transform.childCount > 0)
			UICamera.Notify(overview.m_shipDetails.m_shipsInventory.m_itemTable.transform.GetChild(0).gameObject, "OnClick", null);
		CCombatUI combat = windows.GetWindow("CombatUI") as CCombatUI;
		if (windows.IsWindowOpen("CombatUI") && combat.m_batteryButton.m_battery != null && combat.m_batteryButton.m_battery.m_loadedMissile != null)
			UICamera.Notify(combat.m_batteryButton.gameObject, "OnClick", null);
	}
}
