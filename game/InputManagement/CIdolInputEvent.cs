using UnityEngine;

namespace InputManagement
{
    /// <summary>
    /// Receives each normalized input event, as raw input hands them to the input manager.
    /// </summary>
    public delegate void InputEventDelegate(CIdolInputEvent inputEvent);

    /// <summary>
    /// One normalized input event: a screen position for pointer and zoom events, a world position
    /// for head events, a float value for head tilt.
    /// </summary>
    public class CIdolInputEvent
    {
        public InputEventType m_type;
        public Vector2 m_screenPosition;
        public Vector3 m_worldPosition;
        public bool m_bPressed;
        public float m_fFloatValue;

        public CIdolInputEvent(Vector2 screenPosition, Vector3 worldPosition, bool pressed, float floatValue, InputEventType type)
        {
            m_screenPosition = screenPosition;
            m_worldPosition = worldPosition;
            m_bPressed = pressed;
            m_fFloatValue = floatValue;
            m_type = type;
        }
    }
}
