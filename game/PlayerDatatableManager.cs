using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The signed-in player's data, loaded from the game server.
/// </summary>
public class PlayerDatatableManager
{
	public delegate void PlayerLoadedCallback(bool success, int shipIndex);

	public static PlayerDatatableManager Singleton { get; private set; }

	/// <summary>The player last loaded.</summary>
	public CPlayer m_player;

	public static void Create()
	{
		if (Singleton == null)
			Singleton = new PlayerDatatableManager();
	}

	//==============================================================================
	/// <summary>Loads the signed-in account's player, in its turn among the player's requests, then calls back with whether it came.</summary>
	public IEnumerator LoadPlayer(PlayerLoadedCallback callback)
	{
		yield return CHonorGlobals.Singleton.WaitForRequestTurn();
		WWW www = IMGameFace.OpenURL(IMGameFace.m_gameServerURL + "LoadPlayer.php", new WWWForm());
		yield return www;
		CHonorGlobals.Singleton.RequestAnswered();
		Hashtable reply = IMGameFace.ServerReply(www);
		if (reply == null)
		{
			callback(false, -1);
			yield break;
		}
		Hashtable player = (Hashtable)reply["player"];
		m_player = new CPlayer { m_player = true };
		m_player.InitFromTutorialData(CStaticDataCache.Singleton.m_tutorialInitializationData);
		// What CPlayer.SavePlayer sent goes over the tutorial table's start.
		CPlayerData data = m_player.m_data;
		data.PvpName = (string)player["captainName"];
		data.PlayerPortrait = (string)player["portrait"];
		data.m_location = (string)player["location"];
		data.m_liveEventLocation = (string)player["liveEventLocation"];
		data.m_metal = Saved(player, "metal", data.m_metal);
		data.m_crystal = Saved(player, "crystal", data.m_crystal);
		data.m_premiumCurrency = Saved(player, "premiumCurrency", data.m_premiumCurrency);
		m_player.m_ship.m_data.m_defID = Saved(player, "shipDefID", m_player.m_ship.m_data.m_defID);
		ArrayList officers = player["officers"] as ArrayList;
		for (int i = 0; officers != null && i < officers.Count && i < m_player.m_officers.Count; i++)
			m_player.m_officers[i].m_data = CStaticDataCache.GetOfficerData((eOfficerType)i, Convert.ToInt32(officers[i]));
		Hashtable missiles = player["missileStock"] as Hashtable;
		if (missiles != null)
		{
			foreach (DictionaryEntry missile in missiles)
				m_player.m_missileStock[int.Parse((string)missile.Key)] = Convert.ToInt32(missile.Value);
		}
		if (player["pvpStars"] != null)
			m_player.m_pvpData.Add(new CPvPData(Saved(player, "pvpStars", 0)));
		// The components as SavePlayer sent them; what a generator holds and an upgrade under way as the inventory paths (CInventorySaves) left them.
		ArrayList inventory = player["inventory"] as ArrayList;
		Hashtable records = player["components"] as Hashtable;
		for (int i = 0; inventory != null && i < inventory.Count; i++)
		{
			Hashtable saved = (Hashtable)inventory[i];
			CShipComponent component = new CShipComponent { m_id = Saved(saved, "id", 0), m_itemID = Saved(saved, "itemID", 0),
				m_itemType = (int)eInventoryItemType.kComponent, m_invItem = new CHonorInvItem { m_row = Saved(saved, "row", -1), m_col = Saved(saved, "col", -1) },
				m_system = (CStaticDataCache.eShipSystemTypes)Saved(saved, "system", (int)CStaticDataCache.eShipSystemTypes.kNone), m_slottedShipIndex = Saved(saved, "ship", -1) };
			Hashtable record = records != null ? records[component.m_id.ToString()] as Hashtable : null;
			if (record != null && record["lastCollected"] != null)
			{
				component.m_timeLastCollected = DateTime.Parse((string)record["lastCollected"], null, DateTimeStyles.RoundtripKind);
				component.Amount1Stored = Saved(record, "amount1", 0);
				component.Amount2Stored = Saved(record, "amount2", 0);
			}
			// An upgrade under way runs on from when it started, for the time it has left.
			if (record != null && record["upgradeStarted"] != null)
				component.m_timeStartedUpgrading = DateTime.Parse((string)record["upgradeStarted"], null, DateTimeStyles.RoundtripKind);
			m_player.Components.AddLast(component);
		}
		callback(true, -1);
	}

	/// <summary>The saved number of that name, or value when none is saved.</summary>
	static int Saved(Hashtable fields, string name, int value)
	{
		return fields[name] == null ? value : Convert.ToInt32(fields[name]);
	}
}
