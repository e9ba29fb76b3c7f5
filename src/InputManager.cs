/*
 * Reads mobile touches each physics step and turns them into game input: presses on the left and
 * right pad rectangles set XMovement to -1 or 1, a press on the skill rectangle uses the skill at
 * most once per cooldown, and a horizontal swipe that starts outside those rectangles resolves a
 * dodge against GamePresentation.AngleDir. The rectangles come from GamePresentation in GUI space,
 * so touch positions are flipped in y before testing. While time is paused, OnGUI repeats the same
 * handling for tutorial screens. State is exposed through static properties backed by the instance
 * set in Start.
 */
using System;
using UnityEngine;

public class InputManager: MonoBehaviour
{
	/// <summary>
	/// Set in Start; every static property below dereferences it, so they need a started
	/// InputManager in the scene.
	/// </summary>
	private static InputManager staticScript;

	private int _controlType;
	private bool _isBrake, isHoldingDpad, isHoldingDodge;
	/// <summary>
	/// Seconds left before the skill rectangle accepts another press; starting at 1 means no skill
	/// press is accepted during the first second of fixed time.
	/// </summary>
	private float shotCountdown = 1f;
	
	private int currentFingerID;
	private float origionalX;
	/// <summary>
	/// The dodge swipe start is kept in raw touch coordinates, unlike the y-flipped positions used
	/// for rectangle tests.
	/// </summary>
	private Vector2 origionalDodge, destinationDodge;
	private Vector2 origionalTutorial, destinationTutorial;
	private float _xMovement, _xRelative;
	
	/// <summary>
	/// Each counts up by one per step while XMovement holds its direction and decays by 10 per step
	/// otherwise.
	/// </summary>
	private int holdRightContinousFrames, holdLeftContinousFrames;
	
	public static int ControlType{
		get{ return staticScript._controlType; }
		set{ staticScript._controlType = value; }
	}
	public static bool IsBrake{
		get{ return staticScript._isBrake; }
		set{ staticScript._isBrake = value; }
	}
	public static float XMovement{
		get{ return staticScript._xMovement; }
		set{ 
			// Every assignment is logged, including the reset to 0 when all fingers lift.
			DebugLogger.Log("XMovement: "+value, 1f);
			staticScript._xMovement = value; }
	}
	public static float XRelative{
		get{ return staticScript._xRelative;}
	}
	public static int RightContinousFrames{
		get{ return staticScript.holdRightContinousFrames;}
	}
	
	public static int LeftContinousFrames{
		get{ return staticScript.holdLeftContinousFrames;}
	}
	
	// Use this for initialization
	void Start () {
		staticScript = this;
		ControlType = GameManager.TypeController;
		
		
		Debug.Log("CONTROLLER: "+ControlType);
		
	}
	
	/// <summary>
	/// True only when two or more touches lie inside the left and right pad rects at once; the
	/// rects are tested against touch positions with y flipped, as DetectDpadClick does.
	/// </summary>
	bool IsClickBothLeftRight ()
	{
		bool found = false;
		bool foundLeft = false;
		bool foundRight = false;
		if (Input.touchCount > 1) {
			for (int i = 0; i < Input.touchCount; i++) {
				Vector2 flipped = new Vector2 (Input.touches [i].position.x, Screen.height - Input.touches [i].position.y);
				if (GamePresentation.DPadLeftRect.Contains (flipped)) {
					foundLeft = true;
				}
				if (GamePresentation.DPadRightRect.Contains (flipped)) {
					foundRight = true;
				}
			}
			if (foundLeft && foundRight) {
				found = true;
			}
		}
		return found;
	}
	
