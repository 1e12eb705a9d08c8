/*
 * Spins its object about z at rotateSpeed degrees per second. When backAndForth is set, it also
 * slides along x on a sine around its starting x, dragging followerText along. A timed circle
 * counts burnt time while occupied after Visit; Leave, or a player that is missing or elsewhere,
 * stops the count. Reaching fuseTime kills the player with an explosion.
 */
using UnityEngine;

public class BlastRotator2D : MonoBehaviour {
    public float rotateSpeed = 180.0f;
    public bool halfBad;
    public bool backAndForth;
    public float backAndForthRange = 1.5f;
    public float backAndForthSpeed = 1.5f;
    public Transform followerText;
    public bool timed;
    public float fuseTime = 5.5f;
    private bool visited;
    private bool occupied;
    private float burnt;
    private float startX;
    private float moveTime;
    private GameController gameController;

    void Start () {
        gameController = FindObjectOfType<GameController>();
        startX = transform.position.x;
    }

    void Update () {
        transform.Rotate(Vector3.forward, rotateSpeed * Time.deltaTime, Space.Self);

        if (backAndForth) {
            moveTime += Time.deltaTime;
            // Only x changes, by target minus current: with startX 0, range 1.5, speed 1.5 and
            // moveTime about 1.047, the sine is 1 and the target is x 1.5.
            Vector3 delta = Vector3.right * (startX + Mathf.Sin(moveTime * backAndForthSpeed) * backAndForthRange - transform.position.x);
            transform.position += delta;
            if (followerText != null) {
                followerText.position += delta;
            }
        }

        if (occupied) {
            PlayerController player = gameController.GetPlayer();
            // A player that died some other way, or was replaced, no longer stands here.
            if (player == null || player.surface != this) {
                Leave();
            } else if ((burnt += Time.deltaTime) >= fuseTime) {
                burnt = 0f;
                occupied = false;
                gameController.sfxManager.StopTimedRotatorSound();
                gameController.sfxManager.PlaySFX(gameController.sfxManager.dieExplodeSFX);
                Instantiate(player.deathBlastPrefab, player.transform.position, Quaternion.identity);
                player.PlayerDied("explode");
            }
        }
    }

    public bool Visit() {
        // Returns whether it was visited before, false on the first call.
        bool wasVisited = visited;
        visited = true;
        if (timed) {
            occupied = true;
            // Passes the fraction of the fuse already used.
            gameController.sfxManager.StartTimedRotatorSound(burnt / fuseTime);
        }
        return wasVisited;
    }

    public void Leave() {
        if (timed) {
            occupied = false;
            gameController.sfxManager.StopTimedRotatorSound();
        }
    }
}
