// Stand-in for NGUI's UITexture: a widget showing a whole texture as one quad. Nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { if (mTexture != value) { mTexture = value; mChanged = true; } }
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (mTexture == null) return;
		Vector4 v = drawingDimensions;
		verts.Add(new Vector3(v.x, v.y));
		verts.Add(new Vector3(v.x, v.w));
		verts.Add(new Vector3(v.z, v.w));
		verts.Add(new Vector3(v.z, v.y));
		uvs.Add(new Vector2(0f, 0f));
		uvs.Add(new Vector2(0f, 1f));
		uvs.Add(new Vector2(1f, 1f));
		uvs.Add(new Vector2(1f, 0f));
		Color c = color;
		c.a = finalAlpha;
		for (int i = 0; i < 4; i++) cols.Add(c);
	}
}
