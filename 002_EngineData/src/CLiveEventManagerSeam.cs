using UnityEngine;

// A seam, not the live-event manager: CLiveEventManager.cs waits for the live-events issue; the
// missile batteries and the cargo pod popup use these members of it, copied as declared there.
// Delete this file when that file enters the build.
public class CLiveEventManager : MonoBehaviour
{
	public int m_playerMissilesFired;
	public int m_enemyMissilesFired;
	public int m_prizePodFinalLeaderboardPosition;
	public int m_prizePodLeaderboardNumPlayers;
	public bool m_claimingPrizePod;
	
	private CLiveEventManager()
	{
	}
	
	static CLiveEventManager s_instance = null;
	public static void Create()
	{
		s_instance = CHonorGlobals.Singleton.gameObject.AddComponent<CLiveEventManager>();
	}

	public static CLiveEventManager Singleton
	{
		get { return s_instance; }
	}
	
	public string GetPlayerNameForLeaderboard()
	{
		//if the person is not logged into their social account it might be null, just return something generic
		string playerName = "User";
		
		if (!string.IsNullOrEmpty(Social.localUser.userName))
		{
			playerName = Social.localUser.userName;
		}
		
		return playerName;
	}
}
