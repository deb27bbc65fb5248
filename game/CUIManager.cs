using UnityEngine;

/// <summary>
/// Manages the UI Root and associated resources.
/// </summary>
public class CUIManager
{
	#region Public Vars
	public ModalDialogScript m_popup;
	public CHelpButton m_helpButton;
	/// <summary>
	/// Indexed by screen side: 0 left, 1 up, 2 right, 3 down, the same mapping UILoaded and
	/// ShowNotification use.
	/// </summary>
	public CNotificationUI[] m_notifications = new CNotificationUI[4];
	public GameObject m_root;
	
	public UISprite m_touchIndicator;
	/// <summary>
	/// Holds the indicator's starting width and height in x and y, not its transform scale; each
	/// frame multiplies these by m_touchScale.
	/// </summary>
	private Vector3 m_touchIndicatorLocalScale;
	private float m_touchZ;
	private const float c_touchGrowSize = 1.0f;
	private const float c_touchGrowSpeed = 6.0f;
	private const float c_touchShrinkSpeed = 12.0f;
	private const float c_touchMinScale = 0.1f;
	#endregion
	
	#region Private Vars
	/// <summary>
	/// Set only by Create and cleared by Shutdown, so Singleton is null before Create and after
	/// Shutdown.
	/// </summary>
	private static CUIManager s_uiManager = null;
	private CLoadedAsset m_loadedAsset = null;
		
	private Vector3 m_fullScreenScale = Vector3.zero;
	/// <summary>
	/// Static, so it keeps pointing at the old camera after Shutdown until another root is loaded.
	/// </summary>
	public static UICamera s_uiCamera;
	public static Vector2 s_currentScreenRes;
		
	private float m_touchScale = c_touchMinScale;
	private float m_touchDesiredScale = c_touchMinScale;
	#endregion

	#region Properties
	public static CUIManager Singleton
	{
		get { return CUIManager.s_uiManager; }
	}
		
	/// <summary>
	/// Only AssetLoadedCallback sets m_loadedAsset, so a manager built by Init through
	/// Resources.Load reports false here.
	/// </summary>
	public bool Loaded
	{
		get 
		{
			// Was the asset loaded successfully?
			return m_loadedAsset != null; 
		}
	}
	
	public Vector3 FullScreenScale
	{
		get { return m_fullScreenScale; }	
	}
	
	/// <summary>
	/// Always returns Vector2.one, so the scale code in Init and AssetLoadedCallback always takes
	/// the Screen size branch.
	/// </summary>
	public Vector2 NativeResolution
	{
		get 
		{
			return Vector2.one;
		}
	}
		
	public static Camera CameraComponent
	{
		get 
		{ 
			if(CUIManager.s_uiCamera != null)
			{
				return CUIManager.s_uiCamera.GetComponent<Camera>();
			}
			
			return null;
		}
	}
	#endregion

	/// <summary>
	/// Only one UI Manager ever exists.
	/// </summary>
	public static void Create ()
	{
		// Repeated calls return early, keeping the first instance and its root.
		if(CUIManager.s_uiManager != null)
		{
			return;
		}
		CUIManager.s_uiManager = new CUIManager();
		// Init reads Singleton.NativeResolution, so s_uiManager must be assigned before Init runs.
		s_uiManager.Init();
	}
	
