/*
 * Drives one combat button for a missile battery: each frame it refreshes the shown missile, its
 * count, its reload slider and a ready animation from the battery's state. SetBattery binds either
 * a live battery, which also resets the warning and ready tween and sets up the system strength
 * panel for the first button only, or just a missile definition; both store the button's local
 * position as UIPosition. The collider's enabled flag doubles as the button's ready state:
 * EnableButton sets it, being out of combat clears it, and UpdateBattery reads it to choose
 * between reload progress and an empty slider.
 */
using UnityEngine;
using HonorStatic;

public class CBatteryButton : CUIEventReceiver 
{
	public UILabel			m_missileName;
	public UISprite 		m_missileIcon;
	public UILabel			m_missileCount;
		
	public UISprite			m_sliderImage;
	public UISlider			m_slider;	
	public GameObject		m_infinity;
	
	public UISprite			m_defTypeIcon;
	public UISprite			m_defTypeIcon2;
	public UILabel			m_targetLabel;
	public CUIEventReceiver	m_menuButton;
	public UISprite         m_menuButtonBG;	
	public GameObject       m_warning;
	public TweenAlpha		m_missileReady;
	
	public CDefStrengthUI 	m_sysStrength;
	
	//--------------------------------------------------------------------------
	public CMissileBattery  m_battery = null;
    public HonorStatic.MissileDef m_missileDef = null;

    private Vector3 m_uiPos;
    public Vector3 UIPosition
    {
        get { return m_uiPos; }
    }
	
	/// <summary>
	/// Tracks whether the ready tween has been started for the current enabled period, so it
	/// restarts only once each time the button becomes enabled.
	/// </summary>
	private bool m_readyPlayed = false;	
	//--------------------------------------------------------------------------	
    public void SetBattery(CMissileBattery battery)
    {
		m_battery = battery;
        m_uiPos = transform.localPosition;
		UpdateBattery();
		
		if(m_missileReady != null)
			m_missileReady.enabled = false;
		
		if(m_warning != null)
		    m_warning.SetActive(false);
		
		if(m_sysStrength != null)
		{
			
		    if(m_id > 0)
		    {
				 // only want to display this info for the first battery
		        m_sysStrength.gameObject.SetActive(false);
		    }
		    else
		    {
		        m_sysStrength.Setup(battery.m_ownerSystem);
		    }
		}
		
        // A newly bound battery starts clickable; the next update turns it off again if not in
        // combat.
        collider.enabled = true;		
    }

    //--------------------------------------------------------------------------
    public void SetBattery(HonorStatic.MissileDef missileDef)
    {
        m_missileDef = missileDef;
        m_uiPos = transform.localPosition;
        UpdateBattery();
    }
	
	public override void Update ()
	{
		base.Update();		
		UpdateBattery();
	}
	
