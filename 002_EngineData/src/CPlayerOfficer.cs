using System.Collections.Generic;
using HonorStatic;

/// <summary>
/// One of the player's officers: the officer's level data and upgrade state.
/// </summary>
public class CPlayerOfficer
{
	public COfficerData m_data;
	public eOfficerPersonality m_personality;

	/// <summary>The ship systems the officer commands.</summary>
	public List<CPlayerShipSystem> Systems { get; } = new List<CPlayerShipSystem>();

	/// <summary>The officer's line for the alert, in the officer's manner.</summary>
	public CCombatMessageData GetMessage(eCombatMessageType messageType)
	{
		return CStaticDataCache.GetCombatMessage(messageType, m_personality);
	}
}
