// Stand-in for NGUI's UISprite, UISpriteData and UIAtlas: an atlas is a texture with named pixel
// rectangles; a sprite shows one of them, filling one quad with its UVs (slicing and tiling are
// kept as a setting and drawn as a plain quad).
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
	public Texture texture;
	public bool premultipliedAlpha = false;
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		return spriteList.Find(s => s.name == name);
	}
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] Type mType = Type.Simple;
	/// <summary>The atlas entry for spriteName, looked up when first needed.</summary>
	protected UISpriteData mSprite;
	protected Rect mOuterUV, mInnerUV;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; mSprite = null; mChanged = true; GetAtlasSprite(); } }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { if (mSpriteName != value) { mSpriteName = value; mSprite = null; mChanged = true; GetAtlasSprite(); } }
	}

	public Type type { get { return mType; } set { if (mType != value) { mType = value; mChanged = true; } } }

	public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } }

	/// <summary>The atlas entry for spriteName, or null when the atlas has none.</summary>
	public UISpriteData GetAtlasSprite()
	{
		if (mSprite == null && mAtlas != null) mSprite = mAtlas.GetSprite(mSpriteName);
		return mSprite;
	}

	public void SetAtlasSprite(UISpriteData sp)
	{
		mSprite = sp;
		mSpriteName = sp != null ? sp.name : null;
		mChanged = true;
	}

	/// <summary>Sizes the widget to the sprite's pixels and padding.</summary>
	public override void MakePixelPerfect()
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		width = sp.width + sp.paddingLeft + sp.paddingRight;
		height = sp.height + sp.paddingTop + sp.paddingBottom;
	}

	protected override void OnUpdate()
	{
		GetAtlasSprite();
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;
		UISpriteData sp = GetAtlasSprite();
		if (tex == null || sp == null) return;

		mOuterUV = NGUIMath.ConvertToTexCoords(new Rect(sp.x, sp.y, sp.width, sp.height), tex.width, tex.height);
		mInnerUV = NGUIMath.ConvertToTexCoords(new Rect(sp.x + sp.borderLeft, sp.y + sp.borderTop,
			sp.width - sp.borderLeft - sp.borderRight, sp.height - sp.borderTop - sp.borderBottom), tex.width, tex.height);

		Vector4 v = drawingDimensions;
		verts.Add(new Vector3(v.x, v.y));
		verts.Add(new Vector3(v.x, v.w));
		verts.Add(new Vector3(v.z, v.w));
		verts.Add(new Vector3(v.z, v.y));

		uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMin));
		uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMax));
		uvs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMax));
		uvs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMin));

		Color c = color;
		c.a = finalAlpha;
		Color32 uc = mAtlas.premultipliedAlpha ? NGUITools.ApplyPMA(c) : c;
		for (int i = 0; i < 4; i++) cols.Add(uc);
	}
}
