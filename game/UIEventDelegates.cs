using UnityEngine;

/// <summary>Called with the panel's object when a CSlidingUI slide or jump ends.</summary>
public delegate void FinishedSlidingDelegate(GameObject panel);

//------------------------------------------------------------------------------------------------
// CUIEventReceiver's callbacks: each is handed the receiver that got the event.
//------------------------------------------------------------------------------------------------
public delegate void UIEventDelegate(CUIEventReceiver receiver);
public delegate void UIEventBoolDelegate(bool state, CUIEventReceiver receiver);
public delegate void UIEventVectorDelegate(Vector2 delta, CUIEventReceiver receiver);
public delegate void UIEventObjectDelegate(GameObject obj, CUIEventReceiver receiver);

/// <summary>Run when a dialog's button is pressed.</summary>
public delegate void OKPressedCallback();
/// <summary>A plain callback with no arguments, such as the no-connection screen's retry.</summary>
public delegate void CallbackFunc();
