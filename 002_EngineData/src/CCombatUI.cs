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
		int index = ship.GunnerySystem.m_missileBatteries.IndexOf(m_batteryButton.m_battery);
		CMissileBattery battery = m_batteryButton.m_battery;
		if (!CPvPManager.Singleton.m_playingPvPAgainstPlayer)
			ship.GunnerySystem.FireBattery(index, ship.m_missileLayer, 0);
		else if (battery.m_loadedMissile != null)
		{
			// Against another player the salvo fires here and in the opponent's game under one salvo ID.
			CGameplayMessageFireMissiles fire = new CGameplayMessageFireMissiles(0, index, battery.m_loadedMissile.m_missileData.key, battery.m_numMissilesLoaded);
			fire.Process();
			CPvPManager.Singleton.SendGameplayMessage(fire);
		}
	}
}
