/*
 * Chooses the Play Games client for the platform: DummyClient inside the Unity editor and
 * AndroidClient everywhere else.
 */
using UnityEngine;
using GooglePlayGames.Android;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal class PlayGamesClientFactory
    {
        public PlayGamesClientFactory()
        {
        }

        internal static IPlayGamesClient GetPlatformPlayGamesClient()
        {
            if (Application.isEditor)
            {
                return new DummyClient();
            }
            return new AndroidClient();
        }
    }
}
