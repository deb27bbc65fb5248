// Stand-in for NGUI's EventDelegate, UIButton and UIButtonMessage: a click runs the button's onClick
// delegates, or sends a message by name. Colour changes are immediate (no colour tween).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A call to run on an event: a code callback.</summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute() { mCallback(); }

	/// <summary>Adds the callback unless the list already holds it.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list) if (d.mCallback == callback) return d;
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		int i = list.FindIndex(d => d.mCallback == callback);
		if (i < 0) return false;
		list.RemoveAt(i);
		return true;
	}

	/// <summary>Runs each delegate of the list as it stood when the event began.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}

public class UIButton : MonoBehaviour
{
	/// <summary>The object whose widget shows the button's state; the button itself when unset.</summary>
	public GameObject tweenTarget;
	public Color disabledColor = Color.gray;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	Color mDefaultColor;
	bool mInitDone;

	/// <summary>A button takes clicks while it is enabled and its collider (if any) is.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = collider;
			return c == null || c.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider c = collider;
			if (c != null) c.enabled = value;
			else enabled = value;
			UpdateColor(value, false);
		}
	}

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = w != null ? w.color : Color.white;
	}

	void Awake() { Init(); }

	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		Init();
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) w.color = shouldBeEnabled ? mDefaultColor : disabledColor;
	}

	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>Sends functionName to the target (or this object) when clicked.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
