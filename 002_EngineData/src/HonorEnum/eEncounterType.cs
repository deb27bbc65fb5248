namespace HonorEnum
{
	/// <summary>
	/// The kinds of encounter; a PvP one is fought against another player or the PvP AI.
	/// </summary>
	public enum eEncounterType
	{
		kStory,
		kPVP
	}
}
