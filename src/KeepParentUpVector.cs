using UnityEngine;

/// <summary>
/// On the SlowByIce effect, which IceSheet parents to the slowed car. While it is still under
/// carTransform, its up vector is turned onto the car's up every frame, keeping its heading.
/// Once the pool takes it back (new parent) it does nothing until it is given a car again.
/// </summary>
public class KeepParentUpVector : MonoBehaviour
{
	public Transform carTransform;

	void LateUpdate()
	{
		if (carTransform == null || transform.parent != carTransform)
		{
			return;
		}
		transform.rotation = Quaternion.FromToRotation(transform.up, carTransform.up) * transform.rotation;
	}
}
