/*
 * Manages one missile launcher on a ship: it reserves missiles from the owning ship's player
 * stock, times their reload, and spawns missile objects aimed at a target. Three MissileDef slots
 * form a pipeline: m_nextLoad is the requested type, m_pendingLoad is the type whose missiles are
 * reserved and reloading, and m_loadedMissile is the type ready to fire. Update promotes the
 * pending type to loaded once the reload timer reaches m_currentReloadTime. Init must run first,
 * because every load step reads m_ownerSystem. Missile objects come from the shared
 * EncounterManager pools, or are instantiated when a pool is empty.
 */
using HonorStatic;
using UnityEngine;

public class CMissileBattery
{
    public Color MissileColor { 
        get { return m_missileColor; }
        set { m_missileColor = value; }
    }
    /// <summary>
    /// Reload progress as a fraction of the current reload time. For example, a timer of 2 against
    /// a reload time of 4 gives 0.5, and StartLoadingMissile treats 1 or more as finished.
    /// </summary>
    public float ReloadTime {
        get { return m_reloadTimer / m_currentReloadTime; }
    }
    public float MaxReloadTime {
        get
        {
            // Zero doubles as the "not yet computed" marker, so the cache holds the largest base
            // reload time across all missile defs. If the list is empty or every value is zero,
            // the scan runs again on each call.
            if (m_maxReloadTime == 0)
            {
                for (int i = 0; i < CStaticDataCache.Singleton.m_missileDefs.Count; i++)
                {
                    if (CStaticDataCache.Singleton.m_missileDefs[i].m_missileData.m_baseReloadTime > m_maxReloadTime)
                    {
                        m_maxReloadTime = CStaticDataCache.Singleton.m_missileDefs[i].m_missileData.m_baseReloadTime;
                    }
                }
            }
            return m_maxReloadTime;
        }
    }
    public int Target{
        get {return m_targetID;}
        set {m_targetID = value;}
    }
 
    private GameObject m_ship;
    private GameObject m_launchLocator;
    public CCombatGunnerySystem m_ownerSystem;
    public Color m_missileColor = Color.red;
    /// <summary>
    /// Type ready to fire. It is null while a reload is in progress.
    /// </summary>
    public MissileDef m_loadedMissile;
    /// <summary>
    /// Type whose missiles are currently reserved from PlayerData. Update moves it into
    /// m_loadedMissile when the reload finishes.
    /// </summary>
    public MissileDef m_pendingLoad;
    /// <summary>
    /// Type requested for the next reservation. It is cleared when no missiles of that type could
    /// be reserved.
    /// </summary>
    public MissileDef m_nextLoad;
    /// <summary>
    /// Count reserved from PlayerData for m_pendingLoad. It is handed back before each new
    /// reservation so stock is not held twice.
    /// </summary>
    public int m_numMissilesLoaded;
    public float m_currentReloadTime;
    public float m_reloadTimer;
    public int m_targetID;
    
    private float m_maxReloadTime = 0;

    public void Init(CCombatGunnerySystem gunnerySystem, MissileDef initialMissile, int numTubes, GameObject locator, bool isAI)
    {
        // The owner must be set before LoadNow, because StartLoadingMissile and its helpers all go
        // through m_ownerSystem.
        m_ownerSystem = gunnerySystem;
        m_ship = gunnerySystem.gameObject;

        m_nextLoad = initialMissile;
        // The loaded slot is filled directly, so the battery can fire at once instead of waiting
        // for Update to promote the pending load.
        m_loadedMissile = initialMissile;
        m_launchLocator = locator;
        LoadNow();
    }

    public void LoadNow()
    {
        StartLoadingMissile(true);

        // This overrides the zero set by StartLoadingMissile(true). The first reload is measured
        // from the largest base reload time of any def instead of from zero.
        m_reloadTimer = MaxReloadTime;
    }

