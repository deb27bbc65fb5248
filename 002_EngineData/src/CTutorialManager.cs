using UnityEngine;

/// <summary>
/// The tutorial's state that the login reads: whether the player is signing in to an existing
/// account, and the button that starts it. It also holds the state the tutorial's steps are
/// checked against (CTutorialUtilities) and the glow that points at a step's target.
/// </summary>
public class CTutorialManager : MonoBehaviour
{
	public bool m_loggingInToExistingAccount;
	public GameObject m_existingAccountButton;

	/// <summary>The step shown now; a click on its target ends it.</summary>
	public HonorData.TutorialData m_currentStep;
	/// <summary>The component the player fitted in the tutorial, and its level when fitted.</summary>
	public CShipComponent m_slottedComponent;
	public int m_slottedComponentOriginalLevel;
	/// <summary>The ship system the tutorial's fight damaged, or null.</summary>
	public CPlayerShipSystem m_damagedSystem;
	public bool m_playerDefensesUsed;
	public bool m_minigameFinished;
	/// <summary>While false, tutorial upgrades wait for the step that finishes them.</summary>
	public bool m_componentsCanUpgradeOnTimer;

	/// <summary>The glow made from m_glowPrefab on the target now, or null.</summary>
	public GameObject m_activeGlow;
	public GameObject m_glowPrefab;

	void Awake()
	{
		m_glowPrefab = Resources.Load("UI/TutorialGlow") as GameObject;
	}

	/// <summary>
	/// The bridge's button for the damaged system: the child of the system selection button named
	/// after the system.
	/// </summary>
	public GameObject GetDamagedSystem()
	{
		CShipOverviewTutorial bridge = CWindowManager.Singleton.GetWindow("ShipOverview").GetComponent<CShipOverviewTutorial>();
		string name = HonorStatic.CSystemDef.GetSystemName(m_damagedSystem.m_def.SystemType);
		return bridge.m_playerSystemSelectionButton.transform.FindChild(name).gameObject;
	}

	/// <summary>After a lost tutorial fight the same encounter begins again.</summary>
	public void RestartCurrentEncounter()
	{
		EncounterManager.Singleton.StartDialogue(EncounterManager.Singleton.m_encounterData);
	}

	/// <summary>A click on a button that has handlers of its own ends the current step.</summary>
	public void UIButtonEndConditionSatisfied()
	{
		if (m_currentStep != null)
		{
			m_currentStep.UIButtonEndConditionSatisfied();
		}
	}
}
