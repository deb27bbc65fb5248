using UnityEngine;

/// <summary>
/// The encounter dialogue window. The bits of dialogue it shows come from a shared pool, unloaded
/// when the UI root shuts down.
/// </summary>
public class CHonorDialogUI : CWindow
{
	public static GameObjectPoolManager s_encounterDialogBitGOPoolManager = new GameObjectPoolManager();
}
