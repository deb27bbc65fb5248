using UnityEngine;

/// <summary>
/// The help button of the common UI. It registers itself with the UI manager, which shows, hides
/// and enables it.
/// </summary>
public class CHelpButton : MonoBehaviour
{
	void Awake()
	{
		CUIManager.Singleton.UILoaded(gameObject);
	}
}
