using UnityEngine;

/// <summary>
/// The star map's mission menu: the warp button that the tutorial points at. The colours of the
/// missions' base requirements are set up once; CHonorUIRoot.Shutdown clears the flag so a new UI
/// root sets them up again.
/// </summary>
public class CMissionMenu : MonoBehaviour
{
	public static bool s_baseReqColorInitd = false;

	public UIButton m_tutorialWarpButton;
}
