/*
 * Holds Inspector-assigned references: a system selection button, three hint locator transforms
 * and a sector map button rect.
 */
using UnityEngine;

public class CShipOverviewTutorial : MonoBehaviour 
{
	#region Members
	public GameObject m_playerSystemSelectionButton = null;
    public Transform m_hintLocatorBridgeBottom = null;
    public Transform m_hintLocatorBridgeMiddle = null;
    public Transform m_hintLocatorSectorMapButton = null;
    public UIRect m_sectorMapButtonRect = null;
	#endregion
}
