using UnityEngine;

/// <summary>
/// A pooled particle effect of the combat particle manager: it goes back to its pool once its
/// particles have played out, or when its holder returns it.
/// </summary>
public class ParticleAutoRelease : MonoBehaviour
{
	void Update()
	{
		if (!GetComponent<ParticleSystem>().isPlaying)
			ReturnObject();
	}

	public TrailRenderer GetTrailRenderer()
	{
		return GetComponent<TrailRenderer>();
	}

	public void ReturnObject()
	{
		CParticleManagerCombat.GetInstance().ReleaseEffect(gameObject);
	}
}
