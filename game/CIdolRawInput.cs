/*
 * Reads Unity's touch, mouse and scroll state each Frame and the head-tracking wrapper each
 * FixedFrame. It wraps what it finds in CIdolInputEvent objects and passes them to the delegate
 * bound to CIdolInputManager.InputReceived at construction. Exactly two touches are treated as a
 * pinch that produces zoom events, and mouse handling is skipped for that frame. Otherwise each
 * button emits a press or a release event every frame and updates edge flags in the static arrays,
 * where index 0 is the left button and index 1 is the right button or a pinch.
 */
using UnityEngine;
using InputManagement;

#region CIdolRawInput
/// <summary>
/// Raw input maps actual input events to a normalized format
/// </summary>
public class CIdolRawInput
{
    public CIdolRawInput(CIdolInputManager inputManager)
    {
        // Binding here sends every event straight into the manager's state, so the manager must
        // exist before this constructor runs.
        m_delegate = inputManager.InputReceived;
        Input.multiTouchEnabled = true;
        // Head tracking starts here. If it fails, the wrapper keeps a zero handle and its Update
        // does nothing.
        m_headInput = new AmazonGameInput();
        m_headInput.Start();
    }

    static CIdolRawInput()
    {
        // Static, so the held and edge flags are shared by all instances. Each array has two
        // slots: left, and right or pinch.
        s_buttonPressed = new bool[2];
        s_buttonNewPress = new bool[2];
        s_buttonNewRelease = new bool[2];
    }

    /// <summary>
    /// Call once every frame.
    /// </summary>
    public void Frame()
    {
        // Reset new input state.. will be set in mouse button checks...
        s_buttonNewPress[0] = false;
        // New-press and new-release flags stay true for only one Frame after the change.
        s_buttonNewPress[1] = false;
        s_buttonNewRelease[0] = false;
        s_buttonNewRelease[1] = false;

        // Four touches show the debug console; five hide it and clear its log. These checks sit
        // outside the pinch test, so the mouse branch still runs on those frames.
        if (Input.touchCount == 4)
        {
            CIdolDebug.ShowDebugConsole(true);
        }

        if (Input.touchCount == 5)
        {
            CIdolDebug.ShowDebugConsole(false);
            DebugConsole.Instance.ClearLog();
        }

        // Touch events.

        if (Input.touchCount == 2)
        {
            // Get touches...
            Touch firstTouch = Input.GetTouch(0);
            Touch secondTouch = Input.GetTouch(1);

            float delta = 0;    // Indicates how far to zoom and in/out direction.

            // Update state...
            if (s_buttonPressed[1] == false)
            {
                // The start of a pinch marks slot 1 as newly pressed and resets the distance. Slot
                // 1 is shared with the right mouse button, and the mouse branch releases it on the
                // first frame without two touches.
                s_buttonNewPress[1] = true;
                m_lastPinchDistance = 0;
            }
            s_buttonPressed[1] = true;

            // Zoom is in progress!
            Vector2 midpoint = (firstTouch.position + secondTouch.position) * 0.5f;

            // Only the direction of change is used, not its size. Distances of 200, 180 and 180 on
            // successive frames give deltas of +0.1, -0.1 and then 0.
            float distance = Vector2.Distance(firstTouch.position, secondTouch.position);

            // m_lastPinchDistance is 0 as each pinch starts, so its first frame with the touches apart
            // gives +0.1.
            if (m_lastPinchDistance > distance)
            {
                delta = -0.1f;
            }
            else if (m_lastPinchDistance < distance)
            {
                delta = 0.1f;
            }

            m_lastPinchDistance = distance;

            Vector2 zoomPos = new Vector2();
            zoomPos.x = delta;
            zoomPos.y = 0.0f;

            // A kZoom event is sent on every pinch frame, even when delta is 0; the manager adds
            // zero and dispatches nothing for it.
            InputManagement.CIdolInputEvent pInputEvent = new InputManagement.CIdolInputEvent(zoomPos, Vector3.zero, false, 0.0f, InputManagement.InputEventType.kZoom);
            this.m_delegate(pInputEvent);

            // Screen.width / 2 is integer division, so on a 1025-pixel-wide screen the split falls
            // at x = 512. A midpoint exactly on the split counts as left.
            if (midpoint.x > Screen.width / 2)
            {
                pInputEvent = new InputManagement.CIdolInputEvent(zoomPos, Vector3.zero, false, 0.0f, InputManagement.InputEventType.kZoomRightSide);
                this.m_delegate(pInputEvent);
            }
            else
            {
                pInputEvent = new InputManagement.CIdolInputEvent(zoomPos, Vector3.zero, false, 0.0f, InputManagement.InputEventType.kZoomLeftSide);
                this.m_delegate(pInputEvent);
            }
        }
        else // Mouse events
        {
            // A press or release event goes out every frame, not just on change. The manager
            // relies on these repeats to tell a new press from a drag.
            if (Input.GetMouseButton(0))
            {
                CIdolInputEvent l_PressEvent = new CIdolInputEvent(Input.mousePosition, Vector3.zero, true, 0.0f, InputManagement.InputEventType.kLPress);
                this.m_delegate(l_PressEvent);
                if (!s_buttonPressed[0])
                {
                    s_buttonNewPress[0] = true;
                }
                s_buttonPressed[0] = true;

            }
            else if (!Input.GetMouseButton(0))
            {
                CIdolInputEvent l_RelEvent = new CIdolInputEvent(Input.mousePosition, Vector3.zero, false, 0.0f, InputManagement.InputEventType.kLRelease);
                this.m_delegate(l_RelEvent);

                // The edge flag is set only on the frame when the held flag goes from true to
                // false.
                if (s_buttonPressed[0])
                {
                    s_buttonNewRelease[0] = true;
                }
                s_buttonPressed[0] = false;
            }

            if (Input.GetMouseButton(1))
            {
                CIdolInputEvent r_PressEvent = new CIdolInputEvent(Input.mousePosition, Vector3.zero, true, 0.0f, InputManagement.InputEventType.kRPress);
                this.m_delegate(r_PressEvent);
                if (!s_buttonPressed[1])
                {
                    s_buttonNewPress[1] = true;
                }
                s_buttonPressed[1] = true;
            }
            else if (!Input.GetMouseButton(1))
            {
                CIdolInputEvent r_RelEvent = new CIdolInputEvent(Input.mousePosition, Vector3.zero, false, 0, InputManagement.InputEventType.kRRelease);
                this.m_delegate(r_RelEvent);
                if (s_buttonPressed[1])
                {
                    s_buttonNewRelease[1] = true;
                }
                s_buttonPressed[1] = false;
            }

            // mouse zoom, I'm thinking we only need in one direction
            if (Input.GetAxis("Mouse ScrollWheel") != 0.0f)
            {
                // The raw scroll axis value becomes the zoom delta, unlike the fixed 0.1 steps of
                // a pinch. The side event compares the pointer's x with half the screen width.
                float delta = Input.GetAxis("Mouse ScrollWheel");
                Vector2 pos;
                pos.x = delta;
                pos.y = 0.0f;
                CIdolInputEvent zoomEvent = new CIdolInputEvent(pos, Vector3.zero, false, 0.0f, InputManagement.InputEventType.kZoom);
                this.m_delegate(zoomEvent);

                if (Input.mousePosition.x > Screen.width / 2)
                {
                    zoomEvent = new CIdolInputEvent(pos, Vector3.zero, false, 0.0f, InputManagement.InputEventType.kZoomRightSide);
                    this.m_delegate(zoomEvent);
                }
                else
                {
                    zoomEvent = new CIdolInputEvent(pos, Vector3.zero, false, 0.0f, InputManagement.InputEventType.kZoomLeftSide);
                    this.m_delegate(zoomEvent);
                }
            }
        }
    }

