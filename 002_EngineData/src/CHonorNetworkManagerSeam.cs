using UnityEngine;

// A seam, not the network manager: CHonorNetworkManager.cs waits for the start-up issue, and the
// no-connection screen needs its retry callback. Delete this file when that file enters the build.
public class CHonorNetworkManager : MonoBehaviour
{
	public static CHonorNetworkManager s_networkManager;

	public CallbackFunc m_retryConnection;

	public static CHonorNetworkManager Singleton
	{
		get { return s_networkManager; }
	}

	public void Awake()
	{
		s_networkManager = this;
	}
}
