using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The combat window (the HUD): the missile battery buttons, one per battery of the player's ship,
/// and the missile menu that loads a battery with another missile type.
/// </summary>
public class CCombatUI : CWindow
{
	/// <summary>The first battery's button; the other batteries' buttons are copies of it.</summary>
	public CBatteryButton m_batteryButton;
	public List<CBatteryButton> m_batteryButtons = new List<CBatteryButton>();
	/// <summary>The missile menu: one item per missile type the player holds.</summary>
	public UIGrid m_missileMenu;
	/// <summary>The missile menu's item, copied for each missile type.</summary>
	public CUIEventReceiver m_missileMenuItem;
	/// <summary>The space between two battery buttons.</summary>
	public float m_batteryButtonSpacing = 120f;

	private CMissileBattery m_menuBattery;

	/// <summary>
	/// Opens with a battery button bound to each of the player's missile batteries; a click on one
	/// fires its battery at the AI's ship, and a click on its menu button opens the missile menu.
	/// </summary>
	public override void Open()
	{
		base.Open();
		m_missileMenu.gameObject.SetActive(false);
		CCombatShipBase ship = CEngagementManager.Singleton.GetPlayerShip();
		if (ship == null)
			return;
		if (m_batteryButtons.Count == 0)
			m_batteryButtons.Add(m_batteryButton);
		for (int i = 0; i < m_batteryButtons.Count || i < ship.GunnerySystem.m_missileBatteries.Count; i++)
		{
			if (i == m_batteryButtons.Count)
			{
				CBatteryButton copy = (CBatteryButton)Instantiate(m_batteryButton);
				copy.transform.parent = m_batteryButton.transform.parent;
				copy.transform.localPosition = m_batteryButton.transform.localPosition + new Vector3(i * m_batteryButtonSpacing, 0f, 0f);
				copy.m_id = i;
				m_batteryButtons.Add(copy);
			}
			CBatteryButton button = m_batteryButtons[i];
			button.gameObject.SetActive(i < ship.GunnerySystem.m_missileBatteries.Count);
			if (!button.gameObject.activeSelf)
				continue;
			button.SetBattery(ship.GunnerySystem.m_missileBatteries[i]);
			button.m_clickedCallback = BatteryClicked;
			button.m_menuButton.m_storedData = button;
			button.m_menuButton.m_clickedCallback = MenuClicked;
		}
	}

	void BatteryClicked(CUIEventReceiver button)
	{
		CCombatShipBase ship = CEngagementManager.Singleton.GetPlayerShip();
		CMissileBattery battery = ((CBatteryButton)button).m_battery;
		int index = ship.GunnerySystem.m_missileBatteries.IndexOf(battery);
		if (!CPvPManager.Singleton.m_playingPvPAgainstPlayer)
			ship.GunnerySystem.FireBattery(index, ship.m_missileLayer, 0);
		else if (battery.m_loadedMissile != null)
		{
			// Against another player the salvo fires here and in the opponent's game under one salvo ID.
			CGameplayMessageFireMissiles fire = new CGameplayMessageFireMissiles(0, index, battery.m_loadedMissile.m_missileData.key, battery.m_numMissilesLoaded);
			fire.Process();
			CPvPManager.Singleton.SendGameplayMessage(fire);
		}
	}

	/// <summary>A battery's menu button: the missile menu lists the missile types the player holds, for that battery.</summary>
	void MenuClicked(CUIEventReceiver menuButton)
	{
		m_menuBattery = ((CBatteryButton)menuButton.m_storedData).m_battery;
		m_missileMenu.gameObject.SetActive(true);
		foreach (Transform item in m_missileMenu.transform)
		{
			item.parent = null;
			Destroy(item.gameObject);
		}
		foreach (HonorStatic.MissileDef missile in CStaticDataCache.Singleton.m_missileDefs)
		{
			if (m_menuBattery.m_ownerSystem.OwnerShip.PlayerData.GetNumMissiles(missile.m_missileData.key) == 0)
				continue;
			CUIEventReceiver item = (CUIEventReceiver)Instantiate(m_missileMenuItem);
			item.transform.parent = m_missileMenu.transform;
			item.gameObject.SetActive(true);
			item.GetComponentInChildren<UILabel>().textKey = missile.ItemName;
			item.m_storedData = missile;
			item.m_clickedCallback = MissileChosen;
		}
		m_missileMenu.Reposition();
	}

	/// <summary>A missile type chosen in the menu: the menu's battery loads it, and the menu closes.</summary>
	void MissileChosen(CUIEventReceiver item)
	{
		m_menuBattery.SetMissileType((HonorStatic.MissileDef)item.m_storedData);
		m_missileMenu.gameObject.SetActive(false);
	}
}
