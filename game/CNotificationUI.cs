using UnityEngine;

/// <summary>
/// A notification at one side of the screen: ShowNotification slides it in with its message and
/// icon, and it slides back out after m_showTime seconds.
/// </summary>
public class CNotificationUI : MonoBehaviour
{
	public CSlidingUI m_slider;
	public UILabel m_message;
	public UISprite m_icon;
	public float m_showTime = 3.0f;

	private float m_timeLeft = 0.0f;

	public void ShowNotification(string message, string spriteName)
	{
		m_message.textKey = message;
		if(!string.IsNullOrEmpty(spriteName))
		{
			CUtilFunctions.SetSprite(m_icon, spriteName);
		}
		m_slider.ToggleHideShow(true);
		m_timeLeft = m_showTime;
	}

	void Update()
	{
		if(m_timeLeft > 0.0f)
		{
			m_timeLeft -= Time.deltaTime;
			if(m_timeLeft <= 0.0f)
			{
				m_slider.ToggleHideShow(false);
			}
		}
	}
}
