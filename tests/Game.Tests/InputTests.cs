/*
 * These tests cover the input manager's event delivery. Each test registers listeners for chosen
 * event types, sets mouse, touch, axis or head-tracking state through the Engine test helpers, and
 * steps frames. Listeners append "type x,y" strings to m_events, so each asserted array shows both
 * which events fired and their order. Raw input reaches listeners a frame after it is read, so
 * tests often step extra frames before asserting.
 */
using System.Collections.Generic;
using InputManagement;
using UnityEngine;
using Xunit;

public class InputTests : GameTest
{
	/// <summary>
	/// Shared by every listener; it starts empty in each test because xUnit makes a new instance
	/// for every test.
	/// </summary>
	List<string> m_events = new List<string>();

	/// <summary>Makes the root object, runs its first frame and listens for the given types.</summary>
	CIdolInputManager Listen(params InputEventType[] types)
	{
		MakeGlobals();
		Engine.Frame(0.02f);
		CIdolInputManager input = CIdolInputManager.Singleton;
		foreach (InputEventType t in types)
		{
			// Each closure keeps its own copy, so the recorded string names the type its listener
			// was registered for.
			InputEventType type = t;
			input.RegisterEventListener(new IdolInputEventListener
			{
				listenerID = "test", type = type,
				ListenerCallback = p => m_events.Add(type + " " + p.x + "," + p.y),
				HeadListener = p => m_events.Add(type + " " + p.x + "," + p.y + "," + p.z),
				FloatListener = f => m_events.Add(type + " " + f)
			});
		}
		return input;
	}

	/// <summary>
	/// Sets the position before the button, so one frame sees both.
	/// </summary>
	static void Mouse(bool held, float x, float y)
	{
		Engine.SetMousePosition(new Vector3(x, y, 0));
		Engine.SetMouseButton(0, held);
		Engine.Frame(0.02f);
	}

	static Touch At(float x, float y) { return new Touch { position = new Vector2(x, y) }; }

	[Fact]
	public void MouseAndTouchPressDragReleaseReachListenersAFrameLater()
	{
		Listen(InputEventType.kLPress, InputEventType.kLDrag, InputEventType.kLRelease);
		Mouse(true, 100, 50);
		// Nothing has arrived by the end of the press frame, because delivery lags by a frame.
		Assert.Empty(m_events);
		Mouse(true, 120, 60);
		Mouse(false, 120, 60);
		// The release flag lasts one frame: it is set when the button goes up and cleared on the
		// next frame.
		Assert.True(CIdolRawInput.s_buttonNewRelease[0]);
		Engine.Frame(0.02f);
		Assert.False(CIdolRawInput.s_buttonNewRelease[0]);
		Assert.Equal(new[] { "kLPress 100,50", "kLDrag 120,60", "kLRelease 120,60" }, m_events.ToArray());

		m_events.Clear();
		// A touch acts as the left button. Held over a second frame it drags at the same point,
		// and lifting it releases.
		Engine.SetTouches(At(300, 200));
		Engine.Frame(0.02f);
		Engine.Frame(0.02f);
		Engine.SetTouches();
		Engine.Frame(0.02f);
		Engine.Frame(0.02f);
		Assert.Equal(new[] { "kLPress 300,200", "kLDrag 300,200", "kLRelease 300,200" }, m_events.ToArray());
	}

	[Fact]
	public void UnregisteredDisabledAndMaskedGetNothing()
	{
		CIdolInputManager input = Listen(InputEventType.kLPress, InputEventType.kRPress);
		input.UnregisterEventListener("test", InputEventType.kLPress);
		// The mask covers 0..50, so the right press at 20,20 is dropped, and the left press
		// listener has been removed.
		input.AddInputMaskRegion(new Vector2(0, 0), new Vector2(50, 50));
		Engine.SetMouseButton(1, true);
		Mouse(true, 20, 20);
		Engine.Frame(0.02f);
		Engine.SetMouseButton(1, false);
		Mouse(true, 80, 80);
		Engine.Frame(0.02f);
		Mouse(false, 80, 80);
		Engine.Frame(0.02f);
		Assert.Empty(m_events);

		input.Disable();
		Engine.SetMouseButton(1, true);
		Engine.Frame(0.02f);
		Engine.Frame(0.02f);
		Assert.Empty(m_events);
		// A right button held through the disable is reported as a press once input is enabled
		// again.
		input.Enable();
		Engine.Frame(0.02f);
		Engine.Frame(0.02f);
		Assert.Equal(new[] { "kRPress 80,80" }, m_events.ToArray());
	}

