using RealtimeServer.Client.Lib;

/// <summary>
/// One gameplay event of a PvP match: built into a client packet to send, and applied by Process
/// when CEngagementManager takes it off m_gameplayMessageQueue on the game's frame.
/// </summary>
public abstract class CGameplayMessage
{
	/// <summary>0 for the local player's ship, any other value for the opponent's.</summary>
	public int m_shipID;
	/// <summary>Whether the realtime server also hands the message back to its sender.</summary>
	public bool m_sendToSelf;
	public int m_matchID;

	public abstract void Process();

	/// <summary>The packet to send for this message, or null for one that is only received.</summary>
	public abstract ClientPacket CreateClientPacket();
}
