using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player: the account's data and the ship flown now.
/// </summary>
public class CPlayer
{
	public CPlayerData m_data = new CPlayerData();
	public CPlayerShip m_ship;

	public CPlayerShip Ship
	{
		get { return m_ship; }
	}

	/// <summary>The player's PvP record, once there is one, at index 0.</summary>
	public List<CPvPData> m_pvpData = new List<CPvPData>();

	/// <summary>The stars held before the last PvP match; 0 without a record.</summary>
	public int PvPPreviousPoints
	{
		get { return m_pvpData.Count > 0 ? m_pvpData[0].m_previousPoints : 0; }
	}

	/// <summary>The amount of a currency: 0 metal, 1 crystal, 2 premium (gems).</summary>
	public int GetCurrency(int currencyType)
	{
		return currencyType == 0 ? m_data.m_metal : currencyType == 1 ? m_data.m_crystal : m_data.m_premiumCurrency;
	}

	public void AddCurrency(int amount, int currencyType)
	{
		if (currencyType == 0)
			m_data.m_metal += amount;
		else if (currencyType == 1)
			m_data.m_crystal += amount;
		else
			m_data.m_premiumCurrency += amount;
	}

	public void SpendCurrency(int amount, int currencyType)
	{
		AddCurrency(-amount, currencyType);
	}

	/// <summary>
	/// Shows the skin on the player's ship; with save it also becomes the ship's saved skin.
	/// </summary>
	public static void ApplyShipSkin(int skinID, bool save)
	{
		CPlayerShip ship = CHonorGlobals.Singleton.PlayerData.Ship;
		ship.m_skinID = skinID;
		if (save)
		{
			ship.m_data.m_skinID = skinID;
		}
	}

	/// <summary>
	/// Makes the saved location the current sector (the live event's own while one is played); with
	/// none saved, the filename is empty.
	/// </summary>
	public void ParseLocationIDs()
	{
		CHonorGlobals.Singleton.m_currentSectorFilename = CLiveEventManager.Singleton.m_playingLiveEvent ? m_data.m_liveEventLocation : m_data.m_location;
	}

	/// <summary>
	/// Keeps the current sector as the player's location (the live event's own while one is played),
	/// in the player data's pending save.
	/// </summary>
	public void PackLocationIDs()
	{
		if (CLiveEventManager.Singleton.m_playingLiveEvent)
		{
			m_data.m_liveEventLocation = CHonorGlobals.Singleton.m_currentSectorFilename;
			m_data.AddPendingSave(PersistentDataObject.MemberName(() => m_data.m_liveEventLocation), m_data.m_liveEventLocation);
		}
		else
		{
			m_data.m_location = CHonorGlobals.Singleton.m_currentSectorFilename;
			m_data.AddPendingSave(PersistentDataObject.MemberName(() => m_data.m_location), m_data.m_location);
		}
	}

	/// <summary>
	/// A new player's start, from the tutorial table: its currencies, missiles (the hull missile is
	/// the basic missile, key 0; the counter missile key 1; the laser missile the bomb-pumped laser,
	/// key 2), warp charges, a ship of the table's ShipDef and the first-level officer of each system, named
	/// by the key Officer_&lt;type&gt;_Name of the CharacterNames texts.
	/// </summary>
	public void InitFromTutorialData(HonorStatic.CTutorialInitializationData init)
	{
		m_data.m_metal = init.m_metalCount;
		m_data.m_crystal = init.m_crystalCount;
		m_data.m_premiumCurrency = init.m_gemCount;
		m_data.m_numWarpCharges = init.m_numWarpCharges;
		m_missileStock[0] = init.m_hullMissileCount;
		m_missileStock[1] = init.m_counterMissileCount;
		m_missileStock[2] = init.m_laserMissileCount;
		m_ship = new CPlayerShip();
		m_ship.m_data.m_defID = init.m_userShipDefKey;
		for (int i = 0; i < (int)CStaticDataCache.eShipSystemTypes.kMaxSystems; i++)
		{
			m_officers.Add(new CPlayerOfficer { m_name = "Officer_" + ((eOfficerType)i).ToString().Substring(1) + "_Name", m_data = CStaticDataCache.GetOfficerData((eOfficerType)i, 1) });
		}
	}

