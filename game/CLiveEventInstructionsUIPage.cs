using UnityEngine;

/// <summary>
/// One page of a live event mode's instructions on the news page; its target objects are the
/// widgets the live event manager fills (progress bars, labels, leaderboards), by index.
/// </summary>
public class CLiveEventInstructionsUIPage : MonoBehaviour
{
	public GameObject[] m_targetObjects;
}
