// Stand-in for the Unity engine's IMGUI (GUI, GUILayout, GUIUtility, GUIStyle, GUISkin): nothing is drawn; controls are recorded and answer presses.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>One control the frame's OnGUI code put on the screen: its kind (the GUI call's name), its
	/// rect in screen GUI coordinates (y down, after group offsets and the GUI matrix) and its text
	/// (for a texture, the texture's name).</summary>
	public sealed class GUIControl
	{
		public string kind;
		public Rect rect;
		public string text;

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" ({2:0.#}, {3:0.#}, {4:0.#}x{5:0.#})",
				kind, text, rect.x, rect.y, rect.width, rect.height);
		}
	}

	/// <summary>The frame's IMGUI state: recorded controls, group offsets and clips, the GUI matrix, the
	/// pointer presses of the frame and which control took them.</summary>
	internal static class IMGUI
	{
		/// <summary>The controls of the last finished frame (read by PlayerLoop.ScreenControls).</summary>
		internal static List<GUIControl> lastFrame = new List<GUIControl>();
		static List<GUIControl> current = new List<GUIControl>();

		// The GUI matrix as a 2D affine map: x' = a*x + c*y + tx, y' = b*x + d*y + ty.
		struct Affine
		{
			public float a, b, c, d, tx, ty;
			public static readonly Affine identity = new Affine { a = 1f, d = 1f };
			public Vector2 Apply(Vector2 p) { return new Vector2(a * p.x + c * p.y + tx, b * p.x + d * p.y + ty); }
			public Affine Then(Affine m)
			{
				// m applied after this one.
				return new Affine
				{
					a = m.a * a + m.c * b, b = m.b * a + m.d * b,
					c = m.a * c + m.c * d, d = m.b * c + m.d * d,
					tx = m.a * tx + m.c * ty + m.tx, ty = m.b * tx + m.d * ty + m.ty
				};
			}
			public Vector2 Inverse(Vector2 p)
			{
				float det = a * d - b * c;
				float x = p.x - tx, y = p.y - ty;
				return new Vector2((d * x - c * y) / det, (-b * x + a * y) / det);
			}
		}
		static Affine matrix = Affine.identity;

		// Groups (BeginGroup, BeginArea, scroll views, windows): the offset of local coordinates and
		// the clip rects, both in screen coordinates before the matrix.
		static Vector2 offset;
		static readonly List<Vector2> offsetStack = new List<Vector2>();
		static readonly List<Rect> clips = new List<Rect>();
		static int windowDepth;

		// A modal window shown in the last frame keeps the pointer from the controls outside it.
		static bool modalThisFrame, modalActive;

		// The frame's pointer presses (screen GUI coordinates) and whether a control took each.
		static List<Vector2> presses;
		static List<bool> pressUsed;

		internal static Color color = new Color(1f, 1f, 1f, 1f);
		internal static int depth;

		internal static void BeginFrame()
		{
			current = new List<GUIControl>();
			matrix = Affine.identity;
			offset = Vector2.zero;
			offsetStack.Clear();
			clips.Clear();
			windowDepth = 0;
			modalActive = modalThisFrame;
			modalThisFrame = false;
			presses = null;
			pressUsed = null;
			color = new Color(1f, 1f, 1f, 1f);
			GUILayout.Reset();
		}

		internal static void EndFrame()
		{
			lastFrame = current;
			current = new List<GUIControl>();
		}

		internal static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			Vector2 p = pivot + offset;
			float rad = angle * Mathf.Deg2Rad;
			float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
			var toOrigin = new Affine { a = 1f, d = 1f, tx = -p.x, ty = -p.y };
			var rotate = new Affine { a = cos, b = sin, c = -sin, d = cos };
			var back = new Affine { a = 1f, d = 1f, tx = p.x, ty = p.y };
			matrix = matrix.Then(toOrigin.Then(rotate).Then(back));
		}

		/// <summary>The screen rect (bounding box after the matrix) of a rect in local coordinates.</summary>
		internal static Rect ToScreen(Rect r)
		{
			float x0 = r.x + offset.x, y0 = r.y + offset.y, x1 = x0 + r.width, y1 = y0 + r.height;
			Vector2 p0 = matrix.Apply(new Vector2(x0, y0)), p1 = matrix.Apply(new Vector2(x1, y0));
			Vector2 p2 = matrix.Apply(new Vector2(x0, y1)), p3 = matrix.Apply(new Vector2(x1, y1));
			float minX = Math.Min(Math.Min(p0.x, p1.x), Math.Min(p2.x, p3.x));
			float maxX = Math.Max(Math.Max(p0.x, p1.x), Math.Max(p2.x, p3.x));
			float minY = Math.Min(Math.Min(p0.y, p1.y), Math.Min(p2.y, p3.y));
			float maxY = Math.Max(Math.Max(p0.y, p1.y), Math.Max(p2.y, p3.y));
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		internal static void Record(string kind, Rect localRect, string text)
		{
			current.Add(new GUIControl { kind = kind, rect = ToScreen(localRect), text = text ?? string.Empty });
		}

		internal static string NameOf(Texture texture)
		{
			return texture == null ? string.Empty : texture.name ?? string.Empty;
		}

		internal static void PushGroup(Rect localRect, Vector2 contentOffset)
		{
			offsetStack.Add(offset);
			clips.Add(new Rect(localRect.x + offset.x, localRect.y + offset.y, localRect.width, localRect.height));
			offset = offset + contentOffset;
		}

		internal static void PopGroup()
		{
			if (offsetStack.Count == 0) return;
			offset = offsetStack[offsetStack.Count - 1];
			offsetStack.RemoveAt(offsetStack.Count - 1);
			clips.RemoveAt(clips.Count - 1);
		}

		internal static void BeginWindow(Rect rect, bool modal)
		{
			if (modal) modalThisFrame = true;
			windowDepth++;
			PushGroup(rect, new Vector2(rect.x, rect.y));
		}

		internal static void EndWindow()
		{
			PopGroup();
			windowDepth--;
		}

		/// <summary>A screen point as a point in the current local coordinates, or null when it lies outside
		/// the group clips or is kept from this control by a modal window.</summary>
		static Vector2? ToLocal(Vector2 screenPoint)
		{
			if (modalActive && windowDepth == 0) return null;
			Vector2 q = matrix.Inverse(screenPoint);
			for (int i = 0; i < clips.Count; i++)
				if (!clips[i].Contains(q)) return null;
			return q - offset;
		}

		static void EnsurePresses()
		{
			if (presses != null) return;
			presses = Input.PressPoints();
			pressUsed = new List<bool>();
			for (int i = 0; i < presses.Count; i++) pressUsed.Add(false);
		}

		/// <summary>True when a press of this frame, not yet taken by another control, lands in the rect; the
		/// press is then taken. The local point of the press is given back.</summary>
		internal static bool TakePress(Rect localRect, out Vector2 localPoint)
		{
			EnsurePresses();
			for (int i = 0; i < presses.Count; i++)
			{
				if (pressUsed[i]) continue;
				Vector2? p = ToLocal(presses[i]);
				if (p.HasValue && localRect.Contains(p.Value))
				{
					pressUsed[i] = true;
					localPoint = p.Value;
					return true;
				}
			}
			localPoint = Vector2.zero;
			return false;
		}

		/// <summary>True when a pointer held down this frame lies in the rect.</summary>
		internal static bool Held(Rect localRect, out Vector2 localPoint)
		{
			foreach (Vector2 point in Input.HeldPoints())
			{
				Vector2? p = ToLocal(point);
				if (p.HasValue && localRect.Contains(p.Value))
				{
					localPoint = p.Value;
					return true;
				}
			}
			localPoint = Vector2.zero;
			return false;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin s_Skin;
		static GUISkin s_DefaultSkin;

		/// <summary>The skin used by the calls without a style; a blank one until a script sets its own.</summary>
		public static GUISkin skin
		{
			get
			{
				if (s_Skin != null) return s_Skin;
				if (s_DefaultSkin == null) s_DefaultSkin = new GUISkin { name = "DefaultSkin" };
				return s_DefaultSkin;
			}
			set { s_Skin = value; }
		}

		public static Color color { get { return IMGUI.color; } set { IMGUI.color = value; } }
		public static int depth { get { return IMGUI.depth; } set { IMGUI.depth = value; } }

		public static void Label(Rect position, string text) { IMGUI.Record("Label", position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { IMGUI.Record("Label", position, text); }

		public static void Box(Rect position, string text) { IMGUI.Record("Box", position, text); }
		public static void Box(Rect position, string text, GUIStyle style) { IMGUI.Record("Box", position, text); }

		public static void DrawTexture(Rect position, Texture image) { IMGUI.Record("DrawTexture", position, IMGUI.NameOf(image)); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { IMGUI.Record("DrawTexture", position, IMGUI.NameOf(image)); }

		public static bool Button(Rect position, string text) { return DoButton(position, text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(position, text); }
		public static bool Button(Rect position, Texture image) { return DoButton(position, IMGUI.NameOf(image)); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return DoButton(position, IMGUI.NameOf(image)); }

		static bool DoButton(Rect position, string text)
		{
			IMGUI.Record("Button", position, text);
			return IMGUI.TakePress(position, out _);
		}

		/// <summary>True every frame a pointer is held down in the rect.</summary>
		public static bool RepeatButton(Rect position, string text, GUIStyle style)
		{
			IMGUI.Record("RepeatButton", position, text);
			bool pressed = IMGUI.TakePress(position, out _);
			return IMGUI.Held(position, out _) || pressed;
		}

		/// <summary>The text is given back unchanged: the host has no typing.</summary>
		public static string TextField(Rect position, string text)
		{
			IMGUI.Record("TextField", position, text);
			IMGUI.TakePress(position, out _);
			return text;
		}

		/// <summary>A held pointer in the bar sets the value from its x position.</summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			IMGUI.Record("HorizontalSlider", position, value.ToString(CultureInfo.InvariantCulture));
			Vector2 p;
			bool hit = IMGUI.TakePress(position, out p) || IMGUI.Held(position, out p);
			if (hit && position.width > 0f)
			{
				float t = Mathf.Clamp01((p.x - position.x) / position.width);
				value = leftValue + (rightValue - leftValue) * t;
			}
			return value;
		}

		/// <summary>Cells laid out xCount to a row; a press in a cell selects it.</summary>
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			if (texts == null || texts.Length == 0) return selected;
			if (xCount < 1) xCount = 1;
			int rows = (texts.Length + xCount - 1) / xCount;
			float w = position.width / xCount, h = position.height / rows;
			for (int i = 0; i < texts.Length; i++)
			{
				var cell = new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h);
				IMGUI.Record("SelectionGrid", cell, texts[i]);
				if (IMGUI.TakePress(cell, out _)) selected = i;
			}
			return selected;
		}

		public static void BeginGroup(Rect position) { IMGUI.PushGroup(position, new Vector2(position.x, position.y)); }
		public static void BeginGroup(Rect position, GUIStyle style) { IMGUI.PushGroup(position, new Vector2(position.x, position.y)); }
		public static void EndGroup() { IMGUI.PopGroup(); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return BeginScrollView(position, scrollPosition, viewRect, null, null);
		}

		/// <summary>The scroll position is kept inside the content; content coordinates are viewRect's.</summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Math.Max(0f, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Math.Max(0f, viewRect.height - position.height));
			IMGUI.PushGroup(position, new Vector2(position.x - scrollPosition.x - viewRect.x, position.y - scrollPosition.y - viewRect.y));
			return scrollPosition;
		}

		public static void EndScrollView() { IMGUI.PopGroup(); }

		/// <summary>Records the window and runs its function at once, in the window's coordinates. While a
		/// modal window is shown, the controls outside it get no presses (from the frame after it appears).</summary>
		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			IMGUI.Record("ModalWindow", clientRect, text);
			IMGUI.BeginWindow(clientRect, true);
			try { if (func != null) func(id); }
			finally { IMGUI.EndWindow(); }
			return clientRect;
		}
	}

	public static class GUIUtility
	{
		/// <summary>Rotates the GUI matrix by angle degrees (clockwise on screen) about a point in the current group.</summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { IMGUI.RotateAroundPivot(angle, pivotPoint); }
	}

	public sealed class GUILayoutOption
	{
		internal enum Type { MinWidth, MaxWidth, MinHeight, MaxHeight }
		internal readonly Type type;
		internal readonly float value;
		internal GUILayoutOption(Type type, float value) { this.type = type; this.value = value; }
	}

	/// <summary>A plain one-pass layout: areas and vertical groups stack their elements downward, horizontal
	/// groups left to right, each element placed after the previous one with its style's margins. An
	/// element's width is its MaxWidth (else MinWidth, else the room left), its height its MaxHeight
	/// (else MinHeight, else the style's fixedHeight, else a default line height).</summary>
	public static class GUILayout
	{
		const float DefaultLineHeight = 20f;

		sealed class Container
		{
			public bool horizontal;
			public float x, y, width;
			public float cursor, cross;
			public bool isArea;
		}

		static readonly List<Container> stack = new List<Container>();

		internal static void Reset() { stack.Clear(); }

		static Container Top()
		{
			if (stack.Count == 0) stack.Add(new Container { width = Screen.width });
			return stack[stack.Count - 1];
		}

		static float Option(GUILayoutOption[] options, GUILayoutOption.Type type)
		{
			float v = -1f;
			if (options != null)
				foreach (var o in options)
					if (o != null && o.type == type) v = o.value;
			return v;
		}

		static void Advance(Container c, float w, float h)
		{
			if (c.horizontal) { c.cursor += w; c.cross = Math.Max(c.cross, h); }
			else { c.cursor += h; c.cross = Math.Max(c.cross, w); }
		}

		static Rect GetRect(GUIStyle style, GUILayoutOption[] options)
		{
			Container c = Top();
			RectOffset m = style != null ? style.margin : null;
			float ml = m != null ? m.left : 0f, mr = m != null ? m.right : 0f, mt = m != null ? m.top : 0f, mb = m != null ? m.bottom : 0f;
			float w = Option(options, GUILayoutOption.Type.MaxWidth);
			if (w < 0f) w = Option(options, GUILayoutOption.Type.MinWidth);
			if (w < 0f) w = Math.Max(0f, (c.horizontal ? c.width - c.cursor : c.width) - ml - mr);
			float h = Option(options, GUILayoutOption.Type.MaxHeight);
			if (h < 0f) h = Option(options, GUILayoutOption.Type.MinHeight);
			if (h < 0f) h = style != null && style.fixedHeight > 0f ? style.fixedHeight : DefaultLineHeight;
			Rect r = c.horizontal
				? new Rect(c.x + c.cursor + ml, c.y + mt, w, h)
				: new Rect(c.x + ml, c.y + c.cursor + mt, w, h);
			Advance(c, ml + w + mr, mt + h + mb);
			return r;
		}

		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Type.MinWidth, minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(GUILayoutOption.Type.MaxWidth, maxWidth); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(GUILayoutOption.Type.MinHeight, minHeight); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(GUILayoutOption.Type.MaxHeight, maxHeight); }

		public static void BeginArea(Rect screenRect)
		{
			IMGUI.PushGroup(screenRect, new Vector2(screenRect.x, screenRect.y));
			stack.Add(new Container { width = screenRect.width, isArea = true });
		}

		public static void EndArea()
		{
			// Closes any group left open inside the area, then the area.
			while (stack.Count > 0)
			{
				Container c = stack[stack.Count - 1];
				stack.RemoveAt(stack.Count - 1);
				if (c.isArea) break;
			}
			IMGUI.PopGroup();
		}

		static void BeginContainer(bool horizontal)
		{
			Container parent = Top();
			var c = new Container { horizontal = horizontal };
			if (parent.horizontal) { c.x = parent.x + parent.cursor; c.y = parent.y; c.width = Math.Max(0f, parent.width - parent.cursor); }
			else { c.x = parent.x; c.y = parent.y + parent.cursor; c.width = parent.width; }
			stack.Add(c);
		}

		static void EndContainer()
		{
			if (stack.Count == 0) return;
			Container c = stack[stack.Count - 1];
			if (c.isArea) return;
			stack.RemoveAt(stack.Count - 1);
			float w = c.horizontal ? c.cursor : c.cross;
			float h = c.horizontal ? c.cross : c.cursor;
			if (stack.Count > 0) Advance(stack[stack.Count - 1], w, h);
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) { BeginContainer(true); }
		public static void EndHorizontal() { EndContainer(); }
		public static void BeginVertical(params GUILayoutOption[] options) { BeginContainer(false); }
		public static void EndVertical() { EndContainer(); }

		public static void Space(float pixels)
		{
			Container c = Top();
			c.cursor += pixels;
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Label(GetRect(GUI.skin.label, options), text);
		}

		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Box(GetRect(style, options), text, style);
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Button(GetRect(style, options), text, style);
		}
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = new Color(0f, 0f, 0f, 1f);

		internal GUIStyleState Copy() { return new GUIStyleState { background = background, textColor = textColor }; }
	}

	public class GUIStyle
	{
		public string name = string.Empty;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public int fontSize;
		public TextAnchor alignment;
		public float fixedWidth, fixedHeight;
		public RectOffset margin = new RectOffset();
		public RectOffset padding = new RectOffset();

		public GUIStyle() { }

		/// <summary>A copy of other: changing the copy leaves other as it was.</summary>
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name;
			normal = other.normal.Copy();
			hover = other.hover.Copy();
			fontSize = other.fontSize;
			alignment = other.alignment;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
		}

		public override string ToString() { return name; }
	}

	/// <summary>A skin holds named styles. Skin assets are not written here, so a skin starts blank: asking
	/// for a style it lacks gives a new blank style of that name, kept in the skin (missing art is blank).</summary>
	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle window = new GUIStyle { name = "window" };
		public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
		public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
		public GUIStyle horizontalScrollbar = new GUIStyle { name = "horizontalscrollbar" };
		public GUIStyle verticalScrollbar = new GUIStyle { name = "verticalscrollbar" };
		public GUIStyle verticalScrollbarThumb = new GUIStyle { name = "verticalscrollbarthumb" };

		readonly List<GUIStyle> customStyles = new List<GUIStyle>();

		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { label, window, horizontalSlider, horizontalSliderThumb, horizontalScrollbar, verticalScrollbar, verticalScrollbarThumb })
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			foreach (GUIStyle s in customStyles)
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			var style = new GUIStyle { name = styleName };
			customStyles.Add(style);
			return style;
		}
	}

	public enum ScaleMode { ScaleToFit = 2 }
	public enum TextAnchor { MiddleLeft = 3, MiddleCenter = 4 }
}
