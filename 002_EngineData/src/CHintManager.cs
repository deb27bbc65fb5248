using System;
using UnityEngine;

/// <summary>
/// The advisor's hints, one for each flag.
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

	void Awake()
	{
		Singleton = this;
	}

	/// <summary>Marks every hint shown, for a player returning to an existing account.</summary>
	public void SetAllFlags()
	{
		for (int i = 0; i < m_flags.Length; i++)
			m_flags[i] = true;
	}
}
