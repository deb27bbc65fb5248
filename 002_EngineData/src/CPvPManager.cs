using System.Collections;
using UnityEngine;

/// <summary>
/// Player-against-player play: whether the game is in PvP mode.
/// </summary>
public class CPvPManager : MonoBehaviour
{
	public static CPvPManager Singleton { get; private set; }

	public bool m_inPvpMode;

	void Awake()
	{
		Singleton = this;
	}

	/// <summary>Where the local player is in the PvP flow.</summary>
	public enum eLocalUserPvPState
	{
		kNone,
		kOnPreCombatScreen
	}

	public bool m_playingPvP;
	public bool m_playingPvPAgainstPlayer;
	public bool m_matchEndedDueToOpponentDisconnect;
	public eLocalUserPvPState m_localUserPvPState;

	/// <summary>
	/// Reports a win against the AI to the game server, which answers the player's new star count.
	/// </summary>
	public void SendPvPAIVictory()
	{
		StartCoroutine(CR_SendPvPAIVictory());
	}

	IEnumerator CR_SendPvPAIVictory()
	{
		CPlayer player = CHonorGlobals.Singleton.PlayerData;
		if (player.m_pvpData.Count == 0)
			player.m_pvpData.Add(new CPvPData(0));
		WWWForm form = new WWWForm();
		form.AddField("stars", player.m_pvpData[0].m_points);
		WWW www = IMGameFace.OpenURL(IMGameFace.m_gameServerURL + "PvPAIVictory.php", form);
		yield return www;
		int stars;
		if (string.IsNullOrEmpty(www.error) && int.TryParse(www.text, out stars))
			player.m_pvpData[0].m_points = stars;
		else
			CIdolDebug.PrintError("PvP AI victory not recorded: " + www.error);
	}

	/// <summary>
	/// Leaves PvP once its match is over.
	/// </summary>
	public void ExitPvP()
	{
		m_inPvpMode = false;
		m_playingPvP = false;
		m_playingPvPAgainstPlayer = false;
		m_matchEndedDueToOpponentDisconnect = false;
		m_localUserPvPState = eLocalUserPvPState.kNone;
	}
}
