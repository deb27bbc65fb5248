// Stand-in for NGUI's UITweener, TweenAlpha, TweenColor and TweenPosition: a factor from 0 to 1
// advanced by Time.deltaTime over the duration while the tween is enabled, applied linearly
// between from and to. A one-shot tween disables itself at the end; a ping-pong one turns back at each end.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;

	float mFactor = 0f;
	float mDirection = 1f;

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		mFactor += step * mDirection;
		if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}

		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor, true);
			enabled = false;
		}
		else OnUpdate(mFactor, false);
	}

	/// <summary>Goes back to the start of the current direction and applies it.</summary>
	public void ResetToBeginning()
	{
		mFactor = mDirection < 0f ? 1f : 0f;
		OnUpdate(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	float mValue = 1f;

	/// <summary>The alpha of the widget or panel on this object.</summary>
	public float value
	{
		get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : mValue; }
		set { mValue = value; UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	Color mValue = Color.white;

	/// <summary>The colour of the widget on this object.</summary>
	public Color value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : mValue; }
		set { mValue = value; UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	/// <summary>The local position of this object.</summary>
	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }
}