	/// <summary>
	/// Initializes the <see cref="CUIManager"/> instance.
	/// </summary>
	private void Init ()
	{
		GameObject uiRoot = Resources.Load("UI/UIRoot") as GameObject;
		m_root = GameObject.Instantiate(uiRoot) as GameObject;
		m_touchIndicator = m_root.transform.FindChild("Camera/TouchIndicator").GetComponent<UISprite>();
		
		// Setup our touch indicator
		if(m_touchIndicator != null)
		{
			m_touchIndicator.gameObject.SetActive(false);
			m_touchIndicatorLocalScale = m_touchIndicator.transform.localScale;
			m_touchIndicatorLocalScale.x = m_touchIndicator.width;
			m_touchIndicatorLocalScale.y = m_touchIndicator.height;
			m_touchZ = m_touchIndicator.transform.position.z;
		}
		
		if(m_root != null)
		{
			// Keeps the UI root and its camera alive across scene loads; Shutdown destroys it
			// explicitly.
			GameObject.DontDestroyOnLoad(m_root);
			Transform uiCameraTransform = m_root.transform.FindChild("Camera");
			
			if(uiCameraTransform)
			{
				s_uiCamera = uiCameraTransform.GetComponent<UICamera>();
				
				Vector2 nativeResolution = Singleton.NativeResolution;
				if(nativeResolution != Vector2.one)
				{
					// Stretches the native width to the camera aspect while keeping the native
					// height. For example, native 1024x768 (4:3) on a 16:9 camera gives scale
					// 1.333, so the width becomes 1365.3 and the height stays 768.
					float scale = CameraComponent.aspect / (nativeResolution.x / nativeResolution.y);
					s_currentScreenRes.x = scale * nativeResolution.x;
					s_currentScreenRes.y = nativeResolution.y;
					m_fullScreenScale = new Vector3(s_currentScreenRes.x, s_currentScreenRes.y, 1.0f);
				}
				else
				{
					m_fullScreenScale = new Vector3(Screen.width, Screen.height);
                    if (m_root != null)
                    {
                        // Converts screen pixels to NGUI virtual units for the root's scaling
                        // mode.
                        m_fullScreenScale *= UIRoot.GetPixelSizeAdjustment(m_root);
                    }
				}
			}
		}
	}
	/// <summary>
	/// Shutdown this instance.
	/// </summary>
	public void Shutdown()
	{
		m_popup = null;
		
		if(m_root != null)
		{
			GameObject.Destroy(m_root);
		}
		m_root = null;
		
		// After this, Create builds a fresh manager; the static s_uiCamera is not cleared.
		CUIManager.s_uiManager = null;
	}
	
	/// <summary>
	/// Unload this instance.
	/// </summary>
	public void Unload()
	{	
		if(m_loadedAsset != null)
		{
			// The loader's reference is released, but m_root keeps pointing at the instantiated
			// object.
			CAssetLoader.Singleton.Unload(m_loadedAsset);
		}
		m_loadedAsset = null;
	}
	/// <summary>
	/// Assets the loaded callback.
	/// </summary>
	/// <param name='loadedAsset'>
	/// Loaded asset.
	/// </param>
	/// <param name='cbParam'>
	/// Cb param.
	/// </param>
	private void AssetLoadedCallback(CLoadedAsset loadedAsset, object cbParam)
	{
		m_loadedAsset = loadedAsset;
		// This replaces m_root without destroying a root Init may already have created.
		m_root = loadedAsset.InstantiatedGO;
		
		if(m_root != null)
		{
			GameObject.DontDestroyOnLoad(m_root);
			Transform uiCameraTransform = m_root.transform.FindChild("Camera");
			
			if(uiCameraTransform)
			{
				s_uiCamera = uiCameraTransform.GetComponent<UICamera>();
				Vector2 nativeResolution = Singleton.NativeResolution;
				
				if(nativeResolution != Vector2.one)
				{
					float scale = CameraComponent.aspect / (nativeResolution.x / nativeResolution.y);
					s_currentScreenRes.x = scale * nativeResolution.x;
					s_currentScreenRes.y = nativeResolution.y;
					m_fullScreenScale = new Vector3(s_currentScreenRes.x, s_currentScreenRes.y, 1.0f);
				}
				else
				{
					m_fullScreenScale = new Vector3(Screen.width, Screen.height);
                    if (m_root != null)
                    {
                        m_fullScreenScale *= UIRoot.GetPixelSizeAdjustment(m_root);
                    }
				}
			}
		}
	}
	
