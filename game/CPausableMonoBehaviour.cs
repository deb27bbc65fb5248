using UnityEngine;

/// <summary>
/// A behaviour whose per-frame and per-step work stops while the game's tick clock is paused.
/// </summary>
public class CPausableMonoBehaviour : MonoBehaviour
{
	protected virtual void Start()
	{
	}

	/// <summary>
	/// Clears the per-use state of a pooled object before it goes back to its pool.
	/// </summary>
	protected virtual void Reset()
	{
	}

	protected virtual void PausableUpdate(float deltaTime)
	{
	}

	protected virtual void PausableFixedUpdate(float deltaTime)
	{
	}

	void Update()
	{
		if (!TickManager.s_tickManager.Paused)
			PausableUpdate(TickManager.deltaTime);
	}

	void FixedUpdate()
	{
		if (!TickManager.s_tickManager.Paused)
			PausableFixedUpdate(Time.fixedDeltaTime);
	}
}
