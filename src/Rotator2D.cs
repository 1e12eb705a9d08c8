/*
 * Spins its object about the z axis at rotateSpeed degrees per second, and draws a line from the
 * joint to the player only while the spring joint has a connected body.
 */
using UnityEngine;

public class Rotator2D : MonoBehaviour {
    public float rotateSpeed = 180.0f;
    public SpringJoint2D joint;
    public LineRenderer line;
    public Transform player;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(Vector3.forward, rotateSpeed * Time.deltaTime, Space.Self);

        if (joint.connectedBody != null) {
            line.enabled = true;
            line.SetPosition(0, joint.transform.position);
            line.SetPosition(1, player.position);
        } else {
            line.enabled = false;
        }
	}
}
