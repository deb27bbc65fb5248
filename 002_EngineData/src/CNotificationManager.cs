/// <summary>
/// The signed-in player's notifications. The device's push service is not here, so a login only
/// records whose notifications they are.
/// </summary>
public class CNotificationManager
{
	public static CNotificationManager Singleton { get; } = new CNotificationManager();

	public int m_playerID = -1;

	public void PlayerLogin()
	{
		m_playerID = IMGameFace.m_account.PlayerID;
	}
}
