// The start: does the engine's part and no more. It builds the first scene's root object with the
// game's own components and runs frames through the engine stand-in.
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
		if (args.Length > 1)
		{
			Uri address = new Uri(args[1]);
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

		new GameObject("Main Camera").AddComponent<Camera>();
		GameObject root = new GameObject("HonorGlobals");
		root.AddComponent<CHonorGlobals>();
		root.AddComponent<CHonorNetworkManager>();
		root.AddComponent<CGameFlow>();

		// Frames at their real pace, so the server's answers arrive as they would in a game.
		for (int frame = 0; frame < seconds * 30; frame++)
		{
			Engine.Frame(1f / 30f);
			Thread.Sleep(33);
		}
		CPlayer player = CHonorGlobals.Singleton.PlayerData;
		Debug.Log(player == null ? "No player yet" : player.m_data.m_tutorialMode ? "New player: the tutorial player" : "Signed in: player " + IMGameFace.m_account.PlayerID);
		Debug.Log(CWindowManager.Singleton.IsWindowOpen("StarMap") ? "At the star map of " + CHonorGlobals.Singleton.m_currentSectorFilename : "Not at the star map yet");
		CTutorialManager tutorial = CHonorGlobals.Singleton.m_tutorialManager;
		if (tutorial.m_currentStep != null)
			Debug.Log("Tutorial step: " + tutorial.m_currentStep.m_nodeName + (tutorial.m_activeGlow != null ? ", its target flashing" : ""));
		Debug.Log("Ran " + Time.frameCount + " frames, " + TickManager.TimeInSeconds.ToString("F1", CultureInfo.InvariantCulture) + " s of game time, " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s in all");
		return 0;
	}
}
