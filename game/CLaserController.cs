using UnityEngine;

/// <summary>
/// Lasers fired in a fight.
/// </summary>
public class CLaserController
{
	/// <summary>
	/// One beam: after its delay it grows from its origin towards its target at its speed, and
	/// Frame reports the hit once the beam reaches the target.
	/// </summary>
	public class CLaser
	{
		public enum eLaserType
		{
			kBombPumped,
		}

		public const float kHit = -10000;

		public eLaserType m_type;
		public GameObject m_owner;
		public GameObject m_target;
		public Vector3 m_origin;
		public float m_length;

		private float m_speed;
		private float m_delay;
		private float m_timer;
		private bool m_firing;

		public void Init(GameObject owner, Vector3 origin, eLaserType type, float speed, float delay)
		{
			m_owner = owner;
			m_origin = origin;
			m_type = type;
			m_speed = speed;
			m_delay = delay;
		}

		public void Start(GameObject target, int targetIndex)
		{
			m_target = target;
			m_timer = 0;
			m_length = 0;
			m_firing = true;
		}

		/// <summary>
		/// Advances the beam; kHit on the step it reaches the target, else how far along it is (0 to 1).
		/// </summary>
		public float Frame(float deltaTime, int index)
		{
			if (!m_firing)
				return 0;

			m_timer += deltaTime;
			if (m_timer < m_delay)
				return 0;

			float distance = Vector3.Distance(m_origin, m_target.transform.position);
			m_length += m_speed * deltaTime;
			if (m_length < distance)
				return m_length / distance;

			m_firing = false;
			return kHit;
		}

		public void Stop()
		{
			m_firing = false;
		}
	}
}
