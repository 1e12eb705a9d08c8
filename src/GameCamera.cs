/*
 * Follows a target vertically in physics steps. A free target is tracked quickly, and yFloor keeps
 * the camera from sinking below it. A parented target makes the camera follow the parent more
 * slowly and move yFloor with it, which is passed on to GameController.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {
    public Transform target;
    public float yFloor;
    public float yOffset = 4.0f;
    private GameController gameController;

    // Use this for initialization
    void Start () {
        gameController = FindObjectOfType<GameController>();
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        if (target != null) {
            if (target.parent == null) {
                transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, target.position.y + yOffset, Time.deltaTime * 15f), transform.position.z);
                if (transform.position.y < yFloor) {
                    transform.position = new Vector3(transform.position.x, yFloor, transform.position.z);
                }
            } else {
                transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, target.parent.position.y + yOffset, Time.deltaTime * 5f), transform.position.z);
                // Here the floor follows the camera, so it can move down as well as up.
                yFloor = transform.position.y;
                gameController.UpdateLavaPosition(yFloor);
            }
        }
    }
}
