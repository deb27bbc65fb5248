/*
 * Adds setters for a list entry's label text key and sprite. Each setter falls back to a component
 * on the same object when its field is unassigned, and a null label becomes an empty key.
 */
using UnityEngine;

public class CUIListItem : CUIEventReceiver
{
	public UISprite m_sprite;
	public UILabel m_label;

	public void SetLabel( string labelText )
	{
		if( labelText == null )
		{
			labelText = string.Empty;
		}

		if ( m_label == null )
		{
			m_label = GetComponent<UILabel>();
		}
		if ( m_label != null )
		{
			m_label.textKey = labelText;
		}
	}
	public void SetSprite( string spriteName, bool setSize)
	{
		if( m_sprite == null )
		{
			m_sprite = GetComponent<UISprite>();
		}
        CUtilFunctions.SetSprite(m_sprite, spriteName, setSize);
	}
}
