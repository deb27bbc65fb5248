/// <summary>
/// The player's PvP record: the stars (points) held now and those held before the last match.
/// </summary>
public class CPvPData
{
	public int m_points;
	public int m_previousPoints;

	/// <summary>
	/// A first record: the player held no stars before it.
	/// </summary>
	public CPvPData(int points)
	{
		m_points = points;
	}
}
