// Stand-in for NGUI's UILabel: a widget holding text and its colour. No glyphs are drawn.
// textKey is the game's own addition: setting it shows the key's text in the current language.
// NGUIText: the settings of the label last prepared and text measured with them; with no font, each character
// is half the line height wide and the label's height is its line height.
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

	public void UpdateNGUIText() { NGUIText.fontSize = height; }
}

public static class NGUIText
{
	public static int fontSize = 16;

	public static Vector2 CalculatePrintedSize(string text)
	{
		return new Vector2(text.Length * fontSize * 0.5f, fontSize);
	}
}