	void FixedUpdate () {
		
		switch(Application.platform){
            case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
			if(Input.touchCount > 0){
				// Computed once per step so a two-thumb press on both pads leaves XMovement
				// unchanged instead of letting the later touch in the loop decide.
				bool bothLeftRight = IsClickBothLeftRight();
				for(int i = 0; i < Input.touchCount; i++){
					// A new touch is tested against skill, pad and dodge in turn; DetectDodgeClick
					// ignores touches inside the skill or pad rectangles, so one press cannot
					// start both a turn and a dodge.
					if(Input.touches[i].phase == TouchPhase.Began){
						DetectShotClick(Input.touches[i].position);
						if(!bothLeftRight){
							DetectDpadClick(Input.touches[i].position);
						}
						DetectDodgeClick(Input.touches[i].position);
						if(GamePresentation.HasDrawTutorial){
							origionalTutorial = Input.touches[i].position;
						}
						
					}
					else if(Input.touches[i].phase == TouchPhase.Moved && isHoldingDodge && GamePresentation.HaveDrawDodgeButton && !GamePresentation.HaveActiveDodgeButton){
						destinationDodge = Input.touches[i].position;
						if(Mathf.Abs(origionalDodge.y - destinationDodge.y) < 30 ){
							if(origionalDodge.x + 5 < destinationDodge.x){
								GamePresentation.SliderDodgeButton(false);
								
								if(GamePresentation.AngleDir < 0){
									GameModel.PlayerCar.DodgeSuccess(false);
								}else{
									GameModel.PlayerCar.DodgeFail();
								}
								if(InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess && InGameTutorialManager.WasSwipeDodgeAmmo){
									InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.DodgeAmmo);
								}
							}
							else if(origionalDodge.x - 5 > destinationDodge.x){
								GamePresentation.SliderDodgeButton(true);
								if(GamePresentation.AngleDir > 0){
									GameModel.PlayerCar.DodgeSuccess(true);
								}else{
									GameModel.PlayerCar.DodgeFail();
								}
								if(InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess && InGameTutorialManager.WasSwipeDodgeAmmo){
									InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.DodgeAmmo);
								}
							}
						}
					}else if(Input.touches[i].phase == TouchPhase.Moved && GamePresentation.HasDrawTutorial){
						destinationTutorial = Input.touches[i].position;
						if(Mathf.Abs(origionalTutorial.y - destinationTutorial.y) < 30){
							if(origionalTutorial.x + 35 < destinationTutorial.x){
								origionalTutorial = Input.touches[i].position;
								GamePresentation.CurTutorial--;
							}
							else if(origionalTutorial.x - 35 > destinationTutorial.x){
								origionalTutorial = Input.touches[i].position;
								GamePresentation.CurTutorial++;
							}
						}
					}else if(Input.touches[i].phase == TouchPhase.Moved){
						if(!bothLeftRight){
							DetectDpadClick(Input.touches[i].position);
						}
					}else if(Input.touches[i].phase == TouchPhase.Stationary){
						if(!bothLeftRight){
							DetectDpadClick(Input.touches[i].position);
						}
					}
					else if(Input.touches[i].phase == TouchPhase.Ended){
						isHoldingDodge = false;
						origionalDodge = Vector2.zero;
					}
				}
			}else{
				// isHoldingDpad makes the reset happen once per release instead of on every step
				// without touches.
				if(isHoldingDpad){
					isHoldingDpad = false;
					XMovement = 0;
				}
			}
			break;
		}
		
		// Worked decay: if holdLeftContinousFrames is 25 while right is held, it goes 15, 5, -5
		// and is then set to 0 on the next step.
		if(XMovement == 1f){
			holdRightContinousFrames++;
			if(holdLeftContinousFrames > 0)
				holdLeftContinousFrames -= 10;
			else
				holdLeftContinousFrames = 0;
		}
		else if(XMovement == -1f){
			holdLeftContinousFrames++;
			if(holdRightContinousFrames > 0)
				holdRightContinousFrames -= 10;
			else
				holdRightContinousFrames = 0;
		}else{
			if(holdLeftContinousFrames > 0)
				holdLeftContinousFrames -= 10;
			else
				holdLeftContinousFrames = 0;
			if(holdRightContinousFrames > 0)
				holdRightContinousFrames -= 10;
			else
				holdRightContinousFrames = 0;
		}
		
		
		
		// The cooldown runs in fixed time; DetectShotClick sets it back to 1 on each accepted
		// press.
		if(shotCountdown > 0){ shotCountdown -= Time.fixedDeltaTime;}
	}
	
	void OnGUI() {
		// Unity does not call FixedUpdate while timeScale is 0, so this path handles input only
		// during a pause and only when a tutorial is drawn or running.
		if(Time.timeScale != 0) return;
		
		if(!GamePresentation.HasDrawTutorial && !InGameTutorialManager.IsTutorial()) return;
		
		switch(Application.platform){
            case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
			if(Input.touchCount > 0){
				bool bothLeftRight = IsClickBothLeftRight();
				for(int i = 0; i < Input.touchCount; i++){
					if(Input.touches[i].phase == TouchPhase.Began){
						DetectShotClick(Input.touches[i].position);
						if(!bothLeftRight){
							DetectDpadClick(Input.touches[i].position);
						}
						DetectDodgeClick(Input.touches[i].position);
						if(GamePresentation.HasDrawTutorial){
							origionalTutorial = Input.touches[i].position;
						}
						
					}
					else if(Input.touches[i].phase == TouchPhase.Moved && isHoldingDodge && GamePresentation.HaveDrawDodgeButton && !GamePresentation.HaveActiveDodgeButton){
						destinationDodge = Input.touches[i].position;
						if(Mathf.Abs(origionalDodge.y - destinationDodge.y) < 30 ){
							if(origionalDodge.x + 5 < destinationDodge.x){
								GamePresentation.SliderDodgeButton(false);
								  
								if(GamePresentation.AngleDir < 0){
									GameModel.PlayerCar.DodgeSuccess(false);
								}else{
									GameModel.PlayerCar.DodgeFail();
								}
								if(InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess && InGameTutorialManager.WasSwipeDodgeAmmo){
									InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.DodgeAmmo);
								}
							}
							else if(origionalDodge.x - 5 > destinationDodge.x){
								GamePresentation.SliderDodgeButton(true);
								
								if(GamePresentation.AngleDir > 0){
									GameModel.PlayerCar.DodgeSuccess(true);
								}else{
									GameModel.PlayerCar.DodgeFail();
								}
								if(InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess && InGameTutorialManager.WasSwipeDodgeAmmo){
									InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.DodgeAmmo);
								}
							}
						}
					}else if(Input.touches[i].phase == TouchPhase.Moved && GamePresentation.HasDrawTutorial){
						destinationTutorial = Input.touches[i].position;
						if(Mathf.Abs(origionalTutorial.y - destinationTutorial.y) < 30){
							if(origionalTutorial.x + 35 < destinationTutorial.x){
								origionalTutorial = Input.touches[i].position;
								GamePresentation.CurTutorial--;
							}
							else if(origionalTutorial.x - 35 > destinationTutorial.x){
								origionalTutorial = Input.touches[i].position;
								GamePresentation.CurTutorial++;
							}
						}
					}else if(Input.touches[i].phase == TouchPhase.Stationary){
						if(XMovement == 0){
							DetectDpadClick(Input.touches[i].position);
						}
					}
					else if(Input.touches[i].phase == TouchPhase.Ended){
						isHoldingDodge = false;
						origionalDodge = Vector2.zero;
					}
					
				}
			}else{
				if(isHoldingDpad){
					isHoldingDpad = false;
					XMovement = 0;
				}
			}
			break;
		}
		
		// OnGUI can run more than once per frame, once per GUI event, so these counters and the
		// pad highlight flags may update several times in one frame.
		if(XMovement == 1f){
			GamePresentation.IsDrawingDpadRight = true;
			GamePresentation.IsDrawingDpadLeft = false;
			holdRightContinousFrames++;
			if(holdLeftContinousFrames > 0)
				holdLeftContinousFrames -= 10;
			else
				holdLeftContinousFrames = 0;
		}
		else if(XMovement == -1f){
			GamePresentation.IsDrawingDpadRight = false;
			GamePresentation.IsDrawingDpadLeft = true;
			holdLeftContinousFrames++;
			if(holdRightContinousFrames > 0)
				holdRightContinousFrames -= 10;
			else
				holdRightContinousFrames = 0;
		}else{
			
			GamePresentation.IsDrawingDpadRight = false;
			GamePresentation.IsDrawingDpadLeft = false;
			if(holdLeftContinousFrames > 0)
				holdLeftContinousFrames -= 10;
			else
				holdLeftContinousFrames = 0;
			if(holdRightContinousFrames > 0)
				holdRightContinousFrames -= 10;
			else
				holdRightContinousFrames = 0;
		}
		
	
	}
	
	void DetectDpadClick(Vector2 position){
		// Touch y grows upward while the GUI rectangles grow downward, so y is flipped: on a 1080
		// px tall screen a touch at y 100 becomes 980.
		position.y = Screen.height - position.y;
		if( GamePresentation.DPadLeftRect.Contains(position)){
		    if( (!GamePresentation.PauseButtonRect.Contains(position)) || (!GamePresentation.ResetButtonRect.Contains(position) )){
	            XMovement = -1;
	            if(Network.isClient) NetworkControllerManager.Turn(-1);
	            
	            isHoldingDpad = true;
	            // With ControlType 2 the pad rectangle is moved to the touch; true is passed for
	            // the left pad, false for the right.
	            if(ControlType == 2){
		            GamePresentation.UpdateLRRect(position, true);
	            }
            }
	    }if(GamePresentation.DPadRightRect.Contains(position)){
			DebugLogger.Log("Right "+position, 1f);
	    	if( (!GamePresentation.PauseButtonRect.Contains(position)) || (!GamePresentation.ResetButtonRect.Contains(position) )){
	    		XMovement = 1;
	    		if(Network.isClient) NetworkControllerManager.Turn(1);
		        
		        isHoldingDpad = true;
	            if(ControlType == 2){
		            GamePresentation.UpdateLRRect(position, false);
	            }
        	}
        	
			// In a waiting tutorial a right press reports TurnRight, or advances directly when the
			// tutorial uses no buttons.
			if(InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess){
				if(!InGameTutorialManager.IsNoButtonTutorial){
					InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.TurnRight);
				}else{
					InGameTutorialManager.staticScript.ProcessAction();
				}
			}
	    }else{
	    	DebugLogger.Log("Not right "+position, 1f);
			// A no-button tutorial advances on any touch outside the right rectangle; otherwise
			// only a left-pad press reports TurnLeft.
			if(InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess ){
				if(!InGameTutorialManager.IsNoButtonTutorial){
					if(GamePresentation.DPadLeftRect.Contains(position)){
						InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.TurnLeft);
					}
				}else{
					InGameTutorialManager.staticScript.ProcessAction();
				}
			}
		}
	
	}
	

	
	void DetectShotClick(Vector2 position){
		position.y = Screen.height - position.y;
		// Presses during the cooldown are dropped, not queued.
		if(shotCountdown <= 0){
			if(GamePresentation.UseMainSkillRect.Contains(position)){
				GamePresentation.ClickedUseSkillButton();
				shotCountdown = 1.0f;
			}
		}
	}
	
	void DetectDodgeClick(Vector2 position){
		Vector2 _position = new Vector2(position.x, Screen.height - position.y);
		if(GamePresentation.HaveDrawDodgeButton){
			// The dodge swipe may start anywhere except the skill and pad rectangles, and only
			// while the dodge button is drawn.
			if( (!GamePresentation.UseMainSkillRect.Contains(_position)) ){
				if( (!GamePresentation.DPadLeftRect.Contains(_position)) ){
					if( (!GamePresentation.DPadRightRect.Contains(_position)) ){
						// Stores the unflipped position because FixedUpdate compares it with raw
						// touch positions.
						origionalDodge = position;
						isHoldingDodge = true;
					}
				}
			}
		}	
	}
	
	
}
