/*
 * Runs a paused, step-by-step tutorial during a race, moving through the InGameTutorialEnum phases
 * one at a time. On each step, ChangeNextTutorialPhase (main track) or ChangeTutorialPhase (tilt
 * and two-finger tracks) stops time with Time.timeScale = 0, moves a message panel next to the
 * control being taught and sets the hasMessage, waitProcess and isProcessingAction flags. OnGUI
 * draws that panel. When waitProcess is false it shows a Next button that calls ProcessAction;
 * when it is true the step instead waits for gameplay input through WaitProcessAction, arrow keys
 * or the accelerometer. Those handlers resume time and arm showMessageCountdown, and Update counts
 * it down in scaled time before moving to the next phase. Every static property goes through
 * staticScript, which Awake sets.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton MonoBehaviour. One instance is expected, and the most recent Awake wins the
/// staticScript slot.
/// </summary>
public class InGameTutorialManager : MonoBehaviour {
    /// <summary>
    /// Members are listed as main track, then the tilt track, then the two-finger track, with
    /// IntroBrake and EndPhase shared. Transitions are written out in the switch statements and
    /// never follow numeric order, so reordering or inserting members does not change the flow.
    /// </summary>
    public enum InGameTutorialEnum {
        StartPhase,
        TurnRight,
        TurnLeft,
        NormalFire,
        NormalFire_1,
        IntroItem,
        LaunchDrop,
        DropFire,
        LaunchHoming,
        HomingFire,
        LaunchGlobal,
        GlobalFire,
        LaunchNitro,
        NitroFire,
        LaunchDodge ,
        DodgeAmmo,
        IntroReset,
        TitlControlIntro,
        TitlControlLeft,
        TitlControlRight,
        NoButtonControlIntro,
        NoButtonControlLeft,
        NoButtonControlRight,
        IntroBrake,
        EndPhase
    };
	private GUISkin skin;
	
	/// <summary>
	/// Current phase. Every switch in this class keys on it, and WaitProcessAction ignores input
	/// for any other phase.
	/// </summary>
	private InGameTutorialEnum inGameTutorialCurPhase;
	public static InGameTutorialManager staticScript;
	
	/// <summary>
	/// Master switch. Update and OnGUI return immediately while it is false.
	/// </summary>
	private bool _isInGameTutorial;
	/// <summary>
	/// Set to true by every phase-entry case and cleared by ProcessAction or WaitProcessAction once
	/// the step is answered.
	/// </summary>
	private bool isProcessingAction;
	/// <summary>
	/// When true, OnGUI draws the message panel inside parentGroupRect.
	/// </summary>
	private bool hasMessage;
	/// <summary>
	/// True while a step waits for a gameplay action instead of the Next button; OnGUI hides Next
	/// and listens for input during that time.
	/// </summary>
	private bool waitProcess;
	/// <summary>
	/// Set only when the DodgeAmmo step is answered.
	/// </summary>
	private bool wasSwipeDodgeAmmo;
	
	/// <summary>
	/// Panel positions in screen coordinates, one per kind of step. parentGroupRect holds the one
	/// currently drawn, and the others are copied into it on each phase change.
	/// </summary>
	private Rect parentGroupRect,parentGroupStartRect,parentGroupRightSteerRect,
                parentGroupLeftSteerRect,parentGroupFireRect,parentGroupFire1Rect,parentGroupDropRect,parentGroupHomingRect,
                parentGroupGlobalRect,parentGroupNitroRect,parentGroupDodgeRect, parentGroupIntroResetRect;
    /// <summary>
    /// Apart from the last three (the end-of-tutorial buttons, placed on screen directly), these
    /// are relative to the panel group, because DrawMessageTutorial runs between GUI.BeginGroup and
    /// EndGroup. They are rebuilt by UpdateDetailsBoxRect whenever the panel size changes.
    /// </summary>
    private Rect bgTextRect,confirmBtnRect,skipBtnRect, boxTextRect,
                arrow1Rect,arrow2Rect, resetBtnTexRect, brakeBtnRect,tiltTutorialRect, noButtonTutorialRect, endTutorialRect;
	
	private Texture bgInGameTutorialTex;
	private Texture arrowInGameTutorial1Tex;
	private Texture arrowInGameTutorial2Tex;
	private Texture resetBtnTex;
	private Texture brakeBtnTex;
	private GUIStyle boxTextStyle;
	
	
	/// <summary>
	/// Blinking arrows shown under the message text. Only drawArrowRight is ever set to true in
	/// this class.
	/// </summary>
	private bool drawArrowLeft;
	private bool drawArrowRight;
	/// <summary>
	/// Enables the extra reset or brake image, but only during IntroReset or IntroBrake.
	/// </summary>
	private bool drawTexture;

    /// <summary>
    /// Seconds of scaled time until Update advances the tutorial. Values at or below zero mean
    /// nothing is pending, and because Time.deltaTime is zero while timeScale is 0, the count only
    /// runs after a handler resumes time.
    /// </summary>
    private float showMessageCountdown;
    /// <summary>
    /// A single tilt reading must exceed 0.05 in the requested direction to count; valueAccel sums
    /// the counted readings until they reach 5 in that direction.
    /// </summary>
    private float accelerometerSensitivity = 0.05f, valueAccel;
    private float accelerometerSensitivityMax = 5;
    /// <summary>
    /// Real time gathered toward the next blink toggle of the arrows.
    /// </summary>
    private float flashArrow;
    /// <summary>
    /// Time.realtimeSinceStartup at the end of the previous OnGUI call; used so arrows keep
    /// blinking while timeScale is 0.
    /// </summary>
    private float realTimeSinceLastChange;
    /// <summary>
    /// When true (and the game isn't paused), OnGUI shows the Tilt Control, Two Finger Control and
    /// END TUTORIAL buttons.
    /// </summary>
    private bool completeTutorial;
    private bool isShowingArrow;
    /// <summary>
    /// Selects which follow-up track Update drives after EndPhase. Both are cleared when EndPhase
    /// is answered again.
    /// </summary>
    private bool isTiltTutorial;
    private bool isNoButtonTutorial;
    /// <summary>
    /// Sizes of the smaller nitro panel, the standard panel and the dodge panel, kept so
    /// UpdateDetailsBoxRect can be re-run for each.
    /// </summary>
    private float parentGroupNitroHeight;
    private float parentGroupNitroWidth;
    private float parentGroupHeight;
    private float parentGroupWidth;
    private float parentGroupDodgeWidth;
    private float parentGroupDodgeHeight;
    /// <summary>
    /// Rotation in degrees applied to the right arrow: -30 during the nitro steps, 0 from the dodge
    /// step on.
    /// </summary>
    private float angleArrow;
    /// <summary>
    /// All static accessors below dereference staticScript without a check, so they throw a
    /// NullReferenceException if used before Awake has run; IsTutorial is the null-safe query.
    /// </summary>
    public static InGameTutorialEnum InGameTutorialCurPhase
    {
        get { return staticScript.inGameTutorialCurPhase; }
        set { staticScript.inGameTutorialCurPhase = value; }
    }
    public static bool IsInGameTutorial
	{
		get { return staticScript._isInGameTutorial;}
        set { staticScript._isInGameTutorial = value; }
    }
	public static bool IsProcessingAction
	{
		get { return staticScript.isProcessingAction;}
        set { staticScript.isProcessingAction = value; }
    }
	public static bool HasMessage
	{
		get { return staticScript.hasMessage;}
        set { staticScript.hasMessage = value; }
    }
	public static bool WaitProcess
	{
		get { return staticScript.waitProcess;}
        set { staticScript.waitProcess = value; }
    }	
	public static bool WasSwipeDodgeAmmo
	{
		get { return staticScript.wasSwipeDodgeAmmo;}
        set { staticScript.wasSwipeDodgeAmmo = value; }
    }
	
	public static bool DrawTexture
	{
        get { return staticScript.drawTexture; } 
        set { staticScript.drawTexture = value; }
    }
    public static bool CompleteTutorial
    {
        get { return staticScript.completeTutorial; }
        set { staticScript.completeTutorial = value; }
    }

    public static bool IsTiltTutorial
    {
        get { return staticScript.isTiltTutorial; }
        set { staticScript.isTiltTutorial = value; }
    }

    public static bool IsNoButtonTutorial
    {
        get { return staticScript.isNoButtonTutorial; }
        set { staticScript.isNoButtonTutorial = value; }
    }

    void Awake()
    {
        // Published in Awake so other scripts' Start methods, and scene-load callbacks, can reach
        // the instance.
        staticScript = this;
    }
	/// <summary>
	/// Runs as a coroutine so it can wait for assets and for GamePresentation's layout. The skin
	/// and style come first, then textures, then the rects, which read GamePresentation's control
	/// rects.
	/// </summary>
	IEnumerator Start () {
		skin = GameManager.Skin;
		InitStyles();
        yield return StartCoroutine(InitTexs());
        // Polls every 0.1 s of scaled time. InitRects needs the on-screen control rects, and those
        // are valid only once GamePresentation reports WasInitRects.
        while (!GamePresentation.WasInitRects)
        {
            yield return new WaitForSeconds(0.1f);
        }
		InitRects();
		// The first panel is the centered start panel, used by StartPhase.
		parentGroupRect = parentGroupStartRect;
	}
	/// <summary>
	/// Sizes the panel at half the screen height with a 3:2 width-to-height ratio, then anchors a
	/// copy next to each game control. For example, at 1920x1080 the panel is 810x540 and the start
	/// panel sits at x = 555, y = 108.
	/// </summary>
	void InitRects()
	{
        parentGroupHeight = Screen.height * 0.5f;
        parentGroupWidth = parentGroupHeight * 3.0f / 2.0f;
        parentGroupStartRect = new Rect(Screen.width / 2.0f - parentGroupWidth / 2.0f, Screen.height * 0.1f, parentGroupWidth, parentGroupHeight);

		// Offset from the right D-pad and lifted by 95% of the panel height, so the panel sits
		// above the control.
		parentGroupRightSteerRect = new Rect(GamePresentation.DPadRightRect.x + parentGroupWidth * 0.25f,
            GamePresentation.DPadRightRect.y - parentGroupHeight * 0.95f, parentGroupWidth, parentGroupHeight);
        // Shares the right-steer panel's height on screen and is shifted from the left D-pad
        // instead.
        parentGroupLeftSteerRect = new Rect(GamePresentation.DPadLeftRect.x + parentGroupWidth * 0.2f, parentGroupRightSteerRect.y, parentGroupWidth, parentGroupHeight);
		
		parentGroupFireRect =  new Rect(GamePresentation.UseMainSkillRect.x - parentGroupWidth * 0.87f,
            GamePresentation.UseMainSkillRect.y - parentGroupHeight * 0.87f, parentGroupWidth, parentGroupHeight);
        // Same x as the fire panel, but with y scaled to 90%, so the NormalFire_1 panel sits a
        // little higher than the NormalFire one.
        parentGroupFire1Rect = new Rect(parentGroupFireRect.x, parentGroupFireRect.y * 0.9f, parentGroupWidth, parentGroupHeight);


        // These three panels end where their buttons begin, so the bottom-right corner of the
        // panel touches the top-left of the skill button.
        parentGroupDropRect = new Rect(GamePresentation.DropSkillRect.x - parentGroupWidth, GamePresentation.DropSkillRect.y - parentGroupHeight,
            parentGroupWidth, parentGroupHeight);
        parentGroupHomingRect = new Rect(GamePresentation.HomingSkillRect.x - parentGroupWidth, GamePresentation.HomingSkillRect.y - parentGroupHeight,
            parentGroupWidth, parentGroupHeight);
        parentGroupGlobalRect = new Rect(GamePresentation.GlobalSkillRect.x - parentGroupWidth, GamePresentation.GlobalSkillRect.y - parentGroupHeight,
            parentGroupWidth, parentGroupHeight);

        // The nitro panel is smaller (35% of screen height, same 3:2 ratio) and pinned to the top
        // edge, its right side at the nitro button's left edge.
        parentGroupNitroHeight = Screen.height * 0.35f;
        parentGroupNitroWidth = parentGroupNitroHeight * 3.0f / 2.0f;
        parentGroupNitroRect = new Rect(GamePresentation.NitroSkillRect.x - parentGroupNitroWidth, 0,
        parentGroupNitroWidth, parentGroupNitroHeight);

        parentGroupDodgeHeight = Screen.height * 0.5f;
        parentGroupDodgeWidth = parentGroupDodgeHeight * 3.0f / 2.0f;
        // Centered horizontally on DodgeAmmoRight.x and placed directly under DodgeAmmoRect.
        parentGroupDodgeRect = new Rect(GamePresentation.DodgeAmmoRight.x - parentGroupDodgeWidth / 2.0f, GamePresentation.DodgeAmmoRect.y + GamePresentation.DodgeAmmoRect.height,
            parentGroupDodgeWidth, parentGroupDodgeHeight);
        parentGroupIntroResetRect = new Rect(GamePresentation.ResetButtonRect.x - parentGroupWidth, GamePresentation.ResetButtonRect.y, parentGroupWidth, parentGroupHeight);
        // Builds the inner layout for the standard panel size. Phases that switch to the nitro or
        // dodge panel call this again with their own sizes.
        UpdateDetailsBoxRect(parentGroupWidth, parentGroupHeight);
        // End-screen buttons are 10% of screen height with width in a 285:84 ratio. At 1080 high,
        // h = 108 and w ≈ 366.4. END TUTORIAL is centered at 30% height, and the two
        // control-choice buttons sit one row above it, meeting at the screen center.
        float h = Screen.height * 0.1f;
        float w = h * 285.0f / 84.0f;
        endTutorialRect = new Rect(Screen.width / 2.0f - w / 2.0f, Screen.height * 0.3f, w, h);
        tiltTutorialRect = new Rect(Screen.width / 2.0f - w, endTutorialRect.y - h,w, h);
        noButtonTutorialRect = new Rect(Screen.width / 2.0f, endTutorialRect.y - h, w, h);
	}

    /// <summary>
    /// Lays out the panel contents in group-local coordinates from the panel size. With an 810x540
    /// panel: bgText is 648 wide and 810*234/503 ≈ 376.8 high at x = 81; the Next button is ≈ 108.8
    /// high and 326.4 wide at y ≈ 268; the arrows fill the ≈ 163.2 px strip below the text
    /// background.
    /// </summary>
    private void UpdateDetailsBoxRect(float _parentGroupWidth, float _parentGroupHeight)
    {
        float bgTextWidth = _parentGroupWidth * 0.8f;
        // Height is derived from the panel width, not from bgTextWidth.
        float bgTextHeight = _parentGroupWidth * 234.0f / 503.0f;
        bgTextRect = new Rect(_parentGroupWidth / 2.0f - bgTextWidth/2.0f, 0, bgTextWidth, bgTextHeight);

        float boxWidth = bgTextRect.width * 0.8f;
        float boxHeight = bgTextRect.height * 0.6f;
        boxTextRect = new Rect(bgTextRect.x + bgTextRect.width * 0.1f, bgTextRect.height * 0.05f, boxWidth, boxHeight);

        // The space left under the text background, divided by 1.5, sets the button height. The
        // button is then raised by its own height so it overlaps the bottom of the text
        // background.
        float confirmBtnHeight = (_parentGroupHeight - bgTextHeight)/1.5f;
        confirmBtnRect = new Rect(_parentGroupWidth / 2.0f - confirmBtnHeight * 1.5f, bgTextHeight - confirmBtnHeight, confirmBtnHeight * 3, confirmBtnHeight);
        // Starts at the panel's horizontal center and is two button-heights wide.
        skipBtnRect = new Rect(_parentGroupWidth / 2.0f, bgTextHeight - confirmBtnHeight, confirmBtnHeight * 2, confirmBtnHeight);

        float arrowHeight = _parentGroupHeight - bgTextHeight;
        // Arrow width keeps a 148:161 ratio to the strip height. arrow1 is flush left and arrow2
        // flush right.
        float arrowWidth = arrowHeight * 148.0f / 161.0f;
        arrow1Rect = new Rect(0, bgTextHeight, arrowWidth, arrowHeight);
        arrow2Rect = new Rect(_parentGroupWidth - arrowWidth, bgTextHeight, arrowWidth, arrowHeight);

        float resetBtnTexHeight = _parentGroupHeight * 0.2f;
        float resetBtnTexWidth = resetBtnTexHeight;
		// A square 20% of the panel height, centered and raised one and a half of its own heights
		// above the Next button.
		resetBtnTexRect = new Rect(_parentGroupWidth / 2.0f - resetBtnTexWidth / 2.0f, confirmBtnRect.y - resetBtnTexHeight * 1.5f, resetBtnTexWidth, resetBtnTexHeight);
		
		float brakeBtnTexHeight = _parentGroupHeight * 0.3f;
		float brakeBtnTexWidth = brakeBtnTexHeight * 130.0f / 160.0f;
		// Brake image height is 30% of the panel with a 130:160 width ratio. Its x and y reuse the
		// reset image's offsets, so its top-left corner matches the reset image's.
		brakeBtnRect = new Rect(_parentGroupWidth / 2.0f - resetBtnTexWidth / 2.0f, confirmBtnRect.y - resetBtnTexHeight * 1.5f, brakeBtnTexWidth, brakeBtnTexHeight);
    }
	void InitStyles()
	{
        // Copies the skin's style so the font-size change below doesn't alter the shared skin
        // style.
        boxTextStyle =new GUIStyle(skin.GetStyle("NoBGTutorial"));
        // Screens 720 px wide or narrower get 11 pt text; wider screens get 16 pt.
        if (Screen.width <= 720)
        {
            boxTextStyle.fontSize = 11;

        }
        else
        {
            boxTextStyle.fontSize = 16;
        }
	}

    /// <summary>
    /// Loads one texture per frame, yielding to end-of-frame between loads. A path that does not
    /// resolve leaves the field null.
    /// </summary>
    IEnumerator InitTexs()
    {
        bgInGameTutorialTex = (Texture)Resources.Load("Textures/Tutorials/Tutorial_box_new");
        yield return new WaitForEndOfFrame();
        arrowInGameTutorial1Tex = (Texture)Resources.Load("Textures/Tutorials/Tutorial_arrow_new");
        yield return new WaitForEndOfFrame();
        arrowInGameTutorial2Tex = (Texture)Resources.Load("Textures/Tutorials/Tutorial_arrow_new_right");

        yield return new WaitForEndOfFrame();
        resetBtnTex = (Texture)Resources.Load("Textures/Ingame/reset_button");

        yield return new WaitForEndOfFrame();
        brakeBtnTex = (Texture)Resources.Load("Textures/Ingame/phanh_L");
    }

    void Update()
    {
        // Does nothing outside the tutorial, so showMessageCountdown can't fire later from stale
        // state.
        if (!_isInGameTutorial) return;

        // Fires once, on the frame the countdown first reaches zero or below; the next step is
        // chosen by which track is active.
        if (showMessageCountdown > 0)
        {
            showMessageCountdown -= Time.deltaTime;
            if (showMessageCountdown <= 0)
            {
                // Tilt track: EndPhase → TitlControlIntro → TitlControlLeft → TitlControlRight →
                // IntroBrake. From IntroBrake (and any other phase) the else branch goes to
                // EndPhase.
                if (isTiltTutorial)
                {
                    if (inGameTutorialCurPhase == InGameTutorialEnum.EndPhase)
                    {
                        ChangeTutorialPhase(InGameTutorialEnum.TitlControlIntro);
                    }
                    else
                        if (inGameTutorialCurPhase == InGameTutorialEnum.TitlControlIntro)
                        {
                            ChangeTutorialPhase(InGameTutorialEnum.TitlControlLeft);
                        }
                        else
                            if (inGameTutorialCurPhase == InGameTutorialEnum.TitlControlLeft)
                            {
                                ChangeTutorialPhase(InGameTutorialEnum.TitlControlRight);
                            }
                            else
                                if (inGameTutorialCurPhase == InGameTutorialEnum.TitlControlRight)
                                {
                                    ChangeTutorialPhase(InGameTutorialEnum.IntroBrake);
                                }
                                else
                                {
                                    ChangeTutorialPhase(InGameTutorialEnum.EndPhase);
                                }
                }
                else
                    if (isNoButtonTutorial)
                    {
                        if (inGameTutorialCurPhase == InGameTutorialEnum.EndPhase)
                        {
                            ChangeTutorialPhase(InGameTutorialEnum.NoButtonControlIntro);
                        }
                        else
                            if (inGameTutorialCurPhase == InGameTutorialEnum.NoButtonControlIntro)
                            {
                                ChangeTutorialPhase(InGameTutorialEnum.NoButtonControlLeft);
                            }
                            else
                                if (inGameTutorialCurPhase == InGameTutorialEnum.NoButtonControlLeft)
                                {
                                    ChangeTutorialPhase(InGameTutorialEnum.NoButtonControlRight);
                                }
                                else
                                    if (inGameTutorialCurPhase == InGameTutorialEnum.NoButtonControlRight)
                                    {
                                        ChangeTutorialPhase(InGameTutorialEnum.IntroBrake);
                                    }
                                    else
                                    {
                                        ChangeTutorialPhase(InGameTutorialEnum.EndPhase);
                                    }
                    }
                    else 
                    {
                        // Main track: each step is decided by ChangeNextTutorialPhase from the
                        // current phase.
                        ChangeNextTutorialPhase();
                    }
            }
        }
    }

	/// <summary>
	/// Null-safe check for use by other scripts; it returns false before Awake has run.
	/// </summary>
	public static bool IsTutorial()
	{
		if(staticScript != null  && IsInGameTutorial) return true;
		return false;
	}
	/// <summary>
	/// Resets the flags for a fresh run at StartPhase, forces controller type 0 and loads scene 10.
	/// Requires staticScript to exist already, since each property setter goes through it.
	/// </summary>
	public static void StartInGameTutorial()
	{
		IsTiltTutorial = false;
		IsNoButtonTutorial = false;
		DrawTexture = false;
        HasMessage = false;
        CompleteTutorial = false;
        IsInGameTutorial = true;
		IsProcessingAction = false;
		InGameTutorialCurPhase = InGameTutorialEnum.StartPhase;
        GameManager.TypeController = 0; //Mac dinh 
        GameManager.LoadScene(10);
	}

	/// <summary>
	/// Draws the panel and handles step input. Unity may call OnGUI more than once per frame, and
	/// Input.GetKeyDown stays true for that whole frame. The handlers clear waitProcess, so a
	/// repeat call in the same frame skips the input block.
	/// </summary>
	void OnGUI()
	{
        if (!_isInGameTutorial) return;
        if (hasMessage)
        {
            GUI.BeginGroup(parentGroupRect);
            DrawMessageTutorial(GetShowMessage());
            GUI.EndGroup();
        }
        if (waitProcess)
        {
            // On the main track, arrow keys reach WaitProcessAction, which reacts only in
            // TurnRight or TurnLeft; on the tilt track they therefore do nothing. On the
            // two-finger track, either arrow key answers the current step through ProcessAction.
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                if (!IsNoButtonTutorial)
                    WaitProcessAction(InGameTutorialEnum.TurnRight);
                else
                    ProcessAction();
            }
            else
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    if (!IsNoButtonTutorial)
                        WaitProcessAction(InGameTutorialEnum.TurnLeft);
                    else
                        ProcessAction();
                }
            // Tilt steps are answered only by the accelerometer, which GetAccelation reads only on
            // iOS and Android.
            if (inGameTutorialCurPhase == InGameTutorialEnum.TitlControlLeft && GetAccelation(true))
            {
                ProcessAction();
            }
            if (inGameTutorialCurPhase == InGameTutorialEnum.TitlControlRight && GetAccelation(false))
            {
                ProcessAction();
            }
        }
        // Sums real time between OnGUI calls and flips visibility once more than 0.75 s has built
        // up, so arrows blink even while timeScale is 0.
        if (drawArrowLeft || drawArrowRight)
        {
            flashArrow += Time.realtimeSinceStartup - realTimeSinceLastChange;
            if (flashArrow > 0.75f)
            {
                isShowingArrow = !isShowingArrow;
                flashArrow = 0.0f;
            }
        }
        // Shown once EndPhase has been answered; after that the player picks a control tutorial or
        // leaves.
        if (completeTutorial && GamePresentation.IsGamePaused == false)
        {
            if (GUI.Button(tiltTutorialRect, "Tilt Control",
                        GameManager.Skin.GetStyle("InGameTutorialButton")))
            {
                StartTiltTutorial();
            }
            if (GUI.Button(noButtonTutorialRect, "Two Finger Control",
                                    GameManager.Skin.GetStyle("InGameTutorialButton")))
            {
                StartNoButtonTutorial();
            }
            if (GUI.Button(endTutorialRect, "END TUTORIAL",
                    GameManager.Skin.GetStyle("InGameTutorialButton")))
            {
                // Restores normal time before leaving, saves the tutorial flags in PlayerPrefs,
                // stops the looping sound and loads scene 2.
                Time.timeScale = 1.0f;
                PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
                PlayerPrefs.SetInt("ShowTutorial", 0);
                GameManager.StopSoundLoop();
                GameManager.LoadScene(2);

            }
        }
        // Updated at the end of each drawn call; it is not updated while the early return above is
        // taken.
        realTimeSinceLastChange = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// Answering EndPhase leaves the phase at EndPhase with time running, so the 2 s countdown lets
    /// Update move on to TitlControlIntro. Control type 1 is set, and GamePresentation rebuilds its
    /// control layout for it.
    /// </summary>
    private void StartTiltTutorial()
    {
        showMessageCountdown = 2;
        CompleteTutorial = false;
        isTiltTutorial = true;
        InputManager.ControlType = 1;
        GamePresentation.staticScript.InitRects(InputManager.ControlType);
    }
    /// <summary>
    /// Same as StartTiltTutorial, but with control type 2, and Update then starts from
    /// NoButtonControlIntro.
    /// </summary>
    private void StartNoButtonTutorial()
    {
        showMessageCountdown = 2;
        CompleteTutorial = false;
        isNoButtonTutorial = true;
        InputManager.ControlType = 2;
        GamePresentation.staticScript.InitRects(InputManager.ControlType);
    }
	/// <summary>
	/// Called inside the panel group, so all rects here are group-local. Draw order puts the
	/// background first, then the text, optional image, Next button and arrows.
	/// </summary>
	void DrawMessageTutorial(string _message)
	{
		GUI.DrawTexture(bgTextRect, bgInGameTutorialTex);
        GUI.Box(boxTextRect, _message, boxTextStyle);
		if(drawTexture && inGameTutorialCurPhase == InGameTutorialEnum.IntroReset)
		{
			GUI.DrawTexture(resetBtnTexRect, resetBtnTex);
		}
		if(drawTexture && inGameTutorialCurPhase == InGameTutorialEnum.IntroBrake)
		{
			GUI.DrawTexture(brakeBtnRect, brakeBtnTex);
		}
        // Next appears only for steps that don't wait for a gameplay action.
        if (waitProcess == false)
        {
            if (GUI.Button(confirmBtnRect, "Next",
                                   skin.GetStyle("InGameTutorialButton")))
            {
                ProcessAction();
            }
        }
        if (drawArrowLeft && isShowingArrow)
            GUI.DrawTexture(arrow1Rect, arrowInGameTutorial1Tex);
        if (drawArrowRight && isShowingArrow)
        {
            // Rotates the GUI matrix around the arrow's center, draws it, then rotates back by the
            // same angle so later GUI calls are not rotated.
            GUIUtility.RotateAroundPivot(angleArrow, arrow2Rect.center);
            GUI.DrawTexture(arrow2Rect, arrowInGameTutorial2Tex);
            GUIUtility.RotateAroundPivot(-angleArrow, arrow2Rect.center);
        }
	}
	/// <summary>
	/// Answers steps that end with the Next button or with tilt/touch input. Each case resumes
	/// time, hides the panel and sets how long play runs before Update shows the next step. It does
	/// not check which control triggered it.
	/// </summary>
	public void ProcessAction()
	{
		switch(inGameTutorialCurPhase)
		{
			case InGameTutorialEnum.StartPhase:
				// StartPhase also starts the race; the next step (TurnRight) appears after 3 s of
				// play.
				GameModel.StartRace();
				Time.timeScale = 1.0f;
				hasMessage = false;
                showMessageCountdown = 3;
				break;
			case InGameTutorialEnum.NormalFire_1:
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 1.0f;
				hasMessage = false;
                showMessageCountdown = 2;
				break;
			case InGameTutorialEnum.IntroItem:
				Time.timeScale = 1.0f;
				hasMessage = false;
                showMessageCountdown = 4;
				break;
			case InGameTutorialEnum.LaunchNitro:
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 1.0f;
				hasMessage = false;
                // 0.1 s makes NitroFire appear almost at once after LaunchNitro's Next.
                showMessageCountdown = 0.1f;
				break;
			// Sets no countdown, so Update by itself never leaves LaunchDodge.
			case InGameTutorialEnum.LaunchDodge:
				Time.timeScale = 1.0f;
				hasMessage = false;
				break;
			case InGameTutorialEnum.IntroReset:
				Time.timeScale = 1.0f;
				hasMessage = false;
                showMessageCountdown = 3;
				break;
			case InGameTutorialEnum.TitlControlIntro:
				Time.timeScale = 1.0f;
				waitProcess = false;
				hasMessage = false;
                showMessageCountdown = 1;
				break;
			case InGameTutorialEnum.TitlControlLeft:
				Time.timeScale = 1.0f;
				waitProcess = false;
				hasMessage = false;
                showMessageCountdown = 1.5f;
				
				break;
			case InGameTutorialEnum.TitlControlRight:
				Time.timeScale = 1.0f;
				waitProcess = false;
				hasMessage = false;
                showMessageCountdown = 3;
				
				break;
			case InGameTutorialEnum.NoButtonControlIntro:
				Time.timeScale = 1.0f;
				waitProcess = false;
				hasMessage = false;
                showMessageCountdown = 1;
				break;
			case InGameTutorialEnum.NoButtonControlLeft:
				Time.timeScale = 1.0f;
				waitProcess = false;
				hasMessage = false;
                showMessageCountdown = 1.5f;
				
				break;
			case InGameTutorialEnum.NoButtonControlRight:
				Time.timeScale = 1.0f;
				waitProcess = false;
				hasMessage = false;
                showMessageCountdown = 2;
				
				break;
			case InGameTutorialEnum.IntroBrake:
				Time.timeScale = 1.0f;
				waitProcess = false;
				hasMessage = false;
                showMessageCountdown = 3;
				
				break;
			// Ends whichever track was running and raises completeTutorial so OnGUI offers the end
			// buttons. The phase stays at EndPhase, which the two follow-up tracks start from.
			case InGameTutorialEnum.EndPhase:
				Time.timeScale = 1.0f;
				hasMessage = false;
				isTiltTutorial = false;
				isNoButtonTutorial = false;
                completeTutorial = true;
				break;
			default:
				break;
		}
		// Cleared for any phase, including ones with no matching case.
		isProcessingAction = false;
	}
	/// <summary>
	/// Answers steps that wait for a gameplay action. A call naming any phase other than the
	/// current one is ignored, so stray or repeated inputs don't advance the tutorial.
	/// </summary>
	public void WaitProcessAction(InGameTutorialEnum _enum)
	{
		if(_enum != inGameTutorialCurPhase)
		{
			return;
		}
		switch(inGameTutorialCurPhase)
		{
			case InGameTutorialEnum.TurnRight:
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 1.0f;
                showMessageCountdown = 3;
				waitProcess = false;
				hasMessage = false;
				break;
			case InGameTutorialEnum.TurnLeft:
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 1.0f;
                showMessageCountdown = 4;
				waitProcess = false;
				hasMessage = false;
				break;
			case InGameTutorialEnum.NormalFire:
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 1.0f;
                showMessageCountdown = 1;
                waitProcess = false;
				hasMessage = false;
				break;
			// The three fire steps give 5 s of play before the next weapon is introduced.
			case InGameTutorialEnum.DropFire:
			case InGameTutorialEnum.HomingFire:
			case InGameTutorialEnum.GlobalFire:
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 1.0f;
                showMessageCountdown = 5;
				waitProcess = false;
				hasMessage = false;
				break;		
			case InGameTutorialEnum.LaunchDrop:
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 1.0f;
				// The Launch steps select the new weapon form on the player's car and fill mana to
				// 100, so the following fire step can shoot at once. The 0.1 s countdown brings
				// that fire step up right away.
				GameModel.PlayerCar.indexSkillForm = GameModel.PlayerCar.GetIndexSkillForm(SkillForm.Drop);
				GameModel.PlayerCar.RestoreMana(100);
                showMessageCountdown = 0.1f;
                waitProcess = false;
				hasMessage = false;
				break;
			case InGameTutorialEnum.LaunchHoming:
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 1.0f;
				GameModel.PlayerCar.indexSkillForm = GameModel.PlayerCar.GetIndexSkillForm(SkillForm.Homing);
				GameModel.PlayerCar.RestoreMana(100);
                showMessageCountdown = 0.1f;
                waitProcess = false;
				hasMessage = false;
				break;
			case InGameTutorialEnum.LaunchGlobal:
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 1.0f;
				GameModel.PlayerCar.indexSkillForm = GameModel.PlayerCar.GetIndexSkillForm(SkillForm.Global);
				GameModel.PlayerCar.RestoreMana(100);
                showMessageCountdown = 0.1f;
                waitProcess = false;
				hasMessage = false;
				break;
			case InGameTutorialEnum.NitroFire:
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 1.0f;
				// Fires the nitro here and gives 10 s of play before the dodge step.
				GameModel.PlayerCar.LaunchNitro();
                showMessageCountdown = 10;
                waitProcess = false;				
				hasMessage = false;
				break;
			case InGameTutorialEnum.DodgeAmmo:
				drawArrowLeft = false;
				drawArrowRight = false;
				WasSwipeDodgeAmmo = true;
				Time.timeScale = 1.0f;
                showMessageCountdown = 5;
				waitProcess = false;
				hasMessage = false;
				break;			
			default:
				break;
		}
		isProcessingAction = false;
	}
    /// <summary>
    /// Prints the time to the log and starts the pre-race sequence on the instance, because a
    /// static method can't run a coroutine itself.
    /// </summary>
    public static void OnSceneLoaded()
    {
		Debug.Log("OnSceneLoaded: " + Time.time);
		staticScript.StartCoroutine(staticScript.LaunchCounting());
    }
	/// <summary>
	/// Uses scaled-time waits (4.5 + 1 + 2.5 = 8 s), so it stalls while timeScale is 0. The
	/// background music is swapped, the camera moves to the player's car and then follows it, and
	/// the lap count and previous-match data are reset.
	/// </summary>
	IEnumerator LaunchCounting()
    {
        GamePresentation.StartCounting();
        GameManager.StopSoundBG();
        yield return new WaitForSeconds(4.5f);
        SoundManager.PlayBGM(SoundClipEnum.theme_menu, 0f, "Theme BG", true);
        yield return new WaitForSeconds(1f);

        CameraControl.DisableSlideCamera();
        CameraControl.MoveToTarget(GameModel.PlayerCar.carTransform);
        yield return new WaitForSeconds(2.5f);
        CameraControl.DisableSlideCamera();
        CameraControl.SetFollowTransform(GameModel.PlayerCar.carTransform);
        GameModel.LapNo = 1;
        GamePresentation.ResetDataOfPrevMatch();
    }
	/// <summary>
	/// Leaves tutorial mode: the controller type comes from PlayerPrefs, or 2 if none is stored,
	/// and the step flags and phase go back to their start values.
	/// </summary>
	public void ResetDataTurorial()
	{
		if(!PlayerPrefs.HasKey("TypeController"))
		{
            GameManager.TypeController = 2; //Mac dinh 
		}
		else
		{
			GameManager.TypeController =  PlayerPrefs.GetInt("TypeController");
		}

		hasMessage = false;
		waitProcess = false;
		_isInGameTutorial = false;
		WasSwipeDodgeAmmo = false;
		inGameTutorialCurPhase = InGameTutorialEnum.StartPhase;
		isProcessingAction = false;
	}
	/// <summary>
	/// Maps each phase to its panel text; any value without a case yields an empty string.
	/// </summary>
	string GetShowMessage()
	{
		string showMessage = string.Empty;
		switch(inGameTutorialCurPhase)
		{
			case InGameTutorialEnum.StartPhase:
				showMessage = "Welcome to the tutorial. Please press 'Next' to continue";
				break;
			case InGameTutorialEnum.TurnRight:
                showMessage = "Press right arrow to steer right";
				break;
			case InGameTutorialEnum.TurnLeft:
                showMessage = "Press left arrow to steer left";
				break;
			case InGameTutorialEnum.NormalFire:
                showMessage = "Press fire button to shoot. Normally, you will fire the default weapon of tank.";
				break;
			case InGameTutorialEnum.NormalFire_1:
                showMessage = "After fired, the skill bar will be depleted then it'll restore overtime. You will have to wait until it full again.";
				break;
			case InGameTutorialEnum.IntroItem:
                showMessage = "You can collect items to kill your opponents faster but it might also harm you. Items have 5 type: drop , homing, global, nitro, trap.";
				break;
			case InGameTutorialEnum.LaunchDrop:
                showMessage = "Press drop bomb button to enable drop weapon type.";
				break;
			case InGameTutorialEnum.DropFire:
                showMessage = "Press fire button to release drop ammo. Drop ammo will activate when tanks collide with it.";
				break;
			case InGameTutorialEnum.LaunchHoming:
                showMessage = "Press homing weapon button to enable homing weapon.";
				break;
			case InGameTutorialEnum.HomingFire:
                showMessage = "Press fire button to shoot homing weapon. Homing weapon will chase enemies automatically.";
				break;
			case InGameTutorialEnum.LaunchGlobal:
                showMessage = "Press global weapon button to enable global weapon.";
				break;
			case InGameTutorialEnum.GlobalFire:
                showMessage = "Press fire button to shoot global weapon. Global weapon will chase all enemies.";
				break;
			case InGameTutorialEnum.LaunchNitro:
                showMessage = "When nitro icon appear, you can click it to launch nitro";
				break;
			case InGameTutorialEnum.NitroFire:
                showMessage = "Press nitro icon to boost your speed";
				break;
			case InGameTutorialEnum.LaunchDodge:
                showMessage = "When dodge icon appear, you have to choose direction swipe to dodge weapon.";
				break;
			case InGameTutorialEnum.DodgeAmmo:
                showMessage = "Swipe left or right to dodge";
				break;
			case InGameTutorialEnum.IntroReset:
				showMessage = "When you are stuck, you can click the reset button to bring you back on track";
				break;
			case InGameTutorialEnum.TitlControlIntro:
				showMessage = "You are using tilt control. To drive, you have to tilt device.";
				break; 
			case InGameTutorialEnum.TitlControlLeft:
				showMessage = "To drive left, tilt the device to the left.";
				break;
			case InGameTutorialEnum.TitlControlRight:
				showMessage = "To drive Right, tilt the device to the Right.";
				break;
			case InGameTutorialEnum.NoButtonControlIntro:
				showMessage = "You are using two fingers control. To drive, you only have to touch one side of the monitor.";
				break;
			case InGameTutorialEnum.NoButtonControlLeft:
				showMessage = "To drive left, touch the left side of the monitor.";
				break;
			case InGameTutorialEnum.NoButtonControlRight:
				showMessage = "To drive right, touch to the right side of the monitor.";
				break;
			case InGameTutorialEnum.IntroBrake:
				showMessage = "When you want to brake, you can click brake button";
				break;
			case InGameTutorialEnum.EndPhase:
				showMessage = "Congratulations! You have completed the tutorial";
				break;
			default:
				break;
		}
		return showMessage;
	}
	/// <summary>
	/// Enters the phase after the current main-track phase. Each case moves the panel, sets the
	/// arrows, pauses time and shows the message. waitProcess is true when the step waits for a
	/// gameplay action and false when it shows Next. EndPhase and the tilt and two-finger phases
	/// fall through unchanged.
	/// </summary>
	public void ChangeNextTutorialPhase()
	{
		switch(inGameTutorialCurPhase)
		{
			case InGameTutorialEnum.StartPhase:
				parentGroupRect = parentGroupRightSteerRect;
				drawArrowLeft = true;
				drawArrowRight = false;
				inGameTutorialCurPhase = InGameTutorialEnum.TurnRight;
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = true;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.TurnRight:
				parentGroupRect = parentGroupLeftSteerRect;
				drawArrowLeft = true;
				drawArrowRight = false;
				inGameTutorialCurPhase = InGameTutorialEnum.TurnLeft;
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = true;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.TurnLeft:
				parentGroupRect = parentGroupFireRect;
                drawArrowLeft = false;
                drawArrowRight = true;
				inGameTutorialCurPhase = InGameTutorialEnum.NormalFire;
				// Mana is refilled so the fire step can shoot right away.
				GameModel.PlayerCar.RestoreMana(100);
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = true;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.NormalFire:
				parentGroupRect = parentGroupFire1Rect;
				drawArrowLeft = false;
				drawArrowRight = true;
				inGameTutorialCurPhase = InGameTutorialEnum.NormalFire_1;
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = false;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.NormalFire_1:
				parentGroupRect = parentGroupStartRect;
				drawArrowLeft = false;
				drawArrowRight = false;
				inGameTutorialCurPhase = InGameTutorialEnum.IntroItem;
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = false;
				isProcessingAction = true;
				
				break;
			case InGameTutorialEnum.IntroItem:
                parentGroupRect = parentGroupDropRect;
				drawArrowLeft = false;
				drawArrowRight = true;
				inGameTutorialCurPhase = InGameTutorialEnum.LaunchDrop;
				// The new weapon form is added to the player's car and its button is made visible
				// before the panel points at it. The homing and global steps below follow the same
				// order.
				GameModel.PlayerCar.SkillFormList.Add(SkillForm.Drop);
				GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Drop, true);
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = true;
				isProcessingAction = true;
				
				break;
			case InGameTutorialEnum.LaunchDrop:
				parentGroupRect = parentGroupFireRect;
				drawArrowLeft = false;
				drawArrowRight = true;
				inGameTutorialCurPhase = InGameTutorialEnum.DropFire;
				GameModel.PlayerCar.RestoreMana(100);
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = true;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.DropFire:
				parentGroupRect = parentGroupHomingRect;
				drawArrowLeft = false;
				drawArrowRight = true;
				inGameTutorialCurPhase = InGameTutorialEnum.LaunchHoming;
				GameModel.PlayerCar.SkillFormList.Add(SkillForm.Homing);
				GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Homing, true);
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = true;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.LaunchHoming:
				parentGroupRect = parentGroupFireRect;
				drawArrowLeft = false;
				drawArrowRight = true;
				inGameTutorialCurPhase = InGameTutorialEnum.HomingFire;
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = true;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.HomingFire:
				parentGroupRect = parentGroupGlobalRect;
				drawArrowLeft = false;
				drawArrowRight = true;
				inGameTutorialCurPhase = InGameTutorialEnum.LaunchGlobal;
				GameModel.PlayerCar.SkillFormList.Add(SkillForm.Global);
				GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Global, true);
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = true;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.LaunchGlobal:
				parentGroupRect = parentGroupFireRect;
				drawArrowLeft = false;
				drawArrowRight = true;
				inGameTutorialCurPhase = InGameTutorialEnum.GlobalFire;
				GameModel.PlayerCar.RestoreMana(100);
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = true;
				isProcessingAction = true;
			
				break;
			case InGameTutorialEnum.GlobalFire:
                parentGroupRect = parentGroupNitroRect;
                // Switches the panel to the smaller nitro size, so the inner layout must be
                // rebuilt for it.
                UpdateDetailsBoxRect(parentGroupNitroWidth, parentGroupNitroHeight);
                drawArrowLeft = false;
				drawArrowRight = false;
				inGameTutorialCurPhase = InGameTutorialEnum.LaunchNitro;
				angleArrow = -30;
				// NitroNo is raised here and again on entering NitroFire, once per step.
				GameModel.PlayerCar.NitroNo ++;
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = false;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.LaunchNitro:
                parentGroupRect = parentGroupNitroRect;
                drawArrowLeft = false;
				drawArrowRight = true;
				inGameTutorialCurPhase = InGameTutorialEnum.NitroFire;
				angleArrow = -30;
				GameModel.PlayerCar.NitroNo ++;
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = true;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.NitroFire:
                parentGroupRect = parentGroupDodgeRect;
                UpdateDetailsBoxRect(parentGroupDodgeWidth, parentGroupDodgeHeight);
                drawArrowLeft = false;
				drawArrowRight = false;
				angleArrow = 0;
				// The enemy is moved before it fires, so its homing shot starts from behind the
				// player.
				PlaceEnemyForLaunchDodge();
				inGameTutorialCurPhase = InGameTutorialEnum.LaunchDodge;
				ActiveHomingAmmoOfEnemy();
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = false;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.LaunchDodge:
                parentGroupRect = parentGroupDodgeRect;
                drawArrowLeft = false;
				drawArrowRight = false;
				inGameTutorialCurPhase = InGameTutorialEnum.DodgeAmmo;
				Time.timeScale = 0;
				hasMessage = true;
				waitProcess = true;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.DodgeAmmo:
                parentGroupRect = parentGroupIntroResetRect;
                // Restores the standard panel layout after the nitro and dodge sizes.
                UpdateDetailsBoxRect(parentGroupWidth, parentGroupHeight);
                drawArrowLeft = false;
				drawArrowRight = false;
				inGameTutorialCurPhase = InGameTutorialEnum.IntroReset;
				Time.timeScale = 0;
                drawTexture = true;
				hasMessage = true;
				waitProcess = false;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.IntroReset:
				parentGroupRect = parentGroupStartRect;
				UpdateDetailsBoxRect(parentGroupWidth, parentGroupHeight);
				drawArrowLeft = false;
				drawArrowRight = false;
				inGameTutorialCurPhase = InGameTutorialEnum.EndPhase;
				Time.timeScale = 0;
				hasMessage = true;
				drawTexture = false;
				waitProcess = false;
				isProcessingAction = true;
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// Enters the given phase directly, for the tilt and two-finger tracks. The phase is stored
	/// first and then configured the same way as the main-track steps.
	/// </summary>
	public void ChangeTutorialPhase (InGameTutorialEnum _nextTutorialPhase) {
		inGameTutorialCurPhase = _nextTutorialPhase;
		switch(_nextTutorialPhase)
		{
			case InGameTutorialEnum.TitlControlIntro:
				parentGroupRect = parentGroupStartRect;
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 0;
				hasMessage = true;
				drawTexture = false;
				waitProcess = false;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.TitlControlLeft:
				parentGroupRect = parentGroupStartRect;
				drawArrowLeft = false;
				drawArrowRight = false;
				// The tilt sum restarts at zero for each direction, so tilt gathered for the left
				// step doesn't count toward the right step.
				valueAccel = 0;
				Time.timeScale = 0;
				hasMessage = true;
				drawTexture = false;
				waitProcess = true;
				isProcessingAction = true;
				
				break;
			case InGameTutorialEnum.TitlControlRight:
				parentGroupRect = parentGroupStartRect;
				drawArrowLeft = false;
				drawArrowRight = false;
				valueAccel = 0;
				Time.timeScale = 0;
				hasMessage = true;
				drawTexture = false;
				waitProcess = true;
				isProcessingAction = true;
				
				break;
			case InGameTutorialEnum.NoButtonControlIntro:
				parentGroupRect = parentGroupStartRect;
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 0;
				hasMessage = true;
				drawTexture = false;
				waitProcess = false;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.NoButtonControlLeft:
				parentGroupRect = parentGroupStartRect;
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 0;
				hasMessage = true;
				drawTexture = false;
				waitProcess = true;
				isProcessingAction = true;
				
				break;
			case InGameTutorialEnum.NoButtonControlRight:
				parentGroupRect = parentGroupStartRect;
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 0;
				hasMessage = true;
				drawTexture = false;
				waitProcess = true;
				isProcessingAction = true;
				
				break;
			case InGameTutorialEnum.IntroBrake:
				parentGroupRect = parentGroupStartRect;
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 0;
				hasMessage = true;
				drawTexture = true;
				waitProcess = false;
				isProcessingAction = true;
				break;
			case InGameTutorialEnum.EndPhase:
				parentGroupRect = parentGroupStartRect;
				// Rebuilds the standard layout so the end panel is not drawn at a smaller panel
				// size.
				UpdateDetailsBoxRect(parentGroupWidth, parentGroupHeight);
				drawArrowLeft = false;
				drawArrowRight = false;
				Time.timeScale = 0;
				hasMessage = true;
				drawTexture = false;
				waitProcess = false;
				isProcessingAction = true;
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// Requires at least one AI car. The Homing form is added before its index is looked up, then
	/// the car's first learned skill is used with that form selected.
	/// </summary>
	void ActiveHomingAmmoOfEnemy()
	{
		GameModel.AICars[0].SkillFormList.Add(SkillForm.Homing);
		GameModel.AICars[0].indexSkillForm = GameModel.AICars[0].GetIndexSkillForm(SkillForm.Homing);
		GameModel.AICars[0].UseSkill(GameModel.AICars[0].LearnedSkill[0]);
	}
	/// <summary>
	/// Moves the first AI car 15 checkpoints behind the player, with wraparound. With 40
	/// checkpoints and the player at index 5: 5 - 15 = -10, wrapped to 40 - 10 - 1 = 29. The result
	/// is a valid index only when the track has more than 15 minus the player's index checkpoints.
	/// </summary>
	void PlaceEnemyForLaunchDodge()
	{
		int index = GameModel.PlayerCar.CheckPointTranform.index - 15;
		if(index <0)
		{
			index = TrackManager.checkPointTransforms.Length - Mathf.Abs(index) - 1;
		}
		GameModel.AICars[0].CheckPointTranform = TrackManager.checkPointTransforms[index].GetComponent<Checkpoint>();
		// Placed 2 units up and 2 along z from the checkpoint, and given that checkpoint as its
		// progress marker.
		GameModel.AICars[0].carTransform.position = TrackManager.checkPointTransforms[index].position + new Vector3(0,2 , 2);
	}
	
	/// <summary>
	/// Sums tilt readings in the requested direction and returns true once the sum reaches ±5. For
	/// example, a steady x of 0.5 to the right reaches 5 after ten counted calls. Readings inside
	/// ±0.05, or in the other direction, add nothing, and off-mobile platforms always return false.
	/// </summary>
	bool GetAccelation(bool isLeft)
	{
            if (Application.platform ==RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                Vector3 acc = Input.acceleration;
                if (acc.x > accelerometerSensitivity && !isLeft)
                {
                    valueAccel += acc.x;
                    if (valueAccel >= accelerometerSensitivityMax)
                        return true;
                    else
                        return false;
                }
                else if (acc.x < -accelerometerSensitivity && isLeft)
                {
                    valueAccel += acc.x;
                    if (valueAccel <= -accelerometerSensitivityMax)
                        return true;
                    else
                        return false;
                }
            }
        return false;
    }
	/// <summary>
	/// True while the tutorial is active and a step waiting on the Next button is shown
	/// (isProcessingAction set, waitProcess clear).
	/// </summary>
	public static bool HasIgnoreHandle(InGameTutorialEnum _enum)
	{
		if(IsTutorial() && !WaitProcess && IsProcessingAction)
		{
			return true;
		}
		return false;
	}
}