	/// <summary>True for the player's own data, false for an opponent's.</summary>
	public bool m_player;
	/// <summary>Missiles in stock by missile key; a negative count is unlimited.</summary>
	public Dictionary<int, int> m_missileStock = new Dictionary<int, int>();
	/// <summary>The officers, by the ship system each commands.</summary>
	public List<CPlayerOfficer> m_officers = new List<CPlayerOfficer>();

	// Missiles taken from stock into batteries and not yet fired, by missile key.
	private Dictionary<int, int> m_missilesLoaded = new Dictionary<int, int>();

	private LinkedList<CShipComponent> m_components;

	/// <summary>The components the player owns, fitted or not; a tutorial player's are the tutorial's, made on first use.</summary>
	public LinkedList<CShipComponent> Components
	{
		get
		{
			if (m_components == null)
				m_components = m_data.m_tutorialMode ? CShipComponent.LoadTutorialComponents() : new LinkedList<CShipComponent>();
			return m_components;
		}
	}

	public CPlayerOfficer GetOfficer(int index)
	{
		return m_officers[index];
	}

	public int GetNumMissiles(int key)
	{
		int count;
		m_missileStock.TryGetValue(key, out count);
		return count;
	}

	/// <summary>Takes up to num missiles of the key from stock into a battery; returns how many.</summary>
	public int StartLoadingMissile(int key, int num)
	{
		int stock = GetNumMissiles(key);
		int loaded = stock < 0 ? num : Math.Min(stock, num);
		if (stock >= 0)
			m_missileStock[key] = stock - loaded;
		m_missilesLoaded[key] = GetNumLoaded(key) + loaded;
		return loaded;
	}

	/// <summary>Puts missiles a battery had taken back into stock.</summary>
	public void UnloadMissile(int key, int num)
	{
		num = Math.Min(num, GetNumLoaded(key));
		m_missilesLoaded[key] = GetNumLoaded(key) - num;
		if (GetNumMissiles(key) >= 0)
			m_missileStock[key] = GetNumMissiles(key) + num;
	}

	/// <summary>Fires up to num of the missiles of the key taken into batteries; returns how many.</summary>
	public int FireMissile(int key, int num)
	{
		int fired = Math.Min(num, GetNumLoaded(key));
		m_missilesLoaded[key] = GetNumLoaded(key) - fired;
		return fired;
	}

	/// <summary>The fight is over: the missiles taken into batteries and not fired go back to stock.</summary>
	public void ReturnLoadedMissiles()
	{
		foreach (int key in new List<int>(m_missilesLoaded.Keys))
			UnloadMissile(key, GetNumLoaded(key));
	}

	/// <summary>
	/// A won fight's loot becomes the player's: currencies added, missiles to stock and components to
	/// the inventory, unfitted.
	/// </summary>
	public void TakeLoot(List<CLootItem> loot)
	{
		foreach (CLootItem item in loot)
		{
			if (item.m_itemType == eLootType.kMetal || item.m_itemType == eLootType.kCrystal || item.m_itemType == eLootType.kGem)
				AddCurrency(item.m_count, item.m_itemType - eLootType.kMetal);
			else if (item.m_itemType == eLootType.kMissile)
				AddMissiles(item.m_itemID, item.m_count);
			else if (item.m_itemType == eLootType.kComponent)
				for (int i = 0; i < item.m_count; i++)
					AddComponent(item.m_itemID);
		}
	}

	/// <summary>Adds missiles of the key to the stock; an unlimited stock stays so.</summary>
	public void AddMissiles(int key, int count)
	{
		if (GetNumMissiles(key) >= 0)
			m_missileStock[key] = GetNumMissiles(key) + count;
	}

	/// <summary>A new component of the item key in the inventory, unfitted, with an id of its own.</summary>
	public CShipComponent AddComponent(int itemID)
	{
		int id = 0;
		foreach (CShipComponent owned in Components)
			id = Math.Max(id, owned.m_id + 1);
		CShipComponent component = new CShipComponent { m_id = id, m_itemID = itemID, m_itemType = (int)eInventoryItemType.kComponent,
			m_invItem = new CHonorInvItem { m_row = -1, m_col = -1 } };
		Components.AddLast(component);
		return component;
	}

	private int GetNumLoaded(int key)
	{
		int count;
		m_missilesLoaded.TryGetValue(key, out count);
		return count;
	}

