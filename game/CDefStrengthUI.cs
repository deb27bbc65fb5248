using UnityEngine;

/// <summary>
/// Shows the live strength of a combat system beside its controls.
/// </summary>
public class CDefStrengthUI : MonoBehaviour
{
	public UILabel m_strength;

	private CCombatGunnerySystem m_system;

	public void Setup(CCombatGunnerySystem system)
	{
		m_system = system;
		Update();
	}

	void Update()
	{
		if (m_system != null)
			m_strength.text = m_system.CurrentStrength.ToString();
	}
}
