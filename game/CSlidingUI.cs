/*
 * Moves a panel on or off screen along one axis, either gradually over frames or in a single jump.
 * Toggle and jump calls choose a direction. SlidePanel or JumpPanel turns that direction into
 * signed x/y distances read from the scale of m_sliderDistance, and Update uses up those distances
 * frame by frame until both reach zero. m_showing flips as soon as a move starts, while the slide
 * position passes through kInTransit and settles only when the move ends. m_callback receives this
 * object whenever a slide finishes or a jump is applied.
 */
using UnityEngine;

public class CSlidingUI : MonoBehaviour
{
    public enum eSlidePosition
    {
        kStartPosition,
		kInTransit,
        kEndPosition
    }

    /// <summary>
    /// Only the local scale of this transform is used: its x is the horizontal travel and its y the
    /// vertical travel.
    /// </summary>
    public Transform m_sliderDistance;
    public float m_slideSpeed = 100.0f;
    public eUIDirection m_offScreenDir = eUIDirection.kDown; // default to down since that is what we have done in the past
    public bool m_showing = true;
    public FinishedSlidingDelegate m_callback;

    public bool m_sliding = false;
    /// <summary>
    /// Signed distances still to travel. They accumulate, so a slide started before the previous
    /// one ends continues from the leftover amount rather than from a fixed target.
    /// </summary>
    float m_xDistanceRemaining = 0;
    float m_yDistanceRemaining = 0;
    /// <summary>
    /// Signed per-second speed shared by both axes; its sign matches the direction chosen in
    /// SlidePanel.
    /// </summary>
    float m_currentSpeed = 0;
    private eSlidePosition m_currentSlidePosition;

    public eSlidePosition CurrentSlidePosition()
    {
        return m_currentSlidePosition;
    }


    // Use this for initialization
    public void Start()
    {
        // Treats the panel's starting placement as shown (end) or hidden (start) according to
        // m_showing.
        if (m_showing)
        {
            m_currentSlidePosition = eSlidePosition.kEndPosition;
        }
        else
        {
            m_currentSlidePosition = eSlidePosition.kStartPosition;
        }

    }

    // Update is called once per frame
    public void Update()
    {
        if (m_sliding)
        {
            Vector3 cur_pos = transform.localPosition;
            // Each axis moves by one frame's step while more than a step remains, and otherwise
            // snaps by the remainder. For example, 300 to go at speed 100 with 0.5s frames moves
            // 50 per frame and lands exactly on the sixth frame. An axis with nothing left adds 0.
            if (Mathf.Abs(m_xDistanceRemaining) > Mathf.Abs(Time.deltaTime * m_currentSpeed))
            {
                cur_pos.x += Time.deltaTime * m_currentSpeed;
                m_xDistanceRemaining -= Time.deltaTime * m_currentSpeed;
            }
            else
            {
                //Slide remaining distance
                cur_pos.x += m_xDistanceRemaining;
                m_xDistanceRemaining = 0;
            }
            if (Mathf.Abs(m_yDistanceRemaining) > Mathf.Abs(Time.deltaTime * m_currentSpeed))
            {
                cur_pos.y += Time.deltaTime * m_currentSpeed;
                m_yDistanceRemaining -= Time.deltaTime * m_currentSpeed;
            }
            else
            {
                //Slide remaining distance
                cur_pos.y += m_yDistanceRemaining;
                m_yDistanceRemaining = 0;
            }
            transform.localPosition = cur_pos;
            if (m_xDistanceRemaining == 0 && m_yDistanceRemaining == 0)
            {
                //Finished sliding
                if (m_callback != null)
                {
                    m_callback(gameObject);
                }
                m_sliding = false;
                m_currentSlidePosition = m_showing ? eSlidePosition.kEndPosition : eSlidePosition.kStartPosition;
            }
        }

    }

