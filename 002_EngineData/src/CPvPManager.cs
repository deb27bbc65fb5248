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
}
