namespace HonorEnum
{
	/// <summary>
	/// The kinds of encounter. The after-combat result screens (CAfterCombatUI.Open) are shown for a
	/// kPVP one: the rank in a PvP match against another player or the PvP AI, else the victory
	/// with its loot or the defeat; the sector's fights are of that kind.
	/// </summary>
	public enum eEncounterType
	{
		kStory,
		kPVP
	}
}
