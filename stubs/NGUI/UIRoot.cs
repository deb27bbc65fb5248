// Stand-in for NGUI's UIRoot, UICamera and UIAnchor. UIRoot scales the UI so that one unit is one
// virtual pixel of its active height; UIAnchor places its object at a side of the screen; UICamera
// is where events reach the UI: the host and tests deliver them by message, as NGUI does.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// <summary>The screen's height in UI units.</summary>
	public int activeHeight
	{
		get
		{
			bool mobile = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
			if (scalingStyle == Scaling.FixedSize || (scalingStyle == Scaling.FixedSizeOnMobiles && mobile)) return manualHeight;
			return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
		}
	}

	/// <summary>UI units per screen pixel.</summary>
	public float pixelSizeAdjustment { get { return (float)activeHeight / Screen.height; } }

	/// <summary>The pixel size adjustment of the root above the object, or 1 without one.</summary>
	public static float GetPixelSizeAdjustment(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			UIRoot root = t.GetComponent<UIRoot>();
			if (root != null) return root.pixelSizeAdjustment;
		}
		return 1f;
	}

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
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;
	/// <summary>An offset in fractions of the screen.</summary>
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;
	/// <summary>Anchors once, then switches itself off.</summary>
	public bool runOnlyOnce = true;

	void Update()
	{
		float fx = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? -0.5f
			: side == Side.BottomRight || side == Side.Right || side == Side.TopRight ? 0.5f : 0f;
		float fy = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? -0.5f
			: side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 0.5f : 0f;
		float adjust = UIRoot.GetPixelSizeAdjustment(gameObject);
		Vector3 p = new Vector3(((fx + relativeOffset.x) * Screen.width + pixelOffset.x) * adjust,
			((fy + relativeOffset.y) * Screen.height + pixelOffset.y) * adjust);

		UIRoot root = null;
		for (Transform t = transform.parent; t != null && root == null; t = t.parent) root = t.GetComponent<UIRoot>();
		if (root != null)
		{
			Vector3 world = root.transform.TransformPoint(p);
			world.z = transform.position.z;
			transform.position = world;
		}
		else transform.localPosition = new Vector3(p.x, p.y, transform.localPosition.z);
		if (runOnlyOnce) enabled = false;
	}
}
