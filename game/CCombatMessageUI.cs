/*
 * Displays one combat notice (officer avatar, system name, message text) and dismisses itself
 * through its owning queue after a fixed visible time or when clicked. SetMessage stores the data
 * and officer and calls Setup, which fills the widgets and restarts the timer; Update advances the
 * timer each frame. Deactivate hands the widget back to the queue for reuse.
 */
using UnityEngine;

public class CCombatMessageUI: MonoBehaviour
{
    #region Members

    public UISprite                     m_avatar;
    public UILabel                      m_title;
    public UILabel                      m_message;
    public UISprite                     m_typeSprite;

    /// <summary>
    /// Must be assigned, since Deactivate calls it unconditionally.
    /// </summary>
    public CCombatMessageQueue          m_queue;

    private HonorStatic.CCombatMessageData  m_currentMsg;
    private CPlayerOfficer                  m_officer;
    private CTimer                          m_visibleTimer;

    /// <summary>
    /// Seconds a notice stays up; Unity calls Update only on active objects, so queued hidden
    /// notices do not count down until shown.
    /// </summary>
    private static float                    c_visibleTime   = 5.0f;

    #endregion

    #region Properties

    public eCombatMessageType MessageType
    {
        get { return m_currentMsg.m_type; }
    }

    public CPlayerOfficer Officer
    {
        get { return m_officer; }
    }

    public string SpriteName
    {
        get
        {
            // Every type currently maps to the same sprite.
            switch (m_currentMsg.m_type)
            {
                case eCombatMessageType.kHullBreach:
                    return "exclamation";
                case eCombatMessageType.kComponentUnpowered:
                    return "exclamation";
                case eCombatMessageType.kNoCrew:
                    return "exclamation";
            }

            return "exclamation";
        }
    }

    #endregion

    #region Public Functions

    public void Init()
    {
        m_visibleTimer = new CTimer();
        m_visibleTimer.Init(c_visibleTime);
    }

    public void SetMessage(HonorStatic.CCombatMessageData message, CPlayerOfficer officer)
    {
        // Pooled instances are reused, so the timer is created once on first use and only reset
        // afterwards.
        if (m_visibleTimer == null)
            Init();

        m_currentMsg = message;
        m_officer = officer;

        Setup();
    }

    public void Setup()
    {
        CUtilFunctions.SetSprite(m_avatar, m_officer.m_data.m_spriteName, true);
        CUtilFunctions.SetSprite(m_typeSprite, SpriteName, true);
        // The title comes from the officer's first system, so the officer must have at least one
        // system.
        m_title.textKey = m_officer.Systems[0].m_def.SystemName.ToUpper();
        m_message.textKey = m_currentMsg.m_message.ToUpper();

        m_visibleTimer.Reset();
        m_visibleTimer.Start();
    }

    #endregion

    #region Callbacks

    public void Update()
    {
        m_visibleTimer.Update(Time.deltaTime);

        if(m_visibleTimer.IsElapsed)
        {
            Deactivate();
        }
    }

    public void OnClick()
    {
        // Opens the panel for the officer's first system before dismissing the notice.
        CHonorUIRoot.Singleton.OpenSystem((int)m_officer.Systems[0].m_def.SystemType);
        Deactivate();
    }

    public void Deactivate()
    {
        m_queue.DeactivateMessage(this);
        m_visibleTimer.Reset();
    }

    #endregion
}
