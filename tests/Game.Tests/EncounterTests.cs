using System.Linq;
using UnityEngine;
using Xunit;

public class EncounterTests : ServerTest
{
	static CEngagementManager Fight { get { return CEngagementManager.Singleton; } }

	/// <summary>At the star map, the place named there chosen and warped to.</summary>
	static void WarpTo(string place)
	{
		CStarMap map = (CStarMap)Window("StarMap");
		Click(map.MissionList.Single(m => m.m_name.text == place), null);
		Click(map.m_menu.m_tutorialWarpButton, null);
	}

	[Fact]
	public void FromTheStarMapThroughDialogueAndFightToLootAndBackToTheShip()
	{
		BootToStarMap();
		CStarMap map = (CStarMap)Window("StarMap");
		Assert.Equal(new[] { "Story 1", "Exit" }, map.MissionList.Select(m => m.m_name.text));
		Assert.False(map.m_menu.gameObject.activeSelf);

		WarpTo("Story 1");
		Assert.Equal(2, CWarpChargeManager.Singleton.WarpCharges);
		Assert.Equal(1, Globals.m_currentSectorEntry.m_storyMissionNumber);
		Assert.Equal("A pirate scout turns to meet you.", ((CHonorDialogUI)Window("HonorDialog")).m_text.text);
		Click(Window("HonorDialog"), "Continue");
		Assert.True(IsOpen("StartEncounterScreen") && !IsOpen("HonorDialog"));
		Click(Window("StartEncounterScreen"), "Engage");

		Assert.True(IsOpen("CombatUI") && Globals.InCombat && !IsOpen("StarMap"));
		CCombatShipBase player = Fight.GetPlayerShip();
		CAIShip ai = Fight.GetAIShip();
		Assert.Same(Globals.PlayerData, player.PlayerData);
		Assert.Equal(new object[] { 1, 3, 5f }, new object[] { player.PlayerData.Ship.m_data.m_defID, ai.PlayerData.Ship.m_data.m_defID, ai.PlayerData.Ship.HullHealth });
		Assert.Same(player.GunnerySystem.m_missileBatteries[0], ((CCombatUI)Window("CombatUI")).m_batteryButton.m_battery);

		// The player's salvos and the AI's fly; the AI's hull runs out first.
		RunUntil(FireUntilOver, 0.05f, 2000, 0);
		Assert.True(Fight.PlayerVictorious && ai.PlayerData.Ship.HullHealth <= 0 && player.PlayerData.Ship.HullHealth < 1000);
		CAfterCombatUI after = (CAfterCombatUI)Window("AfterCombat");
		Assert.True(after.m_victoryScreen.gameObject.activeSelf);
		// The encounter's metal and the tutorial's drop for story 1.
		Assert.Equal(new[] { "kMetal 50", "kComponent 1" }, after.m_victoryScreen.m_loot.Select(l => l.m_itemType + " " + l.m_count));
		Assert.Equal(2, after.m_victoryScreen.m_lootGrid.transform.childCount);

		Click(after, "Victory/Continue");
		Engine.Frame(0.02f);
		Assert.True(IsOpen("ShipOverview") && !IsOpen("AfterCombat") && !Globals.InCombat);
		Assert.True(Fight.GetPlayerShip() == null && ai == null && player == null);
		Assert.Null(EncounterManager.Singleton.m_encounterData);
		Assert.Null(Globals.PlayerData.Ship.Locators);
	}

	[Fact]
	public void ALostFightOffersContinueThenATutorialLossBeginsTheEncounterAgain()
	{
		BootToStarMap();
		WarpTo("Exit");
		Click(Window("HonorDialog"), "Continue");
		Click(Window("StartEncounterScreen"), "Engage");
		CPlayerShip ship = Globals.PlayerData.Ship;

		ship.HullHealth = 1;
		RunUntil(() => IsOpen("AfterCombat"), 0.05f, 400, 0);
		CAfterCombatUI after = (CAfterCombatUI)Window("AfterCombat");
		Assert.True(after.m_defeatScreen.gameObject.activeSelf && !Fight.PlayerVictorious);
		Assert.Empty(after.m_victoryScreen.m_loot);

		// The tutorial's continue is free: the hull is whole and the fight goes on.
		Click(after, "Defeat/Continue");
		Assert.True(IsOpen("CombatUI") && !IsOpen("AfterCombat") && ship.HullHealth == 1000 && Globals.PlayerData.GetCurrency(2) == 10);

		ship.HullHealth = 1;
		RunUntil(() => IsOpen("AfterCombat"), 0.05f, 400, 0);
		Click(after, "Defeat/End");
		Assert.True(IsOpen("HonorDialog") && !Globals.InCombat && Fight.GetAIShip() == null);
		Assert.Equal("encounter_01_exit", EncounterManager.Singleton.m_encounterData.uniqueId);
	}

	/// <summary>From the star map into PvP, a PvP ship chosen, and no opponent: the fight against the PvP AI.</summary>
	static void FightThePvPAI()
	{
		CPvPManager.Singleton.m_matchSearchTime = 0;
		Click(((CStarMap)Window("StarMap")).m_pvpButton.transform, null);
		Click(((CShipOverviewUI)Window("ShipOverview")).m_shipDetails.m_shipsInventory.m_itemTable.transform.GetChild(0), null);
		RunUntil(() => IsOpen("CombatUI"), 0.05f, 400);
	}

	[Fact]
	public void PvPRankCountsTheChangeFromTheStarsHeldBeforeEachMatch()
	{
		BootToStarMap();
		CPvPData stars = new CPvPData(1);
		Globals.PlayerData.m_pvpData.Add(stars);

		// A win against the AI: the server's star more.
		FightThePvPAI();
		RunUntil(FireUntilOver, 0.05f, 2000, 0);
		CAfterCombatUI after = (CAfterCombatUI)Window("AfterCombat");
		RunUntil(() => stars.m_points == 2, 0.001f, 900, 10);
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
		Assert.True(after.m_pvpRankLossGroup.activeSelf && after.m_starDelta.text == "-0" && after.m_starDelta.color == Color.blue);
		Assert.Equal(new[] { 2, 2 }, new[] { stars.m_previousPoints, stars.m_points });
	}
}
