/*
 * These tests cover the officer popup, officer upgrades and the ship details panel, running on the
 * static data cache and cached common windows. The constructor loads static data, gives the
 * globals a new player flying ship def 1, and caches the CommonUI and ModalDialog windows that the
 * popups and dialogs below need. Dispose shuts static data down after each test. The tests change
 * player currency and static ship data directly, then call the UI's update methods or click its
 * buttons and check labels and state.
 */
using System;
using UnityEngine;
using Xunit;

public class OfficerTests : GameTest
{
	CPlayer m_player;

	/// <summary>The static data cache and the UI as the start makes them, and a player flying the Corvette.</summary>
	public OfficerTests()
	{
		// Reset because it is static, so a preview left running by another test can't carry over.
		CShipDetailsUI.s_previewingSkin = false;
		CHonorGlobals globals = LoadStaticData(MakeGlobals());
		m_player = globals.PlayerData = new CPlayer();
		m_player.m_ship = new CPlayerShip();
		m_player.m_ship.m_data.m_defID = 1;
		CWindowManager.Singleton.CacheWindow("CommonUI");
		CWindowManager.Singleton.CacheWindow("ModalDialog");
	}

	public override void Dispose()
	{
		ShutdownStaticData();
		base.Dispose();
	}

	static CPlayerOfficer Officer()
	{
		// A weapons officer at level 1.
		return new CPlayerOfficer { m_name = "Hale", m_data = CStaticDataCache.GetOfficerData(eOfficerType.kWeapons, 1) };
	}

	[Fact]
	public void OfficerPopupOffersTheUpgradeAndFinishesOrCancelsIt()
	{
		COfficerPopup popup = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/OfficerPopup"))).GetComponent<COfficerPopup>();
		ModalDialogScript dialog = CUIManager.Singleton.m_popup;
		CPlayerOfficer officer = Officer();
		// 400 metal is short of the 500 price, so the price label is red and the can't-upgrade
		// text shows.
		m_player.m_data.m_metal = 400;
		m_player.m_data.m_premiumCurrency = 10;
		popup.Setup(officer);
		Assert.Equal("Hale Level 1 Officer_Weapons", popup.m_officerUI.m_name.text + " " + popup.m_officerUI.m_level.text + " " + popup.m_officerUI.m_portrait.spriteName);
		Assert.Equal("Runs the missile batteries.", popup.m_description.text);
		Assert.Equal("500 Metal Upgrade\nTime: \n1h 0m 0s", popup.m_priceLabel.text + " " + popup.m_priceSprite.spriteName + " " + popup.m_upgradeTime.text);
		Assert.Equal(Color.red, popup.m_priceLabel.color);
		Assert.Equal("You cannot afford this upgrade.", popup.m_cantUpgradeLabel.text);
		// The first setup opens a hint window, which is closed before Upgrade is clicked; the
		// second setup below doesn't open it again.
		CWindow hint = CWindowManager.Singleton.GetWindow("HintEvent");
		Assert.Equal("Upgrade your officers to let their systems grow.", hint.transform.Find("Text").GetComponent<UILabel>().text);
		Click(hint, "Close");
		Click(popup, "Upgrade");
		Assert.Equal("Not enough Metal", dialog.m_title.text);
		CUIManager.Singleton.DisableDialog();

		// The ship's system caps the officer's level.
		CStaticDataCache.GetShipDef(1).m_weaponsSystemDef.m_systemData.m_maxLevel = 1;
		popup.UpdateButtons();
		Assert.False(popup.m_upgradeButton.collider.enabled);
		Assert.Equal("This officer has reached the highest level this ship allows.", popup.m_cantUpgradeLabel.text);
		CStaticDataCache.GetShipDef(1).m_weaponsSystemDef.m_systemData.m_maxLevel = 5;

		// With 600 metal the upgrade takes 500, leaves 100 and closes the popup.
		m_player.m_data.m_metal = 600;
		popup.UpdateButtons();
		Assert.False(popup.m_cantUpgradeLabel.gameObject.activeSelf);
		Click(popup, "Upgrade");
		Assert.True(officer.Upgrading && m_player.GetCurrency(0) == 100 && !popup.gameObject.activeSelf && popup.m_officer == null);

		popup.gameObject.SetActive(true);
		popup.Setup(officer);
		Assert.False(CWindowManager.Singleton.IsWindowOpen("HintEvent"));
		Assert.False(popup.m_upgradeButton.gameObject.activeSelf);
		Assert.True(popup.m_cancelButton.activeSelf);
		// Finishing early costs 6 prestige, with 59 minutes left of the hour.
		Assert.Equal("6 Finish early Upgrading\n59m", popup.m_finishPriceLabel.text + " " + popup.m_upgradeMessage.text + " " + popup.m_upgradeTime.text);

		// Cancel asks first, then gives the price back.
		Click(popup, "Cancel");
		Assert.Equal("Cancel the upgrade of Hale?", dialog.m_message.text);
		// B2 confirms the cancel, and the whole 500 metal comes back.
		Click(dialog, "B2");
		Assert.True(!officer.Upgrading && m_player.GetCurrency(0) == 600 && !popup.gameObject.activeSelf);

		officer.Upgrade();
		popup.gameObject.SetActive(true);
		popup.Setup(officer);
		// 5 prestige is short of the 6 needed to finish; with 10, finishing leaves 4 and raises
		// the level to 2.
		m_player.m_data.m_premiumCurrency = 5;
		Click(popup, "Finish");
		Assert.Equal("Not enough Prestige", dialog.m_title.text);
		CUIManager.Singleton.DisableDialog();
		m_player.m_data.m_premiumCurrency = 10;
		Click(popup, "Finish");
		Assert.True(officer.m_data.m_level == 2 && !officer.Upgrading && m_player.GetCurrency(2) == 4 && !popup.gameObject.activeSelf);

		popup.gameObject.SetActive(true);
		popup.Setup(officer);
		// At level 2 the popup shows Max Level.
		Assert.Equal("Max Level Max Level", popup.m_upgradeMessage.text + " " + popup.m_upgradeTime.text);
	}

