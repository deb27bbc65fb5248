/*
 * A camera placed once at a given position, up and forward direction, with no motion per frame.
 */
using UnityEngine;

public class CFixedCamera : CCamera 
{
    public CFixedCamera(Vector3 position, Vector3 forward, Vector3 up)
        : base()
    {		
        m_transform.position = position;
        m_transform.up = up;
        forward.Normalize();
        m_transform.forward = forward;
    }
}
