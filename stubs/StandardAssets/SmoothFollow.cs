// Stand-in for Unity's Standard Assets camera scripts SmoothFollow and SmoothLookAt.
using UnityEngine;

/// <summary>
/// Keeps the camera distance units behind the target and height units above it, easing toward the
/// target's heading (rotationDamping) and height (heightDamping), and looking at the target.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10f;
	public float height = 5f;
	public float heightDamping = 2f;
	public float rotationDamping = 3f;

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}

		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;

		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		Quaternion currentRotation = Quaternion.Euler(0f, currentRotationAngle, 0f);
		Vector3 position = target.position - currentRotation * Vector3.forward * distance;
		position.y = currentHeight;
		transform.position = position;
		transform.LookAt(target);
	}
}

/// <summary>Turns toward the target.</summary>
public class SmoothLookAt : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		transform.LookAt(target);
	}
}
