using UnityEngine;

/// <summary>
/// On-screen stick. While enabled, a touch inside its zone (screen pixels) sets position to the
/// touch's offset from the zone's centre, -1..1 on each axis; with no touch there it is zero.
/// </summary>
public class CJoystick : MonoBehaviour
{
	public Rect m_zone = new Rect(0, 0, 200, 200);
	public Vector2 position = Vector2.zero;

	public void Enable()
	{
		enabled = true;
	}

	public void Disable()
	{
		enabled = false;
		position = Vector2.zero;
	}

	void Update()
	{
		position = Vector2.zero;
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && m_zone.Contains(touch.position))
			{
				position.x = (touch.position.x - m_zone.x) / (m_zone.width * 0.5f) - 1.0f;
				position.y = (touch.position.y - m_zone.y) / (m_zone.height * 0.5f) - 1.0f;
				break;
			}
		}
	}
}