    public void Update(float deltaTime)
    {
        m_reloadTimer += deltaTime;

        // Promotion happens only while the loaded slot is empty, so a ready missile is never
        // replaced here. For example, with a 4 s reload and 0.5 s ticks, the pending type becomes
        // loaded on the eighth tick after the timer was zeroed.
        if(m_pendingLoad != null && m_loadedMissile == null)
        {
            if(m_reloadTimer >= m_currentReloadTime)
            {
                m_loadedMissile = m_pendingLoad;
            }
        }
    }

    public bool FireSalvo(int instanceID, int missileLayer,string soundName, int salvoID)
    {
        if(m_loadedMissile == null)
        {
            return false;
        }

        CHonorGlobals.Singleton.PlaySound(soundName);

        // Releases the old reservation and reserves again for the current per-battery count before
        // PlayerData is asked to spend that count.
        UpdateLoadedMissileCount();

        int numMissiles = 0;

        
        // Missiles are spawned only if PlayerData reports a positive result for this key and
        // count.
        if (m_ownerSystem.OwnerShip.PlayerData.FireMissile(m_loadedMissile.m_missileData.key, m_numMissilesLoaded) > 0)
        {
            numMissiles = FireMissiles(instanceID, CEngagementManager.Singleton, missileLayer, m_numMissilesLoaded, salvoID);
        }
        // Achievement progress counts only player-fired missiles whose key is 0.
        if(numMissiles > 0 && m_ownerSystem.OwnerShip.PlayerData.m_player && m_loadedMissile.m_missileData.key == 0)
        {
            CAchievementManager.Singleton.ReportAchievementProgress("Missiles_Fired", numMissiles);
        }
        if(numMissiles != m_numMissilesLoaded)
        {
            CIdolDebug.PrintWarning("Loaded Missiles out of sync!");
        }

        // Whatever was fired, the loaded slot and timer are reset below, and a new reservation
        // starts immediately for the next salvo.
        m_numMissilesLoaded -= numMissiles;

        m_loadedMissile = null;
        m_reloadTimer = 0f;
        StartLoadingMissile(true);

        return (numMissiles > 0);
    }

    public bool FireSalvo( GameObject targetGO, Vector3 targetVelocity, CParticleManagerCombat.eParticleValue targetEffect, int missileLayer, string soundName, int targetIndex = -1)
    {
        if(m_loadedMissile == null)
        {
            CIdolDebug.PrintConsole(" Failing to fire missile salvo due to null loaded missile");
            return false;
        }

        CHonorGlobals.Singleton.PlaySound(soundName);
        int numMissiles = 0;
        
        // The defensive flag is read from the static cache by key, not from the loaded def itself.
        MissileDef missileDef = (CStaticDataCache.GetMissileDef(m_loadedMissile.m_missileData.key));
        if (!missileDef.m_defenseMissile)
        {
            CIdolDebug.PrintError("Attempting to use the defensive FireSalvo method with a non defensive missile.");
        }
        else
        {
            // Fires a single missile with no salvo ID, passing the managed target data through.
            // Unlike the offensive overload, this leaves m_loadedMissile and the reload timer
            // untouched, so the defensive missile stays ready.
            FireMissiles(targetGO, CEngagementManager.Singleton, missileLayer, 1, -1, targetVelocity, targetEffect, targetIndex);
            numMissiles++;
        }

        return (numMissiles > 0);
    }

    protected int FireMissiles(int instanceID, CEngagementManager engagementManager, int missileLayer, int numMissiles, int salvoID)
    {
        int missilesFired = 0;

        // Target is recorded before the lookup, so it changes even when no ship matches the ID and
        // nothing is fired.
        Target = instanceID;
        CCombatShipBase targetShip = engagementManager.GetShip(instanceID);
        if (targetShip != null)
        {
            missilesFired = FireMissiles(targetShip.gameObject, engagementManager, missileLayer, numMissiles, salvoID);
        }

        return missilesFired;
    }