	[Fact]
	public void UIInputDropsPressesUnlessFallthroughLetsThemThrough()
	{
		CIdolInputManager input = Listen(InputEventType.kLPress, InputEventType.kLRelease);
		// With UI input respected, presses are dropped unless a fallthrough object passes them on.
		input.RespectUIInput = true;
		GameObject backdrop = new GameObject("Backdrop");
		backdrop.AddComponent<CFallthroughInput>();
		Mouse(true, 10, 10);
		Mouse(false, 10, 10);
		Engine.Frame(0.02f);
		Assert.Empty(m_events);

		Engine.SetMouseButton(0, true);
		// The fallthrough messages let this press and the release below reach listeners.
		backdrop.SendMessage("OnFallthroughPress");
		Engine.Frame(0.02f);
		Mouse(false, 10, 10);
		backdrop.SendMessage("OnFallthroughRelease");
		Engine.Frame(0.02f);
		Assert.Equal(new[] { "kLPress 10,10", "kLRelease 10,10" }, m_events.ToArray());
	}

	[Fact]
	public void ScrollWheelAndPinchZoom()
	{
		Listen(InputEventType.kZoom, InputEventType.kZoomLeftSide, InputEventType.kZoomRightSide);
		// At x 900 the scroll also fires kZoomRightSide.
		Engine.SetMousePosition(new Vector3(900, 100, 0));
		Engine.SetAxis("Mouse ScrollWheel", 0.5f);
		Engine.Frame(0.02f);
		Engine.SetAxis("Mouse ScrollWheel", 0f);
		Engine.Frame(0.02f);
		Assert.Equal(new[] { "kZoom 0.5,0", "kZoomRightSide 0.5,0" }, m_events.ToArray());

		m_events.Clear();
		// The two touches close from 200 apart to 100 apart, giving +0.1 on the first frame and
		// -0.1 as they close, each with kZoomLeftSide.
		Engine.SetTouches(At(100, 100), At(300, 100));
		Engine.Frame(0.02f);
		Engine.SetTouches(At(150, 100), At(250, 100));
		Engine.Frame(0.02f);
		Engine.Frame(0.02f);
		Assert.Equal(new[] { "kZoom 0.1,0", "kZoomLeftSide 0.1,0", "kZoom -0.1,0", "kZoomLeftSide -0.1,0" }, m_events.ToArray());

		// A second pinch, closer than where the first ended, starts as the first did.
		m_events.Clear();
		Engine.SetTouches();
		Engine.Frame(0.02f);
		Engine.SetTouches(At(140, 100), At(160, 100));
		Engine.Frame(0.02f);
		Engine.Frame(0.02f);
		Assert.Equal(new[] { "kZoom 0.1,0", "kZoomLeftSide 0.1,0" }, m_events.ToArray());
	}

	[Fact]
	public void FourTouchesShowDebugConsoleFiveHideAndClearIt()
	{
		Listen();
		CIdolDebug.PrintConsole("hello");
		// Four touches show the console holding the printed line, and five hide it and clear its
		// log.
		Engine.SetTouches(At(1, 1), At(2, 2), At(3, 3), At(4, 4));
		Engine.Frame(0.02f);
		Assert.True(DebugConsole.Instance.m_visible);
		Assert.Contains("hello", DebugConsole.Instance.m_log);

		Engine.SetTouches(At(1, 1), At(2, 2), At(3, 3), At(4, 4), At(5, 5));
		Engine.Frame(0.02f);
		Assert.False(DebugConsole.Instance.m_visible);
		Assert.Empty(DebugConsole.Instance.m_log);
	}

	[Fact]
	public void HeadTrackingReachesDeviceAndHeadListeners()
	{
		// The device's Update gives fixed head values. Vibrate(60) moves x by 4000 for one update,
		// and the next update puts it back to 10000.
		AmazonGameInput device = new AmazonGameInput();
		Assert.True(device.Start());
		device.Update();
		Assert.True(device.m_bFace);
		Assert.Equal(new[] { 10000f, -20000f, 250000f, 5f }, new[] { device.m_xHeadPosition, device.m_yHeadPosition, device.m_zHeadPosition, device.m_headAngle });
		device.Vibrate(60);
		device.Update();
		float shaken = device.m_xHeadPosition;
		device.Update();
		Assert.Equal(4000f, System.Math.Abs(shaken - device.m_xHeadPosition));
		device.Update();
		Assert.Equal(10000f, device.m_xHeadPosition);

		Listen(InputEventType.kHeadTrack, InputEventType.kPullback, InputEventType.kHeadTilt);
		Engine.Frame(0.02f);
		Assert.Equal(new[] { "kHeadTrack 10000,-20000,250000", "kPullback 10000,-20000,250000", "kHeadTilt 5" }, m_events.ToArray());

		// Once tracking stops, a frame brings no head events.
		device.StopHeadTracking();
		m_events.Clear();
		Engine.Frame(0.02f);
		Assert.Empty(m_events);
	}
}
