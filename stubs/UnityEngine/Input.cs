// Stand-in for the Unity engine's Input and Screen: the host (the start or a test) sets touches, mouse, keys and acceleration.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly List<Touch> s_Touches = new List<Touch>();
		static readonly HashSet<int> s_TapFingers = new HashSet<int>();
		static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static readonly bool[] s_MouseHeld = new bool[3];
		static readonly bool[] s_MouseDown = new bool[3];
		static bool s_MouseTap;

		// ---- Unity's API ----

		/// <summary>Mouse position in screen pixels, y up. (Settable: the host's part.)</summary>
		public static Vector3 mousePosition { get; set; }

		/// <summary>Device acceleration in g. (Settable: the host's part.)</summary>
		public static Vector3 acceleration { get; set; }

		public static int touchCount { get { return s_Touches.Count; } }

		/// <summary>A copy of this frame's touches.</summary>
		public static Touch[] touches { get { return s_Touches.ToArray(); } }

		public static bool GetKey(KeyCode key) { return s_KeysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_MouseDown[button]; }

		// ---- The host's part (not Unity API): the start or a test sets the input before running frames ----

		/// <summary>Host: the touches now on the screen (replacing the previous ones). After each frame Began and
		/// Moved touches become Stationary and Ended or Canceled ones are removed.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			s_Touches.Clear();
			s_TapFingers.Clear();
			if (touches != null) s_Touches.AddRange(touches);
		}

		/// <summary>Host: a tap at a screen point (pixels, y up) this frame: mouse button 0 goes down there and a
		/// touch Begins there. The next frame the touch has Ended and the button is up; then the touch is gone.</summary>
		public static void Press(Vector2 screenPoint)
		{
			mousePosition = new Vector3(screenPoint.x, screenPoint.y, 0f);
			s_MouseHeld[0] = true;
			s_MouseDown[0] = true;
			s_MouseTap = true;
			int id = 0;
			while (s_Touches.Exists(t => t.fingerId == id)) id++;
			s_Touches.Add(new Touch(id, screenPoint, TouchPhase.Began));
			s_TapFingers.Add(id);
		}

		/// <summary>Host: a key goes down (held until set up again) or up.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				if (s_KeysHeld.Add(key)) s_KeysDown.Add(key);
			}
			else
			{
				s_KeysHeld.Remove(key);
				s_KeysDown.Remove(key);
			}
		}

		// ---- Hooks for the player loop ----

		/// <summary>Ends the one-frame states: key and button downs are cleared, a tap's button is released,
		/// Began/Moved touches become Stationary (a tap's touch becomes Ended), Ended/Canceled touches go.</summary>
		internal static void EndFrame()
		{
			s_KeysDown.Clear();
			for (int i = 0; i < 3; i++) s_MouseDown[i] = false;
			if (s_MouseTap) { s_MouseHeld[0] = false; s_MouseTap = false; }
			for (int i = s_Touches.Count - 1; i >= 0; i--)
			{
				Touch t = s_Touches[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					s_Touches.RemoveAt(i);
					s_TapFingers.Remove(t.fingerId);
					continue;
				}
				t.phase = s_TapFingers.Contains(t.fingerId) ? TouchPhase.Ended : TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				s_Touches[i] = t;
			}
		}

		/// <summary>The pointer presses of this frame in screen GUI coordinates (y down): the mouse going down
		/// and each Began touch (a touch where the mouse went down counts once).</summary>
		internal static List<Vector2> PressPoints()
		{
			var points = new List<Vector2>();
			Vector2 mouse = new Vector2(mousePosition.x, mousePosition.y);
			if (s_MouseDown[0]) points.Add(ToGUI(mouse));
			foreach (Touch t in s_Touches)
				if (t.phase == TouchPhase.Began && !(s_MouseDown[0] && t.position == mouse))
					points.Add(ToGUI(t.position));
			return points;
		}

		/// <summary>The pointers held down this frame in screen GUI coordinates (y down).</summary>
		internal static List<Vector2> HeldPoints()
		{
			var points = new List<Vector2>();
			if (s_MouseHeld[0]) points.Add(ToGUI(new Vector2(mousePosition.x, mousePosition.y)));
			foreach (Touch t in s_Touches)
				if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
					points.Add(ToGUI(t.position));
			return points;
		}

		static Vector2 ToGUI(Vector2 screenPoint) { return new Vector2(screenPoint.x, Screen.height - screenPoint.y); }
	}

	/// <summary>One finger on the screen; position in screen pixels, y up.</summary>
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;

		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
			deltaPosition = Vector2.zero;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public static class Screen
	{
		/// <summary>Screen size in pixels; default 1280x720. (Settable: the host's part.)</summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
}
