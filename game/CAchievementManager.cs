using System.Collections.Generic;

/// <summary>
/// The player's progress towards each achievement, by achievement ID.
/// </summary>
public class CAchievementManager
{
	public static CAchievementManager Singleton { get; private set; }

	public Dictionary<string, int> m_progress = new Dictionary<string, int>();

	public static void Create()
	{
		Singleton = new CAchievementManager();
	}

	public void ReportAchievementProgress(string achievementID, int progress)
	{
		int total;
		m_progress.TryGetValue(achievementID, out total);
		m_progress[achievementID] = total + progress;
	}
}
