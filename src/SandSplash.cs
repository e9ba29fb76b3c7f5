using UnityEngine;

/// <summary>
/// Sand splash under a tank crossing sand. While followTransform is set the effect stays under it
/// at the fixed height the car chose from the sand surface; Car clears it before the effect is
/// hidden, so the pooled object is left alone afterwards.
/// </summary>
public class SandSplash : MonoBehaviour
{
	public Transform followTransform;
	public float height;

	void LateUpdate()
	{
		if (followTransform == null)
		{
			return;
		}
		Vector3 followPosition = followTransform.position;
		transform.position = new Vector3(followPosition.x, height, followPosition.z);
	}
}
