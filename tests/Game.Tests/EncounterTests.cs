/*
 * These end-to-end tests run the game against the test server. From the star map a place is warped
 * to, its dialogue continued and its fight engaged, and the fight is then stepped frame by frame
 * until one side wins. The static helpers WarpTo, Engage and FightThePvPAI click through the
 * windows in the order the game opens them, and each test begins with BootToStarMap. Fight state
 * is read from the engagement manager singleton, while player state lives in Globals.PlayerData
 * and carries over between fights within one test. RunUntil with FireUntilOver drives the combat.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EncounterTests : ServerTest
{
	/// <summary>
	/// Read through the singleton on every use rather than kept.
	/// </summary>
	static CEngagementManager Fight { get { return CEngagementManager.Singleton; } }

	/// <summary>At the star map, the place named there chosen and warped to.</summary>
	static void WarpTo(string place)
	{
		CStarMap map = (CStarMap)Window("StarMap");
		// Single fails if no entry, or more than one, has that name.
		Click(map.MissionList.Single(m => m.m_name.text == place), null);
		Click(map.m_menu.m_tutorialWarpButton, null);
	}

	/// <summary>At the star map, the place warped to, its dialogue gone through and its fight engaged.</summary>
	static void Engage(string place)
	{
		WarpTo(place);
		// Continue closes the dialogue and opens the start screen, whose Engage button begins the
		// fight; the first test checks each of these windows in turn.
		Click(Window("HonorDialog"), "Continue");
		Click(Window("StartEncounterScreen"), "Engage");
	}

	[Fact]
	public void FromTheStarMapThroughDialogueAndFightToLootAndBackToTheShip()
	{
		BootToStarMap();
		CStarMap map = (CStarMap)Window("StarMap");
		// At boot the star map lists only these two places, and its menu stays hidden until one is
		// chosen.
		Assert.Equal(new[] { "Story 1", "Exit" }, map.MissionList.Select(m => m.m_name.text));
		Assert.False(map.m_menu.gameObject.activeSelf);

		WarpTo("Story 1");
		// Warping to Story 1 leaves 4 warp charges and sets the sector's story mission number to
		// 1.
		Assert.Equal(4, CWarpChargeManager.Singleton.WarpCharges);
		Assert.Equal(1, Globals.m_currentSectorEntry.m_storyMissionNumber);
		Assert.Equal("A pirate scout turns to meet you.", ((CHonorDialogUI)Window("HonorDialog")).m_text.text);
		Click(Window("HonorDialog"), "Continue");
		Assert.True(IsOpen("StartEncounterScreen") && !IsOpen("HonorDialog"));
		Click(Window("StartEncounterScreen"), "Engage");

		Assert.True(IsOpen("CombatUI") && Globals.InCombat && !IsOpen("StarMap"));
		CCombatShipBase player = Fight.GetPlayerShip();
		CAIShip ai = Fight.GetAIShip();
		Assert.Same(Globals.PlayerData, player.PlayerData);
		// The player flies def 1, and the AI flies def 3 with 5 hull.
		Assert.Equal(new object[] { 1, 3, 5f }, new object[] { player.PlayerData.Ship.m_data.m_defID, ai.PlayerData.Ship.m_data.m_defID, ai.PlayerData.Ship.HullHealth });
		// The combat UI's main battery button is bound to the player's first battery.
		Assert.Same(player.GunnerySystem.m_missileBatteries[0], ((CCombatUI)Window("CombatUI")).m_batteryButton.m_battery);

		// The player's salvos and the AI's fly; the AI's hull runs out first.
		RunUntil(FireUntilOver, 0.05f, 2000, 0);
		// The player is damaged but not destroyed, with its hull below the full 1000 seen after a
		// continue.
		Assert.True(Fight.PlayerVictorious && ai.PlayerData.Ship.HullHealth <= 0 && player.PlayerData.Ship.HullHealth < 1000);
		CAfterCombatUI after = (CAfterCombatUI)Window("AfterCombat");
		Assert.True(after.m_victoryScreen.gameObject.activeSelf);
		// The encounter's loot and the tutorial's drop for story 1.
		Assert.Equal(new[] { "kMetal 50", "kCrystal 10", "kMissile 2", "kComponent 1", "kComponent 1" }, after.m_victoryScreen.m_loot.Select(l => l.m_itemType + " " + l.m_count));
		// The loot grid has one child per loot entry, five in all.
		Assert.Equal(5, after.m_victoryScreen.m_lootGrid.transform.childCount);

		Click(after, "Victory/Continue");
		// One frame lets the close finish before the windows are checked.
		Engine.Frame(0.02f);
		Assert.True(IsOpen("ShipOverview") && !IsOpen("AfterCombat") && !Globals.InCombat);
		// Unity's overloaded == makes destroyed objects compare equal to null, so the fight's ship
		// objects must have been destroyed.
		Assert.True(Fight.GetPlayerShip() == null && ai == null && player == null);
		Assert.Null(EncounterManager.Singleton.m_encounterData);
		Assert.Null(Globals.PlayerData.Ship.Locators);
	}

	[Fact]
	public void EachBatteryButtonFiresItsBatteryAndItsMenuLoadsAMissileTypeThePlayerHolds()
	{
		BootToStarMap();
		// Three BPLs, missile type 2, are put in stock before the fight so that the menu offers
		// them.
		Globals.PlayerData.m_missileStock[2] = 3;
		Engage("Story 1");
		CCombatUI combat = (CCombatUI)Window("CombatUI");
		List<CMissileBattery> batteries = Fight.GetPlayerShip().GunnerySystem.m_missileBatteries;
		// There is one button per battery, in battery order, and m_batteryButton is the first of
		// them.
		Assert.Equal(batteries, combat.m_batteryButtons.Select(b => b.m_battery));
		Assert.Same(combat.m_batteryButton, combat.m_batteryButtons[0]);

		// The second button fires the second battery only.
		Click(combat.m_batteryButtons[1], null);
		// The first battery is still loaded and the second is empty after firing; the AI has one
		// incoming salvo.
		Assert.True(batteries[0].m_loadedMissile != null && batteries[1].m_loadedMissile == null);
		Assert.Single(Fight.GetAIShip().m_incomingMissiles);

		Click(combat.m_batteryButtons[0].m_menuButton, null);
		// The menu lists the three types the player holds, in type order: child 1 is the Counter
		// Missile and child 2 the BPL.
		Assert.Equal(new[] { "Mk1 Missile", "Counter Missile", "Bomb-Pumped Laser" }, combat.m_missileMenu.GetComponentsInChildren<UILabel>().Select(l => l.text));
		Click(combat.m_missileMenu.transform.GetChild(1), null);
		Assert.Equal("Counter Missile", batteries[0].m_loadedMissile.ItemName);
		Assert.False(combat.m_missileMenu.gameObject.activeSelf);
		Click(combat.m_batteryButtons[1].m_menuButton, null);
		Click(combat.m_missileMenu.transform.GetChild(2), null);
		// The second battery reloads over frames, so the test waits before reading it.
		RunUntil(() => batteries[1].m_loadedMissile != null);
		Assert.Equal("Bomb-Pumped Laser", batteries[1].m_loadedMissile.ItemName);
		// Loading the BPL takes one of the three out of stock.
		Assert.Equal(2, Globals.PlayerData.GetNumMissiles(2));
	}

	[Fact]
	public void AnOpponentsBombPumpedLaserFiresAllItsLasersDamagesTheShipAndGoesBackToItsPool()
	{
		BootToStarMap();
		Engage("Story 1");
		// The AI's first battery fires one BPL, its second one Mk1 missile, and no more.
		CPlayer ai = Fight.GetAIShip().PlayerData;
		ai.m_missileStock[2] = 1;
		Fight.GetAIShip().GunnerySystem.m_missileBatteries[0].SetMissileType(CStaticDataCache.GetMissileDef(2));
		ai.m_missileStock[0] = 0;
		RunUntil(() => Fight.GetPlayerShip().m_incomingMissiles.OfType<CBombPumpedLaser>().Any(), 0.05f, 200, 0);
		// The BPL pool has one object in use, so three are free now and four once the BPL is done.
		Assert.Equal(3, EncounterManager.s_BPLGameObjects.GetNumFreeObjects(EncounterManager.s_sourceBPLGameObject));

		// Waits for the lasers to bring the hull from 1000 to 998 and for every incoming missile
		// to be gone.
		RunUntil(() => Globals.PlayerData.Ship.HullHealth == 998 && Fight.GetPlayerShip().m_incomingMissiles.Count == 0, 0.05f, 400, 0);
		Assert.Equal(4, EncounterManager.s_BPLGameObjects.GetNumFreeObjects(EncounterManager.s_sourceBPLGameObject));
	}

	[Fact]
	public void OverThreeFightsTheHullStockStaysUnlimitedTheLootsBPLsAreCountedAndUnfiredOnesGoBack()
	{
		BootToStarMap();
		CPlayer player = Globals.PlayerData;
		int components = player.Components.Count;
		for (int fight = 0; fight < 3; fight++)
		{
			// The star map is reopened each time because the last fight ended at the ship
			// overview.
			CWindowManager.Singleton.OpenWindow("StarMap");
			Engage("Story 1");
			// From the second fight on, the second battery takes one of the BPLs the loot gave (two a fight, the
			// unfired ones back in stock after each) and never fires it.
			CCombatUI combat = (CCombatUI)Window("CombatUI");
			if (fight > 0)
			{
				Click(combat.m_batteryButtons[1].m_menuButton, null);
				Click(combat.m_missileMenu.transform.GetChild(2), null);
				// Before the click the stock was 2*fight, and loading one leaves 2*fight-1: 1 in
				// the second fight and 3 in the third.
				Assert.Equal(2 * fight - 1, player.GetNumMissiles(2));
			}
			RunUntil(FireUntilOver, 0.05f, 2000, 0);
			Click(Window("AfterCombat"), "Victory/Continue");
		}
		// Type 0 stays at -1, the unlimited hull stock, and BPLs end at 2 for each of the 3
		// fights.
		Assert.Equal(new[] { -1, 3 * 2 }, new[] { player.GetNumMissiles(0), player.GetNumMissiles(2) });
		// Each fight adds 50 metal and 10 crystal to the starting 500 and 100.
		Assert.Equal(new[] { 500 + 3 * 50, 100 + 3 * 10 }, new[] { player.m_data.m_metal, player.m_data.m_crystal });
		// Each fight adds two components, item 400 and then item 200.
		Assert.Equal(new[] { 400, 200, 400, 200, 400, 200 }, player.Components.Skip(components).Select(c => c.m_itemID));
	}

	[Fact]
	public void ASignedInPlayerAtSector02WinsFiveFightsAndAPvPMatchOnUnlimitedHullMissiles()
	{
		SignInThisDevice();
		BootToStarMap();
		// A signed-in player boots at sector_02, whose story fight is Story 2.
		Assert.Equal("sector_02", Globals.m_sectorData.uniqueId);
		for (int fight = 0; fight < 6; fight++)
		{
			CWindowManager.Singleton.OpenWindow("StarMap");
			// Five story fights come first, and the sixth is a PvP match.
			if (fight < 5)
				Engage("Story 2");
			else
				FightThePvPAI();
			CBatteryButton button = ((CCombatUI)Window("CombatUI")).m_batteryButton;
			RunUntil(() =>
			{
				// Checked on every frame: while combat is open, the main button's infinity marker
				// must show.
				Assert.True(button.m_infinity.activeSelf || !IsOpen("CombatUI"));
				return FireUntilOver();
			}, 0.05f, 2000, 0);
			Assert.True(Fight.PlayerVictorious);
			// A PvP win opens the rank panel first, and it must be continued before the victory
			// panel.
			if (fight == 5)
				Click(Window("AfterCombat"), "Rank/Continue");
			Click(Window("AfterCombat"), "Victory/Continue");
		}
		Assert.Equal(-1, Globals.PlayerData.GetNumMissiles(0));
	}

	[Fact]
	public void TheEncounterScreenOffersTheChaptersBonusesAndAGoldOneCostsItsPrestige()
	{
		BootToStarMap();
		WarpTo("Story 1");
		Click(Window("HonorDialog"), "Continue");
		CStartEncounterScreen screen = (CStartEncounterScreen)Window("StartEncounterScreen");
		CUIEventReceiver[] tags = screen.m_officerBuffTable.GetComponentsInChildren<CUIEventReceiver>();
		// Each tag stores its OfficerBonusDef, in the order of the chapter's bonuses.
		Assert.Equal(new[] { "Fast Reload", "Evasive Roll", "Overcharge" }, tags.Select(t => ((HonorStatic.OfficerBonusDef)t.m_storedData).m_bonusData.m_name));
		// The third bonus is a gold one and shows its Gold marker, while the first does not.
		Assert.True(tags[2].transform.parent.Find("Gold").gameObject.activeSelf && !tags[0].transform.parent.Find("Gold").gameObject.activeSelf);

		// Short of prestige: the game's dialog, and nothing taken.
		Globals.PlayerData.m_data.m_premiumCurrency = 4;
		Click(tags[2], null);
		Assert.True(IsOpen("ModalDialog") && EncounterManager.Singleton.m_bonuses.Count == 0);
		Globals.PlayerData.m_data.m_premiumCurrency = 10;
		// With 10 prestige the first bonus costs no prestige and the gold one costs 5, leaving 5.
		// Clicking the gold tag a second time neither adds it again nor charges again.
		Click(tags[0], null);
		Click(tags[2], null);
		Click(tags[2], null);
		Assert.Equal(new[] { tags[0].m_storedData, tags[2].m_storedData }, EncounterManager.Singleton.m_bonuses);
		Assert.Equal(5, Globals.PlayerData.GetCurrency(2));
	}

	[Fact]
	public void ASignedInPlayersLootIsSavedAndLoadedAtTheNextLogin()
	{
		SignInThisDevice();
		BootToStarMap();
		// A signed-in player is not in tutorial mode.
		Assert.False(Globals.PlayerData.m_data.m_tutorialMode);
		Engage("Story 2");
		RunUntil(FireUntilOver, 0.05f, 2000, 0);
		Click(Window("AfterCombat"), "Victory/Continue");
		CPlayer player = Globals.PlayerData;
		// SaveObject returns null once nothing is pending, so this waits until the loot has been
		// saved.
		RunUntil(() => player.m_data.SaveObject() == null);

		// With PlayerData cleared, logging in again loads the player from what was saved.
		Globals.PlayerData = null;
		CHonorNetworkManager.Singleton.Login(null);
		RunUntil(() => Globals.PlayerData != null);
		player = Globals.PlayerData;
		Assert.Equal(new[] { 600, 120, 200 }, new[] { player.m_data.m_metal, player.m_data.m_crystal, Assert.Single(player.Components).m_itemID });
	}

	[Fact]
	public void ALostFightOffersContinueThenATutorialLossBeginsTheEncounterAgain()
	{
		BootToStarMap();
		Engage("Exit");
		CPlayerShip ship = Globals.PlayerData.Ship;

		// Dropping the hull to 1 lets the AI's next hit end the fight.
		ship.HullHealth = 1;
		RunUntil(() => IsOpen("AfterCombat"), 0.05f, 400, 0);
		CAfterCombatUI after = (CAfterCombatUI)Window("AfterCombat");
		Assert.True(after.m_defeatScreen.gameObject.activeSelf && !Fight.PlayerVictorious);
		// A loss gives no loot.
		Assert.Empty(after.m_victoryScreen.m_loot);

		// The tutorial's continue is free: the hull is whole and the fight goes on.
		Click(after, "Defeat/Continue");
		// The continue leaves prestige at 10.
		Assert.True(IsOpen("CombatUI") && !IsOpen("AfterCombat") && ship.HullHealth == 1000 && Globals.PlayerData.GetCurrency(2) == 10);

		ship.HullHealth = 1;
		RunUntil(() => IsOpen("AfterCombat"), 0.05f, 400, 0);
		// The same after-combat window serves the second loss, so the earlier reference is clicked
		// again.
		Click(after, "Defeat/End");
		Assert.True(IsOpen("HonorDialog") && !Globals.InCombat && Fight.GetAIShip() == null);
		// The tutorial begins the exit encounter again, starting from its dialogue.
		Assert.Equal("encounter_01_exit", EncounterManager.Singleton.m_encounterData.uniqueId);
	}

	/// <summary>From the star map into PvP, a PvP ship chosen, and no opponent: the fight against the PvP AI.</summary>
	static void FightThePvPAI()
	{
		// A search time of 0 ends the match search at once, so the game falls back to the PvP AI.
		CPvPManager.Singleton.m_matchSearchTime = 0;
		Click(((CStarMap)Window("StarMap")).m_pvpButton.transform, null);
		// Choosing the first ship in the overview's inventory starts the match.
		Click(((CShipOverviewUI)Window("ShipOverview")).m_shipDetails.m_shipsInventory.m_itemTable.transform.GetChild(0), null);
		RunUntil(() => IsOpen("CombatUI"), 0.05f, 400);
	}

	[Fact]
	public void PvPRankCountsTheChangeFromTheStarsHeldBeforeEachMatch()
	{
		BootToStarMap();
		// The player starts at 1 star, and the win should take it to 2.
		CPvPData stars = new CPvPData(1);
		Globals.PlayerData.m_pvpData.Add(stars);

		// A win against the AI: the server's star more.
		FightThePvPAI();
		RunUntil(FireUntilOver, 0.05f, 2000, 0);
		CAfterCombatUI after = (CAfterCombatUI)Window("AfterCombat");
		RunUntil(() => stars.m_points == 2, 0.001f, 900, 10);
		// Runs 1.1 s of frames before the delta label is read.
		Engine.Run(1.1f, 0.1f);
		Assert.Equal("+1", after.m_starDelta.text);
		Click(after, "Rank/Continue");
		Click(after, "Victory/Continue");
		Assert.False(CPvPManager.Singleton.m_playingPvP || Globals.InCombat);

		// A loss against the AI changes nothing.
		CWindowManager.Singleton.OpenWindow("StarMap");
		FightThePvPAI();
		Fight.GetPlayerShip().PlayerData.Ship.HullHealth = 1;
		RunUntil(() => IsOpen("AfterCombat"), 0.05f, 400, 0);
		Engine.Run(1.1f, 0.1f);
		// A loss shows the loss group with "-0" in blue when no stars are taken.
		Assert.True(after.m_pvpRankLossGroup.activeSelf && after.m_starDelta.text == "-0" && after.m_starDelta.color == Color.blue);
		// m_previousPoints holds the stars from before this match, so both values stay at 2.
		Assert.Equal(new[] { 2, 2 }, new[] { stars.m_previousPoints, stars.m_points });
	}
}
