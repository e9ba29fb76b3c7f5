using UnityEngine;

/// <summary>
/// Small fire-and-forget tweens. Each call adds (or reuses) an sTweenRunner on the object, which
/// waits for the delay, then moves or turns it linearly over the given time. A new tween of the
/// same kind on the same object replaces the running one.
/// </summary>
public static class sTween
{
	/// <summary>
	/// Moves go to a world position.
	/// </summary>
	public static void moveTo(GameObject go, float time, float delay, Vector3 position)
	{
		GetRunner(go).StartMove(time, delay, position);
	}

	/// <summary>
	/// Turns go to the given local Euler angles, each axis the short way round.
	/// </summary>
	public static void rotateTo(GameObject go, float time, float delay, Vector3 euler)
	{
		GetRunner(go).StartRotate(time, delay, euler);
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
/// Runs the tweens started by sTween on its object: at most one move and one rotation at a time.
/// The start value is read when the delay ends, so whatever moved the object meanwhile is kept.
/// </summary>
public class sTweenRunner : MonoBehaviour
{
	bool isMoving;
	float moveTime;
	float moveDelay;
	float moveElapsed;
	bool moveStarted;
	Vector3 moveFrom;
	Vector3 moveTarget;

	bool isRotating;
	float rotateTime;
	float rotateDelay;
	float rotateElapsed;
	bool rotateStarted;
	Vector3 rotateFrom;
	Vector3 rotateTarget;

	public void StartMove(float time, float delay, Vector3 position)
	{
		isMoving = true;
		moveStarted = false;
		moveTime = time;
		moveDelay = delay;
		moveElapsed = 0f;
		moveTarget = position;
	}

	public void StartRotate(float time, float delay, Vector3 euler)
	{
		isRotating = true;
		rotateStarted = false;
		rotateTime = time;
		rotateDelay = delay;
		rotateElapsed = 0f;
		rotateTarget = euler;
	}

	void Update()
	{
		if (isMoving)
		{
			UpdateMove(Time.deltaTime);
		}
		if (isRotating)
		{
			UpdateRotate(Time.deltaTime);
		}
	}

	void UpdateMove(float deltaTime)
	{
		if (!moveStarted)
		{
			moveDelay -= deltaTime;
			if (moveDelay > 0f)
			{
				return;
			}
			moveStarted = true;
			moveFrom = transform.position;
		}
		moveElapsed += deltaTime;
		// A zero time jumps straight to the end.
		float t = moveTime > 0f ? Mathf.Min(moveElapsed / moveTime, 1f) : 1f;
		transform.position = Vector3.Lerp(moveFrom, moveTarget, t);
		if (t >= 1f)
		{
			isMoving = false;
		}
	}

	void UpdateRotate(float deltaTime)
	{
		if (!rotateStarted)
		{
			rotateDelay -= deltaTime;
			if (rotateDelay > 0f)
			{
				return;
			}
			rotateStarted = true;
			rotateFrom = transform.localEulerAngles;
		}
		rotateElapsed += deltaTime;
		float t = rotateTime > 0f ? Mathf.Min(rotateElapsed / rotateTime, 1f) : 1f;
		transform.localEulerAngles = new Vector3(
			Mathf.LerpAngle(rotateFrom.x, rotateTarget.x, t),
			Mathf.LerpAngle(rotateFrom.y, rotateTarget.y, t),
			Mathf.LerpAngle(rotateFrom.z, rotateTarget.z, t));
		if (t >= 1f)
		{
			isRotating = false;
		}
	}
}
