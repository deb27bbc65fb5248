using System;
using DataEditor;
using UnityEngine;
using Xunit;

public class SectorTests : ServerTest
{

	// Short frames, so that the splash screens' two seconds outlast the server's answers.
	static void Until(Func<bool> done) { RunUntil(done, 0.005f, 2000); }

	/// <summary>A signed-in player with no saved location, handed to the flow as PlayerLoaded does (no start-up).</summary>
	static CHonorGlobals InSector()
	{
		CHonorGlobals g = LoadStaticData(MakeGlobals());
		g.gameObject.AddComponent<CGameFlow>().enabled = false;
		g.PlayerData = new CPlayer();
		g.PlayerData.InitFromTutorialData(CStaticDataCache.Singleton.m_tutorialInitializationData);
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
		Boot();
		// No saved login: the tutorial player's sector 01 loads behind the splash screens and waits for them.
		// Very short frames here: the splash's two seconds of game time outlast the server's answers even on a busy machine.
		RunUntil(() => Globals.m_initialSectorProjectObject != null, 0.0005f, 20000);
		Assert.True(IsOpen("SplashScreens") && !IsOpen("StarMap") && Globals.PlayerData.Ship != null && !Globals.GameLoaded);
		Camera camera = Globals.Camera3DView;
		Assert.NotNull(camera);
		Until(() => IsOpen("StarMap"));
		Assert.Equal("sector_01", Globals.m_sectorData.uniqueId);
		// Loaded, the game uses the running event's ID whatever its mode.
		Until(() => CStaticDataCache.Singleton.m_currentLiveEvent != null);
		Assert.True(CLiveEventManager.Singleton.ShouldAttemptToUseLiveEventID());

		// The tutorial table's start: the player's own ship of def 1 with its systems, rooms and first-level officers.
		CPlayer p = Globals.PlayerData;
		Assert.True(p.m_player && p.Ship.m_data.m_defID == 1);
		Assert.Equal("500 100 10 -1 10", p.m_data.m_metal + " " + p.m_data.m_crystal + " " + p.m_data.m_premiumCurrency + " " + p.GetNumMissiles(0) + " " + p.GetNumMissiles(1));
		foreach (CPlayerShipSystem system in p.Ship.Systems)
			Assert.True(system.m_grid != null && system.Officer.m_data.m_level == 1 && system.Officer.Systems.Contains(system));
		Assert.Equal(eOfficerType.kEngineering, p.Ship.GetSystem(CStaticDataCache.eShipSystemTypes.kEngineering).Officer.m_data.m_type);
		// 5 warp charges of 5: a travel uses one.
		Assert.Equal("5 5", CWarpChargeManager.Singleton.WarpCharges + " " + CWarpChargeManager.Singleton.MaxWarpCharges);
		Globals.GameFlow.Travel(new HonorData.Encounter());
		Assert.Equal(4, CWarpChargeManager.Singleton.WarpCharges);

		// A signed-in player without a saved location goes to sector 02, with the same camera.
		SignInThisDevice();
		CHonorNetworkManager.Singleton.Login(null);
		Until(() => Globals.m_sectorData.uniqueId == "sector_02");
		Assert.True(IsOpen("StarMap") && !Globals.PlayerData.m_data.m_tutorialMode && Globals.PlayerData.Ship != null);
		Assert.Same(camera, Globals.Camera3DView);

		// A saved location is where the player goes.
		Globals.PlayerData.m_data.m_location = "Encounters/Honor_Sector_01";
		Globals.GameFlow.PlayerShipLoaded();
		Until(() => Globals.m_sectorData.uniqueId == "sector_01");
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
	public void OnceTheNewSectorIsInTheTransitionClosesAndItsStarMapOpens()
	{
		CHonorGlobals g = InSector();
		CWindowManager.Singleton.CloseWindow("StarMap");
		g.GameFlow.ChangeSector("Honor_Sector_01");
		Assert.True(IsOpen("TransitionOverview") && !IsOpen("StarMap"));
		Engine.Frame(0.02f);
		Assert.True(!IsOpen("TransitionOverview") && IsOpen("StarMap"));
		Assert.Equal("sector_01", g.m_sectorData.uniqueId);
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
