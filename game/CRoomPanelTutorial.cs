using UnityEngine;

/// <summary>
/// The room panel's tutorial steps: where their hints are shown, and the panel's buttons and
/// parts that the steps point at.
/// </summary>
public class CRoomPanelTutorial : MonoBehaviour
{
	public Transform m_hintLocatorRoomLevel;
	public Transform m_hintLocatorInventoryButton;
	public Transform m_hintLocatorComponentUpgrade;
	public GameObject m_upgrade;
	public GameObject m_finishUpgrade;
	public GameObject m_componentTableButton;
	public GameObject m_info;
	public UIButton m_bridgeButton;
	public UIButton m_nextRoomButton;
	public UIRect m_prestigeCurrencyRect;
}
