using UnityEngine;

/// <summary>
/// Runs one engagement: the player's ship against the AI's (or another player's) ship.
/// </summary>
public class CEngagementManager : MonoBehaviour
{
	public static CEngagementManager Singleton { get; private set; }

	void Awake()
	{
		Singleton = this;
	}
}
