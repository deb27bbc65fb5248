/*
 * Keeps pools of inactive copies of source objects, keyed by each source's instance ID.
 * PreloadObject instantiates copies up front and tags each one with a GameObjectPoolObject holding
 * that key. GetNextObject moves a copy from the pool's free stack to its active list,
 * ReleaseObject deactivates it and moves it back, and the unload methods destroy the copies and
 * drop the pool. A source must be preloaded before the other calls succeed for it, and a pool
 * never grows on demand, so a pool with no free copies returns null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages a collection of pools.
/// </summary>
public class GameObjectPoolManager
{
    #region Internal class
    /// <summary>
    /// Holds the copies of one source object. Each copy sits either on the free stack or in the
    /// active list.
    /// </summary>
    class GameObjectPool
    {
        public List<GameObjectPoolObject> m_activeObjects = new List<GameObjectPoolObject>();
        public Stack<GameObjectPoolObject> m_freeObjects = new Stack<GameObjectPoolObject>();

        /// <summary>
        /// Capacities are sized to the preload count and replace the collections from the field
        /// initializers. Later preloads can still add more copies.
        /// </summary>
        public GameObjectPool(int number)
        {
            m_activeObjects = new List<GameObjectPoolObject>(number);
            m_freeObjects = new Stack<GameObjectPoolObject>(number);
        }

        private bool m_initializingPool = true;
        public bool InitializingPool
        {
            get
            {
                return m_initializingPool;
            }
        }

        public void Add(GameObjectPoolObject go)
        {
            m_freeObjects.Push(go);
        }

        /// <summary>
        /// Pops the most recently freed copy, so reuse is last-in, first-out. Returns null when
        /// none are free, and leaves activation to the caller.
        /// </summary>
        public GameObject GetObject()
        {
            if (m_freeObjects.Count > 0)
            {
                GameObjectPoolObject gopo = m_freeObjects.Pop();
                m_activeObjects.Add(gopo);
                gopo.m_allocated = true;
                return gopo.gameObject;
            }
            return null;
        }

        public void ReleaseObject(GameObjectPoolObject gopo)
        {
            // The copy is deactivated before the ownership check. A copy missing from the active
            // list therefore still ends up inactive, but it is logged and not put back on the free
            // stack.
            gopo.gameObject.SetActive(false);

            bool bRemoved = m_activeObjects.Remove(gopo);
            if (!bRemoved)
            {
                CIdolDebug.PrintError("Error releasing GameObject from active list " + gopo.gameObject.name);
                return;
            }
            gopo.m_allocated = false;
            m_freeObjects.Push(gopo);
        }

        public void ReleaseAllObjects()
        {
            // Walking backwards keeps the indexes still to be visited valid while RemoveAt shrinks
            // the list.
            for (int i = m_activeObjects.Count - 1; i >= 0; --i)
            {
                GameObjectPoolObject gopo = m_activeObjects[i];
                m_activeObjects.RemoveAt(i);
                gopo.gameObject.SetActive(false);
                gopo.m_allocated = false;
                m_freeObjects.Push(gopo);
            }
        }

        /// <summary>
        /// Destroys active copies as well as free ones, so objects still in use are destroyed too.
        /// Unity carries out Object.Destroy at the end of the current frame.
        /// </summary>
        public void RemoveObjectsFromPool()
        {
            for (int i = m_activeObjects.Count - 1; i >= 0; --i)
            {
                GameObjectPoolObject gopo = m_activeObjects[i];
                m_activeObjects.RemoveAt(i);
                Object.Destroy(gopo.gameObject);
            }

            while (m_freeObjects.Count > 0)
            {
                GameObjectPoolObject gopo = m_freeObjects.Pop();
                Object.Destroy(gopo.gameObject);
            }
        }
    }
    #endregion

    /// <summary>
    /// Read at preload time: new copies get HideInHierarchy, and copies made earlier are
    /// unaffected.
    /// </summary>
    public bool hideObjectsInHierarchy = false;
    /// <summary>
    /// Keyed by the source object's instance ID, not the copy's; each copy stores that key in
    /// m_originalObjectId.
    /// </summary>
    private Dictionary<int, GameObjectPool> m_pools = new Dictionary<int, GameObjectPool>();

    /// <summary>
    /// Gets the next free object that was preloaded.
    /// </summary>
    public GameObject GetNextObject(GameObject sourceObj, bool activateObject)
    {
        int key = sourceObj.GetInstanceID();
        if (m_pools.ContainsKey(key) == false)
        {
            CIdolDebug.PrintError("GameObjectPoolManager Object hasn't been preloaded: " + sourceObj.name + " (ID:" + key + ")");
            return null;
        }

        GameObjectPool pool = m_pools[key];
        GameObject go = pool.GetObject();
        if (activateObject && go != null)
        {
            go.SetActive(true);
        }
        return go;
    }

    public int GetNumFreeObjects(GameObject sourceObj)
    {
        int key = sourceObj.GetInstanceID();
        if (m_pools.ContainsKey(key) == false)
        {
            CIdolDebug.PrintWarningConsole("GameoObjectPoolManagerObject not registered for free count: " + sourceObj.name);
            return 0;
        }

        // Counts only copies on the free stack, which is how many GetNextObject calls can succeed
        // before one returns null.
        return m_pools[key].m_freeObjects.Count;
    }

    /// <summary>
    /// Releases an object. The pooling system deactivates the object
    /// and flag it as free.
    /// </summary>
    public void ReleaseObject(GameObjectPoolObject gopo)
    {
        //The source object id is stored in each instance
        int key = gopo.m_originalObjectId;
        if (m_pools.ContainsKey(key) == false)
        {
            CIdolDebug.PrintError("GameObjectPoolManager returning an object that the manager doesn't own: " + gopo.gameObject.name + " (ID:" + key + ")");
            return;
        }

        GameObjectPool pool = m_pools[key];
        pool.ReleaseObject(gopo);
    }

    public void ReleaseObject(GameObject go)
    {
        // Expects the GameObjectPoolObject component that preloading puts on each copy.
        GameObjectPoolObject gopo = go.GetComponent<GameObjectPoolObject>();
        ReleaseObject(gopo);
    }


    public void ReleaseAllObjects(GameObject sourceObj)
    {
        int key = sourceObj.GetInstanceID();
        if (m_pools.ContainsKey(key) == false)
        {
            CIdolDebug.PrintError("GameObjectPoolManager returning an object that the manager doesn't own: " + sourceObj.name + " (ID:" + key + ")");
            return;
        }

        GameObjectPool pool = m_pools[key];
        pool.ReleaseAllObjects();
    }

    /// <summary>
    /// Preloads a given number of instances of a source object.
    /// </summary>
    public void PreloadObject(GameObject sourceObj, int poolSize, Transform parent)
    {
        addObjectToPool(sourceObj, poolSize, parent);
    }

    /// <summary>
    /// Unloads from memory all the instances of a source prefab
    /// </summary>
    public void UnloadObjects(GameObject sourceObj)
    {
        RemoveObjectsFromPool(sourceObj);
    }

    /// <summary>
    /// Unloads all the objects.
    /// </summary>
    public void UnloadAllObjects()
    {
        if (m_pools == null)
        {
            return;
        }

        foreach (GameObjectPool pool in m_pools.Values)
        {
            pool.RemoveObjectsFromPool();
        }
        m_pools.Clear();
    }

    /// <summary>
    /// Adds objects to the pool.
    /// </summary>
    private void addObjectToPool(GameObject sourceObject, int number, Transform parent)
    {
        // Preloading the same source again adds more copies to the existing pool instead of
        // replacing it. The name suffix restarts at 0, so suffixes such as _0 can repeat.
        int key = sourceObject.GetInstanceID();

        if (m_pools.ContainsKey(key) == false)
        {
            m_pools.Add(key, new GameObjectPool(number));
        }

        GameObject go;
        // GameObjects inside a UI NGUI panel are not typically scales to 1,1,1
        Vector3 originalScale = sourceObject.transform.localScale;

        for (int i = 0; i < number; ++i)
        {
            //Instantiate the object
            go = (GameObject)GameObject.Instantiate(sourceObject);
            //Set it inactive
            go.SetActive(false);
            //Set the parent
            if (parent != null)
            {
                // Assigning transform.parent keeps the copy's world transform, so local position
                // and scale are reset afterwards to place it at the parent's origin with the
                // source's local scale. Copies are renamed only in this branch.
                go.transform.parent = parent;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = originalScale;
                go.name = sourceObject.name + "_" + i.ToString();
            }

            // Reuses the component if the source already carries one; either way the key is
            // overwritten on each copy.
            GameObjectPoolObject gopo = go.GetComponent<GameObjectPoolObject>();
            if (gopo == null)
            {
                gopo = go.AddComponent<GameObjectPoolObject>();
            }
            gopo.m_originalObjectId = key;

            //Add it to the pool
            m_pools[key].Add(gopo);

            if (hideObjectsInHierarchy)
            {
                go.hideFlags = HideFlags.HideInHierarchy;
            }
        }
    }

    /// <summary>
    /// Removes instances of a prefab from memory
    /// </summary>
    private void RemoveObjectsFromPool(GameObject sourceObject)
    {
        int key = sourceObject.GetInstanceID();

        if (m_pools.ContainsKey(key) == false)
        {
            CIdolDebug.PrintWarning("[GameObjectPoolManager.removeObjectsFromPool()] There aren't any preloaded object for: " + sourceObject.name + " (ID:" + key + ")");
            return;
        }

        m_pools[key].RemoveObjectsFromPool();

        // Forgetting the pool means later calls for this source fail until it is preloaded again.
        m_pools.Remove(key);
    }

}
