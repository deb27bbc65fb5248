/// <summary>
/// The combat window (the HUD): the missile battery buttons.
/// </summary>
public class CCombatUI : CWindow
{
	public CBatteryButton m_batteryButton;

	/// <summary>
	/// Opens with the battery button bound to the player's first missile battery.
	/// </summary>
	public override void Open()
	{
		base.Open();
		CCombatShipBase ship = CEngagementManager.Singleton.GetPlayerShip();
		if (ship != null && ship.GunnerySystem.m_missileBatteries.Count > 0)
			m_batteryButton.SetBattery(ship.GunnerySystem.m_missileBatteries[0]);
	}
}
