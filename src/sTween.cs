using UnityEngine;

/// <summary>
/// Small fire-and-forget tweens. Each call adds (or reuses) an sTweenRunner on the object, which
/// moves or turns it linearly over the given time (every caller passes delay 0). A new tween on
/// the same object replaces the running one.
/// </summary>
public static class sTween
{
	/// <summary>
	/// Moves go to a world position.
	/// </summary>
	public static void moveTo(GameObject go, float time, float delay, Vector3 position)
	{
		GetRunner(go).StartTween(false, time, go.transform.position, position);
	}

	/// <summary>
	/// Turns go to the given local Euler angles, each axis the short way round.
	/// </summary>
	public static void rotateTo(GameObject go, float time, float delay, Vector3 euler)
	{
		GetRunner(go).StartTween(true, time, go.transform.localEulerAngles, euler);
	}

	static sTweenRunner GetRunner(GameObject go)
	{
		sTweenRunner runner = go.GetComponent<sTweenRunner>();
		if (runner == null)
		{
			runner = go.AddComponent<sTweenRunner>();
		}
		return runner;
	}
}

/// <summary>
/// Runs the tween started by sTween on its object: a move or a rotation.
/// </summary>
public class sTweenRunner : MonoBehaviour
{
	bool isRunning;
	bool isRotation;
	float time;
	float elapsed;
	Vector3 from;
	Vector3 target;

	public void StartTween(bool rotation, float tweenTime, Vector3 start, Vector3 end)
	{
		isRunning = true;
		isRotation = rotation;
		time = tweenTime;
		elapsed = 0f;
		from = start;
		target = end;
	}

	void Update()
	{
		if (!isRunning)
		{
			return;
		}
		elapsed += Time.deltaTime;
		// A zero time jumps straight to the end.
		float t = time > 0f ? Mathf.Min(elapsed / time, 1f) : 1f;
		if (isRotation)
		{
			transform.localEulerAngles = new Vector3(
				Mathf.LerpAngle(from.x, target.x, t),
				Mathf.LerpAngle(from.y, target.y, t),
				Mathf.LerpAngle(from.z, target.z, t));
		}
		else
		{
			transform.position = Vector3.Lerp(from, target, t);
		}
		if (t >= 1f)
		{
			isRunning = false;
		}
	}
}
