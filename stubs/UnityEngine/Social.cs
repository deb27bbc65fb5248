// Stand-in for Unity's Social API: the platform's local user, with only the name; no one is signed
// in (the name is null) until a sign-in sets it.
namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string userName { get; }
	}

	public class LocalUser : ILocalUser
	{
		public string userName { get; set; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly SocialPlatforms.LocalUser s_localUser = new SocialPlatforms.LocalUser();

		public static SocialPlatforms.ILocalUser localUser { get { return s_localUser; } }
	}
}
