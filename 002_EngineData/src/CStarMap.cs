using System.Collections.Generic;

/// <summary>
/// The sector's star map window.
/// </summary>
public class CStarMap : CWindow
{
	/// <summary>Set when the sector changes, so the map is built again.</summary>
	public bool m_needsReset;

	public void MarkForReset()
	{
		m_needsReset = true;
	}

	public CMissionMenu m_menu;
	/// <summary>The places shown on the map.</summary>
	public List<CMissionUI> MissionList { get; } = new List<CMissionUI>();
}
