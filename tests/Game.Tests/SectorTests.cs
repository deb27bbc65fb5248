using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using DataEditor;
using GameServer;
using UnityEngine;
using Xunit;

public class SectorTests : GameTest
{
	readonly string m_savedDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
	readonly string m_savedServerURL = IMGameFace.m_gameServerURL;
	readonly Server m_server = new Server(Path.Combine(AppContext.BaseDirectory, "Data"));

	/// <summary>Each test has an empty data folder and its own server.</summary>
	public SectorTests()
	{
		string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(data);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
		m_server.Start(0);
		IMGameFace.m_gameServerURL = "http://127.0.0.1:" + m_server.Port + "/";
		EditableDataObjectFactory.s_objectRegistry.Clear();
		EditableDataObjectFactory.s_pendingFixups.Clear();
	}

	public override void Dispose()
	{
		base.Dispose();
		m_server.Dispose();
		CStaticDataCache.Shutdown();
		Language.settings = null;
		Language.s_languageFiles = new List<EditableDataObjectAsset>();
		Language.Init();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", m_savedDataPath);
		IMGameFace.m_gameServerURL = m_savedServerURL;
		IMGameFace.m_account = null;
		IMGameFace.s_lastServerFail = string.Empty;
	}

	static CHonorGlobals G { get { return CHonorGlobals.Singleton; } }
	static bool IsOpen(string window) { return CWindowManager.Singleton.IsWindowOpen(window); }

	static void RunUntil(Func<bool> done)
	{
		// Short frames, so that the splash screens' two seconds outlast the server's answers.
		for (int i = 0; i < 2000 && !done(); i++)
		{
			Engine.Frame(0.005f);
			Thread.Sleep(5);
		}
		Assert.True(done());
	}

	/// <summary>A signed-in player with no saved location, handed to the flow as PlayerLoaded does (no start-up).</summary>
	static CHonorGlobals InSector()
	{
		CHonorGlobals g = MakeGlobals();
		g.gameObject.AddComponent<CGameFlow>().enabled = false;
		g.PlayerData = new CPlayer();
		g.CreatePlayerShip(g.GameFlow.PlayerShipLoaded);
		Engine.Frame(0.02f);
		return g;
	}

	class Listener : MonoBehaviour
	{
		public int m_heard;
		void LocationChanged() { m_heard++; }
	}

	[Fact]
	public void IntoTheGameTheShipCameraAndSectorComeAndTheStarMapOpens()
	{
		GameObject root = MakeGlobals().gameObject;
		root.AddComponent<CHonorNetworkManager>();
		root.AddComponent<CGameFlow>();
		// No saved login: the tutorial player's sector 01 loads behind the splash screens and waits for them.
		RunUntil(() => G.m_initialSectorProjectObject != null);
		Assert.True(IsOpen("SplashScreens") && !IsOpen("StarMap") && G.PlayerData.Ship != null);
		Camera camera = G.Camera3DView;
		Assert.NotNull(camera);
		RunUntil(() => IsOpen("StarMap"));
		Assert.Equal("sector_01", G.m_sectorData.uniqueId);

		// A signed-in player without a saved location goes to sector 02, with the same camera.
		Accounts.Auth(m_server, new NameValueCollection { { "method", "kAnonymous" }, { "uniqueID", SystemInfo.deviceUniqueIdentifier }, { "captainName", "Ann" } });
		File.WriteAllText(Application.persistentDataPath + "/HonorLogin", "ANON:\tid\n");
		CHonorNetworkManager.Singleton.Login(null);
		RunUntil(() => G.m_sectorData.uniqueId == "sector_02");
		Assert.True(IsOpen("StarMap") && !G.PlayerData.m_data.m_tutorialMode && G.PlayerData.Ship != null);
		Assert.Same(camera, G.Camera3DView);

		// A saved location is where the player goes.
		G.PlayerData.m_data.m_location = "Encounters/Honor_Sector_01";
		G.GameFlow.PlayerShipLoaded();
		RunUntil(() => G.m_sectorData.uniqueId == "sector_01");
	}

	[Fact]
	public void ChangeSectorUnloadsTheOldSectorLoadsTheNewAndTheTutorialOnlyMoves()
	{
		CHonorGlobals g = InSector();
		CStarMap map = (CStarMap)CWindowManager.Singleton.GetWindow("StarMap");
		ProjectObject old = g.m_sectorPO.m_ptr;
		Assert.True(IsOpen("StarMap") && g.m_sectorData.uniqueId == "sector_02");

		// The same sector again: only an unloaded project loads afresh.
		g.GameFlow.ChangeSector("Honor_Sector_02");
		Assert.True(IsOpen("TransitionOverview") && g.ChangingSectors && map.m_needsReset);
		Engine.Frame(0.02f);
		Assert.False(g.ChangingSectors);
		Assert.NotSame(old, g.m_sectorPO.m_ptr);

		g.GameFlow.ChangeSector("Honor_Sector_01");
		Engine.Frame(0.02f);
		Assert.Equal("sector_01", g.m_sectorData.uniqueId);
		Assert.Equal("Encounters/Honor_Sector_01", g.PlayerData.m_data.m_location);

		// A live event transition unloads the sector it was told to, not the current name.
		old = g.m_sectorPO.m_ptr;
		g.m_lastSectorToUnloadFileName = g.m_currentSectorFilename;
		g.m_currentSectorFilename = "INVALID";
		g.GameFlow.ChangeSector("Encounters/Honor_Sector_01", false, true);
		Engine.Frame(0.02f);
		Assert.NotSame(old, g.m_sectorPO.m_ptr);

		// The tutorial only updates the name and the location.
		g.PlayerData.m_data.m_tutorialMode = true;
		old = g.m_sectorPO.m_ptr;
		g.GameFlow.ChangeSector("Honor_Sector_02");
		Engine.Frame(0.02f);
		Assert.Same(old, g.m_sectorPO.m_ptr);
		Assert.True(g.ChangingSectors);
		Assert.Equal("Encounters/Honor_Sector_02", g.PlayerData.m_data.m_location);
	}

	[Fact]
	public void TravelNeedsAWarpChargeThenStartsTheEncounterTellsTheWindowsAndExplodesTheFires()
	{
		CHonorGlobals g = InSector();
		Listener map = CWindowManager.Singleton.GetWindow("StarMap").gameObject.AddComponent<Listener>();
		g.PlayerData.Ship.m_fireTiles.Add(new CShipRoomTile());
		HonorData.Encounter encounter = new HonorData.Encounter();

		CWarpChargeManager.Singleton.WarpCharges = 0;
		g.GameFlow.Travel(encounter);
		Assert.Null(EncounterManager.Singleton.m_encounterData);
		Assert.Equal(0, map.m_heard);
		Assert.Single(g.PlayerData.Ship.m_fireTiles);

		CWarpChargeManager.Singleton.WarpCharges = 1;
		g.GameFlow.Travel(encounter);
		Assert.Same(encounter, EncounterManager.Singleton.m_encounterData);
		Assert.Equal(1, map.m_heard);
		Assert.Empty(g.PlayerData.Ship.m_fireTiles);
		Assert.Equal(0, CWarpChargeManager.Singleton.WarpCharges);
	}
}
