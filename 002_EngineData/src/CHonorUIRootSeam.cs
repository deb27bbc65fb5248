using UnityEngine;

// A seam, not the UI root: CHonorUIRoot.cs waits for the start-up and live-event issues, and the
// static data reads these members of it. Delete this file when that file enters the build.
public class CHonorUIRoot : MonoBehaviour
{
	private static CHonorUIRoot s_uiRoot = null;

	public static string[] s_currencyNames =       { "Metal", "Crystal", "Prestige" };
	public static string[] s_currencySpriteNames =  { "Metal", "Crystal", "Prestige" };

	public UIAtlas m_componentAtlas = null;

	public static CHonorUIRoot Singleton
	{
		get { return s_uiRoot; }
	}
}
