/*
 * Keeps the Play Games sign-in state and the menu buttons in step. Awake signs in automatically on
 * a first play or when a saved flag says the player signed in before. It then shows the buttons
 * for the current static state, and the sign-in callback updates them later. The main button
 * toggles sign-in and sign-out. On success the callback saves the flag, renames a Guest player
 * once and reports both stored high scores.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class PlayGames : MonoBehaviour
{
    /// <summary>
    /// Static, so the state carries over when this menu object is created again.
    /// </summary>
    private static bool loggedIn;
    public tk2dUIItem playGames;
    public tk2dUIItem leaderboards;
    public tk2dUIItem achievements;
    public tk2dSprite background;
    public static bool LoggedIn { get { return loggedIn; } }

    void Awake()
    {
        if (Dalrilin.IsFirstPlay || DalrilinPrefs.Bool["PlayGamesAuth", false])
            Authenticate();

        // This runs before the sign-in callback answers, so it reflects the state from earlier in
        // the session.
        ManageServices(LoggedIn);
    }

    void OnEnable()
    {
        playGames.OnClick += PlayGamesClicked;
        leaderboards.OnClick += LeaderboardsClicked;
        achievements.OnClick += AchievementsClicked;
    }

    void OnDisable()
    {
        playGames.OnClick -= PlayGamesClicked;
        leaderboards.OnClick -= LeaderboardsClicked;
        achievements.OnClick -= AchievementsClicked;
    }

    void PlayGamesClicked()
    {
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Authenticate();
        }
        else
        {
            PlayGamesPlatform.Instance.SignOut();
            DalrilinPrefs.Bool["PlayGamesAuth", false] = false;
            SetLoggedIn(false);
        }
    }

    void LeaderboardsClicked()
    {
        // If the session has lapsed, the button only hides the services instead of opening the UI.
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
            SetLoggedIn(false);
        else
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    void AchievementsClicked()
    {
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
            SetLoggedIn(false);
        else
            PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    void Authenticate()
    {
        PlayGamesPlatform.Instance.localUser.Authenticate(success =>
        {
            SetLoggedIn(success);
            if (success)
            {
                DalrilinPrefs.Bool["PlayGamesAuth", false] = true;
                if (!DalrilinPrefs.Bool["PlayGamesNameChanged", false])
                {
                    if (Dalrilin.Name == "Guest")
                    {
                        string playGamesName = PlayGamesPlatform.Instance.localUser.userName;
                        // Keeps the text up to the first letter after the last space and adds a
                        // period: "Ann Lee" becomes "Ann L.", and a name with no space, such as
                        // "Sam", becomes "S.".
                        playGamesName = playGamesName.Substring(0, playGamesName.LastIndexOf(" ") + 2) + ".";
                        Dalrilin.Name = playGamesName;
                    }
                    // The flag is set even when the name was not Guest, so this renaming is
                    // attempted only on the first successful sign-in.
                    DalrilinPrefs.Bool["PlayGamesNameChanged", false] = true;
                }
                
                PlayGamesPlatform.Instance.ReportScore(
                    DalrilinHighscore.Mode["classic"].Player.Score,
                    "YOUR_CLASSIC_LEADERBOARD_ID",
                    scoreReport => { });
                PlayGamesPlatform.Instance.ReportScore(
                    DalrilinHighscore.Mode["endless"].Player.Score,
                    "YOUR_ENDLESS_LEADERBOARD_ID",
                    scoreReport => { });
            }
            else
            {
                DalrilinPrefs.Bool["PlayGamesAuth", false] = false;
            }
        });
    }

    void ManageServices(bool state)
    {
        playGames.GetComponent<tk2dSprite>().SetSprite(state ? "PlayGamesButton" : "PlayGamesButtonOff");
        leaderboards.gameObject.SetActive(state);
        achievements.gameObject.SetActive(state);
        background.gameObject.SetActive(state);
    }

    void SetLoggedIn(bool value)
    {
        loggedIn = value;
        ManageServices(loggedIn);
    }
}
