/*
 * Gathers normalized events from CIdolRawInput and turns them into at most one pointer event per
 * Frame, plus any pending zoom, head and tilt events, delivered to listeners registered per event
 * type. InputReceived only records state: press and drag flags, positions and summed zoom deltas.
 * Frame dispatches that state and then calls the raw input's Frame, which feeds InputReceived
 * again, so pointer and zoom events reach listeners on the Frame after they were read. A single
 * instance lives in a static field between Create and Shutdown. When RespectUIInput is set, UI
 * fall-through handlers write m_eventAllowedByUI to gate left press and left release.
 */
using System.Collections.Generic;
using UnityEngine;
using InputManagement;

public class CIdolInputManager
{
    //struct to store input masking regions
    private struct SInputMaskRegion
    {
        public Vector2 m_lowerLeft;
        public Vector2 m_upperRight;
    }

    private static CIdolInputManager s_instance = null;
    public static CIdolInputManager Singleton
    {
        get
        {
            return s_instance;
        }
    }

    /// <summary>
    /// The instance is assigned before the raw input is built, because the raw input's constructor
    /// binds to this instance's InputReceived. A second call logs an error but still replaces the
    /// existing instance.
    /// </summary>
    public static void Create()
    {
        if (s_instance != null)
        {
            CIdolDebug.PrintError("Input manager is already created!");
        }

        s_instance = new CIdolInputManager();
        s_instance.m_rawInput = new CIdolRawInput(s_instance);
    }

    /// <summary>
    /// Drops the raw input reference and then the instance. Singleton returns null afterwards until
    /// Create is called again.
    /// </summary>
    public static void Shutdown()
    {
        if (s_instance != null)
        {
            s_instance.m_rawInput = null;
        }
        s_instance = null;
    }

    /// <summary>
    /// When true, left press and left release reach listeners only if their m_eventAllowedByUI flag
    /// was set since that type was last dispatched. Other event types ignore this setting. The
    /// constructor starts it as false.
    /// </summary>
    public bool RespectUIInput { get; set; }

    private bool m_bEnabled = true;

    /// <summary>
    /// Set by any press and cleared only after the matching release has been dispatched. Frame
    /// skips pointer handling while both flags are false.
    /// </summary>
    private bool m_bLInputActive;
    private bool m_bRInputActive;
    /// <summary>
    /// Indexed by InputEventType. The fall-through UI handlers set entries, DispatchEvents clears a
    /// type's entry after each dispatch of it, and a right release clears every entry.
    /// </summary>
    public bool[] m_eventAllowedByUI;
    private bool m_bLDragging;
    private bool m_bRDragging;
    private bool m_bLJustReleased;
    private bool m_bRJustReleased;
    private bool m_bLPress;
    private bool m_bRPress;
    private bool m_headTrack;
    private bool m_headTilt;
    private float m_tiltAngle;
    public Vector2 CurrentPos
    {
        get
        {
            return m_currentPos;
        }
    }
    private Vector2 m_currentPos = Vector2.zero;
    private Vector2 m_LreleasePos = Vector2.zero;
    private Vector2 m_RreleasePos = Vector2.zero;
    private Vector3 m_headPos = Vector3.zero;

    private bool m_depthTrack;
    private Vector3 m_depthPos = Vector3.zero;

    private List<SInputMaskRegion> m_inputMasks = new List<SInputMaskRegion>();

    private CIdolRawInput m_rawInput;
    /// <summary>
    /// Zoom deltas are summed over all events received between Frames, sent as one event, then
    /// reset to zero.
    /// </summary>
    private float m_zoomDelta;

    private float m_LeftZoomDelta;
    private float m_RightZoomDelta;

    // List of listeners
    private List<InputManagement.IdolInputEventListener>[] m_listeners;


    /// <summary>
    /// Writes the given value into the UI permission flag of every event type up to kCount.
    /// </summary>
    private void ClearUIAllowed(bool value)
    {
        for (int i = 0; i < (int)InputManagement.InputEventType.kCount; ++i)
        {
            m_eventAllowedByUI[i] = value;
        }
    }

    /// <summary>
    /// Enables the input manager.
    /// </summary>
    public void Enable()
    {
        // Frame still runs the raw input while the manager is disabled, so InputReceived keeps
        // recording presses, drags and positions. Clearing here discards that stale state. The
        // zoom sums are not part of ClearInput, so any gathered while disabled go out on the first
        // enabled Frame.
        m_bEnabled = true;
        ClearInput();
    }

