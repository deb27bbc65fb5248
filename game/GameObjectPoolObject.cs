using UnityEngine;

/// <summary>
/// Objects used by the PoolManagers
/// </summary>
public class GameObjectPoolObject : MonoBehaviour
{
    /// <summary>
    /// Instance ID of the source object, used as the pool key on release. m_allocated is true while
    /// the object is handed out.
    /// </summary>
    public int m_originalObjectId = 0;
    public bool m_allocated = false;

    void Release()
    {
    }
}
