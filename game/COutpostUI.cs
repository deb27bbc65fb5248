using System.Collections.Generic;
using System.Linq;
using HonorStatic;

/// <summary>
/// The Outpost window, where currency is spent: it lists the missiles and components the player
/// can buy, each at its price in premium currency, and sells them as the premium store does.
/// </summary>
public class COutpostUI : CWindow
{
	public CInventoryUI m_inventory;

	private List<CInventoryItemDef> m_items = new List<CInventoryItemDef>();

	/// <summary>
	/// Whether the player holds at least amount of the currency (0 metal, 1 crystal, 2 premium).
	/// </summary>
	public static bool PlayerHasSufficientCurrency(int amount, int currencyType)
	{
		return CHonorGlobals.Singleton.PlayerData.GetCurrency(currencyType) >= amount;
	}

	/// <summary>Opens on the purchasable missiles, then the purchasable components.</summary>
	public override void Open()
	{
		base.Open();
		m_items.Clear();
		m_items.AddRange(CStaticDataCache.GetPurchaseableMissileDefs(null).Cast<CInventoryItemDef>());
		m_items.AddRange(CStaticDataCache.GetPurchasableCompDefs().Cast<CInventoryItemDef>());
		m_inventory.Reset();
		m_inventory.AddItems(m_items.Count, SetupItem);
	}

	void SetupItem(CUIEventReceiver item, int index)
	{
		CInventoryItemDef def = m_items[index];
		((CStoreItemUI)item).Setup(def, def.ItemName, 1, string.Format("{0:n0}", Price(def)));
		item.m_clickedCallback = ItemClicked;
	}

	static int Price(CInventoryItemDef def)
	{
		MissileDef missile = def as MissileDef;
		return missile != null ? missile.m_missileData.m_price : ((ShipComponentDef)def).m_componentData.m_price;
	}

	/// <summary>A click buys one missile into stock, or one component into the player's inventory.</summary>
	void ItemClicked(CUIEventReceiver item)
	{
		CInventoryItemDef def = (CInventoryItemDef)item.m_storedData;
		Buy(def.ItemName, Price(def), () =>
		{
			if (def is MissileDef)
			{
				CHonorGlobals.Singleton.PlayerData.AddMissiles(def.m_baseData.key, 1);
			}
			else
			{
				CHonorGlobals.Singleton.PlayerData.AddComponent(def.m_baseData.key);
			}
		});
	}

	/// <summary>
	/// Asks in the modal dialog to buy the item for price premium currency. Confirmed, the price is
	/// paid, give hands the item over and the player is saved; a player short of it gets the
	/// not-enough dialog, whose Marketplace button opens the premium store.
	/// </summary>
	public static void Buy(string itemName, int price, CallbackFunc give)
	{
		string currency = CHonorUIRoot.s_currencyNames[2];
		string message = CUtilFunctions.LocalizeString("CONFIRM_PURCHASE_MSG", "Main", new string[] { itemName, string.Format("{0:n0}", price), currency }, new string[] { null, null, "Main" });
		CUIManager.Singleton.EnableDialog(Language.Get("CONFIRM_PURCHASE", "Main"), message, "Cancel", "Buy", null, () =>
		{
			if (!PlayerHasSufficientCurrency(price, 2))
			{
				ShowNotEnough(currency);
				return;
			}
			CPlayer player = CHonorGlobals.Singleton.PlayerData;
			player.SpendCurrency(price, 2);
			give();
			player.SaveCurrency();
		}, false, null, ModalDialogScript.eModalType.kNone);
	}

	/// <summary>The not-enough dialog for the currency (a localization key), whose Marketplace button opens the premium store.</summary>
	public static void ShowNotEnough(string currency)
	{
		string title = CUtilFunctions.LocalizeString("OUT_OF_RESOURCE", "Main", currency, "Main");
		string description = CUtilFunctions.LocalizeString("MISSING_RESOURCE_MSG", "Main", currency, "Main");
		CUIManager.Singleton.EnableDialog(title, description, "Cancel", "Marketplace", null, GoToMarketPlace, false, null, ModalDialogScript.eModalType.kNone);
	}

	static void GoToMarketPlace()
	{
		CWindowManager.Singleton.OpenWindow("PremiumStore");
	}

	/// <summary>The Leave button: the outpost closes.</summary>
	public void Leave()
	{
		CWindowManager.Singleton.CloseWindow("Outpost");
	}
}
