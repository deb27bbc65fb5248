using UnityEngine;

/// <summary>
/// An officer's card: portrait, name and level.
/// </summary>
public class COfficerUI : MonoBehaviour
{
	public UISprite m_portrait;
	public UILabel m_name;
	public UILabel m_level;

	private CPlayerOfficer m_officer;

	public void Setup(CPlayerOfficer officer)
	{
		m_officer = officer;
		UpdateData();
	}

	/// <summary>
	/// Shows the officer's current state again, as after an upgrade.
	/// </summary>
	public void UpdateData()
	{
		CUtilFunctions.SetSprite(m_portrait, m_officer.m_data.m_spriteName);
		m_name.text = Language.Get(m_officer.m_name, "CharacterNames");
		m_level.text = Language.Get("Level") + " " + m_officer.m_data.m_level;
	}
}
