using UnityEngine;

/// <summary>
/// The news page's part for one live event type (CLiveEventDef.eType), with its instruction pages.
/// </summary>
public class CLiveEventModeUI : MonoBehaviour
{
	public CLiveEventInstructionsUIPage[] m_instructionPages;
}