    /// <summary>
    /// Fires a salvo from the AI ship's battery at the player's ship on behalf of the remote PvP opponent.
    /// </summary>
    public static void FireEnemyPvPMissiles(MissileDef missileDef, int batteryIndex, int numMissiles, int salvoID)
    {
        // Grab a cache of both ships
        GameObject playerGO = CEngagementManager.Singleton.GetPlayerShip().gameObject;
        // Everything below uses the AI ship's state rather than an instance's state: its missile
        // layer, and the color, launch position and speed modifier of the battery at batteryIndex.
        // It never consults PlayerData stock.
        CCombatShipBase AIShip = CEngagementManager.Singleton.GetAIShip();

        if (AIShip != null)
        {
            // Any prefab name other than "MissileTemplate" selects the BPL pool and BPL source
            // object.
            bool isBPL = !(missileDef.m_prefabName == "MissileTemplate");
            GameObject missileGO = null;
            bool fromMissilePool = true;

            // First check to see if we have an object in the MissilePool
            if (isBPL)
            {
                missileGO = EncounterManager.s_BPLGameObjects.GetNextObject(EncounterManager.s_sourceBPLGameObject, true);
            }
            else
            {
                missileGO = EncounterManager.s_missileGameObjects.GetNextObject(EncounterManager.s_sourceMissileGameObject, true);
            }

            // If we didn't have an object available in the pool, instantiate it here
            if (missileGO == null)
            {
                CIdolDebug.PrintError("Instantiating missile on the fly because there weren't enough objects in the " + (isBPL ? "BPL pool." : "missile pool."));
                fromMissilePool = false;
                if (isBPL)
                {
                    missileGO = (GameObject)GameObject.Instantiate(EncounterManager.s_sourceBPLGameObject);
                }
                else
                {
                    missileGO = (GameObject)GameObject.Instantiate(EncounterManager.s_sourceMissileGameObject);
                }
            }

            if (missileGO != null)
            {
                SphereCollider collider = missileGO.collider as SphereCollider;
                if (collider != null)
                    collider.radius = CStaticDataCache.Singleton.m_globalStaticValues.m_missileCollisionRadius;
                missileGO.name = missileDef.m_prefabName;
                missileGO.layer = AIShip.GetMissileLayer();
                missileGO.transform.parent = CEngagementManager.Singleton.m_missileParent.transform;
                CFiredMissileBase missileBase = missileGO.GetComponent<CFiredMissileBase>();

                missileBase.m_isBPL = isBPL;
                missileBase.SetMissileDef(missileDef);
                missileBase.m_numMissilesInSalvo = numMissiles;
                missileBase.m_initialNumMissilesInSalvo = numMissiles;
                // The remote salvo carries no managed target velocity or target index and always
                // uses the small explosion effect.
                missileBase.m_managedTargetsVelocity = null;
                missileBase.m_managedTargetsExplodeEffect = CParticleManagerCombat.eParticleValue.kSmallExplode;
                missileBase.m_fromMissilePool = fromMissilePool;
                missileBase.m_targetIndex = -1;

                CMissileBattery battery = AIShip.GunnerySystem.m_missileBatteries[batteryIndex];
                Vector3 batteryPosition = battery.GetBatteryPosition();
                missileBase.Fire(AIShip, playerGO, battery.m_missileColor, batteryPosition, battery.m_ownerSystem.MissileSpeedMod, salvoID);

                // Notify target (player's) ship
                CCombatShipBase playerShip = playerGO.GetComponent<CCombatShipBase>();
                if (playerShip != null)
                {
                    CEngagementManager.Singleton.FireAtShip(playerShip, missileBase);
                }
            }
            else
            {
                CIdolDebug.PrintWarningConsole("No missile game object was created!");
            }
        }
    }

