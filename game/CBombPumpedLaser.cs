using UnityEngine;
using System;
using System.Collections.Generic;

public class CBombPumpedLaser : CFiredMissileBase 
{
	private List< CLaserController.CLaser > m_lasers = null;
	private int m_laserHits = 0;
	private float m_laserFireDelay = 0;

	protected override void Reset()
	{
		m_laserHits = 0;
		m_laserFireDelay = 0;
		
		if ( m_lasers != null )
		{
			for ( int l = 0; l < m_lasers.Count; ++l )
			{
				CLaserController.CLaser laser = m_lasers[l];
				
				if ( laser != null ) 
				{
					laser.Stop();
				}
			}

			m_lasers.Clear();
		}
	}


	protected override void Start()
	{
		base.Start();
		
		m_lasers = new List< CLaserController.CLaser >();
	}
	
	
	protected override void PausableUpdate( float deltaTime )
	{
		base.PausableUpdate( deltaTime );
	}

	protected override void PausableFixedUpdate( float deltaTime )
	{
		base.PausableFixedUpdate(deltaTime);

		float distToTarget = Vector3.Distance(m_targetPoint, gameObject.transform.position);

		// Once lasers exist this branch is skipped, so Explode and FireLasers run at most once per
		// salvo until Reset clears the list.
		if (distToTarget < 15f && m_lasers.Count == 0)
		{
			m_rb.velocity = Vector3.zero;

			// The delay starts at zero, so the explosion plays only on the first tick inside
			// range; lasers follow 0.5 seconds later.
			if (m_laserFireDelay == 0)
			{
				Explode();
			}
			else if (m_laserFireDelay >= 0.5f)
			{
				FireLasers();
			}

			m_laserFireDelay += deltaTime;
		}
		else
		{
			// Outside range or after firing, the base update keeps moving the salvo.
			base.PausableUpdate(deltaTime);
		}


		if ( m_lasers.Count > 0 )
		{
			for ( int l = 0; l < m_lasers.Count; ++l )
			{
				// Frame returning kHit is counted as one hit; a laser that keeps returning it is
				// counted again on every tick.
				if ( m_lasers[l].Frame( deltaTime, 0 ) == CLaserController.CLaser.kHit )
				{
					// Update laser hits. 
					++m_laserHits;
				}
			}
		}

		// Each living missile fires four lasers, so 4 per missile in the salvo must land before
		// the ship takes damage.
		if ( m_laserHits >= 4*m_numMissilesInSalvo )
		{
			CCombatShipBase ship = m_target.GetComponent<CCombatShipBase>();

			if (ship != null)
			{
				ship.MissileHit(this);
			}
			else
			{
				CIdolDebug.PrintError("A BPL is exploding but has no target ship to damage!");
			}

			MissileHit(CParticleManagerCombat.eParticleValue.kSmallExplode);
		}
	}

	private void Explode()
	{
		CHonorGlobals.Singleton.PlaySound( "MissileExplode" ); 
		
		CParticleManagerCombat particleManager = CEngagementManager.Singleton.ParticleManagerCombat;
		
		if (particleManager != null)
		{
			// Uses the initial salvo size so every slot is checked, living or not.
			for (int i = 0; i < m_initialNumMissilesInSalvo; i++)
			{
				if (m_missiles[i].m_isAlive == true)
				{
					particleManager.PlayEffect(m_def.m_shipHitEffect, GetMissilePosition(i));
				}
			}
		}
	}

	
	private void FireLasers() 
	{
		CCombatShipBase combatShip = m_target.GetComponent<CCombatShipBase>();

		if (combatShip == null)
		{
			return;
		}

		List<GameObject> potentialTargets = new List<GameObject>();

		//The first choice for targets is the 4 big wingtips
		for (int i = 0; i < combatShip.PlayerData.Ship.Locators[4].Count; i++)
		{
			potentialTargets.Add(combatShip.PlayerData.Ship.Locators[4][i].gameObject);
		}
		
		
		// if there are not enough wing tips, add to the list of potential targets to make sure there are at least 4
		if (potentialTargets.Count < 4)
		{
			for (int i = 0; i < combatShip.PlayerData.Ship.Locators[3].Count; i++)
			{
				//We don't want to track torpedo bays because they don't look very nice, so skip what we don't want
				if (combatShip.PlayerData.Ship.Locators[3][i].m_id == 8)
				{
					continue;
				}

				potentialTargets.Add(combatShip.PlayerData.Ship.Locators[3][i].gameObject);
			}
		}

		if (potentialTargets.Count > 4)
		{
			CIdolDebug.PrintWarning("moist - There are more than 4 targets for the BPL lasers, thus we should be randomizing which ones get targeted!");
		}

		for (int m = 0; m < m_initialNumMissilesInSalvo; m++ )
		{
			if (m_missiles[m].m_isAlive == true)
			{
				for ( int t = 0; t < 4; ++t )
				{
					CLaserController.CLaser laser = new CLaserController.CLaser();
					
					laser.Init( gameObject, GetMissilePosition(m),
								CLaserController.CLaser.eLaserType.kBombPumped,
								20.0f, CStaticDataCache.Singleton.m_globalStaticValues.m_secBetweenBPL );
					
					// Each missile fires four lasers; fewer than four potential targets take
					// them in turn.
					laser.Start( potentialTargets[t % potentialTargets.Count], -1 );
					
					m_lasers.Add( laser );
				}
			}
		}
	}
}
