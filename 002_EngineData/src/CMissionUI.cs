using UnityEngine;

/// <summary>
/// A place on the star map: its sector entry, its marker and its background.
/// </summary>
public class CMissionUI : MonoBehaviour
{
	public HonorData.SectorEntry m_entry;
	public UISprite m_marker;
	public UISprite m_background;
}
