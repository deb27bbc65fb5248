using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the UI's windows by name and a stack of the open ones. A window is the prefab
/// Resources/UI/&lt;name&gt;, loaded on first use under this object (which sits under the UI camera)
/// and handed to CUIManager.UILoaded; it stays loaded until it is reset or removed.
/// </summary>
public class CWindowManager : MonoBehaviour
{
	/// <summary>
	/// The main window kept behind the others: ClearWindowStack leaves it open and EnableMainWindow
	/// shows or hides it.
	/// </summary>
	public static string s_backgroundWindowName = string.Empty;
	private static CWindowManager s_windowManager = null;

	public UIAtlas m_atlas;
	public CLoadedAsset m_loadedAsset;

	private Dictionary<string, CWindow> m_windows = new Dictionary<string, CWindow>();
	/// <summary>
	/// The open windows, the last opened at the end.
	/// </summary>
	private List<CWindow> m_openWindows = new List<CWindow>();

	public static CWindowManager Singleton
	{
		get { return s_windowManager; }
	}

	void Awake()
	{
		s_windowManager = this;
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// The window of that name if it is loaded, else null.
	/// </summary>
	public CWindow GetWindow(string windowName)
	{
		CWindow window;
		m_windows.TryGetValue(windowName, out window);
		return window;
	}

	/// <summary>
	/// Loads the window without opening it, so that it can be found and opened at once later.
	/// </summary>
	public void CacheWindow(string windowName)
	{
		LoadWindow(windowName);
	}

	CWindow LoadWindow(string windowName)
	{
		CWindow window = GetWindow(windowName);
		if(window == null)
		{
			GameObject prefab = Resources.Load("UI/" + windowName) as GameObject;
			if(prefab == null)
			{
				Debug.LogError("No window " + windowName);
				return null;
			}
			GameObject go = (GameObject)Instantiate(prefab);
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			window = go.GetComponent<CWindow>();
			m_windows[windowName] = window;
			CUIManager.Singleton.UILoaded(go);
		}
		return window;
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// Opens the window, loading it first if needed, and puts it on top of the stack; an open
	/// window is moved to the top and opened again.
	/// </summary>
	public void OpenWindow(string windowName)
	{
		CWindow window = LoadWindow(windowName);
		if(window != null)
		{
			m_openWindows.Remove(window);
			m_openWindows.Add(window);
			window.Open();
		}
	}

	/// <summary>
	/// Takes the window off the stack, then closes it; a window that is not open is left alone.
	/// </summary>
	public void CloseWindow(string windowName)
	{
		CloseWindow(GetWindow(windowName));
	}

	void CloseWindow(CWindow window)
	{
		if(window != null && m_openWindows.Remove(window))
		{
			window.Close();
		}
	}

	public void CloseLastWindow()
	{
		if(m_openWindows.Count > 0)
		{
			CloseWindow(m_openWindows[m_openWindows.Count - 1]);
		}
	}

	/// <summary>
	/// Closes every open window but the background one, the last opened first.
	/// </summary>
	public void ClearWindowStack()
	{
		List<CWindow> openWindows = new List<CWindow>(m_openWindows);
		openWindows.Reverse();
		foreach(CWindow window in openWindows)
		{
			if(window != GetWindow(s_backgroundWindowName))
			{
				CloseWindow(window);
			}
		}
	}

	public bool IsWindowOpen(string windowName)
	{
		CWindow window = GetWindow(windowName);
		return window != null && m_openWindows.Contains(window);
	}

	/// <summary>
	/// Closes and destroys the window, so that the next open loads it afresh.
	/// </summary>
	public void ResetWindow(string windowName)
	{
		CWindow window = GetWindow(windowName);
		if(window != null)
		{
			CloseWindow(window);
			RemoveWindow(window);
			Destroy(window.gameObject);
		}
	}

	/// <summary>
	/// Forgets the window, open or not; the caller destroys it.
	/// </summary>
	public void RemoveWindow(CWindow window)
	{
		m_openWindows.Remove(window);
		foreach(KeyValuePair<string, CWindow> pair in new List<KeyValuePair<string, CWindow>>(m_windows))
		{
			if(pair.Value == window)
			{
				m_windows.Remove(pair.Key);
			}
		}
	}

	public void EnableMainWindow(bool enable)
	{
		CWindow window = GetWindow(s_backgroundWindowName);
		if(window != null)
		{
			window.gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// Sends the message by name to every open window, as SendMessage does.
	/// </summary>
	public void MessageOpenWindows(string message, object param = null)
	{
		foreach(CWindow window in m_openWindows.ToArray())
		{
			window.gameObject.SendMessage(message, param, SendMessageOptions.DontRequireReceiver);
		}
	}
}