	//--------------------------------------------------------------------------	
	public void UpdateBattery()
	{
		// Out of combat the collider is always switched off; in combat it is left as EnableButton
		// set it.
		if(!CHonorGlobals.Singleton.InCombat)
		{
			collider.enabled = CHonorGlobals.Singleton.InCombat;	
		}
		
		if(m_battery != null)
		{
			if (m_missileDef != null)
			{
				SetMissileInfo(m_missileDef);
				// The slider is the reload timer over the base reload time plus the owner system's
				// reload time: a timer of 3 with 4 + 2 gives 0.5.
				m_slider.value = m_battery.m_reloadTimer / (m_missileDef.m_missileData.m_baseReloadTime + m_battery.m_ownerSystem.ReloadTime);
			}
			else
			{
				// The warning shows once the owner system's strength drops to 0 or below.
				m_warning.SetActive(m_battery.m_ownerSystem.CurrentStrength <= 0);
				
				if(m_battery.m_loadedMissile != null)
				{
					SetMissileInfo(m_battery.m_loadedMissile);
					
					if(collider.enabled)
					{
						m_slider.value = m_battery.ReloadTime;
					}
					else
					{
						// disabled buttons then have an empty slider in the displayed missile
						m_slider.value = 0;
					}
					
					if(m_missileReady != null)
					{						
						// The tween starts afresh on the first update after the button becomes
						// enabled and stops when it is disabled.
						if(!m_readyPlayed && collider.enabled)
						{
							m_missileReady.ResetToBeginning();
							m_missileReady.enabled = true;
							m_readyPlayed = true;
						}
						else if(m_readyPlayed && !collider.enabled)
						{
							m_missileReady.enabled = false;
							m_readyPlayed = false;
						}
					}
					
					if(m_sysStrength != null)
					    m_sysStrength.gameObject.SetActive(m_id == 0 && collider.enabled);	
				}
				else if(m_battery.m_pendingLoad == null && m_battery.m_nextLoad == null)
				{
					m_missileName.textKey = "Empty";
					m_infinity.SetActive(false);
					m_defTypeIcon.gameObject.SetActive(false);					
					m_missileIcon.gameObject.SetActive(false);
					m_targetLabel.text = string.Empty;					
					m_missileCount.text = string.Empty;
					m_slider.value = 0;
					
					if(m_missileReady != null)
					{						
					    m_missileReady.enabled = false;
						m_readyPlayed = false;
					}
					
					if(m_sysStrength != null)
					    m_sysStrength.gameObject.SetActive(m_id == 0 && collider.enabled);						
				}
				else
				{
					// While a load is under way, the ready tween stops, and a pending load is
					// shown ahead of the next load.
					if(m_readyPlayed && m_missileReady != null)
					{
					    m_missileReady.enabled = false;
						m_readyPlayed = false;
					}
					
					if(collider.enabled)
					{
						m_slider.value = m_battery.ReloadTime;
					}
					else
					{
						m_slider.value = 0;
					}
				
					if(m_battery.m_pendingLoad != null)
					{
						SetMissileInfo(m_battery.m_pendingLoad);
					}
					else
					{
						SetMissileInfo(m_battery.m_nextLoad);
					}
					
					if(m_sysStrength != null)
					    m_sysStrength.gameObject.SetActive(m_id == 0 && collider.enabled);					
				}
			}
		}
	}
	
    private void SetMissileInfo(HonorStatic.MissileDef missileDef)
    {
		m_defTypeIcon.gameObject.SetActive(true);
        m_defTypeIcon.color = missileDef.RadarColor;
        if (m_defTypeIcon2 != null)
            m_defTypeIcon2.color = new Color(missileDef.RadarColor.r, missileDef.RadarColor.g, missileDef.RadarColor.b, 0.0f);

        m_missileName.textKey = missileDef.ItemName;
        CUtilFunctions.SetSprite(m_missileIcon, missileDef.CombatSpriteName, true);
        
        m_targetLabel.textKey = missileDef.ItemName + " Target";
        
        SetMissileCount(missileDef);
    }
    
	private void SetMissileCount(HonorStatic.MissileDef missileDef)
	{

        int count = CHonorGlobals.Singleton.PlayerData.GetNumMissiles(missileDef.m_missileData.key);
        // A negative count shows the infinity marker instead of a number; otherwise the count uses
        // group separators, as in x1,250.
        if (count >= 0)
		{
			m_infinity.SetActive(false);
			m_missileCount.text = "x" + string.Format("{0:n0}", count);
		}
		else
		{
			m_infinity.SetActive(true);
			m_missileCount.text = string.Empty;
		}
	}
	
    //--------------------------------------------------------------------------
	public override void OnDragOver()
	{
		// Dragging onto the button counts as a click.
		base.OnDragOver ();
		OnClick();
	}
	
    //--------------------------------------------------------------------------
	public void EnableButton(bool enableButton)
	{
        collider.enabled = enableButton;
	}
}
