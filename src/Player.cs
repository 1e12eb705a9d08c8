/*
 * Toggles a ConfigurableJoint on Space. Releasing clears the connected body and anchor and frees
 * all three axes; pressing again reattaches to connection and locks them. The connected flag
 * tracks which state applies.
 */
using UnityEngine;

public class Player : MonoBehaviour {
    public ConfigurableJoint joint;
    private bool connected = true;
    public Rigidbody connection;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Space)) {
            if (connected) {
                joint.connectedBody = null;
                joint.anchor = Vector3.zero;
                joint.xMotion = ConfigurableJointMotion.Free;
                joint.yMotion = ConfigurableJointMotion.Free;
                joint.zMotion = ConfigurableJointMotion.Free;
                connected = false;
            } else {
                joint.connectedBody = connection;
                joint.xMotion = ConfigurableJointMotion.Locked;
                joint.yMotion = ConfigurableJointMotion.Locked;
                joint.zMotion = ConfigurableJointMotion.Locked;
                connected = true;
            }
        }
	}

    void FixedUpdate() {
        // Logs the rigidbody's velocity on every physics step.
        Debug.Log(GetComponent<Rigidbody>().velocity);
    }
}
