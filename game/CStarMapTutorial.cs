using UnityEngine;

/// <summary>
/// The star map's tutorial steps: the parts of the map they point at.
/// </summary>
public class CStarMapTutorial : MonoBehaviour
{
	public GameObject m_changeSector;
}
