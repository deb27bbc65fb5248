// Stand-in for Unity's Social API: the active social platform (a sign-in plug-in sets it) and its
// local user. Until one is set, the active platform is the local one, whose user is not signed in.
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	class Local : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser { get { return this; } }
		public string id { get { return "0"; } }
		public string userName { get { return ""; } }
		public bool authenticated { get { return false; } }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}
