// Stand-in for iTween, iTweenEvent and iTweenPath, written for this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens. Each call adds an iTween component to the target that runs the tween over
/// Time.deltaTime and removes itself when done, so "the object has an iTween component" means a
/// tween is running. Arguments come in a Hashtable, read at call time: "time" (seconds, default 1),
/// "looptype", "islocal", "oncomplete" (a message sent to the tweened object with SendMessage when
/// the tween ends); per tween the values below. The motion is linear in time.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop }

	enum Kind { Move, Rotate, Scale, PunchScale }

	Kind kind;
	float duration = 1f;
	LoopType loopType = LoopType.none;
	bool isLocal;
	string onComplete;

	// What the call asked for: an axis left out keeps its value when the tween starts.
	float? askedX, askedY, askedZ;
	Vector3? askedVector;
	Vector3[] askedPath;
	bool orientToPath;

	bool started;
	float elapsed;
	Vector3 from, to;
	Vector3[] path;
	float[] pathLengths;

	/// <summary>Moves to "position" (or the given "x", "y", "z"), or along "path" (Vector3[]), turning along it with "orienttopath".</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, args);
	}

	/// <summary>Turns to the given "x", "y", "z" Euler angles, each the short way round.</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Rotate, args);
	}

	/// <summary>Scales to the given "x", "y", "z"; scale is always local.</summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Scale, args);
	}

	/// <summary>Pushes the scale out by "x", "y", "z" and lets it spring back to where it was.</summary>
	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, Kind.PunchScale, args);
	}

	/// <summary>Stops every tween on the object, leaving it where it is.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Finish(false);
		}
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		if (args != null)
		{
			foreach (DictionaryEntry entry in args)
			{
				values[entry.Key.ToString()] = entry.Value;
			}
		}

		// A new tween of a kind replaces one of the same kind already running on the object.
		foreach (iTween running in target.GetComponents<iTween>())
		{
			if (running.kind == kind && !running.finished)
			{
				running.Finish(false);
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		object value;
		if (values.TryGetValue("time", out value))
		{
			tween.duration = Convert.ToSingle(value);
		}
		if (values.TryGetValue("looptype", out value))
		{
			tween.loopType = (LoopType)value;
		}
		if (values.TryGetValue("islocal", out value))
		{
			tween.isLocal = Convert.ToBoolean(value);
		}
		if (values.TryGetValue("oncomplete", out value))
		{
			tween.onComplete = value as string;
		}
		if (values.TryGetValue("x", out value))
		{
			tween.askedX = Convert.ToSingle(value);
		}
		if (values.TryGetValue("y", out value))
		{
			tween.askedY = Convert.ToSingle(value);
		}
		if (values.TryGetValue("z", out value))
		{
			tween.askedZ = Convert.ToSingle(value);
		}
		if (kind == Kind.Move && values.TryGetValue("position", out value) && value is Vector3)
		{
			tween.askedVector = (Vector3)value;
		}
		if (kind == Kind.Move && values.TryGetValue("path", out value) && value is Vector3[] points && points.Length > 0)
		{
			tween.askedPath = (Vector3[])points.Clone();
		}
		if (values.TryGetValue("orienttopath", out value))
		{
			tween.orientToPath = Convert.ToBoolean(value);
		}
	}

	bool finished;

	void Update()
	{
		if (finished)
		{
			return;
		}
		if (!started)
		{
			Begin();
		}
		elapsed += Time.deltaTime;
		while (elapsed >= duration)
		{
			Apply(1f);
			if (loopType == LoopType.none)
			{
				Finish(true);
				return;
			}
			elapsed = duration > 0f ? elapsed - duration : 0f;
			Apply(0f);
			if (duration <= 0f)
			{
				return;
			}
		}
		Apply(elapsed / duration);
	}

	/// <summary>Takes the start values on the tween's first frame and works out the end values.</summary>
	void Begin()
	{
		started = true;
		switch (kind)
		{
		case Kind.Move:
			from = isLocal ? transform.localPosition : transform.position;
			if (askedPath != null)
			{
				List<Vector3> points = new List<Vector3>();
				if (askedPath[0] != from)
				{
					points.Add(from);
				}
				points.AddRange(askedPath);
				path = points.ToArray();
				pathLengths = new float[path.Length];
				for (int i = 1; i < path.Length; i++)
				{
					pathLengths[i] = pathLengths[i - 1] + Vector3.Distance(path[i - 1], path[i]);
				}
				to = path[path.Length - 1];
			}
			else
			{
				to = Asked(from);
			}
			break;
		case Kind.Rotate:
			from = isLocal ? transform.localEulerAngles : transform.eulerAngles;
			to = Asked(from);
			break;
		case Kind.Scale:
			from = transform.localScale;
			to = Asked(from);
			break;
		case Kind.PunchScale:
			from = transform.localScale;
			to = Asked(new Vector3(0f, 0f, 0f));
			break;
		}
	}

	Vector3 Asked(Vector3 current)
	{
		Vector3 result = askedVector ?? current;
		if (askedX.HasValue)
		{
			result.x = askedX.Value;
		}
		if (askedY.HasValue)
		{
			result.y = askedY.Value;
		}
		if (askedZ.HasValue)
		{
			result.z = askedZ.Value;
		}
		return result;
	}

	/// <summary>Puts the object where the tween is at fraction t (0..1) of its run.</summary>
	void Apply(float t)
	{
		switch (kind)
		{
		case Kind.Move:
			Vector3 position = path != null ? PathPoint(t) : Lerp(from, to, t);
			if (path != null && orientToPath)
			{
				Vector3 ahead = PathPoint(Math.Min(1f, t + 0.01f)) - PathPoint(Math.Max(0f, t - 0.01f));
				if (ahead.x != 0f || ahead.y != 0f || ahead.z != 0f)
				{
					transform.eulerAngles = Quaternion.LookRotation(ahead).eulerAngles;
				}
			}
			if (isLocal)
			{
				transform.localPosition = position;
			}
			else
			{
				transform.position = position;
			}
			break;
		case Kind.Rotate:
			Vector3 angles = new Vector3(Mathf.LerpAngle(from.x, to.x, t), Mathf.LerpAngle(from.y, to.y, t), Mathf.LerpAngle(from.z, to.z, t));
			if (isLocal)
			{
				transform.localEulerAngles = angles;
			}
			else
			{
				transform.eulerAngles = angles;
			}
			break;
		case Kind.Scale:
			transform.localScale = Lerp(from, to, t);
			break;
		case Kind.PunchScale:
			// A push that springs back: full at a tenth of the run, then a fading swing, none at the end.
			float swing = (1f - t) * MathF.Sin(5f * MathF.PI * t);
			transform.localScale = from + to * swing;
			break;
		}
	}

	/// <summary>The point at fraction t of the path's length.</summary>
	Vector3 PathPoint(float t)
	{
		float total = pathLengths[pathLengths.Length - 1];
		if (total <= 0f)
		{
			return path[path.Length - 1];
		}
		float along = t * total;
		for (int i = 1; i < path.Length; i++)
		{
			if (along <= pathLengths[i] || i == path.Length - 1)
			{
				float span = pathLengths[i] - pathLengths[i - 1];
				return Lerp(path[i - 1], path[i], span > 0f ? (along - pathLengths[i - 1]) / span : 1f);
			}
		}
		return path[path.Length - 1];
	}

	void Finish(bool completed)
	{
		if (finished)
		{
			return;
		}
		finished = true;
		Destroy(this);
		if (completed && !string.IsNullOrEmpty(onComplete))
		{
			gameObject.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
		}
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
	}
}

/// <summary>An iTween set up in the editor to play on an event; the project only keeps a reference to it.</summary>
public class iTweenEvent : MonoBehaviour { }

/// <summary>A named path of points, drawn in the editor; enabled paths can be fetched by name.</summary>
public class iTweenPath : MonoBehaviour
{
	static readonly List<iTweenPath> enabledPaths = new List<iTweenPath>();

	public string pathName = string.Empty;
	public List<Vector3> nodes = new List<Vector3>();

	void OnEnable()
	{
		if (!enabledPaths.Contains(this))
		{
			enabledPaths.Add(this);
		}
	}

	void OnDisable()
	{
		enabledPaths.Remove(this);
	}

	/// <summary>A copy of the points of the enabled path of that name (case ignored); null when there is none.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		enabledPaths.RemoveAll(p => p == null);
		iTweenPath path = enabledPaths.Find(p => string.Equals(p.pathName, requestedName, StringComparison.OrdinalIgnoreCase));
		if (path != null)
		{
			return path.nodes.ToArray();
		}
		Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
		return null;
	}
}
