/*
 * Blocks hits with a shield that recharges. When the shield is ready, the first hit is blocked and
 * opens a 5-second window in which every hit is blocked. During that window the shield renderers
 * are shown, and each one steps through the lighting textures every 0.25 seconds. One timer,
 * timeSinceLastBlockRocket, drives the window, the hiding of the shields and a 30-second recharge
 * counted from the blocking hit. The GUI shows a bright icon when the shield is ready, or a gray
 * icon with a countdown when it is not.
 */
using UnityEngine;

public class Tank0302Gadget : TankGadgetBase
{
	public Transform[] shieldTransform;
	private bool isActive = true;
	private Rect globalShieldRect;
	public Texture globalShieldTex;
	public Texture globalShieldGrayTex;
	public Texture[] lightingTexs;
	private float[] timeSinceLastChangeTexs;
	private int[] texsIndex;
	private int texCount;
	private const float changeTexInterval = 0.25f;
	/// <summary>
	/// Starts at the 30-second cap so the shield is ready at once, and Update skips both the
	/// recharge branch and the texture cycling until the first block.
	/// </summary>
	private float timeSinceLastBlockRocket = 30f;
	private const float blockGlobalDuration = 5.0f;
	private GUIStyle labelStyle;
	private int controlType;

	private void Start()
	{
		labelStyle = new GUIStyle(GameManager.Skin.label);
		labelStyle.normal.textColor = new Color(255f/255f, 183f/255f, 0f/255f, 1.0f);
		
		UpdateRects(InputManager.ControlType);
		
		texCount = lightingTexs.Length;
		texsIndex = new int[shieldTransform.Length];
		timeSinceLastChangeTexs = new float[shieldTransform.Length];

		for (int i = 0; i < shieldTransform.Length; i++)
		{
			shieldTransform[i].renderer.enabled = false;
			// Gives each shield a random starting phase in [0,1) so the shields do not all swap
			// textures in the same frame.
			timeSinceLastChangeTexs[i] = Random.value;
		}
	}

	private void UpdateRects(int _typeController)
	{
		controlType = _typeController;
		float globalShieldBtnWidth = Screen.width * 0.07f;
		// Builds a square button 7% of the screen width. For example, on a 1000-pixel screen it is
		// 70 px wide, sits at x 465 (x 232.5 for control type 2) and sits 84 px above the bottom
		// edge.
		globalShieldRect = new Rect((Screen.width - globalShieldBtnWidth) / (_typeController == 2 ? 4f : 2f), Screen.height - globalShieldBtnWidth * 1.2f, globalShieldBtnWidth, globalShieldBtnWidth);
	}

	void Update()
	{
		if (timeSinceLastBlockRocket < 30f)
		{
			timeSinceLastBlockRocket += Time.deltaTime;
			// Runs on every frame of the recharge after the 5-second window, so the shields stay
			// hidden.
			if (timeSinceLastBlockRocket > blockGlobalDuration)
			{
				for (int i = 0; i < shieldTransform.Length; i++)
				{
					shieldTransform[i].renderer.enabled = false;
				}
			}
			if (timeSinceLastBlockRocket >= 30f)
			{
				isActive = true;
			}
		}
		// During the window, each shield advances one texture per 0.25 seconds and wraps around.
		// With 3 textures the index runs 1, 2, 0, 1, and so on, because texsIndex starts at 0.
		if (timeSinceLastBlockRocket <= blockGlobalDuration)
		{
			for (int i = 0; i < timeSinceLastChangeTexs.Length; i++)
			{
				timeSinceLastChangeTexs[i] += Time.deltaTime;
				if (timeSinceLastChangeTexs[i] >= changeTexInterval)
				{
					timeSinceLastChangeTexs[i] -= changeTexInterval;
					int newRandomIndex = texsIndex[i] + 1;
					if (newRandomIndex >= texCount)
					{
						newRandomIndex = 0;
					}

					texsIndex[i] = newRandomIndex;
					shieldTransform[i].renderer.material.mainTexture = lightingTexs[newRandomIndex];
				}
			}
		}

		if (controlType != InputManager.ControlType)
		{
			UpdateRects(InputManager.ControlType);
		}
	}

	public override void OnAnythingHit(out bool isBlocked)
	{
		// Inside the window, every hit is blocked without restarting the timer.
		if (timeSinceLastBlockRocket < blockGlobalDuration)
		{
			isBlocked = true;
		}
		else if (isActive)
		{
			isBlocked = true;

			isActive = false;
			timeSinceLastBlockRocket = 0f;

			for (int i = 0; i < shieldTransform.Length; i++)
			{
				shieldTransform[i].renderer.enabled = true;
			}
		}
		else
		{
			isBlocked = false;
		}
	}

	private void DrawGlobalShieldIcon()
	{
		if (isActive)
		{
			GUI.DrawTexture(globalShieldRect, globalShieldTex);
		}
		else
		{
			GUI.DrawTexture(globalShieldRect, globalShieldGrayTex);
			// For example, 12.4 seconds after the block this shows 18.
			int remainingTime = Mathf.RoundToInt(30f - timeSinceLastBlockRocket);
			ShadowAndOutline.DrawOutline(globalShieldRect, remainingTime.ToString(), labelStyle,
			                             Color.black, labelStyle.normal.textColor, 1f);
		}
	}

	protected override void _OnGUI()
	{
		DrawGlobalShieldIcon();
	}
}
