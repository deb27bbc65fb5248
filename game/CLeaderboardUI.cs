using UnityEngine;

/// <summary>
/// A leaderboard shown as three columns of lines (rank, name, score), or a message in their place.
/// </summary>
public class CLeaderboardUI : MonoBehaviour
{
	public UILabel m_ranks;
	public UILabel m_names;
	public UILabel m_scores;
	public UILabel m_errorMessage;

	public void ClearText()
	{
		m_ranks.text = m_names.text = m_scores.text = m_errorMessage.text = string.Empty;
	}

	public void AddRank(string rank)
	{
		AddLine(m_ranks, rank);
	}

	public void AddName(string name)
	{
		AddLine(m_names, name);
	}

	public void AddScore(string score)
	{
		AddLine(m_scores, score);
	}

	public void AddErrorMessage(string message)
	{
		m_errorMessage.text = message;
	}

	private static void AddLine(UILabel column, string line)
	{
		column.text = column.text.Length == 0 ? line : column.text + "\n" + line;
	}
}
