using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : ServerTest
{
	static CPlayer Player { get { return Globals.PlayerData; } }
	static ModalDialogScript Dialog { get { return CUIManager.Singleton.m_popup; } }

	static CStoreItemUI[] Items(string window)
	{
		CInventoryUI inventory = window == "Outpost" ? ((COutpostUI)Window(window)).m_inventory : ((CPremiumStoreUI)Window(window)).m_inventory;
		return inventory.m_itemTable.GetComponentsInChildren<CStoreItemUI>();
	}

	static string[] Listed(string window) { return Items(window).Select(i => i.m_name.text + " " + i.m_count.text + " " + i.m_price.text).ToArray(); }

	/// <summary>Clicks the item and confirms the purchase in the modal dialog.</summary>
	static void Buy(string window, int index)
	{
		Click(Items(window)[index], null);
		Assert.Equal("Confirm purchase", Dialog.m_title.text);
		Click(Dialog, "B2");
	}

	[Fact]
	public void TheStarMapOpensTheOutpostWhichSellsMissilesIntoStockAndComponentsIntoTheInventory()
	{
		BootToStarMap();
		Click(Window("StarMap"), "Outpost");
		Assert.Equal(new[] { "Counter Missile 1 10", "Bomb-Pumped Laser 1 40", "Metal Extractor 1 100", "Crystal Refinery 1 250" }, Listed("Outpost"));
		Player.m_data.m_premiumCurrency = 150;
		int counters = Player.GetNumMissiles(1), components = Player.Components.Count;
		Buy("Outpost", 0);
		Assert.Equal(new[] { counters + 1, 140 }, new[] { Player.GetNumMissiles(1), Player.GetCurrency(2) });
		Buy("Outpost", 2);
		Assert.Equal(components + 1, Player.Components.Count);
		Assert.True(Player.Components.Last.Value.m_itemID == 200 && Player.Components.Last.Value.Unslotted && Player.GetCurrency(2) == 40);
		Click(Window("Outpost"), "Leave");
		Assert.True(!IsOpen("Outpost") && IsOpen("StarMap"));
	}

	[Fact]
	public void TheStoreFromANotEnoughDialogSellsForGemsAndSavesThemButNotTheDollarItem()
	{
		SignInThisDevice();
		BootToStarMap();
		Assert.False(Player.m_data.m_tutorialMode);
		CWarpChargeManager.Singleton.WarpCharges = 1;

		// The outpost's laser costs more than the player's 10 gems: the not-enough dialog's Marketplace opens the store.
		Click(Window("StarMap"), "Outpost");
		Buy("Outpost", 1);
		Assert.True(Dialog.m_title.text == "Not enough Prestige" && Player.GetCurrency(2) == 10);
		Click(Dialog, "B2");
		Assert.True(IsOpen("PremiumStore"));
		Assert.Equal(new[] { "Counter Missile x10 10 1,200", "Warp Charge Refill 4 50", "Gems x100 100 $4.99" }, Listed("PremiumStore"));

		// Short of gems, the refill changes nothing.
		Buy("PremiumStore", 1);
		Assert.True(Dialog.m_title.text == "Not enough Prestige" && Player.GetCurrency(2) == 10 && CWarpChargeManager.Singleton.WarpCharges == 1);
		Click(Dialog, "B1");

		// With enough, the counter missiles go to stock, and the refill fills the charges.
		Player.m_data.m_premiumCurrency = 1255;
		int counters = Player.GetNumMissiles(1);
		Buy("PremiumStore", 0);
		Assert.True(Player.GetNumMissiles(1) == counters + 10 && Player.GetCurrency(2) == 55);
		Buy("PremiumStore", 1);
		Assert.True(CWarpChargeManager.Singleton.WarpCharges == 5 && Player.GetCurrency(2) == 5);
		Assert.Equal("Warp Charge Refill 0 $0", Listed("PremiumStore")[1]);

		// Neither the refill at full charges nor the app-store product has a gem price: listed and not sold.
		Click(Items("PremiumStore")[1], null);
		Click(Items("PremiumStore")[2], null);
		Assert.True(!IsOpen("ModalDialog") && Player.GetCurrency(2) == 5);

		// Both purchases, made in a row, reach the server in order: a login after them has their missiles and gems.
		CWindowManager.Singleton.CloseWindow("PremiumStore");
		LoginAtTheStarMap();
		Assert.True(Player.GetNumMissiles(1) == counters + 10 && Player.GetCurrency(2) == 5);
	}
}
