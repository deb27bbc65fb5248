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
}
