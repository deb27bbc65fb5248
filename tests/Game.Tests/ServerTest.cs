using System;
using System.IO;
using GameServer;
using UnityEngine;

/// <summary>Each test has an empty data folder and its own game server on this machine.</summary>
public abstract class ServerTest : GameTest
{
	readonly string m_savedDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
	readonly string m_savedServerURL = IMGameFace.m_gameServerURL;
	protected readonly string m_data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	protected readonly Server m_server;

	/// <param name="serveDataFolder">The server keeps its data in the test's data folder, not the shipped Data.</param>
	protected ServerTest(bool serveDataFolder = false)
	{
		Directory.CreateDirectory(m_data);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", m_data);
		m_server = new Server(serveDataFolder ? m_data : Path.Combine(AppContext.BaseDirectory, "Data"));
		m_server.Start(0);
		IMGameFace.m_gameServerURL = "http://127.0.0.1:" + m_server.Port + "/";
	}

	public override void Dispose()
	{
		base.Dispose();
		m_server.Dispose();
		ShutdownStaticData();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", m_savedDataPath);
		IMGameFace.m_gameServerURL = m_savedServerURL;
		IMGameFace.m_account = null;
		IMGameFace.s_lastServerFail = string.Empty;
	}

	protected static CHonorGlobals Globals { get { return CHonorGlobals.Singleton; } }

	/// <summary>An anonymous account of this device on the server, saved as the start's login.</summary>
	protected void SignInThisDevice()
	{
		Accounts.Auth(m_server, new System.Collections.Specialized.NameValueCollection { { "method", "kAnonymous" }, { "uniqueID", SystemInfo.deviceUniqueIdentifier }, { "captainName", "Ann" } });
		File.WriteAllText(Path.Combine(m_data, "HonorLogin"), "ANON:\tid\n");
	}

	/// <summary>Logs in from the saved login file, as start-up does, until the player's sector opens its star map.</summary>
	protected static void LoginAtTheStarMap()
	{
		CWindowManager.Singleton.CloseWindow("StarMap");
		CHonorNetworkManager.Singleton.Login(null);
		RunUntil(() => IsOpen("StarMap"));
	}

	/// <summary>The first scene's root object with the flow, as the start makes it.</summary>
	protected static GameObject Boot()
	{
		GameObject root = MakeGlobals().gameObject;
		root.AddComponent<CHonorNetworkManager>();
		root.AddComponent<CGameFlow>();
		return root;
	}

	/// <summary>The start run until its star map opens.</summary>
	protected static void BootToStarMap()
	{
		Boot();
		RunUntil(() => IsOpen("StarMap"), 0.005f, 4000);
	}
}
