using UnityEngine;

/// <summary>
/// The ring of a ship's defence ranges on the combat radar; m_ammUI is the anti-missile range.
/// </summary>
public class CRadarRangeGroup : MonoBehaviour
{
	public CRadarRangeUI m_ammUI;
}

/// <summary>
/// One defence range on the radar; it flashes while missiles are inside it.
/// </summary>
public class CRadarRangeUI : MonoBehaviour
{
	public bool m_flashing;
}
