/*
 * Passes this collider's trigger entries to the Tank0403Gadget on its parent transform.
 */
using UnityEngine;

public class Tank0403GadgetShieldDetector : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		transform.parent.GetComponent<Tank0403Gadget>().DetectBackImpact(other);
	}
}
