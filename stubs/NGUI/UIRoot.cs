// Stand-in for NGUI's UIRoot, UICamera and UIAnchor. UIRoot scales the UI so that one unit is one
// screen pixel (NGUI's pixel-perfect style); UIAnchor places its object at the screen's centre once; UICamera
// is where events reach the UI: the host and tests deliver them by message, as NGUI does.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	/// <summary>The screen's height in UI units.</summary>
	public int activeHeight { get { return Screen.height; } }

	/// <summary>UI units per screen pixel under any root: 1, as the root is pixel-perfect.</summary>
	public static float GetPixelSizeAdjustment(GameObject go) { return 1f; }

	void Update()
	{
		float s = 2f / activeHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}

public class UICamera : MonoBehaviour
{
	/// <summary>Sends an event (OnClick, OnPress, OnDrag, OnDrop...) to an active object's components, as the UI camera does for the object under a touch.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIAnchor : MonoBehaviour
{
	/// <summary>Anchors once at the centre of the screen, then switches itself off.</summary>
	void Update()
	{
		UIRoot root = null;
		for (Transform t = transform.parent; t != null && root == null; t = t.parent) root = t.GetComponent<UIRoot>();
		if (root != null)
		{
			Vector3 world = root.transform.position;
			world.z = transform.position.z;
			transform.position = world;
		}
		else transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z);
		enabled = false;
	}
}
