// Stand-in for the Play Games plug-in's AndroidClient: signs in as the player the PLAYGAMES_USER setting
// names (fails when it is unset or empty) and keeps the best reported score per leaderboard.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.Android
{
	public class AndroidClient : IPlayGamesClient
	{
		private string userName;
		private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

		/// <summary>
		/// Calls back before it returns; the plug-in's client calls back later, once sign-in
		/// through Google ends.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			string user = Environment.GetEnvironmentVariable("PLAYGAMES_USER");
			if (string.IsNullOrEmpty(user))
			{
				userName = null;
				Debug.Log("AndroidClient: sign-in failed, no player set (PLAYGAMES_USER)");
				callback(false);
				return;
			}
			userName = user;
			Debug.Log("AndroidClient: signed in as " + user);
			callback(true);
		}

		public bool IsAuthenticated()
		{
			return userName != null;
		}

		public void SignOut()
		{
			Debug.Log("AndroidClient: signed out");
			userName = null;
		}

		public string GetUserDisplayName()
		{
			return userName;
		}

		/// <summary>Fails (callback false) while signed out.</summary>
		public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
		{
			if (userName == null)
			{
				Debug.Log("AndroidClient: score " + score + " for " + leaderboardId + " not reported, not signed in");
				callback(false);
				return;
			}
			long best;
			if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
			{
				bestScores[leaderboardId] = score;
			}
			Debug.Log("AndroidClient: score " + score + " reported to " + leaderboardId);
			callback(true);
		}

		/// <summary>
		/// Only logs the kept scores, where the plug-in's client opens the leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI()
		{
			if (bestScores.Count == 0)
			{
				Debug.Log("AndroidClient: leaderboards: no scores");
			}
			foreach (KeyValuePair<string, long> entry in bestScores)
			{
				Debug.Log("AndroidClient: leaderboard " + entry.Key + ": " + userName + " " + entry.Value);
			}
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("AndroidClient: achievements: none");
		}
	}
}
