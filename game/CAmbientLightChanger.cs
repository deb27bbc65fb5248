using UnityEngine;

/// <summary>
/// [Converteds from prefab to instance]
/// Simple component for changing the ambient lighting of a scene to match a certain style.
/// </summary>
public class CAmbientLightChanger : MonoBehaviour 
{
	/// <summary>
	/// [Converteds from prefab to instance]
	/// The desired color of our ambient light.
	/// </summary>
	public Color m_desiredColor = Color.white;

	/// <summary>
	/// [Converteds from prefab to instance]
	/// The original ambient color, which we will revert back to.
	/// </summary>
	private Color m_origAmbient = Color.white;

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Apply our new lighting settings.
	/// </summary>
	public void Apply()
	{
		// The original is captured on every call, so calling Apply twice before Repeal makes the
		// desired colour the one Repeal restores.
		m_origAmbient = RenderSettings.ambientLight;
		RenderSettings.ambientLight = m_desiredColor;
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Repeal the lighting changes we made.
	/// </summary>
	public void Repeal()
	{
		// Before any Apply this sets the ambient light to white, the field's initial value.
		RenderSettings.ambientLight = m_origAmbient;
	}
}
