/*
 * Shows a modal dialog with either two or three text buttons plus an optional exit button, each
 * tied to its own callback. EnableDialog picks the button layout, sets the label keys and stores
 * the callbacks. Every click goes through CloseAndCall, which clears all stored callbacks, closes
 * the dialog through the UI manager and only then runs the callback for the pressed button.
 */
using UnityEngine;

public class CLoginDialog : CModalWindow
{
    public UILabel m_dialogTitle;
    public UILabel m_dialogText;
    /// <summary>
    /// Indices 0 and 1 belong to the two-button set; indices 2, 3 and 4 belong to the three-button
    /// set.
    /// </summary>
    public UILabel[] m_buttonLabels = new UILabel[5];
    public GameObject m_exitButton;
    public GameObject m_twoButtonSet;
    public GameObject m_threeButtonSet;

    OKPressedCallback m_callback1;
    OKPressedCallback m_callback2;
    OKPressedCallback m_callback3;
    OKPressedCallback m_exitCallback;

    public void Button1Clicked()
    {
        CloseAndCall(m_callback1);
    }

    public void Button2Clicked()
    {
        CloseAndCall(m_callback2);
    }

    public void Button3Clicked()
    {
        CloseAndCall(m_callback3);
    }

    public void ExitButtonClicked()
    {
        CloseAndCall(m_exitCallback);
    }

    void CloseAndCall(OKPressedCallback callback)
    {
        // Cleared before the callback runs, so a callback that opens a new dialog keeps its own
        // exit and button callbacks.
        m_exitCallback = null;
        m_callback1 = null;
        m_callback2 = null;
        m_callback3 = null;

        CUIManager.Singleton.DisableLoginDialog();
        // Any button may have been given a null callback, in which case the click only closes the
        // dialog.
        if(callback != null)
        {
            callback();
        }
    }

    public void EnableDialog(string title, string msg, string button1Text, string button2Text, string button3Text, OKPressedCallback callback1, OKPressedCallback callback2, OKPressedCallback callback3, bool useExitButton, OKPressedCallback exitCallback)
    {
        // Only an exact empty string picks the two-button layout; a null third label goes to the
        // three-button branch.
        if (button3Text == string.Empty)
        {
            m_twoButtonSet.SetActive(true);
            m_threeButtonSet.SetActive(false);
            m_buttonLabels[0].textKey = button1Text;
            m_buttonLabels[1].textKey = button2Text;
        }
        else
        {
            m_twoButtonSet.SetActive(false);
            m_threeButtonSet.SetActive(true);
            m_buttonLabels[2].textKey = button1Text;
            m_buttonLabels[3].textKey = button2Text;
            m_buttonLabels[4].textKey = button3Text;
        }

        m_dialogTitle.textKey = title;
        m_dialogText.textKey = msg;

        m_callback1 = callback1;
        m_callback2 = callback2;
        m_callback3 = callback3;
        m_exitCallback = exitCallback;
        // The exit callback is stored even when the exit button is hidden, so it is only reachable
        // when useExitButton is true.
        m_exitButton.SetActive(useExitButton);
    }

}
