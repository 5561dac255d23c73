// Stand-in for the Play Games plug-in's client interface: what PlayGamesPlatform asks of a client.
using System;

namespace GooglePlayGames
{
	public interface IPlayGamesClient
	{
		void Authenticate(Action<bool> callback);
		bool IsAuthenticated();
		void SignOut();
		string GetUserDisplayName();
		void SubmitScore(string leaderboardId, long score, Action<bool> callback);
		void ShowLeaderboardUI();
		void ShowAchievementsUI();
	}
}
