using System;
using UnityEngine;

namespace InputManagement
{
    /// <summary>
    /// A listener registered with the input manager for one event type under an ID. Pointer and
    /// zoom events call ListenerCallback, head-track and pull-back events HeadListener, head tilt
    /// FloatListener.
    /// </summary>
    public class IdolInputEventListener
    {
        public string listenerID;
        public InputEventType type;
        public Action<Vector2> ListenerCallback;
        public Action<Vector3> HeadListener;
        public Action<float> FloatListener;
    }
}
