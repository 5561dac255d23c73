// Stand-in for the Play Games plug-in's PlayGamesPlatform and its local user: a front over the client that
// the first commit's PlayGamesClientFactory picks for the platform.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>
	/// Unlike the plug-in's class, which implements ISocialPlatform and is installed with Activate,
	/// this front has neither and is reached only through Instance.
	/// </summary>
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform instance;

		private readonly IPlayGamesClient client;
		private readonly PlayGamesLocalUser user;

		private PlayGamesPlatform()
		{
			client = PlayGamesClientFactory.GetPlatformPlayGamesClient();
			user = new PlayGamesLocalUser(this);
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		internal void Authenticate(Action<bool> callback)
		{
			client.Authenticate(callback);
		}

		public bool IsAuthenticated()
		{
			return client.IsAuthenticated();
		}

		public void SignOut()
		{
			client.SignOut();
		}

		internal string GetUserDisplayName()
		{
			return client.IsAuthenticated() ? client.GetUserDisplayName() : "";
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			client.SubmitScore(board, score, callback);
		}

		public void ShowLeaderboardUI()
		{
			client.ShowLeaderboardUI();
		}

		public void ShowAchievementsUI()
		{
			client.ShowAchievementsUI();
		}
	}

	internal class PlayGamesLocalUser : ILocalUser
	{
		private readonly PlayGamesPlatform platform;

		internal PlayGamesLocalUser(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		public void Authenticate(Action<bool> callback)
		{
			platform.Authenticate(callback);
		}

		public string userName
		{
			get { return platform.GetUserDisplayName(); }
		}
	}
}
