using UnityEngine;

public class Player2D : MonoBehaviour
{
	private Rigidbody2D rb;
	public SpringJoint2D anchor; // used to connect to circles
	private int ringsConnected;
	private int score;


	void Start ()
	{
		rb = GetComponent<Rigidbody2D>();
	}
	
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
		{
			if (!DisconnectFromAnchor()) // try to disconnect from anchor, if this returned false then connect to anchor
				TryConnectToAnchor();
		}

		if (Input.GetKeyDown(KeyCode.Q))
		{
			ResetLevel();
		}
	}

	// Called when another Collider2D enters the trigger collider attached to the GameObject
	private void OnTriggerEnter2D(Collider2D other)
	{
		// Only latches automatically while not attached to any ring.
		if (other.tag == "Rotator" && anchor.connectedBody == null)
		{
			// connect anchor to other
			ConnectToAnchor(other.transform);
		}
		else if (other.tag == "Pickup")
		{
			score += 100;
			Destroy(other.gameObject);
		}
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.tag == "Enemy")
		{
			ResetLevel();
		}
	}

	// Connect player to anchor position
	private void ConnectToAnchor(Transform newPosition)
	{
		// Places the anchor on the line from the ring's centre toward the player, 1/0.75 ≈ 1.33
		// units out, whatever the current distance.
		anchor.transform.position = newPosition.position + (transform.position - newPosition.position).normalized / 0.75f;
		// Parenting to the ring makes the anchor turn with it, so the player swings around the
		// ring.
		anchor.transform.parent = newPosition;
		anchor.connectedBody = rb;

		// Green marks a ring already visited, so each ring scores once; the third new ring adds
		// 30.
		if (newPosition.GetComponent<SpriteRenderer>().color != Color.green)
		{
			ringsConnected += 1;
			score += ringsConnected*10;
			newPosition.GetComponentInChildren<TextMesh>().text = "" + ringsConnected;
			newPosition.GetComponentInChildren<MeshRenderer>().enabled = true;
		}
		newPosition.GetComponent<SpriteRenderer>().color = Color.green;
	}

	// Tries connecting to a rotator
	private void TryConnectToAnchor()
	{
		Rotator2D[] rotators = FindObjectsOfType<Rotator2D>();
		Rotator2D closest = null;
		float closestDist = Mathf.Infinity;

		foreach(Rotator2D r in rotators)
		{
			// Measures from one unit above the player plus two units along its heading; when
			// still, only the upward offset counts.
			float dist = Vector3.Distance(transform.position + Vector3.up + new Vector3(rb.velocity.x, rb.velocity.y).normalized * 2, r.transform.position); // get distance in direction of velocity
			if (dist < closestDist)
			{
				closestDist = dist;
				closest = r;
			}
		}

		ConnectToAnchor(closest.transform);
	}

	// Disconnect player from rotator
	private bool DisconnectFromAnchor()
	{
		if (anchor.connectedBody != null)
		{
			anchor.transform.parent = null;
			anchor.connectedBody = null;
			return true;
		}

		return false;
	}

	public void ResetLevel()
	{
		Application.LoadLevel(Application.loadedLevel);
	}
}
