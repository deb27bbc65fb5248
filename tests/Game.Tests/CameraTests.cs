/*
 * Drives the camera manager and its controllers inside the test engine and checks what reaches the
 * Unity camera after each frame. Each test builds the scene with MakeScene, adds one or more
 * controllers to the manager, and steps time with Engine.Frame or Engine.Run. It then reads the
 * main camera's transform and settings. The manager copies only its active controller onto the
 * main camera, so assertions on m_main show which controller is in charge, while inactive
 * controllers can still be read directly.
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
	/// <summary>
	/// Set by MakeScene. xUnit builds a fresh test class for each test, so these never carry over
	/// from one test to the next.
	/// </summary>
	Camera m_main;
	CCameraManager m_manager;

	/// <summary>The scene's main camera, then the root object, which creates the camera manager.</summary>
	void MakeScene()
	{
		m_main = new GameObject("Main Camera").AddComponent<Camera>();
		MakeGlobals();
		m_manager = CCameraManager.Singleton;
	}

	/// <summary>
	/// Compares the distance between the two vectors, so one tolerance covers all three axes, and a
	/// failure shows both values.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " got " + actual);
	}

	[Fact]
	public void ManagerSwitchesCamerasAndCopiesTheActiveOneToUnity()
	{
		MakeScene();
		// The manager adopts the camera already in the scene rather than making its own, and
		// leaves the gui layer out of its culling mask.
		Assert.Same(m_main, m_manager.UnityCamera);
		Assert.Equal(0, m_main.cullingMask & (1 << LayerMask.NameToLayer("gui")));

		CFixedCamera a = new CFixedCamera(new Vector3(0, 5, -10), Vector3.forward, Vector3.up);
		CFixedCamera b = new CFixedCamera(new Vector3(1, 2, 3), Vector3.right, Vector3.up);
		b.ViewPortRect = new Rect(0, 0, 0.5f, 1);
		b.CullingMask = 3;
		b.Orthographic = true;
		b.OrthographicSize = 7;
		b.ClearFlags = CameraClearFlags.SolidColor;
		m_manager.AddCamera(a);
		m_manager.AddCamera(b);
		// The first controller added becomes the active one until ChangeCamera picks another.
		Assert.True(m_manager.IsActiveCamera(a));
		m_manager.ChangeCamera(b);
		// The field of view expected below is 66, not the 90 passed here, so the value does not go
		// straight through to the Unity camera.
		m_manager.ResetFOV(90, "Main Camera");
		Engine.Frame(0.02f);

		// Every setting of b, now the active controller, shows up on the Unity camera after one
		// frame: pose, viewport rect, culling mask, projection and clear flags.
		Near(new Vector3(1, 2, 3), m_main.transform.position);
		Near(Vector3.right, m_main.transform.forward);
		Assert.Equal(new Rect(0, 0, 0.5f, 1), m_main.rect);
		Assert.Equal(3, m_main.cullingMask);
		Assert.True(m_main.isOrthoGraphic);
		Assert.Equal(7, m_main.orthographicSize);
		Assert.Equal(CameraClearFlags.SolidColor, m_main.clearFlags);
		Assert.Equal(66, m_main.fieldOfView, 3);

		// Removing the active controller hands control back to the one that remains, which
		// GetCamera also finds by type.
		m_manager.RemoveCamera(b);
		Assert.True(m_manager.IsActiveCamera(a));
		Assert.Same(a, m_manager.GetCamera(typeof(CFixedCamera)));

		// NewActiveCamera builds a separate GameObject under the given name, reachable through
		// GetCameraObject, with depth -5 and, from 45, a field of view of 57.
		GameObject overview = m_manager.NewActiveCamera(new CFixedCamera(Vector3.zero, Vector3.forward, Vector3.up), "ShipOverview", 45);
		Assert.Same(overview, m_manager.GetCameraObject("ShipOverview"));
		Assert.Equal(-5, overview.camera.depth);
		Assert.Equal(57, overview.camera.fieldOfView, 3);

		// A slot left without a camera is passed over.
		m_manager.RemoveCamera(m_manager.GetCamera(typeof(CFixedCamera), "ShipOverview"));
		// The test only requires this step to finish without throwing.
		m_manager.FixedFrame(0.02f);
	}

	[Fact]
	public void DefaultCameraRectCoversTheScreen()
	{
		MakeScene();
		// No ViewPortRect is set here, yet the rect spans the whole screen, so the viewport centre
		// at depth 10 maps to 10 units ahead of a camera at the origin.
		m_manager.AddCamera(new CFixedCamera(Vector3.zero, Vector3.forward, Vector3.up));
		Engine.Frame(0.02f);
		// The middle of the screen lies straight ahead of the camera.
		Near(new Vector3(0, 0, 10), m_main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 10)));
	}

	[Fact]
	public void FixedCameraHoldsWhileFixedFollowCameraReAims()
	{
		MakeScene();
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(0, 0, 10);
		CFixedCamera still = new CFixedCamera(new Vector3(0, 0, -5), Vector3.forward, Vector3.up);
		CFixedFollowCamera follow = new CFixedFollowCamera(Vector3.zero, target);
		m_manager.AddCamera(still);
		m_manager.AddCamera(follow);

		// The target moves before the first frame, so the still camera has to ignore it while the
		// follow camera turns toward (10, 0, 0).
		target.position = new Vector3(10, 0, 0);
		Engine.Frame(0.02f);
		Near(new Vector3(0, 0, -5), m_main.transform.position);
		Near(Vector3.forward, m_main.transform.forward);
		// The inactive follow camera still updates its own Forward, pointing from the origin at
		// the target, while the Unity camera stays on the still controller.
		Near(Vector3.right, follow.Forward);

		// After the switch, m_main takes the follow camera's position at the origin and its
		// rightward aim on the next frame.
		m_manager.ChangeCamera(follow);
		Engine.Frame(0.02f);
		Near(Vector3.zero, m_main.transform.position);
		Near(Vector3.right, m_main.transform.forward);
	}

	/// <summary>
	/// Sets up a chase camera on a rigidbody ship at the origin, starting from a physics body at
	/// (-3, 1, 0). The ship is handed back so that tests can move it.
	/// </summary>
	CFollowCamera MakeFollowCamera(out Rigidbody ship)
	{
		MakeScene();
		ship = new GameObject("Ship").AddComponent<Rigidbody>();
		GameObject body = new GameObject("CameraBody");
		body.AddComponent<Rigidbody>();
		body.transform.position = new Vector3(-3, 1, 0);
		CFollowCamera follow = new CFollowCamera(ship.transform, m_main.transform, body.transform.position, body, ship);
		m_manager.AddCamera(follow);
		return follow;
	}

	[Fact]
	public void FollowCameraSettlesBehindAndAboveAMovingTarget()
	{
		Rigidbody ship;
		CFollowCamera follow = MakeFollowCamera(out ship);
		// With the ship moving 1 unit per second along z for 40 seconds, the camera must trail it
		// 3 to 3.5 behind, about 1 above and centred on x, aimed within 2 degrees at the point 1
		// above the ship.
		ship.velocity = new Vector3(0, 0, 1);
		Engine.Run(40, 0.02f);

		Vector3 offset = m_main.transform.position - ship.transform.position;
		Assert.InRange(offset.z, -3.5f, -3f);
		Assert.InRange(offset.y, 0.9f, 1.1f);
		Assert.InRange(offset.x, -0.1f, 0.1f);
		Vector3 look = (ship.transform.position + Vector3.up - m_main.transform.position).normalized;
		Assert.True(Vector3.Angle(look, m_main.transform.forward) < 2f);
	}

	[Fact]
	public void FollowCameraRisesOverShellAndLeansToItsTether()
	{
		Rigidbody ship;
		CFollowCamera follow = MakeFollowCamera(out ship);
		// After one frame at rest, the camera is still at the body's start position.
		Engine.Frame(0.02f);
		Near(new Vector3(-3, 1, 0), m_main.transform.position);

		// With the tether on, one 0.02 s frame moves the camera 0.7 of the 10 units toward the
		// tether point along z. Turning it off before the wall test keeps it from pulling.
		follow.SetTetherPosition(true, new Vector3(-3, 1, 10));
		Engine.Frame(0.02f);
		Near(new Vector3(-3, 1, 0.7f), m_main.transform.position, 0.01f);
		follow.SetTetherPosition(false, Vector3.zero);

		// A thin box on the Shell layer stands between the ship and the camera, spanning z -2 to 2
		// and y -0.1 to 1.1. Within a second the camera must climb above y 2.
		GameObject wall = new GameObject("Wall");
		wall.layer = LayerMask.NameToLayer("Shell");
		wall.AddComponent<BoxCollider>().size = new Vector3(0.2f, 1.2f, 4);
		wall.transform.position = new Vector3(-1.5f, 0.5f, 0);
		Engine.Run(1, 0.02f);
		Assert.True(m_main.transform.position.y > 2, "camera at " + m_main.transform.position);
	}

	[Fact]
	public void FreeCameraMovesByKeysAndTurnsByRightDrag()
	{
		MakeScene();
		CFreeCamera free = new CFreeCamera();
		free.UnityCamera = m_main;
		free.Init(null, null);
		free.Enable();
		m_manager.AddCamera(free);

		// Holding W for one second moves the camera 20 units along z, the direction it faces at
		// the start.
		Engine.SetKey(KeyCode.W, true);
		Engine.Run(1, 0.02f);
		Engine.SetKey(KeyCode.W, false);
		Near(new Vector3(0, 0, 20), m_main.transform.position, 0.01f);

		// A right-button drag of 40 pixels right and 20 pixels down over one frame turns the
		// camera to pitch 5 and yaw 10 degrees.
		Engine.SetMousePosition(new Vector3(100, 100, 0));
		Engine.SetMouseButton(1, true);
		Engine.Frame(0.02f);
		Engine.SetMousePosition(new Vector3(140, 80, 0));
		Engine.Frame(0.02f);
		Near(new Vector3(5, 10, 0), m_main.transform.eulerAngles, 0.01f);
	}

	[Fact]
	public void FreeCameraFollowsItsJoysticks()
	{
		MakeScene();
		CJoystick move = new GameObject("Move").AddComponent<CJoystick>();
		CJoystick turn = new GameObject("Turn").AddComponent<CJoystick>();
		// The turn stick's zone is the 200-pixel square at the right-hand bottom corner, so the
		// touch at Screen.width - 50 falls inside it.
		turn.m_zone = new Rect(Screen.width - 200, 0, 200, 200);
		CFreeCamera free = new CFreeCamera();
		free.UnityCamera = m_main;
		free.Init(move, turn);
		free.Enable();
		m_manager.AddCamera(free);

		Engine.SetTouches(new Touch { position = new Vector2(150, 100), phase = TouchPhase.Moved },
			new Touch { position = new Vector2(Screen.width - 50, 100), phase = TouchPhase.Moved });
		Engine.Run(1, 0.02f);
		// The sticks are read in Update, so the first fixed step of the run still saw them at rest.
		Assert.Equal(24.5f, m_main.transform.eulerAngles.y, 2);
		// After a second with both sticks held, the camera has yawed 24.5 degrees and moved 9.5 to
		// 9.8 units from the origin, ending at positive x as it turns.
		Assert.InRange(m_main.transform.position.magnitude, 9.5f, 9.8f);
		Assert.True(m_main.transform.position.x > 0);
	}

	[Fact]
	public void CameraAnimationDrivesItsControllerWhilePlayingThenCallsBack()
	{
		MakeScene();
		CFixedCamera controller = new CFixedCamera(Vector3.zero, Vector3.forward, Vector3.up);
		m_manager.AddCamera(controller);
		GameObject mover = new GameObject("Mover");
		Animation anim = mover.AddComponent<Animation>();
		anim.AddClip(new AnimationClip { length = 1 }, "Swoop");
		CCameraAnimation camAnim = new GameObject("CameraAnimation").AddComponent<CCameraAnimation>();
		// While the clip plays, the moving object's pose is carried onto this controller, and the
		// manager then passes that pose to m_main.
		camAnim.m_controllerToAnimate = controller;
		camAnim.m_animation = anim;
		camAnim.m_movingObject = mover;
		int calls = 0;
		camAnim.StartAnim("Swoop", PlayMode.StopAll, () => calls++);

		mover.transform.position = new Vector3(1, 2, 3);
		mover.transform.rotation = Quaternion.Euler(0, 90, 0);
		// Two frames after the mover is placed, the main camera stands at the mover's position and
		// faces along its rotated forward.
		Engine.Frame(0.02f);
		Engine.Frame(0.02f);
		Near(new Vector3(1, 2, 3), m_main.transform.position);
		Near(Vector3.right, m_main.transform.forward);

		// The callback has not run by 0.9 s and has run once by 1.0 s, the clip's length.
		Engine.Run(0.9f, 0.02f);
		Assert.Equal(0, calls);
		Engine.Run(0.1f, 0.02f);
		Assert.Equal(1, calls);
		// Once the clip has finished, the controller keeps its last pose and no longer follows the
		// mover.
		mover.transform.position = new Vector3(9, 9, 9);
		Engine.Frame(0.02f);
		Near(new Vector3(1, 2, 3), controller.Position);

		// Started again halfway, only the second start calls back, a clip's length after it.
		camAnim.StartAnim("Swoop", PlayMode.StopAll, () => calls++);
		Engine.Run(0.5f, 0.02f);
		camAnim.StartAnim("Swoop", PlayMode.StopAll, () => calls += 10);
		// At 0.6 s after the restart nothing has run. By 1.1 s only the +10 callback has run,
		// which takes calls from 1 to 11.
		Engine.Run(0.6f, 0.02f);
		Assert.Equal(1, calls);
		Engine.Run(0.5f, 0.02f);
		Assert.Equal(11, calls);
	}
}
