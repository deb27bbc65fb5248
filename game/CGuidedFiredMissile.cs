using UnityEngine;

/// <summary>
/// A fired missile that uses the guidance system to guide toward its target.
/// </summary>
public class CGuidedFiredMissile : CFiredMissileBase
{

    /// <summary>
    /// Left empty and never overridden here, so all flight behaviour comes from CFiredMissileBase;
    /// the guidance named in the summary is not applied by this class.
    /// </summary>
    public CGuidedFiredMissile()
    {
    }

    protected override void Start()
    {
        
    }

    protected override void PausableUpdate(float deltaTime)
    {
        base.PausableUpdate(deltaTime);
    }

    protected override void PausableFixedUpdate(float deltaTime)
    {
        base.PausableFixedUpdate(deltaTime);
    }
}
