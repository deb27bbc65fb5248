using UnityEngine;

/// <summary>
/// The encounter dialogue window: the current encounter's dialogue, until the player goes on to
/// the StartEncounterScreen. The bits of dialogue it shows come from a shared pool, unloaded when
/// the UI root shuts down.
/// </summary>
public class CHonorDialogUI : CWindow
{
	public static GameObjectPoolManager s_encounterDialogBitGOPoolManager = new GameObjectPoolManager();

	public UILabel m_text;

	public override void Open()
	{
		base.Open();
		m_text.textKey = EncounterManager.Singleton.m_encounterData.m_dialogue;
	}

	/// <summary>The continue button: the dialogue closes and the encounter screen opens.</summary>
	public void Continue()
	{
		CWindowManager.Singleton.CloseWindow("HonorDialog");
		CWindowManager.Singleton.OpenWindow("StartEncounterScreen");
	}
}
