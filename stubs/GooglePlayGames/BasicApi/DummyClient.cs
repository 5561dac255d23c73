// Stand-in for the Play Games plug-in's DummyClient, the editor's client: it never signs in.
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
	public class DummyClient : IPlayGamesClient
	{
		public void Authenticate(Action<bool> callback)
		{
			Log("Authenticate");
			callback(false);
		}

		public bool IsAuthenticated()
		{
			return false;
		}

		public void SignOut()
		{
			Log("SignOut");
		}

		public string GetUserDisplayName()
		{
			return "";
		}

		public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
		{
			Log("SubmitScore");
			callback(false);
		}

		public void ShowLeaderboardUI()
		{
			Log("ShowLeaderboardUI");
		}

		public void ShowAchievementsUI()
		{
			Log("ShowAchievementsUI");
		}

		static void Log(string method)
		{
			Debug.Log("DummyClient: " + method + " (no Play Games in the editor)");
		}
	}
}
