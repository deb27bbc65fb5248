/*
 * Missile type with an empty Start that hands both pausable update calls straight to
 * CFiredMissileBase, adding nothing of its own.
 */
using UnityEngine;

public class CUncontrolledFiredMissile : CFiredMissileBase
{

    public CUncontrolledFiredMissile()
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
