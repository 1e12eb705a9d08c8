/*
 * Builds an endless upward level of rotators with rising lava under the player. Start places five
 * rotators, and each frame adds another while the player is within 10 units of the highest one.
 * The ratio yProgress / levelHeight acts as a difficulty factor that raises spacing, speed,
 * special rotators, shrinking, enemies and coins.
 */
using UnityEngine;

public class GameController_Old : MonoBehaviour {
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
    /// <summary>
    /// Height of the most recently spawned rotator; starts at 0 and only grows.
    /// </summary>
    private float yProgress;
    private PlayerController player;

    public Transform lava;
    public float lavaSpeed;

    // Use this for initialization
    void Start () {
        player = FindObjectOfType<PlayerController>();
        GenerateStartingRotators(5);
    }
	
	// Update is called once per frame
	void Update () {
        if (player != null) {
            // Generate new rotator if player almost reaches end
            if (player.transform.position.y > yProgress - 10.0f) {
                GenerateNewRotator();
            }

            if (player.transform.position.y > 3f) {
                lava.Translate(Vector3.up * lavaSpeed * Time.deltaTime);
            }
                

            // Keeps the lava at most 20 units below the player, so climbing fast never leaves it
            // far behind.
            if (player.transform.position.y > (lava.transform.position.y + 20f)) {
                lava.transform.position = new Vector3(lava.transform.position.x, player.transform.position.y - 20f, lava.transform.position.z);
            }

            // Dropping below the lava surface spawns the death blast and removes the player.
            if (player.transform.position.y < lava.transform.position.y) {
                Instantiate(player.deathBlastPrefab, player.transform.position, Quaternion.identity);
                Destroy(player.gameObject);
            }
        }
	}

    public void ResetLevel() {
        Application.LoadLevel(Application.loadedLevel);
    }

    private void GenerateStartingRotators(int startingNum) {
        for (int i = 0; i < startingNum; i++) {
            GenerateNewRotator();
        }
    }

    private void GenerateNewRotator() {
        float oldYProgress = yProgress;
        // Spacing grows with height: with verticalRange.x 3, yProgress 50 and levelHeight 100, it
        // is 3 plus 0 to 1 plus 0.75, so 3.75 to 4.75.
        float distBetweenRotators = verticalRange.x + Random.Range(0.0f, 1.0f) + 1.5f * (yProgress / levelHeight);
        yProgress += distBetweenRotators;
        Vector3 instantiatePos = new Vector3(Random.Range(horizontalRange.x, horizontalRange.y), yProgress, 0.0f);
        Transform rotator;
        bool isHalf = false;
        bool isTimed = false;
        // Half rotators need yProgress above levelHeight, where this threshold turns positive; at
        // twice levelHeight the chance is 0.25.
        if (Random.Range(0.0f, 1.0f) < 0.25f * (yProgress / levelHeight) - 0.25f) {
            rotator = Instantiate(rotatorPrefabHalf, instantiatePos, Quaternion.identity);
            isHalf = true;
        } else if (Random.Range(0.0f, 1.0f) < 0.25f * (yProgress / levelHeight)) {
            rotator = Instantiate(rotatorPrefabTimed, instantiatePos, Quaternion.identity);
            isTimed = true;
        } else {
            rotator = Instantiate(rotatorPrefab, instantiatePos, Quaternion.identity);
        }
        // At yProgress 50 of levelHeight 100, speed is rotationSpeedRange.x + 135, halved for half
        // rotators; the sign is flipped half the time below.
        float randSpeed = rotationSpeedRange.x + 90.0f + (90.0f * (yProgress / levelHeight));
        if (isHalf) {
            randSpeed /= 2;
        }
        rotator.GetComponent<BlastRotator2D>().rotateSpeed = randSpeed;

        // Rotators and spawned enemies are removed after 60 seconds.
        Destroy(rotator.gameObject, 60.0f);
        float randSize = Random.Range(0.0f, 1.0f);
        // Only plain rotators can shrink to 0.5; any that miss that roll, half and timed ones
        // included, may still become 0.75 with the same randSize.
        if (!isHalf && !isTimed && randSize < 0.5f * (yProgress / levelHeight)) {
            rotator.localScale = Vector3.one * 0.5f;
        } else if (randSize < 0.75f * (yProgress / levelHeight)) {
            rotator.localScale = Vector3.one * 0.75f;
        }
        if (Random.Range(0.0f, 1.0f) < 0.5f) {
            rotator.GetComponent<BlastRotator2D>().rotateSpeed = -rotator.GetComponent<BlastRotator2D>().rotateSpeed;
        }

        // Spawn enemies
        if (Random.Range(0.0f, 1.0f) < 0.5f * (yProgress / levelHeight)) {
            // Spawn between rotators
            Destroy(
                Instantiate(
                    enemyPrefab,
                    new Vector3(0, (yProgress + oldYProgress) / 2.0f, 0),
                    Quaternion.identity
                ).gameObject, 60.0f);
        } else if (Random.Range(0.0f, 1.0f) < 0.5f * (yProgress / levelHeight)) {
            // Spawn on rotator
            Transform enemy = Instantiate(
                    enemyStationaryPrefab,
                    new Vector3(rotator.position.x + 2.5f * rotator.localScale.x, rotator.position.y, 0),
                    Quaternion.identity
                );
            // Parenting makes the enemy turn with the rotator, 2.5 times its scale from the
            // centre.
            enemy.parent = rotator;
            Destroy(enemy.gameObject, 60.0f);
        }

        // Spawn coins around rotator
        if (Random.Range(0.0f, 1.0f) < 0.5f * (yProgress / levelHeight) + 0.15f) {
            // Coins sit on a circle 1.75 times the rotator's scale, 3 to 7 of them, since the int
            // Random.Range excludes its upper bound.
            SpawnCoinsAroundRotator(rotator.position, 1.75f * rotator.localScale.x, Random.Range(3, 8));
        }
    }

    private void SpawnCoinsAroundRotator(Vector2 center, float radius, int numCoins) {
        for (int i = 0; i < numCoins; i++) {
            // Angles step evenly from 0; sin gives x and cos gives y, so the first coin is
            // straight above the centre.
            float angleInRadians = 2 * Mathf.PI / numCoins * i;
            float x = radius * Mathf.Sin(angleInRadians);
            float y = radius * Mathf.Cos(angleInRadians);
            Vector3 pos = new Vector3(center.x + x, center.y + y, 0);
            Instantiate(coinPrefab, pos, Quaternion.identity);
        }
    }
}
