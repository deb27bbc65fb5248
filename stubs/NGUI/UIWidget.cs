// Stand-in for NGUI's UIRect, UIWidget, UIPanel and UIDrawCall: rectangles with size, pivot, depth,
// colour and alpha. Nothing is drawn; each widget fills its own geometry (vertices, UVs, colours) at
// the end of a frame in which it changed, which is where a draw call would pick it up.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public Transform cachedTransform { get { return transform; } }
	public abstract float alpha { get; set; }
}

/// <summary>A widget's filled geometry: one quad is four vertices, UVs and colours.</summary>
public class UIGeometry
{
	public BetterList<Vector3> verts = new BetterList<Vector3>();
	public BetterList<Vector2> uvs = new BetterList<Vector2>();
	public BetterList<Color32> cols = new BetterList<Color32>();
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	/// <summary>Set when the geometry must be filled again.</summary>
	protected bool mChanged = true;

	public UIGeometry geometry { get; } = new UIGeometry();

	public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; mChanged = true; } } }
	public override float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
	/// <summary>The widget's alpha times its panel's.</summary>
	public float finalAlpha { get { UIPanel p = panel; return p != null ? mColor.a * p.alpha : mColor.a; } }
	public Pivot pivot { get { return mPivot; } set { if (mPivot != value) { mPivot = value; mChanged = true; } } }
	public int width { get { return mWidth; } set { if (mWidth != value) { mWidth = value; mChanged = true; } } }
	public int height { get { return mHeight; } set { if (mHeight != value) { mHeight = value; mChanged = true; } } }
	public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; mChanged = true; } } }

	/// <summary>The nearest panel on this object or above it.</summary>
	public UIPanel panel
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null) return p;
			}
			return null;
		}
	}

	/// <summary>The order in which widgets take touches and draw: the panel's depth counts a thousand widget depths.</summary>
	public int raycastDepth { get { UIPanel p = panel; return p != null ? p.depth * 1000 + mDepth : mDepth; } }

	/// <summary>The pivot as fractions of the size: (0,0) bottom left, (1,1) top right.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int i = (int)mPivot;
			return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
		}
	}

	/// <summary>The drawn rectangle in local units, as (left, bottom, right, top).</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	public virtual Texture mainTexture { get { return null; } set { } }
	public virtual void MakePixelPerfect() { }
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }
	protected virtual void OnUpdate() { }

	/// <summary>The panel's pass at the end of the frame: update, then fill again if anything changed.</summary>
	void LateUpdate()
	{
		OnUpdate();
		if (!mChanged) return;
		mChanged = false;
		geometry.verts.Clear();
		geometry.uvs.Clear();
		geometry.cols.Clear();
		OnFill(geometry.verts, geometry.uvs, geometry.cols);
	}
}

public class UIDrawCall
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
}
