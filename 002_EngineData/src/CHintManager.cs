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

	/// <summary>The hints shown already, a bit for each flag.</summary>
	int m_shownFlags;

	void Awake()
	{
		Singleton = this;
	}

	/// <summary>
	/// Records the hint of the flag, shown by the locator, as shown.
	/// </summary>
	public void ShowHintEvent(eHintFlags hintFlag, Transform locator, Vector3 offset, System.Action onShown, System.Action onClosed)
	{
		m_shownFlags |= 1 << (int)hintFlag;
	}
}
