/*
 * Gives the tank a rear shield that blocks two hits from behind, each showing a reflect effect for
 * five seconds, and draws an icon with the remaining count. Start skins the front and back shield
 * models with a tank texture when that texture has been loaded.
 */
using UnityEngine;

public class Tank0201Gadget : TankGadgetBase {
	
	public Transform shieldFrontTransform;
	public Transform shieldBackTransform;
	
	int numberOfBlockTimesLeft = 2;
	float blockGlobalDuration = 5f;
	Rect globalShieldNumberRect, globalShieldRect;
	public Texture globalShieldTex;
	
	private GUIStyle labelStyle;
	
	private int controlType;
	
	void Start()
	{
		labelStyle = new GUIStyle(GameManager.Skin.label);
		labelStyle.normal.textColor = new Color(255f/255f, 183f/255f, 0f/255f, 1f);
		UpdateRects(InputManager.ControlType);
		
		if (TankTextureManager.IsTextureLoaded(2,1))
		{
			shieldFrontTransform.renderer.material.mainTexture = TankTextureManager.tankTexture[2][1];
		 	shieldBackTransform.renderer.material.mainTexture = TankTextureManager.tankTexture[2][1];
		}
	}
	
	private void UpdateRects(int _typeController)
	{
		controlType = _typeController;
		// The icon is 7% of screen width, centred or at a quarter width for control type 2; the
		// count label rect sits just to its right.
		float _sizeOfIcon = Screen.width * 0.07f;
		globalShieldRect = new Rect((Screen.width - _sizeOfIcon)/(_typeController == 2 ? 4f : 2f), Screen.height - _sizeOfIcon*1.2f, _sizeOfIcon, _sizeOfIcon);
		globalShieldNumberRect = new Rect(globalShieldRect.x+globalShieldRect.width, globalShieldRect.y, globalShieldRect.width, globalShieldRect.height);
	}
	
	void Update()
	{
		if (controlType != InputManager.ControlType)
		{
			UpdateRects(InputManager.ControlType);
		}
	}
	
	public override void OnAssBackHit ()
	{
		// Each call rewrites the parent's flag: it is true, and one use is spent, while uses
		// remain, and false afterwards.
		if (numberOfBlockTimesLeft > 0)
		{
			parent.HasBlockAssBack = true;
			
			numberOfBlockTimesLeft--;
			
			GameObject _effect = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, blockGlobalDuration);
			_effect.transform.parent= parent.carTransform;
			_effect.transform.forward = parent.transform.forward;
		}
		else
		{
			parent.HasBlockAssBack = false;
		}
	}
	
	void DrawGlobalShieldIcon()
	{
		if (numberOfBlockTimesLeft > 0 )
		{
			GUI.DrawTexture(globalShieldRect, globalShieldTex);
			ShadowAndOutline.DrawOutline(globalShieldNumberRect, "x"+numberOfBlockTimesLeft, labelStyle, Color.black );
		}
	}
	
	protected override void _OnGUI ()
	{
		DrawGlobalShieldIcon();
	}
}
