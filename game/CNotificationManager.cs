using System;
using System.Collections.Generic;

/// <summary>
/// What a new notification does to one already scheduled under the same key: kOlder replaces it
/// only when it would come sooner than the new one, kEither replaces it either way.
/// </summary>
public enum eNotificationReplaceOption
{
	kOlder,
	kEither
}

/// <summary>
/// The signed-in player's notifications. The device's push service is not here, so a login only
/// records whose notifications they are, and the local notifications are kept in a list with the
/// time each is due.
/// </summary>
public class CNotificationManager
{
	public static CNotificationManager Singleton { get; } = new CNotificationManager();

	public int m_playerID = -1;

	/// <summary>A scheduled local notification.</summary>
	public class CNotification
	{
		public DateTime m_time;
		public string m_title;
		public string m_text;
		public string m_sound;
		/// <summary>What the notification opens; notifications with the same key replace each other.</summary>
		public string m_key;
	}

	public List<CNotification> m_scheduled = new List<CNotification>();

	public void PlayerLogin()
	{
		m_playerID = IMGameFace.m_account.PlayerID;
	}

	/// <summary>Schedules the notification for delay from now.</summary>
	public void ScheduleNotification(TimeSpan delay, string title, string text, string sound, string key, eNotificationReplaceOption replace)
	{
		CNotification notification = new CNotification { m_time = DateTime.UtcNow + delay, m_title = title, m_text = text, m_sound = sound, m_key = key };
		CNotification old = m_scheduled.Find(n => n.m_key == key);
		if (old != null)
		{
			if (replace == eNotificationReplaceOption.kOlder && old.m_time > notification.m_time)
			{
				return;
			}
			m_scheduled.Remove(old);
		}
		m_scheduled.Add(notification);
	}

	/// <summary>Takes back the notification scheduled under the key with that text.</summary>
	public void CancelNotification(TimeSpan delay, string title, string text, string sound, string key)
	{
		m_scheduled.RemoveAll(n => n.m_key == key && n.m_text == text);
	}
}
