// Stand-in for the Unity engine's rendering, camera and particle types: they hold their values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] shared = new Material[0];
		// Which renderer made the instanced copies: a token of its own (readonly, so a clone made by
		// Instantiate gets a new token and makes copies of its own when it reads material).
		readonly object self = new object();
		object materialMaker;
		bool ownsMaterial { get { return materialMaker == self; } set { materialMaker = value ? self : null; } }

		/// <summary>Nothing is drawn; a renderer counts as seen while it is enabled and its object is active.</summary>
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

		/// <summary>As in Unity, reading material (or materials) gives this renderer its own copy of the material it
		/// was given, the first time, so changing it changes no other renderer. A renderer without one gets a blank material.</summary>
		public Material material
		{
			get { OwnMaterials(); return shared[0]; }
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; ownsMaterial = false; }
		}

		public Material[] materials
		{
			get { OwnMaterials(); return (Material[])shared.Clone(); }
		}

		void OwnMaterials()
		{
			if (shared.Length == 0) { shared = new[] { new Material(Shader.Find("Diffuse")) { name = "Default-Material" } }; }
			if (ownsMaterial) return;
			Material[] own = new Material[shared.Length];
			for (int i = 0; i < shared.Length; i++)
				own[i] = shared[i] != null ? new Material(shared[i]) { name = shared[i].name + " (Instance)" } : null;
			shared = own;
			ownsMaterial = true;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		float startWidth = 1f, endWidth = 1f;

		public void SetVertexCount(int count)
		{
			if (count < 0) count = 0;
			System.Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			positions[index] = position;
		}

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			name = source.name;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>The shader of that name (one object per name); no shader code exists here.</summary>
		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;

		public void Play() { }
	}

	/// <summary>The legacy particle emitter; emits nothing visible.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit = true;

		/// <summary>One burst of particles (here none).</summary>
		public void Emit() { }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		/// <summary>The far clipping distance (Unity 4's short name for farClipPlane).</summary>
		public float far = 1000f;

		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.activeInHierarchy) return c;
				}
				return null;
			}
		}

		/// <summary>The ray from the camera through a screen point (pixels, origin at the bottom left), for a
		/// perspective camera filling the screen.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			const float near = 0.3f;
			float w = Screen.width > 0 ? Screen.width : 1f, h = Screen.height > 0 ? Screen.height : 1f;
			float tanHalf = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float vx = (position.x / w * 2f - 1f) * tanHalf * (w / h);
			float vy = (position.y / h * 2f - 1f) * tanHalf;
			Transform t = transform;
			Vector3 direction = t.rotation * new Vector3(vx, vy, 1f);
			// The ray starts on the near clipping plane, as Unity's does.
			return new Ray(t.position + direction * near, direction);
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>Legacy animation component: remembers what it was asked to play. No clips are loaded, so a
	/// state is made for any clip name asked for.</summary>
	public class Animation : Behaviour
	{
		string playing;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		public bool Play(string animation)
		{
			playing = animation;
			return true;
		}
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1f;
	}
}
