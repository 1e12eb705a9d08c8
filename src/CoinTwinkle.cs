/*
 * Animates a coin. Its twinkle child's x scale bounces between 0 and about 0.5, and the coin's own
 * scale pulses with a random per-coin phase.
 */
using UnityEngine;

public class CoinTwinkle : MonoBehaviour {
    public Transform twinkle;
    private float xScale = 0.5f;
    private int dir = 1;
    private float speed = 1.0f;
    private float timeOffset;

	// Use this for initialization
	void Start () {
        xScale = Random.Range(0.0f, 0.5f);
        timeOffset = Random.Range(0.0f, 1.0f);
	}
	
	// Update is called once per frame
	void Update () {
        xScale += speed * dir * Time.deltaTime;
        if (xScale > 0.5f && dir == 1) {
            dir = -dir;
        } else if (xScale < 0.0f && dir == -1) {
            dir = -dir;
        }
        twinkle.localScale = new Vector3(xScale, 1f, 1f);
        // Each axis stays within 0.45 to 0.55, since (±1 + 10) / 20.
        transform.localScale = new Vector3((Mathf.Sin((Time.time + timeOffset) * 3f) + 10) / 20f, (Mathf.Cos((Time.time + timeOffset) * 3f) + 10) / 20f, 1f);
    }
}
