// Stand-in for NGUI's UILabel: a widget holding text and its colour. No glyphs are drawn.
// textKey is the game's own addition: setting it shows the key's text in the current language.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] string mTextKey;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText != value) { mText = value; mChanged = true; }
		}
	}

	public string textKey
	{
		get { return mTextKey; }
		set { mTextKey = value; text = Language.Get(value); }
	}
}
