/*
 * Flies a Unity camera freely on each fixed step and copies the resulting pose into the inherited
 * camera transform. Two on-screen joysticks drive it when both are set; otherwise WASD keys move
 * it and a right-mouse drag turns it. Init stores the joysticks and disables updating. Enable
 * needs UnityCamera set first, because it caches that camera's transform, which every movement
 * step then changes. OnGUI draws an Invert button, and holding it also pauses joystick rotation.
 */
using UnityEngine;

public class CFreeCamera : CCamera {
	private const float CAMERA_MOUSE_SENSITIVITY = 0.25f;
	public float speed = 20.0f;
	public float jumpSpeed = 8.0f;
	public float inAirMultiplier = 0.25f;
	
	public Vector2 rotationSpeed = new Vector2(1.0f, 1.0f);

	public CJoystick moveJoystick;
	public CJoystick rotateJoystick;
	
	public bool invertUpDown = true;
	private bool clickingButton;
	public bool activeCamera;
	/// <summary>
	/// The Unity camera's transform that input moves directly; it is cached by Enable.
	/// </summary>
	private Transform m_unityTransform;
	
	protected Camera m_camera;
	public Camera UnityCamera
	{
		set { m_camera = value; }
	}
	
	private Vector3 m_lastMouse = Vector3.zero;
	
	public CFreeCamera()
	{
		// Starts at the screen center, but pressing the right mouse button overwrites it before
		// any drag is measured.
		m_lastMouse = new Vector3(Screen.width/2.0f,Screen.height/2.0f,0.0f);
	}
	
	public void Init(CJoystick move, CJoystick rotate)
	{
		moveJoystick = move;
		rotateJoystick = rotate;
		Disable();
	}
	
	public void Enable()
	{
		if ( moveJoystick != null)
		    moveJoystick.Enable();
		if ( rotateJoystick != null)
		    rotateJoystick.Enable();
		
		m_updateable = true;
		
		m_unityTransform = m_camera.transform;
	}
	
	public void Disable()
	{
		if ( moveJoystick != null)
		    moveJoystick.Disable();
		if ( rotateJoystick != null)
		    rotateJoystick.Disable();

		m_updateable = false;
	}

	/*****************************************************************/
	/** FIXED FRAME
	/*****************************************************************/
	public override void FixedFrame(float deltaTime)
	{
		if (m_updateable )
		{				
			if ( moveJoystick != null && rotateJoystick != null )
			{
				FixedFrameGUI(deltaTime);
			}
			else
			{
				FixedFrameNonGUI(deltaTime);
			}
			
			m_transform.position = m_unityTransform.position;
			m_transform.rotation = m_unityTransform.rotation;
		}
	}
	
	/*****************************************************************/
	/** FIXED FRAME
	/*****************************************************************/
	private void FixedFrameGUI(float deltaTime)
	{
		Vector3 move;
		move = new Vector3(moveJoystick.position.x, 0, moveJoystick.position.y);
		move.y = 0;
		move.Normalize();

		Vector2 stickSize = new Vector2(Mathf.Abs(moveJoystick.position.x), Mathf.Abs(moveJoystick.position.y));
		// The direction is normalized, then scaled by the larger stick axis. A stick at (0.5, 0.2)
		// moves at 20 * 0.5 = 10 units per second.
		move = move * speed * (stickSize.x > stickSize.y ? stickSize.x : stickSize.y);
		move = move * deltaTime;
		
		m_unityTransform.Translate(move);
		
		if (!clickingButton)
		{
			Vector3 turn = (Vector3)rotateJoystick.position;
			turn.x = turn.x * rotationSpeed.x;
			turn.y = turn.y * rotationSpeed.y;

			// Yaw turns about world up so the horizon stays level, while pitch turns about the
			// camera's own x axis.
			m_unityTransform.Rotate(0, turn.x,0,Space.World);
			if ( invertUpDown )
			{
				m_unityTransform.Rotate(-1.0f * turn.y,0, 0);
			}
			else
			{
				m_unityTransform.Rotate(turn.y, 0, 0);
			}
		}
	}
	
	/*****************************************************************/
	/** FIXED FRAME
	/*****************************************************************/
	private void FixedFrameNonGUI(float deltaTime)
	{
		float forward = 0;
		if (Input.GetKey(KeyCode.W))
		{
			forward = 1.0f;
		}
		else if ( Input.GetKey(KeyCode.S))
		{
			forward = -1.0f;
		}
		
		float strafe = 0;
		if (Input.GetKey(KeyCode.A))
		{
			strafe = -1.0f;
		}
		else if ( Input.GetKey(KeyCode.D))
		{
			strafe = 1.0f;
		}
			
		Vector3 move = new Vector3(strafe,0 , forward);
		move.y = 0;
		move.Normalize();
		move = move * speed;
		move = move * deltaTime;
		m_unityTransform.Translate(move);
		
		if (Input.GetMouseButtonDown(1))
		{
			m_lastMouse = Input.mousePosition;
		}
		
		if (Input.GetMouseButton(1))
		{
			m_lastMouse = Input.mousePosition - m_lastMouse ;
			// Vertical mouse motion becomes pitch and horizontal becomes yaw. Dragging 40 pixels
			// right adds 10 degrees of yaw.
			m_lastMouse = new Vector3(-m_lastMouse.y * CAMERA_MOUSE_SENSITIVITY, m_lastMouse.x * CAMERA_MOUSE_SENSITIVITY, 0 );
			m_lastMouse = new Vector3(m_unityTransform.eulerAngles.x + m_lastMouse.x, m_unityTransform.eulerAngles.y + m_lastMouse.y, 0);
			m_unityTransform.eulerAngles = m_lastMouse;
			// Storing the current position makes the next step measure only new motion.
			m_lastMouse = Input.mousePosition;
		}
	}
	
	public void OnGUI()
	{
		if ( m_updateable && moveJoystick != null )
		{
			// clickingButton stays true while the button is held; invertUpDown flips only when the
			// left mouse button is released during that press.
			if ((clickingButton = GUI.RepeatButton (new Rect(Screen.width - 110,Screen.height - 55,50,50), "Invert")))
			{
				if (Input.GetMouseButtonUp(0))
				{
					invertUpDown = !invertUpDown;
				}		
			}
		}
	}
}
