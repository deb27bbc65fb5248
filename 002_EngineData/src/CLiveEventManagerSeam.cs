using UnityEngine;

// A seam, not the live-event manager: CLiveEventManager.cs waits for the live-events issue, and the
// missile batteries count the missiles fired into it. Delete this file when that file enters the build.
public class CLiveEventManager : MonoBehaviour
{
	public int m_playerMissilesFired;
	public int m_enemyMissilesFired;

	static CLiveEventManager s_instance = null;
	public static void Create()
	{
		s_instance = CHonorGlobals.Singleton.gameObject.AddComponent<CLiveEventManager>();
	}

	public static CLiveEventManager Singleton
	{
		get { return s_instance; }
	}
}
