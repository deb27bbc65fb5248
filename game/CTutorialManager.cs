using System.Collections.Generic;
using DataEditor;
using UnityEngine;

/// <summary>
/// The tutorial's state that the login reads: whether the player is signing in to an existing
/// account, and the button that starts it. It also runs the tutorial player's steps in order
/// (StartTutorial), and holds the state the steps are checked against (CTutorialUtilities) and
/// the glow that points at a step's target.
/// </summary>
public class CTutorialManager : MonoBehaviour
{
	public bool m_loggingInToExistingAccount;
	public GameObject m_existingAccountButton;

	/// <summary>The current step, shown once its window is open; its click, event or end window ends it.</summary>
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

	/// <summary>The tutorial's steps, in order: the TutorialData children of the HonorTutorialData project.</summary>
	public Ptr<ProjectObject> m_tutorialProject;
	List<HonorData.TutorialData> m_steps;
	int m_stepIndex;
	/// <summary>True once the current step's window is open (and its target flashed and hooked).</summary>
	bool m_stepShown;
	List<object> m_stepTargets;

	void Awake()
	{
		m_glowPrefab = Resources.Load("UI/TutorialGlow") as GameObject;
	}

	/// <summary>The tutorial player has reached the game: its tutorial data loads and its first step begins.</summary>
	public void StartTutorial()
	{
		CAssetManager.Singleton.LoadProject("StaticData/Tutorial/HonorTutorialData", TutorialLoaded, ref m_tutorialProject, transform);
	}

	void TutorialLoaded(ProjectObject po, object o)
	{
		m_steps = po.GetChildrenOfType<HonorData.TutorialData>();
		StartStep(0);
	}

	void StartStep(int index)
	{
		m_stepIndex = index;
		m_currentStep = m_steps[index];
		m_currentStep.m_endConditionSatisfied = false;
		m_stepShown = false;
	}

	/// <summary>
	/// The current step shows once its window is open (a click step once its target is there too:
	/// the target flashes and its clicks end the step); it ends when its end condition is met, and
	/// the next begins. The last one ends tutorial mode. Checked after each frame's updates, so a
	/// window that was open at the end of any frame is seen.
	/// </summary>
	void LateUpdate()
	{
		HonorData.TutorialData step = m_currentStep;
		if (step == null || m_steps == null)
			return;
		bool clickStep = step.m_endCondition == HonorData.TutorialData.eEndCondition.kTargetClicked;
		if (!m_stepShown)
		{
			if (!CTutorialUtilities.IsWindowOpen(step.m_window))
				return;
			if (clickStep)
			{
				m_stepTargets = CTutorialUtilities.GetUIButtonsOrEventReceivers(step.m_target);
				if (m_stepTargets.Count == 0)
					return;
				CTutorialUtilities.StartButtonFlash(step.m_target);
				CTutorialUtilities.HandleCallbacks(m_stepTargets, true, step);
			}
			m_stepShown = true;
		}
		else if (clickStep ? step.m_endConditionSatisfied
			: step.m_endCondition == HonorData.TutorialData.eEndCondition.kEvent ? CTutorialUtilities.CheckEventStatus(step.m_endEvent)
			: CTutorialUtilities.IsWindowOpen(step.m_endWindow))
		{
			if (clickStep)
			{
				CTutorialUtilities.HandleCallbacks(m_stepTargets, false, step);
				CTutorialUtilities.StopButtonFlash(step.m_target);
			}
			if (m_stepIndex + 1 < m_steps.Count)
			{
				StartStep(m_stepIndex + 1);
			}
			else
			{
				m_currentStep = null;
				CHonorGlobals.Singleton.PlayerData.m_data.m_tutorialMode = false;
			}
		}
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
