/*
 * Holds a camera's pose and view settings as plain data, apart from any Unity Camera. The camera
 * manager reads these values after each fixed frame and copies them onto a real Unity camera.
 * Subclasses move the camera by overriding FixedFrame, and Reset just reruns Init.
 */
using UnityEngine;

public class CCamera
{
    protected CIdolTransform    m_transform    = null;
    /// <summary>
    /// The base class never reads this; CFixedFollowCamera uses it to decide whether to keep
    /// turning toward its target.
    /// </summary>
    protected bool              m_updateable   = false;

    protected bool              m_isOrtho      = false;
    /// <summary>
    /// Normalised viewport units: (0, 0, 1, 1) covers the whole screen.
    /// </summary>
    protected Rect              m_rect         = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
    protected float             m_orthoSize    = 100.0f;
    /// <summary>
    /// -1 sets every bit, so every layer is rendered until a narrower mask is set.
    /// </summary>
    protected int               m_cullingMask  = -1;

    /// <summary>
    /// When true, the manager copies Rotation to the Unity camera; otherwise it copies only
    /// Forward.
    /// </summary>
    public bool                 m_bExplicitRotation = false;

    protected CameraClearFlags  m_clearFlags = CameraClearFlags.Depth;

    public CCamera()
    {
        m_transform = new CIdolTransform();
    }
    /********** Public Properties **********/
    public Quaternion Rotation
    {
        get { return m_transform.rotation; }
        set { m_transform.rotation = value; }
    }
    public CameraClearFlags ClearFlags
    {
        get { return m_clearFlags; }
        set { m_clearFlags = value; }
    }
    public Rect ViewPortRect
    {
        get { return m_rect; }
        set { m_rect = value; }
    }
    public int CullingMask
    {
        get { return m_cullingMask; }
        set { m_cullingMask = value; }
    }
    public bool Orthographic
    {
        get { return m_isOrtho; }
        set { m_isOrtho = value; }
    }
    public float OrthographicSize
    {
        get { return m_orthoSize; }
        set { m_orthoSize = value; }
    }
    public bool Updateable
    {
        get { return m_updateable; }
        set { m_updateable = value; }
    }
    public virtual Vector3 Position 
    {
        get { return m_transform.position; }
        set { m_transform.position = value; }
    }
    public Vector3 Forward
    {
        get { return m_transform.forward; }
        set { m_transform.forward = value; }
    }
    /********** Public methods **********/
    public virtual void Init() 
    {
    }

    public virtual void Reset() 
    { 
        Init();
    }

    public virtual void Clear() 
    { 
    }

    public virtual void FixedFrame(float deltaTime) 
    {
	}
}
