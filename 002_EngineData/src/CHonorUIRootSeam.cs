using UnityEngine;

// A seam, not the UI root: CHonorUIRoot.cs waits for the start-up and live-event issues, and the
// static data reads these members of it. Delete this file when that file enters the build.
public class CHonorUIRoot : MonoBehaviour
{
	private static CHonorUIRoot s_uiRoot = null;

	public static string[] s_currencyNames =       { "Metal", "Crystal", "Prestige" };

	public UIAtlas m_componentAtlas = null;
	public int m_roomType = 0;

	public static CHonorUIRoot Singleton
	{
		get { return s_uiRoot; }
	}

	// The first lines of CHonorUIRoot.Awake: the first root to wake is the singleton.
    public void Awake()
    {
        // Only the first root registers; a second Awake keeps the existing singleton.
        if(s_uiRoot != null)
            return;

        s_uiRoot = this;
	}

	public bool OpenSystem(int systemType)
	{
        // RoomPanel reads m_roomType when it opens, so it must be set before OpenWindow.
        m_roomType = systemType;
		CWindowManager.Singleton.OpenWindow("RoomPanel");
        return true;
	}
}
