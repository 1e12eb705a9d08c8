/*
 * Runs one game of climbing circles. Start finds the interface, player and camera, records the
 * player's start pose and pre-builds five circles. Update keeps generating circles ahead of the
 * player and kills it when it falls below the lava. GenerateNewRotator picks each circle's kind,
 * speed, size, hazards and diamonds, with chances that grow with height. PlayerDied tallies score
 * and coins, persisting coins, best and total score in PlayerPrefs, and reports results to
 * GooglePlayGamesManager. ContinueForCoins or ContinueForFree respawn the player at the last
 * recorded circle pose.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {
    public SFXManager sfxManager;
    public GooglePlayGamesManager gpgManager;
    public PaletteManager palette;
    public Transform rotatorPrefab;
    public Transform rotatorPrefabHalf;
    public Transform rotatorPrefabTimed;
    public Transform enemyPrefab;
    public Transform enemyStationaryPrefab;
    public Transform coinPrefab;
    public Vector2 horizontalRange;
    public Vector2 verticalRange;
    public Vector2 rotationSpeedRange;
    public float levelHeight = 100.0f;
    public Transform playerPrefab;
    public Transform lava;
    public float lavaDistance;
    public int taps, swipes, swipeToTaps;
    public Transform lastCircleText;
    /// <summary>
    /// World y of the most recently generated circle; chances scale with yProgress / levelHeight.
    /// </summary>
    private float yProgress;
    private PlayerController player;
    private MainInterface mainInterface;
    private GameCamera gameCamera;
    /// <summary>
    /// The circle and local pose that Respawn restores, set through SetLastRotator.
    /// </summary>
    private BlastRotator2D lastRotator;
    private Vector3 lastLocalPosition;
    private Quaternion lastLocalRotation;
    private int score;
    private int coinsThisRun;
    /// <summary>
    /// Score and run coins already added to the totals at an earlier death in this run.
    /// </summary>
    private int scoreCounted;
    private int coinsCounted;
    /// <summary>
    /// True once the run has respawned; continuedWithCoins is set only when the respawn cost coins.
    /// </summary>
    private bool continued;
    private bool continuedWithCoins;

    void Start () {
        mainInterface = FindObjectOfType<MainInterface>();
        player = FindObjectOfType<PlayerController>();
        gameCamera = FindObjectOfType<GameCamera>();
        // The player parents itself to the start circle too; doing it here first gives its local pose.
        player.transform.parent = player.surface.transform;
        // The start pose becomes the first respawn point.
        SetLastRotator(player.surface, player.transform.localPosition, player.transform.localRotation);
        yProgress = player.surface.transform.position.y;
        for (int i = 0; i < 5; i++) {
            GenerateNewRotator();
        }
        ResetPalette();
        mainInterface.SetCoinsText(GetCoins());
    }

    void Update () {
        if (player != null) {
            // Adds at most one circle per frame while the player is within 10 of the top circle.
            if (player.transform.position.y > yProgress - 10.0f) {
                GenerateNewRotator();
            }
            if (player.transform.position.y < lava.position.y) {
                Instantiate(player.deathBlastPrefab, player.transform.position, Quaternion.identity);
                sfxManager.PlaySFX(sfxManager.dieLavaSFX);
                player.PlayerDied("bottom");
            }
        }
    }

    private void GenerateNewRotator() {
        float oldYProgress = yProgress;
        // The gap grows with height: from yProgress 0 with verticalRange.x 3.5 and a roll of 0.5,
        // the next circle is at 4.0; from 100 it gains 3.5, plus the roll, plus 1.5.
        yProgress += verticalRange.x + Random.Range(0.0f, 1.0f) + 1.5f * (yProgress / levelHeight);
        float height = yProgress / levelHeight;
        Vector3 instantiatePos = new Vector3(Random.Range(horizontalRange.x, horizontalRange.y), yProgress, 0.0f);
        // Half-bad circles are possible only above levelHeight: at height 2 the chance is 0.25.
        bool isHalf = Random.Range(0.0f, 1.0f) < 0.25f * height - 0.25f;
        bool isTimed = !isHalf && Random.Range(0.0f, 1.0f) < 0.25f * height;
        Transform rotator = Instantiate(isHalf ? rotatorPrefabHalf : isTimed ? rotatorPrefabTimed : rotatorPrefab, instantiatePos, Quaternion.identity);
        BlastRotator2D blastRotator = rotator.GetComponent<BlastRotator2D>();
        // For example, height 0.5 gives 135 degrees per second, halved to 67.5 for a half circle,
        // then reversed half the time.
        blastRotator.rotateSpeed = (rotationSpeedRange.x + 90.0f + 90.0f * height) / (isHalf ? 2.0f : 1.0f);
        if (Random.Range(0.0f, 1.0f) < 0.5f) {
            blastRotator.rotateSpeed = -blastRotator.rotateSpeed;
        }
        float randSize = Random.Range(0.0f, 1.0f);
        // Only plain circles can shrink to 0.5; half and timed circles fall through to the 0.75
        // check with the same roll.
        if (!isHalf && !isTimed && randSize < 0.5f * height) {
            rotator.localScale = Vector3.one * 0.5f;
        } else if (randSize < 0.75f * height) {
            rotator.localScale = Vector3.one * 0.75f;
        }
        // Back-and-forth motion is also for plain circles only.
        blastRotator.backAndForth = !isHalf && !isTimed && Random.Range(0.0f, 1.0f) < 0.3f * height;
        rotator.GetComponent<SpriteRenderer>().color = palette.GetMainColor();

        // The stationary blade is tried only when no between-circles blade is placed, so a circle
        // gets at most one hazard.
        if (Random.Range(0.0f, 1.0f) < 0.5f * height) {
            // Between circles
            Paint(Instantiate(enemyPrefab, new Vector3(0, (yProgress + oldYProgress) / 2.0f, 0), Quaternion.identity), palette.GetHazardColor());
        } else if (Random.Range(0.0f, 1.0f) < 0.5f * height) {
            // On the circle
            Transform enemy = Instantiate(enemyStationaryPrefab, new Vector3(rotator.position.x + 2.5f * rotator.localScale.x, rotator.position.y, 0), Quaternion.identity);
            // Parenting makes the blade turn with the circle, 2.5 times its scale from the centre.
            enemy.parent = rotator;
            Paint(enemy, palette.GetHazardColor());
        }

        // Diamonds appear with a chance of 0.5 times height plus 0.15.
        if (Random.Range(0.0f, 1.0f) < 0.5f * height + 0.15f) {
            // Integer Random.Range excludes the max, so a ring has 3 to 7 diamonds.
            int numCoins = Random.Range(3, 8);
            float radius = 1.75f * rotator.localScale.x;
            for (int i = 0; i < numCoins; i++) {
                float angle = 2 * Mathf.PI / numCoins * i;
                // Sine for x and cosine for y start the ring at the top and go clockwise: four
                // diamonds land top, right, bottom and left.
                Vector3 pos = rotator.position + new Vector3(radius * Mathf.Sin(angle), radius * Mathf.Cos(angle), 0);
                Paint(Instantiate(coinPrefab, pos, Quaternion.identity), palette.GetMiscColor());
            }
        }
    }

    /// <summary>
    /// Tints every SpriteRenderer in the target and its children, such as a diamond's gem and
    /// twinkle.
    /// </summary>
    private void Paint(Transform target, Color color) {
        foreach (SpriteRenderer sprite in target.GetComponentsInChildren<SpriteRenderer>()) {
            sprite.color = color;
        }
    }

    public void UpdateLavaPosition(float y) {
        lava.position = new Vector3(lava.position.x, y - lavaDistance, lava.position.z);
    }

    public void StartGame() {
        player.ai = false;
        mainInterface.ShowInGameMenu();
        mainInterface.ShowHideImage(false);
        mainInterface.ShowTutorialText();
        mainInterface.SetCoinsText(GetCoins());
    }

    public void PlayerGotScore(int amount) {
        score += amount;
    }

    public int GetScore() {
        return score;
    }

    public int GetBestScore() {
        return PlayerPrefs.GetInt("BestScore", 0);
    }

    public void PlayerGotCoin(int amount) {
        coinsThisRun += amount;
        // Stored coins persist across runs, while coinsThisRun counts only this run.
        SetCoins(GetCoins() + amount);
    }

    public void PlayerLostCoin(int amount) {
        SetCoins(GetCoins() - amount);
    }

    /// <summary>
    /// Saves at once and refreshes the coin text.
    /// </summary>
    private void SetCoins(int coins) {
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.Save();
        mainInterface.SetCoinsText(coins);
    }

    public int GetCoins() {
        return PlayerPrefs.GetInt("Coins", 0);
    }

    public int GetCoinsThisRun() {
        return coinsThisRun;
    }

    public bool GetContinuedWithCoins() {
        return continuedWithCoins;
    }

    public void SetLastRotator(BlastRotator2D rotator, Vector3 localPos, Quaternion localRot) {
        lastRotator = rotator;
        lastLocalPosition = localPos;
        lastLocalRotation = localRot;
    }

    public void PlayerDied(string how) {
        // Only a strictly higher score counts as a new best.
        bool newBest = score > GetBestScore();
        if (newBest) {
            PlayerPrefs.SetInt("BestScore", score);
        }
        // A run that continued dies again; only what was gained since the last death is added up.
        int newScore = score - scoreCounted;
        int newCoins = coinsThisRun - coinsCounted;
        scoreCounted = score;
        coinsCounted = coinsThisRun;
        int totalScore = PlayerPrefs.GetInt("TotalScore", 0) + newScore;
        PlayerPrefs.SetInt("TotalScore", totalScore);
        PlayerPrefs.Save();
        // The first argument is false after a continue.
        mainInterface.ShowEndMenu(!continued, newBest);

        GooglePlayGamesManager gpg = gpgManager;
        if (gpg.IsLoggedIn()) {
            gpg.PostScore(gpg.highscoreLeaderboard, score);
            if (!continued) {
                gpg.PostScore(gpg.highscoreNoContinueLeaderboard, score);
            }
            gpg.PostScore(gpg.diamondsCollectedLeaderboard, coinsThisRun);
            gpg.PostScore(gpg.totalScoreLeaderboard, totalScore);
            int[] marks = { 5, 10, 20, 30, 40, 50 };
            string[] scoreAchievements = { gpg.ach_score5, gpg.ach_score10, gpg.ach_score20, gpg.ach_score30, gpg.ach_score40, gpg.ach_score50 };
            // Every reached mark posts: a score of 25 posts the 5, 10 and 20 achievements.
            for (int i = 0; i < marks.Length; i++) {
                if (score >= marks[i]) {
                    gpg.PostAchievement(scoreAchievements[i]);
                }
            }
            if (coinsThisRun >= 25) {
                gpg.PostAchievement(gpg.ach_diamonds25);
            }
            if (coinsThisRun >= 50) {
                gpg.PostAchievement(gpg.ach_diamonds50);
            }
            if (how == "bottom") {
                gpg.PostAchievement(gpg.ach_dieBottom);
            } else if (how == "enemy") {
                gpg.PostAchievement(gpg.ach_dieBlade);
            } else if (how == "explode") {
                gpg.PostAchievement(gpg.ach_dieExplode);
            }
            // Incremental achievements get only positive gains since the last death; the death
            // count rises by 1 each time.
            if (newScore > 0) {
                gpg.IncrementAchievement(gpg.ach_total100, newScore);
                gpg.IncrementAchievement(gpg.ach_total1000, newScore);
                gpg.IncrementAchievement(gpg.ach_total10000, newScore);
            }
            gpg.IncrementAchievement(gpg.ach_dead100, 1);
            if (newCoins > 0) {
                gpg.IncrementAchievement(gpg.ach_diamond1000, newCoins);
                gpg.IncrementAchievement(gpg.ach_diamond10000, newCoins);
                gpg.IncrementEvent(gpg.event_source, (uint)newCoins);
            }
        }

        // Shown only on a death after a continue.
        if (continued && mainInterface.GetTimeSinceLastAdShown() > 0) {
            mainInterface.ShowAd();
        }
    }

    public void ContinueForCoins() {
        // The 100 matches the "Continue: 100 diamonds" label built in Scenes.
        PlayerLostCoin(100);
        continuedWithCoins = true;
        Respawn();
    }

    public void ContinueForFree() {
        Respawn();
    }

    private void Respawn() {
        // Rebuilds the player from the prefab at the last circle and restores its local pose under
        // that circle. It then retargets the camera and recolors the player before marking the run
        // continued.
        player = Instantiate(playerPrefab, lastRotator.transform.position, Quaternion.identity).GetComponent<PlayerController>();
        player.transform.parent = lastRotator.transform;
        player.transform.localPosition = lastLocalPosition;
        player.transform.localRotation = lastLocalRotation;
        player.surface = lastRotator;
        player.ai = false;
        gameCamera.target = player.transform;
        player.SetPalette(palette.curPallete);
        mainInterface.ShowInGameMenu();
        mainInterface.ShowHideImage(false);
        continued = true;
    }

    public void Pause() {
        // A timeScale of 0 makes Time.deltaTime 0, so rotation, sliding and fuses stop.
        Time.timeScale = 0;
    }

    public void Unpause(bool toMenu = false) {
        Time.timeScale = 1;
        if (!toMenu) {
            mainInterface.ShowHideImage(false);
        }
    }

    public void Restart() {
        // timeScale is global and survives a scene load, so it is set back to 1 first; otherwise a
        // restart from pause would begin frozen.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public PlayerController GetPlayer() {
        return player;
    }

    public MainInterface GetInterface() {
        return mainInterface;
    }

    /// <summary>
    /// Recolors everything already in the scene from the current palette: the player, circles,
    /// blades found by the "Enemy" tag, diamonds found via CoinTwinkle, the lava and the camera
    /// background.
    /// </summary>
    public void ResetPalette() {
        ColorPallete pal = palette.curPallete;
        if (player != null) {
            player.SetPalette(pal);
        }
        foreach (BlastRotator2D rotator in FindObjectsOfType<BlastRotator2D>()) {
            rotator.GetComponent<SpriteRenderer>().color = pal.mainColor;
        }
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) {
            Paint(enemy.transform, pal.hazardColor);
        }
        foreach (CoinTwinkle coin in FindObjectsOfType<CoinTwinkle>()) {
            Paint(coin.transform, pal.miscColor);
        }
        Paint(lava, pal.hazardColor);
        if (Camera.main != null) {
            Camera.main.backgroundColor = pal.backgroundColor;
        }
    }

    public bool CheckIfShouldShowRateButton() {
        // The rate button shows unless HasRated is exactly 1.
        return PlayerPrefs.GetInt("HasRated", 0) != 1;
    }
}
