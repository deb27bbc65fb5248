using UnityEngine;

/// <summary>
/// Simple Prefab component that exposes the CSoundBank of this prefab.
/// </summary>
public class CSoundBankPrefab : MonoBehaviour 
{
	/// <summary>
	/// The sound bank of this prefab.
	/// </summary>
	public CSoundBank m_soundBank = null;
}
