using UnityEngine;

/// <summary>
/// A screen of the UI: a prefab under Resources/UI/ that CWindowManager loads by name and opens or
/// closes. Open shows it and Close hides it; derived windows add their own set-up to each.
/// </summary>
public class CWindow : MonoBehaviour
{
	/// <summary>The window's panel, where the window's prefab names one.</summary>
	public UIPanel m_panel;

	public virtual void Awake()
	{
	}

	public virtual void Open()
	{
		gameObject.SetActive(true);
	}

	public virtual void Close()
	{
		gameObject.SetActive(false);
	}
}