    protected int FireMissiles(GameObject targetGO, CEngagementManager engagementManager, int missileLayer, int numMissiles, int salvoID, Vector3? targetVelocity = null, CParticleManagerCombat.eParticleValue targetEffect = CParticleManagerCombat.eParticleValue.kSmallExplode, int targetIndex = -1)
    {
        int missilesFired = 0;
        // Reads m_loadedMissile without a null check. Both callers return earlier when it is null.
        bool isBPL = !(m_loadedMissile.m_prefabName == "MissileTemplate");
        GameObject missileGO = null;
        bool fromMissilePool = true;

        // First check to see if we have an object in the MissilePool
        if (isBPL)
        {
            missileGO = EncounterManager.s_BPLGameObjects.GetNextObject(EncounterManager.s_sourceBPLGameObject, true);
        }
        else
        {
            missileGO = EncounterManager.s_missileGameObjects.GetNextObject(EncounterManager.s_sourceMissileGameObject, true);
        }

        // If we didn't have an object available in the pool, instantiate it like we always have
        if (missileGO == null)
        {
            CIdolDebug.PrintError("Instantiating missile on the fly because there weren't enough objects in the " + (isBPL ? "BPL pool." : "missile pool."));
            fromMissilePool = false;
            if (isBPL)
            {
                missileGO = (GameObject)GameObject.Instantiate(EncounterManager.s_sourceBPLGameObject);
            }
            else
            {
                missileGO = (GameObject)GameObject.Instantiate(EncounterManager.s_sourceMissileGameObject);
            }
        }

        if(missileGO != null)
        {
            // The collider radius is overwritten from global static data, so pooled objects get
            // the current value whatever their previous use.
            SphereCollider collider =  missileGO.collider as SphereCollider;
            if (collider != null)
                collider.radius = CStaticDataCache.Singleton.m_globalStaticValues.m_missileCollisionRadius ;
            missileGO.name = m_loadedMissile.m_prefabName;
            missileGO.layer = missileLayer;
            missileGO.transform.parent = CEngagementManager.Singleton.m_missileParent.transform;
            CFiredMissileBase missileBase = missileGO.GetComponent<CFiredMissileBase>();

            missileBase.m_isBPL = isBPL;
            
            missileBase.SetMissileDef( m_loadedMissile);
            // One game object represents the whole salvo. For example, six loaded missiles spawn a
            // single object with a salvo count of 6, and this method returns 6.
            missileBase.m_numMissilesInSalvo = numMissiles;
            missileBase.m_initialNumMissilesInSalvo = numMissiles;
            missileBase.m_managedTargetsVelocity = targetVelocity;
            missileBase.m_managedTargetsExplodeEffect = targetEffect;
            missileBase.m_fromMissilePool = fromMissilePool;
            missileBase.m_targetIndex = targetIndex;

            Vector3 batteryPosition = GetBatteryPosition();
            missileBase.Fire(m_ownerSystem.OwnerShip,  targetGO, m_missileColor, batteryPosition, m_ownerSystem.MissileSpeedMod, salvoID );
            
            
            // The shake and the live-event counters below each run once per spawned object, not
            // once per missile in the salvo.
            m_ownerSystem.OwnerShip.ManeuveringSystem.SmallShake();

            if(m_ownerSystem.OwnerShip.PlayerData.m_player)
            {
                CLiveEventManager.Singleton.m_playerMissilesFired++;
            }
            else
            {
                CLiveEventManager.Singleton.m_enemyMissilesFired++;
            }
            
            missilesFired = numMissiles;

            // The engagement manager is notified only when the target carries a CCombatShipBase
            // component.
            CCombatShipBase targetShip = targetGO.GetComponent<CCombatShipBase>();
            if(targetShip!= null)
            {
                engagementManager.FireAtShip(targetShip, missileBase);
            }
        }
        else
        {
            CIdolDebug.PrintWarningConsole("No missile game object was created!");
        }
        return missilesFired;
    }

    public Vector3 GetBatteryPosition()
    {
        // Missiles launch from the locator when one was given in Init, and otherwise from the
        // owning ship's origin.
        if(m_launchLocator != null)
        {
            return m_launchLocator.transform.position;
        }
        
        return m_ship.transform.position;
    }

