using UnityEngine;
using System.Collections;

/// <summary>
/// Handles the missile effects once a missile goes into "chase" mode: the trail is shortened over a brief period,
/// after which the particle effects are reset and returned and the handler is released back to its pool.
/// </summary>
public class CMissileParticleHandler : MonoBehaviour
{
    private float m_currTime;
    private float m_trailLifetime = 0.5f;

    public void MissileChase()
    {
        m_currTime = 0;
        StartCoroutine("DestroyHandler");
    }

    public IEnumerator DestroyHandler()
    {
        // Waits one frame before reading the trail components.
        yield return null;

        float maxTrailTime = 0;
        TrailRenderer tr = null;

        ParticleAutoRelease[] autoReleases = gameObject.GetComponentsInChildren<ParticleAutoRelease>();
        foreach (ParticleAutoRelease par in autoReleases)
        {
            tr = par.GetTrailRenderer();
            if (tr != null)
            {
                if (tr.time > maxTrailTime)
                {
                    maxTrailTime = tr.time;
                }
                break;
            }
        }

        while (m_currTime < m_trailLifetime)
        {
            m_currTime += TickManager.deltaTime;
            // Runs from 1 down to 0 or below, so the trail length shrinks linearly over
            // m_trailLifetime.
            float percent = 1 - (m_currTime / m_trailLifetime);

            if (tr != null)
            {
                tr.time = percent * maxTrailTime;
            }
            yield return null;
        }
        
        autoReleases = gameObject.GetComponentsInChildren<ParticleAutoRelease>();
        foreach (ParticleAutoRelease par in autoReleases)
        {
            // Emission is turned back on so that pooled particle objects emit normally when they
            // are reused.
            par.transform.GetComponent<ParticleSystem>().enableEmission = true;
            ParticleSystem[] childPar = par.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem child in childPar)
            {
                // Only the children with a ParticleSystem; a trail-only child has none.
                child.enableEmission = true;
            }

            tr = par.GetTrailRenderer();
            if (tr != null)
            {
                tr.renderer.enabled = false;
            }
            par.ReturnObject();
        }

        // The handler returns itself to the pool only after all of its particle objects have been
        // returned.
        EncounterManager.s_missileParticleHandlers.ReleaseObject(gameObject);
    }
}
