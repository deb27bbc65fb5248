using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The RoomPanel window: a system room with its grid.
/// </summary>
public class CComponentPanelUI : CWindow
{
	public CSystemGridUI m_grid;
	/// <summary>The system shown, a CStaticDataCache.eShipSystemTypes.</summary>
	public int m_systemType;
	/// <summary>The component inventory and the system information, each a sliding panel.</summary>
	public CInventoryUI m_inventory;
	public CSlidingUI m_systemInfo;
	public CCurrencyBarUI m_currencyBar;
	/// <summary>The card of the room's officer; a click on it opens the officer's popup.</summary>
	public COfficerUI m_officer;
	/// <summary>Slides in when a fitted component is selected, with the buttons that upgrade it.</summary>
	public TweenPosition m_selection;
	public UIButton m_upgradeButton;
	public UIButton m_finishUpgradeButton;

	private CPlayerShipSystem m_system;
	private CShipComponent m_selectedComponent;
	private List<CShipComponent> m_inventoryComponents = new List<CShipComponent>();

	/// <summary>
	/// Shows the room of the system that CHonorUIRoot.OpenSystem asked for: its tiles in the tile set
	/// of the static data, its officer, and the player's components that fit it.
	/// </summary>
	public override void Open()
	{
		base.Open();
		m_systemType = CHonorUIRoot.Singleton.m_roomType;
		m_system = CHonorGlobals.Singleton.PlayerData.Ship.GetSystem((CStaticDataCache.eShipSystemTypes)m_systemType);
		CHonorGlobals.Singleton.CurrentTileSet = CStaticDataCache.Singleton.m_tileSetDefs[0];
		m_grid.ShowRoom(m_system);
		m_officer.gameObject.SetActive(m_system.Officer != null);
		if (m_system.Officer != null)
		{
			m_officer.Setup(m_system.Officer);
		}
		FillInventory();
		m_inventory.GetComponent<CUIEventReceiver>().m_dropCallback = TileDropped;
	}

	public override void Close()
	{
		m_selectedComponent = null;
		m_selection.ResetToBeginning();
		m_selection.enabled = false;
		m_grid.ShowRoom(null);
		base.Close();
	}

	/// <summary>
	/// One inventory item for each of the player's components that is fitted nowhere and fits this
	/// room's system (or any system).
	/// </summary>
	public void FillInventory()
	{
		m_inventoryComponents.Clear();
		foreach (CShipComponent component in CHonorGlobals.Singleton.PlayerData.Components)
		{
			CStaticDataCache.eShipSystemTypes type = component.Def.m_componentData.m_systemType;
			if (component.m_slot == null && ((int)type == m_systemType || type == CStaticDataCache.eShipSystemTypes.kNone))
			{
				m_inventoryComponents.Add(component);
			}
		}
		m_inventory.Reset();
		m_inventory.AddItems(m_inventoryComponents.Count, SetupInventoryItem);
	}

	private void SetupInventoryItem(CUIEventReceiver item, int index)
	{
		CShipComponent component = m_inventoryComponents[index];
		item.m_storedData = component;
		component.NguiSprite = item.GetComponent<UISprite>();
		component.UpdateSprite();
	}

	/// <summary>
	/// A tile dragged to the inventory: its fitted component is taken out (a generator no longer
	/// collects) and goes back to the inventory.
	/// </summary>
	private void TileDropped(GameObject dropped, CUIEventReceiver receiver)
	{
		CShipRoomTile tile = dropped.GetComponent<CUIEventReceiver>().m_storedData as CShipRoomTile;
		CShipComponent component = tile != null ? tile.m_currState.SlottedComponent : null;
		if (component != null && component.Unslot())
		{
			component.UpdateCollecting();
			CHonorGlobals.Singleton.PlayerData.SavePlayer();
			FillInventory();
		}
	}

	/// <summary>An officer changed (OfficerPopup's message): the room's officer card shows the officer again.</summary>
	void SetupOfficers()
	{
		if (m_system.Officer != null)
		{
			m_officer.Setup(m_system.Officer);
		}
	}

	/// <summary>The bridge button: the room closes, back to the ship overview (the bridge) under it.</summary>
	public void BridgeClicked()
	{
		CWindowManager.Singleton.CloseWindow("RoomPanel");
	}

	/// <summary>The officer's card was clicked: the officer's popup opens for the room's officer.</summary>
	public void OfficerClicked()
	{
		CWindowManager.Singleton.CacheWindow("OfficerPopup");
		((COfficerPopup)CWindowManager.Singleton.GetWindow("OfficerPopup")).Setup(m_system.Officer);
		CWindowManager.Singleton.OpenWindow("OfficerPopup");
	}

	/// <summary>
	/// A tile's fitted component was clicked: the selection slides in, showing Upgrade when the player
	/// can upgrade it and FinishUpgrade while its upgrade runs.
	/// </summary>
	public void SelectComponent(CShipComponent component)
	{
		m_selectedComponent = component;
		m_selection.enabled = true;
		UpdateSelection();
	}

	private void UpdateSelection()
	{
		m_upgradeButton.gameObject.SetActive(m_selectedComponent != null && m_selectedComponent.PlayerCanUpgrade);
		m_finishUpgradeButton.gameObject.SetActive(m_selectedComponent != null && m_selectedComponent.Upgrading);
	}

	void CompUpgradeBegan(CShipComponent component)
	{
		UpdateSelection();
	}

	void CompUpgradeDone(CShipComponent component)
	{
		UpdateSelection();
	}

	/// <summary>The Upgrade button: starts the selected component's upgrade.</summary>
	public void UpgradeClicked()
	{
		m_selectedComponent.Upgrade();
	}

	/// <summary>
	/// The FinishUpgrade button: pays the selected component's finish price in premium currency
	/// (Prestige, currency 2) and finishes its upgrade now; nothing when the player is short of it.
	/// </summary>
	public void FinishUpgradeClicked()
	{
		CPlayer player = CHonorGlobals.Singleton.PlayerData;
		int price = m_selectedComponent.FinishUpgradePrice;
		if (m_selectedComponent.Upgrading && player.GetCurrency(2) >= price)
		{
			player.SpendCurrency(price, 2);
			CHonorGlobals.Singleton.PlaySound(HonorAudio.PAY_TO_FINISH_UPGRADE);
			m_selectedComponent.FinishedUpgrading();
		}
	}
}
