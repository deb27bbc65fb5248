/*
 * Keeps a singleton list of camera slots. Each slot pairs one Unity Camera with a set of CCamera
 * controllers, one of which is current. The constructor makes slot 0, and Create binds it to
 * Camera.main; NewActiveCamera adds further slots, each with a new Unity camera. Each FixedFrame
 * ticks every controller in every slot, then TransferToUnity copies each current controller's pose
 * and settings onto its slot's Unity camera and eases the field of view toward the requested
 * value. Calls with no index or name act on slot 0, and name lookups use the first slot with that
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCameraManager
{
    /// <summary>
    /// One slot: m_cameras lists its registered controllers, and m_currCamera is the one whose data
    /// reaches m_unityCamera. m_fov moves toward RequestedFOV by the fraction speed on each
    /// transfer.
    /// </summary>
    protected class ManagedCamera
    {
        public CCamera m_currCamera = null;
        public float RequestedFOV { get; set; }
        public float m_fov = 60.0f;
        public float speed = 0.2f;
        public Camera m_unityCamera = null;
        public string m_cameraName = "camera";
        public List<CCamera> m_cameras = new List<CCamera>();

        /// <summary>
        /// Sets the request and the current value together, so no easing follows; m_unityCamera
        /// must already be set.
        /// </summary>
        public void SetFov(float value)
        {
            RequestedFOV = value;
            m_fov = value;
            m_unityCamera.fieldOfView = m_fov;
        }

        public bool RequestedFOVSet
        {
            get
            {
                // Uses the same 0.5 tolerance below which TransferToUnity stops easing, so this
                // turns true exactly when easing ends.
                return (Mathf.Abs(this.RequestedFOV - this.m_fov) <= 0.5f);
            }
        }

        public float GetAspectRatio()
        {
            return m_unityCamera.aspect;
        }
    }

    private List<ManagedCamera> m_activeCameras = new List<ManagedCamera>();

    /// <summary>
    /// Slot 0 starts with no Unity camera and no controller, and both of its field-of-view values
    /// are 60.
    /// </summary>
    private CCameraManager()
    {
        ManagedCamera mc = new ManagedCamera();
        m_activeCameras.Add(mc);
        m_activeCameras[0].RequestedFOV = 60.0f;

        m_activeCameras[0].m_cameraName = "Main Camera";
    }

    /********** Public Static Properties **********/
    private static CCameraManager s_instance = null;
    public static CCameraManager Singleton
    {
        get { return s_instance; }
    }

    /// <summary>
    /// A second call logs an error and keeps the existing instance.
    /// </summary>
    public static void Create()
    {
        if (s_instance != null)
        {
            CIdolDebug.PrintError("CCameraManager already created!");
            return;
        }

        s_instance = new CCameraManager();

        // My addition - initially set 1st manager to unity's main camera
        if (Camera.main != null)
        {
            s_instance.UnityCamera = Camera.main;

            // hack to make sure god camera doesnt render anything on "gui" layer
			int guiLayer = LayerMask.NameToLayer("gui");
            // If no "gui" layer exists, NameToLayer gives -1; masking with 31 turns that into 31,
            // so bit 31 is cleared instead.
            s_instance.UnityCamera.cullingMask &= ~(1 << (guiLayer & 31));
        }
    }

    /// <summary>
    /// Only the reference is dropped; Unity cameras created by NewActiveCamera stay in the scene.
    /// </summary>
    public static void Shutdown()
    {
        s_instance = null;
    }

    public void SetOutlineScan(float value)
    {
    }

    /********** Public Properties **********/
    // Return the "first" camera in the first managed camera
    public CCamera CurrentCamera
    {
        get
        {            
            // This can still be null while slot 0 has no controller.
            if (m_activeCameras.Count > 0)
            {
                return m_activeCameras[0].m_currCamera;
            }
            else
            {
                return null;
            }
        }
    }

    public float FOV
    {
        get
        {
            if (m_activeCameras.Count > 0)
            {
                return m_activeCameras[0].m_fov;
            }
            else
            {
                return 60.0f;
            }
        }
    }

    /// <summary>
    /// Adds the controller to every slot that exists at call time; slots made later by
    /// NewActiveCamera do not get it. It becomes current in any slot that has none. Duplicates are
    /// not checked.
    /// </summary>
    public void AddCamera(CCamera cameraScript)
    {
        for (int x = 0; x < m_activeCameras.Count; x++)
        {
            m_activeCameras[x].m_cameras.Add(cameraScript);
            if (m_activeCameras[x].m_currCamera == null)
            {
                m_activeCameras[x].m_currCamera = cameraScript;
            }
        }
    }

    /// <summary>
    /// Removes the controller from every slot. Where it was current, the first remaining controller
    /// takes over, or null if none is left.
    /// </summary>
    public void RemoveCamera(CCamera cameraScript)
    {
        for (int x = 0; x < m_activeCameras.Count; x++)
        {
            m_activeCameras[x].m_cameras.Remove(cameraScript);
            if (m_activeCameras[x].m_currCamera == cameraScript)
            {
                m_activeCameras[x].m_currCamera = m_activeCameras[x].m_cameras.Count > 0 ? m_activeCameras[x].m_cameras[0] : null;
            }
        }
    }

    /// <summary>
    /// Removes only the first slot with that name and leaves its Unity camera in the scene. If slot
    /// 0 is removed, the index-less calls then act on whichever slot moves to index 0.
    /// </summary>
    public void RemoveCamera(string camName)
    {
        for (int x = 0; x < m_activeCameras.Count; x++)
        {
            if (m_activeCameras[x].m_cameraName == camName)
            {
                m_activeCameras.Remove(m_activeCameras[x]);
                break;
            }
        }
    }

    public Camera UnityCamera
    {
        get
        {
            if (m_activeCameras.Count > 0)
            {
                return m_activeCameras[0].m_unityCamera;
            }
            else
            {
                return null;
            }            
        }

        set
        {
            // Writes slot 0 without a count check; the slot exists from the constructor unless it
            // was removed by name.
            m_activeCameras[0].m_unityCamera = value;
        }
    }

    /// <summary>
    /// A controller added through AddCamera sits in every slot, so it gets Init once per slot.
    /// </summary>
    public void Init()
    {
        for (int x = 0; x < m_activeCameras.Count; x++)
        {
            for (int y = 0; y < m_activeCameras[x].m_cameras.Count; y++)
            {
                m_activeCameras[x].m_cameras[y].Init();
            }
        }
    }

    /// <summary>
    /// Matches exact runtime types, so a subclass does not match its base type. The first match
    /// becomes current; if none matches, the current controller stays. The slot must already have a
    /// current controller.
    /// </summary>
    public void ChangeCamera(Type type, int cameraIndex)
    {
        if (cameraIndex >= m_activeCameras.Count)
        {
            return;
        }

        if (m_activeCameras[cameraIndex].m_currCamera.GetType() == type)
        {
            return;
        }

        for (int x = 0; x < m_activeCameras[cameraIndex].m_cameras.Count; x++)
        {
            if (type == m_activeCameras[cameraIndex].m_cameras[x].GetType())
            {
                m_activeCameras[cameraIndex].m_currCamera = m_activeCameras[cameraIndex].m_cameras[x];
                break;
            }
        }
    }

    /// <summary>
    /// The controller is made current without being added to the slot's list, so Init, FixedFrame
    /// and Clear do not reach it through this slot.
    /// </summary>
    public void ChangeCamera(CCamera cam, int cameraIndex)
    {
        if (cameraIndex >= m_activeCameras.Count)
        {
            return;
        }

        if (m_activeCameras[cameraIndex].m_currCamera == cam)
        {
            return;
        }

        m_activeCameras[cameraIndex].m_currCamera = cam;
    }

    public void ChangeCamera(CCamera cam, string camName)
    {
        int cameraIndex = 0;
        // If no name matches, the loop leaves cameraIndex equal to Count, which the check below
        // treats as not found.
        for (cameraIndex = 0; cameraIndex < m_activeCameras.Count; cameraIndex++)
        {
            if (m_activeCameras[cameraIndex].m_cameraName == camName)
            {
                break;
            }
        }

        if (cameraIndex >= m_activeCameras.Count)
        {
            return;
        }

        if (m_activeCameras[cameraIndex].m_currCamera == cam)
        {
            return;
        }

        m_activeCameras[cameraIndex].m_currCamera = cam;
    }

    /// <summary>
    /// Same as the indexed version, applied to slot 0.
    /// </summary>
    public void ChangeCamera(Type type)
    {
        if (m_activeCameras[0].m_currCamera.GetType() == type)
        {
            return;
        }

        for (int x = 0; x < m_activeCameras[0].m_cameras.Count; x++)
        {
            if (type == m_activeCameras[0].m_cameras[x].GetType())
            {
                m_activeCameras[0].m_currCamera = m_activeCameras[0].m_cameras[x];
                break;
            }
        }
    }

    public void ChangeCamera(CCamera cam)
    {
        if (m_activeCameras[0].m_currCamera == cam)
        {
            return;
        }

        m_activeCameras[0].m_currCamera = cam;
    }

    /// <summary>
    /// Only reinitialises the controllers; slots and their field-of-view values are kept.
    /// </summary>
    public void Reset()
    {
        Init();
    }

    /// <summary>
    /// The lists are emptied, but m_currCamera stays set. The current controller is still copied to
    /// Unity, but FixedFrame no longer ticks it.
    /// </summary>
    public void Clear()
    {
        for (int x = 0; x < m_activeCameras.Count; x++)
        {
            for (int y = 0; y < m_activeCameras[x].m_cameras.Count; y++)
            {
                m_activeCameras[x].m_cameras[y].Clear();
            }
            m_activeCameras[x].m_cameras.Clear();
        }
    }

    /// <summary>
    /// Ticks every registered controller, current or not, and a controller shared by several slots
    /// is ticked once per slot. The transfer comes after the ticks so the Unity cameras show this
    /// frame's movement.
    /// </summary>
    public void FixedFrame(float deltaTime)
    {
        for (int x = 0; x < m_activeCameras.Count; x++)
        {
            for (int y = 0; y < m_activeCameras[x].m_cameras.Count; y++)
            {
                m_activeCameras[x].m_cameras[y].FixedFrame(deltaTime);
            }
        }

        TransferToUnity();
    }

    public bool IsActiveCamera(Type type, int cameraIndex)
    {
        if (cameraIndex >= m_activeCameras.Count)
        {
            return false;
        }

        // Compares exact runtime types, and the slot must have a current controller.
        return (type == m_activeCameras[cameraIndex].m_currCamera.GetType());
    }

    public bool IsActiveCamera(CCamera cam, int cameraIndex)
    {
        if (cameraIndex >= m_activeCameras.Count)
        {
            return false;
        }

        return (m_activeCameras[cameraIndex].m_currCamera == cam);
    }

    public bool IsActiveCamera(CCamera cam, string camName)
    {
        int cameraIndex = 0;
        for (cameraIndex = 0; cameraIndex < m_activeCameras.Count; cameraIndex++)
        {
            if (m_activeCameras[cameraIndex].m_cameraName == camName)
            {
                break;
            }
        }

        if (cameraIndex >= m_activeCameras.Count)
        {
            return false;
        }

        return (m_activeCameras[cameraIndex].m_currCamera == cam);
    }

    public bool IsActiveCamera(Type type)
    {
        return (type == m_activeCameras[0].m_currCamera.GetType());
    }

    public bool IsActiveCamera(CCamera cam)
    {
        return (m_activeCameras[0].m_currCamera == cam);
    }

    public void TransferToUnity()
    {
        // Only slot 0 stops the transfer. Another slot without a current camera is skipped, and
        // one lacking a Unity camera will throw in the loop below.
        if (m_activeCameras[0].m_unityCamera == null
            || m_activeCameras[0].m_currCamera == null
            || m_activeCameras[0].m_currCamera.Forward.sqrMagnitude == 0.0f)
        {
            return;
        }

        for (int x = 0; x < m_activeCameras.Count; x++)
        {
            ManagedCamera cam = m_activeCameras[x];
            if (cam.m_currCamera == null)
            {
                continue;
            }

            // With explicit rotation the full orientation is copied, roll included; otherwise only
            // the facing direction is set.
            if (cam.m_currCamera.m_bExplicitRotation)
            {
                cam.m_unityCamera.transform.rotation = cam.m_currCamera.Rotation;
            }
            else
            {
                cam.m_unityCamera.transform.forward = cam.m_currCamera.Forward;
            }
            cam.m_unityCamera.transform.position = cam.m_currCamera.Position;

            // Example with speed 0.2, request 90 and m_fov 60: 66, then 70.8, 74.64 and so on. The
            // gap shrinks to 0.8 of itself on each call, so a gap of 30 falls within 0.5 after 19
            // calls. The result can stay up to 0.5 away from the request.
            if (Mathf.Abs(cam.RequestedFOV - cam.m_fov) > 0.5f)
            {
                cam.m_fov = ((cam.RequestedFOV - cam.m_fov) * cam.speed) + cam.m_fov;
                cam.m_unityCamera.fieldOfView = cam.m_fov;
            }

            cam.m_unityCamera.rect               = cam.m_currCamera.ViewPortRect;
            cam.m_unityCamera.cullingMask        = cam.m_currCamera.CullingMask;
            cam.m_unityCamera.isOrthoGraphic     = cam.m_currCamera.Orthographic;
            cam.m_unityCamera.orthographicSize   = cam.m_currCamera.OrthographicSize;
            cam.m_unityCamera.clearFlags         = cam.m_currCamera.ClearFlags;
        }
    }

    /// <summary>
    /// Works like one pass of the transfer loop for a single slot, but it always sets forward,
    /// ignoring m_bExplicitRotation, and it leaves the clear flags unchanged. It still takes one
    /// easing step.
    /// </summary>
    protected void ForceTransferToUnity(ManagedCamera cam)
    {
        if (cam.m_unityCamera == null
            || cam.m_currCamera == null
            || cam.m_currCamera.Forward.sqrMagnitude == 0.0f)
        {
            return;
        }

        cam.m_unityCamera.transform.forward = cam.m_currCamera.Forward;
        cam.m_unityCamera.transform.position = cam.m_currCamera.Position;

        if (Mathf.Abs(cam.RequestedFOV - cam.m_fov) > 0.5f)
        {
            cam.m_fov = ((cam.RequestedFOV - cam.m_fov) * cam.speed) + cam.m_fov;
            cam.m_unityCamera.fieldOfView = cam.m_fov;
        }

        cam.m_unityCamera.rect = cam.m_currCamera.ViewPortRect;
        cam.m_unityCamera.cullingMask = cam.m_currCamera.CullingMask;
        cam.m_unityCamera.isOrthoGraphic = cam.m_currCamera.Orthographic;
        cam.m_unityCamera.orthographicSize = cam.m_currCamera.OrthographicSize;
    }

    /// <summary>
    /// Setting both values means no easing takes place. The Unity camera's fieldOfView is not
    /// written, and the transfer only writes it while easing, so the Unity camera keeps its old
    /// value.
    /// </summary>
    public void ResetFOV(float fov, int cameraIndex)
    {
        if (cameraIndex >= m_activeCameras.Count)
        {
            return;
        }

        m_activeCameras[cameraIndex].m_fov = fov;
        m_activeCameras[cameraIndex].RequestedFOV = fov;
    }

    /// <summary>
    /// Unlike the other two overloads, this sets only the request, so the camera eases toward fov
    /// instead of jumping.
    /// </summary>
    public void ResetFOV(float fov, string camName)
    {
        int cameraIndex = 0;
        for (cameraIndex = 0; cameraIndex < m_activeCameras.Count; cameraIndex++)
        {
            if (m_activeCameras[cameraIndex].m_cameraName == camName)
            {
                break;
            }
        }

        if (cameraIndex >= m_activeCameras.Count)
        {
            return;
        }

        m_activeCameras[cameraIndex].RequestedFOV = fov;
    }

    public void ResetFOV(float fov)
    {
        this.m_activeCameras[0].m_fov = fov;
        this.m_activeCameras[0].RequestedFOV = fov;
    }

    /// <summary>
    /// Sets the value, the request and the Unity camera at once; the named slot must have a Unity
    /// camera.
    /// </summary>
    public void SetFOVNow(float fov, string camName)
    {
        int cameraIndex = 0;
        for (cameraIndex = 0; cameraIndex < m_activeCameras.Count; cameraIndex++)
        {
            if (m_activeCameras[cameraIndex].m_cameraName == camName)
            {
                break;
            }
        }

        if (cameraIndex >= m_activeCameras.Count)
        {
            return;
        }

        m_activeCameras[cameraIndex].m_fov = fov;
        m_activeCameras[cameraIndex].RequestedFOV = fov;
        m_activeCameras[cameraIndex].m_unityCamera.fieldOfView = fov;
    }

    /// <summary>
    /// Returns the eased current value, not the request, and 60 when no slot has that name.
    /// </summary>
    public float GetFOV(string camName)
    {
        int cameraIndex = 0;
        for (cameraIndex = 0; cameraIndex < m_activeCameras.Count; cameraIndex++)
        {
            if (m_activeCameras[cameraIndex].m_cameraName == camName)
            {
                return m_activeCameras[cameraIndex].m_fov;
            }
        }
        // Not found.
        return 60.0f;
    }

    /// <summary>
    /// Reads the Unity camera's aspect, so the named slot must have a Unity camera.
    /// </summary>
    public float GetAspectRatio(string camName)
    {
        int cameraIndex = 0;
        for (cameraIndex = 0; cameraIndex < m_activeCameras.Count; cameraIndex++)
        {
            if (m_activeCameras[cameraIndex].m_cameraName == camName)
            {
                return m_activeCameras[cameraIndex].GetAspectRatio();
            }
        }

        // Not found.
        return 1.0f;

    }

    /// <summary>
    /// Searches only the registered list, so a controller made current through
    /// ChangeCamera(CCamera) without being added is not found.
    /// </summary>
    public CCamera GetCamera(Type type, int cameraIndex)
    {
        if (cameraIndex >= m_activeCameras.Count)
        {
            return null;
        }

        for (int x = 0; x < m_activeCameras[cameraIndex].m_cameras.Count; x++)
        {
            if (type == m_activeCameras[cameraIndex].m_cameras[x].GetType())
            {
                return m_activeCameras[cameraIndex].m_cameras[x];
            }
        }

        return null;
    }

    public CCamera GetCamera(Type type, string camName)
    {
        int cameraIndex = 0;
        for (cameraIndex = 0; cameraIndex < m_activeCameras.Count; cameraIndex++)
        {
            if (m_activeCameras[cameraIndex].m_cameraName == camName)
            {
                break;
            }
        }

        if (cameraIndex >= m_activeCameras.Count)
        {
            return null;
        }

        for (int x = 0; x < m_activeCameras[cameraIndex].m_cameras.Count; x++)
        {
            if (type == m_activeCameras[cameraIndex].m_cameras[x].GetType())
            {
                return m_activeCameras[cameraIndex].m_cameras[x];
            }
        }

        return null;
    }

    public CCamera GetCamera(Type type)
    {
        for (int x = 0; x < m_activeCameras[0].m_cameras.Count; x++)
        {
            if (type == m_activeCameras[0].m_cameras[x].GetType())
            {
                return m_activeCameras[0].m_cameras[x];
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike the type-based lookups, this returns the slot's current controller.
    /// </summary>
    public CCamera GetCamera(string camName)
    {
        int cameraIndex = 0;
        for (cameraIndex = 0; cameraIndex < m_activeCameras.Count; cameraIndex++)
        {
            if (m_activeCameras[cameraIndex].m_cameraName == camName)
            {
                return m_activeCameras[cameraIndex].m_currCamera;
            }
        }
        // Not found.
        return null;
    }

    public GameObject GetCameraObject(string camName)
    {
        for (int x = 0; x < m_activeCameras.Count; x++)
        {
            if (camName == m_activeCameras[x].m_cameraName)
            {
                // Slot 0 has a Unity camera only if Create found a Camera.main.
                return m_activeCameras[x].m_unityCamera.gameObject;
            }
        }
        return null;
    }

    public bool GetCameraFOVSet(string camName)
    {
        for (int x = 0; x < m_activeCameras.Count; x++)
        {
            if (camName == m_activeCameras[x].m_cameraName)
            {
                return m_activeCameras[x].RequestedFOVSet;
            }
        }
        // An unknown name reads as not yet set.
        return false;
    }

    /// <summary>
    /// The new slot holds only this controller, which is current. RequestedFOV is set, but m_fov
    /// keeps its default of 60, so the field of view eases from 60 toward fov. ForceTransferToUnity
    /// takes the first step.
    /// </summary>
    public GameObject NewActiveCamera(CCamera controller, string camName, float fov)
    {
        ManagedCamera mc = new ManagedCamera();
        mc.m_cameras.Add(controller);
        mc.m_currCamera = mc.m_cameras[0];
        mc.RequestedFOV = fov;
        mc.m_cameraName = camName;
        GameObject go = new GameObject();
        go.name = camName;
        Camera newCam = go.AddComponent<Camera>();
        mc.m_unityCamera = newCam;
        // Unity draws cameras in ascending depth order, so this one renders before cameras with a
        // higher depth.
        mc.m_unityCamera.depth = -5.0f;
        // The name is not checked for duplicates, and name lookups find only the first slot with a
        // given name.
        m_activeCameras.Add(mc);
        ForceTransferToUnity(mc);
        return go;
    }
}
