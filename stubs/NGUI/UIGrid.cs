// Stand-in for NGUI's layout: UIGrid (children in fixed cells), UITable (children in rows and
// columns sized by their widgets) and UIScrollView (content that scrolls back to its start).
// Each lays out the active children of its object when Reposition is called or repositionNow set.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;

	void Start() { Reposition(); }
	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	/// <summary>The active children to lay out, in order.</summary>
	internal static List<Transform> Children(Transform parent)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in parent) if (t.gameObject.activeSelf) list.Add(t);
		return list;
	}

	/// <summary>Puts the i-th child in the i-th cell of one line, running right (down when vertical).</summary>
	public void Reposition()
	{
		List<Transform> list = Children(transform);
		for (int i = 0; i < list.Count; i++)
		{
			Vector3 p = list[i].localPosition;
			if (arrangement == Arrangement.Horizontal) { p.x = cellWidth * i; p.y = 0f; }
			else { p.x = 0f; p.y = -cellHeight * i; }
			list[i].localPosition = p;
		}
	}
}

public class UITable : MonoBehaviour
{
	/// <summary>Children in a row before the next row starts; 0 keeps all in one row.</summary>
	public int columns = 0;
	public bool repositionNow = false;

	/// <summary>The children laid out, in order.</summary>
	public List<Transform> children { get { return UIGrid.Children(transform); } }

	void Start() { Reposition(); }
	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	/// <summary>The rectangle the child's active widgets cover, in table units measured from the child's position.</summary>
	static Rect Bounds(Transform child)
	{
		bool any = false;
		float x0 = 0, y0 = 0, x1 = 0, y1 = 0;
		foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
		{
			Vector4 d = w.drawingDimensions;
			foreach (Vector3 corner in new[] { new Vector3(d.x, d.y), new Vector3(d.z, d.w) })
			{
				Vector3 p = Vector3.Scale(child.InverseTransformPoint(w.transform.TransformPoint(corner)), child.localScale);
				if (!any) { x0 = x1 = p.x; y0 = y1 = p.y; any = true; }
				x0 = Mathf.Min(x0, p.x); x1 = Mathf.Max(x1, p.x);
				y0 = Mathf.Min(y0, p.y); y1 = Mathf.Max(y1, p.y);
			}
		}
		return new Rect(x0, y0, x1 - x0, y1 - y0);
	}

	/// <summary>Lays the children out in a grid, rows running down, whose column widths and row heights fit the largest child in each.</summary>
	public void Reposition()
	{
		List<Transform> list = UIGrid.Children(transform);
		int n = list.Count;
		if (n == 0) return;
		int cols = columns > 0 ? columns : n;
		Rect[] bounds = new Rect[n];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[(n + cols - 1) / cols];
		for (int i = 0; i < n; i++)
		{
			bounds[i] = Bounds(list[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].width);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].height);
		}

		float y = 0f;
		for (int row = 0; row < rowHeight.Length; row++)
		{
			float x = 0f;
			for (int col = 0; col < cols && row * cols + col < n; col++)
			{
				int i = row * cols + col;
				Vector3 p = list[i].localPosition;
				p.x = x - bounds[i].xMin;
				p.y = -y - bounds[i].yMax;
				list[i].localPosition = p;
				x += colWidth[col];
			}
			y += rowHeight[row];
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	Vector3 mStartPosition;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	void Awake() { mStartPosition = transform.localPosition; }

	/// <summary>Scrolls the content back to where it started.</summary>
	public void ResetPosition() { transform.localPosition = mStartPosition; }
}
