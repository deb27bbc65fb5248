// Stand-in for UnityEngine.GUI, Unity's immediate-mode GUI: controls answer from the mouse state and draw nothing.
namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>True while the left button is held over the control (GUI space: y down from the top), and in the frame it is let go there.</summary>
		public static bool RepeatButton(Rect position, string text)
		{
			Vector2 p = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			return (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) && position.Contains(p);
		}
	}
}