	/// <summary>
	/// Puts the three currencies in the player data's pending save and sends it at once.
	/// </summary>
	public void SaveCurrency()
	{
		m_data.AddPendingSave(PersistentDataObject.MemberName(() => m_data.m_metal), m_data.m_metal);
		m_data.AddPendingSave(PersistentDataObject.MemberName(() => m_data.m_crystal), m_data.m_crystal);
		m_data.AddPendingSave(PersistentDataObject.MemberName(() => m_data.m_premiumCurrency), m_data.m_premiumCurrency);
		SavePlayer();
	}

	/// <summary>The story mission reached; -1 while a live event's story is played.</summary>
	public int m_currentStoryNum;

	/// <summary>
	/// True when as many components of the ship are upgrading as the player may upgrade at once.
	/// </summary>
	public bool AtMaxUpgrades()
	{
		int upgrading = 0;
		if (Ship != null && Ship.Systems != null)
		{
			foreach (CPlayerShipSystem system in Ship.Systems)
			{
				if (system == null)
					continue;
				foreach (CShipRoomTile pad in system.ComponentTiles)
				{
					if (pad.m_currState.SlottedComponent != null && pad.m_currState.SlottedComponent.Upgrading)
						upgrading++;
				}
			}
		}
		return upgrading >= CStaticDataCache.Singleton.m_globalStaticValues.m_maxComponentUpgrades;
	}

	/// <summary>
	/// Sends the player data's pending save to the game server (SavePlayer.php), with the ship's def,
	/// the officers' levels (by system), the missiles in stock (by key), the PvP stars and the
	/// components (each with the tile, system and ship it is fitted on; -1 and kNone when none), in its turn
	/// among the player's requests. A tutorial player has no account, so nothing is sent for one.
	/// </summary>
	public void SavePlayer()
	{
		if (!m_data.m_tutorialMode && m_ship != null)
		{
			m_data.AddPendingSave("shipDefID", m_ship.m_data.m_defID);
			ArrayList officers = new ArrayList();
			foreach (CPlayerOfficer officer in m_officers)
				officers.Add(officer.m_data.m_level);
			m_data.AddPendingSave(PersistentDataObject.MemberName(() => m_officers), officers);
			m_data.AddPendingSave(PersistentDataObject.MemberName(() => m_missileStock), new Dictionary<int, int>(m_missileStock));
			if (m_pvpData.Count > 0)
				m_data.AddPendingSave("pvpStars", m_pvpData[0].m_points);
			ArrayList inventory = new ArrayList();
			foreach (CShipComponent component in Components)
				inventory.Add(new Hashtable { { "id", component.m_id }, { "itemID", component.m_itemID }, { "row", component.m_row }, { "col", component.m_col },
					{ "system", (int)component.m_system }, { "ship", component.m_slottedShipIndex } });
			m_data.AddPendingSave("inventory", inventory);
		}
		Hashtable save = m_data.SaveObject();
		if (!m_data.m_tutorialMode && save != null)
		{
			CHonorGlobals.Singleton.StartCoroutine(CR_SavePlayer(save));
		}
	}

	private IEnumerator CR_SavePlayer(Hashtable save)
	{
		WWWForm form = new WWWForm();
		form.AddField("data", MiniJSON.jsonEncode(save));
		yield return CHonorGlobals.Singleton.WaitForRequestTurn();
		WWW www = IMGameFace.OpenURL(IMGameFace.m_gameServerURL + "SavePlayer.php", form);
		yield return www;
		CHonorGlobals.Singleton.RequestAnswered();
		if (IMGameFace.ServerReply(www) != null)
			m_data.SaveComplete();
		else
			CIdolDebug.PrintError("Player not saved: " + IMGameFace.s_lastServerFail);
	}
}

/// <summary>
/// The player's saved data.
/// </summary>
public class CPlayerData : PersistentDataObject
{
	public bool m_tutorialMode;
	public string PlayerPortrait { get; set; }
	/// <summary>The name shown on the leaderboard and in PvP.</summary>
	public string PvpName { get; set; }
	public int m_metal;
	public int m_crystal;
	public int m_premiumCurrency;
	/// <summary>The saved location: the sector project's filename, or null when none is saved.</summary>
	public string m_location;
	/// <summary>The location while a live event is played, kept apart from the saved location.</summary>
	public string m_liveEventLocation;
	/// <summary>The premium currency (Prestige).</summary>
	public int PremiumCurrency
	{
		get { return m_premiumCurrency; }
	}
	/// <summary>The index of the ship the player flies now.</summary>
	public int m_currentPlayerShipIndex;
	/// <summary>The warp charges the player holds.</summary>
	public int m_numWarpCharges;
}
