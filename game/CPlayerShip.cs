using System.Collections.Generic;

/// <summary>
/// A ship the player owns.
/// </summary>
public class CPlayerShip
{
	public CPlayerShipData m_data = new CPlayerShipData();
	/// <summary>The skin shown on the ship now (see CPlayer.ApplyShipSkin).</summary>
	public int m_skinID;

	/// <summary>The ship's tiles on fire.</summary>
	public List<CShipRoomTile> m_fireTiles = new List<CShipRoomTile>();

	/// <summary>Every fire still burning explodes, and the tiles are no longer on fire.</summary>
	public void ExplodeAllFireTiles()
	{
		if (m_fireTiles.Count > 0)
		{
			CHonorGlobals.Singleton.PlaySound(HonorAudio.MINIGAME_TILE_EXPLODE);
			m_fireTiles.Clear();
		}
	}

	/// <summary>The hull's health; missile hits take it down.</summary>
	public float HullHealth { get; set; }

	/// <summary>The ship model's locators in a fight, by locator type (CShipLocator.m_type).</summary>
	public List<CShipLocator>[] Locators { get; set; }

	/// <summary>The ship's systems by system type; a system the ship lacks is null.</summary>
	public CPlayerShipSystem[] Systems { get; set; }
	/// <summary>The system being healed now, or null.</summary>
	public CPlayerShipSystem m_systemHealing;

	/// <summary>The fight is over: no system is being healed, and the fight's ship model is gone.</summary>
	public void EndOfCombat()
	{
		m_systemHealing = null;
		Locators = null;
	}

	/// <summary>
	/// Makes the systems of the ship's ShipDef, each with its room and with the owner's officer of
	/// its type (CPlayer.m_officers is by system); the owner's components fitted on this ship (as
	/// saved) are fitted on their tiles again.
	/// </summary>
	public void CreateSystems(CPlayer owner)
	{
		HonorStatic.ShipDef def = CStaticDataCache.GetShipDef(m_data.m_defID);
		Systems = new CPlayerShipSystem[(int)CStaticDataCache.eShipSystemTypes.kMaxSystems];
		for (int i = 0; i < Systems.Length; i++)
		{
			HonorStatic.CSystemDef systemDef = def.GetSystemDefOfType((CStaticDataCache.eShipSystemTypes)i);
			if (systemDef == null)
				continue;
			CPlayerShipSystem system = new CPlayerShipSystem { m_def = systemDef, m_owner = this };
			if (i < owner.m_officers.Count)
			{
				system.Officer = owner.m_officers[i];
				system.Officer.Systems.Add(system);
			}
			system.CreateRoom();
			Systems[i] = system;
		}
		foreach (CShipComponent component in owner.Components)
		{
			CPlayerShipSystem system = GetSystem(component.m_system);
			if (component.m_row >= 0 && system != null && component.m_slottedShipIndex == owner.m_data.m_currentPlayerShipIndex)
			{
				// A generator that was collecting goes on from its saved time.
				component.m_poweredBefore = component.m_timeLastCollected != System.DateTime.MinValue;
				component.Slot(system.m_grid[component.m_row, component.m_col], true);
				component.PostLoad();
			}
		}
	}

	/// <summary>Steps the components fitted in the ship's rooms: their fitting, upgrades and collection.</summary>
	public void Frame()
	{
		if (Systems == null)
			return;
		foreach (CPlayerShipSystem system in Systems)
		{
			if (system == null)
				continue;
			foreach (CShipRoomTile pad in system.ComponentTiles)
			{
				if (pad.m_currState.SlottedComponent != null)
					pad.m_currState.SlottedComponent.Frame();
			}
		}
	}

	public CPlayerShipSystem GetSystem(CStaticDataCache.eShipSystemTypes type)
	{
		return Systems != null && (int)type < Systems.Length ? Systems[(int)type] : null;
	}

	/// <summary>
	/// The sum of the effect over the powered components fitted in the system of that type, leaving
	/// out the component whose m_id is exceptID (-1 leaves none out).
	/// </summary>
	public float GetEffectParameter(eSystemEffect effect, CStaticDataCache.eShipSystemTypes systemType, int exceptID)
	{
		float total = 0;
		CPlayerShipSystem system = GetSystem(systemType);
		if (system != null)
		{
			foreach (CShipRoomTile pad in system.ComponentTiles)
			{
				CShipComponent component = pad.m_currState.SlottedComponent;
				if (component != null && component.Slotted && pad.m_currState.Powered && component.m_id != exceptID)
					total += component.EffectParameter(effect);
			}
		}
		return total;
	}
}

/// <summary>
/// A player ship's saved data: m_defID is the key of its ShipDef.
/// </summary>
public class CPlayerShipData
{
	public int m_defID;
	public int m_skinID;

	public int ShipID
	{
		get { return m_defID; }
	}
}
