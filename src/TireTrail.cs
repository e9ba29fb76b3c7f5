using UnityEngine;

/// <summary>
/// On a copied trail (oil, skid mark or nitro) that Car hangs under a wheel. While the copy is
/// still parented it is kept at the wheel's ground contact point, so the mark is drawn on the
/// road rather than at the wheel's centre. Once Car sets its parent to null the mark stays where
/// it is and this component switches itself off.
/// </summary>
public class TireTrail : MonoBehaviour
{
	public WheelCollider parent;
	/// <summary>
	/// Lift above the ground so the mark does not flicker into the road surface.
	/// </summary>
	public float heightAboveGround = 0.02f;

	void LateUpdate()
	{
		if (transform.parent == null)
		{
			enabled = false;
			return;
		}
		if (parent == null)
		{
			return;
		}
		WheelHit hit;
		if (parent.GetGroundHit(out hit))
		{
			transform.position = hit.point + hit.normal * heightAboveGround;
		}
		else
		{
			// No contact reported: the lowest point of the wheel along the car's down axis.
			Transform wheelTransform = parent.transform;
			transform.position = wheelTransform.position - wheelTransform.up * (parent.radius - heightAboveGround);
		}
	}
}
