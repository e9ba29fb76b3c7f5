// Stand-in for the Unity engine's textures and GUITexture: blank placeholders.
namespace UnityEngine
{
	/// <summary>A blank texture: a name and a size, no pixels.</summary>
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }

		public override string ToString() { return (name ?? string.Empty) + " (" + GetType().Name + ")"; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	/// <summary>A 2D image on the screen; pixelInset is measured from the screen centre, y up.</summary>
	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}
}
