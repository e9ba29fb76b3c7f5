/*
 * Gives the tank a permanent ammo-effect block, set on the parent at Start, and always draws its
 * shield icon; Update lays out the icon again when the control type changes. The shield model
 * takes a tank texture if one is loaded.
 */
using UnityEngine;

public class Tank0202Gadget : TankGadgetBase {
	
	public Transform shield1Transform;
	Rect globalShieldNumberRect, globalShieldRect;
	public Texture globalShieldTex;
	
	private int controlType;
	
	void Start()
	{
		UpdateRects(InputManager.ControlType);
		// Set once here; nothing in this class turns it off.
		parent.HasBlockEffectOfAmmo = true;
		
		if (TankTextureManager.IsTextureLoaded(2,2))
		{
			shield1Transform.renderer.material.mainTexture = TankTextureManager.tankTexture[2][2];
		}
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
		float _sizeOfIcon = Screen.width * 0.07f;
		globalShieldRect = new Rect((Screen.width - _sizeOfIcon)/(_typeController == 2 ? 4f : 2f), Screen.height - _sizeOfIcon*1.2f, _sizeOfIcon, _sizeOfIcon);
		globalShieldNumberRect = new Rect(globalShieldRect.x+globalShieldRect.width, globalShieldRect.y, globalShieldRect.width, globalShieldRect.height);
	}
	
	void DrawGlobalShieldIcon()
	{
		GUI.DrawTexture(globalShieldRect, globalShieldTex);
	}
	
	protected override void _OnGUI ()
	{
		DrawGlobalShieldIcon();
	}
}
