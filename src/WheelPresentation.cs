using UnityEngine;

/// <summary>
/// On each wheel mesh of a tank: spins the mesh at its WheelCollider's rpm and turns it by the
/// collider's steer angle. Car reads this object's renderer for visibility and destroys this
/// component to stop the wheels when the tank becomes a wreck.
/// </summary>
public class WheelPresentation : MonoBehaviour
{
	/// <summary>
	/// Set in the inspector.
	/// </summary>
	public WheelCollider wheelCollider;

	Quaternion baseLocalRotation;
	float spinAngle;

	void Start()
	{
		baseLocalRotation = transform.localRotation;
	}

	void Update()
	{
		if (wheelCollider == null)
		{
			return;
		}
		// rpm is turns per minute: rpm / 60 * 360 degrees per second.
		spinAngle = Mathf.Repeat(spinAngle + wheelCollider.rpm * 6f * Time.deltaTime, 360f);
		// Steering turns about the car's up axis, the spin about the mesh's own axle (local x).
		transform.localRotation = Quaternion.Euler(0f, wheelCollider.steerAngle, 0f) * baseLocalRotation * Quaternion.Euler(spinAngle, 0f, 0f);
	}
}
