using UnityEngine;

public class Rotator : MonoBehaviour {
    public float rotateSpeed = 5.0f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime, Space.Self);
	}
}