    /// <summary>
    /// Disables the input manager.
    /// </summary>
    public void Disable()
    {
        m_bEnabled = false;
    }

    // This gets called from CIdolRawInput::Frame().
    // Called once per hardware event
    public void InputReceived(InputManagement.CIdolInputEvent inputEvent)
    {
        // Only records state; nothing reaches listeners until Frame. The raw input sends a left
        // press every frame the button is held, so the first press sets m_bLPress and each later
        // one while held turns on dragging. A button held for three raw frames gives press, drag,
        // drag. Right presses follow the same pattern.
        switch (inputEvent.m_type)
        {
            case InputManagement.InputEventType.kLPress:
                m_bLInputActive = true;
                if (!m_bLPress)
                {
                    m_bLPress = true;
                }
                else
                {
                    m_bLDragging = true;
                }
                m_currentPos = inputEvent.m_screenPosition;
                m_LreleasePos = Vector2.zero;
                break;
            // The raw input sends a release every frame the button is up, so this flag is set
            // again and again while idle. Frame dispatches it only after a press has made
            // m_bLInputActive true.
            case InputManagement.InputEventType.kLRelease:
                m_bLDragging = false;
                m_bLPress = false;
                m_currentPos = inputEvent.m_screenPosition;
                m_LreleasePos = inputEvent.m_screenPosition;
                m_bLJustReleased = true;

                break;
            case InputManagement.InputEventType.kRPress:
                m_bRInputActive = true;
                if (!m_bRPress)
                {
                    m_bRPress = true;
                }
                else
                {
                    m_bRDragging = true;
                }
                m_currentPos = inputEvent.m_screenPosition;
                m_RreleasePos = Vector2.zero;
                break;
            case InputManagement.InputEventType.kRRelease:
                m_bRDragging = false;
                m_bRPress = false;
                m_currentPos = inputEvent.m_screenPosition;
                m_RreleasePos = inputEvent.m_screenPosition;
                m_bRJustReleased = true;
                break;
            case InputManagement.InputEventType.kZoom:
                {
                    // Only x carries the zoom amount. Two pinch steps of 0.1 arriving in one
                    // interval sum to 0.2.
                    m_zoomDelta += inputEvent.m_screenPosition.x;
                    break;
                }
            case InputManagement.InputEventType.kHeadTrack:
                {
                    m_headTrack = true;
                    m_headPos = inputEvent.m_worldPosition;
                    break;
                }
            case InputManagement.InputEventType.kPullback:
                {
                    m_depthTrack = true;
                    m_depthPos = inputEvent.m_worldPosition;
                    break;
                }
            case InputManagement.InputEventType.kHeadTilt:
                {
                    m_headTilt = true;
                    m_tiltAngle = inputEvent.m_fFloatValue;
                    break;
                }
            case InputManagement.InputEventType.kZoomLeftSide:
                {
                    m_LeftZoomDelta += inputEvent.m_screenPosition.x;
                    break;
                }
            case InputManagement.InputEventType.kZoomRightSide:
                {
                    m_RightZoomDelta += inputEvent.m_screenPosition.x;
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Resets pointer, head, tilt and depth state. The zoom sums, listeners, masks and UI flags are
    /// left untouched.
    /// </summary>
    void ClearInput()
    {
        m_bLInputActive = false;
        m_bRInputActive = false;

        m_bLDragging = false;
        m_bRDragging = false;
        m_bLJustReleased = false;
        m_bRJustReleased = false;
        m_bLPress = false;
        m_bRPress = false;
        m_headTrack = false;
        m_headTilt = false;
        m_depthTrack = false;
        m_currentPos = Vector2.zero;
        m_LreleasePos = Vector2.zero;
        m_RreleasePos = Vector2.zero;
        m_headPos = Vector3.zero;
        m_depthPos = Vector3.zero;
    }

    #region Listeners
    /// <summary>
    /// Empties each type's listener list in place, so the lists stay non-null for later
    /// registration, and also resets input state.
    /// </summary>
    public void ClearListeners()
    {
        ClearInput();
        for (int i = 0; i < m_listeners.Length; i++)
        {
            m_listeners[i].Clear();
        }
    }

    /// <summary>
    /// Private, so instances come only from Create. Allocates one listener list and one UI flag for
    /// each event type up to kCount.
    /// </summary>
    private CIdolInputManager()
    {
        m_eventAllowedByUI = new bool[(int)InputManagement.InputEventType.kCount];
        m_listeners = new List<InputManagement.IdolInputEventListener>[(int)InputManagement.InputEventType.kCount];

        // init listener lists
        for (int i = 0; i < (int)InputManagement.InputEventType.kCount; ++i)
        {
            m_listeners[i] = new List<InputManagement.IdolInputEventListener>();
            m_eventAllowedByUI[i] = false;
        }

        ClearInput();
        RespectUIInput = false;
    }

    /// <summary>
    /// Zoom sums and head, pullback and tilt events go out before pointer handling. They are
    /// therefore delivered even on Frames that return early because no pointer is active or the
    /// position is masked.
    /// </summary>
    public void Frame()
    {
        if (m_bEnabled)
        {
            if (m_zoomDelta != 0.0f)
            {
                Vector2 pos;
                pos.x = m_zoomDelta;
                pos.y = 0.0f;
                DispatchEvents(InputManagement.InputEventType.kZoom, pos);
                m_zoomDelta = 0.0f;
            }

            if (m_LeftZoomDelta != 0.0f)
            {
                Vector2 pos;
                pos.x = m_LeftZoomDelta;
                pos.y = 0.0f;
                DispatchEvents(InputManagement.InputEventType.kZoomLeftSide, pos);
                m_LeftZoomDelta = 0.0f;
            }

            if (m_RightZoomDelta != 0.0f)
            {
                Vector2 pos;
                pos.x = m_RightZoomDelta;
                pos.y = 0.0f;
                DispatchEvents(InputManagement.InputEventType.kZoomRightSide, pos);
                m_RightZoomDelta = 0.0f;
            }

            if (m_headTrack)
            {
                DispatchEvents(InputManagement.InputEventType.kHeadTrack, m_headPos);
                m_headTrack = false;
            }

            if (m_depthTrack)
            {
                DispatchEvents(InputManagement.InputEventType.kPullback, m_depthPos);
                m_depthTrack = false;
            }

            if (m_headTilt)
            {
                DispatchEvents(InputManagement.InputEventType.kHeadTilt, m_tiltAngle);
                m_headTilt = false;
            }

            // returning here so that the raw input is reset and continue processing on pointer down events
            if (!m_bLInputActive && !m_bRInputActive)
            {
                m_rawInput.Frame();
                return;
            }

            // Mask bounds are inclusive on every side: with a mask from (0,0) to (100,50), a
            // position of (100,50) is masked. A masked position clears all pointer state, so a
            // drag that enters a mask is cut off and no release is dispatched for it.
            for (int i = 0; i < m_inputMasks.Count; ++i)
            {
                if (m_currentPos.x >= m_inputMasks[i].m_lowerLeft.x && m_currentPos.y >= m_inputMasks[i].m_lowerLeft.y &&
                    m_currentPos.x <= m_inputMasks[i].m_upperRight.x && m_currentPos.y <= m_inputMasks[i].m_upperRight.y)
                {
                    ClearInput();
                    m_rawInput.Frame();
                    return;//we're within a mask area, ignore input
                }
            }

            // The else-if chain sends at most one pointer event per Frame, in the order left drag,
            // right drag, left press, right press, left release, right release. While the left
            // button is held, a right-button event waits.
            if (m_bLDragging)
            {
                DispatchEvents(InputManagement.InputEventType.kLDrag, m_currentPos);
            }
            else if (m_bRDragging)
            {
                DispatchEvents(InputManagement.InputEventType.kRDrag, m_currentPos);
            }
            else if (m_bLPress)
            {
                DispatchEvents(InputManagement.InputEventType.kLPress, m_currentPos);
            }
            else if (m_bRPress)
            {
                DispatchEvents(InputManagement.InputEventType.kRPress, m_currentPos);
            }
            else if (m_bLJustReleased && m_bLInputActive)
            {
                // Clearing m_bLInputActive after the release keeps the repeating idle release
                // events from being dispatched again.
                DispatchEvents(InputManagement.InputEventType.kLRelease, m_LreleasePos);
                m_bLJustReleased = false;
                m_bLInputActive = false;
            }
            else if (m_bRJustReleased && m_bRInputActive)
            {
                DispatchEvents(InputManagement.InputEventType.kRRelease, m_RreleasePos);
                m_bRJustReleased = false;
                m_bRInputActive = false;
            }
        }
        // Runs even while disabled, so raw state and edge flags keep updating. The events it
        // reports are dispatched on the next Frame.
        m_rawInput.Frame();
    }

    /// <summary>
    /// Handle "other" input events (acceleration, gyroscope)
    /// Independent of Enable/Disable.
    /// </summary>
    public void FixedFrame()
    {
        m_rawInput.FixedFrame();
    }

    /// <summary>
    /// Overload for pointer and zoom events. With RespectUIInput on and no UI permission, only left
    /// press and left release are dropped; other types pass. After every ListenerCallback has run,
    /// the type's permission is cleared, so the UI must grant it again before the next left press
    /// or release goes out.
    /// </summary>
    void DispatchEvents(InputManagement.InputEventType type, Vector2 pos)
    {
        if (RespectUIInput && !m_eventAllowedByUI[(int)type])
        {
            if (type == InputManagement.InputEventType.kLPress || type == InputManagement.InputEventType.kLRelease)
            {
                return;
            }
        }

        if (m_listeners[(int)type] != null)
        {
            List<InputManagement.IdolInputEventListener> listeners = m_listeners[(int)type];
            for (int i = 0; i < listeners.Count; ++i)
            {
                listeners[i].ListenerCallback.Invoke(pos);
            }
        }
        m_eventAllowedByUI[(int)type] = false;
        if (type == InputManagement.InputEventType.kRRelease)
        {
            ClearUIAllowed(false);
        }
    }

    /// <summary>
    /// Accepts only head-track and pullback and calls HeadListener on each listener. The UI gate is
    /// not applied here, but the type's permission flag is still cleared.
    /// </summary>
    void DispatchEvents(InputManagement.InputEventType type, Vector3 worldPos)
    {
        if (type != InputManagement.InputEventType.kHeadTrack && type != InputManagement.InputEventType.kPullback) return;
        if (m_listeners[(int)type] != null)
        {
            List<InputManagement.IdolInputEventListener> listeners = m_listeners[(int)type];
            for (int i = 0; i < listeners.Count; ++i)
            {
                listeners[i].HeadListener.Invoke(worldPos);
            }
        }
        m_eventAllowedByUI[(int)type] = false;
    }

    /// <summary>
    /// Overload for tilt only: it passes the angle to each listener's FloatListener and clears the
    /// tilt permission flag.
    /// </summary>
    void DispatchEvents(InputManagement.InputEventType type, float floatValue)
    {
        if (type != InputManagement.InputEventType.kHeadTilt) return;
        if (m_listeners[(int)type] != null)
        {
            List<InputManagement.IdolInputEventListener> listeners = m_listeners[(int)type];
            for (int i = 0; i < listeners.Count; ++i)
            {
                listeners[i].FloatListener.Invoke(floatValue);
            }
        }
        m_eventAllowedByUI[(int)type] = false;
    }

    /// <summary>
    /// Registers an event listener for a certain input event.
    /// </summary>
    public void RegisterEventListener(InputManagement.IdolInputEventListener eventCallback)
    {
        if (m_listeners[(int)eventCallback.type] == null)
        {
            m_listeners[(int)eventCallback.type] = new List<InputManagement.IdolInputEventListener>();
        }
        // If a listener with the same listenerID and type is already registered, the call returns
        // without adding, so registering twice leaves one entry.
        foreach (InputManagement.IdolInputEventListener evt in m_listeners[(int)eventCallback.type])
        {
            if (eventCallback.listenerID == evt.listenerID && eventCallback.type == evt.type)
            {
                return;
            }
        }
        m_listeners[(int)eventCallback.type].Add(eventCallback);
    }

    /// <summary>
    /// Unregisters an event listener for a certain input event.
    /// </summary>
    public void UnregisterEventListener(string listenerID, InputManagement.InputEventType type)
    {
        if (m_listeners[(int)type] == null) return;
        // Returning right after Remove ends the foreach before the enumerator can see the changed
        // list, which would throw. Only the first matching entry is removed.
        foreach (InputManagement.IdolInputEventListener evt in m_listeners[(int)type])
        {
            if (listenerID == evt.listenerID && type == evt.type)
            {
                m_listeners[(int)type].Remove(evt);
                return;
            }
        }
    }

    /// <summary>
    /// Add a screen area to ignore input from
    /// </summary>
    public void AddInputMaskRegion(Vector2 lowerLeft, Vector2 upperRight)
    {
        // Masks are only appended. Overlapping or duplicate rectangles are allowed, and Frame
        // checks each one.
        SInputMaskRegion newMask = new SInputMaskRegion();
        newMask.m_lowerLeft = lowerLeft;
        newMask.m_upperRight = upperRight;

        m_inputMasks.Add(newMask);
    }
    #endregion
}
