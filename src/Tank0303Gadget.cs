/*
 * Works like a recharging shield gadget with a 45-second recharge, but it starts uncharged. The
 * shield first becomes ready 45 seconds after Update begins, because isActive and the timer both
 * start at false and 0. After that, a hit taken while the shield is ready is blocked and opens a
 * 5-second window in which the shield renderers show cycling lighting textures and every hit is
 * blocked. The GUI shows a gray icon with a countdown until the shield is ready again.
 */
using UnityEngine;

public class Tank0303Gadget : TankGadgetBase
{
	public Transform[] shieldTransform;
	private bool isActive;
	private Rect globalShieldRect;
	public Texture globalShieldTex;
	public Texture globalShieldGrayTex;
	public Texture[] lightingTexs;
	private float[] timeSinceLastChangeTexs;
	private int[] texsIndex;
	private int texCount;
	private const float changeTexInterval = 0.25f;
	/// <summary>
	/// Starts at 0, so Update counts up toward 45 straight away, and the texture loop also runs
	/// during the first 5 seconds while the shields are still hidden.
	/// </summary>
	private float timeSinceLastBlockRocket;
	/// <summary>
	/// Needed because the timer starts at 0. Without this flag, every hit in the first 5 seconds
	/// would pass the window test in OnAnythingHit and be blocked.
	/// </summary>
	private bool hasBlocked;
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
			timeSinceLastChangeTexs[i] = Random.value;
		}
	}

	private void UpdateRects(int _typeController)
	{
		controlType = _typeController;
		float globalShieldBtnWidth = Screen.width * 0.07f;
		// Square button 7% of the screen width, centred horizontally, or at a quarter of the free
		// width when the control type is 2.
		globalShieldRect = new Rect((Screen.width - globalShieldBtnWidth) / (_typeController == 2 ? 4f : 2f), Screen.height - globalShieldBtnWidth * 1.2f, globalShieldBtnWidth, globalShieldBtnWidth);
	}

	void Update()
	{
		if (timeSinceLastBlockRocket < 45f)
		{
			timeSinceLastBlockRocket += Time.deltaTime;
			// Hides the shields on every frame of the recharge after the 5-second window.
			if (timeSinceLastBlockRocket > blockGlobalDuration)
			{
				for (int i = 0; i < shieldTransform.Length; i++)
				{
					shieldTransform[i].renderer.enabled = false;
				}
			}
			if (timeSinceLastBlockRocket >= 45f)
			{
				// The shield is re-armed only when the timer reaches 45. The timer then stops at a
				// value of at least 45, so DrawGlobalShieldIcon is not reached with a negative
				// countdown while the shield is armed.
				isActive = true;
			}
		}
		if (timeSinceLastBlockRocket <= blockGlobalDuration)
		{
			for (int i = 0; i < timeSinceLastChangeTexs.Length; i++)
			{
				timeSinceLastChangeTexs[i] += Time.deltaTime;
				if (timeSinceLastChangeTexs[i] >= changeTexInterval)
				{
					timeSinceLastChangeTexs[i] -= changeTexInterval;
					// Cycles to the next lighting texture and wraps to 0 after the last one.
					// texsIndex starts at 0, so the first swap shows index 1.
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
		// Hits inside the 5-second window are blocked without using another charge. hasBlocked
		// restricts this to windows that a real block has opened.
		if (hasBlocked && timeSinceLastBlockRocket < blockGlobalDuration)
		{
			isBlocked = true;
		}
		else if (isActive)
		{
			isBlocked = true;

			isActive = false;
			hasBlocked = true;
			timeSinceLastBlockRocket = 0f;

			for (int i = 0; i < shieldTransform.Length; i++)
			{
				shieldTransform[i].renderer.enabled = true;
			}
		}
		else
		{
			// Outside a window, and while recharging, the hit is not blocked.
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
			// For example, 10.3 seconds after the block this shows 35.
			int remainingTime = Mathf.RoundToInt(45f - timeSinceLastBlockRocket);
			ShadowAndOutline.DrawOutline(globalShieldRect, remainingTime.ToString(), labelStyle,
			                             Color.black);
		}
	}

	protected override void _OnGUI()
	{
		DrawGlobalShieldIcon();
	}
}
