using UnityEngine;

/// <summary>
/// The 3D scene's lights, held under one object: hidden while a 2D menu covers the scene.
/// </summary>
public class CToggleLights : MonoBehaviour
{
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}
}
