using System.Collections;
using UnityEngine;

/// <summary>
/// The signed-in player's data, loaded from the game server.
/// </summary>
public class PlayerDatatableManager
{
	public delegate void PlayerLoadedCallback(bool success, int shipIndex);

	public static PlayerDatatableManager Singleton { get; private set; }

	/// <summary>The player last loaded.</summary>
	public CPlayer m_player;

	public static void Create()
	{
		if (Singleton == null)
			Singleton = new PlayerDatatableManager();
	}

	//==============================================================================
	/// <summary>Loads the signed-in account's player, then calls back with whether it came.</summary>
	public IEnumerator LoadPlayer(PlayerLoadedCallback callback)
	{
		WWW www = IMGameFace.OpenURL(IMGameFace.m_gameServerURL + "LoadPlayer.php", new WWWForm());
		yield return www;
		Hashtable reply = IMGameFace.ServerReply(www);
		if (reply == null)
		{
			callback(false, -1);
			yield break;
		}
		Hashtable player = (Hashtable)reply["player"];
		m_player = new CPlayer { m_player = true };
		m_player.InitFromTutorialData(CStaticDataCache.Singleton.m_tutorialInitializationData);
		m_player.m_data.PlayerPortrait = (string)player["portrait"];
		m_player.m_data.m_location = (string)player["location"];
		callback(true, -1);
	}
}
