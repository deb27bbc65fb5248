using UnityEngine;

/// <summary>
/// The tutorial's state that the login reads: whether the player is signing in to an existing
/// account, and the button that starts it.
/// </summary>
public class CTutorialManager : MonoBehaviour
{
	public bool m_loggingInToExistingAccount;
	public GameObject m_existingAccountButton;
}
