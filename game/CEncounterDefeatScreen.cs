using UnityEngine;

/// <summary>
/// The after-combat defeat screen: continue the fight for the continue cost, or end it.
/// </summary>
public class CEncounterDefeatScreen : MonoBehaviour
{
	public void Display()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
