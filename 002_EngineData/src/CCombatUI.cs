/// <summary>
/// The combat window (the HUD): the missile battery buttons.
/// </summary>
public class CCombatUI : CWindow
{
	public CBatteryButton m_batteryButton;
}
