// Stand-in for the Unity engine's MonoBehaviour, its messages and coroutines, and the player loop that drives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
	}
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	/// <summary>A running coroutine: a stack of iterators and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeAt;
		internal int steppedFrame = -1;
		internal bool done;
	}

	/// <summary>Base class of the game's scripts.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			coroutines.Add(c);
			PlayerLoop.Step(c);
			return c;
		}
		internal void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToList()) { c.done = true; coroutines.Remove(c); } }
	}

	/// <summary>Runs Awake, OnEnable, OnDisable and OnDestroy as objects come and go.</summary>
	internal static class Lifecycle
	{
		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				EngineMessages.Call(mb, "Awake", null);
			}
			if (mb.enabled && !mb.destroyed) EngineMessages.Call(mb, "OnEnable", null);
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.isAsset) return;
			foreach (GameObject g in Subtree(go).ToList())
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (mb.destroyed) continue;
					if (active) Wake(mb);
					else
					{
						if (mb.awoken && mb.enabled) EngineMessages.Call(mb, "OnDisable", null);
						mb.StopAllCoroutines();
					}
				}
		}

		/// <summary>The object and the descendants that follow its active state.</summary>
		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf)
					foreach (GameObject g in Subtree(child.gameObject)) yield return g;
		}

		internal static void EnabledChanged(Behaviour b, bool enabled)
		{
			if (!(b is MonoBehaviour mb)) return;
			if (enabled) Wake(mb);
			else if (mb.awoken) EngineMessages.Call(mb, "OnDisable", null);
		}

		internal static void Destroyed(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) EngineMessages.Call(mb, "OnDisable", null);
			if (mb.awoken) EngineMessages.Call(mb, "OnDestroy", null);
			mb.StopAllCoroutines();
		}
	}

	/// <summary>
	/// The host's part of the engine: runs the frames that Unity's player loop would run. This and the members
	/// below are the one entry outside Unity's own API, used by the start and the tests.
	/// </summary>
	public static class PlayerLoop
	{
		static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static int pendingLevel = -1;
		static AsyncOperation pendingOperation;
		static bool inFrame;
		static float fixedAccumulator;

		/// <summary>Called after a level is loaded, before OnLevelWasLoaded: the host builds that scene's objects here.</summary>
		public static Action<int> LevelLoaded;
		/// <summary>Exceptions thrown by the game's messages, in order (they are also logged).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>The IMGUI controls that the last frame recorded.</summary>
		public static List<GUIControl> ScreenControls { get { return IMGUI.lastFrame; } }

		/// <summary>Makes an object the host built loadable by Resources.Load(path), as a prefab or asset is.</summary>
		public static void RegisterAsset(string path, Object asset)
		{
			if (asset is GameObject go)
			{
				foreach (GameObject g in go.SelfAndDescendants(true).ToList()) { g.isAsset = true; Scene.objects.Remove(g); }
				go.SetActiveSilently(true);
			}
			asset.name = path.Substring(path.LastIndexOf('/') + 1);
			assets[path] = asset;
		}
		internal static Object FindAsset(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }

		/// <summary>Destroys every object, kept ones too, and the host's assets: the state a new start of the program finds.</summary>
		public static void Restart()
		{
			foreach (GameObject go in Scene.Live().Where(o => o.transform.parent == null).ToList()) go.DestroyNow();
			destroys.Clear();
			assets.Clear();
			Errors.Clear();
			pendingLevel = -1;
			Time.timeScale = 1f;
			Application.loadedLevel = 0;
			Network.Reset();
			FB.Reset();
		}

		/// <summary>The other peer of a network match (another process in Unity): a player connects to this server; false when refused.</summary>
		public static bool PeerConnects() { return Network.AcceptPlayer(); }
		/// <summary>The RPCs the other peers of a network match received from this process, as "Function(arg, …)".</summary>
		public static List<string> PeerReceived { get { return Network.sentToPeers; } }
		/// <summary>The other peer of a network match: it registers its host with the master server.</summary>
		public static void PeerRegistersHost(string gameTypeName, string gameName, int port) { MasterServer.ListHost(gameTypeName, gameName, port); }

		/// <summary>Runs the given number of frames of the given length (seconds, before Time.timeScale).</summary>
		public static void RunFrames(int frames, float deltaTime)
		{
			for (int i = 0; i < frames; i++) RunFrame(deltaTime);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in Scene.Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) list.Add(mb);
			return list;
		}

		static void Broadcast(string message, Func<MonoBehaviour, bool> when = null)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && (when == null || when(mb)))
					EngineMessages.Call(mb, message, null);
		}

		static void RunFrame(float dt)
		{
			inFrame = true;
			Time.Advance(dt);
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started && mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					EngineMessages.Call(mb, "Start", null);
				}
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate", mb => mb.started);
				Time.inFixedStep = false;
				ResumeCoroutines(y => y is WaitForFixedUpdate);
			}
			Broadcast("Update", mb => mb.started);
			ResumeCoroutines(y => !(y is WaitForEndOfFrame) && !(y is WaitForFixedUpdate));
			Broadcast("LateUpdate", mb => mb.started);
			IMGUI.BeginFrame();
			Broadcast("OnGUI", mb => mb.started);
			IMGUI.EndFrame();
			ResumeCoroutines(y => y is WaitForEndOfFrame || y is WaitForFixedUpdate);
			foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
			{
				destroys.Remove(d);
				d.obj.DestroyNow();
			}
			Input.EndFrame();
			Time.frameCount++;
			inFrame = false;
			if (pendingLevel >= 0) DoLoadLevel();
		}

		static void ResumeCoroutines(Func<object, bool> kind)
		{
			foreach (GameObject go in Scene.Live())
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
					foreach (Coroutine c in mb.coroutines.ToList())
						if (!c.done && kind(c.waitingFor) && Ready(c)) Step(c);
		}

		static bool Ready(Coroutine c)
		{
			object y = c.waitingFor;
			if (y is WaitForSeconds) return Time.time >= c.resumeAt;
			if (y is Coroutine inner) return inner.done;
			if (y is WaitForEndOfFrame || y is WaitForFixedUpdate) return true;
			if (y != null)
			{
				PropertyInfo isDone = y.GetType().GetProperty("isDone");
				if (isDone != null && isDone.PropertyType == typeof(bool)) return (bool)isDone.GetValue(y);
			}
			return c.steppedFrame != Time.frameCount;
		}

		/// <summary>Runs a coroutine until its next yield.</summary>
		internal static void Step(Coroutine c)
		{
			c.steppedFrame = Time.frameCount;
			while (c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); c.stack.Clear(); break; }
				if (!moved) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitingFor = y;
				if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
				return;
			}
			c.done = true;
			c.owner.coroutines.Remove(c);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (!inFrame && t <= 0f) { obj.DestroyNow(); return; }
			destroys.Add((obj, Time.time + t));
		}

		internal static AsyncOperation LoadLevel(int level)
		{
			pendingLevel = level;
			pendingOperation = new AsyncOperation();
			AsyncOperation op = pendingOperation;
			if (!inFrame) DoLoadLevel();
			return op;
		}

		static void DoLoadLevel()
		{
			int level = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject go in Scene.Live().Where(o => o.transform.parent == null && !o.keepOnLoad).ToList()) go.DestroyNow();
			Application.loadedLevel = level;
			Time.timeSinceLevelLoad = 0f;
			Debug.Log("[engine] level " + level + " loaded");
			LevelLoaded?.Invoke(level);
			pendingOperation.isDone = true;
			foreach (MonoBehaviour mb in Behaviours()) EngineMessages.Call(mb, "OnLevelWasLoaded", level);
		}

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e.ToString());
		}
	}
}
