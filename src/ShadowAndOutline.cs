using UnityEngine;

/// <summary>
/// IMGUI text with an outline, for use inside OnGUI. The text is drawn four times in the outline
/// colour, offset by width left, right, up and down, then once on top in the text colour. The
/// caller's style is never changed: a copy carries the colours.
/// </summary>
public static class ShadowAndOutline
{
	/// <summary>
	/// The text keeps the style's own colour; the outline is one pixel wide.
	/// </summary>
	public static void DrawOutline(Rect r, string text, GUIStyle style, Color outColor)
	{
		DrawOutline(r, text, style, outColor, style.normal.textColor, 1f);
	}

	/// <summary>
	/// The outline is one pixel wide.
	/// </summary>
	public static void DrawOutline(Rect r, string text, GUIStyle style, Color outColor, Color inColor)
	{
		DrawOutline(r, text, style, outColor, inColor, 1f);
	}

	public static void DrawOutline(Rect r, string text, GUIStyle style, Color outColor, Color inColor, float width)
	{
		GUIStyle outlineStyle = new GUIStyle(style);
		outlineStyle.normal.textColor = outColor;

		// The four offset copies form the outline around the final text.
		GUI.Label(new Rect(r.x - width, r.y, r.width, r.height), text, outlineStyle);
		GUI.Label(new Rect(r.x + width, r.y, r.width, r.height), text, outlineStyle);
		GUI.Label(new Rect(r.x, r.y - width, r.width, r.height), text, outlineStyle);
		GUI.Label(new Rect(r.x, r.y + width, r.width, r.height), text, outlineStyle);

		outlineStyle.normal.textColor = inColor;
		GUI.Label(r, text, outlineStyle);
	}
}
