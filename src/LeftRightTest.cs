/*
 * AngleDir gives 1, -1 or 0 by the sign of the up component of fwd crossed with targetDir, telling
 * which side the target lies on.
 */
using UnityEngine;

public class LeftRightTest : MonoBehaviour {
	public Transform target;
	
	public float dirNum;
	
	public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);
 
        if (dir > 0.0) {
            return 1.0f;
        } else if (dir < 0.0) {
            return -1.0f;
        } else {
            return 0.0f;
        }
    }
}
