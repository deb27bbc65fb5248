/*****************************************************************/
/** GAME CAMERA CLASS
/** Manage the user's view into the level
/*****************************************************************/
using UnityEngine;


/// <summary>
/// Drives a physics body toward a point behind and above the target on each fixed step, then copies
/// the body's position into the camera transform and aims the camera at the target.
/// </summary>
public class CFollowCamera : CCamera
{	
	/** TARGET VIS */
	protected Transform m_target;
	/** CAMERA TARGET PUSHTO */
	protected Transform m_unityCamera;
	
	// Spring Constants
	private float m_springYOffset = 1;
	/// <summary>
	/// This is how far behind the target the goal sits. With the default of 3, FixedFrame starts
	/// checking whether the body is stuck once it is more than 6 units from the target.
	/// </summary>
	private float m_springPositionDistance = 3;
	private float m_springPositionStrength = 3;
	private float m_springPositionDelta = 0.1f;
	
	// Velocity Constraints
	protected Vector3 m_velocity;
	
	// Tweakables
	private float m_springDampenK = 0.25f;
	private float m_springDampenKa = 0.1f;
	/// <summary>
	/// In SpringPosition the pull is this value times the distance to the goal, so the force grows
	/// linearly with how far the body lags.
	/// </summary>
	private float m_springKonstant2 = 1.5f;
	/// <summary>
	/// Together with m_springDampenKa this sets the height spring step to max(0.2 * gap - 0.1, 0).
	/// Gaps of 0.5 or less are therefore left unchanged.
	/// </summary>
	private float m_springKonstant2a = 0.2f;

	// Raycast bad frame
	private Vector3[] m_breadCrumb;
	/// <summary>
	/// Index of the most recently written slot in the five-entry ring of past goals.
	/// </summary>
	private int m_breadCrumbIndex;
	private Vector3 m_lastFrameRBPos;
	/// <summary>
	/// Blend weight toward the fallback goal. It is set to 1 when a fallback is chosen and falls by
	/// twice the fixed timestep each step, so it fades out within 0.5 seconds of fixed time.
	/// </summary>
	private float m_badFrameSmooth = 0;
	/// <summary>
	/// A value of 1 selects the raised candidate newPos; any other value selects lowGoal.
	/// </summary>
	private int m_lastBadType;
	
	// Height adjustment
	private float m_heightAdjust = 0;
	/// <summary>
	/// Above this horizontal target speed, the camera heading swings toward the target's direction
	/// of travel.
	/// </summary>
	private float VelocityThreshold = 0.5f;
	private float m_heightAdjustScale = 0.35f;
	
	// Rigid Body
	private Rigidbody m_rigidBody;
	private Rigidbody m_targetRigidBody;
	/// <summary>
	/// Bit mask holding only the "Shell" layer; every obstruction raycast uses it.
	/// </summary>
	private int m_raycastLayers;
	
	private bool m_hasTarget = false;
	
	// NASTY HACK
	private bool m_bTether = false;
	private Vector3 m_tetherPosition = Vector3.zero;

	/// <summary>
	/// Added to the target position when aiming, so the camera looks one unit above the target.
	/// </summary>
	private Vector3 m_lookOver = new Vector3(0, 1f, 0);

	/// <summary>
	/// Builds the camera with no target, so FixedFrame returns early until ChangeTargets supplies
	/// one.
	/// </summary>
	public CFollowCamera(Transform unity, Vector3 startPos, GameObject go, GameObject tether)
	{
		m_hasTarget = false;
		m_target = null;
		m_unityCamera = unity;
		m_transform.position = startPos;
        m_transform.forward = Vector3.forward;
		m_velocity = Vector3.zero;
		go.layer = LayerMask.NameToLayer("camera");
		m_rigidBody = go.GetComponent<Rigidbody>();
		m_targetRigidBody = null;
		m_breadCrumb = new Vector3[5];
		m_raycastLayers = 1 << LayerMask.NameToLayer("Shell");
	}

	/// <summary>
	/// Faces the target at once. rb is the target's physics body, and its position and velocity
	/// drive the goal.
	/// </summary>
	public CFollowCamera (Transform target, Transform unity, Vector3 startPos, GameObject go, Rigidbody rb)
	{
		m_hasTarget = true;
		m_target = target;
		m_unityCamera = unity;
		m_transform.position = startPos;
		Vector3 forward = m_target.position - m_transform.position;
		forward.Normalize();
        m_transform.forward = forward;
		m_velocity = Vector3.zero;
		go.layer = LayerMask.NameToLayer("camera");
		m_rigidBody = go.GetComponent<Rigidbody>();
		m_targetRigidBody = rb;
		m_breadCrumb = new Vector3[5];
		m_raycastLayers = 1 << LayerMask.NameToLayer("Shell");
	}

