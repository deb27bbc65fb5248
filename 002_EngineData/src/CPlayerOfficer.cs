/// <summary>
/// One of the player's officers: the officer's level data and upgrade state.
/// </summary>
public class CPlayerOfficer
{
}
