using UnityEngine;

/// <summary>
/// A place on the star map: its sector entry, its marker and its background. A click on it (its
/// UIButton) chooses it in the map's mission menu.
/// </summary>
public class CMissionUI : MonoBehaviour
{
	public HonorData.SectorEntry m_entry;
	public UISprite m_marker;
	public UISprite m_background;
	public UILabel m_name;

	CMissionMenu m_menu;

	public void Setup(HonorData.SectorEntry entry, CMissionMenu menu)
	{
		m_entry = entry;
		m_menu = menu;
		m_name.text = entry.m_nodeName;
		EventDelegate.Add(GetComponent<UIButton>().onClick, Clicked);
	}

	void Clicked()
	{
		m_menu.Show(m_entry);
	}
}
