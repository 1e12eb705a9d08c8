/*
 * Drives the game through scripted steps such as "start game", "click X", "wait N" and "key
 * Escape", then checks the text each run returns and reads game objects and PlayerPrefs directly.
 * Prefs are seeded before "start game" so each run begins from that saved state. Each test covers
 * one component's rules: the timed and half-bad circles, palette loading, diamond clip order,
 * deaths and continues, and menu Escape handling.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The rules, branches and error paths the jobs rest on.
public class RuleTests : GameFixture {
    [Fact]
    public void BlastRotator2D_FirstVisitScoresAndTheFuseResumesThenExplodes() {
        // A hundred coins makes the later continue affordable; the continue test shows 99 is
        // refused.
        PlayerPrefs.SetInt("Coins", 100);
        Run("start game", "click StartButton");
        var start = P.surface;
        var timed = Swap(GC.rotatorPrefabTimed);
        Has(Land(timed), "sound: landCircle", "sound: fuseTicking");
        Run("wait 1");
        Land(start);
        // Landing on the timed circle again after visiting the start circle plays the old-circle
        // sound, and the score stays at 1, so only the first visit scores.
        var o = Land(timed);
        Has(o, "sound: landOldCircle", "sound: fuseTicking");
        Assert.Equal(1, GC.GetScore());
        // The remaining fuse is 5.5 s minus the ticking clip's play position. For example, a
        // position of 2.0 leaves 3.5 s, so the explosion must come 3.45 to 3.55 s after this
        // landing.
        float left = 5.5f - GC.sfxManager.timedRotatorSource.time, landed = Time.time;
        // The clip ticked through the one-second wait, so its position is at least 1 and left is
        // at most 4.5. The fuse resumed instead of starting over.
        Assert.InRange(left, 1, 4.5f);
        o = Until(() => !P);
        Assert.InRange(Time.time - landed, left - .05f, left + .05f);
        Has(o, "sound: dieExplode", "Player Died: explode");
        // Continued back onto the circle, the player stands on it again: its fuse burns again.
        Has(Run("wait 1", "click ContinueButton", "wait 6"), "Player Died: explode");
    }

    [Fact]
    public void PlayerController_HalfBadCircleKillsOnItsLowerHalfOnly() {
        Run("start game", "click StartButton");
        // Turns the half-bad circle during the flight so that one half (turn -90: upper, 90: lower) meets the player.
        void Face(BlastRotator2D h, float turn) {
            Vector2 d = P.transform.position - h.transform.position;
            // The rotation is the angle from the circle to the player plus the turn, which points
            // the chosen half at the incoming player.
            h.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg + turn, Vector3.forward);
        }
        var half = Swap(GC.rotatorPrefabHalf);
        Assert.DoesNotContain("Player Died", Land(half, () => Face(half, -90)));
        Assert.Equal(half, P.surface);
        var lower = Swap(GC.rotatorPrefabHalf);
        int score = GC.GetScore();
        Has(Land(lower, () => Face(lower, 90)), "Player Died: halfbad");
        // A halfbad death adds no point for the circle it kills on.
        Assert.Equal(score, GC.GetScore());
    }

    [Fact]
    public void PaletteManager_SortKeepsTheActivePaletteLoadsUnlocksAndFallsBack() {
        PlayerPrefs.SetString("curPaletteName", "Ocean");
        PlayerPrefs.SetInt("palOcean", 1);
        Run("start game");
        var pm = Object.FindObjectOfType<PaletteManager>();
        Assert.Equal("Classic Sunset Ocean", string.Join(" ", pm.palletes.Select(p => p.name)));
        Assert.Equal("Ocean", pm.curPallete.name);
        Assert.Equal(Color.blue, pm.curPallete.mainColor);
        // The shop opens on the active palette, third of three, and counts two unlocked: the
        // default one plus Ocean from prefs.
        Has(Run("click ShopButton", "wait 1"), "ShopText: 3/3", "UnlockedText: 2/3 unlocked");
        // An unknown saved name falls back to Classic.
        PlayerPrefs.SetString("curPaletteName", "Nope");
        Run("start game");
        Assert.Equal("Classic", Object.FindObjectOfType<PaletteManager>().curPallete.name);
    }

    [Fact]
    public void SFXManager_DiamondClipsStepWrapAndRestartAfterASecond() {
        Run("start game");
        string Clips(int n, string wait) {
            Coin(n);
            return string.Concat(Regex.Matches(Run(wait), @"diamond(\d)").Select(m => m.Groups[1].Value));
        }
        // Four quick coins step through clips 1, 2, 3 and then wrap to 1.
        Assert.Equal("1231", Clips(4, "wait 0.1"));
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
        // The gap before this coin was only 0.1 s, so the sequence continues with 2; the 1.2 s
        // wait before the next coin restarts it at 1.
        Assert.Equal("2", Clips(1, "wait 1.2"));
        Assert.Equal("1", Clips(1, "wait 0.1"));
    }

    [Fact]
    public void GameController_ContinueNeeds100BestScoreAndAchievementsByCause() {
        PlayerPrefs.SetInt("AutoLogIn", 1);
        PlayerPrefs.SetInt("Coins", 99);
        Run("start game", "click StartButton");
        Land();
        Object.Instantiate(GC.enemyPrefab, P.transform.position, Quaternion.identity);
        var o = Run("wait 1");
        // Best score starts unset, so this first death at score 1 is a new best.
        Has(o, "sound: dieBlade", "Player Died: enemy", "achievement ach_dieBlade 100%", "NewBestText: NEW BEST");
        Assert.DoesNotContain("ach_dieBottom", o);
        Assert.Equal(1, PlayerPrefs.GetInt("BestScore"));
        Has(Run("click ContinueButton", "wait 6"), "can't click ContinueButton");
        Has(Run("click ContinueAdButton"), "can't click ContinueAdButton");
        Run("key Escape", "wait 1", "click StartButton");
        // The second death does not beat the stored best of 1, and only the achievement for this
        // cause is reported.
        o = Die();
        Has(o, "BestScoreText: BEST SCORE: 1", "achievement ach_dieBottom 100%");
        Assert.DoesNotContain("NEW BEST", o);
        Assert.DoesNotContain("ach_dieBlade", o);
    }

    [Fact]
    public void MainInterface_BuyRefusedWhenUnaffordableAndEscapeInEachMenu() {
        Run("start game", "click ShopButton", "wait 1", "click NextButton");
        Has(Run("click BuyButton"), "can't click BuyButton");
        Assert.Equal(1, Object.FindObjectOfType<PaletteManager>().GetHowManyPalettesUnlocked());
        // From the shop (open), options and sign-in Escape goes back to the start menu, which asks to quit; Escape again: back.
        foreach (var menu in new[] { "wait 0", "click OptionsButton", "click SignInButton" }) {
            Run(menu, "wait 1", "key Escape", "wait 1");
            Has(Run("key Escape", "wait 1"), "ASK TO QUIT");
            Has(Run("key Escape", "wait 1"), "NO QUIT", "StartButton: Start");
        }
        // In play, Escape pauses by setting time scale to 0, and a second Escape restores it to 1.
        Run("click StartButton", "key Escape");
        Assert.Equal(0, Time.timeScale);
        Run("wait 0.5", "key Escape");
        Assert.Equal(1, Time.timeScale);
        var old = GC;
        Die();
        // Escape after death reloads the game: a new GameController appears, and its player has ai
        // set.
        Run("key Escape", "wait 0.1");
        Assert.NotSame(old, GC);
        Assert.True(P.ai);
    }
}
