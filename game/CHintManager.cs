using System;
using HonorStatic;
using UnityEngine;

/// <summary>
/// The advisor's hints, one for each flag. Each hint is shown once: showing it sets its flag.
/// </summary>
public class CHintManager : MonoBehaviour
{
	public enum eHintFlags
	{
		kGemCollect,
		kOfficerUpgrade
	}

	public static CHintManager Singleton { get; private set; }

	/// <summary>The hints already shown, by flag.</summary>
	public bool[] m_flags = new bool[Enum.GetValues(typeof(eHintFlags)).Length];
	private CallbackFunc m_closedCallback;

	void Awake()
	{
		Singleton = this;
	}

	/// <summary>
	/// Shows the flag's hint unless it has been shown: the HintEvent window opens at the locator,
	/// moved by offset, with the advisor's portrait and the text of textKey (when null, the key
	/// "Hint_" and the flag's name). closedCallback runs when the player closes it.
	/// </summary>
	public void ShowHintEvent(eHintFlags flag, Transform locator, Vector3 offset, CallbackFunc closedCallback, string textKey)
	{
		if (m_flags[(int)flag])
		{
			return;
		}
		m_flags[(int)flag] = true;
		m_closedCallback = closedCallback;

		CWindowManager.Singleton.OpenWindow("HintEvent");
		Transform hint = CWindowManager.Singleton.GetWindow("HintEvent").transform;
		hint.position = locator.position;
		hint.localPosition += offset;
		hint.Find("Text").GetComponent<UILabel>().textKey = textKey != null ? textKey : "Hint_" + flag.ToString().Substring(1);
		HintEventData data = CStaticDataCache.GetHintEventData(flag);
		if (data != null)
		{
			hint.Find("Portrait").GetComponent<UITexture>().mainTexture = data.m_charIcon.GetAsTexture();
		}
		UIButton close = hint.Find("Close").GetComponent<UIButton>();
		close.onClick.Clear();
		EventDelegate.Add(close.onClick, HintClosed);
	}

	private void HintClosed()
	{
		CWindowManager.Singleton.CloseWindow("HintEvent");
		if (m_closedCallback != null)
		{
			m_closedCallback();
		}
	}

	/// <summary>Marks every hint shown, for a player returning to an existing account.</summary>
	public void SetAllFlags()
	{
		for (int i = 0; i < m_flags.Length; i++)
			m_flags[i] = true;
	}
}