    /// <summary>
    /// Call once every fixed frame.
    /// </summary>
    public void FixedFrame()
    {
        // While the device sees a face, its head position goes out as head-track and pull-back
        // events and its inclination as a head-tilt event.
        m_headInput.Update();
        if (m_headInput.m_bFace)
        {
            // The same position vector feeds both head-track and pullback. The manager stores them
            // separately and dispatches each once per Frame.
            Vector3 headPos = new Vector3(m_headInput.m_xHeadPosition, m_headInput.m_yHeadPosition, m_headInput.m_zHeadPosition);
            this.m_delegate(new CIdolInputEvent(Vector2.zero, headPos, false, 0.0f, InputManagement.InputEventType.kHeadTrack));
            this.m_delegate(new CIdolInputEvent(Vector2.zero, headPos, false, 0.0f, InputManagement.InputEventType.kPullback));
            this.m_delegate(new CIdolInputEvent(Vector2.zero, Vector3.zero, false, m_headInput.m_headAngle, InputManagement.InputEventType.kHeadTilt));
        }
    }

    public AmazonGameInput m_headInput;

    public static bool[] s_buttonPressed;
    public static bool[] s_buttonNewPress;
    public static bool[] s_buttonNewRelease;

    public InputManagement.InputEventDelegate m_delegate;

    /// <summary>
    /// Distance between the two touches on the previous pinch frame, in screen pixels; reset to 0
    /// when a pinch starts.
    /// </summary>
    public float m_lastPinchDistance;
}
#endregion
