using EngineData;
using UnityEngine;

/// <summary>
/// A portrait the player can choose for the captain: its picture, and its Highlight child shown
/// while it is selected.
/// </summary>
public class CPlayerPortrait : CUIEventReceiver
{
	public UITexture m_texture;

	public void SetTexture(ImageData image)
	{
		m_texture.mainTexture = image.GetAsTexture();
	}

	public void SetSelected(bool selected)
	{
		CUIManager.ShowHighlight(gameObject, selected);
	}
}
