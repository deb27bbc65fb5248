/*
 * A camera held at one position that turns each fixed frame to face a target Transform. Only its
 * forward direction changes.
 */
using UnityEngine;

public class CFixedFollowCamera : CFixedCamera
{    
    protected Transform m_target = null;

    public CFixedFollowCamera(Vector3 position, Transform target)
        : base(position,
                ((target.transform.position - position)),
                new Vector3(0,1,0))
    {
        Position = position;

        m_target = target;
        // The direction is worked out again from the stored position. A target at the camera's own
        // position gives a zero vector, which Normalize leaves at zero.
        Vector3 forward = m_target.transform.position - m_transform.position;
        forward.Normalize();
        m_transform.forward = forward;
        m_updateable = true;
    }


    /********** Public Properties **********/
    public Transform Target
    {
        get { return m_target; }
        set { m_target = value; }
    }

    public override void FixedFrame(float deltaTime) 
    {
        base.FixedFrame(deltaTime);

        if ( m_updateable )
        {
            Vector3 forward = m_target.position - m_transform.position;
            forward.Normalize();

            // Keeps the previous forward when the target lies within about 2.6 degrees of straight
            // up or down (|dot| of 0.999 or more).
            if( Mathf.Abs( Vector3.Dot( forward, m_transform.up ) ) < 0.999f )
            {
                m_transform.forward = forward;
            }
        }
    }
}