	public Transform Target
	{
		set { m_target = value; }
		get { return m_target; }
	}

	/// <summary>
	/// The setter moves both the transform and the physics body so the next spring step starts from
	/// the new place.
	/// </summary>
	public override Vector3 Position 
	{
		set
		{
			m_transform.position = value;
			m_rigidBody.transform.position = value;
		}
		get
		{
			return m_transform.position;
		}
	}

	/// <summary>
	/// While bTether is true, each fixed step pulls the camera 7% of the remaining way toward
	/// tetherPos after the spring has run.
	/// </summary>
	public void SetTetherPosition(bool bTether, Vector3 tetherPos)
	{
		m_bTether = bTether;
		m_tetherPosition = tetherPos;
	}
	
	/*****************************************************************/
	/** FIXED FRAME
	/*****************************************************************/
	public override void FixedFrame(float deltaTime)
	{
		base.FixedFrame(deltaTime);

		if (!m_hasTarget || m_target == null)
		{
			return;
		}
		
		// Test Post-Anti Camera-Finder
		Vector3 bodyPosition = m_rigidBody.transform.position;
		Vector3 subTarget = bodyPosition - m_target.position;
		float magnitude = subTarget.magnitude;
		
		// Recovers a stuck body. If the body is more than twice the spring distance away and moved
		// less than 0.1 since the last step, it is moved to the first stored goal, oldest first,
		// whose 0.5-radius sphere touches no collider.
		if (magnitude > m_springPositionDistance * 2.0f)
		{
			if ((m_lastFrameRBPos - m_rigidBody.transform.position).magnitude < 0.1f)
			{
				Vector3 adjustedHitPoint;
				int broadCrumb = m_breadCrumbIndex;
				for (int i=0; i < 5; ++i)
				{
					broadCrumb = ((broadCrumb + 1) % 5);
					adjustedHitPoint = m_breadCrumb[broadCrumb];
					adjustedHitPoint.y += 0.5f;
					if (!Physics.CheckSphere(m_breadCrumb[broadCrumb], 0.5f))
					{
						m_rigidBody.transform.position = m_breadCrumb[broadCrumb];
						break;
					}
				}
			}
		}
	
		if (m_target == null)
		{
			return;
		}

		Vector3 targetPos = m_targetRigidBody.transform.position;
		
		Vector3 goal = targetPos;
		Vector3 newPos = targetPos;
		Vector3 lowGoal = targetPos;
		Vector3 velocity = m_targetRigidBody.velocity;
		// Only rising motion lifts the camera. For example, an upward velocity of 4 gives a height
		// goal of 1.4, while falling gives 0.
		float heightGoal = Mathf.Max((velocity.y * m_heightAdjustScale),0.0f);
		m_heightAdjust = SpringFloat(m_heightAdjust, heightGoal, m_heightAdjust);
		velocity.y = 0f;
		if (velocity.magnitude > VelocityThreshold)
		{
			velocity.Normalize();
			Vector3 currForward = (goal - m_transform.position);
			currForward.y = 0;
			currForward.Normalize();
			// At a fixed step of 0.02 this gives 0.4, so the heading turns 40% of the way toward
			// the travel direction each step.
			float lerp = 20.0f*deltaTime;
			velocity = Vector3.Slerp(currForward, velocity, lerp);
			velocity.Normalize();
		}
		else
		{
			velocity = (goal - m_transform.position);
			velocity.y = 0f;
			velocity.Normalize();
		}
		
		// With the defaults, the goal lies 3 units behind the target along the heading and 1 unit
		// plus the height adjustment above it.
		goal -= (velocity * m_springPositionDistance);
		goal.y += m_springYOffset + m_heightAdjust;
		
		subTarget = m_rigidBody.transform.position - m_target.position;
		lowGoal = goal;
		lowGoal.y -= m_springYOffset;
		subTarget.Normalize();
		RaycastHit raycastHit;
		
		// Casts from the target toward the body for the distance measured before any recovery
		// move, so only Shell geometry between them counts.
		bool bBlocked = Physics.Raycast(m_target.position, subTarget, out raycastHit, magnitude, m_raycastLayers);
		
		// Candidate 1 sits above and behind along the steeply raised direction. Candidate 2,
		// lowGoal, is the normal goal without the vertical offset.
		subTarget.y = 10.0f;
		// Forcing y to 10 before normalizing makes this offset mostly upward. A horizontal
		// direction (1,0,0) becomes about (0.3, 2.99, 0) after scaling by 3.
		newPos += (subTarget.normalized * m_springPositionDistance);
		newPos.y += m_springYOffset + m_heightAdjust;

		if (bBlocked)
		{
			// Steeper probe; only its direction matters, and its length is the spring distance.
			subTarget.y = 3;
			RaycastHit badHit;
			RaycastHit badHit2;
			
			bool result = Physics.Raycast(m_target.position, subTarget, out badHit2, m_springPositionDistance, m_raycastLayers);
			
			// Probes at two tilts decide which fallback to blend toward. A clear, steeper probe
			// picks newPos; otherwise a clear, shallower probe picks lowGoal.
			if (!result)
			{
				m_badFrameSmooth = 1;
				m_lastBadType = 1;
			}
			else
			{
				subTarget.y = 0.05f;
				result = Physics.Raycast(m_target.position, subTarget, out badHit, m_springPositionDistance, m_raycastLayers);
				
				if (!result)
				{
					m_badFrameSmooth = 1;
					m_lastBadType = 2;
				}
			}
		}
		
		if (m_badFrameSmooth > 0)
		{
			if (m_lastBadType == 1)
			{
				goal = Vector3.Lerp(goal, newPos, m_badFrameSmooth);
			}
			else
			{
				goal = Vector3.Lerp(goal, lowGoal, m_badFrameSmooth);
			}
			m_badFrameSmooth -= (Time.fixedDeltaTime * 2.0f);
		}

		// The spring only adds a force. The returned position is where the body sits now, before
		// the physics step applies that force.
		m_transform.position = SpringPosition(m_transform.position, goal, Vector3.zero, deltaTime, m_springPositionStrength, m_springPositionDelta);
		
		Debug.DrawRay(goal, Vector3.up * 0.5f, Color.red);
		
		m_lastFrameRBPos = m_rigidBody.transform.position;
		// A new goal is stored only after it has moved more than 0.75 from the last stored one, so
		// the ring holds spaced-out recent positions.
		if ((goal - m_breadCrumb[m_breadCrumbIndex]).magnitude > 0.75f)
		{
			m_breadCrumbIndex = ((m_breadCrumbIndex + 1) % 5);
			m_breadCrumb[m_breadCrumbIndex] = goal;
		}
		
		Vector3 newForward = (m_target.position + m_lookOver) - m_transform.position;
		newForward.Normalize();
		m_transform.forward = newForward;
		
		if (m_bTether)
		{
			// Runs after the spring and aiming, so it shifts the camera toward the tether point
			// without changing where it looks.
			m_transform.position += (m_tetherPosition - m_transform.position) * 0.07f;
		}
	}

