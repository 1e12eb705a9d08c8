/*
 * Destroys its object once it is more than 5.5 units (less offset) below the camera's floor,
 * checking on a coroutine every 1.89 to 2.13 seconds rather than each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyFromPosition : MonoBehaviour {
    private GameCamera gameCamera;
    private float updateTime;
    public float offset;

    // Use this for initialization
    void Start () {
        gameCamera = FindObjectOfType<GameCamera>();
        updateTime = Random.Range(1.89f, 2.13f);
        StartCoroutine(CheckIfDestroy());
	}

    IEnumerator CheckIfDestroy() {
        while (true) {
            yield return new WaitForSeconds(updateTime);
            if (transform.position.y < gameCamera.yFloor - 5.5f + offset) {
                Destroy(gameObject);
            }
        }
    }
}
