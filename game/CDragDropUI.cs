using UnityEngine;

/// <summary>
/// A UI object that can be dragged onto a CUIEventReceiver. ObjectDragging is the object being
/// dragged; a drag that starts allows one drop, which the receiver that takes it clears.
/// </summary>
public class CDragDropUI : CUIEventReceiver
{
	private static CDragDropUI s_objectDragging = null;

	public bool m_dropAllowed = false;

	public static CDragDropUI ObjectDragging
	{
		get
		{
			return s_objectDragging;
		}
	}

	public override void OnDragStart()
	{
		base.OnDragStart();
		s_objectDragging = this;
		m_dropAllowed = true;
	}

	public override void OnPress( bool isDown )
	{
		base.OnPress(isDown);
		// Letting go ends the drag.
		if ( !isDown && s_objectDragging == this )
		{
			s_objectDragging = null;
		}
	}
}
