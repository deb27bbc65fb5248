using System.Linq;
using HonorData;
using UnityEngine;
using Xunit;

public class TutorialRunTests : ServerTest
{
	/// <summary>Runs frames until the current step is the one named and its glow is on the object.</summary>
	static void Flashed(string step, Component target)
	{
		CTutorialManager tutorial = Globals.m_tutorialManager;
		RunUntil(() => tutorial.m_currentStep != null && tutorial.m_currentStep.uniqueId == step && tutorial.m_activeGlow != null, 0.02f, 200);
		Transform under = tutorial.m_activeGlow.transform;
		while (under != null && under != target.transform) under = under.parent;
		Assert.NotNull(under);
	}

	[Fact]
	public void ANewPlayersStepsFlashTheirTargetsThroughTheStarMapAFightAndARoomAndEndTheTutorial()
	{
		BootToStarMap();
		CStarMap map = (CStarMap)Window("StarMap");
		CMissionUI story = map.MissionList.Single(m => m.m_entry.m_entryType == SectorEntry.SectorEntryType.kStoryLocation);
		CMissionUI exit = map.MissionList.Single(m => m.m_entry.m_entryType == SectorEntry.SectorEntryType.kExitLocation);
		Assert.Same(map.transform.Find("ChangeSector").GetComponent<UIButton>(), Assert.Single(CTutorialUtilities.GetUIButtonsOrEventReceivers(TutorialData.eTarget.kExitSectorButton)));

		// Before any travel the first step points at the first story mission; its click chooses it and ends the step.
		Flashed("tut_choose_story", story.m_background);
		Click(story, null);
		Flashed("tut_warp", map.m_menu.m_tutorialWarpButton);
		Click(map.m_menu.m_tutorialWarpButton, null);
		Click(Window("HonorDialog"), "Continue");
		Click(Window("StartEncounterScreen"), "Engage");

		// In the fight the battery flashes; its first click ends the step, the next ones fire.
		CCombatUI combat = (CCombatUI)Window("CombatUI");
		Flashed("tut_fire", combat.m_batteryButton);
		RunUntil(FireUntilOver, 0.05f, 2000, 0);
		Click(Window("AfterCombat"), "Victory/Continue");

		// The bridge's weapons button pulses and opens its room, whose bridge button is the next target.
		Component bridge = Window("ShipOverview");
		Component weapons = bridge.transform.Find("SystemButtons/Weapons");
		RunUntil(() => Globals.m_tutorialManager.m_currentStep.uniqueId == "tut_weapons_room" && weapons.transform.Find("SystemIcon").GetComponent<TweenColor>().enabled, 0.02f, 200);
		Click(weapons, null);
		Assert.True(IsOpen("RoomPanel") && CHonorUIRoot.Singleton.m_roomType == (int)CStaticDataCache.eShipSystemTypes.kWeapons);
		Flashed("tut_room_bridge", Window("RoomPanel").GetComponent<CRoomPanelTutorial>().m_bridgeButton);
		Click(Window("RoomPanel").GetComponent<CRoomPanelTutorial>().m_bridgeButton, null);
		Assert.True(!IsOpen("RoomPanel") && IsOpen("ShipOverview"));
		Flashed("tut_sector_map", bridge.transform.Find("SectorMapButton"));
		Click(bridge, "SectorMapButton");

		// Back at the star map after story mission 1, the exit is next, its marker glowing.
		Flashed("tut_choose_exit", exit.m_marker);
		Click(exit, null);
		Flashed("tut_warp_exit", map.m_menu.m_tutorialWarpButton);
		Click(map.m_menu.m_tutorialWarpButton, null);
		Click(Window("HonorDialog"), "Continue");
		Click(Window("StartEncounterScreen"), "Engage");
		RunUntil(FireUntilOver, 0.05f, 2000, 0);
		Click(Window("AfterCombat"), "Victory/Continue");
		Click(Window("AfterCombat"), "Story/Continue");

		// Won, the bridge's sector map button and then the star map's change-sector button flash; the sector change opens the login screen, which ends the tutorial.
		Flashed("tut_exit_sector_map", bridge.transform.Find("SectorMapButton"));
		Click(bridge, "SectorMapButton");
		Flashed("tut_change_sector", map.transform.Find("ChangeSector"));
		Click(map, "ChangeSector");
		RunUntil(() => Globals.m_tutorialManager.m_currentStep == null, 0.02f, 10);
		Assert.True(!Globals.PlayerData.m_data.m_tutorialMode && Globals.m_tutorialManager.m_activeGlow == null && IsOpen("LoginUI"));

		// The account made there loads its player at sector 02's star map, with no change-sector button.
		((CLoginUI)Window("LoginUI")).m_nameInput.value = "Jo";
		Click(Window("LoginUI"), "Anon");
		RunUntil(() => map.MissionList.Count > 0 && map.MissionList.All(m => m.m_entry.uniqueId.StartsWith("entry_02")), 0.02f, 500);
		Assert.Equal("Jo", Globals.PlayerData.m_data.PvpName);
		Assert.Equal("Encounters/Honor_Sector_02", Globals.m_currentSectorFilename);
		Assert.True(IsOpen("StarMap") && !IsOpen("LoginUI") && !IsOpen("TransitionOverview") && !IsOpen("ModalDialog") && !map.transform.Find("ChangeSector").gameObject.activeSelf);
	}
}
