/*
 * Lets the tank block global hits twice per game. When charges remain and no shield is up, a
 * global hit uses one charge and is reported blocked. It also sets the parent's
 * HasBlockGlobalAbility flag and shows a reflect effect attached to the car for 5 seconds.
 * OnUpdate clears the flag once more than 5 seconds have passed. After the game starts, the GUI
 * shows the icon with the remaining charge count beside it.
 */
using UnityEngine;

public class Tank0501Gadget : TankGadgetBase
{
	public Transform shieldTransform;
	private bool isBlockingGlobal;
	private float timeSinceStartBlocking = 0f;

	private Rect globalShieldRect;
	private Rect globalShieldNumberRect;
	public Texture globalShieldTex;
	private const float blockGlobalDuration = 5.0f;
	/// <summary>
	/// The number of blocks left. A global hit that is blocked lowers it by 1 and it never rises,
	/// so once it reaches 0 every later global hit is reported unblocked.
	/// </summary>
	private int numberOfBlockTimesLeft = 2;
	private GUIStyle labelStyle;
	private int controlType;
	
	protected override void _Start()
	{
		labelStyle = new GUIStyle(GameManager.Skin.label);
		labelStyle.normal.textColor = new Color(255f/255f, 183f/255f, 0f/255f, 1.0f);
		
		UpdateRects(InputManager.ControlType);
	}

	void Update()
	{
		if (controlType != InputManager.ControlType)
		{
			UpdateRects(InputManager.ControlType);
		}
	}

	private void UpdateRects(int _typeController)
	{
		controlType = _typeController;
		float globalShieldBtnWidth = Screen.width * 0.07f;
		globalShieldRect = new Rect((Screen.width - globalShieldBtnWidth) / (_typeController == 2 ? 4f : 2f), Screen.height - globalShieldBtnWidth * 1.2f, globalShieldBtnWidth, globalShieldBtnWidth);
		// The count label is the same size as the icon and sits directly to its right.
		globalShieldNumberRect = new Rect(globalShieldRect.x + globalShieldRect.width, globalShieldRect.y, globalShieldRect.width, globalShieldRect.height);
	}
	
	public override void OnUpdate(float deltaTime)
	{
		if (isBlockingGlobal)
		{
			timeSinceStartBlocking += deltaTime;
			if (timeSinceStartBlocking > blockGlobalDuration)
			{
				DisableGlobalShield();
			}
		}
	}
	
	public override void OnGlobalHit(out bool isBlocked)
	{
		// A global hit that arrives while a shield is already up is reported unblocked here and
		// uses no charge.
		if (numberOfBlockTimesLeft > 0
		    && !isBlockingGlobal)
		{
			parent.HasBlockGlobalAbility = true;
			isBlockingGlobal = true;
			timeSinceStartBlocking = 0f;
			numberOfBlockTimesLeft--;
			GameObject reflectObj = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, blockGlobalDuration);
			reflectObj.transform.parent = parent.carTransform;
			reflectObj.transform.forward = parent.transform.forward;
			isBlocked = true;
		}
		else
		{
			isBlocked = false;
		}
	}
	
	private void DisableGlobalShield()
	{
		isBlockingGlobal = false;	
		parent.HasBlockGlobalAbility = false;
	}

	private void DrawGlobalShieldIcon()
	{
		// Hides the icon once no charges remain, even while the last shield is still up.
		if (numberOfBlockTimesLeft > 0)
		{
			GUI.DrawTexture(globalShieldRect, globalShieldTex);
			ShadowAndOutline.DrawOutline(globalShieldNumberRect, "x" + numberOfBlockTimesLeft.ToString(), labelStyle,
			                             Color.black);
		}
	}
	
	protected override void _OnGUI()
	{
		if (GameModel.IsGameStarted)
		{
			DrawGlobalShieldIcon();
		}
	}
}
