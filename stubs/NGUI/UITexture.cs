// Stand-in for NGUI's UITexture: a widget that shows one texture, kept without drawing.
using UnityEngine;

public class UITexture : UIWidget
{
	Texture mTexture;

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { if (mTexture != value) { mTexture = value; mChanged = true; } }
	}
}
