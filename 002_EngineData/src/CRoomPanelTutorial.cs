using UnityEngine;

/// <summary>
/// The room panel's tutorial steps: where their hints are shown.
/// </summary>
public class CRoomPanelTutorial : MonoBehaviour
{
	public Transform m_hintLocatorRoomLevel;
}
