// Stand-in for the Google Play Games plug-in's sign-in (GooglePlayGames.PlayGamesPlatform): there is
// no Google service here. The Google account on the device is a setting that the host or a test
// chooses (s_deviceAccountId/Name); a sign-in answers with that account and fails while none is set,
// so no one is signed in unless told. Callbacks are answered at once.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			public string id { get; set; }
			public string userName { get; set; }
			public bool authenticated { get; set; }
		}

		/// <summary>The device's Google account that a sign-in answers with; null makes sign-in fail.</summary>
		public static string s_deviceAccountId;
		public static string s_deviceAccountName;

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get; private set; }

		LocalUser m_user = new LocalUser { id = string.Empty, userName = string.Empty };

		public ILocalUser localUser { get { return m_user; } }

		/// <summary>Makes the platform, signed out, the active social platform.</summary>
		public static PlayGamesPlatform Activate()
		{
			Instance = new PlayGamesPlatform();
			Social.Active = Instance;
			return Instance;
		}

		public void Authenticate(Action<bool> callback)
		{
			Authenticate(callback, false);
		}

		/// <summary>Signs in the device's account, if it has one; silent or not answers alike.</summary>
		public void Authenticate(Action<bool> callback, bool silent)
		{
			if (s_deviceAccountId != null)
				m_user = new LocalUser { id = s_deviceAccountId, userName = s_deviceAccountName, authenticated = true };
			callback(m_user.authenticated);
		}

		public bool IsAuthenticated()
		{
			return m_user.authenticated;
		}

		/// <summary>Signs out at once.</summary>
		public void SignOut()
		{
			m_user = new LocalUser { id = string.Empty, userName = string.Empty };
		}

		public bool IsSignOutInProgress()
		{
			return false;
		}

		/// <summary>A failure here is always the normal kind: the device has no account to sign in.</summary>
		public bool IsNormalSignInFailure()
		{
			return true;
		}
	}
}