    public void ToggleHideShow()
    {
        if (m_showing)
        {
            // This toggle has no guard and can be called mid-slide. StartSlidingPanel adds the
            // reverse distance to what remains, so 100 left plus -300 gives -200, and the panel
            // heads back from wherever it is.
            SlidePanel(m_offScreenDir);
        }
        else
        {
            SlidePanel((eUIDirection)((int)m_offScreenDir * -1));   // reverse the off screen direction
        }
        m_showing = !m_showing;
        m_currentSlidePosition = eSlidePosition.kInTransit;
    }

    // forces the panel to go to a certain position
    // fixes issues when this object's state changes
    // and it is in an off screen position
    // like re-disabling then re-enabling
    public void ToggleHideShow(bool shouldShow)
    {
        // Unlike the parameterless toggle, a request that matches the current state does nothing,
        // so it cannot reverse a panel by accident.
        if (shouldShow == m_showing)
        {
            return;
        }
        if (!shouldShow)
        {
            SlidePanel(m_offScreenDir);
            m_currentSlidePosition = eSlidePosition.kInTransit;
        }
        else
        {
            SlidePanel((eUIDirection)((int)m_offScreenDir * -1));   // reverse the off screen direction
            m_currentSlidePosition = eSlidePosition.kInTransit;
        }
        m_showing = shouldShow;
    }

    public void OnHideShowClicked()
    {
        ToggleHideShow();
    }

    public void SlidePanel(eUIDirection dir)
    {
        switch (dir)
        {
            case eUIDirection.kUp:
                StartSlidingPanel(0, m_sliderDistance.localScale.y, m_slideSpeed);
                break;
            case eUIDirection.kDown:
                // Distance and speed are negated together so the per-frame step in Update has the
                // same sign as the remaining distance.
                StartSlidingPanel(0, m_sliderDistance.localScale.y * -1, m_slideSpeed * -1);
                break;
            case eUIDirection.kLeft:
                StartSlidingPanel(m_sliderDistance.localScale.x * -1, 0, m_slideSpeed * -1);
                break;
            case eUIDirection.kRight:
                StartSlidingPanel(m_sliderDistance.localScale.x, 0, m_slideSpeed);
                break;
        }
    }

    void StartSlidingPanel(float xDistance, float yDistance, float speed)
    {
        m_xDistanceRemaining += xDistance;
        m_yDistanceRemaining += yDistance;
        m_currentSpeed = speed;
        m_sliding = true;
    }

    public void JumpPanel(bool shouldShow)
    {
        if (shouldShow == m_showing)
        {
            return;
        }
        if (!shouldShow)
        {
            JumpPanel(m_offScreenDir);
            m_currentSlidePosition = eSlidePosition.kStartPosition;
        }
        else
        {
            JumpPanel((eUIDirection)((int)m_offScreenDir * -1));   // reverse the off screen direction
            m_currentSlidePosition = eSlidePosition.kEndPosition;
        }
        m_showing = shouldShow;
    }

    public void JumpPanel(eUIDirection dir)
    {
        switch (dir)
        {
            case eUIDirection.kUp:
                JumpPanel(0, m_sliderDistance.localScale.y);
                break;
            case eUIDirection.kDown:
                JumpPanel(0, m_sliderDistance.localScale.y * -1);
                break;
            case eUIDirection.kLeft:
                JumpPanel(m_sliderDistance.localScale.x * -1, 0);
                break;
            case eUIDirection.kRight:
                JumpPanel(m_sliderDistance.localScale.x, 0);
                break;
        }
    }

    public void JumpPanel(float xDist, float yDist)
    {
        Vector3 cur_pos = transform.localPosition;
        // Any slide still pending is completed in the same jump, so the panel ends where the
        // queued slide would have stopped, plus the new offset.
        cur_pos.x += xDist + m_xDistanceRemaining;
        cur_pos.y += yDist + m_yDistanceRemaining;
        transform.localPosition = cur_pos;
        m_xDistanceRemaining = 0;
        m_yDistanceRemaining = 0;
        // Clears the slide without touching m_currentSlidePosition. JumpPanel(bool) sets it, but
        // direct callers of this overload do not.
        m_sliding = false;
        if (m_callback != null)
        {
            m_callback(gameObject);
        }
    }
}
