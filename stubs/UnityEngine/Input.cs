// Stand-in for UnityEngine.Input: the device state that the host sets through Engine's input members.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, A = 97, D = 100, S = 115, W = 119 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static bool[] s_mouse = new bool[3], s_mouseLast = new bool[3];
		internal static List<Touch> s_touches = new List<Touch>();
		internal static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		internal static Dictionary<string, float> s_axes = new Dictionary<string, float>();

		public static Vector3 mousePosition;
		public static bool multiTouchEnabled = true;

		public static bool GetMouseButton(int button) { return s_mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return s_mouse[button] && !s_mouseLast[button]; }
		public static bool GetMouseButtonUp(int button) { return !s_mouse[button] && s_mouseLast[button]; }
		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		/// <summary>
		/// An axis that was never set gives 0 in this stub, unlike Unity, which throws an
		/// ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return s_axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static int touchCount { get { return s_touches.Count; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
	}
}
