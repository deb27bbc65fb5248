using UnityEngine;

/// <summary>
/// The ModalDialog window: a title, a message, one button or a pair of them and an optional back
/// button, each tied to a callback. A button closes the dialog, then runs its callback.
/// </summary>
public class ModalDialogScript : CModalWindow
{
	/// <summary>
	/// kNone and kStandard are plain dialogs. A forced client update cannot be replaced while it is
	/// up, and a forced game reset only by an update.
	/// </summary>
	public enum eModalType
	{
		kNone,
		kStandard,
		kForcedClientUpdate,
		kForcedGameReset
	}

	public eModalType m_modalType = eModalType.kNone;
	public UILabel m_title;
	public UILabel m_message;
	/// <summary>
	/// 0 is the single button; 1 and 2 are the pair, 2 confirming.
	/// </summary>
	public GameObject[] m_buttons = new GameObject[3];
	public UILabel[] m_buttonLabels = new UILabel[3];
	public GameObject m_backButton;

	OKPressedCallback m_callback1;
	OKPressedCallback m_callback2;
	OKPressedCallback m_exitCallback;

	public bool IsActive()
	{
		return gameObject.activeInHierarchy;
	}

	/// <summary>
	/// An empty button2Text shows button1Text on the single button; an empty button1Text as well
	/// shows no buttons.
	/// </summary>
	public void EnableDialog(string title, string msg, string button1Text, string button2Text, OKPressedCallback callback1, OKPressedCallback callback2, bool useBackButton, OKPressedCallback exitCallback, eModalType modalType)
	{
		bool twoButtons = !string.IsNullOrEmpty(button2Text);
		ShowText(title, msg, !twoButtons && !string.IsNullOrEmpty(button1Text), twoButtons);
		m_buttonLabels[twoButtons ? 1 : 0].textKey = button1Text;
		m_buttonLabels[2].textKey = button2Text;
		m_backButton.SetActive(useBackButton);

		m_callback1 = callback1;
		m_callback2 = callback2;
		m_exitCallback = exitCallback;
		m_modalType = modalType;
	}

	public void EnableLoadingDialog()
	{
		ShowText("Loading", string.Empty, false, false);
		m_backButton.SetActive(false);
	}

	public void EnableWaitingDialog()
	{
		ShowText("Waiting", string.Empty, false, false);
		m_backButton.SetActive(false);
	}

	void ShowText(string title, string msg, bool oneButton, bool twoButtons)
	{
		m_title.textKey = title;
		m_message.textKey = msg;
		m_buttons[0].SetActive(oneButton);
		m_buttons[1].SetActive(twoButtons);
		m_buttons[2].SetActive(twoButtons);
	}

	/// <summary>
	/// Closing ends the dialog's type too, so a forced dialog guards only while it is up.
	/// </summary>
	public override void Close()
	{
		base.Close();
		m_modalType = eModalType.kNone;
	}

	public void Button1Clicked()
	{
		Clicked(m_callback1);
	}

	public void Button2Clicked()
	{
		Clicked(m_callback2);
	}

	public void BackButtonClicked()
	{
		Clicked(m_exitCallback);
	}

	void Clicked(OKPressedCallback callback)
	{
		CUIManager.Singleton.DisableDialog();
		if(callback != null)
		{
			callback();
		}
	}
}
