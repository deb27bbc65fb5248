using UnityEngine;

/// <summary>
/// A ship in an engagement, flown for a player's data. Plain declarations of what the live events
/// read; the combat fills in the rest.
/// </summary>
public class CCombatShipBase : MonoBehaviour
{
	public CPlayer m_playerData;

	public CPlayer PlayerData
	{
		get { return m_playerData; }
	}
}

/// <summary>
/// The computer's ship in an engagement.
/// </summary>
public class CAIShip : CCombatShipBase
{
}
