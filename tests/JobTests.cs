/*
 * Drives the game end to end through the GameFixture helpers: each test seeds saved preferences,
 * starts a scene with "start game" or "start prototype", feeds commands such as click, tap, swipe,
 * key and wait, and then checks the printed lines and the live objects. Menu texts are checked as
 * "Name: text" lines, sounds as "sound: clip" and service calls as "play games:", "ad:" or
 * "analytics:" lines. Preferences are set before the scene starts so the game reads them on load,
 * and PlayerPrefs reads reread the file, so they prove what was saved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One test per job of JOBS.md, through the example's scenes and input.
public class JobTests : GameFixture {
    [Fact]
    public void Job01_StartMenuWithBestScorePaletteAndSavedMute() {
        // BestScore and SFXMute are written before the scene starts; the menu must show the 7, and
        // the saved mute must keep every "sound:" line out of the output.
        PlayerPrefs.SetInt("BestScore", 7);
        PlayerPrefs.SetInt("SFXMute", 1);
        var o = Run("start game");
        Has(o, "TitleText2: TITLE", "StartButton: Start", "ShopButton: Shop", "OptionsButton: Options", "SignInButton: Sign-in",
            "LeaderboardsButton: Leaderboards", "AchievementsButton: Achievements", "BestScoreText: Best Score: 7");
        Assert.DoesNotContain("sound:", o);
        // Before any palette is bought the cover behind the menus is black; Job13 shows it taking
        // a bought palette's colour.
        Assert.Equal(Color.black, GameObject.Find("HideImage").GetComponent<Image>().color);
    }

    [Fact]
    public void Job02_StartButtonShowsInGameMenuAndTutorialAndLetsThePlayerTap() {
        // A tap before Start is clicked must not blast; only after the in-game menu is up does the
        // same tap play the blast.
        Assert.DoesNotContain("sound: blast", Run("start game", "tap"));
        Has(Run("click StartButton", "wait 1"), "DiamondsText: 0", "PauseButton: Pause", "TutorialText: TAP TO BLAST OFF\nSWIPE TO BLAST MID-AIR");
        Has(Run("tap"), "sound: blast");
    }

    [Fact]
    public void Job03_TapBlastsOffAlongTheFacingAndHidesTheTutorial() {
        var o = Run("start game", "click StartButton", "wait 0.5", "tap");
        Has(o, "Hide TUTORIAL TEXT", "sound: blast", "sound: blastVoice");
        // The launch velocity must match the facing direction times 10, with 1e-4 allowed for
        // float rounding.
        Assert.True(Vector2.Distance(P.transform.up * 10, P.GetComponent<Rigidbody2D>().velocity) < 1e-4f);
        Assert.Null(P.transform.parent);
        Run("wait 0.5");
        Assert.Equal("", GameObject.Find("TutorialText").GetComponent<Text>().text);
    }

    [Fact]
    public void Job04_LandingScoresFollowsAndKeepsTheLevelComing() {
        Run("start game", "click StartButton");
        // Captured before landing: Land aims at this same lowest circle above the player's, so the
        // first landing must end on it.
        var first = Next;
        float top = Object.FindObjectsOfType<BlastRotator2D>().Max(r => r.transform.position.y);
        var o = Land();
        Has(o, "sound: landCircle", "sound: impactVoice");
        // Split gives one more piece than there are matches, so 3 pieces means "CircleText(Clone):
        // 1" was printed exactly twice during the landing.
        Assert.Equal(3, o.Split("CircleText(Clone): 1").Length);
        Assert.Equal(first, P.surface);
        Land();
        Land();
        Run("wait 2.5");
        Assert.Equal(3, GC.GetScore());
        Assert.True(Camera.main.transform.position.y > P.surface.transform.position.y + 2);
        Assert.True(GC.lava.position.y > 3);
        Assert.True(Object.FindObjectsOfType<BlastRotator2D>().Max(r => r.transform.position.y) > top);
        Assert.False(first);
    }

    [Fact]
    public void Job05_SwipeOnACircleIsATapThenOneAirBlastThenEmpty() {
        Has(Run("start game", "click StartButton", "wait 0.5", "swipe 0 100"), "sound: blast");
        Assert.Null(P.surface);
        Has(Run("swipe 100 0"), "sound: airBlast", "sound: fallWarning");
        // Exactly (10, 0) while the launch velocity was still upward shows the air blast replaces
        // the flight's velocity with 10 along the swipe instead of adding to it.
        Assert.Equal(new Vector2(10, 0), P.GetComponent<Rigidbody2D>().velocity);
        var o = Run("swipe 0 100");
        Has(o, "sound: emptyBlast");
        Assert.DoesNotContain("airBlast", o);
    }

    [Fact]
    public void Job06_DiamondAddsOneSavedAndFades() {
        Run("start game", "click StartButton");
        var coin = Coin();
        Has(Run("wait 0.1"), "sound: diamond1", "DiamondsText: 1");
        Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
        // Alpha below 1 shows the collected diamond fading rather than vanishing at once; 0.5 s
        // later it has been destroyed.
        Assert.True(coin.GetComponentInChildren<SpriteRenderer>().color.a < 1);
        Run("wait 0.5");
        Assert.False(coin);
    }

    [Fact]
    public void Job07_DeathShowsEndMenuAndPostsToTheService() {
        // AutoLogIn at 1 signs the player in on start, so the run's end is posted to the service
        // lines checked below.
        PlayerPrefs.SetInt("AutoLogIn", 1);
        Run("start game", "click StartButton");
        Land();
        var o = Die();
        // One landing gives score 1, which beats the unset best, hence NEW BEST; no diamonds were
        // picked up, so 0 are earned.
        Has(o, "sound: dieLava", "Player Died: bottom", "ScoreText: SCORE: 1", "BestScoreText: BEST SCORE: 1", "NewBestText: NEW BEST",
            "DiamondsEarnedText: DIAMONDS EARNED: 0", "play games: score 1 on highscoreLeaderboard", "score 1 on highscoreNoContinueLeaderboard",
            "achievement ach_dieBottom 100%", "achievement ach_total100 +1", "achievement ach_dead100 +1");
    }

    [Fact]
    public void Job08_ContinueForDiamondsOnceThenByAd() {
        // 150 diamonds cover the paid continue: the checks below show 150 − 100 = 50 left, both on
        // screen and in the saved Coins.
        PlayerPrefs.SetInt("Coins", 150);
        Run("start game", "click StartButton");
        Land();
        var last = P.surface;
        Die();
        Has(Run("click ContinueButton", "wait 0.5"), "DiamondsText: 50");
        Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
        // Continuing puts the player back on the circle of its last landing, parented to it as
        // when standing.
        Assert.Equal(last, P.surface);
        Assert.Equal(last.transform, P.transform.parent);
        Die();
        Has(Run("click ContinueButton", "click ContinueAdButton"), "can't click ContinueButton", "can't click ContinueAdButton");
        Run("key Escape", "wait 1", "click StartButton");
        Die();
        Has(Run("click ContinueAdButton"), "ad: rewardedVideo");
        // Time stops while the rewarded ad plays, and the run resumes with time at 1 and the
        // player alive once the ad reports finished.
        Assert.Equal(0, Time.timeScale);
        Has(Run("wait 0.1"), "analytics: finishedAd reward=continue");
        Assert.Equal(1, Time.timeScale);
        Assert.True(P);
    }

    [Fact]
    public void Job09_AfterAPaidContinueAnAdDoublesTheRunsDiamonds() {
        PlayerPrefs.SetInt("Coins", 150);
        Run("start game", "click StartButton");
        Coin(10);
        Die();
        Run("click ContinueButton");
        Die();
        var o = Run("click DoubleDiamondsButton", "wait 0.1");
        Has(o, "ad: rewardedVideo", "Doubled diamonds earned: 10", "DIAMONDS EARNED: 20");
        // Worked total: 150 + 10 picked up − 100 for the continue = 60, and the ad doubles the
        // run's 10 diamonds, adding 10 more for 70.
        Assert.Equal(70, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void Job10_InterstitialAfterAContinuedRunOnceItsCooldownPassed() {
        PlayerPrefs.SetInt("Coins", 150);
        Run("start game", "click StartButton");
        Die();
        Run("click ContinueButton");
        // After a run continued with diamonds ends, the interstitial shows and the player stays
        // dead.
        Has(Die(), "ad: video");
        Assert.False(P);
        Run("key Escape", "wait 1", "click StartButton");
        Die();
        Run("click ContinueAdButton", "wait 0.1");
        Assert.DoesNotContain("ad: video", Die());
        Run("key Escape", "wait 1", "click StartButton");
        Die();
        // Past the rewarded ad's cooldown the run's end shows the interstitial, which must not continue the run again.
        Run("click ContinueAdButton", "wait 121");
        Has(Die(), "ad: video");
        Assert.False(P);
    }

    [Fact]
    public void Job11_RestartButtonBuildsANewLevelAndTheStartMenu() {
        Run("start game", "click StartButton");
        var old = GC;
        Land();
        // The fixture starts signed out, so a run's end posts nothing to the service.
        Assert.DoesNotContain("play games", Die());
        Has(Run("click RestartButton", "wait 1"), "StartButton: Start");
        Assert.NotSame(old, GC);
        Assert.Equal(0, GC.GetScore());
        Assert.Equal("StartCircle", P.surface.name);
    }

    [Fact]
    public void Job12_PauseResumeMuteAndGiveUp() {
        Run("start game", "click StartButton");
        Has(Run("click PauseButton", "wait 0.5"), "ResumeButton: Resume", "MenuButton: Menu", "PauseMuteButton: Mute");
        Assert.Equal(0, Time.timeScale);
        Has(Run("click PauseMuteButton"), "PauseMuteButton: Unmute");
        Assert.True(GC.sfxManager.isMuted());
        var o = Run("click PauseMuteButton", "tap", "click ResumeButton", "wait 0.5");
        Has(o, "PauseMuteButton: Mute", "sound: click");
        Assert.DoesNotContain("sound: blast", o);
        Assert.Equal(1, Time.timeScale);
        Assert.True(P.surface);
        Has(Run("tap"), "sound: blast");
        var old = GC;
        // Menu from the pause screen ends the run as given up and rebuilds the level, with time
        // back at 1.
        Has(Run("click PauseButton", "wait 0.5", "click MenuButton", "wait 1"), "Player Died: GaveUp", "StartButton: Start");
        Assert.NotSame(old, GC);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Job13_ShopBuysPalettesThatRecolourAndAreRemembered() {
        PlayerPrefs.SetInt("AutoLogIn", 1);
        // 350 diamonds pay for the second palette at 100 and Ocean at 200, leaving the 50 checked
        // below.
        PlayerPrefs.SetInt("Coins", 350);
        Has(Run("start game", "wait 1", "click ShopButton", "wait 1"), "ShopText: 1/3", "UnlockedText: 1/3 unlocked");
        Has(Run("click NextButton", "wait 0.5"), "ShopText: 2/3", "BuyButton: 100");
        Assert.True(GameObject.Find("LockImage").GetComponent<Image>().enabled);
        var o = Run("click BuyButton", "click NextButton", "wait 0.5", "click BuyButton");
        Has(o, "UnlockedText: 2/3 unlocked", "BuyButton: 200", "UnlockedText: 3/3 unlocked", "analytics: boughtPalette name=Ocean, cost=200",
            "event event_sink +200", "achievement ach_heroesAll 100%");
        Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
        // Buying Ocean recolours at once: the cover becomes (0, 0, 0.2) and every circle's sprite
        // turns blue.
        Assert.Equal(new Color(0, 0, .2f), GameObject.Find("HideImage").GetComponent<Image>().color);
        Assert.All(Object.FindObjectsOfType<BlastRotator2D>(), r => Assert.Equal(Color.blue, r.GetComponent<SpriteRenderer>().color));
        // Starting the scene again proves the choice and the unlocks were saved: Ocean is current
        // and all 3 palettes count as unlocked.
        Run("start game");
        Assert.Equal("Ocean", Object.FindObjectOfType<PaletteManager>().curPallete.name);
        Assert.Equal(3, Object.FindObjectOfType<PaletteManager>().GetHowManyPalettesUnlocked());
    }

    [Fact]
    public void Job14_OptionsMuteIsSavedPrivacyPageAndBack() {
        Has(Run("start game", "click OptionsButton", "wait 1"), "OptionsMuteButton: Mute", "PrivacyButton: Privacy", "OptionsBackButton: Back");
        Has(Run("click OptionsMuteButton"), "OptionsMuteButton: Unmute");
        Assert.Equal(1, PlayerPrefs.GetInt("SFXMute"));
        var o = Run("click PrivacyButton", "click OptionsBackButton", "wait 1");
        Has(o, "open url: http://www.quamelix.example/privacy/blastabout", "StartButton: Start");
        Assert.DoesNotContain("sound:", o);
        Has(Run("click OptionsButton", "wait 1", "click OptionsMuteButton", "click OptionsBackButton"), "OptionsMuteButton: Unmute", "OptionsMuteButton: Mute", "sound: click");
        Assert.Equal(0, PlayerPrefs.GetInt("SFXMute"));
    }

    [Fact]
    public void Job15_SignInMenuAutoSignInAndTheServiceScreens() {
        PlayerPrefs.SetInt("AutoLogIn", 1);
        Has(Run("start game", "wait 1"), "play games: signed in");
        Has(Run("click SignInButton", "wait 1"), "SignInText: You are signed in.", "SignInOutButton: Sign Out");
        Has(Run("click SignInOutButton", "wait 1"), "play games: signed out");
        // After signing out from the menu, a fresh start does not sign in again within 2 seconds.
        Assert.DoesNotContain("signed in", Run("start game", "wait 2"));
        Has(Run("click LeaderboardsButton", "wait 1"), "SignInText: Sign in to post scores", "SignInOutButton: Sign In");
        var o = Run("click SignInOutButton", "wait 1", "click LeaderboardsButton", "click AchievementsButton");
        Has(o, "play games: signed in", "play games: leaderboards:", "play games: achievements:");
    }

    [Fact]
    public void Job16_EscapeAsksToQuitNoGoesBackYesQuits() {
        // Escape on the start menu asks before quitting; No returns to the start menu and leaves
        // QuitRequested false.
        Has(Run("start game", "key Escape", "wait 1"), "QuitText: Are you sure want to quit?");
        Has(Run("click QuitNoButton", "wait 1"), "StartButton: Start");
        Assert.False(EngineHost.QuitRequested);
        Run("key Escape", "wait 1", "click QuitYesButton");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void Job17_RateOfferedAtARunsEndUntilUsed() {
        PlayerPrefs.SetInt("Coins", 100);
        Run("start game", "click StartButton");
        Die();
        Run("click ContinueButton");
        // The second end of this run, after the paid continue, logs the rate offer as not clicked.
        Has(Die(), "analytics: showRateButton clicked=False");
        Has(Run("click RateButton"), "open url: market://details?id=com.QuameLix.blastabout", "analytics: showRateButton clicked=True");
        // Rating is saved as HasRated 1; the next continued run's end does not offer it, and its
        // button takes no click.
        Assert.Equal(1, PlayerPrefs.GetInt("HasRated"));
        Run("key Escape", "wait 1", "click StartButton");
        Die();
        Run("click ContinueAdButton", "wait 0.1");
        Assert.DoesNotContain("showRateButton", Die());
        Has(Run("click RateButton"), "can't click RateButton");
    }

    [Fact]
    public void Job18_RingsLatchScorePickupAndRestart() {
        Has(Run("start prototype"), "Number1: 1");
        var ring = GameObject.Find("Ring1");
        var player = GameObject.Find("Player2D");
        var anchor = player.GetComponent<Player2D>().anchor;
        Assert.Equal(Color.green, ring.GetComponent<SpriteRenderer>().color);
        Assert.True(player.GetComponent<LineRenderer>().enabled);
        Run("wait 1.06", "key Space", "wait 0.02");
        Assert.Null(anchor.connectedBody);
        Assert.False(player.GetComponent<LineRenderer>().enabled);
        // Space again 0.2 s after letting go latches onto Ring2: the anchor is moved under it and
        // the count shows 2.
        Has(Run("wait 0.2", "key Space"), "Number2: 2");
        Assert.Equal("Ring2", anchor.transform.parent.name);
        Assert.True(GameObject.Find("Pickup"));
        Run("wait 1.5");
        Assert.False(GameObject.Find("Pickup"));
        Run("key Q");
        Assert.False(player);
        player = GameObject.Find("Player2D");
        Run("wait 1.58", "key Space", "wait 0.5");
        Assert.False(player);
    }

    [Fact]
    public void Job19_JointReleasesFallsLoggingVelocityAndReconnects() {
        Run("start prototype");
        var player = Object.FindObjectOfType<Player>();
        // The spinner starts turned 90 degrees about y; the 1 asks for agreement to one decimal
        // place.
        Assert.Equal(90, GameObject.Find("Spinner").transform.eulerAngles.y, 1);
        // Space frees the body, which falls and logs its velocity each step: with gravity −9.81
        // and 0.02 s steps, −0.196 prints as −0.20 and −0.392 as −0.39.
        Has(Run("key Space", "wait 0.1"), "(0.00, -0.20, 0.00)", "(0.00, -0.39, 0.00)");
        Assert.Null(player.joint.connectedBody);
        Assert.True(player.transform.position.y < 2);
        Run("key Space");
        Assert.Equal(player.connection, player.joint.connectedBody);
        float y = player.transform.position.y;
        Run("wait 0.1");
        // A locked joint with a connected body zeroes the velocity each step, so the height stays
        // exactly the same over the wait.
        Assert.Equal(y, player.transform.position.y);
    }
}
