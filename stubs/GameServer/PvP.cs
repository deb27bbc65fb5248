// Game server stand-in: PvP results the game reports itself (PvPAIVictory.php, a win against the
// PvP AI). A win earns one star.
using System.Collections.Specialized;

namespace GameServer
{
	static class PvP
	{
		/// <summary>Form field "stars": the stars the player held. Answers with the stars held after the win.</summary>
		public static string PvPAIVictory(Server server, NameValueCollection form)
		{
			int stars;
			int.TryParse(form["stars"], out stars);
			return (stars + 1).ToString();
		}
	}
}
