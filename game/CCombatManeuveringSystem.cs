using UnityEngine;

/// <summary>
/// The ship's manoeuvring in a fight: the small shake it gives when it launches a salvo, and its
/// roll about its forward axis.
/// </summary>
public class CCombatManeuveringSystem : CPausableMonoBehaviour
{
	private const float kSmallShakeTime = 0.25f;
	private const float kSmallShakeSize = 0.2f;

	public float m_shakeTimer;
	private Vector3 m_restPosition;

	public void SmallShake()
	{
		if (m_shakeTimer <= 0)
			m_restPosition = transform.localPosition;
		m_shakeTimer = kSmallShakeTime;
	}

	private bool m_rolled;
	private Quaternion m_unrolledRotation;

	public void InitiateShipRoll(float angle)
	{
		if (!m_rolled)
			m_unrolledRotation = transform.localRotation;
		m_rolled = true;
		transform.localRotation = m_unrolledRotation * Quaternion.Euler(0, 0, angle);
	}

	public void UnrollShip()
	{
		if (m_rolled)
			transform.localRotation = m_unrolledRotation;
		m_rolled = false;
	}

	protected override void PausableUpdate(float deltaTime)
	{
		if (m_shakeTimer <= 0)
			return;

		m_shakeTimer -= deltaTime;
		Vector3 offset = new Vector3(Random.Range(-kSmallShakeSize, kSmallShakeSize), Random.Range(-kSmallShakeSize, kSmallShakeSize), 0);
		transform.localPosition = m_shakeTimer > 0 ? m_restPosition + offset : m_restPosition;
	}
}