	/// <summary>
	/// Pushes the camera body toward target with a force of 1.5 times the distance, minus 0.25
	/// times the body's velocity. For example, a goal 2 units away with the body at rest gives a
	/// force of magnitude 3.
	/// </summary>
	protected Vector3 SpringPosition(Vector3 currPos, Vector3 target, Vector3 targetV, float dt, float SpringStrength, float delta)
	{
		Vector3 subTarget = target - m_rigidBody.transform.position;
		float magnitude = subTarget.magnitude;
		subTarget.Normalize();
		
		Vector3 dampening = m_rigidBody.velocity * m_springDampenK;
	    float strength = m_springKonstant2 * magnitude;
		subTarget *= strength;

		Vector3 force = (subTarget - dampening);
		m_rigidBody.AddForce(force);
		
		return m_rigidBody.transform.position;
	}
	
	/// <summary>
	/// Moves currPos one step toward target. Starting from 0 with a target of 1.4, the step is 0.2
	/// * 1.4 - 0.1 = 0.18.
	/// </summary>
	protected float SpringFloat(float currPos, float target, float targetV)
	{
		float mag = Mathf.Abs(target - currPos);
		float direction = (target > currPos) ? 1 : -1;
		
		float dampening = m_springDampenKa;
	    float strength = m_springKonstant2a * mag;

		float force = Mathf.Max((strength - dampening),0.0f) * direction ;

		return currPos + force;
	}
			
	/*****************************************************************/
	/** API TO CHANGE TARGETS ON THE FLY
	/*****************************************************************/
	public void ChangeTargets(Transform target, Rigidbody rb)
    {
		// rb must be the new target's body, because FixedFrame reads its position and velocity
		// every step.
		m_target = target;
		m_targetRigidBody = rb;
		m_hasTarget = true;
	}
}
