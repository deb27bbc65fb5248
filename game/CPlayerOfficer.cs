using System;
using System.Collections.Generic;
using HonorStatic;

/// <summary>
/// One of the player's officers: the officer's level data and upgrade state. An upgrade is paid
/// when it starts and runs for the next level's upgrade time; it can be finished early for
/// premium currency, or cancelled for the full price back.
/// </summary>
public class CPlayerOfficer
{
	/// <summary>The currency that finishing early is paid in (Prestige).</summary>
	private const int s_premiumCurrencyType = 2;

	public string m_name;
	public eOfficerPersonality m_personality;
	/// <summary>The officer's current level.</summary>
	public COfficerData m_data;
	public DateTime m_timeStartedUpgrading = DateTime.MinValue;

	private List<CPlayerShipSystem> m_systems = new List<CPlayerShipSystem>();

	/// <summary>The ship systems this officer is in charge of.</summary>
	public List<CPlayerShipSystem> Systems
	{
		get { return m_systems; }
	}

	/// <summary>
	/// True while an upgrade runs. An upgrade whose time is over is finished here, so the officer
	/// is at the next level the first time it is looked at after that.
	/// </summary>
	public bool Upgrading
	{
		get
		{
			if (m_timeStartedUpgrading != DateTime.MinValue &&
				DateTime.UtcNow >= m_timeStartedUpgrading + m_data.NextLevelData.TimeToUpgrade)
			{
				FinishUpgrade();
			}
			return m_timeStartedUpgrading != DateTime.MinValue;
		}
	}

	public bool Upgradeable
	{
		get { return !Upgrading && m_data.NextLevelData != null; }
	}

	/// <summary>
	/// The player's ship allows the next level when its system of this officer's type goes that
	/// high; a ship without that system allows none.
	/// </summary>
	public bool ShipAllowsUpgrade
	{
		get
		{
			COfficerData nextLevel = m_data.NextLevelData;
			ShipDef ship = CStaticDataCache.GetShipDef(CHonorGlobals.Singleton.PlayerData.Ship.m_data.m_defID);
			CSystemDef system = ship.GetSystemDefOfType((CStaticDataCache.eShipSystemTypes)m_data.m_type);
			return nextLevel != null && system != null && nextLevel.m_level <= system.m_baseSystemData.m_maxLevel;
		}
	}

	/// <summary>
	/// Reads the next level with no null check: callers first confirm there is one.
	/// </summary>
	public bool PlayerCanAffordUpgrade
	{
		get
		{
			COfficerData nextLevel = m_data.NextLevelData;
			return CHonorGlobals.Singleton.PlayerData.GetCurrency(nextLevel.m_upgradePriceType) >= nextLevel.m_upgradePrice;
		}
	}

	public bool PlayerCanUpgrade
	{
		get { return Upgradeable && ShipAllowsUpgrade && PlayerCanAffordUpgrade; }
	}

	public TimeSpan UpgradeTimeRemaining
	{
		get
		{
			if (!Upgrading)
			{
				return TimeSpan.Zero;
			}
			return m_timeStartedUpgrading + m_data.NextLevelData.TimeToUpgrade - DateTime.UtcNow;
		}
	}

	/// <summary>
	/// Remaining minutes are rounded up before the global per-minute cost is applied, as for
	/// components.
	/// </summary>
	public int FinishUpgradePrice
	{
		get { return (int)(Math.Ceiling(UpgradeTimeRemaining.TotalMinutes) * CStaticDataCache.Singleton.m_globalStaticValues.m_finishNowCostComp); }
	}

	/// <summary>
	/// Pays the finish price and finishes the running upgrade; false when the player is short of
	/// premium currency. With no upgrade running there is nothing left to finish.
	/// </summary>
	public bool FinishUpgradeNow()
	{
		if (Upgrading)
		{
			CPlayer player = CHonorGlobals.Singleton.PlayerData;
			int price = FinishUpgradePrice;
			if (player.GetCurrency(s_premiumCurrencyType) < price)
			{
				return false;
			}
			player.SpendCurrency(price, s_premiumCurrencyType);
			FinishUpgrade();
		}
		return true;
	}

	/// <summary>
	/// Pays the next level's price and starts its upgrade, when the player can.
	/// </summary>
	public void Upgrade()
	{
		if (PlayerCanUpgrade)
		{
			COfficerData nextLevel = m_data.NextLevelData;
			CHonorGlobals.Singleton.PlayerData.SpendCurrency(nextLevel.m_upgradePrice, nextLevel.m_upgradePriceType);
			m_timeStartedUpgrading = DateTime.UtcNow;
		}
	}

	/// <summary>
	/// Stops the running upgrade and gives the full price back.
	/// </summary>
	public void CancelUpgrade()
	{
		if (Upgrading)
		{
			COfficerData nextLevel = m_data.NextLevelData;
			CHonorGlobals.Singleton.PlayerData.AddCurrency(nextLevel.m_upgradePrice, nextLevel.m_upgradePriceType);
			m_timeStartedUpgrading = DateTime.MinValue;
		}
	}

	private void FinishUpgrade()
	{
		m_data = m_data.NextLevelData;
		m_timeStartedUpgrading = DateTime.MinValue;
	}

	/// <summary>
	/// The officer's combat message of that type, in the officer's manner.
	/// </summary>
	public CCombatMessageData GetMessage(eCombatMessageType messageType)
	{
		return CStaticDataCache.GetCombatMessage(messageType, m_personality);
	}
}