    public void UpdateReloadTime()
    {
        if (m_pendingLoad != null)
        {
            if (m_pendingLoad.m_defenseMissile)
            {
                // Defensive loads have no reload delay, so the next Update promotes them.
                m_currentReloadTime = 0;
            }
            else
            {
                // The system's reload multiplier scales the missile's base time, with the system
                // minimum as the floor. For example, a multiplier of 0.8 and a base of 5 give 4,
                // while a base of 3 gives 2.4, which is raised to a minimum of 3.
                m_currentReloadTime = Mathf.Max(m_ownerSystem.ReloadTime * m_pendingLoad.m_missileData.m_baseReloadTime, m_ownerSystem.m_def.m_systemData.m_minReloadTime);
            }
        }
        else
        {
            // With nothing pending, the system's multiplier value is used directly as the reload
            // time.
            m_currentReloadTime = m_ownerSystem.ReloadTime;
        }
    }

    public void UpdateLoadedMissileCount()
    {
        // Unlike StartLoadingMissile, this reserves first and refreshes the owner's counts
        // afterwards, so the counts reflect the new reservation.
        UpdateLoadedMissileCount(m_ownerSystem.NumMissilesPerBatteries);
        m_ownerSystem.UpdateMissileCounts(this);
    }

    public void UpdateLoadedMissileCount(int numMissiles)
    {
        if (m_pendingLoad != null && m_numMissilesLoaded > 0)
        {
            // The previous reservation is returned to stock under the pending type's key before
            // the next type is reserved.
            m_ownerSystem.OwnerShip.PlayerData.UnloadMissile(m_pendingLoad.m_missileData.key, m_numMissilesLoaded);
            m_numMissilesLoaded = 0;
        }

        int numLoaded = 0;
        if (m_nextLoad != null)
        {
            // The returned count, not the requested count, becomes m_numMissilesLoaded.
            numLoaded = m_ownerSystem.OwnerShip.PlayerData.StartLoadingMissile(m_nextLoad.m_missileData.key, numMissiles);
        }

        if (numLoaded > 0)
        {
            m_pendingLoad = m_nextLoad;
        }
        else
        {
            // A failed reservation empties the whole pipeline, and the battery stays unloaded
            // until a new type is set.
            m_nextLoad = null;
            m_pendingLoad = null;
        }

        m_numMissilesLoaded = numLoaded;
    }

    public void StartLoadingMissile(bool refreshTimer)
    {
        m_ownerSystem.UpdateMissileCounts(this);
        UpdateLoadedMissileCount(m_ownerSystem.NumMissilesPerBatteries);
        // Must run after the reservation, because the reload time depends on the newly chosen
        // m_pendingLoad.
        UpdateReloadTime();

        if(refreshTimer)
        {
            m_reloadTimer = 0;
        }
        else
        {
            //Switch to the new load right away if the reload has completed, otherwise clear the loaded missile.
            if (m_loadedMissile != null)
            {
                // When switching types mid-reload, a battery that already finished its reload
                // (timer at or above the new reload time) swaps to the new type at once. Otherwise
                // it is unloaded and waits for Update.
                if (ReloadTime >= 1)
                {
                    m_loadedMissile = m_pendingLoad;
                }
                else
                {
                    m_loadedMissile = null;
                }
            }
        }
    }

    public void SetMissileType(MissileDef missile)
    {
        // Choosing the type already pending is a no-op, so the reload timer and reservation are
        // left alone.
        if(missile == m_pendingLoad)
        {
            return;
        }

        // Switches only when PlayerData reports a nonzero stock for the new type. The switch keeps
        // the running timer, so reload progress carries over.
        if(m_ownerSystem.OwnerShip.PlayerData.GetNumMissiles(missile.m_missileData.key) != 0)
        {
            m_nextLoad = missile;
            StartLoadingMissile(false);
        }
        else
        {
            // If no stock exists for the new type, the request is dropped and the next load falls
            // back to the pending type.
            m_nextLoad = m_pendingLoad;
        }
    }
}
