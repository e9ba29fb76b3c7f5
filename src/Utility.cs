/*
 * Helpers for Unity scripts: frame-time damped rotations, hierarchy and geometry math, small
 * conversions, weighted random choice and iTween text punches. None of them keeps state of its
 * own; each reads or writes only what is passed in, so they can be called in any order from
 * per-frame code.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Utility : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Turns only yaw toward the direction, keeping current pitch and zeroing roll; dampRate *
	/// deltaTime is the clamped lerp fraction, so dampRate 5 at 0.02 s covers 10% of the remaining
	/// angle per call.
	/// </summary>
	public static void DampedRotateKeepXAxis(float dampRate, Vector3 localLookDirection, GameObject controlGameObject)
	{
		float yAngle = controlGameObject.transform.eulerAngles.y;
		float newYangle = Quaternion.LookRotation(localLookDirection).eulerAngles.y;
		
		yAngle = Mathf.LerpAngle(yAngle, newYangle, dampRate * Time.deltaTime);
		controlGameObject.transform.rotation = Quaternion.Euler(controlGameObject.transform.eulerAngles.x, yAngle, 0.0f);
	}	
	
	#region Damped Rotate
	public static void DampedRotate(float dampRate, Vector3 lookDirection, GameObject controlGameObject)
	{
		// A zero vector gives no direction to face, so the object is left as it is.
		if(lookDirection == Vector3.zero) return;
		
		float yAngle = controlGameObject.transform.eulerAngles.y;
		float newYangle = Quaternion.LookRotation(lookDirection).eulerAngles.y;
		
		yAngle = Mathf.LerpAngle(yAngle, newYangle, dampRate * Time.deltaTime);
		
		// Pitch is damped the same way as yaw, and roll is reset to zero.
		float xAngle = controlGameObject.transform.eulerAngles.x;
		float newXangle = Quaternion.LookRotation(lookDirection).eulerAngles.x;
		
		xAngle = Mathf.LerpAngle(xAngle, newXangle, dampRate * Time.deltaTime);		
		
		controlGameObject.transform.rotation = Quaternion.Euler(xAngle, yAngle, 0.0f);
	}
	
	/// <summary>
	/// Uses fixedDeltaTime, so it fits FixedUpdate; each call turns by only a fraction of
	/// changeAngle, and pitch and roll are forced to zero.
	/// </summary>
	public static void DampedRotate(float dampRate, float changeAngle, GameObject controlGameObject)
	{
		float yAngle = controlGameObject.transform.eulerAngles.y;
		float newYangle = yAngle + changeAngle;
		
		yAngle = Mathf.LerpAngle(yAngle, newYangle, dampRate * Time.fixedDeltaTime);
		controlGameObject.transform.rotation = Quaternion.Euler(0.0f, yAngle, 0.0f);
	}
	#endregion	
	
	#region SmoothLookAt
	public static void SmoothLookAt(float dampRate, Vector3 targetPosition, Transform controlTransform)
	{		
		Quaternion newRotation = Quaternion.LookRotation(targetPosition - controlTransform.position);
		
		Debug.DrawLine(targetPosition, controlTransform.position, Color.yellow);
		
		// Slerps the whole rotation toward facing the target; the yellow line above shows only in
		// the Scene view.
		controlTransform.rotation = Quaternion.Slerp(controlTransform.rotation, newRotation, Time.deltaTime * dampRate);
	}
	#endregion
	
	#region Find Highest Parent
	public static GameObject GetHighestParent(GameObject obj)
	{
		GameObject parentObj = obj;
		
		// Climbs until a transform has no parent; a root object returns itself.
		while(parentObj.transform.parent)
		{	
			parentObj = parentObj.transform.parent.gameObject;				
		}
		
		return parentObj;
		
	}
	#endregion

	#region Get a Point on a Cycle
	public static Vector3 GetPointOnCycle(Vector3 center, float radius, float angle)
	{
       	// Angle is in radians on the XZ plane at center's height; angle 0 gives center plus
       	// (radius, 0, 0).
       	float x = center.x + (radius * Mathf.Cos(angle));  
		float z = center.z + (radius * Mathf.Sin(angle));
		
		return new Vector3(x, center.y, z);
	}		
	#endregion
	
	public static string Indent(int count)
	{
		// Gives a string of count spaces.
		return string.Empty.PadLeft(count);
	}
	
	
	
	public static int BoolToInt(bool obj)
	{
		if(obj == true) return 1; else return 0;
	}
	
	public static int StringToInt(string str)
	{
		int result;
		// Unparsable text returns 0, the same as the text "0".
		if(int.TryParse(str, out result))
		{
			return result;
		}else
			return 0;
	}
	
	public static bool IntToBool(int obj)
	{
		// Only exactly 1 maps to true; 2 or -1 give false.
		if(obj == 1) return true; else return false;
	}
	
	
	// 3D planer
	public static Vector3 PointAtMap(Vector3 cameraPosition, Vector3 mousePoint)
	{
		float a1;
		float b1;
		float a0;
		float b0;
		
		// Intersects the ray from the camera through mousePoint with the plane y = 0: a1 and a0
		// are the x and z change per unit of y, and b1 and b0 are x and z where y reaches 0.
		// Camera (0,10,0) and point (1,9,2) give a1 -1, b1 10, a0 -2, b0 20, so (10,0,20).
		a1 = (mousePoint.x - cameraPosition.x) / (mousePoint.y - cameraPosition.y);
		b1 = -cameraPosition.y * a1 + cameraPosition.x;
		a0 = (mousePoint.z - cameraPosition.z) / (mousePoint.y - cameraPosition.y);
		b0 = -cameraPosition.y * a0 + cameraPosition.z;
		
		return new Vector3(b1, 0, b0);
	}
	
	// Calculate the Point is valid for various means
	public static bool InValidClickArea(Vector3 mousePoint)
	{
		// Points right of 80% of the screen width are rejected; at width 1000, x above 800 returns
		// false.
		if(mousePoint.x > Screen.width * 0.8f)
		{
			return false;
		}else
		{
			return true;
		}
	}
	
	// Get Combination result C(k,n)
	public static float Cnk(int n, int k)
	{
		// Works in floats; C(5,2) is 120 / (2 * 6) = 10.
		return Factorial_n(n) / (Factorial_n(k) * Factorial_n(n - k));
	}
	
	// Factorial N
	// 6! = 6 * 5 * 4 * 3 * 2 * 1
	public static float Factorial_n(int n)
	{
		float result = 1;
		
		// Starting at 2 makes 0! and 1! equal 1; negative n also gives 1.
		for(int i = 2; i <= n; i++)
		{
			result *= i;
		}
		
		return result;
	}
		
	public static int ListIntSum(List<int> valueList)
	{
		int result = 0;
		foreach (int value in valueList) {
			result += value ;
		}
		
		return result;
		
	}
	
	// Randomed Action
	public static int RandomedAction(List<int> valueList)
	{
		// The int overload of Range excludes its maximum, so the roll runs from 1 to the sum. For
		// weights [2,3], rolls 1–2 pick index 0 and rolls 3–5 pick index 1.
		int randomResult = UnityEngine.Random.Range(1, ListIntSum(valueList) + 1);
		int tempSum = 0;
		
		for (int index = 0; index < valueList.Count; index++)
		{
			tempSum += valueList[index] ;
			if(randomResult <= tempSum)
			{
				return index;
			}			
		}
		
		// Reached when no weight covers the roll, as with an empty list or all weights zero, and
		// falls back to index 0.
		return 0;
	}
	
	// Debug Function ;- )
	public static void LogAllPoints(List<Vector2> pointsToLog)
	{
		for(int i = 0; i < pointsToLog.Count; i++)
		{
			Debug.Log(pointsToLog[i].ToString());
		}
	}
	
	
	public static void PunchText(GameObject _obj)
	{
		PunchText(_obj, 1);
	}
	
	/// <summary>
	/// Punches the scale by 0.5 on each axis while moving the object one unit along its own up axis
	/// in local space, both over duration.
	/// </summary>
	public static void PunchText(GameObject _obj, float duration)
	{
		Vector3 newPosition = _obj.transform.localPosition + _obj.transform.up * 1f;
		Hashtable param = new Hashtable();
		param.Add("x", 0.5f);
		param.Add("y", 0.5f);
		param.Add("z", 0.5f);
		
		param.Add("time", duration);
		iTween.PunchScale(_obj, param);

		// The same table is cleared and refilled for the move.
		param.Clear();
		param.Add("position", newPosition);
		param.Add("time", duration);
		param.Add("islocal", true);
		iTween.MoveTo(_obj, param);
	}
	
	public static void PunchText(GameObject _obj, float duration, Vector3 _localScale, float punchRate)
	{
		// Moves by a fixed local offset of 0.33 on x and 0.2 on y instead of along the up axis.
		Vector3 newPosition = new Vector3(
			(_obj.transform.localPosition.x + 0.33f),
			(_obj.transform.localPosition.y + 0.2f),
			(_obj.transform.localPosition.z));
		Hashtable param = new Hashtable();
		param.Add("x", _localScale.x);
		param.Add("y", _localScale.y);
		param.Add("z", _localScale.z);
		
		param.Add("time", duration);
		iTween.PunchScale(_obj, param);

		param.Clear();
		param.Add("position", newPosition);
		param.Add("time", duration);
		param.Add("islocal", true);
		iTween.MoveTo(_obj, param);
	}
	
	// Android get api level function
	public static int GetAPILevel(string OSInfoString)
	{   
	    // Reads the two characters at index 23 as the level; a string shorter than 25 characters
	    // makes Substring throw. A failed parse sets versionInt to 0, so 0 is returned, not 10.
	    int versionInt = 10;
	    string subString = OSInfoString.Substring(23, 2) ;
	    if(int.TryParse(subString, out versionInt))
		{
			return versionInt;
		}else
		{
			return versionInt;
		}        
	}
}