	[Fact]
	public void AnUpgradeWhoseTimeIsOverIsFinished()
	{
		CPlayerOfficer officer = Officer();
		m_player.m_data.m_metal = 500;
		officer.Upgrade();
		// Moving the start 61 minutes back, past the one-hour upgrade, makes reading Upgrading
		// finish it.
		officer.m_timeStartedUpgrading = DateTime.UtcNow.AddMinutes(-61);
		Assert.False(officer.Upgrading);
		Assert.Equal(2, officer.m_data.m_level);
		Assert.Equal(TimeSpan.Zero, officer.UpgradeTimeRemaining);
	}
	CShipDetailsUI OpenDetails()
	{
		CWindowManager.Singleton.OpenWindow("ShipOverview");
		return ((CShipOverviewUI)CWindowManager.Singleton.GetWindow("ShipOverview")).m_shipDetails;
	}

	[Fact]
	public void ShipDetailsShowTheShipAndEachSystemsStats()
	{
		CShipDetailsUI details = OpenDetails();
		// In PvP mode the details panel shows the ship def it is given, here def 2.
		CPvPManager.Singleton.m_inPvpMode = true;
		details.SetCurrentShipDef(CStaticDataCache.GetShipDef(2));
		Assert.Equal("Frigate|Hull: 1,500|Batteries: 3|Heavy Cruiser: slow, heavily armed", string.Join("|", details.m_shipName.text,
			details.m_hullHealth.text, details.m_numBatteries.text, details.m_shipDescription.text));
		GameObject ecm = details.m_systemIcons[(int)CStaticDataCache.eShipSystemTypes.kECMDefense];
		// For this ship the ECM icon is greyed and its collider is off, while the first system
		// icon stays clickable.
		Assert.False(ecm.GetComponent<BoxCollider>().enabled);
		Assert.Equal(Color.gray, ecm.GetComponent<UISprite>().color);
		Assert.True(details.m_systemIcons[0].GetComponent<BoxCollider>().enabled);

		Click(details, "Systems/Weapons");
		Assert.True(details.m_systemAttributesPanel.activeSelf);
		Assert.Equal("Weapons System", details.m_systemAttributesTitle.text);
		Assert.Equal("Max Level: 5\nSystem Health: 100\nSystem Repair Speed: 2 / s\nMissile Batteries: 3\nBase Num Missiles Per Salvo: 2\nNumber of Component Pads: 2\n",
			details.m_systemAttributes.text);
		Click(details, "Systems/Bridge");
		Assert.Equal("Max Level: 5\nSystem Health: 100\nSystem Repair Speed: 2.0 / s\nActivation Cooldown: 10.0s\nRoll Maneuvering Time: 1.5s\nRoll Hold Duration: 3.0s\nNumber of Component Pads: 2\n",
			details.m_systemAttributes.text);
		Click(details, "Systems/Shields");
		Assert.Contains("Refresh Rate: 4.0s / pip\n", details.m_systemAttributes.text);
		Click(details, "Systems/Lasers");
		Assert.Contains("Activation Cooldown: 6.0s\n", details.m_systemAttributes.text);
		Click(details, "Attributes/Close");
		Assert.False(details.m_systemAttributesPanel.activeSelf);
	}

