using UnityEngine;

/// <summary>
/// The combat window's tutorial steps: the parts of the combat screen they point at.
/// </summary>
public class CCombatTutorial : MonoBehaviour
{
	public GameObject m_missileMenu;
}