	/// <summary>
	/// Windows the manager loaded.
	/// </summary>
	/// <param name='loadedAsset'>
	/// Loaded asset.
	/// </param>
	/// <param name='cbParam'>
	/// Cb param.
	/// </param>
	private void WindowManagerLoaded(CLoadedAsset loadedAsset, object cbParam)
	{
		if(loadedAsset == null)
		{
			return;
		}
		
		// An asset without an instantiated object is released right away, and no window manager is
		// attached.
		if(loadedAsset.InstantiatedGO == null)
		{
			loadedAsset.Unload();
			return;
		}
		CWindowManager wm = loadedAsset.InstantiatedGO.GetComponent<CWindowManager>();
		
		wm.m_loadedAsset = loadedAsset;
		
		// Parents the window manager under the UI camera with a reset position and unit scale, so
		// it draws in camera space. CameraComponent must be non-null here.
		wm.transform.parent = CameraComponent.transform;
		wm.transform.localPosition = Vector3.zero;
		wm.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// UIs the loaded.
	/// </summary>
	/// <param name='objLoaded'>
	/// Loaded object.
	/// </param>
	public void UILoaded(GameObject objLoaded)
	{
		if(m_popup == null)
		{
			m_popup = objLoaded.GetComponent<ModalDialogScript>();
		}
		if(m_helpButton == null)
		{
			m_helpButton = objLoaded.GetComponent<CHelpButton>();
		}
		
		// Only fills the table when the left slot is empty. A prefab with no left notification is
		// scanned again on every call.
		if(m_notifications[0] == null)
		{
			CNotificationUI[] notifications = objLoaded.GetComponentsInChildren<CNotificationUI>(true);
			for(int i = 0; i < notifications.Length; i++)
			{
				if(notifications[i].m_slider != null)
				{
					int index = -1;
					// Directions outside these four leave index at -1, and the notification is
					// skipped. A later match for the same side overwrites an earlier one.
					switch(notifications[i].m_slider.m_offScreenDir)
					{
					case eUIDirection.kLeft:
							index = 0;
						break;
					case eUIDirection.kUp:
							index = 1;
						break;
					case eUIDirection.kRight:
							index = 2;
						break;
					case eUIDirection.kDown:
							index = 3;
						break;
					}
					
					if(index >= 0)
					{
						m_notifications[index] = notifications[i];
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the popup.
	/// </summary>
	/// <param name='popup'>
	/// Popup.
	/// </param>
	public void SetPopup(ModalDialogScript popup)
	{
		m_popup = popup;
	}
	
	/// <summary>
	/// Inits the popup.
	/// </summary>
	public void InitPopup ()
	{
		CWindow window = CWindowManager.Singleton.GetWindow("ModalDialog");
		if(window != null)
		{
			// This is a direct cast, so it throws if the window named ModalDialog is not a
			// ModalDialogScript.
			m_popup = (ModalDialogScript)window;
		}
	}
	/// <summary>
	/// Updates the touch indicator.
	/// </summary>
	public void FixedUpdate()
	{
		UpdateTouchIndicator();
	}
	
	/// <summary>
	/// Updates the touch indicator.
	/// </summary>
	void UpdateTouchIndicator()
	{
		// Mouse button 0 also reports the primary touch on touch devices.
		if(Input.GetMouseButton(0))
		{
			m_touchDesiredScale = c_touchGrowSize;
		}
		else
		{
			m_touchDesiredScale = 0.0f;
		}
		
		if(m_touchScale < m_touchDesiredScale)
		{
			// At 6 units per second, the marker grows from 0.1 to 1.0 in about 0.15 seconds. At 12
			// per second it shrinks back in about 0.075 seconds.
			m_touchScale += c_touchGrowSpeed * Time.deltaTime;
			if(m_touchScale > m_touchDesiredScale)
			{
				m_touchScale = m_touchDesiredScale;
			}
		}
		else if(m_touchScale > m_touchDesiredScale)
		{
			m_touchScale -= c_touchShrinkSpeed * Time.deltaTime;
			// The target while released is 0, but the scale is clamped at c_touchMinScale, so it
			// settles exactly at 0.1 and the equality check below can hide the indicator.
			if(m_touchScale < c_touchMinScale)
			{
				m_touchScale = c_touchMinScale;
			}
		}
		
		// The marker is hidden only at the exact floor value; any scale above it shows the marker.
		if(m_touchScale == c_touchMinScale)
		{
			// m_touchIndicator is dereferenced without a null check, so it must be assigned before
			// FixedUpdate runs.
			m_touchIndicator.gameObject.SetActive(false);
		}
		else
		{
			m_touchIndicator.gameObject.SetActive(true);
		}
		
		Vector3 newscale = m_touchIndicatorLocalScale;
		newscale.x *= m_touchScale;
		newscale.y *= m_touchScale;
		m_touchIndicator.width = (int)(newscale.x);
		m_touchIndicator.height = (int)(newscale.y);
		
		Vector3 newpos = m_touchIndicator.transform.position;
		
		Vector3 mousepos = Input.mousePosition;
		// Normalizes pixel coordinates to 0..1 viewport space. Mouse z stays 0, so the point lies
		// on the camera's near plane.
		mousepos.x = mousepos.x / Screen.width;
		mousepos.y = mousepos.y / Screen.height;
		Vector3 worldpos = CameraComponent.ViewportToWorldPoint(mousepos);
		
		newpos.x = worldpos.x;
		newpos.y = worldpos.y;
		// Keeps the depth captured at setup, so only x and y follow the pointer.
		newpos.z = m_touchZ;
		
		m_touchIndicator.transform.position = newpos;
	}
	
	/// <summary>
	/// Enables the loading dialog.
	/// </summary>
	public void EnableLoadingDialog()
	{
		CWindowManager.Singleton.OpenWindow("ModalDialog");
		
		if(m_popup != null)
		{
			m_popup.EnableLoadingDialog();
		}
		
		HideHelpButton();
	}
	
	/// <summary>
	/// Enables the waiting dialog.
	/// </summary>
	public void EnableWaitingDialog()
	{
		CWindowManager.Singleton.OpenWindow("ModalDialog");
		
		if(m_popup != null)
		{
			m_popup.EnableWaitingDialog();
		}
		
		HideHelpButton();
	}
	
	public bool DialogEnabled(ModalDialogScript.eModalType modalType = ModalDialogScript.eModalType.kStandard)
	{
		bool dialogActive = (m_popup != null) && m_popup.IsActive();
		// kStandard means any active dialog matches; any other type also requires the popup's
		// current type to match.
		if(dialogActive && modalType != ModalDialogScript.eModalType.kStandard)
		{
			dialogActive = (m_popup.m_modalType == modalType);
		}
		return dialogActive;
	}
	
	/// <summary>
	/// Enables the dialog.
	/// </summary>
	/// <param name='title'>
	/// Title.
	/// </param>
	/// <param name='msg'>
	/// Message.
	/// </param>
	public void EnableDialog(string title, string msg, ModalDialogScript.eModalType modalType = ModalDialogScript.eModalType.kStandard)
	{
		EnableDialog(title, msg, string.Empty, string.Empty, null, null, false, null, modalType);
	}
	
	/// <summary>
	/// Enables the dialog.
	/// </summary>
	/// <param name='title'>
	/// Title.
	/// </param>
	/// <param name='msg'>
	/// Message.
	/// </param>
	/// <param name='buttonText'>
	/// Button text.
	/// </param>
	public void EnableDialog(string title, string msg, string buttonText, ModalDialogScript.eModalType modalType = ModalDialogScript.eModalType.kStandard)
	{
		EnableDialog(title, msg, buttonText, string.Empty, null, null, false, null, modalType);
	}
	
	/// <summary>
	/// Enables the dialog.
	/// </summary>
	/// <param name='title'>
	/// Title.
	/// </param>
	/// <param name='msg'>
	/// Message.
	/// </param>
	/// <param name='buttonText'>
	/// Button text.
	/// </param>
	/// <param name='callback'>
	/// Button callback.
	/// </param>
	public void EnableDialog(string title, string msg, string buttonText, OKPressedCallback callback, ModalDialogScript.eModalType modalType = ModalDialogScript.eModalType.kStandard)
	{
		EnableDialog(title, msg, buttonText, string.Empty, callback, null, false, null, modalType);
	}
	
	/// <summary>
	/// Enables the dialog.
	/// </summary>
	/// <param name='title'>
	/// Title.
	/// </param>
	/// <param name='msg'>
	/// Message.
	/// </param>
	/// <param name='button1Text'>
	/// Button1 text.
	/// </param>
	/// <param name='button2Text'>
	/// Button2 text.
	/// </param>
	/// <param name='useBackButton'>
	/// Use back button.
	/// </param>
	public void EnableDialog(string title, string msg, string button1Text, string button2Text, bool useBackButton, ModalDialogScript.eModalType modalType = ModalDialogScript.eModalType.kStandard)
	{
		EnableDialog(title, msg, button1Text, button2Text, null, null, useBackButton, null, modalType);
	}
	
	/// <summary>
	/// Enables the dialog.
	/// </summary>
	/// <param name='title'>
	/// Title.
	/// </param>
	/// <param name='msg'>
	/// Message.
	/// </param>
	/// <param name='button1Text'>
	/// Button1 text.
	/// </param>
	/// <param name='button2Text'>
	/// Button2 text.
	/// </param>
	/// <param name='callback1'>
	/// Callback1.
	/// </param>
	/// <param name='callback2'>
	/// Callback2.
	/// </param>
	/// <param name='useBackButton'>
	/// Use back button.
	/// </param>
	/// <param name='exitCallback'>
	/// Exit callback.
	/// </param>
	public void EnableDialog(string title, string msg, string button1Text, string button2Text, OKPressedCallback callback1, OKPressedCallback callback2, bool useBackButton, OKPressedCallback exitCallback, ModalDialogScript.eModalType modalType = ModalDialogScript.eModalType.kStandard)
	{
		bool dialogEnabled = true;
		// A forced client update always gets through. While an update dialog is up, nothing else
		// can replace it. A game reset dialog can only be replaced by an update.
		if((m_popup != null) && modalType != ModalDialogScript.eModalType.kForcedClientUpdate)
		{
			if(m_popup.m_modalType == ModalDialogScript.eModalType.kForcedClientUpdate)
			{
				// Get out, because the user has to update!
				dialogEnabled = false;
			}
			else if(m_popup.m_modalType == ModalDialogScript.eModalType.kForcedGameReset)
			{
				dialogEnabled = modalType == ModalDialogScript.eModalType.kForcedClientUpdate;
			}
		}
		
		if(dialogEnabled)
		{
			if(m_popup == null)
			{
				// This lazily picks up the ModalDialog window when no popup has been registered
				// yet.
				InitPopup();
			}
			if(m_popup != null)
			{
				CWindowManager.Singleton.OpenWindow("ModalDialog");
				m_popup.EnableDialog(title, msg, button1Text, button2Text, callback1, callback2, useBackButton, exitCallback, modalType);
			}
		}
	}
	
	
	public void EnableLoginDialog(string title, string message, string button1Text, string button2Text, OKPressedCallback button1Callback, OKPressedCallback button2Callback, bool useExitButton, OKPressedCallback exitCallback = null)
	{
		EnableLoginDialog(title, message, button1Text, button2Text, string.Empty, button1Callback, button2Callback, null, useExitButton, exitCallback);
	}
	
	public void EnableLoginDialog(string title, string message, string button1Text, string button2Text, string button3Text, OKPressedCallback button1Callback, OKPressedCallback button2Callback, OKPressedCallback button3Callback, bool useExitButton, OKPressedCallback exitCallback)
	{
		CLoginDialog loginDialog = CWindowManager.Singleton.GetWindow("LoginDialog") as CLoginDialog;
		// The window is opened even when it is missing or is not a CLoginDialog; in that case its
		// content is left unchanged.
		if(loginDialog != null)
		{
			loginDialog.EnableDialog(title, message, button1Text, button2Text, button3Text, button1Callback, button2Callback, button3Callback, useExitButton, exitCallback);
		}
		
		CWindowManager.Singleton.OpenWindow("LoginDialog");
	}
	
	/// <summary>
	/// Disables the dialog.
	/// </summary>
	public void DisableDialog()
	{
		// Without a registered popup, no close is requested.
		if(m_popup != null)
		{
			CWindowManager.Singleton.CloseWindow("ModalDialog");
		}
	}
	
	public void DisableLoginDialog()
	{
		CWindowManager.Singleton.CloseWindow("LoginDialog");
	}
	
	public void ShowNotification(string message, eUIDirection sideOfScreen)
	{
		ShowNotification(message, string.Empty, sideOfScreen);
	}
	
	/// <summary>
	/// Shows a notification on the specified side, if that side has a notification attached.
	/// </summary>
	/// <param name='message'>
	/// Message.
	/// </param>
	/// <param name='sideOfScreen'>
	/// Side of screen.
	/// </param>
	public void ShowNotification(string message, string spriteName, eUIDirection sideOfScreen)
	{
		int index = -1;
		switch(sideOfScreen)
		{
		case eUIDirection.kLeft:
			index = 0;
			break;
		case eUIDirection.kUp:
			index = 1;
			break;
		case eUIDirection.kRight:
			index = 2;
			break;
		case eUIDirection.kDown:
			index = 3;
			break;
		}
		
		// Sides without a notification attached are ignored without an error.
		if(index > -1 && m_notifications[index] != null)
		{
			m_notifications[index].ShowNotification(message, spriteName);
		}
	}
	
	public void EnableHelpButton(bool shouldEnable)
	{
		if(m_helpButton != null)
		{
			// Toggling the component, not the GameObject, keeps the button visible while switching
			// its behaviour on or off.
			m_helpButton.enabled = shouldEnable;
		}
	}
	
	/// <summary>
	/// Shows the help button.
	/// </summary>
	public void ShowHelpButton()
	{
		if(m_helpButton != null)
		{
			m_helpButton.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Hides the help button.
	/// </summary>
	public void HideHelpButton()
	{
		if(m_helpButton != null)
		{
			m_helpButton.gameObject.SetActive(false);
		}
	}
	
	#region Touch Support
	/// <summary>
	/// Determines whether this instance is modal active.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is modal active; otherwise, <c>false</c>.
	/// </returns>
	public bool IsModalActive()
	{
		// Throws if no popup is registered; DialogEnabled is the null-tolerant check.
		return m_popup.IsActive();
	}
	#endregion

	/// <summary>
	/// Shows the highlight.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	/// <param name='showHighlight'>
	/// Show highlight.
	/// </param>
	public static void ShowHighlight(GameObject go, bool showHighlight)
	{
		// Only a direct child named Highlight is searched, not deeper descendants.
		Transform highlightTF = go.transform.FindChild("Highlight");
		if(highlightTF != null)
		{
			highlightTF.gameObject.SetActive(showHighlight);
		}
	}
	
	/// <summary>
	/// Enables the button.
	/// </summary>
	/// <param name='buttonTransform'>
	/// Button transform.
	/// </param>
	/// <param name='enableButton'>
	/// Enable button.
	/// </param>
	public static void EnableButton(Transform buttonTransform, bool enableButton)
	{
		UIButton uiButton = buttonTransform.GetComponent<UIButton>();
		
		if(uiButton != null)
		{
			uiButton.isEnabled = enableButton;
		}
	}
	
}
