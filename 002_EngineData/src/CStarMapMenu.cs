using UnityEngine;

/// <summary>
/// The star map's menu: the warp button that the tutorial points at.
/// </summary>
public class CStarMapMenu : MonoBehaviour
{
	public UIButton m_tutorialWarpButton;
}
