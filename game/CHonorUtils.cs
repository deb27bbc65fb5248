/// <summary>
/// Values shared by the game's screens: the depths that keep the room minigame's gem reward and its
/// rising text above the room's tiles.
/// </summary>
public static class CHonorUtils
{
	public const int MINIGAME_REWARD_DEPTH = 40;
	public const int MINIGAME_REWARDTEXT_DEPTH = 41;
}
