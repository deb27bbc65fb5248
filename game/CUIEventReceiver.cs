/*
 * Turns NGUI input messages on a widget into optional delegate calls. Each call is passed this
 * receiver, so one handler can serve many widgets told apart by m_id or m_storedData. Press and
 * drag messages also keep the pressed and dragging flags that Update uses to time a hold.
 */
using System;
using UnityEngine;

public class CUIEventReceiver : MonoBehaviour
{
	[HideInInspector]
	public int m_id = 0;
	[HideInInspector]
	public System.Object m_storedData = null;
	
	public UIEventDelegate m_clickedCallback;
	public UIEventDelegate m_selectCallback;
	public UIEventDelegate m_doubleClickedCallback;
	public UIEventBoolDelegate m_hoverCallback;
	public UIEventBoolDelegate m_pressCallback;
	public UIEventDelegate m_holdCallback;
	public UIEventDelegate m_dragBeginCallback;
	public UIEventVectorDelegate m_dragCallback;
	public UIEventDelegate m_dragOverCallback;
	public UIEventDelegate m_dragOutCallback;
	public UIEventDelegate m_dragEndCallback;
	public UIEventObjectDelegate m_dropCallback;

	/// <summary>
	/// Values above -1 replace the default 0.15-second hold time in Awake; the default of -1 keeps
	/// it.
	/// </summary>
	public float m_reqHoldTimeOverride = -1;
	
	protected bool m_isPressed = false;
	protected bool m_dragging = false;
	protected float m_holdCount = 0; 
	protected float m_reqHoldTime = 0.15f;

	public bool IsPressed
	{
		get
		{
			return m_isPressed;
		}
	}

	public bool IsHeld
	{
		get
		{
			return m_holdCount >= m_reqHoldTime;
		}
	}

	public virtual void Awake()
	{
		if ( m_reqHoldTimeOverride > -1 )
		{
			m_reqHoldTime = m_reqHoldTimeOverride;
		}
	}

	public virtual void Update()
	{
		// While the widget is pressed and not dragging, the timer grows, and once past the
		// threshold the hold callback fires every frame. Starting a drag or releasing resets the
		// timer on the next frame.
		if ( m_isPressed && !m_dragging )
		{
			m_holdCount += Time.deltaTime;
			if ( m_holdCount >= m_reqHoldTime && m_holdCallback != null )
			{
				m_holdCallback(this);
			}
		}
		else
		{
			m_holdCount = 0;
		}
	}

	public virtual void OnClick()
	{
		if ( m_clickedCallback != null )
		{
			m_clickedCallback(this);
		}
	}

	public virtual void OnSelect()
	{
		if ( m_selectCallback != null )
		{
			m_selectCallback(this);
		}
	}

	public virtual void OnDoubleClick()
	{
		if ( m_doubleClickedCallback != null )
		{
			m_doubleClickedCallback(this);
		}
	}

	public virtual void OnHover( bool isOver )
	{
		if ( m_hoverCallback != null )
		{
			m_hoverCallback(isOver,this);
		}

		// Hovering while already held fires the hold callback again, on top of the per-frame calls
		// from Update.
		if ( IsHeld && m_holdCallback != null )
		{
			m_holdCallback(this);
		}
	}

	public virtual void OnPress( bool isDown )
	{
		if ( m_pressCallback != null )
		{
			m_pressCallback(isDown,this);
		}
		m_isPressed = isDown;
		if ( !isDown)
		{
			m_dragging = false;
		}

	}

	public virtual void OnDragStart()
	{
		if ( m_dragBeginCallback != null )
		{
			m_dragBeginCallback(this);
		}
        m_dragging = true;
	}
	public virtual void OnDrag( Vector2 delta )
	{
		if ( m_dragCallback != null )
		{
			m_dragCallback(delta, this);
		}
	}
	public virtual void OnDragOver()
	{
		if ( m_dragOverCallback != null )
		{
			m_dragOverCallback(this);
		}
	}

	public virtual void OnDragOut()
	{
		if ( m_dragOutCallback != null )
		{
			m_dragOutCallback(this);
		}
	}

	public virtual void OnDragEnd()
	{
		if ( m_dragEndCallback != null )
		{
			m_dragEndCallback(this);
		}
		m_dragging = false;
	}

	public virtual void OnDrop( GameObject dropped )
	{
		CDragDropUI ddui = dropped.GetComponent<CDragDropUI>();

		// Only a dropped object whose CDragDropUI still allows dropping reaches the drop callback.
		// The flag is then cleared so each drop is used once.
		if( ddui != null && ddui.m_dropAllowed )
		{
			if ( m_dropCallback != null )
			{
				m_dropCallback(dropped,this);
			}
            ddui.m_dropAllowed = false;
		}
        // Whatever is being dragged is then released as if unpressed, whether or not the drop was
        // accepted.
        if ( CDragDropUI.ObjectDragging != null )
        {
            CDragDropUI.ObjectDragging.OnPress(false);
        }
	}
}
