/*
 * Forwards collisions from this collider to the Car component found on the root object.
 */
using UnityEngine;

public class CarCollider : MonoBehaviour {
	public Car parent = null;

	// Use this for initialization
	private void Start () {
		parent = transform.root.GetComponent<Car> ();
	}

	private void OnCollisionEnter(Collision hit) {
		this.parent.OnCollisionEnter (hit);
	}
}
