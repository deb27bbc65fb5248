using UnityEngine;

/// <summary>
/// Player-against-player play: whether the game is in PvP mode.
/// </summary>
public class CPvPManager : MonoBehaviour
{
	public static CPvPManager Singleton { get; private set; }

	public bool m_inPvpMode;
	/// <summary>True while a PvP match is played.</summary>
	public bool m_playingPvP;

	void Awake()
	{
		Singleton = this;
	}
}
