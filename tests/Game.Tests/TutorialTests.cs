/*
 * Drives the tutorial helpers and the ship-component flow against a loaded static cache. The
 * constructor gives the player ship definition 1 and seven level-1 officers, builds the ship's
 * systems and opens the engineering room panel. Tests query step conditions, targets and windows
 * through small CTutorialUtilities wrappers, hook click handlers, and start and stop button
 * flashes that are tracked on m_tutorial. Component tests slot, upgrade and collect from an
 * extractor on the engineering grid; they backdate its timestamps and call Frame instead of
 * waiting. Tests that save first call SignIn to a local GameServer and poll with Await, and
 * Dispose restores the server URL, account, scheduled notifications and static data.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text.Json.Nodes;
using HonorData;
using HonorStatic;
using UnityEngine;
using Xunit;
using E = HonorData.TutorialData.eEvent;
using T = HonorData.TutorialData.eTarget;
using W = HonorData.TutorialData.eWindow;

public class TutorialTests : GameTest
{
	readonly CPlayer m_player = new CPlayer();
	/// <summary>
	/// Captured at construction, so Dispose can restore the URL after SignIn points it at the local
	/// server.
	/// </summary>
	readonly string m_savedServerURL = IMGameFace.m_gameServerURL;
	readonly CTutorialManager m_tutorial;
	readonly CComponentPanelUI m_room;
	/// <summary>
	/// Null unless SignIn ran; Dispose disposes it only then.
	/// </summary>
	GameServer.Server m_server;

	/// <summary>The player flies the Corvette, with its systems and officers; the room panel is open.</summary>
	public TutorialTests()
	{
		CHonorGlobals globals = MakeGlobals();
		globals.PlayerData = m_player;
		LoadStaticData(globals);
		m_tutorial = globals.m_tutorialManager;
		// A current sector entry exists by default. One test clears it to model the state before
		// any travel.
		globals.m_currentSectorEntry = new SectorEntry { m_storyMissionNumber = 2 };
		m_player.m_ship = new CPlayerShip();
		m_player.m_ship.m_data.m_defID = 1;
		// Seven officers are added; the upgrade test later raises the seventh one to level 2.
		for (int i = 0; i < 7; i++)
			m_player.m_officers.Add(new CPlayerOfficer { m_data = new COfficerData { m_level = 1 } });
		m_player.m_ship.CreateSystems(m_player);
		// The engineering room is opened and one frame runs, so the RoomPanel window and the grid
		// tiles' UI exist before any test touches them.
		CHonorUIRoot.Singleton.OpenSystem((int)CStaticDataCache.eShipSystemTypes.kEngineering);
		m_room = (CComponentPanelUI)CWindowManager.Singleton.GetWindow("RoomPanel");
		Engine.Frame(0.02f);
	}

	public override void Dispose()
	{
		if (m_server != null) m_server.Dispose();
		IMGameFace.m_gameServerURL = m_savedServerURL;
		IMGameFace.m_account = null;
		CNotificationManager.Singleton.m_scheduled.Clear();
		ShutdownStaticData();
		base.Dispose();
	}

	/// <summary>
	/// Looks the tile up in the ship's engineering grid on every call, so it reflects layout
	/// changes made by a test.
	/// </summary>
	CShipRoomTile Tile(int row, int col) { return m_player.Ship.GetSystem(CStaticDataCache.eShipSystemTypes.kEngineering).m_grid[row, col]; }

	static CShipComponent Component(int itemID)
	{
		// The id and the item id are both itemID, and the inventory item sits at row and column
		// -1.
		return new CShipComponent { m_id = itemID, m_itemID = itemID, m_itemType = (int)eInventoryItemType.kComponent, m_invItem = new CHonorInvItem { m_row = -1, m_col = -1 } };
	}

	static bool Is(E e) { return CTutorialUtilities.CheckEventStatus(e); }
	static bool Open(W w) { return CTutorialUtilities.IsWindowOpen(w); }
	static List<object> Targets(T t) { return CTutorialUtilities.GetUIButtonsOrEventReceivers(t); }
	/// <summary>
	/// Sends OnClick through UICamera.Notify, the same path the UI components listen on.
	/// </summary>
	static void Click(GameObject go) { UICamera.Notify(go, "OnClick", null); }

	// Signs in to a server stand-in of its own.
	void SignIn()
	{
		// The server keeps its files under the temp path and is started with port 0; the URL is
		// built from the Port it reports.
		m_server = new GameServer.Server(Path.GetTempPath());
		m_server.Start(0);
		IMGameFace.m_gameServerURL = "http://127.0.0.1:" + m_server.Port + "/";
		// Auth is called on the server directly to get a player id and access token, which become
		// the account for later saves.
		JsonNode auth = JsonNode.Parse(GameServer.Accounts.Auth(m_server, new NameValueCollection { { "method", "t" }, { "uniqueID", "1" }, { "captainName", "Hale" } }));
		IMGameFace.m_account = new IMGameFace.CAccount { PlayerID = (int)auth["playerID"], AccessToken = (string)auth["accessToken"] };
	}

	/// <summary>
	/// Runs the engine through RunUntil until done turns true, which is needed for replies to the
	/// asynchronous server saves.
	/// </summary>
	static void Await(Func<bool> done) { RunUntil(done, 0.001f, 300, 10); }

	[Fact]
	public void StepConditionsAnswerFromTheGameStateAndWindowsMapToScreens()
	{
		CShipComponent extractor = Component(200);
		// The placed check passes only once the slotted extractor is also recorded on the manager.
		Assert.False(Is(E.kComponentPlaced));
		extractor.Slot(Tile(2, 0), true);
		m_tutorial.m_slottedComponent = extractor;
		// An original level of 1 lets kComponentUpgraded turn true once the item id moves to 201.
		m_tutorial.m_slottedComponentOriginalLevel = 1;
		Assert.True(Is(E.kComponentPlaced));
		Assert.False(Is(E.kComponentPowered) || Is(E.kFirstConduitPlaced));

		// Conduits from the outlet's north to the pad's east power it.
		Tile(1, 1).TileType = TileDef.TileType.kConduit;
		Assert.True(Is(E.kFirstConduitPlaced));
		Assert.False(Is(E.kLastConduitPlaced));
		// The second conduit completes the path, and UpdatePower recomputes the system before the
		// powered check.
		Tile(2, 1).TileType = TileDef.TileType.kConduit;
		extractor.m_slot.m_system.UpdatePower();
		Assert.True(Is(E.kLastConduitPlaced) && Is(E.kComponentPowered));
		Assert.False(Is(E.kComponentUpgraded));
		extractor.m_itemID = 201;
		Assert.True(Is(E.kComponentUpgraded));

		Assert.False(Is(E.kInventoryOpened));
		// The inventory slides open over time, so half a second runs before kInventoryOpened is
		// checked.
		m_room.m_inventory.GetComponent<CSlidingUI>().ToggleHideShow(true);
		Engine.Frame(0.5f);
		Assert.True(Is(E.kInventoryOpened));
		Assert.False(Is(E.kUserHasPrestige) || Is(E.kSystemDamage));
		// A premium balance of 5 is enough for kUserHasPrestige, and damage is read from
		// m_damagedSystem.
		m_player.m_data.m_premiumCurrency = 5;
		m_tutorial.m_damagedSystem = extractor.m_slot.m_system;
		Assert.True(Is(E.kUserHasPrestige) && Is(E.kSystemDamage));

		bool status = true;
		// An unknown event logs a message and answers false instead of throwing.
		Assert.Contains("unsupported event: 99", Log(() => status = Is((E)99)));
		Assert.False(status);

		Assert.True(Open(W.kRoom));
		Assert.False(Open(W.kStore) || Open(W.kBridge));
		CWindowManager.Singleton.OpenWindow("PremiumStore");
		Assert.True(Open(W.kStore));
	}

	[Fact]
	public void TargetsResolveAndAClickOnOneEndsTheStepUntilUnhooked()
	{
		CRoomPanelTutorial room = m_room.GetComponent<CRoomPanelTutorial>();
		// Each target resolves to exactly one object: a UIButton for buttons, or a tile's UI for
		// pads.
		Assert.Same(m_room.transform.Find("Right/ComponentInventory/ComponentMenuButton").GetComponent<UIButton>(), Assert.Single(Targets(T.kInventoryButton)));
		Assert.Same(room.m_upgrade.GetComponent<UIButton>(), Assert.Single(Targets(T.kUpgradeComponentButton)));
		Assert.Same(Tile(2, 2).m_ui, Assert.Single(Targets(T.kEmptyComponentPad)));
		Assert.Same(Tile(1, 1).m_ui, Assert.Single(Targets(T.kPowerCenterpiece)));
		// The store is only cached, not opened, and its Leave button is still found.
		CWindowManager.Singleton.CacheWindow("PremiumStore");
		Assert.Same(CWindowManager.Singleton.GetWindow("PremiumStore").transform.Find("Leave").GetComponent<UIButton>(), Assert.Single(Targets(T.kExitStoreButton)));
		Assert.Contains("unsupported target: 99", Log(() => Assert.Empty(Targets((T)99))));

		// A button with handlers keeps them and ends the manager's step; an empty one ends the given step.
		int clicks = 0;
		UIButton info = room.m_info.GetComponent<UIButton>(), next = room.m_nextRoomButton;
		EventDelegate.Add(info.onClick, () => clicks++);
		TutorialData step = new TutorialData(), current = new TutorialData();
		m_tutorial.m_currentStep = current;
		List<object> targets = new List<object> { info, next, Tile(2, 2).m_ui };
		CTutorialUtilities.HandleCallbacks(targets, true, step);
		Click(info.gameObject);
		// clicks is 1 and only current is satisfied, so info's own handler ran alongside the hook,
		// and the hook marked the manager's step rather than step.
		Assert.True(clicks == 1 && current.m_endConditionSatisfied && !step.m_endConditionSatisfied);
		Click(next.gameObject);
		Assert.True(step.m_endConditionSatisfied);

		// A receiver's own handler is replaced while hooked and comes back after.
		UIEventDelegate own = receiver => clicks += 10;
		// The flag is reset so that only the receiver's click can set it again.
		step.m_endConditionSatisfied = false;
		Tile(2, 2).m_ui.m_clickedCallback = own;
		CTutorialUtilities.HandleCallbacks(new List<object> { Tile(2, 2).m_ui }, true, step);
		Click(Tile(2, 2).m_ui.gameObject);
		// clicks is still 1, so the receiver's own handler, which would add 10, did not run while
		// it was hooked.
		Assert.True(clicks == 1 && step.m_endConditionSatisfied);
		// Unhooking with false leaves info with its single handler and next with none, and puts
		// back the receiver's original callback.
		CTutorialUtilities.HandleCallbacks(targets, false, step);
		Assert.True(info.onClick.Count == 1 && next.onClick.Count == 0 && Tile(2, 2).m_ui.m_clickedCallback == own);

		// With no star map or room panel loaded, their targets resolve to nothing.
		CWindowManager.Singleton.ResetWindow("RoomPanel");
		Assert.Empty(Targets(T.kWarpButton));
		Assert.Empty(Targets(T.kInventoryButton));
		Assert.Empty(Targets(T.kCurrencyBar));
	}

	[Fact]
	public void FlashPutsTheGlowOnTheTargetOrStartsItsTweenAndStopRemovesIt()
	{
		CRoomPanelTutorial room = m_room.GetComponent<CRoomPanelTutorial>();
		// The glow is parented under the target and kept in m_activeGlow. A second flash while one
		// is active is refused with a log message.
		CTutorialUtilities.StartButtonFlash(T.kUpgradeComponentButton);
		GameObject glow = m_tutorial.m_activeGlow;
		UISprite glowSprite = glow.GetComponent<UISprite>();
		Assert.Same(room.m_upgrade.transform, glow.transform.parent);
		Assert.True(glowSprite.spriteName == "selectedButton" && glowSprite.GetAtlasSprite() != null && glowSprite.depth == 1);
		Assert.Contains("previous one was still active", Log(() => CTutorialUtilities.StartButtonFlash(T.kBridgeButton)));
		CTutorialUtilities.StopButtonFlash(T.kUpgradeComponentButton);
		// A frame runs because destroying the glow takes effect at frame end; after it, Unity's
		// null check reports the object gone.
		Engine.Frame(0.02f);
		Assert.True(glow == null && m_tutorial.m_activeGlow == null);

		// An inventory item flickers instead of glowing, and is left opaque after.
		m_player.Components.AddLast(Component(200));
		// Filling the inventory after adding component 200 builds the table button whose first
		// child carries the flicker tween.
		m_room.FillInventory();
		TweenAlpha flicker = room.m_componentTableButton.transform.GetChild(0).GetComponent<TweenAlpha>();
		Assert.False(flicker.enabled);
		CTutorialUtilities.StartButtonFlash(T.kInventoryComponentButton);
		Assert.True(flicker.enabled && !m_tutorial.m_activeGlow.activeSelf);
		// Alpha is set mid-flicker, so the test can see stopping restore it to 1.
		flicker.value = 0.3f;
		CTutorialUtilities.StopButtonFlash(T.kInventoryComponentButton);
		Assert.True(!flicker.enabled && flicker.value == 1f);
	}

	[Fact]
	public void ACheckedComponentIsFittedOnItsTimer()
	{
		CShipComponent extractor = Component(200);
		CShipRoomTile pad = Tile(0, 0);
		CShipRoomTile gunPad = m_player.Ship.GetSystem(CStaticDataCache.eShipSystemTypes.kWeapons).ComponentTiles[0];
		// An extractor cannot go on a weapons pad, and 202 cannot go on the engineering pad; 201
		// can go there, and 400 fits the weapons pad.
		Assert.False(extractor.CanSlot(gunPad));
		Assert.False(Component(202).CanSlot(pad));
		Assert.True(Component(201).CanSlot(pad) && Component(400).CanSlot(gunPad));

		// A unique component goes once into a system.
		Component(300).Slot(gunPad, true);
		// One 300 already slotted in weapons blocks another 300 on the second weapons pad.
		Assert.False(Component(300).CanSlot(m_player.Ship.GetSystem(CStaticDataCache.eShipSystemTypes.kWeapons).ComponentTiles[1]));

		// Slot with false starts a timer instead of fitting at once. While the timer runs, the
		// component is not slotted and cannot go to another tile.
		Assert.True(extractor.Slot(pad, false));
		Assert.True(extractor.SlottingTimerRunning && !extractor.Slotted && !extractor.CanSlot(Tile(2, 0)));
		CShipRoomTileUI view = pad.m_ui;
		// Backdating the start by 31 seconds lets Frame finish the timer, which powers the pad,
		// starts collection and hides the progress bar.
		extractor.m_timeStartedSlotting = DateTime.UtcNow.AddSeconds(-31);
		extractor.Frame();
		Assert.True(extractor.Slotted && pad.m_currState.Powered && extractor.Collecting && !view.m_progressBar.gameObject.activeSelf);
	}

	[Fact]
	public void AnUpgradeIsPaidSavedAndFinishedAtTheNextLevelOrCancelledForARefund()
	{
		SignIn();
		CShipComponent extractor = Component(200);
		extractor.Slot(Tile(0, 0), true);
		m_player.m_data.m_metal = 100;
		// With 100 metal the upgrade does not start. With 200 it takes 150, leaving 50, and the
		// saved record gets upgradeItemID 201.
		extractor.Upgrade();
		Assert.False(extractor.Upgrading);

		m_player.m_data.m_metal = 200;
		extractor.Upgrade();
		Await(() => extractor.Upgrading);
		// A finish-now price of 12, and AtMaxUpgrades is true while this one upgrade runs.
		Assert.True(m_player.GetCurrency(0) == 50 && extractor.FinishUpgradePrice == 12 && m_player.AtMaxUpgrades());
		Assert.Equal(201, (int)Saved(extractor)["upgradeItemID"]);
		// Cancelling refunds the full 150 at once. Clearing the saved upgradeItemID on the server
		// is awaited as a null value.
		extractor.CancelUpgrade();
		Assert.True(m_player.GetCurrency(0) == 200 && !extractor.Upgrading);
		Await(() => Saved(extractor)["upgradeItemID"] == null);

		extractor.Upgrade();
		Await(() => extractor.Upgrading);
		// Backdating by 121 minutes passes the upgrade time, so Frame finishes it at level 2 and
		// the saved itemID becomes 201.
		extractor.m_timeStartedUpgrading = DateTime.UtcNow.AddMinutes(-121);
		extractor.Frame();
		Await(() => extractor.Level == 2);
		Assert.True(!extractor.Upgrading && m_player.GetCurrency(0) == 50 && (int)Saved(extractor)["itemID"] == 201);

		// In the tutorial nothing is sent, and the timer finishes only when the tutorial lets it.
		m_player.m_data.m_tutorialMode = true;
		m_player.m_officers[6].m_data.m_level = 2;
		m_player.m_data.m_metal = 300;
		extractor.Upgrade();
		// All 300 metal is spent, yet the saved itemID stays 201, since nothing is sent in
		// tutorial mode.
		Assert.True(extractor.Upgrading && m_player.GetCurrency(0) == 0);
		extractor.m_timeStartedUpgrading = DateTime.UtcNow.AddMinutes(-121);
		extractor.Frame();
		Assert.True(extractor.Upgrading);
		// Only after m_componentsCanUpgradeOnTimer is set does Frame finish the upgrade at level
		// 3.
		m_tutorial.m_componentsCanUpgradeOnTimer = true;
		extractor.Frame();
		Assert.True(extractor.Level == 3 && (int)Saved(extractor)["itemID"] == 201);
	}

	[Fact]
	public void APoweredGeneratorFillsToItsCapAndPaysOutOnCollection()
	{
		SignIn();
		CShipComponent extractor = Component(200);
		CShipRoomTileUI view = Tile(2, 0).m_ui;
		Tile(1, 1).TileType = Tile(2, 1).TileType = TileDef.TileType.kConduit;
		// Conduits at (1,1) and (2,1) power the pad at (2,0). Frame fits the component after the
		// backdated timer and schedules one notification about 250 minutes out.
		extractor.Slot(Tile(2, 0), false);
		extractor.m_timeStartedSlotting = DateTime.UtcNow.AddSeconds(-31);
		extractor.Frame();
		CNotificationManager.CNotification full = Assert.Single(CNotificationManager.Singleton.m_scheduled);
		Assert.InRange((full.m_time - DateTime.UtcNow).TotalMinutes, 249, 250);

		// After 100 minutes, 200 metal has built up, which is 2 per minute. At 400 minutes this
		// would be 800, but the display stops at 500.
		extractor.m_timeLastCollected = DateTime.UtcNow.AddMinutes(-100);
		extractor.Frame();
		Assert.True(view.m_collection.activeSelf && view.m_collectionAmount.text == "200" && view.m_collectionIcon.spriteName == "Metal");
		// Past its cap the generator shows only what a collection pays.
		extractor.m_timeLastCollected = DateTime.UtcNow.AddMinutes(-400);
		extractor.Frame();
		Assert.Equal("500", view.m_collectionAmount.text);

		// Collecting pays the capped 500, shows +500 as rising text, reschedules the notification
		// and saves lastCollected.
		extractor.CollectResources();
		Assert.Equal(500, m_player.GetCurrency(0));
		Assert.Equal("+500", m_room.m_panel.transform.Find("RisingText").GetComponent<UILabel>().text);
		Assert.InRange((Assert.Single(CNotificationManager.Singleton.m_scheduled).m_time - DateTime.UtcNow).TotalMinutes, 249, 250);
		Await(() => Saved(extractor)?["lastCollected"] != null);
		// A frame after the save hides the collection badge, since nothing has built up yet.
		extractor.Frame();
		Assert.False(view.m_collection.activeSelf);

		// Cut off from the outlet, time earns nothing and the notification is taken back.
		extractor.m_timeLastCollected = DateTime.UtcNow.AddMinutes(-10);
		// Turning (1,1) back to floor breaks the path. After UpdatePower, the amount freezes at 20
		// (10 minutes at 2 per minute) and the notification is removed.
		Tile(1, 1).TileType = TileDef.TileType.kFloor;
		extractor.m_slot.m_system.UpdatePower();
		Assert.True(!extractor.Collecting && extractor.CurrentAmount1 == 20 && CNotificationManager.Singleton.m_scheduled.Count == 0);
		// Backdating further while unpowered leaves the amount at 20.
		extractor.m_timeLastCollected = DateTime.UtcNow.AddMinutes(-100);
		Assert.Equal(20, extractor.CurrentAmount1);
		// Collected while cut off, it is not filling: no notification is scheduled.
		extractor.CollectResources();
		// The balance is 500 + 20 = 520.
		Assert.True(m_player.GetCurrency(0) == 520 && CNotificationManager.Singleton.m_scheduled.Count == 0);
	}

	[Fact]
	public void TheBridgeAndCombatTargetsAreTheirWindowsButtonsAndFlashBeforeAnyTravel()
	{
		// Bridge system buttons sit under SystemButtons by system name. The damaged-system target
		// follows m_damagedSystem to Engineering.
		CWindowManager.Singleton.OpenWindow("ShipOverview");
		CWindow bridge = CWindowManager.Singleton.GetWindow("ShipOverview");
		UIButton weapons = bridge.transform.Find("SystemButtons/Weapons").GetComponent<UIButton>();
		Assert.Same(weapons, Assert.Single(Targets(T.kSystemButton)));
		Assert.Same(bridge.transform.Find("SectorMapButton").GetComponent<UIButton>(), Assert.Single(Targets(T.kSectorMapButton)));
		m_tutorial.m_damagedSystem = m_player.Ship.GetSystem(CStaticDataCache.eShipSystemTypes.kEngineering);
		Assert.Same(bridge.transform.Find("SystemButtons/Engineering").GetComponent<UIButton>(), Assert.Single(Targets(T.kDamagedSystemButton)));
		CWindowManager.Singleton.CacheWindow("CombatUI");
		Assert.Same(CWindowManager.Singleton.GetWindow("CombatUI").transform.Find("MissileMenu").GetComponent<UIButton>(), Assert.Single(Targets(T.kLoadMissileButton)));

		// Before any travel there is no sector entry: the flash shows, the system's icon pulsing in place of the glow.
		CHonorGlobals.Singleton.m_currentSectorEntry = null;
		TweenColor pulse = weapons.transform.Find("SystemIcon").GetComponent<TweenColor>();
		Assert.False(pulse.enabled);
		CTutorialUtilities.StartButtonFlash(T.kSystemButton);
		Assert.True(pulse.enabled && !m_tutorial.m_activeGlow.activeSelf);
		CTutorialUtilities.StopButtonFlash(T.kSystemButton);
		// Stopping disables the pulse and clears m_activeGlow right away, with no frame in
		// between.
		Assert.True(!pulse.enabled && m_tutorial.m_activeGlow == null);

		// A system button opens its own room.
		Click(bridge.transform.Find("SystemButtons/Engineering").gameObject);
		Assert.Equal((int)CStaticDataCache.eShipSystemTypes.kEngineering, CHonorUIRoot.Singleton.m_roomType);
		Click(weapons.gameObject);
		Assert.True(CHonorUIRoot.Singleton.m_roomType == (int)CStaticDataCache.eShipSystemTypes.kWeapons && Open(W.kRoom));
	}
}