	[Fact]
	public void SkinsAndShipsFillOnceAndAPreviewEndsOnTheOverlay()
	{
		CShipDetailsUI details = OpenDetails();
		// The overview made the camera that shows the ship when it opened.
		Camera shipCamera = CCameraManager.Singleton.GetCameraObject("ShipOverview").GetComponent<Camera>();
		// Outside PvP it filled its details, shown from the start, as it opened.
		Assert.True(CShipDetailsUI.s_skinThumbnailsLoading && CShipDetailsUI.s_shipThumbnailsLoading);
		// One frame lets the thumbnail loads finish.
		Engine.Frame(0.02f);
		Transform skins = details.m_skinInventory.m_itemTable.transform, ships = details.m_shipsInventory.m_itemTable.transform;
		Assert.Equal(1, skins.childCount);
		Assert.Equal("Skin_Corvette_Red", skins.GetChild(0).GetComponent<CSkinItemUI>().m_thumbnail.mainTexture.name);
		Assert.Equal(2, ships.childCount);
		Assert.Equal("Frigate", ships.GetChild(1).GetComponent<CSkinItemUI>().m_thumbnail.mainTexture.name);

		// A second fill loads nothing: its new items take the loaded thumbnails at once.
		details.SetupItems();
		Assert.False(CShipDetailsUI.s_skinThumbnailsLoading || CShipDetailsUI.s_shipThumbnailsLoading);
		CSkinItemUI skin = skins.GetChild(0).GetComponent<CSkinItemUI>();
		Assert.Equal(1, skins.childCount);
		Assert.Equal("Skin_Corvette_Red", skin.m_thumbnail.mainTexture.name);

		Click(skin, "Preview");
		// Previewing sets the shown skin to 1 while the saved skin stays 0, lifts the ship camera
		// above the UI camera and hides the store button.
		Assert.True(CShipDetailsUI.s_previewingSkin && m_player.Ship.m_skinID == 1 && m_player.Ship.m_data.m_skinID == 0);
		Assert.Equal(CUIManager.CameraComponent.depth + 1, shipCamera.depth);
		Assert.Equal(100, details.m_clickBlockingOverlay.depth);
		Assert.False(CCommonUI.s_commonUI.m_storeButton.activeSelf);
		// The first overlay click ends the preview, putting the camera depth back to -5 and the
		// overlay depth to 2; a second click closes the details.
		Click(details, "Overlay");
		Assert.True(!CShipDetailsUI.s_previewingSkin && m_player.Ship.m_skinID == 0 && CCommonUI.s_commonUI.m_storeButton.activeSelf);
		Assert.Equal(-5, shipCamera.depth);
		Assert.Equal(2, details.m_clickBlockingOverlay.depth);
		Click(details, "Overlay");
		Assert.False(details.gameObject.activeSelf);
	}
}
