/*
 * Handles Google Play Games sign-in, leaderboards, achievements and events for a Unity scene
 * component. Start looks up a GameController and, unless the player signed out earlier, calls
 * LogIn after 1.5 seconds. LogIn and LogOut store that choice under the "AutoLogIn" PlayerPrefs
 * key. The reporting methods trim the given ID and send it through Unity's Social API or the
 * PlayGamesPlatform instance, ignoring the result.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using System;
using UnityEngine;

public class GooglePlayGamesManager : MonoBehaviour
{
    private GameController gameController;

    public string highscoreLeaderboard;
    public string highscoreNoContinueLeaderboard;
    public string diamondsCollectedLeaderboard;
    public string totalScoreLeaderboard;

    public string ach_score5;
    public string ach_score10;
    public string ach_score20;
    public string ach_score30;
    public string ach_score40;
    public string ach_score50;

    public string ach_diamonds25;
    public string ach_diamonds50;

    public string ach_heroes5;
    public string ach_heroesAll;

    public string ach_dieBottom;
    public string ach_dieBlade;
    public string ach_dieExplode;

    public string ach_total100;
    public string ach_total1000;
    public string ach_total10000;

    public string ach_dead100;
    public string ach_diamond1000;
    public string ach_diamond10000;

    public string event_source;
    public string event_sink;

    void Start()
    {
        gameController = FindObjectOfType<GameController>();
        // A default of 1 means a first launch with no saved key signs in automatically; only
        // LogOut stores 0.
        if (PlayerPrefs.GetInt("AutoLogIn", 1) == 1)
        {
            // Invoke looks the method up by name, so renaming LogIn would silently stop this
            // delayed call.
            Invoke("LogIn", 1.5f);
        }
    }

    public void LogIn()
    {
        // The platform is initialized and activated before Authenticate so that Social calls go to
        // Play Games.
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) =>
        {
            Debug.Log("Google Play Games login success: " + success);
        });
        // The flag is saved without waiting for the authentication result.
        PlayerPrefs.SetInt("AutoLogIn", 1);
        PlayerPrefs.Save();
    }

    public void LogOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        PlayerPrefs.SetInt("AutoLogIn", 0);
        PlayerPrefs.Save();
    }

    public void ShowLeaderboards()
    {
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    public bool IsLoggedIn()
    {
        return Social.Active.localUser.authenticated;
    }

    public void PostScore(string leaderboard, int score)
    {
        // Trimming strips stray whitespace from IDs; a null ID throws here.
        leaderboard = leaderboard.Trim();
        Social.ReportScore(score, leaderboard, (bool success) =>
        {
        });
    }

    public void PostAchievement(string achievement)
    {
        achievement = achievement.Trim();
        // A progress of 100 marks the achievement as fully unlocked.
        Social.ReportProgress(achievement, 100.0f, (bool success) => {
        });
    }

    public void IncrementAchievement(string achievement, int amount)
    {
        achievement = achievement.Trim();
        PlayGamesPlatform.Instance.IncrementAchievement(achievement, amount, (bool success) => {
        });
    }

    public void IncrementEvent (string eventID, uint amount)
    {
        eventID = eventID.Trim();
        PlayGamesPlatform.Instance.Events.IncrementEvent(eventID, amount);
    }
}
