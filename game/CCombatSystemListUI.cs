using UnityEngine;

/// <summary>
/// A ship's list of systems on the combat screen, one for the player and one for the AI; each
/// registers itself when it wakes.
/// </summary>
public class CCombatSystemListUI : MonoBehaviour
{
	public static CCombatSystemListUI s_playerSystemList;
	public static CCombatSystemListUI s_aiSystemList;

	public bool m_aiShip;
	public CUIItemList m_systemList;

	void Awake()
	{
		if (m_aiShip)
			s_aiSystemList = this;
		else
			s_playerSystemList = this;
	}
}
