/*
 * While any collider stays in this trigger, keeps resetting the root Car's
 * stopBangingWallCountdown to 0.2.
 */
using UnityEngine;

public class HeadWallDetector : MonoBehaviour {

	private Car carScript;

	// Use this for initialization
	void Start () {
		carScript = transform.root.GetComponent<Car>();
	}

	void OnTriggerStay(Collider other) {
		carScript.stopBangingWallCountdown = 0.2f;
	}
}
