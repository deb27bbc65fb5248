/*
 * Exercises the room panel of each ship system after booting to the star map. The tests open
 * rooms, drag components from the room inventory onto grid pads, and step frames so that fitting,
 * collection and upgrade timers advance. Timers are driven by moving stored start times into the
 * past and then running a frame. Several tests sign in, let the game save, log in again, and
 * compare the components and what Saved returns. Open, Fit, FitAndUpgrade and DragToInventory wrap
 * the UI steps in the order the tests use: open the room, drag start, then drop.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using S = CStaticDataCache.eShipSystemTypes;

public class RoomTests : ServerTest
{
	/// <summary>
	/// Fetched from the window manager on every use, so it always shows the room of the system
	/// opened last.
	/// </summary>
	static CComponentPanelUI Room { get { return (CComponentPanelUI)CWindowManager.Singleton.GetWindow("RoomPanel"); } }

	/// <summary>From the start to the star map with the tutorial player.</summary>
	public RoomTests()
	{
		BootToStarMap();
	}

	/// <summary>
	/// One frame after OpenSystem fills the panel before the caller reads it. Returns the player's
	/// system of that type.
	/// </summary>
	static CPlayerShipSystem Open(S type)
	{
		CHonorUIRoot.Singleton.OpenSystem((int)type);
		Engine.Frame(0.02f);
		return Globals.PlayerData.Ship.GetSystem(type);
	}

	/// <summary>
	/// Every item row of the room inventory, each carrying its component as m_storedData.
	/// </summary>
	static CUIEventReceiver[] Items() { return Room.m_inventory.m_itemTable.GetComponentsInChildren<CUIEventReceiver>(); }

	/// <summary>Drags the component from the room's inventory onto the pad and ends its fitting.</summary>
	static void Fit(CShipComponent component, CShipRoomTile pad)
	{
		// Single also fails if the component is listed more than once or not at all.
		GameObject item = Items().Single(i => i.m_storedData == component).gameObject;
		UICamera.Notify(item, "OnDragStart", null);
		UICamera.Notify(pad.m_ui.gameObject, "OnDrop", item);
		// With the fitting start 31 seconds back, the next frame finds the fitting over and ends
		// it.
		component.m_timeStartedSlotting = DateTime.UtcNow.AddSeconds(-31);
		Engine.Frame(0.02f);
	}

	/// <summary>Fits the component on the pad and starts its upgrade with the selection's Upgrade.</summary>
	static void FitAndUpgrade(CShipComponent component, CShipRoomTile pad)
	{
		Fit(component, pad);
		// Clicking the fitted pad selects it, and Upgrade starts the upgrade. RunUntil covers the
		// case where the upgrade only begins on a later frame.
		Click(pad.m_ui, null);
		Click(Room, "Selection/Upgrade");
		RunUntil(() => component.Upgrading);
	}

	static void DragToInventory(CShipRoomTile pad)
	{
		// Drags the pad's own UI onto the inventory, which unfits the component and lists it there
		// again.
		UICamera.Notify(pad.m_ui.gameObject, "OnDragStart", null);
		UICamera.Notify(Room.m_inventory.gameObject, "OnDrop", pad.m_ui.gameObject);
	}

	[Fact]
	public void EachSystemShowsItsOwnRoomWithItsTilesInventoryAndOfficer()
	{
		// last holds the previous system, so each pass can check that the old room's tiles lost
		// their UI.
		CPlayerShipSystem last = null;
		foreach (S type in new[] { S.kWeapons, S.kBridge, S.kShields, S.kLaserDefense, S.kAMMDefense, S.kECMDefense, S.kEngineering })
		{
			CPlayerShipSystem system = Open(type);
			Assert.Equal((int)type, Room.m_systemType);
			// The grid can hold null cells. Only real tiles are compared, in grid order, with the
			// panel's tile UIs.
			CShipRoomTile[] tiles = system.m_grid.Cast<CShipRoomTile>().Where(t => t != null).ToArray();
			Assert.Equal(tiles.Select(t => t.m_ui), Room.m_grid.GetComponentsInChildren<CShipRoomTileUI>());
			Assert.All(last == null ? new CShipRoomTile[0] : last.m_grid.Cast<CShipRoomTile>().Where(t => t != null), t => Assert.Null(t.m_ui));
			// The inventory lists exactly the components of this system plus those of no system
			// (kNone).
			Assert.All(Items(), i => Assert.Contains(((CShipComponent)i.m_storedData).Def.m_componentData.m_systemType, new[] { type, S.kNone }));
			Assert.Equal(Globals.PlayerData.Components.Count(c => c.Def.m_componentData.m_systemType == type || c.Def.m_componentData.m_systemType == S.kNone), Items().Length);
			Assert.Same(CStaticDataCache.Singleton.m_tileSetDefs[0], Globals.CurrentTileSet);
			// The shown name is the CharacterNames translation of the officer's name, not the raw
			// key.
			Assert.Equal(Language.Get(system.Officer.m_name, "CharacterNames"), Room.m_officer.m_name.text);
			Assert.NotEqual(system.Officer.m_name, Room.m_officer.m_name.text);
			last = system;
		}
		// Engineering's three pads, and the extractors and refinery of the tutorial's components.
		Assert.Equal(new[] { 200, 201, 202, 400, 200, 201, 202 }, Items().Select(i => ((CShipComponent)i.m_storedData).m_itemID));

		// The inventory button slides the inventory in by its distance, and out again.
		CSlidingUI inventory = Room.m_inventory.GetComponent<CSlidingUI>();
		// Half a second lets the slide finish: the first click moves the inventory to -300, and
		// the second brings it back to 0.
		Click(Room, "Right/ComponentInventory/ComponentMenuButton");
		Engine.Frame(0.5f);
		Assert.Equal(-300, inventory.transform.localPosition.x);
		Click(Room, "Right/ComponentInventory/ComponentMenuButton");
		Engine.Frame(0.5f);
		Assert.Equal(0, inventory.transform.localPosition.x);

		// The room's officer opens the popup for that officer.
		Click(Room, "Officer");
		Assert.True(IsOpen("OfficerPopup"));
		Assert.Same(last.Officer, ((COfficerPopup)CWindowManager.Singleton.GetWindow("OfficerPopup")).m_officer);
		CWindowManager.Singleton.OpenWindow("PremiumStore");
		// The premium store closes through its Leave button.
		Click(CWindowManager.Singleton.GetWindow("PremiumStore"), "Leave");
		Assert.False(IsOpen("PremiumStore"));
	}

	[Fact]
	public void AComponentDroppedOnAPadFitsThenCollectsAndUpgradesOnItsTimers()
	{
		CPlayerShipSystem engine = Open(S.kEngineering);
		CShipRoomTile pad = engine.m_grid[0, 0];
		CUIEventReceiver item = Items()[0];
		CShipComponent extractor = (CShipComponent)item.m_storedData;
		// A drop fits the component at once: m_slot is set, the item leaves the inventory, and the
		// tutorial records a placement at level 1. The following frame starts the fitting timer
		// and shows its progress bar.
		UICamera.Notify(item.gameObject, "OnDragStart", null);
		UICamera.Notify(pad.m_ui.gameObject, "OnDrop", item.gameObject);
		Assert.Same(pad, extractor.m_slot);
		Assert.DoesNotContain(extractor, Items().Select(i => i.m_storedData));
		Assert.True(CTutorialUtilities.CheckEventStatus(HonorData.TutorialData.eEvent.kComponentPlaced) && Globals.m_tutorialManager.m_slottedComponentOriginalLevel == 1);
		Engine.Frame(0.02f);
		Assert.True(extractor.SlottingTimerRunning && pad.m_ui.m_progressBar.gameObject.activeSelf);

		// The ship steps its components each frame: the fitting ends after its time, and the extractor fills.
		extractor.m_timeStartedSlotting = DateTime.UtcNow.AddSeconds(-31);
		Engine.Frame(0.02f);
		Assert.True(extractor.Slotted && extractor.Collecting && !pad.m_ui.m_progressBar.gameObject.activeSelf);
		// With 400 minutes since the last collection, the pad shows an amount of 500.
		extractor.m_timeLastCollected = DateTime.UtcNow.AddMinutes(-400);
		Engine.Frame(0.02f);
		Assert.True(pad.m_ui.m_collection.activeSelf && pad.m_ui.m_collectionAmount.text == "500");
		int metal = Globals.PlayerData.GetCurrency(0);
		// Clicking while there is something to collect pays it into currency 0 and shows +500 as
		// rising text. The next frame hides the collection marker.
		Click(pad.m_ui, null);
		Assert.Equal(metal + 500, Globals.PlayerData.GetCurrency(0));
		Assert.Equal("+500", Room.m_panel.transform.Find("RisingText").GetComponent<UILabel>().text);
		Engine.Frame(0.02f);
		Assert.False(pad.m_ui.m_collection.activeSelf);

		// With nothing to collect, a click selects the extractor: the selection slides in, and Upgrade starts its upgrade.
		Click(pad.m_ui, null);
		Engine.Frame(0.5f);
		Assert.True(Room.m_selection.value == Room.m_selection.to && Room.m_upgradeButton.gameObject.activeSelf && !Room.m_finishUpgradeButton.gameObject.activeSelf);
		Globals.m_tutorialManager.m_componentsCanUpgradeOnTimer = true;
		Click(Room, "Selection/Upgrade");
		Assert.True(extractor.Upgrading && Room.m_finishUpgradeButton.gameObject.activeSelf && !Room.m_upgradeButton.gameObject.activeSelf);
		Engine.Frame(0.02f);
		Assert.True(pad.m_ui.m_progressBar.gameObject.activeSelf && extractor.Level == 1);
		// An upgrade started 121 minutes back finishes on the next frame at level 2.
		extractor.m_timeStartedUpgrading = DateTime.UtcNow.AddMinutes(-121);
		extractor.m_timeLastCollected = DateTime.UtcNow.AddMinutes(-100);
		Engine.Frame(0.02f);
		Assert.True(extractor.Level == 2 && !extractor.Upgrading && !pad.m_ui.m_progressBar.gameObject.activeSelf);
		// The 100 minutes before the upgrade earned at level 1's rate.
		Assert.Equal(200, extractor.CurrentAmount1);
		// Level 3 needs an officer of level 2: no Upgrade for it.
		Assert.True(!Room.m_upgradeButton.gameObject.activeSelf && !Room.m_finishUpgradeButton.gameObject.activeSelf);

		// FinishUpgrade pays the finish price in Prestige, when the player has it, and ends the upgrade at once: a second extractor.
		item = Items().First(i => ((CShipComponent)i.m_storedData).m_itemID == 200);
		CShipComponent second = (CShipComponent)item.m_storedData;
		// The second extractor goes onto the first pad with nothing fitted.
		pad = engine.ComponentTiles.First(t => t.m_currState.SlottedComponent == null);
		UICamera.Notify(item.gameObject, "OnDragStart", null);
		UICamera.Notify(pad.m_ui.gameObject, "OnDrop", item.gameObject);
		second.m_timeStartedSlotting = DateTime.UtcNow.AddSeconds(-31);
		Engine.Frame(0.02f);
		Click(pad.m_ui, null);
		Click(Room, "Selection/Upgrade");
		int prestige = Globals.PlayerData.GetCurrency(2);
		// The first FinishUpgrade is refused because the price exceeds the player's Prestige
		// (currency 2), which stays unchanged.
		Click(Room, "Selection/FinishUpgrade");
		Assert.True(second.Upgrading && second.FinishUpgradePrice > prestige && Globals.PlayerData.GetCurrency(2) == prestige);
		// An hour into the upgrade, the price is within what the player holds; it is paid and the
		// upgrade ends at level 2.
		second.m_timeStartedUpgrading = DateTime.UtcNow.AddMinutes(-60);
		int price = second.FinishUpgradePrice;
		Click(Room, "Selection/FinishUpgrade");
		Assert.True(second.Level == 2 && !second.Upgrading && price > 0 && Globals.PlayerData.GetCurrency(2) == prestige - price);
	}

	[Fact]
	public void OfficerCardsAndTheCancelQuestionNameTheOfficerAndAFinishedUpgradeShowsOnTheRoomsCard()
	{
		CPlayerOfficer officer = Open(S.kWeapons).Officer;
		string name = Room.m_officer.m_name.text;
		Click(Room, "Officer");
		COfficerPopup popup = (COfficerPopup)Window("OfficerPopup");
		Assert.Equal(name, popup.m_officerUI.m_name.text);
		// Upgrade starts the officer's upgrade and closes the popup.
		Click(popup, "Upgrade");
		Assert.True(officer.Upgrading && !IsOpen("OfficerPopup"));
		Click(Room, "Officer");
		// Cancel asks using the shown officer name, and the dialog is dismissed without an answer.
		Click(popup, "Cancel");
		Assert.Equal("Cancel the upgrade of " + name + "?", CUIManager.Singleton.m_popup.m_message.text);
		CUIManager.Singleton.DisableDialog();
		// Finish brings the officer to level 2, closes the popup, and leaves the room showing
		// Level 2 on its officer card.
		Click(popup, "Finish");
		Assert.True(officer.m_data.m_level == 2 && !IsOpen("OfficerPopup") && IsOpen("RoomPanel"));
		Assert.Equal("Level 2", Room.m_officer.m_level.text);
	}

	[Fact]
	public void ASignedInPlayersFittedUpgradedComponentIsBackAfterALoginAndUnfittedItsGeneratorIsCleared()
	{
		SignInThisDevice();
		LoginAtTheStarMap();
		// A component in the inventory, as a fight's loot or the store give one.
		CShipComponent extractor = Globals.PlayerData.AddComponent(200);
		CShipRoomTile pad = Open(S.kEngineering).m_grid[0, 0];
		FitAndUpgrade(extractor, pad);
		extractor.m_timeStartedUpgrading = DateTime.UtcNow.AddMinutes(-121);
		// Waits for level 2 and for SaveObject to return null before the next login.
		RunUntil(() => extractor.Level == 2 && Globals.PlayerData.m_data.SaveObject() == null);

		// Logged in again, the player's component is back, fitted and upgraded, its generator collecting.
		CWindowManager.Singleton.CloseWindow("RoomPanel");
		LoginAtTheStarMap();
		CShipComponent back = Globals.PlayerData.Components.Single();
		pad = Globals.PlayerData.Ship.GetSystem(S.kEngineering).m_grid[0, 0];
		// The reloaded component has id 0 and level 2, sits fitted on the same pad, and is
		// collecting.
		Assert.True(back.m_id == 0 && back.Level == 2 && back.Slotted && back.Collecting && pad.m_currState.SlottedComponent == back);
		Assert.NotNull(Saved(back)["lastCollected"]);

		// Its tile dragged to the room's inventory, again and again, it is unfitted and its generator cleared on the server:
		// the clearing goes after the collection that unfitting pays, so a login after them finds the generator cleared.
		for (int i = 0; i < 3; i++)
		{
			// Each round reads the component and pad again because the login rebuilds them. From
			// the second round on, the component must be fitted again first.
			back = Globals.PlayerData.Components.Single();
			pad = Open(S.kEngineering).m_grid[0, 0];
			if (i > 0)
				Fit(back, pad);
			Assert.True(back.Collecting);
			DragToInventory(pad);
			Assert.True(back.Unslotted && pad.m_currState.SlottedComponent == null && Items().Single().m_storedData == back);
			CWindowManager.Singleton.CloseWindow("RoomPanel");
			LoginAtTheStarMap();
			// After each login, the last-collected time is DateTime.MinValue and the saved
			// lastCollected is gone.
			Assert.True(Globals.PlayerData.Components.Single().m_timeLastCollected == DateTime.MinValue && Saved(back)["lastCollected"] == null);
		}
	}

	[Fact]
	public void AComponentUnfittedDuringItsUpgradeIsUpgradedAgainOnceFittedAgain()
	{
		SignInThisDevice();
		LoginAtTheStarMap();
		CShipComponent extractor = Globals.PlayerData.AddComponent(200);
		CShipRoomTile pad = Open(S.kEngineering).m_grid[0, 0];
		FitAndUpgrade(extractor, pad);
		// Unfitting in the middle of an upgrade stops the upgrade.
		DragToInventory(pad);
		Assert.False(extractor.Upgrading);
		FitAndUpgrade(extractor, pad);
		// The second upgrade, after refitting, is saved with upgradeItemID 201.
		Assert.Equal(201, (int)Saved(extractor)["upgradeItemID"]);
	}

	[Fact]
	public void AnUpgradeRunningAtARestartRunsOnForItsTimeLeftAndFinishesOnTheServer()
	{
		SignInThisDevice();
		LoginAtTheStarMap();
		CShipComponent extractor = Globals.PlayerData.AddComponent(200);
		FitAndUpgrade(extractor, Open(S.kEngineering).m_grid[0, 0]);
		// metal is kept to show that the restart charges nothing a second time.
		int metal = Globals.PlayerData.GetCurrency(0);
		RunUntil(() => Globals.PlayerData.m_data.SaveObject() == null);
		TimeSpan left = extractor.UpgradingTimeRemaining;

		// A new scene, a static data shutdown and a fresh boot restart the game, which then loads
		// the player's component again.
		NewScene();
		ShutdownStaticData();
		BootToStarMap();
		CShipComponent back = Globals.PlayerData.Components.Single();
		Assert.True(back.Slotted && back.Upgrading && back.Level == 1 && Globals.PlayerData.GetCurrency(0) == metal);
		// The time left may only have shrunk, by less than a minute, across the restart.
		Assert.InRange(back.UpgradingTimeRemaining, left - TimeSpan.FromMinutes(1), left);
		// Moving the start 120 minutes further back finishes the upgrade. The saved item then
		// becomes 201 with no upgrade item pending.
		back.m_timeStartedUpgrading = back.m_timeStartedUpgrading.AddMinutes(-120);
		RunUntil(() => back.Level == 2 && !back.Upgrading);
		Assert.True((int)Saved(back)["itemID"] == 201 && Saved(back)["upgradeItemID"] == null);
	}

	[Fact]
	public void AGemOfTheRoomPaysOnceOnClickOrAnimEndAndReturnsToTheGrid()
	{
		Open(S.kEngineering);
		CSystemGridUI grid = Room.m_grid;
		GameObject prefab = grid.m_minigameRewardPrefab;
		// Takes a reward from the grid's pool and shows it with a value of 50.
		CMinigameRewardItemUI gem = grid.m_minigameRewards.GetNextObject(prefab, false).GetComponent<CMinigameRewardItemUI>();
		int gems = Globals.PlayerData.GetCurrency(2);
		gem.Show(50, grid);
		Engine.Frame(0.02f);
		// Two clicks pay only once: +50 in currency 2, shown as yellow rising text, while the
		// collection animation plays.
		Click(gem, null);
		Click(gem, null);
		Assert.Equal(gems + 50, Globals.PlayerData.GetCurrency(2));
		UILabel text = grid.transform.parent.Find("RisingText").GetComponent<UILabel>();
		Assert.True(text.text == "+50" && text.color == Color.yellow);
		Assert.True(gem.m_sprite.IsPlayingAnim(Globals.CurrentTileSet.m_gemCollectionAnimData));
		// Three quarter-second frames end the animation. The gem hides and returns to the pool,
		// which then has 3 free objects.
		for (int i = 0; i < 3; i++) Engine.Frame(0.25f);
		Assert.False(gem.gameObject.activeSelf);
		Assert.Equal(3, grid.m_minigameRewards.GetNumFreeObjects(prefab));

		// Unclicked, it pays when its animation ends; a tap after that pays no more.
		gem = grid.m_minigameRewards.GetNextObject(prefab, false).GetComponent<CMinigameRewardItemUI>();
		gem.Show(7, grid);
		// Thirteen quarter-second frames, 3.25 seconds, let the unclicked gem's animation end and
		// pay 7, bringing the total to 57.
		for (int i = 0; i < 13; i++) Engine.Frame(0.25f);
		Click(gem, null);
		Assert.Equal(gems + 57, Globals.PlayerData.GetCurrency(2));
	}
}
