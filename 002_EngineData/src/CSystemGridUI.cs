using UnityEngine;

/// <summary>
/// A system room's grid of tiles, with the pool of gem rewards its minigame hands out.
/// </summary>
public class CSystemGridUI : MonoBehaviour
{
	public GameObject m_minigameRewardPrefab;
	public int m_numMinigameRewards;
	public GameObjectPoolManager m_minigameRewards = new GameObjectPoolManager();

	void Awake()
	{
		m_minigameRewards.PreloadObject(m_minigameRewardPrefab, m_numMinigameRewards, transform);
	}

	/// <summary>
	/// Takes a collected gem reward back into the pool.
	/// </summary>
	public void ReleaseMinigameReward(CMinigameRewardItemUI reward)
	{
		m_minigameRewards.ReleaseObject(reward);
	}
}
