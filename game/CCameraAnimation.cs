/*
 * Drives a CCamera from a Unity animation. While the clip plays, Update copies the animated
 * object's position and rotation onto the camera. A coroutine fires the completion callback after
 * the clip's length has passed. StartAnim must come first, since it stores the clip name that the
 * wait looks up.
 */
using UnityEngine;
using System.Collections;

public class CCameraAnimation : MonoBehaviour 
{
    public CCamera m_controllerToAnimate;
    public Animation m_animation;
    public GameObject m_movingObject;

    /// <summary>
    /// Set by StartAnim and read by WaitForAnimEnd to find the clip length.
    /// </summary>
    private string m_animName = string.Empty;

    [HideInInspector] public delegate void AnimationComplete();
    private AnimationComplete AnimCompleteCB { get; set; }

    public void Init()
    {
        if (m_animation != null)
        {
            m_animation.Stop();
        }
    }

    public void StartAnim(string animName, PlayMode playMode, AnimationComplete animCB)
    {
        AnimCompleteCB = animCB;
        m_animName = animName;
        if (m_animation != null)
        {
            m_animation.Stop();
            m_animation.Play(animName, playMode);
            // A wait left from an earlier animation would call the new callback too early.
            StopCoroutine("WaitForAnimEnd");
            StartCoroutine("WaitForAnimEnd");
        }
    }

    // Called by Unity.
    private void Update()
    {
        if (m_animation != null && m_animation.isPlaying)
        {
            // The rotation reaches the Unity camera only if the controller's m_bExplicitRotation
            // is set; otherwise the manager applies its Forward.
            m_controllerToAnimate.Position = m_movingObject.transform.position;
            m_controllerToAnimate.Rotation = m_movingObject.transform.rotation;
        }
    }

    public IEnumerator WaitForAnimEnd()
    {
        // Waits one length of the clip at normal speed, so a looping clip still fires the callback
        // after a single pass.
        yield return new WaitForSeconds(m_animation[m_animName].length);
        if (AnimCompleteCB != null)
        {
            AnimCompleteCB();
        }
    }
}
