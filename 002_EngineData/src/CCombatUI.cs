/// <summary>
/// The combat window (the HUD): the missile battery buttons.
/// </summary>
public class CCombatUI : CWindow
{
	public CBatteryButton m_batteryButton;

	/// <summary>
	/// Opens with the battery button bound to the player's first missile battery; a click on it
	/// fires the battery at the AI's ship.
	/// </summary>
	public override void Open()
	{
		base.Open();
		CCombatShipBase ship = CEngagementManager.Singleton.GetPlayerShip();
		if (ship != null && ship.GunnerySystem.m_missileBatteries.Count > 0)
		{
			m_batteryButton.SetBattery(ship.GunnerySystem.m_missileBatteries[0]);
			m_batteryButton.m_clickedCallback = BatteryClicked;
		}
	}

	void BatteryClicked(CUIEventReceiver button)
	{
		CCombatShipBase ship = CEngagementManager.Singleton.GetPlayerShip();
		ship.GunnerySystem.FireBattery(ship.GunnerySystem.m_missileBatteries.IndexOf(m_batteryButton.m_battery), ship.m_missileLayer, 0);
	}
}
