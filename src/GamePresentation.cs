/*
 * Draws the in-race HUD, the pause and option menus and the end-of-race boards through Unity's
 * immediate-mode OnGUI, and runs the timers behind them. Awake stores the single instance in
 * staticScript, and the static properties read and write through it, so most of them need Awake to
 * have run. Start lays out every Rect from the screen size and control type in InitRects and
 * copies styles from the skin. It then loads textures over many frames and spawns each effect in
 * turn. Update runs the start countdown and the star pulse, FixedUpdate runs the rank pulse and
 * the gold transfer, and OnGUI reads those fields on every GUI event to decide what to draw. Once
 * the player's car is on auto drive or dead, a chain of flags must be set in turn (rank shown,
 * stars shown, board countdown over, gold moved) before the result board and its Next button
 * appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Displays the GUI when playing game
/// </summary>
public class GamePresentation : MonoBehaviour
{	
	/// <summary>
	/// Delegate Function Prototype
	/// </summary>
	public delegate void CallBackComplete();
		
	/// <summary>
	/// The single live instance, assigned in Awake. Almost every static property below reads or
	/// writes a field through it, so those properties need Awake to have run first.
	/// </summary>
	public static GamePresentation staticScript;
	/// <summary>
	/// Source of the named GUI styles. InitStyle and the draw methods look styles up in it by name.
	/// </summary>
	public GUISkin skin;
	
	/// <summary>
	/// True while the pause or option menus own the screen, so OnGUI draws only those menus instead
	/// of the HUD. The pause button and OnApplicationFocus set it, and Resume clears it.
	/// </summary>
	private bool
		isGamePaused = false;
	
	/// <summary>
	/// Static access to the pause flag. Unlike the pause and resume buttons, setting it here leaves
	/// Time.timeScale unchanged.
	/// </summary>
	public static bool IsGamePaused
	{
		get { return staticScript.isGamePaused; }
		set { staticScript.isGamePaused = value; }
	}
	
	/// <summary>
	/// Selects the paused screen. 0 shows the pause menu, or the yes/no restart prompt when isYesNo
	/// is set. 1 shows the option menu.
	/// </summary>
	private int pauseMenuIndex = 0;
		
	private float dodgeSuccess = 0f;
	/// <summary>
	/// Latest average frame rate from CalculateFPS, refreshed every updateInterval seconds.
	/// </summary>
	private float fps;
	/// <summary>
    /// The update interval.
    /// </summary>
    public float updateInterval = 0.5f;
	/// <summary>
	/// Running sum of Time.timeScale / Time.deltaTime, one term per frame. It is divided by the
	/// frame count when the interval ends.
	/// </summary>
	private float accum = 0f;
	// FPS accumulated over the interval
	private int frames = 0;
	// Frames drawn over the interval
	private float timeleft;

	/// <summary>
	/// The sample count.
	/// </summary>
	private int sampleCount;
	/// <summary>
	/// The total FP.
	/// </summary>
	private float totalFPS;
	
	#region Rects
	
	private Rect bgStarRect;
	
	private Rect testFordAdd;
	private Rect testFordSub;
	private Rect testTypeControl;
	private Rect testTypeControlLabel;
	private Rect testFordLabel;
	/// <summary>
	/// Covers the whole screen. Used for the waiting-for-players cover.
	/// </summary>
	private Rect fullScreenRect;
	/// <summary>
	/// Square holding the 3-2-1 and start images. Its side is Screen.height / 4, it is centred
	/// horizontally, and its bottom edge rests on the screen's vertical centre.
	/// </summary>
	private Rect countingRect;
	/// <summary>
	/// Top standing slot. InitRects stacks the other four slots directly below it.
	/// </summary>
	private Rect rankRect;
	private Rect hpBarLabelRect;
	private Rect manaBarBackRect;
	private Rect manaBarFrontRect;
	private Rect lapLabelRect;
	private Rect resultMatchTexRect;
	private Rect resultMatchRect;
	private float fullManaBarWidth;
	/// <summary>
	/// Five segments of the button-layout health bar, left to right. DrawCurentUnitStatus fills
	/// them starting at index 4 and moving leftward.
	/// </summary>
	private Rect[] hpBarsRects;
	/// <summary>
	/// Hit area of the main skill button. InitRects places it at the bottom centre or the bottom
	/// right, depending on the control layout.
	/// </summary>
	private Rect useMainSkillRect;
	private Rect skillGroupRect;
	/// <summary>
	/// Where the mana gauge frames are drawn. Its height is also the base unit for the health bar
	/// grid.
	/// </summary>
	private Rect skillGaugeRect;
	/// <summary>
	/// Steering background drawn in the no-button layout. UpdateLRRect recentres it on each tap.
	/// </summary>
	private Rect dPadLeftBGRect;
	/// <summary>
	/// Steering touch zone. In the no-button layout it covers the outer 40% of the width and the
	/// top 80% of the height. In the button layout it is a small box at the bottom left.
	/// </summary>
	private Rect dPadLeftRect;
	private Rect dPadRightBGRect;
	private Rect dPadRightRect;
	private Rect dPadLeftDetectorRect;
	private Rect dPadRightDetectorRect;
	private Rect dPadBrakeLeftRect;
	private Rect dPadBrakeRightRect;
	private Rect dPadBrakeBGLeftRect;
	private Rect dPadBrakeBGRightRect;
	private Rect dpadImageRect;
	private Rect dpadGaugeLeftRect;
	private Rect dpadGaugeRightRect;
	/// <summary>
	/// Live position of the dodge warning. _SliderDodgeButton moves it off screen, and LaunchDodge
	/// puts it back from oldDodgeAmmoRect.
	/// </summary>
	private Rect dodgeAmmoRect;
	/// <summary>
	/// Right and left halves of the dodge warning, used as test buttons in the Windows editor.
	/// </summary>
	private Rect dodgeAmmoRight;
	private Rect dodgeAmmoLeft;
	/// <summary>
	/// Resting copy of dodgeAmmoRect. Rect is a struct, so later slides leave this copy untouched.
	/// </summary>
	private Rect oldDodgeAmmoRect;
	private Rect pauseButtonRect;
	private Rect resetButtonRect;
	
	private Rect optionMenuRect;
	private Rect pauseMenuRect;
	private Rect resumeButtonRect;
	private Rect optionButtonRect;
	private Rect restartButtonRect;
	private Rect quitButtonRect;
	private Rect yesButtonRect;
	private Rect noButtonRect;
	
	private Rect bgmLabelRect;
	private Rect bgmBarRect;
	private Rect bgmButtonRect;
	private Rect sfxLabelRect;
	private Rect sfxBarRect;
	private Rect sfxButtonRect;
	
	private Rect tiltControlOptionRect;
	private Rect buttonControlOptionRect;
	private Rect noButtonControlOptionRect;
	
	private Rect saveOptionButtonRect;
	private Rect cancelOptionButtonRect;
	private Rect saveOptionButtonTextRect;
	private Rect cancelOptionButtonTextRect;
	
	private Rect wrongWayRect;
	private Rect timeRect;
	private Rect backCameraBGRect;
	
	//start race
	private Rect finalLapRect;
	/// <summary>
	/// Rank number as it is currently drawn. While timeResizeRank runs, ResizeRank overwrites it on
	/// every FixedUpdate, moving it between numberRankMinRect and numberRankMaxRect.
	/// </summary>
	private Rect numberRankRect;
	/// <summary>
	/// Enlarged and resting rank number rects used as the two ends of the pulse.
	/// </summary>
	private Rect numberRankMaxRect;
	private Rect numberRankMinRect;
	/// <summary>
	/// What DrawFinalLapNotify draws. It is a copy of finalLapRect or numberRankRect taken when
	/// LaunchDrawNoteNotify runs, so later resizing of numberRankRect does not move it.
	/// </summary>
	private Rect curDrawRect;
	/// <summary>
	/// Rotating glow behind the rank number. ResizeHighlight reshapes it with the same timing as
	/// the rank number.
	/// </summary>
	private Rect highlightCuDrawrect;
	private Rect highlightCuDrawMaxRect;
	private Rect highlightCuDrawMinRect;
	
	private Rect beingTargetedFrameRect;
	/// <summary>
	/// Arrow positions for the missile warning. The Near rects meet at the screen's centre line,
	/// and the Far rects sit Screen.height * 0.2 further out. DrawTargetingAmmunition interpolates
	/// between them.
	/// </summary>
	private Rect leftTargetArrowFarRect;
	private Rect rightTargetArrowFarRect;
	private Rect leftTargetArrowNearRect;
	private Rect rightTargetArrowNearRect;
	
	private Rect tiltBtnRect;
	private Rect controlBtnRect;
	private Rect noControlBtnRect;
	
	private Rect lottoSkillRect;	
	private Rect bgLottoSkillRect;
	
	#region TutorialRect
	
	private Texture tutorialBGTex;
	private Texture tutorialNextTex;
	private Texture tutorialPrevTex;
	private Texture tutorialSkipTex;
	/// <summary>
	/// Five tutorial pages, Tutorial_1 to Tutorial_5. CurTutorial is clamped to 0..4 so it always
	/// indexes this array.
	/// </summary>
	private Texture[] tutorialsTex = new Texture[5];
	
	private Rect tutorialBGRect;
	private Rect tutorialRect;
	private Rect tutorialNextRect;
	private Rect tutorialPrevRect;
	private Rect tutorialSkipRect;

	#endregion
	#region ModifierRect
	
	/// <summary>
	/// RectButton Modifier drop saber
	/// </summary>
	public static Rect DropSkillRect
	{
		// These static accessors forward to fields that InitRects sets. A value written here lasts
		// only until InitRects runs again, for example after Save in the option menu.
		get{return staticScript.dropSkillRect;}
		set{staticScript.dropSkillRect = value;}
	}
	
	/// <summary>
	/// RectButton Modifier homing
	/// </summary>
	public static Rect HomingSkillRect
	{
		get{return staticScript.homingSkillRect;}
		set{staticScript.homingSkillRect = value;}
	}
	
	/// <summary>
	/// RectButton Modifier global
	/// </summary>
	public static Rect GlobalSkillRect
	{
		get{return staticScript.globalSkillRect;}
		set{staticScript.globalSkillRect = value;}
	}
	
	
	private Rect dropSkillRect;
	private Rect homingSkillRect;
	private Rect globalSkillRect;
	#endregion
	
	#region NitroModifier
	/// <summary>
	/// Rect of Nitro Skill button
	/// </summary>
	public static Rect NitroSkillRect
	{
		set{staticScript.nitroSkillRect = value;}
		get{return staticScript.nitroSkillRect;}
	}
	/// <summary>
	/// Nitro button rect. DrawNitroButton draws it in colour while the car has nitro, and
	/// DrawNitroCountdown draws it grey with a timer.
	/// </summary>
	private Rect nitroSkillRect;
	#endregion
	
	/// <summary>
	/// Reflect shield icon position. globalShieldRect is copied from it once InitRects has chosen
	/// the layout.
	/// </summary>
	private Rect reflectShieldRect;
	private Rect globalShieldRect;
	#endregion
	
	#region Texture
	
	/// <summary>
	/// When set on the Windows and OSX platforms that Update lists, Update hands the arrow keys to
	/// tutorial paging and returns before any other per-frame work.
	/// </summary>
	private bool hasDrawTutorial = false;
	private int curTutorial = 0;
	
	/// <summary>
	/// is has draw tutorial
	/// <para>default: false</para>
	/// <para>state true: show field kilometer in play inganme</para>
	/// <para>state false: not show field kilometer in play inganme</para>
	/// </summary>
	public static bool HasDrawTutorial
	{
		get{return staticScript.hasDrawTutorial;}
		set{staticScript.hasDrawTutorial = value;}
	}
	
	/// <summary>
	/// Current index of tutorial in play game
	/// </summary>
	public static int CurTutorial
	{
		get{ return staticScript.curTutorial; }
		set{
			// The value is clamped, not wrapped. Stepping left from page 0 gives -1 and stays at
			// 0, and stepping right from 4 gives 5 and stays at 4, matching the five entries of
			// tutorialsTex.
			if(value < 0)
			{
				staticScript.curTutorial = 0;
			}
			else if (value > 4)
			{
				staticScript.curTutorial = 4;
			}
			else
			{
				staticScript.curTutorial = value;
			}
		}
	}
	
	private Rect fbBGBtnRect;
	private Texture fbBGBtnTex;
	
	private Texture starEmptyTex;
	private Texture starHighlightTex;
	private Texture bgStarTex;
	
	private Texture pauseButtonTex;
	private Texture resetButtonTex;
	private Texture backCameraBGTex;
	
	private Texture optionMenuBGTex;
	private Texture pauseMenuBGTex;
	
	private Texture pauseMenuSoundBGTex;
	private Texture pauseMenuButtonTex;
	private Texture pauseMenuLongButtonTex;
	
	private Texture optionSaveButtonTex;
	private Texture optionCancelButtonTex;
	
	public Texture manaBarBackTex;
	public Texture manaBarFrontTex;
	
	#region Direcional Pad
	
	private Texture dpadTex;
	private Texture dpadTexLeft;
	private Texture dpadTexRight;
	
	#endregion
	
	/// <summary>
	/// Gauge for button mana 
	/// </summary>
	private Texture [] gaugeTexes;
	
	/// <summary>
	/// Gauge for button mana no button handle
	/// </summary>
	private Texture [] gaugeNoButtonTexes;
	
	private Texture skillButtonTex;
	private Texture readySkillButtonTex;
	
	/// <summary>
	/// Full and half segments of the base health layer, plus lighter full and half segments drawn
	/// over them when health exceeds 50.
	/// </summary>
	private Texture hpBarTex;
	private Texture hpHalfBarTex;
	private Texture hpLightBarTex;
	private Texture hpLightHalfBarTex;
	
	private Texture reflectShieldTex;
	private Texture reflectShieldGrayTex;
	
	#region Modifier Skill
	
	/// <summary>
	/// Modifier button nitro
	/// </summary>
	private Texture nitroModifierTex;
	
	/// <summary>
	/// Modifier button of nitro gray, show when nitro is not available yet
	/// </summary>
	private Texture nitroModifierGrayTex;
	
	/// <summary>
	/// Modifier button of skill form drop
	/// </summary>
	private Texture dropModifierTex;
	
	/// <summary>
	/// Modifier button of skill form homing
	/// </summary>
	private Texture homingModifierTex;
	
	/// <summary>
	///Modifier button of skill form global
	/// </summary>
	private Texture globalModifierTex;
	
	/// <summary>
	/// Background of modifier
	/// </summary>
	private Texture bgLottoModifierTex;
	
	/// <summary>
	/// Drawn in place of the plain modifier texture while that form is the car's current skill
	/// form.
	/// </summary>
	private Texture dropHighLightModifierTex;
	private Texture homingHighLightModifierTex;
	private Texture globalHighLightModifierTex;	
	
	#endregion
	
	/// <summary>
	/// Row highlight laid behind the player's row on the result and grand prix boards.
	/// </summary>
	private Texture rowMatchBG;
	private Texture resultMatchBG;
	private Texture scoreBG;
	private Texture wrongWayBG;
	/// <summary>
	/// Drawn over the avatar of a dead car in the standings.
	/// </summary>
	private Texture crossOutTex;
	private Texture avatarHighlight;
	
	/// <summary>
	/// Cover drawn in networked games until the start countdown begins.
	/// </summary>
	public Texture waitingForNetworkPlayerBG;
	/// <summary>
	/// Assigned in the Inspector. OnGUI reads indices 0 to 2 for the countdown and index 3 just
	/// after the start, so the array needs at least four entries.
	/// </summary>
	public Texture[] countingNumberTexes;
	
	private Texture dodgeAmmoTex;
	private Texture finalLapTex;
	private Texture numberHighlightTex;
	private Texture curDrawTex;
	
	/// <summary>
	/// One avatar per car number, loaded as icons 1 to 5. DrawStanding indexes it with carNumber -
	/// 1, and avatarBorder holds the bordered variant drawn for the player.
	/// </summary>
	private Texture[] avatarsTex = new Texture[5];
	private Texture[] avatarBorder = new Texture[5];
	/// <summary>
	/// Rank images for first to third place. Callers only ever index 0 to 2.
	/// </summary>
	private Texture[] numbeRankTex = new Texture[3];
	/// <summary>
	/// Indexed by control type: 0 for buttons, 1 for tilt, 2 for no-button. This matches
	/// controlType in the option menu, and the highlight array uses the same order.
	/// </summary>
	private Texture[] typeControllerTexs = new Texture[3];
	private Texture[] typeControllerHighlightTexs = new Texture[3];
	
	/// <summary>
	/// Set when the rank announcement ends, or at once for a player below third or a dead player.
	/// OnGUI waits for it before starting the star sequence.
	/// </summary>
	private bool wasShowRank = false;
	/// <summary>
	/// Set when the star sequence ends. It starts the countdown to the result board.
	/// </summary>
	private bool wasShowStar = false;
	/// <summary>
	/// Chooses how the note is drawn. False flashes the final-lap banner on and off. True shows the
	/// rank image steadily over a rotating glow.
	/// </summary>
	private bool isRankNotify = false;
	
	#region TargetMissle Warning
	
	private Texture beingTargetedWhiteFrameTex;
	private Texture beingTargetedRedFrameTex;
	private Texture beingTargetedLeftArrowTex;
	private Texture beingTargetedRightArrowTex;
	
	#endregion
	
	private Texture dpadBrakeLeftTex;
	private Texture dpadBrakeRightTex;
	private Texture dpadLeftBGTex;
	private Texture dpadRightBGTex;
			
	/// <summary>
	/// Icon flown from the player's result row to their standing slot during the gold transfer.
	/// </summary>
	private Texture goldIconTex;
	
	private Texture hpBarBgNoButtonTex;
	private Texture hpBarNoButtonTex;
	
	private Rect hpBarBgNoButtonRect;
	private Rect hpBarNoButtonRect;
   
	#endregion
	
	#region Star
	
	/// <summary>
	/// Each star enlarged to Screen.width * 0.2 and kept centred on its resting position.
	/// </summary>
	private Rect[] starStartMaxRect = new Rect[4];
	/// <summary>
	/// Resting copies of starStartRect, so ResizeStar can bring a star back to where it started.
	/// </summary>
	private Rect[] starStartMinRect = new Rect[4];
	/// <summary>
	/// Star rects as currently drawn by DrawShowStar and reshaped by ResizeStar.
	/// </summary>
	private Rect[] starStartRect = new Rect[4];
	#endregion
	/// <summary>
	/// Row highlight positions on the result board, one per finishing place.
	/// </summary>
	Rect[] rowMatchBGRect = new Rect[5];
    /// <summary>
    /// Row highlight positions on the grand prix board, which uses its own row spacing.
    /// </summary>
    Rect[] rowMatchGrandPrixRect = new Rect[5];
    /// <summary>
    /// Start points for the flying gold. Only places 0 to 2 get gold, so three entries cover every
    /// rankPlayer that triggers a transfer.
    /// </summary>
    Rect[] goldPosRect = new Rect[3];
	/// <summary>
	/// Avatar and rank label slots in the standings, one pair per place.
	/// </summary>
	private Rect[] imageStandingRects = new Rect[5];
	private Rect[] labelStandingRects = new Rect[5];
    private bool showHighscore = false;
    /// <summary>
    /// Set by Next on the result board during a grand prix. OnGUI then draws the grand prix board
    /// instead of the result board.
    /// </summary>
    private bool showGrandPrixScoreBoard = false;
    /// <summary>
    /// False while the grand prix board shows each car's score before this match plus this match's
    /// award. It becomes true on the first Next, after which the board shows totals ordered by
    /// overall rank.
    /// </summary>
    private bool isGrandRankUpdated = false;
    
    /// <summary>
    /// While true, the clock, standings and lotto box are hidden, the engine sound at the start is
    /// skipped, and the grand prix Next button leaves to scene 2.
    /// </summary>
    private bool isShowAwardGrandPrix = false;
	public static bool IsShowAwardGrandPrix
	{
		get{return staticScript.isShowAwardGrandPrix;}
		set{staticScript.isShowAwardGrandPrix = value;}
	}
	
	/// <summary>
	/// While true, DrawGrandPrixScoreBoard draws nothing.
	/// </summary>
	private bool isSliderCameraGrandPrix = false;
	public static bool IsSliderCameraGrandPrix
	{
		get{return staticScript.isSliderCameraGrandPrix;}
		set{staticScript.isSliderCameraGrandPrix = value;}
	}
	
    /// <summary>
    /// Stays -1 until the first GUI event after the player stops racing. It then holds the player's
    /// index in GameModel.ResultCar, where 0 means first.
    /// </summary>
    private int rankOfPlayer = -1;

    /// <summary>
    /// Grand scores of each car in this match's finishing order, copied before GameModel.EndMatch
    /// is called for the grand prix.
    /// </summary>
    private List<int> lastGrandScores;
	public static int[] SortedSideByCurrentRank
	{
		get{return staticScript.sortedSideByCurrentRank;}
		set{staticScript.sortedSideByCurrentRank = value;}
	}
	
    /// <summary>
    /// Side by previous grand prix rank: entry r holds the side that was ranked r + 1.
    /// </summary>
    private int[] sortedSideByLastRank;
    /// <summary>
    /// Side shown in each grand prix board row. It follows this match's finishing order at first
    /// and overall grand prix rank after the first Next.
    /// </summary>
    private int[] sortedSideByCurrentRank;
    private int[] sortedSideByGrandRank;
    /// <summary>
    /// Seconds left for the notification being shown.
    /// </summary>
    private float timeShowNotification = 0f;
    private Rect notificationRect;
    /// <summary>
    /// Index 0 is blank so that a zero-based place i reads rankStrings[i + 1]. For example, place 0
    /// shows 1ST.
    /// </summary>
    private string[] rankStrings = new string[6] { string.Empty, "1ST", "2ND", "3RD", "4TH", "5TH" };
    /// <summary>
    /// The same labels wrapped in rich-text colour tags, used for the player's own standing.
    /// </summary>
    private string[] yellowRankStrings = new string[6] { string.Empty, "<color=yellow>1ST</color>", "<color=yellow>2ND</color>", "<color=yellow>3RD</color>", "<color=yellow>4TH</color>", "<color=yellow>5TH</color>" };
    /// <summary>
    /// Edit buffers for the option sliders on a 0 to 10 scale. They are copied from SoundManager
    /// when Option opens and written back only on Save.
    /// </summary>
    private float bgmVolume = 5f;
    private float sfxVolume = 5f;
    
    /// <summary>
    /// While true, the result board's Next button is not drawn at all. The &amp;&amp; stops before
    /// GUILayout.Button is called. The two flags below do the same for the score and grand prix
    /// boards.
    /// </summary>
    private bool clickNextResultButton = false;
	public static bool ClickNextResultButton
	{
		get{return staticScript.clickNextResultButton;}
		set{staticScript.clickNextResultButton = value;}
	}
	
    private bool clickNextScoreButton = false;
	public static bool ClickNextScoreButton
	{
		get{return staticScript.clickNextScoreButton;}
		set{staticScript.clickNextScoreButton = value;}
	}
	
    private bool clickNextGrandButton = false;
	public static bool ClickNextGrandButton
	{
		get{return staticScript.clickNextGrandButton;}
		set{staticScript.clickNextGrandButton = value;}
	}
	
	/// <summary>
	/// Switched through HaveDrawModifierButton. A modifier button is drawn only if its flag is set
	/// and the car's SkillFormList also holds that form.
	/// </summary>
	private bool haveDrop = false;
	private bool haveHoming = false;
	private bool haveGlobal = false;

	/// <summary>
	/// Drives the dodge warning image and its looping sound in DrawDodgeButton.
	/// </summary>
	private bool haveDrawDodgeButton = false;
	public static bool HaveDrawDodgeButton
	{
		get{return staticScript.haveDrawDodgeButton;}
		set{staticScript.haveDrawDodgeButton = value;}
	}
	
	/// <summary>
	/// Direction passed to LaunchDodge. HideDodge sets it back to 0.
	/// </summary>
	private float _angleDir = 0f;
	public static float AngleDir
	{
		get{return staticScript._angleDir;}
		set{staticScript._angleDir = value;}
	}
	
	/// <summary>
	/// True while _SliderDodgeButton moves the warning away. During that time HideDodge leaves
	/// haveDrawDodgeButton alone so the slide can finish.
	/// </summary>
	private bool haveActiveDodgeButton = false;
	public static bool HaveActiveDodgeButton
	{
		get{return staticScript.haveActiveDodgeButton;}
		set{staticScript.haveActiveDodgeButton = value;}		
	}
	
	/// <summary>
	/// Stored by LaunchDodge and cleared by HideDodge. Other code reads it through CallBack.
	/// </summary>
	private CallBackComplete _callBack;
	/// <summary>
	/// CallBack complete for CallBackComplete be delegate function
	/// </summary>
	public static CallBackComplete CallBack
	{
		get{return staticScript._callBack;}
		set{staticScript._callBack = value;}
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance have draw nitro button.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance have draw nitro button; otherwise, <c>false</c>.
	/// </value>
	public static bool HaveDrawNitroButton
	{
		get
		{
			// The nitro button shows only while the car holds at least one nitro. With none, OnGUI
			// draws the countdown instead if the car refills nitro on its own.
			return GameModel.PlayerCar.NitroNo > 0;
		}
	}
	
	#region StyleButton
	
	/// <summary>
	/// Styles taken from the skin. InitStyle sets their font sizes for the screen width.
	/// </summary>
	private GUIStyle buttonResultStyle;
	private GUIStyle buttonScoreStyle;
	private GUIStyle resultMatchBoxStyle;
	private GUIStyle resultMatchBoxPlayerStyle;
	private GUIStyle rankTextStyle;
	private GUIStyle lapTextStyle;
	private GUIStyle timeTextStyle;
	private GUIStyle timeText2Style;
	private GUIStyle horizontalSliderStyle;
	private GUIStyle horizontalSliderThumbStyle;
	private GUIStyle saveCancelBtnStyle;
	private GUIStyle countdownTimeLabelStyle;
	private GUIStyle optionLabelStyle;
	
	/// <summary>
	/// Rich-text size values for the word LAP and the lap number. InitStyle lowers them to 10 and
	/// 30 on screens up to 720 px wide.
	/// </summary>
	public int sizeLapText = 20;
	public int sizeNumberText = 50;
	
	#endregion
	
	// Result Size
	public float resultRatioTitle = 4.8f;
	/// <summary>
	/// Divisors applied to resultMatchRect: each cell measures the rect size divided by its ratio.
	/// With a 537.6 px tall rect, 10.3 gives rows about 52 px high.
	/// </summary>
	public float resultRatioRowHeight = 10.3f;
	public float resultRatioRowWidth = 5f;
	public float resultRatioNameRowWidth = 2.5f;
	public float resultRatioButtonWidth = 4f;
	public float resultRatioButtonHeight = 7f;
		
	public float resultRatioNameButtonWidth = 6.5f;
	
	// Score Size
	public float scoreRatioTitle = 5.1f;
	/// <summary>
	/// The same divisor scheme for the score board.
	/// </summary>
	public float scoreRatioRowHeight = 8.5f;
	public float scoreRatioRowWidth = 3.1f;
	public float scoreRatioButtonWidth = 4f;
	public float scoreRatioButtonHeight = 7f;
		
	// GrandPrix
	public float grandRatioTitle = 5.1f;
	/// <summary>
	/// The same divisor scheme for the grand prix board.
	/// </summary>
	public float grandRatioRowHeight = 8.5f;
	public float grandRatioRowWidth = 2.8f;
	public float grandRatioButtonWidth = 4f;
	public float grandRatioButtonHeight = 7f;
		
	/// <summary>
	/// When set, OnGUI draws backCameraBGTex at backCameraBGRect in the HUD.
	/// </summary>
	private bool _haveDrawBackCameraBG = false;
	
	public static bool HaveDrawBackCameraBG
	{
		get{return staticScript._haveDrawBackCameraBG;}
		set{staticScript._haveDrawBackCameraBG = value;}
	}
	
	/// <summary>
	/// First-in, first-out queue of pending messages. OnGUI shows the first message for about 10
	/// seconds, removes it, and then starts the next.
	/// </summary>
	private List<string> messagesNotification = new List<string>();
	
	/// <summary>
	/// Flash phase of the final-lap banner. It counts down from 1; the banner is drawn while the
	/// value is above 0.5 and hidden down to 0, then the value resets to 1. That gives 0.5 s on and
	/// 0.5 s off.
	/// </summary>
	private float timeBetweenFlash = 1f;
	
	/// <summary>
	/// Shared by both skill gauge methods. While the gauge is full, they toggle _isHighLight once
	/// per second; any lower reading resets this timer to 1.
	/// </summary>
	private float _timeDisplayHightlight = 1f;
	private bool _isHighLight;
	
	public static bool WasShowRank
	{
		set { staticScript.wasShowRank = value; }
		get { return staticScript.wasShowRank; }
	}
	public static bool WasShowStar
	{
		set { staticScript.wasShowStar = value; }
		get { return staticScript.wasShowStar; }
	}
	
	/// <summary>
	/// delay time show gif
	/// </summary>
	public float showStarTime = 0f;
	/// <summary>
	/// time flash final lap label
	/// </summary>
	public float finalLapFlashTime = 0f;
	
	/// <summary>
	/// Makes DrawResultMatch read the player's place only once per match. ResetDataOfPrevMatch sets
	/// it back.
	/// </summary>
	bool firstShowResult = true;
	/// <summary>
	/// Makes DrawScoreDetail fetch the top entries only on its first draw.
	/// </summary>
	bool firstShowScore = true;
	/// <summary>
	/// Set by OnGUI once the player's car stops racing. It switches the standings to the final
	/// order, hides the wrong-way sign and allows the result board's Next row.
	/// </summary>
	bool _wasEndGame = false;
	public static bool WasEndGame
	{
		get{return staticScript._wasEndGame;}
		set{staticScript._wasEndGame = value;}
	}
	
	//other
	/// <summary>
	/// The time show finish board countdown.
	/// </summary>
	public float timeShowFinishBoardCountdown = 3f;
	/// <summary>
	/// The race start delay.
	/// </summary>
	private float raceStartDelay = 8f;
	
	/// <summary>
	/// True from StartCounting until raceStartDelay falls below -1. While it is set, Update runs
	/// the start sequence.
	/// </summary>
	private bool isStartedCounting;
	/// <summary>
	/// Indicate whether GamePresentation start counting to sing down before complete
	/// </summary>
	public static bool IsStartedCounting
	{
		get{return staticScript.isStartedCounting;}
	}
	
	/// <summary>
	/// Set when the start sequence ends. From then on OnGUI shows the race clock.
	/// </summary>
	bool wasCompleteCount;
	/// <summary>
	/// Indicate whether GamePresentation start counting to sing down after complete
	/// </summary>
	public static bool WasCompleteCount
	{
		get{ return staticScript.wasCompleteCount; }
	}
	
	/// <summary>
	/// The missile shown by the warning indicator. OnGUI draws the indicator whenever this is not
	/// null.
	/// </summary>
	private BaseAmmunition _targetingAmmunition;
	/// <summary>
	/// targeting missle indicator
	/// </summary>
	public static BaseAmmunition TargetingAmmunition
	{
		get{return staticScript._targetingAmmunition;}
		set{staticScript._targetingAmmunition = value;}		
	}
	
	/// <summary>
	/// Full warning time used to normalise the missile's remaining time. DrawTargetingAmmunition
	/// divides by it.
	/// </summary>
	private float _targetHitCountdown;
	/// <summary>
	/// count down for missle reach target
	/// </summary>
	public static float TargetHitCountdown
	{
		get{return staticScript._targetHitCountdown;}
		set{staticScript._targetHitCountdown = value;}
	}
	
	/// <summary>
	/// Timer that flips isWhiteTex every 0.3 s, so the missile warning frame alternates between
	/// white and red.
	/// </summary>
	private float timeSinceLastChangeFrameColor = 0f;
	private float beingTargetFrameColorInterval = 1f * 0.3f;
	private bool isWhiteTex = true;
	
	/// <summary>
	/// Set by other code while a side is touched. The no-button layout then draws that side's
	/// background at reduced alpha.
	/// </summary>
	private bool isDrawingDpadLeft = false;
	private bool isDrawingDpadRight = false;
	
	public static bool IsDrawingDpadLeft
	{
		get{return staticScript.isDrawingDpadLeft;}
		set{staticScript.isDrawingDpadLeft = value;}
	}
	public static bool IsDrawingDpadRight
	{
		get{return staticScript.isDrawingDpadRight;}
		set{staticScript.isDrawingDpadRight = value;}
	}
	
	/// <summary>
	/// Opaque white. It is restored to GUI.color after the translucent steering backgrounds are
	/// drawn.
	/// </summary>
	private Color defaultColor = new Color(1f, 1f, 1f, 1f);
	/// <summary>
	/// White at alpha 0.6, used for the steering backgrounds.
	/// </summary>
	private Color opacity80Color = new Color(1f, 1f, 1f, 0.6f);
	 
	
	/// <summary>
	/// Length of the rank number pulse. It is set to 2 s when the rank note ends; FixedUpdate grows
	/// the number during the first second and shrinks it during the second.
	/// </summary>
	private float timeResizeRank = 0f;
	
	/// <summary>
	/// Starting values come from Screen.width when the component is created. InitRects replaces
	/// them for the chosen layout before they are used.
	/// </summary>
	private float useMainSkillWidth = Screen.width * 0.15f;
	private float modifierWidth = Screen.width * 0.1f;
	/// <summary>
	/// Width of the no-button health fill at full health, which is 80% of the bar background.
	/// </summary>
	private float MaxHpBarWidth;
	
	#region Gold
	
	/// <summary>
	/// Name of the local player's car, taken from its result row.
	/// </summary>
	private string namePlayer;
	/// <summary>
	/// Player's place on the result board, read once from GameModel.ResultCar. It indexes
	/// goldPosRect, imageStandingRects and the standing effect position during the gold transfer.
	/// </summary>
	private int rankPlayer;
	/// <summary>
	/// Bonus for the player's place, taken from Common.GoldWinBonus.
	/// </summary>
	private int goldWin;
	/// <summary>
	/// Gold still shown in the player's row, lowered by 10 for each icon launched.
	/// </summary>
	private int goldDisplay;
	/// <summary>
	/// Gold already added to the floating total. It rises by 10 per arriving icon and is capped at
	/// goldWin.
	/// </summary>
	private int goldReward;
	/// <summary>
	/// Text effect showing the running gold total. It is created on the first arrival and hidden
	/// when the transfer ends or the next match resets.
	/// </summary>
	private GameObject goldRewardObj;
	/// <summary>
	/// Delay before the transfer starts. The result board sets it to 1 s.
	/// </summary>
	private float launchMoveGoldCountdown;
	/// <summary>
	/// Remaining transfer time. moveGoldLastChangeTime holds its value at the last icon launch so
	/// launches stay 0.1 s apart.
	/// </summary>
	private float moveGoldCountdownTime;
	private float moveGoldLastChangeTime;
	/// <summary>
	/// Set once the result board has decided whether the player gets gold.
	/// </summary>
	private bool wasLaunchMoveGold;
	/// <summary>
	/// Set when the transfer finishes or is not needed. The result board shows Next only after it
	/// is set.
	/// </summary>
	private bool wasMoveGold;
	
	#endregion
	
	/// <summary>
	/// Player's row on the grand prix board. It stays -1 until that board first draws, so the row
	/// highlight appears from the following draw onward.
	/// </summary>
	private int rankGrandprix = -1;
	/// <summary>
	/// Control type being edited in the option menu: 0 for buttons, 1 for tilt, 2 for no-button. It
	/// is applied to InputManager only on Save.
	/// </summary>
	private int controlType;
	/// <summary>
	/// Keeps the looping warning sound from being restarted on every GUI event.
	/// </summary>
	private bool isPlayWarning;
	/// <summary>
	/// Set at the start of the rank and star coroutines. OnGUI runs several times per frame, and
	/// these flags make it start each coroutine only once.
	/// </summary>
	private bool wasLaunchShowRank;
	private bool wasLaunchShowStar;
	
	#region Resize
	
	/// <summary>
	/// Set at the end of InitRects, once every rect has a value.
	/// </summary>
	private bool wasInitRects = false;
	
	/// <summary>
	/// Indicate that game has initialize rects
	/// <para>default: false</para>
	/// </summary>
	public static bool WasInitRects
	{
		// The getter tolerates a missing instance and reports false. The setter needs
		// staticScript.
		get{return staticScript != null ? staticScript.wasInitRects : false;}
		set{staticScript.wasInitRects = value;}
	}
	#endregion
		
	/// <summary>
	/// Publishes the instance and creates the game model. Offline it is instantiated locally, and
	/// on a network server it is spawned with Network.Instantiate. A connected client creates none
	/// here.
	/// </summary>
	private void Awake()
	{
		staticScript = this;
		
		// Create manager game.
		if(Network.peerType == NetworkPeerType.Disconnected)
		{
			Instantiate(Resources.Load(Common.gameModelPrefab));
		}
		else if(Network.peerType == NetworkPeerType.Server)
		{
			Network.Instantiate(Resources.Load(Common.gameModelPrefab), Vector3.zero, Quaternion.identity, 0);
		}
	}
	
	/// <summary>
	/// Runs as a coroutine. Rects and styles are ready at once, textures arrive over the following
	/// frames, and effect spawning starts only after every texture has loaded. OnGUI can run before
	/// InitTexs finishes, so texture fields can still be null on early frames.
	/// </summary>
	IEnumerator Start()
	{
		InitRects(InputManager.ControlType);
		InitStyle();
		yield return StartCoroutine(InitTexs());
		StartCoroutine(CreateAmmoPool());
	}	
	
	#region MecanimAnim
	
	/// <summary>
	/// Refers to whichever list DrawStanding last chose. It is a reference, not a copy.
	/// </summary>
	List<Car> _standingCar = new List<Car>();
	
	#endregion
	#region Target Missle
	private float toRight = 0f;
	private float todown = 0f;
	private float widthIncrease = 0f;
	private float heightIncrease = 0f;
	#endregion
	
	#region AnimGif
	
	/// <summary>
	/// Per star, the time since it lit and whether it is lit. Four entries match the four star
	/// rects.
	/// </summary>
	private float[] timeSinceShowedStar = new float[4];
	private bool[] hasStarHighlight = new bool[4];
	
	public static bool[] HasStarHighlight
	{
		get{return staticScript.hasStarHighlight;}
		set{staticScript.hasStarHighlight = value;}
	}
	
	/// <summary>
	/// Rotation of the glow behind the rank number, in degrees. It grows by 10 per second while the
	/// note or the pulse runs.
	/// </summary>
	private float angleRotateHighligh = 0f;
	
	#endregion
	/// <summary>
	/// Spawns each weapon and hit effect one or more times at Vector3.down * 20 with a lifetime
	/// argument of 0, one spawn per frame, so the work is spread over many frames. Counts follow
	/// the loops; for example, GlobalCannonBall spawns four times and HugeExplosion five.
	/// </summary>
	IEnumerator CreateAmmoPool()
	{
		
		EffectManager.ShowEffect(GraphicalEffect.BigLandMine, Vector3.down * 20.0f, 0.0f);
		yield return new WaitForEndOfFrame();
		
		EffectManager.ShowEffect(GraphicalEffect.CannonBall, Vector3.down * 20.0f, 0.0f);
		yield return new WaitForEndOfFrame();
		
		EffectManager.ShowEffect(GraphicalEffect.JumpingCannonBall, Vector3.down * 20.0f, 0.0f);
		yield return new WaitForEndOfFrame();
		
		for (int i = 0; i < 4; i++)
		{
			EffectManager.ShowEffect(GraphicalEffect.GlobalCannonBall, Vector3.down * 20.0f, 0.0f);
			yield return new WaitForEndOfFrame();
		}
		
		EffectManager.ShowEffect(GraphicalEffect.Laze, Vector3.down * 20.0f, 0.0f);
		yield return new WaitForEndOfFrame();
		
		for (int i = 0; i < 4; i++)
		{
			EffectManager.ShowEffect(GraphicalEffect.LazeHoming, Vector3.down * 20.0f, 0.0f);
			yield return new WaitForEndOfFrame();
		}
		
		EffectManager.ShowEffect(GraphicalEffect.BigRocket, Vector3.down * 20.0f, 0.0f);
		yield return new WaitForEndOfFrame();
		
		for (int i = 0; i < 3; i++)
		{
			EffectManager.ShowEffect(GraphicalEffect.MiniRocket, Vector3.down * 20.0f, 0.0f);
			yield return new WaitForEndOfFrame();
		}
		
	EffectManager.ShowEffect(GraphicalEffect.WeaponsBarrel, Vector3.down * 20.0f, 0.0f);
		yield return new WaitForEndOfFrame();
		
		for (int i = 0; i < 4; i++)
		{
			EffectManager.ShowEffect(GraphicalEffect.RocketHoming, Vector3.down * 20.0f, 0.0f);
			yield return new WaitForEndOfFrame();
		}
		
		for (int i = 0; i < 3; i++)
		{
			EffectManager.ShowEffect(GraphicalEffect.RocketHomingSmall, Vector3.down * 20.0f, 0.0f);
			yield return new WaitForEndOfFrame();
		}

		EffectManager.ShowEffect(GraphicalEffect.JumpingMultyCannonBall, Vector3.down * 20.0f, 0.0f);
		yield return new WaitForEndOfFrame();
		
		EffectManager.ShowEffect(GraphicalEffect.IceBreath, Vector3.down * 20.0f, 0.0f);
		yield return new WaitForEndOfFrame();

		EffectManager.ShowEffect(GraphicalEffect.IceSheet, Vector3.down * 20.0f, 0.0f);
		yield return new WaitForEndOfFrame();

		EffectManager.ShowEffect(GraphicalEffect.SnowBall, Vector3.down * 20.0f, 0.0f);
		yield return new WaitForEndOfFrame();
	
		EffectManager.ShowEffect(GraphicalEffect.GlobalCold, Vector3.down * 20.0f, 0.0f);
		yield return new WaitForEndOfFrame();
		
			for (int i = 0; i < 4; i ++)
		{
			EffectManager.ShowEffect(GraphicalEffect.SingleHelixBase, Vector3.down * 20.0f, 0.0f);
			yield return new WaitForEndOfFrame();
		}

		for (int i = 0; i < 5; i++)
		{
			EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, Vector3.down * 20.0f, 0.0f);
			yield return new WaitForEndOfFrame();
		}
		
		for (int i = 0; i < 5; i++)
		{
			EffectManager.ShowEffect(GraphicalEffect.HugeExplosion, Vector3.down * 20.0f, 0.0f);
			yield return new WaitForEndOfFrame();
		}
		
		for (int i = 0; i < 5; i++)
		{
			EffectManager.ShowEffect(GraphicalEffect.GunSplashFX, Vector3.down * 20.0f, 0.0f);
			
			yield return new WaitForEndOfFrame();
		}
		
		for (int i = 0; i < 5; i++)
		{
			EffectManager.ShowEffect(GraphicalEffect.MissExplosion, Vector3.down * 20.0f, 0.0f);
			
			yield return new WaitForEndOfFrame();
		}
		
		for (int i = 0; i < 4; i++)
		{
			EffectManager.ShowEffect(GraphicalEffect.LazeBurn, Vector3.down * 20.0f, 0.0f);
			
			yield return new WaitForEndOfFrame();
		}
	
		// Only map ID 5 gets SandSplash instances.
		if (GameManager.CurrentMapID == 5)
		{
			for (int i = 0; i < 5; i++)
			{
				EffectManager.ShowEffect(GraphicalEffect.SandSplash, Vector3.down * 20.0f, 0.0f);
				
				yield return new WaitForEndOfFrame();
			}
		}
		// Spawned once at the origin, and without a lifetime argument, unlike the others.
		EffectManager.ShowEffect(GraphicalEffect.PumkinItemHit, Vector3.zero);
	}
	
	/// <summary>
	/// Loads HUD textures from Resources in small groups and yields between groups, mostly for a
	/// frame and twice for 0.2 s, so each frame loads little. Resources.Load(...) as Texture2D
	/// gives null for a missing path, and later draws receive that null.
	/// </summary>
	IEnumerator InitTexs()
	{
		pauseButtonTex = Resources.Load ("Textures/Ingame/pause_button") as Texture2D;
		resetButtonTex = Resources.Load ("Textures/Ingame/reset_button") as Texture2D;
		
		//Group : Modifiler
		yield return new WaitForEndOfFrame();
		reflectShieldTex = Resources.Load ("Textures/Ingame/reflect_shield_icon") as Texture2D;
		reflectShieldGrayTex = Resources.Load ("Textures/Ingame/reflect_shield_gray_icon") as Texture2D;
		
		nitroModifierTex = Resources.Load("Textures/nitro_modifier") as Texture2D;
		nitroModifierGrayTex = Resources.Load("Textures/nitro_modifier_gray") as Texture2D;
		
		dropModifierTex = Resources.Load("Textures/drop_modifier") as Texture2D;
		homingModifierTex = Resources.Load("Textures/homing_modifier") as Texture2D;
		globalModifierTex = Resources.Load("Textures/global_modifier") as Texture2D;
		
		yield return new WaitForSeconds(0.2f);
		dropHighLightModifierTex = Resources.Load("Textures/drop_modifier_highlight") as Texture2D;
		homingHighLightModifierTex = Resources.Load("Textures/homing_modifier_highlight") as Texture2D;
		globalHighLightModifierTex = Resources.Load("Textures/global_modifier_highlight") as Texture2D;
		
		yield return new WaitForSeconds(0.2f);
		bgLottoModifierTex = Resources.Load("Textures/box_item") as Texture2D;
	
		//Group : Direcional Pad
		yield return new WaitForEndOfFrame();
		dpadTex = Resources.Load ("Textures/Ingame/dpad") as Texture2D;
		dpadTexLeft = Resources.Load ("Textures/Ingame/dpad_left") as Texture2D;
		dpadTexRight = Resources.Load ("Textures/Ingame/dpad_right") as Texture2D;

		// load for gauge_2
		gaugeNoButtonTexes = new Texture[9];
        // Nine frames, gauge_2_0 to gauge_2_8. Indices 0 to 7 are fill levels, and 8 is the
        // overlay that DrawUseSkillNoButton flashes on a full gauge.
        for (int i = 0; i < gaugeNoButtonTexes.Length; i++) 
		{
			yield return new WaitForEndOfFrame();
			int imageIndex = i;
			gaugeNoButtonTexes [i] = Resources.Load ("Textures/Ingame/gauge_2_" + imageIndex) as Texture2D;
			yield return new WaitForEndOfFrame();
		}	
		
		// load for gauge
		yield return new WaitForEndOfFrame();
		// Eleven slots. gauge_0 to gauge_9 fill indices 0 to 9, and slot 10 holds the highlighted
		// full gauge that DrawUseSkillButton alternates with slot 9.
		gaugeTexes = new Texture[11];
		for (int i = 0; i < 10; i++)
		{
			yield return new WaitForEndOfFrame();
			int imageIndex = i;
			gaugeTexes [i] = Resources.Load ("Textures/Ingame/gauge_" + imageIndex) as Texture2D;
			yield return new WaitForEndOfFrame();
		}
		gaugeTexes [10] = Resources.Load ("Textures/Ingame/gauge_9_highlight") as Texture2D;
		
		// Load Image for skill button
		yield return new WaitForEndOfFrame();
		skillButtonTex = Resources.Load ("Textures/Ingame/skill_button") as Texture2D;
		yield return new WaitForEndOfFrame();
		readySkillButtonTex = Resources.Load ("Textures/Ingame/blur_button_skill") as Texture2D;
		
		// Load Image for hpBar, skillBox, dPad
		yield return new WaitForEndOfFrame();
		hpBarTex = Resources.Load ("Textures/Ingame/hp_bar") as Texture2D;
		yield return new WaitForEndOfFrame();

		hpHalfBarTex = Resources.Load ("Textures/Ingame/hp_half_bar") as Texture2D;
		yield return new WaitForEndOfFrame();

		hpLightBarTex = Resources.Load ("Textures/Ingame/hp_light_bar") as Texture2D;
		yield return new WaitForEndOfFrame();

		hpLightHalfBarTex = Resources.Load ("Textures/Ingame/hp_light_half_bar") as Texture2D;
		
		// Group for : Background of Widow
		yield return new WaitForEndOfFrame();
		// The pause background comes from TankTextureManager, not from Resources.
		pauseMenuBGTex = TankTextureManager.GetGUITexByName("BG_pause");
		optionMenuBGTex = Resources.Load ("Textures/MainMenu/Box/BG_box_sound") as Texture2D;
		
		yield return new WaitForEndOfFrame();
		pauseMenuSoundBGTex = Resources.Load("Textures/Ingame/PauseMenu/BG_Sound_Option") as Texture2D;

		yield return new WaitForEndOfFrame();		
		pauseMenuButtonTex = Resources.Load("Textures/Ingame/PauseMenu/button") as Texture2D;

		yield return new WaitForEndOfFrame();
		pauseMenuLongButtonTex = Resources.Load("Textures/Ingame/PauseMenu/long_button") as Texture2D;

		yield return new WaitForEndOfFrame();
		optionSaveButtonTex = Resources.Load("Textures/Ingame/PauseMenu/save_normal") as Texture2D;

		yield return new WaitForEndOfFrame();
		optionCancelButtonTex = Resources.Load("Textures/Ingame/PauseMenu/cancel_normal") as Texture2D;

		// Group for : Show in match
		yield return new WaitForEndOfFrame();
		resultMatchBG = Resources.Load("Textures/Rank/box_rank") as Texture2D;

		yield return new WaitForEndOfFrame();
		scoreBG = Resources.Load("Textures/Rank/box_grand") as Texture2D;

		yield return new WaitForEndOfFrame();
		wrongWayBG = Resources.Load("Textures/wrong-way") as Texture2D;
		
		//Groups for ranking
		yield return new WaitForEndOfFrame();
		crossOutTex = Resources.Load("Textures/Ingame/cross_out") as Texture2D;
		
		yield return new WaitForEndOfFrame();
		// Icons 1 to 5 and their "b" border variants, with one frame's wait after each pair.
		for (int i = 0; i < avatarsTex.Length; i++)
		{
			avatarsTex[i] = Resources.Load("Textures/icons/tanksGUI/" + (i + 1)) as Texture2D;
			avatarBorder[i] = Resources.Load("Textures/icons/tanksGUI/" + (i + 1) + "b") as Texture2D;
			
			yield return new WaitForEndOfFrame();
		}
		
		avatarHighlight = Resources.Load("Textures/ingame/highlight") as Texture2D;
		
		dodgeAmmoTex = Resources.Load("Textures/dodgeAmmo") as Texture2D;
		
		//Groups for background iamge of help tutorial
		yield return new WaitForEndOfFrame();
		backCameraBGTex = Resources.Load("Textures/Ingame/box_guong_hau") as Texture2D;
		
		// Pages Tutorial_1 to Tutorial_5 are stored at indices 0 to 4.
		for(int i = 0; i < tutorialsTex.Length; i++)
		{
			tutorialsTex[i] = Resources.Load(string.Format("Textures/Ingame/Help/Tutorial_{0}", (i + 1))) as Texture2D;			
		}
		
		yield return new WaitForEndOfFrame();
		tutorialBGTex = Resources.Load("Textures/Ingame/Help/Tutorial_BG") as Texture2D;
		
		tutorialNextTex = Resources.Load("Textures/Ingame/Help/Tutorial_right") as Texture2D;
		tutorialPrevTex = Resources.Load("Textures/Ingame/Help/Tutorial_left") as Texture2D;
		tutorialSkipTex = Resources.Load("Textures/Ingame/Help/Tutorial_skip") as Texture2D;

		// Group start race
		yield return new WaitForEndOfFrame();
		finalLapTex = Resources.Load("Textures/Ingame/final_lap") as Texture2D;
		// Rank images for places one to three are stored at indices 0 to 2.
		for (int i = 0; i < numbeRankTex.Length; i++)
		{
			numbeRankTex[i] = Resources.Load("Textures/Ingame/vong" + (i + 1)) as Texture2D;
		}
		yield return new WaitForEndOfFrame();
		numberHighlightTex = Resources.Load("Textures/Ingame/haoquangpopup") as Texture2D;
		
		// Group for target missle indicator
		beingTargetedWhiteFrameTex = Resources.Load("Textures/Ingame/taget_white") as Texture2D;
		yield return new WaitForEndOfFrame();
		beingTargetedRedFrameTex = Resources.Load("Textures/Ingame/taget_red") as Texture2D;
		yield return new WaitForEndOfFrame();
		beingTargetedRightArrowTex = Resources.Load("Textures/Ingame/taget_arrol_r") as Texture2D;
		yield return new WaitForEndOfFrame();
		beingTargetedLeftArrowTex = Resources.Load("Textures/Ingame/taget_arrol_l") as Texture2D;
		
		// Group for no button
		yield return new WaitForEndOfFrame();
		hpBarBgNoButtonTex = Resources.Load("Textures/Ingame/bloodbar01") as Texture2D;
		hpBarNoButtonTex = Resources.Load("Textures/Ingame/bloodbar02") as Texture2D;
		
		dpadBrakeLeftTex = Resources.Load("Textures/Ingame/phanh_L") as Texture2D;
		dpadBrakeRightTex = Resources.Load("Textures/Ingame/phanh_R") as Texture2D;
		
		dpadLeftBGTex = Resources.Load("Textures/Ingame/dkhien_L") as Texture2D;
		dpadRightBGTex = Resources.Load("Textures/Ingame/dkhien_R") as Texture2D;
		
		// load image control types
		yield return new WaitForEndOfFrame();
		// The order here fixes the control type index: 0 for Control-Buttons, 1 for Control-Tilt,
		// 2 for Control-LR.
		typeControllerTexs[0] = Resources.Load("Textures/MainMenu/box/Control-Buttons") as Texture2D;
		typeControllerTexs[1] = Resources.Load("Textures/MainMenu/box/Control-Tilt") as Texture2D;
		typeControllerTexs[2] = Resources.Load("Textures/MainMenu/box/Control-LR") as Texture2D;
		yield return new WaitForEndOfFrame();
		typeControllerHighlightTexs[0] = Resources.Load("Textures/MainMenu/box/Control-Buttons_highlight") as Texture2D;
		typeControllerHighlightTexs[1] = Resources.Load("Textures/MainMenu/box/Control-Tilt_highlight") as Texture2D;
		typeControllerHighlightTexs[2] = Resources.Load("Textures/MainMenu/box/Control-LR_highlight") as Texture2D;
		
    	//get image star empty
    	yield return new WaitForEndOfFrame();
    	// Unlit and lit star images used by DrawShowStar.
    	starEmptyTex = Resources.Load ("Textures/GUI/Gif/Star/1") as Texture2D;
    	starHighlightTex = Resources.Load ("Textures/GUI/Gif/Star/15") as Texture2D;
    	
    	//get image al size
    	yield return new WaitForEndOfFrame();
    	bgStarTex = Resources.Load ("Textures/Ingame/ranking_medal") as Texture2D;
    	
    	//get image al size
    	rowMatchBG = Resources.Load ("Textures/mpBorder") as Texture2D;
    	goldIconTex = Resources.Load ("Textures/gold") as Texture2D;
    	
    	yield return new WaitForEndOfFrame();
    	fbBGBtnTex = Resources.Load("Textures/Facebook_Button") as Texture2D;
	}
	
	/// <summary>
	/// init rects of data
	/// <para>param typeControler - if is 2, control without button, if is different, is control with button</para>
	/// </summary>
	public void InitRects(int typeControler)
	{
		// Lays out every screen rect from Screen.width and Screen.height. It runs from Start and
		// again after Save in the option menu, so the values follow the current resolution and
		// control type. Order matters because later rects are built from earlier ones; for
		// example, the health bars use skillGroupRect and skillGaugeRect from the chosen layout.
		fullScreenRect = new Rect(
			0f, 
			0f, 
			Screen.width, 
			Screen.height);
			
		// Example at 1280 x 720: the side is 180, the rect sits at x 550 and y 180, and its bottom
		// edge lies on the screen's centre line.
		float countingRectRatio = (float)Screen.height / 4f;
		countingRect = new Rect(
			(float)Screen.width / 2f - countingRectRatio / 2f,
			(float)Screen.height / 2f - countingRectRatio, 
			countingRectRatio, 
			countingRectRatio);
		
		//#################################
		//BEGIN : Top bar
		//#################################

		
		#region Mana bar
		
		// Back layer
		manaBarBackRect = new Rect(
			Screen.width * 0.54f,
			Screen.height * 0.04f,
			Screen.width * 0.42f,
			Screen.height * 0.07f);
		// Front layer
		manaBarFrontRect = new Rect(
			Screen.width * 0.545f,
			Screen.height * 0.047f,
			0f,
			Screen.height * 0.05f);
		// Max bar width
		fullManaBarWidth = Screen.width * 0.41f;
		#endregion Mana bar
		
		#region Nitro bars
		// A standing slot is 8.5% of the screen height, which is 61.2 px at 720 px.
		float hpBarSize = Screen.height * 0.085f;
		
		float hpBarWidth = hpBarSize;
		float hpBarHeight = hpBarSize;
		
		rankRect = new Rect(
			Screen.width * 0.02f,
			Screen.height * 0.3f, 
			hpBarWidth,
			hpBarHeight);

		// Five standing slots stacked from rankRect downward with no gap. Each label sits to the
		// right of its image, lowered by an eighth of the slot height.
		for(int i = 0; i < imageStandingRects.Length; i++)
		{
			imageStandingRects[i] = new Rect(rankRect.x,
			                                 rankRect.y + rankRect.height * i,
			                                 rankRect.width,
			                                 rankRect.height);
			
			labelStandingRects[i] = new Rect(imageStandingRects[i].x + imageStandingRects[i].width,
			                                 imageStandingRects[i].y + imageStandingRects[i].height / 8f,
			                                 rankRect.width,
			                                 rankRect.height);
		}
		
		// Screens 600 px wide or less move the lap label further right, from 27% to 30% of the
		// width.
		if (Screen.width > 600)
		{
			lapLabelRect = new Rect(
				Screen.width * 0.27f,
				Screen.height * 0.02f,
				Screen.width * 0.05f,
				Screen.height * 0.07f
				);
		}
		else
		{
			lapLabelRect = new Rect(
				Screen.width * 0.3f,
				Screen.height * 0.02f,
				Screen.width * 0.05f,
				Screen.height * 0.07f
				);
		}

		#endregion Nitro bars

		//#################################
		//END : Top bar
		//#################################


		#region Result Match
		float widthResultRect = Screen.width * 0.05f;

		// The board keeps the 2:1 shape of a 1024 x 512 texture at 70% of the screen width. At
		// 1280 x 720 it is 896 x 448, centred at x 192, y 136.
		float widthResultTex = Screen.width * 0.7f;
		float heightResultTex = widthResultTex * 512f / 1024f;

		resultMatchTexRect = new Rect((Screen.width - widthResultTex) / 2f, (Screen.height - heightResultTex)/ 2f, widthResultTex, heightResultTex);

        resultMatchRect = new Rect(resultMatchTexRect.x,resultMatchTexRect.y,resultMatchTexRect.width,resultMatchTexRect.height * 1.2f);// 1.2f is height of button "NEXT"

        // Row offsets are fractions of the board height. With a 448 px board, result rows start
        // 123.2 px down and step 40.32 + 8.96 = 49.28 px.
        float rowBGPosY = resultMatchTexRect.height * 0.275f;
        float rowBGMarginTop = resultMatchTexRect.height * 0.02f;
        float rowBGWidth = resultMatchTexRect.width * 0.83f;
        float rowBGHeight = resultMatchTexRect.height * 0.09f;
        float rowMatchBGPosY = resultMatchTexRect.height * 0.255f;
        float rowGrandBGHeight = resultMatchTexRect.height * 0.0425f;
        float rowMatchBGWidth = resultMatchTexRect.width * 0.89f;
        float grandRowBGHeight = resultMatchTexRect.height * 0.1f;
        // Result rows start at the board's left plus 10% of its width. Grand prix rows use their
        // own start (25.5%), a 10% height and a 4.25% gap.
        for (int i = 0; i < rowMatchBGRect.Length; i++)
        {
            rowMatchBGRect[i] = new Rect(resultMatchTexRect.x + resultMatchTexRect.width * 0.1f, resultMatchTexRect.y + rowBGPosY + rowBGHeight * i + rowBGMarginTop * i, rowBGWidth, rowBGHeight);
            rowMatchGrandPrixRect[i] = new Rect(resultMatchTexRect.x + resultMatchTexRect.width * 0.065f, resultMatchTexRect.y + rowMatchBGPosY + grandRowBGHeight * i + rowGrandBGHeight * i, rowMatchBGWidth, grandRowBGHeight);
        }

        // Gold icons are squares as tall as a result row, placed 60% of the row width in and
        // centred vertically on rows 0 to 2.
        float goldBarRectHeight = rowMatchBGRect[0].height;
        float goldBarRectWidth = goldBarRectHeight;
        float goldPosX = rowMatchBGRect[0].width * 0.6f;

        for (int i = 0; i < goldPosRect.Length; i++)
        {
            goldPosRect[i] = new Rect(
                rowMatchBGRect[i].x + goldPosX,
                rowMatchBGRect[i].center.y - goldBarRectHeight / 2f,
                goldBarRectWidth,
                goldBarRectHeight);
        }
		#endregion Result Match

		#region Set data for area different in size
		// The no-button layout (type 2) is used only when GameManager.CurrentVersion is above 102;
		// every other case gets the button layout. Each branch also sets the follow camera's
		// distance, to 5 here and 4 otherwise.
		if(typeControler == 2 && GameManager.CurrentVersion > 102)
		{
			useMainSkillWidth = Screen.width * 0.1f;
			modifierWidth = Screen.width * 0.07f;
			CameraControl.SmoothFollowScript.distance = 5f;
			
			// The main skill button sits just right of centre at the bottom. At 1280 px its width
			// is 128 and x = 640 + 64 = 704.
			useMainSkillRect = new Rect(
				Screen.width / 2f + useMainSkillWidth / 2f,
				Screen.height - useMainSkillWidth * 11f / 12f,
				useMainSkillWidth,
				useMainSkillWidth);
			
			// skill Group
			#region Position : rect contain image skill
			skillGroupRect = new Rect(
                Screen.width / 2f - useMainSkillWidth * 2f / 2f, // 2.0 - relationship with width of skillGroupRect
				Screen.height - useMainSkillWidth * 1.25f,// 1.25f - relationship with height of skillGroupRect
				useMainSkillWidth * 1.9f,
				useMainSkillWidth * 1.2f);
			#endregion Position : rect contain image skill
			
			#region Position : rect contain skill gauge
			skillGaugeRect = new Rect(
				Screen.width / 2f - Screen.width * 0.24f / 2f,
				Screen.height - Screen.width * 0.0859f,
				Screen.width * 0.23f,
				Screen.width * 0.0859f);
			#endregion Position : rect contain skill gauge
			
			// Steering zones cover the outer 40% on each side and the top 80% of the screen,
			// leaving the bottom strip for the skill controls.
			dPadLeftRect = new Rect(
				Screen.width * 0f,
				Screen.height * 0f,
				Screen.width * 0.4f,
				Screen.height * 0.8f);
				
			dPadRightRect = new Rect(
				Screen.width * 0.6f,
				Screen.height * 0f,
				Screen.width * 0.4f,
				Screen.height * 0.8f);
				
			// The modifier buttons fan out to the left of the main skill button, each rising a
			// little above the one before. All their y values are measured from dropSkillRect.
			dropSkillRect = new Rect(
				useMainSkillRect.x - modifierWidth * 2.75f,
				useMainSkillRect.y - (modifierWidth / 5f),
				modifierWidth, 
				modifierWidth);
			
			homingSkillRect = new Rect(
				dropSkillRect.x + (modifierWidth), 
				dropSkillRect.y - modifierWidth / 2.15f, 
				modifierWidth, 
				modifierWidth); 
			
			globalSkillRect = new Rect(
				homingSkillRect.x + modifierWidth * 1.05f,
				dropSkillRect.y - modifierWidth / 1.9f,
				modifierWidth,
				modifierWidth);
			
			// Height keeps a 170:182 width-to-height ratio. The nitro button here is that shape
			// scaled by 1.3 and placed three modifier widths right of the global modifier.
			float height = modifierWidth * 182f / 170f;
			
			nitroSkillRect = new Rect(
				globalSkillRect.x + modifierWidth * 3f,
				globalSkillRect.y + modifierWidth * 0.6f,
				modifierWidth * 1.3f,
				height * 1.3f
			);
			
			// Steering backgrounds start 30% down on each side, as squares of 15% width.
			// UpdateLRRect later recentres them on taps.
			dPadLeftBGRect = new Rect(0f + Screen.width * 0.03f,
				Screen.height * 0.3f,
				Screen.width * 0.15f,
				Screen.width * 0.15f
			);
			
			dPadRightBGRect = new Rect(
				Screen.width * 0.82f,
				Screen.height * 0.30f,
				Screen.width * 0.15f,
				Screen.width * 0.15f
			);
			
			// In this layout the reflect icon sits at a quarter of the free width. The button
			// layout below centres it at half.
			reflectShieldRect = new Rect((Screen.width - widthResultRect) / 4f,
				Screen.height - widthResultRect * 1.2f,
				widthResultRect,
				widthResultRect
			);
		}
		else
		{
			useMainSkillWidth = Screen.width * 0.15f;
			modifierWidth = Screen.width * 0.1f;
			
			CameraControl.SmoothFollowScript.distance = 4f;
			
			// The button layout puts the main skill button in the bottom-right corner. At 1280 x
			// 720 its width is 192, so x = 1280 - 160 - 64 = 1056 and y = 720 - 208 = 512.
			useMainSkillRect = new Rect(
				Screen.width - useMainSkillWidth * 5f / 6f - Screen.width * 0.05f,
				Screen.height - useMainSkillWidth * 13f / 12f,
				useMainSkillWidth,
				useMainSkillWidth);
			
			// skill Group

			#region Position : rect contain image skill
			skillGroupRect = new Rect(
				Screen.width - useMainSkillWidth * 2f,
				Screen.height - useMainSkillWidth * 1.25f,
				useMainSkillWidth * 1.9f,
				useMainSkillWidth * 1.2f);
			#endregion Position : rect contain image skill
			
			#region Position : rect contain skill gauge
			skillGaugeRect = new Rect(
				Screen.width - Screen.width * 0.18f,
				Screen.height - Screen.width * 0.172f, 
				Screen.width * 0.16f,
				Screen.width * 0.152f);
			#endregion Position : rect contain skill gauge
			
			// Steering zones are two side-by-side boxes at the bottom left, each 18% of the width
			// wide and 15% of the width tall.
			dPadLeftRect = new Rect(
				Screen.width * 0f,
				Screen.height - Screen.width * 0.15f, 
				Screen.width * 0.18f,
				Screen.width * 0.15f
			);
			
			dPadRightRect = new Rect(
				Screen.width * 0.18f,
				Screen.height - Screen.width * 0.15f, 
				Screen.width * 0.18f,
				Screen.width * 0.15f
			);
				
			// Position contain : - modifier , 2 arrow button
			dropSkillRect = new Rect(
				useMainSkillRect.x - modifierWidth * 1.2f,
                skillGroupRect.y - modifierWidth / 4f,
				modifierWidth,
				modifierWidth
			);
			
			homingSkillRect = new Rect(
				dropSkillRect.x + modifierWidth * 0.9f,
				dropSkillRect.y - modifierWidth / 2.7f, 
				modifierWidth,
				modifierWidth
			); 
			
			globalSkillRect = new Rect(
				homingSkillRect.x + modifierWidth,
				dropSkillRect.y - modifierWidth / 3f,
				modifierWidth,
				modifierWidth
			);
			
			float height = modifierWidth * 182f / 170f;
			
			// Nitro sits directly above the global modifier, two modifier widths higher.
			nitroSkillRect = new Rect(
				globalSkillRect.x, // this relationship with drop, homing, global skill
				globalSkillRect.y - modifierWidth * 2f,
				modifierWidth,// width
				height// heigth
			);
			
			reflectShieldRect = new Rect(
				(Screen.width - widthResultRect) / 2f,
				Screen.height - widthResultRect * 1.2f,
				widthResultRect,
				widthResultRect
			);

		}
		#endregion Set data for area different in size


		#region Hp bar rect
		// The health bar grid unit is 1% of the gauge height. Bars are 20 x 12 units and start 20
		// units right of and 58 units below skillGroupRect's corner. Each next bar is 16 units
		// further right, so neighbours overlap by 4 units.
		float widthStepSkillRect = skillGaugeRect.height * 0.01f;
		
		// The global shield shares the reflect shield's position. This copy is taken after the
		// branch has set reflectShieldRect.
		globalShieldRect = reflectShieldRect;
		
		hpBarsRects = new Rect [5];
        float firstXHpBarRect = skillGroupRect.x + 20 * widthStepSkillRect;
        float firstYHpBarRect = skillGroupRect.y + 58 * widthStepSkillRect;
        float hpBarRectWidth = 20 * widthStepSkillRect;
        float hpBarRectHeight = 12 * widthStepSkillRect;
        float distanceBetweenHpBar = -4 * widthStepSkillRect;
		for (int i = 0; i < hpBarsRects.Length; i++)
		{
            hpBarsRects[i] = new Rect(firstXHpBarRect + i * (hpBarRectWidth + distanceBetweenHpBar), firstYHpBarRect, hpBarRectWidth, hpBarRectHeight);
		}
		#endregion Hp bar rect

		#region other
		// Button-layout d-pad image spanning both steering boxes (2 x 18% = 36% of the width).
		dpadImageRect = new Rect(
			Screen.width * 0f,
			Screen.height - Screen.width * 0.15f,
			Screen.width * 0.36f,
			Screen.width * 0.15f);

		// Brake touch areas sit at both bottom corners. Each background rect matches its touch
		// rect, except the right background, which is 1% of the width further right.
		dPadBrakeLeftRect = new Rect(
			Screen.width * 0.01f,
			Screen.height - Screen.width * 0.123f,
			Screen.width * 0.1f,
			Screen.width * 0.123f
		);
		
		dPadBrakeRightRect = new Rect(
			Screen.width - Screen.width * 0.12f,
			Screen.height - Screen.width * 0.123f,
			Screen.width * 0.1f,
			Screen.width * 0.123f
		);
		
		dPadBrakeBGLeftRect = new Rect(
			Screen.width * 0.01f,
			Screen.height - Screen.width * 0.123f,
			Screen.width * 0.1f,
			Screen.width * 0.123f
		);
		
		dPadBrakeBGRightRect = new Rect(
			Screen.width - Screen.width * 0.11f,
			Screen.height - Screen.width * 0.123f,
			Screen.width * 0.1f,
			Screen.width * 0.123f
		);
		
		dpadGaugeLeftRect = new Rect(
			Screen.width * 0.003f,
			Screen.height - Screen.width * 0.144f,
			Screen.width * 0.125f,
			Screen.width * 0.134f
		); 
		
		dpadGaugeRightRect = new Rect(
			Screen.width * 0.22f,
			Screen.height - Screen.width * 0.144f,
			Screen.width * 0.125f,
			Screen.width * 0.134f
		); 
		
		// The dodge warning keeps a 336:152 shape at 30% of the screen width and sits 1.2 of its
		// heights from the top: 384 x 173.7 at x 448 on a 1280 px screen. The left and right
		// halves split it at the screen centre.
		float widthAmmoRect = Screen.width * 0.3f;
		float heightAmmoRect = widthAmmoRect * 152f/ 336f;
		
		dodgeAmmoRect = new Rect(Screen.width * 0.5f - widthAmmoRect / 2f, heightAmmoRect * 1.2f, widthAmmoRect, heightAmmoRect);
		dodgeAmmoLeft = new Rect(Screen.width * 0.5f - widthAmmoRect / 2f ,heightAmmoRect * 1.2f, widthAmmoRect / 2f, heightAmmoRect);
		dodgeAmmoRight =  new Rect(Screen.width * 0.5f  ,heightAmmoRect * 1.2f, widthAmmoRect / 2f, heightAmmoRect);
		
		// Resting position kept for LaunchDodge to restore after a slide.
		oldDodgeAmmoRect = dodgeAmmoRect;
		
		// Pause and reset buttons are squares 10% of the width wide in the top-right corner, with
		// reset just left of pause.
		pauseButtonRect = new Rect(
			Screen.width * 0.9f, 
			0f,
			Screen.width * 0.1f,
			Screen.width * 0.1f);
			
		resetButtonRect = new Rect(
			Screen.width * 0.8f,
			0f, 
			Screen.width * 0.1f, 
			Screen.width * 0.1f);
		#endregion other

		#region GUIBox
		// Square pause menu 55% of the width wide, centred on screen.
		float widthPauseMenu = Screen.width * 0.55f;
		float heightPauseMenu = widthPauseMenu;
		pauseMenuRect = new Rect(
			(Screen.width - widthPauseMenu) / 2f, 
			(Screen.height - heightPauseMenu) / 2f,
			widthPauseMenu, 
			heightPauseMenu
		);
		
		// Option box with a 2:1 shape at 70% of the width, centred on screen.
		float widthOptionMenu = Screen.width * 0.7f;
		float heightOptionMenu = widthOptionMenu / 2f;
		optionMenuRect = new Rect(
			(Screen.width - widthOptionMenu) / 2f, 
			(Screen.height - heightOptionMenu) / 2f,
			widthOptionMenu, 
			heightOptionMenu
		);
		
		// The four pause buttons keep a 267:69 shape at 15% of the menu height. They stack without
		// gaps, starting 10% below the menu's top.
		float buttonHeight = heightPauseMenu * 0.15f;
		float buttonWidth = buttonHeight * 267f / 69f;
		resumeButtonRect = new Rect(
			pauseMenuRect.x + (pauseMenuRect.width - buttonWidth) / 2f,
			pauseMenuRect.y + pauseMenuRect.height * 0.1f,
			buttonWidth,
			buttonHeight);
		optionButtonRect = new Rect(
			resumeButtonRect.x,
			resumeButtonRect.y + buttonHeight, 
			buttonWidth,
			buttonHeight);
		restartButtonRect = new Rect(
			optionButtonRect.x,
			optionButtonRect.y + buttonHeight, 
			buttonWidth,
			buttonHeight);
		quitButtonRect = new Rect(
			restartButtonRect.x,
			restartButtonRect.y + buttonHeight,
			buttonWidth,
			buttonHeight);
			
		// Yes and No sit side by side at a third of the screen height. Each is 20% of the width
		// wide and 10% of the width tall.
		yesButtonRect = new Rect(
			Screen.width * 0.2f, 
			Screen.height / 3,
			Screen.width * 0.2f,
			Screen.width * 0.1f
		);
		
		noButtonRect = new Rect(
			Screen.width * 0.6f,
			Screen.height / 3,
			Screen.width * 0.2f,
			Screen.width * 0.1f
		);
		
		// Slider labels sit 20% into the option box, with the SFX row two label heights below BGM.
		// Each slider starts 15% of the box width after its label.
		bgmLabelRect = new Rect(
			optionMenuRect.x + optionMenuRect.width * 0.2f,
			optionMenuRect.y + optionMenuRect.height * 0.15f,
			widthOptionMenu * 0.1f,
			heightOptionMenu * 0.08f
		);
		
		sfxLabelRect = new Rect(
			optionMenuRect.x + optionMenuRect.width * 0.2f,
			optionMenuRect.y + optionMenuRect.height * 0.15f + bgmLabelRect.height * 2f,
			widthOptionMenu * 0.1f,
			heightOptionMenu * 0.08f
		);
		
		bgmBarRect = new Rect(
			bgmLabelRect.x + optionMenuRect.width * 0.15f,
			bgmLabelRect.y,
			widthOptionMenu * 0.5f,
			heightOptionMenu * 0.08f
		);
		
		sfxBarRect = new Rect(
			sfxLabelRect.x + optionMenuRect.width * 0.15f,
			sfxLabelRect.y,
			widthOptionMenu * 0.5f,
			heightOptionMenu * 0.08f
		);
		
		// The three control choices share a 157:217 shape at 13% of the box width. The buttons
		// choice is centred on 51% of the box width, with tilt on its left and no-button on its
		// right, each separated by a 2% margin.
		float tiltControlOptionWidth = widthOptionMenu * 0.13f;
		float tiltControlOptionHeight = tiltControlOptionWidth * 217f/ 157f;

		float margin = widthOptionMenu * 0.02f;
 
		tiltControlOptionRect = new Rect(
			optionMenuRect.x + widthOptionMenu * 0.51f - tiltControlOptionWidth * 1.5f - margin,
			optionMenuRect.y + heightOptionMenu * 0.45f,
			tiltControlOptionWidth,
			tiltControlOptionHeight
		);

		buttonControlOptionRect = new Rect(
			optionMenuRect.x + widthOptionMenu * 0.51f - tiltControlOptionWidth * 1.0f + tiltControlOptionWidth * 0.5f,
			tiltControlOptionRect.y,
			tiltControlOptionWidth,
			tiltControlOptionHeight
		);

		noButtonControlOptionRect = new Rect(
			optionMenuRect.x + widthOptionMenu * 0.51f - tiltControlOptionWidth * 0.5f + tiltControlOptionWidth + margin,
			tiltControlOptionRect.y,
			tiltControlOptionWidth,
			tiltControlOptionHeight
		);

		// Save and Cancel start at 95% of the box height, so they hang mostly below it. Each keeps
		// a 178:69 shape, and their text rects are inset by 10% of the width and 20% of the
		// height.
		saveOptionButtonRect = new Rect(
			optionMenuRect.x + widthOptionMenu * 0.1f,
			optionMenuRect.y + heightOptionMenu * 0.95f,
			widthOptionMenu * 0.3f,
			widthOptionMenu * 0.3f * 69f / 178f
		);
		
		cancelOptionButtonRect = new Rect(
			optionMenuRect.x + widthOptionMenu * 0.6f,
			saveOptionButtonRect.y,
			widthOptionMenu * 0.3f,
			widthOptionMenu * 0.3f * 69f / 178f
		);
		
		saveOptionButtonTextRect = new Rect(
			saveOptionButtonRect.x + saveOptionButtonRect.width * 0.1f,
			saveOptionButtonRect.y + saveOptionButtonRect.height * 0.2f,
			saveOptionButtonRect.width * 0.8f,
			saveOptionButtonRect.height * 0.6f
		);
		
		cancelOptionButtonTextRect = new Rect(
			cancelOptionButtonRect.x + cancelOptionButtonRect.width * 0.1f,
			cancelOptionButtonRect.y + cancelOptionButtonRect.height * 0.2f,
			cancelOptionButtonRect.width * 0.8f,
			cancelOptionButtonRect.height * 0.6f
		);
		
		// The wrong-way sign has a 318:134 shape at 40% of the width. It starts at 30% of the
		// width, which centres it horizontally, and is centred vertically too.
		float wrongWayWidth = Screen.width * 0.4f;
		float wrongWayHeight = wrongWayWidth * 134f / 318f;
		// Position of wrong way
		wrongWayRect = new Rect(
			Screen.width * 0.3f,
			Screen.height * 0.5f - wrongWayHeight / 2f,
			wrongWayWidth,
			wrongWayHeight
		);
		
		// Notification band across the middle 60% of the width, 15% down from the top.
		notificationRect = new Rect (
			Screen.width * 0.2f,
			Screen.height * 0.15f,
			Screen.width * 0.6f,
			Screen.height * 0.1f
		);
		
		timeRect = new Rect(
			Screen.width * 0.45f,
			0f,
			Screen.width * 0.1f,
			Screen.height * 0.1f);

		// Frame for backCameraBGTex, centred horizontally, with its bottom edge at 20% of the
		// screen height.
		float widthBackCameraBGRect = Screen.width * 0.2f;
		float heightBackCameraBGRect = Screen.height * 0.145f;
		backCameraBGRect = new Rect(
			Screen.width * 0.5f - widthBackCameraBGRect / 2f,
			Screen.height * 0.2f - heightBackCameraBGRect,
			widthBackCameraBGRect,
			heightBackCameraBGRect
		);
		
		// Tutorial background with a 2:1 shape at 90% of the width, centred. The page image inside
		// takes 67% of its width and 83.4% of its height.
		float tutorialWidth = Screen.width * 0.9f;
		float tutorialHeight = tutorialWidth / 2f;
		
		tutorialBGRect = new Rect(
			Screen.width * 0.5f - tutorialWidth / 2f,
			Screen.height * 0.5f - tutorialHeight / 2f,
			tutorialWidth,
			tutorialHeight
		);
		
		float tutorialSizeWidth = tutorialWidth * 0.67f;
		float tutorialSizeHeight = tutorialHeight * 0.834f;
		
		tutorialRect = new Rect(
			Screen.width * 0.5f - tutorialSizeWidth / 2f,
			Screen.height * 0.5f - tutorialSizeHeight / 2f,
			tutorialSizeWidth,
			tutorialSizeHeight
		);
		
		// Tutorial buttons are squares Screen.height / 10 wide. Skip is four buttons wide in the
		// middle, and Prev and Next flank it with a quarter-button gap on each side.
		float widthButton = Screen.height * 0.1f;
		float widthDeltaButton = widthButton / 4f;
		float heightButton = widthButton;
		tutorialPrevRect = new Rect(
			Screen.width * 0.5f - widthButton * 3 - widthDeltaButton,
			Screen.height - widthButton * 1.3f,
			widthButton,
			heightButton
		);
		
		tutorialSkipRect = new Rect(
			Screen.width * 0.5f - widthButton * 2f,
			Screen.height - widthButton * 1.3f,
			widthButton * 4f,
			heightButton
		);
		
		tutorialNextRect = new Rect(
			Screen.width * 0.5f + widthButton * 2f + widthDeltaButton,
			Screen.height - widthButton * 1.3f,
			widthButton,
			heightButton
		);

		// The final-lap banner has a 2:1 shape whose short side is 0.4 x Screen.height;
		// widthFinalLap serves as its height and heightFinalLap as its width. It is centred on the
		// point at half the width and 40% of the height.
		float widthFinalLap = Screen.height * 0.4f;
		float heightFinalLap = widthFinalLap * 2f;
		float widthNumberLap = widthFinalLap * 191f / 200f;

		finalLapRect = new Rect(
			Screen.width / 2f - heightFinalLap / 2f,
			Screen.height * 0.4f - widthFinalLap / 2f,
			heightFinalLap,
			widthFinalLap
		);

		// The rank image keeps a 191:200 shape and sits below the banner's centre. The min copy is
		// the resting size, and the max is twice as large around the same centre.
		numberRankRect = new Rect(
			Screen.width / 2f - widthNumberLap / 2f,
			Screen.height  * 0.4f + widthFinalLap / 3f,
			widthNumberLap,
			widthFinalLap
		);
		numberRankMinRect = numberRankRect;

		float widthMaxNumberLap = widthFinalLap * 2f;
		float widthMaxNumberLap2 = widthMaxNumberLap * 191f / 200f;

		numberRankMaxRect = new Rect(
			numberRankRect.center.x - widthMaxNumberLap2 / 2f,
			numberRankRect.center.y - widthMaxNumberLap / 2f,
			widthMaxNumberLap2,
			widthMaxNumberLap
		);
		
		// The glow is a square half the screen height wide, centred on the rank image. Its max
		// rect doubles that size around the same centre.
		float widthCurDrawrect = Screen.height * 0.5f;

		highlightCuDrawrect = new Rect(
			Screen.width / 2f - widthCurDrawrect / 2f,
			numberRankRect.center.y - widthCurDrawrect / 2f,
			widthCurDrawrect,
			widthCurDrawrect
		);
		highlightCuDrawMinRect = highlightCuDrawrect;

		float widthMaxHighlighCurrect = widthCurDrawrect * 2f;

		highlightCuDrawMaxRect = new Rect(
			highlightCuDrawrect.center.x - widthMaxHighlighCurrect / 2f,
			highlightCuDrawrect.center.y - widthMaxHighlighCurrect / 2f,
			widthMaxHighlighCurrect,
			widthMaxHighlighCurrect
		);

		// Missile warning frame: a square 20% of the screen height wide, centred horizontally and
		// starting 70% down.
		float widthTargetMisslefream = Screen.height * 0.2f;
		// show frame target missle of indicator
		beingTargetedFrameRect = new Rect(
			(Screen.width - widthTargetMisslefream) / 2f,
			Screen.height * 0.7f,
			widthTargetMisslefream,
			widthTargetMisslefream
		);

		// Arrows are half the frame's size and are vertically centred on it.
		float widthArowTargetMissle = widthTargetMisslefream / 2f;

		float yPosArowTargetMissle = beingTargetedFrameRect.y + (widthTargetMisslefream - widthArowTargetMissle) / 2f;

		// left target arrow start
		leftTargetArrowNearRect = new Rect(
			Screen.width / 2 - widthArowTargetMissle,
			yPosArowTargetMissle,
			widthArowTargetMissle,
			widthArowTargetMissle
		);
		
		// right target arrow start
		rightTargetArrowNearRect = new Rect(
			Screen.width / 2,
			yPosArowTargetMissle,
			widthArowTargetMissle,
			widthArowTargetMissle
		);
		
		// Far arrows sit 20% of the screen height further out than the near ones.
		float distanceArrowTargetMissle = Screen.height * 0.2f;

		// left target arrow end
		leftTargetArrowFarRect = new Rect(
			leftTargetArrowNearRect.x - distanceArrowTargetMissle,
			leftTargetArrowNearRect.y,
			leftTargetArrowNearRect.width,
			leftTargetArrowNearRect.height
		);
		
		// right target arrow end
		rightTargetArrowFarRect = new Rect(
			rightTargetArrowNearRect.x + distanceArrowTargetMissle,
			rightTargetArrowNearRect.y,
			rightTargetArrowNearRect.width,
			rightTargetArrowNearRect.height
		);

		// step text move forward
		testFordAdd = new Rect(
			Screen.width * 0.3f,
			Screen.height * 0.01f,
			Screen.width * 0.2f,
			Screen.height * 0.1f
		);

		// step text move backward
		testFordSub = new Rect(
			Screen.width * 0.01f,
			Screen.height * 0.01f,
			Screen.width * 0.2f,
			Screen.height * 0.1f
		);

		// label
		testFordLabel = new Rect(
			Screen.width * 0.6f,
			Screen.height * 0.01f,
			Screen.width * 0.2f,
			Screen.height * 0.1f
		);
		
		testTypeControl = new Rect(
			Screen.width * 0.3f,
			Screen.height * 0.1f,
			Screen.width * 0.2f,
			Screen.height * 0.1f
		);
		
		testTypeControlLabel = new Rect(
			Screen.width * 0.6f,
			Screen.height * 0.1f,
			Screen.width * 0.2f,
			Screen.height * 0.1f
		);
		#endregion GUIBox

		#region hpbar,  controls and lotto modifier
		// The no-button health bar is twice the clock width with a 332:46 shape, placed under the
		// clock. The fill starts 10% in and is 80% wide at full health, which is MaxHpBarWidth.
		float widthhpBarNoButton = timeRect.width * 2f;
		float heighthpBarNoButton = widthhpBarNoButton * 46f / 332f;
		
		MaxHpBarWidth =  widthhpBarNoButton * 0.8f;
		
		hpBarBgNoButtonRect = new Rect(
			timeRect.x - widthhpBarNoButton * 0.05f,
			timeRect.y + timeRect.height / 1.4f,
			widthhpBarNoButton,
			heighthpBarNoButton
		);
		
		hpBarNoButtonRect = new Rect(
			hpBarBgNoButtonRect.x + widthhpBarNoButton * 0.1f,
			hpBarBgNoButtonRect.y + heighthpBarNoButton / 4f,
			widthhpBarNoButton * 0.8f,
			heighthpBarNoButton * 0.4f
		);
		
		// The lotto box is a square 10% of the screen height wide, centred under the health bar,
		// on a background twice as wide.
		float widthLottoCurSkillRect = Screen.height * 0.1f;
		
		float widthLottoCursBGSkillRect = widthLottoCurSkillRect * 2f;
		float heightLottoCurBGSkillRect = widthLottoCurSkillRect;

		lottoSkillRect = new Rect(
			hpBarBgNoButtonRect.x + hpBarBgNoButtonRect.width / 2f - widthLottoCurSkillRect / 2f,
			hpBarBgNoButtonRect.y + hpBarBgNoButtonRect.height * 1.2f,
			widthLottoCurSkillRect,
			widthLottoCurSkillRect
		);
		
		bgLottoSkillRect = new Rect(
			lottoSkillRect.x - (widthLottoCursBGSkillRect - widthLottoCurSkillRect) / 2f,
			lottoSkillRect.y,
			widthLottoCursBGSkillRect,
			heightLottoCurBGSkillRect
		); 
		#endregion hpbar,  controls and lotto modifier

		#region Star
		//star
		float widthStartRect = Screen.width * 0.18f;
		
		// Four resting star rects, each 18% of the screen width, around the centre. The outer two
		// sit higher than the inner two.
		starStartRect[0] = new Rect((Screen.width / 2f - widthStartRect * 1.3f), (Screen.height / 2f - widthStartRect / 2.235f), widthStartRect, widthStartRect);
		starStartRect[1] = new Rect((Screen.width / 2f - widthStartRect *0.7925f ), (Screen.height / 2f - widthStartRect / 2.85f), widthStartRect, widthStartRect);
		starStartRect[2] = new Rect((Screen.width / 2f - widthStartRect * 0.2025f), (Screen.height / 2f - widthStartRect / 2.85f), widthStartRect, widthStartRect);
		starStartRect[3] = new Rect((Screen.width / 2f + widthStartRect * 0.1f * 3f), (Screen.height / 2f - widthStartRect / 2.235f), widthStartRect, widthStartRect);
		
		// Medal board at 50% of the width with a 554:483 shape, centred on screen.
		float widthBgStarRect = Screen.width * 0.1f * 5f;
		float heightBgStarRect = widthBgStarRect * 483f / 554f;
		
		bgStarRect = new Rect(Screen.width / 2f - widthBgStarRect / 2f , (Screen.height / 2f - heightBgStarRect / 2f), widthBgStarRect, heightBgStarRect);
		
		// Resting copies used by ResizeStar. Rect is a struct, so these keep their values when
		// starStartRect changes.
		starStartMinRect[0] = starStartRect[0];
		starStartMinRect[1] = starStartRect[1];
		starStartMinRect[2] = starStartRect[2];
		starStartMinRect[3] = starStartRect[3];
		
		float widthStarDisplay = Screen.width * 0.2f;
		
		// Enlarged stars 20% of the screen width wide, each centred on its resting star.
		starStartMaxRect[0] = new Rect(starStartRect[0].center.x - widthStarDisplay / 2f, starStartRect[0].center.y - widthStarDisplay / 2f, widthStarDisplay, widthStarDisplay);
		starStartMaxRect[1] = new Rect(starStartRect[1].center.x - widthStarDisplay / 2f, starStartRect[1].center.y - widthStarDisplay / 2f, widthStarDisplay, widthStarDisplay);
		starStartMaxRect[2] = new Rect(starStartRect[2].center.x - widthStarDisplay / 2f, starStartRect[2].center.y - widthStarDisplay / 2f, widthStarDisplay, widthStarDisplay);
		starStartMaxRect[3] = new Rect(starStartRect[3].center.x - widthStarDisplay / 2f, starStartRect[3].center.y - widthStarDisplay / 2f, widthStarDisplay, widthStarDisplay);
		#endregion Star
		
		#region Rect for button
		// Login button centred on screen, Screen.height / 10 tall and 100/46 times that wide.
		float widthBGFacebookRect = Screen.height * 0.1f;
		float heightBGFacebookRect = widthBGFacebookRect * 100f / 46f;
		
		fbBGBtnRect = new Rect(
			Screen.width / 2f - heightBGFacebookRect / 2f,
			Screen.height / 2f - widthBGFacebookRect / 2f,
			heightBGFacebookRect,
			widthBGFacebookRect
			);
		#endregion Rect for button
		
		// Marks layout as done for WasInitRects.
		wasInitRects = true;
	}
	
	private void InitStyle()
	{
		// Styles fetched with GetStyle are the skin's own objects, so the font sizes set below
		// change them for every user of this skin. The slider styles and the two label styles are
		// wrapped in new GUIStyle and changed privately.
		rankTextStyle = skin.GetStyle("RankText");
		buttonResultStyle = skin.GetStyle("ButtonResult");
		buttonScoreStyle = skin.GetStyle("ButtonScore");
		resultMatchBoxStyle = skin.GetStyle("ResultMatchBox");
		resultMatchBoxPlayerStyle = skin.GetStyle("ResultMatchBoxPlayer");
		lapTextStyle = skin.GetStyle("LapText");
		timeTextStyle = skin.GetStyle("TimeText");
		timeText2Style = skin.GetStyle("TimeText2");
		horizontalSliderStyle = new GUIStyle(skin.horizontalSlider);
		horizontalSliderThumbStyle = new GUIStyle(skin.horizontalSliderThumb);
		saveCancelBtnStyle = new GUIStyle(skin.GetStyle("SaveCancelLabel"));
		optionLabelStyle = new GUIStyle(skin.GetStyle("OptionButtonLabel"));
		
		// Countdown label copied from GameManager.Skin's style, with its own text colour and a
		// font size two points above the source.
		countdownTimeLabelStyle= new GUIStyle(GameManager.Skin.GetStyle("MiddleLabelSmallBlue"));
		countdownTimeLabelStyle.normal.textColor = new Color(1f, 183f/255f,0);
		countdownTimeLabelStyle.fontSize += 2;
		
		// Screens up to 720 px wide get smaller fonts, smaller slider thumbs, less negative track
		// padding and smaller lap text sizes. Wider screens keep sizeLapText and sizeNumberText as
		// set in the Inspector.
		if(Screen.width <= 720)
		{
			buttonResultStyle.fontSize = 10;
			buttonResultStyle.margin = new RectOffset(0, 0, 10, 0);
			
			buttonScoreStyle.fontSize = 10;
			buttonScoreStyle.margin = new RectOffset(0, 0, 10, 0);
			
			resultMatchBoxStyle.fontSize = 8;
			resultMatchBoxPlayerStyle.fontSize = 8;
			
			timeTextStyle.fontSize = 12;
			timeText2Style.fontSize = 10;
			lapTextStyle.fontSize = 12;
			
			saveCancelBtnStyle.fontSize = 15;
			optionLabelStyle.fontSize = 15;
			
			rankTextStyle.fontSize = 10;
			
			horizontalSliderStyle.padding = new RectOffset(0, 0, -4, 0);
			
			horizontalSliderThumbStyle.fixedHeight = 30f;
			horizontalSliderThumbStyle.fixedWidth = 30f;
			
			sizeLapText = 10;
			sizeNumberText = 30;
		}
		else
		{
			buttonResultStyle.fontSize = 13;
			buttonResultStyle.margin = new RectOffset(0, 0, 10, 0);
			
			buttonScoreStyle.fontSize = 13;
			buttonScoreStyle.margin = new RectOffset(0, 0, 10, 0);
		
			resultMatchBoxStyle.fontSize = 11;
			resultMatchBoxPlayerStyle.fontSize = 11;
			
			timeTextStyle.fontSize = 22;
			timeText2Style.fontSize = 18;
			lapTextStyle.fontSize = 12;
			
			horizontalSliderStyle.padding = new RectOffset(0, 0, -8, 0);
			
			horizontalSliderThumbStyle.fixedHeight = 45f;
			horizontalSliderThumbStyle.fixedWidth = 45f;
			
			rankTextStyle.fontSize = 10;
		}
		
	}
	/// <summary>
	/// Top score entries, fetched once by DrawScoreDetail.
	/// </summary>
	List<object> highScoreEntry = new List<object>();
	
	/// <summary>
	/// Averages the per-frame rate over updateInterval seconds. For 30 frames of 1/60 s at
	/// timeScale 1, accum is 1800 and fps is 60. timeleft starts at 0, so the very first frame
	/// gives a one-frame sample. Each finished interval also adds to sampleCount and totalFPS.
	/// </summary>
	void CalculateFPS()
	{
		timeleft -= Time.deltaTime;
 
		accum += Time.timeScale / Time.deltaTime;
		++frames;
 
		if( timeleft <= 0.0 )
		{
			fps = accum / frames;
			sampleCount++;
			totalFPS += fps;
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
	}
	
	/// <summary>
	/// Per-frame timers: tutorial paging on the listed platforms, the start sequence, the missile
	/// frame flash, the star pulse and the frame rate sample.
	/// </summary>
	private void Update()
	{	
		if(Application.platform == RuntimePlatform.WindowsEditor
			|| Application.platform == RuntimePlatform.WindowsPlayer
			|| Application.platform == RuntimePlatform.WindowsWebPlayer
			|| Application.platform == RuntimePlatform.OSXWebPlayer
			|| Application.platform == RuntimePlatform.OSXEditor)
		{
			// While the help pages are shown on those platforms, the arrow keys page through them
			// and the rest of Update is skipped, so the start sequence and the other timers pause.
			if(hasDrawTutorial)
			{
				if(Input.GetKeyDown(KeyCode.LeftArrow))
				{
					CurTutorial--;
				}					
				if(Input.GetKeyDown(KeyCode.RightArrow))
				{
					CurTutorial++;
				}					
				return;
			}
		}
		
		// The start timeline runs only after StartCounting. raceStartDelay begins at 8; the engine
		// sound plays as it passes 4 and the go sound as it passes 3. OnGUI shows the countdown
		// images from 3 to 0, the race starts at 0, and counting ends below -1.
		if(isStartedCounting)
		{
			// check start of start animation game
			if(raceStartDelay > 0)
			{ 
				// Crossing test: this is true only in the frame when the delay passes 3, so the go
				// sound plays once.
				if(raceStartDelay > 3f 
					&& raceStartDelay - Time.deltaTime <= 3f)
				{
					SoundManager.PlayClipEnum(SoundClipEnum.go, 0.1f, new GameObject("GoSoundPlayer").transform);
				}
				
				// The same crossing test at 4 for the player's engine sound, skipped during the
				// grand prix award show.
				if(raceStartDelay > 4f 
					&& raceStartDelay - Time.deltaTime <= 4f
					&& !isShowAwardGrandPrix)
				{
					GameModel.PlayerCar.PlayEngineSound();
				}
				
				raceStartDelay -= Time.deltaTime;
				
				// Reached only in the frame when the delay first drops to 0 or below, because
				// later frames take the else branch. StartRace, or the tutorial message flag,
				// therefore fires once.
				if(raceStartDelay <= 0 && !InGameTutorialManager.IsTutorial())
				{
					// Start Game.
					GameModel.StartRace();
				}
				// Start game onlye with tutorial
				else if(raceStartDelay <= 0 && InGameTutorialManager.IsTutorial())
				{
					InGameTutorialManager.HasMessage = true;
				}
			}
			else
			{
				// After the start the delay keeps falling. Below -1 counting ends, and
				// wasCompleteCount lets OnGUI show the race clock.
				raceStartDelay -= Time.deltaTime;
				
				if(raceStartDelay < -1f)
				{
					wasCompleteCount = true;
					isStartedCounting = false;
				}
			}			
		}
		
		// Subtracting the interval instead of zeroing the timer keeps the 0.3 s flip rhythm steady
		// across frames of uneven length.
		timeSinceLastChangeFrameColor += Time.deltaTime;
		if(timeSinceLastChangeFrameColor > beingTargetFrameColorInterval)
		{
			timeSinceLastChangeFrameColor -= beingTargetFrameColorInterval;
			isWhiteTex = !isWhiteTex;
		}
		
		#region Star
		// Each lit star pulses for one second. During the first 0.5 s, time * 2 runs from 0 to 1
		// and the star grows toward its max rect; at 0.25 s it is halfway. From 0.5 s the doubled
		// time is at least 1, and Mathf.Lerp clamps it, so the star sits at its resting rect.
		for(int i = 0; i < 4; i ++)
		{
			if(hasStarHighlight[i] && timeSinceShowedStar[i] < 1f)
			{
				if(timeSinceShowedStar[i] < 0.5f)
					ResizeStar (i, starStartMinRect[i], starStartMaxRect[i], timeSinceShowedStar[i] * 2f);
				else	
					ResizeStar (i, starStartMaxRect[i], starStartMinRect[i], timeSinceShowedStar[i] * 2f);
					
				timeSinceShowedStar[i] += Time.deltaTime;
			}
		}
		#endregion Star
		
		CalculateFPS();
	}
	
	#region Start Race
	
	/// <summary>
	/// Runs at the physics rate, where Time.deltaTime reports the fixed step. It is not called
	/// while Time.timeScale is 0, so these timers freeze during pause.
	/// </summary>
	private void FixedUpdate()
	{
		// timeShowFinishBoardCountdown starts at 3 and falls only after the stars are done. OnGUI
		// shows a board once it reaches 0.
		if(wasShowStar && timeShowFinishBoardCountdown > 0)
		{
			timeShowFinishBoardCountdown -= Time.deltaTime;
		}
		if(timeResizeRank > 0)
		{
			timeResizeRank -= Time.deltaTime;
			
			// The glow keeps turning 10 degrees per second while the pulse runs.
			angleRotateHighligh += Time.deltaTime * 10f;
		
			// Rank pulse over 2 s. Above 1 s, (1 - t / 2) * 2 = 2 - t runs from 0 to 1 and grows
			// min to max; t = 1.5 gives 0.5. Below 1 s, 1 - t runs from 0 to 1 again and shrinks
			// max back to min.
			if(timeResizeRank > 1)
			{
				ResizeRank(numberRankMinRect, numberRankMaxRect, (1f - timeResizeRank / 2f) * 2f);
				ResizeHighlight(highlightCuDrawMinRect, highlightCuDrawMaxRect, (1f - timeResizeRank / 2f) * 2f);
			}
			else
			{
				ResizeRank(numberRankMaxRect, numberRankMinRect, (1f - timeResizeRank / 2f * 2f));
				ResizeHighlight(highlightCuDrawMaxRect, highlightCuDrawMinRect, (1f - timeResizeRank / 2f * 2f));
			}
			
		}
		// Move gold after have show star
		if(launchMoveGoldCountdown > 0f)
		{
			launchMoveGoldCountdown -= Time.deltaTime;
			if(launchMoveGoldCountdown <= 0f)
			{
				// When the 1 s delay ends, the transfer lasts goldWin / 100 seconds. For example,
				// 300 gold gives 3 s, with one icon every 0.1 s, or about 30 icons of 10 gold
				// each.
				moveGoldCountdownTime = (goldWin / 10f) * 0.1f;
				moveGoldLastChangeTime = moveGoldCountdownTime;
			}
		}
		
		if(moveGoldCountdownTime > 0f)
		{
			moveGoldCountdownTime -= Time.deltaTime;
			
			// Launches an icon each time 0.1 s has passed since the last launch. CompleteMoveGold
			// is passed as the completion callback.
			if(moveGoldLastChangeTime - moveGoldCountdownTime >= 0.1f)
			{
				MovedImagesManager.PlayMoveImages(goldIconTex, goldPosRect[rankPlayer], imageStandingRects[rankPlayer], 0.5f, CompleteMoveGold);	
				goldDisplay -= 10;
				moveGoldLastChangeTime = moveGoldCountdownTime;
			}
			
			// On the last tick, the display and reward snap to their final values whatever number
			// of icons the frame timing produced. wasMoveGold then unlocks the result board's Next
			// button.
			if(moveGoldCountdownTime <= 0f)
			{
				wasMoveGold = true;
				goldDisplay = 0;
				goldReward = goldWin;
				moveGoldCountdownTime = 0f;
				EffectManager.Hide(goldRewardObj, 1f);
			}
		}
	}
	
	/// <summary>
	/// Begins the start sequence that Update runs from raceStartDelay. wasCompleteCount is cleared
	/// so the race clock stays hidden until counting ends.
	/// </summary>
	public static void StartCounting()
	{
		staticScript.wasCompleteCount = false;
		staticScript.isStartedCounting = true;
	}
	#endregion
	
	#region Show notification
	/// <summary>
	/// Draws the outline pass first and then the plain label on top at the same rect, both in the
	/// skin's NotificationMessage style.
	/// </summary>
	private void DrawNotification(string message){
		GUIStyle notificationLabelStyle = skin.GetStyle("NotificationMessage");

		ShadowAndOutline.DrawOutline(notificationRect, message, notificationLabelStyle, Color.black, new Color(34f/255, 206f/255, 206f/255), 2f);
		
		GUI.Label(notificationRect, message, notificationLabelStyle); 
	}
	
	/// <summary>
	///  Add notification to queue, they will display one by one
	/// </summary>
	/// <param name='message'>
	/// Message.
	/// </param>
	public void AddNotifications(string message)
	{
		// Appended at the end. OnGUI only ever shows index 0, so messages appear in the order they
		// were added.
		messagesNotification.Add(message);
	}
	#endregion

	/// <summary>
	/// Pauses only on a focus event whose status is true, and only once the race has started
	/// outside scene 10. A false status leaves the game running, and Resume later restores
	/// timeScale.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus) 
	 {	
	 	if(GameManager.CurrentSceneIndex != 10 && GameModel.IsGameStarted)
	 	{
			if(focusStatus == true)
			{
				Time.timeScale = 0f;
				isGamePaused = focusStatus;
			}
	 	}
    }
    
    /// <summary>
    /// Runs once per GUI event, several times per frame, so every choice is re-made from fields
    /// each time. It draws the notes and medal board, then the clock, then either the pre-race
    /// screens or, once GameModel.IsGameStarted, the HUD or the pause menus.
    /// </summary>
    private void OnGUI()
    {	
		// In a race test nothing at all is drawn.
		if (GameManager.IsInRaceTest)
		{
			return;
		} 
		// START : Notify rank of player
		#region Notify
		if(finalLapFlashTime > 0f)
		{
			// finalLapFlashTime, set to 3 by LaunchDrawNoteNotify, and timeBetweenFlash both count
			// down here, once per GUI event.
			finalLapFlashTime -= Time.deltaTime;
			if(!isRankNotify)
			{
				timeBetweenFlash -= Time.deltaTime;
				// The banner is drawn only in the first half of each one-second flash cycle.
				if(timeBetweenFlash > 0.5f)
				{
					DrawFinalLapNotify();
				}
				else if (timeBetweenFlash <= 0f)
				{
					timeBetweenFlash = 1f;				
				}
			}
			else
			{
				// Rank note: the glow is rotated about its centre, and the rotation is undone
				// straight after so the note and everything drawn later stay upright.
				angleRotateHighligh += Time.deltaTime * 10f;				
				GUIUtility.RotateAroundPivot(angleRotateHighligh, highlightCuDrawrect.center);
				GUI.DrawTexture(highlightCuDrawrect, numberHighlightTex);
				GUIUtility.RotateAroundPivot(-angleRotateHighligh, highlightCuDrawrect.center);
				DrawFinalLapNotify();
				// When the note's time runs out, this starts the 2 s rank pulse that FixedUpdate
				// animates.
				if(finalLapFlashTime <= 0f)
				{
					timeResizeRank = 2f;
				}
			}			
		}
		#endregion
		// END : Notify rank of player
		
		if(showStarTime > 0)
		{
			// The medal board stays up while showStarTime, set by LaunchShowStar, is above 0.
			showStarTime -= Time.deltaTime;
			DrawShowStar();
		}
			
		GUIStyle timeTextStyle = this.timeTextStyle;
		if(GameManager.CurrentSceneIndex == 4 
			|| GameManager.CurrentSceneIndex == 6)
		{
			timeTextStyle = this.timeTextStyle;
		}		
		
		// The clock formats GameModel.MatchTime in seconds as minutes, seconds and hundredths;
		// 125.5 s shows TIME: 02:05:50.
		if(!isShowAwardGrandPrix && wasCompleteCount){				
			string message = string.Format("TIME: {0:00}:{1:00}:{2:00}",  
				Mathf.FloorToInt(GameModel.MatchTime / 60f ),  
				Mathf.FloorToInt(GameModel.MatchTime % 60f),  
				Mathf.FloorToInt((GameModel.MatchTime % 1f) * 100f)
			); 
			ShadowAndOutline.DrawOutline(timeRect, message, timeTextStyle, Color.black, Color.white, 1f);
		}
		
		if(!GameModel.IsGameStarted)
		{
			// Networked games show the waiting cover until the countdown starts.
			if(Network.peerType != NetworkPeerType.Disconnected)
			{
				if(!isStartedCounting)
				{
					GUI.DrawTexture(fullScreenRect, waitingForNetworkPlayerBG);
					GUI.Label(fullScreenRect, "Waiting for other players", skin.GetStyle("MiddleCenterBigLabel"));
				}
			}
			
			// Countdown images: index 0 while the delay is in (2, 3], 1 in (1, 2] and 2 in (0, 1].
			if(isStartedCounting && raceStartDelay < 3f)
			{
				if(raceStartDelay > 2f)
				{									
					GUI.DrawTexture(countingRect, countingNumberTexes[0]);
				}
				else if(raceStartDelay > 1f)
				{
					GUI.DrawTexture(countingRect, countingNumberTexes[1]);
				}
				else if(raceStartDelay > 0)
				{
					GUI.DrawTexture(countingRect, countingNumberTexes[2]);
				}
			}
		}
		else
		{
			// Unpaused: draws the pause button, the start image, then either the driving HUD or
			// the end sequence.
			if(!isGamePaused)
			{
				DrawPauseButton();
				
				// After the start, index 3 stays on screen until the delay passes -1, about one
				// second.
				if (raceStartDelay > -1f)
				{
					GUI.DrawTexture(countingRect, countingNumberTexes[3]);					
				}
				
				// HUD controls show only while the player drives. Auto drive, or a place among the
				// dead cars, sends OnGUI to the end sequence in the else branch.
				if(!GameModel.PlayerCar.carController.isAutoDrive				// check player not in auto drive mode
			      	&& !GameModel.DeadCars.Contains (GameModel.PlayerCar))		// check player upper dead card
				{
					DrawResetButton();
					DrawDPad();
					DrawDodgeButton();
					DrawModifierButtonSkill();
					
					// Same condition as in InitRects, so the drawing matches the layout built
					// there.
					if(InputManager.ControlType == 2 && GameManager.CurrentVersion > 102)
					{
						DrawUseSkillNoButton();
						DrawCurentUnitStatusNoButton();
						
						// The steering backgrounds are drawn translucent, and GUI.color is put
						// back so later draws are opaque.
						GUI.color = opacity80Color;
						if(isDrawingDpadLeft)
						{
							GUI.DrawTexture(dPadLeftBGRect, dpadLeftBGTex);
						}
						if(isDrawingDpadRight)
						{
							GUI.DrawTexture(dPadRightBGRect, dpadRightBGTex);
						}
						GUI.color = defaultColor;
					}
					else
					{
						DrawUseSkillButton();
						DrawCurentUnitStatus();
					}
					
					
					if(_haveDrawBackCameraBG)
					{
						GUI.DrawTexture(backCameraBGRect, backCameraBGTex);
					}
					
					if(HaveDrawNitroButton)
					{
						DrawNitroButton();
					}
					else if(GameModel.PlayerCar.HasAutoFillNitro)
					{
						DrawNitroCountdown();
					}
					
					if(GameModel.PlayerCar.HasReflectAbility)
					{
						DrawReflectIcon();
					}
					
					// Draw target missel indicator
					if(TargetingAmmunition != null)
					{
						DrawTargetingAmmunition();
					}
				}
				else
				{					
					if(!WasEndGame)
					{		
						WasEndGame = true;
					}
					// Looked up once. If IndexOf finds no player car it returns -1, so the value
					// stays -1 and is searched again on the next event.
					if (rankOfPlayer == -1)
					{
						rankOfPlayer = GameModel.ResultCar.IndexOf(GameModel.PlayerCar);
					}
					
					// LAUNCH SHOW RANK
					if (rankOfPlayer <= 2 && rankOfPlayer >= 0 && !wasShowRank && !GameModel.DeadCars.Contains (GameModel.PlayerCar)
					    && !wasLaunchShowRank)
					{
						// Only a living top-three finisher gets the animated rank note.
						// StartCoroutine runs _LaunchShowRank up to its first yield at once, so
						// wasLaunchShowRank is already true for the next GUI event.
						staticScript.StartCoroutine(_LaunchShowRank ());					
					}
					else if(!wasLaunchShowRank)
					{
						// Anyone else is marked as shown at once so the stars can follow.
						wasShowRank = true;
					}
					
					// While the pulse runs, draws the rotating glow and then the resized rank
					// image over it.
					if (timeResizeRank > 0 && rankOfPlayer < 3 && rankOfPlayer >= 0)
					{
						GUIUtility.RotateAroundPivot(angleRotateHighligh, highlightCuDrawrect.center);
        				GUI.DrawTexture(highlightCuDrawrect, numberHighlightTex);
						GUIUtility.RotateAroundPivot(-angleRotateHighligh, highlightCuDrawrect.center);
						GUI.DrawTexture(numberRankRect, numbeRankTex[rankOfPlayer]);
					}
					
					// The stars start once the rank step is done, and only once.
					if (!wasShowStar && wasShowRank && !wasLaunchShowStar)
					{
						staticScript.StartCoroutine(_LaunchShowStar());
					}
					
					// A board appears only after the stars end and the finish board countdown has
					// run out. The result board is the default.
					if(wasShowStar && timeShowFinishBoardCountdown <= 0)
					{		
						// START : Show score board
						if(!showHighscore && !showGrandPrixScoreBoard)
						{
							DrawResultMatch();						
						}
						else if(showHighscore)
						{
							DrawScore();
						}
						else if(showGrandPrixScoreBoard)
						{
							DrawGrandPrixScoreBoard();
						}
						// END : Show score console
					}
					
				}
				// Standings are hidden during the award show and in the in-game tutorial.
				if(!isShowAwardGrandPrix && !GameModel.IsInGameTutorial)
				{
					DrawStanding();
				}

				
				// The lotto box shows while the car's skill form is changing, except during the
				// award show.
				if(GameModel.PlayerCar.isSkillChangedForm && !isShowAwardGrandPrix)
				{
					DrawLottoSkillBox();
				}
				// The wrong-way sign is suppressed once the race has ended for the player.
				if(GameModel.PlayerCar.IsGoBack && !WasEndGame)
				{
					DrawWrongWay();
				}
				// On an event where the timer is at 0, the timer is only reloaded to 10. Later
				// events draw message 0 and count down, and when the timer reaches 0 that message
				// is removed so the next one starts.
				if(messagesNotification.Count > 0)
				{
					if(timeShowNotification <= 0)
					{
						timeShowNotification = 10;
					}
					else
					{
						DrawNotification(messagesNotification[0]);
						timeShowNotification -= Time.deltaTime;
						if(timeShowNotification <= 0)
						{
							messagesNotification.RemoveAt(0);
						}
					}
				}
			}
			else
			{
				// Paused: index 0 shows the pause menu or the restart prompt, and index 1 shows
				// the options.
				switch(pauseMenuIndex)
				{
				case 0:
					if(!isYesNo)
					{
						DrawPauseMenu();
					}
					else
					{
						DrawYesNo();
					}					
					break;
				case 1:
					DrawOptionMenu();	
					break;
				}
				
			}
		}		
		
    }
    
    /// <summary>
    /// Draw the damage of GamePresentation on current unit status.
    /// </summary>
    private void DrawCurentUnitStatusNoButton() 
    {
		// Health is truncated to an int first, so 59.9 counts as 59. The fill width follows the
		// ratio: 60 of 100 gives 0.6 of MaxHpBarWidth.
		int life = (int)GameModel.PlayerCar.CurrentHealth;
		
		float hpRatio = ((float)life/(float)GameModel.PlayerCar.MaxHealth);
		
		hpBarNoButtonRect.width = hpRatio * MaxHpBarWidth;
		GUI.DrawTexture(hpBarBgNoButtonRect, hpBarBgNoButtonTex);
		GUI.DrawTexture(hpBarNoButtonRect, hpBarNoButtonTex);

		// The displayed lap is capped at GameModel.LapNo, so a car past its last lap still shows 3
		// / 3. The size tags take effect only if lapTextStyle has rich text on.
		string lapString = string.Format("<size={0}>LAP</size> <size={1}>{2}</size> / {3}", sizeLapText,sizeNumberText, GameModel.PlayerCar.Lap > GameModel.LapNo ? GameModel.LapNo : GameModel.PlayerCar.Lap, GameModel.LapNo);		
		// The outline is drawn first, then the plain text on top.
		ShadowAndOutline.DrawOutline(lapLabelRect, lapString, lapTextStyle, Color.black, Color.white, 1f);
        GUI.Label(lapLabelRect, lapString, lapTextStyle);
    }
    
    /// <summary>
    /// Draw the hp bars and lap of current unit status with the skill button.
    /// </summary>
    private void DrawCurentUnitStatus()
    {
		// Health is truncated to an int, and segments count in steps of 10 up to five.
		int life = (int)GameModel.PlayerCar.CurrentHealth;
		int fullBarCount = Mathf.Min(life / 10, 5);
		bool hasHalfBar = false;
		// The base layer gets a half segment only for a remainder below 50. For 37, full segments
		// go at indices 4, 3 and 2 and the half at index 1.
		if(life < 50 && life % 10 != 0)
		{
			hasHalfBar = true;
		}
		
		for(int i = 4; i > 4 - fullBarCount; i--)
		{
			GUI.DrawTexture(hpBarsRects[i], hpBarTex, ScaleMode.ScaleToFit);
		}
		if(hasHalfBar)
		{
			GUI.DrawTexture(hpBarsRects[4 - fullBarCount], hpHalfBarTex, ScaleMode.ScaleToFit);
		}
		
		// From 55 up, a lighter layer counts health beyond 50 the same way over the same slots. 78
		// gives light segments at 4 and 3 and a light half at 2; 100 gives five light segments.
		// From 50 to just under 55, only the five base segments show.
		if(GameModel.PlayerCar.CurrentHealth >= 55f)
		{
			int lightBarCount = (life - 50) / 10;
			bool hasLightHalfBar = false;
			if(life % 10 != 0)
			{
				hasLightHalfBar = true;
			}
			
			for(int i = 4; i > 4 - lightBarCount; i--)
			{
				GUI.DrawTexture(hpBarsRects[i], hpLightBarTex, ScaleMode.ScaleToFit);
			}
			if(hasLightHalfBar)
			{
				GUI.DrawTexture(hpBarsRects[4 - lightBarCount], hpLightHalfBarTex, ScaleMode.ScaleToFit);
			}
		}
		
		string lapString = string.Format("<size={0}>LAP</size> <size={1}>{2}</size> / {3}", sizeLapText,sizeNumberText, GameModel.PlayerCar.Lap > GameModel.LapNo ? GameModel.LapNo : GameModel.PlayerCar.Lap, GameModel.LapNo);		
		ShadowAndOutline.DrawOutline(lapLabelRect, lapString, lapTextStyle, Color.black, Color.white, 1f);
        GUI.Label(lapLabelRect, lapString, lapTextStyle);
    }

	/// <summary>
	/// Draws the message card after a match is over
	/// </summary>
	private void DrawResultMatch()
	{
		// Row index into Common.GoldWinBonus, capped at 4 below, so rows from the fifth on reuse
		// the fifth bonus.
		int currentTotalGoldWin = 0;
        // The player's place is read once per match. ResetDataOfPrevMatch sets firstShowResult
        // again.
        if (firstShowResult)
        {
            rankPlayer = GameModel.ResultCar.IndexOf(GameModel.PlayerCar);
            firstShowResult = false;
        }
		GUIStyle labelRow = resultMatchBoxStyle;
		GUI.DrawTexture(resultMatchTexRect, resultMatchBG);
		// Highlight behind the player's row. rowMatchBGRect has five entries, one per place.
		GUI.DrawTexture(rowMatchBGRect[rankPlayer], rowMatchBG);
		
		GUILayout.BeginArea(resultMatchRect);
		GUILayout.BeginHorizontal();
		// Empty box that reserves the title band of the board texture.
		GUILayout.Box ("", labelRow, GUILayout.MinHeight (resultMatchRect.height / resultRatioTitle), GUILayout.MaxHeight(resultMatchRect.height / resultRatioTitle));
		// TopBar
		GUILayout.EndHorizontal();
		
		for (int i = 0; i < GameModel.ResultCar.Count; i++)
		{
			// ownerSide 0 marks the local player's car.
			if(GameModel.ResultCar[i].ownerSide == 0)
			{
				labelRow = resultMatchBoxPlayerStyle;
				namePlayer = GameModel.ResultCar[i].carName;
				// A top-three place arms the 1 s delay before the gold transfer, with goldWin and
				// goldDisplay set to this row's bonus. Lower places skip the transfer and mark it
				// done so Next can appear. wasLaunchMoveGold stops this from repeating on later
				// draws.
				if (!wasLaunchMoveGold && rankPlayer < 3)
				{
					launchMoveGoldCountdown = 1f;
					goldWin = Common.GoldWinBonus[currentTotalGoldWin];
					goldDisplay = Common.GoldWinBonus[currentTotalGoldWin];
					wasLaunchMoveGold = true;
				}
				else if(!wasLaunchMoveGold)
				{
					wasLaunchMoveGold = true;
					wasMoveGold = true;
				}
			}
			else
			{
				labelRow = resultMatchBoxStyle;
			}
			// Alignment is set on the shared style object, so each board sets it before drawing
			// its rows.
			labelRow.alignment = TextAnchor.MiddleCenter;			
			
			GUILayout.BeginHorizontal ();
			GUILayout.Box (GameModel.ResultCar[i].carName , labelRow, GUILayout.MinWidth (resultMatchRect.width / resultRatioNameRowWidth ), GUILayout.MaxWidth(resultMatchRect.width / resultRatioNameRowWidth), GUILayout.MinHeight (resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));
			GUILayout.Box (GameModel.ResultCar[i].carType, labelRow, GUILayout.MinWidth (resultMatchRect.width / resultRatioNameButtonWidth ), GUILayout.MaxWidth(resultMatchRect.width / resultRatioNameButtonWidth), GUILayout.MinHeight (resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));
			// Gold column: the row whose bonus equals goldWin shows the draining goldDisplay, and
			// other rows show their fixed bonus.
			GUILayout.Box (goldWin == Common.GoldWinBonus[currentTotalGoldWin]? goldDisplay + "" : Common.GoldWinBonus[currentTotalGoldWin].ToString(), labelRow, GUILayout.MinWidth (resultMatchRect.width / resultRatioRowWidth ), GUILayout.MaxWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MinHeight (resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));
			
			// FinishTime in whole seconds is split into hours, minutes and seconds; 3725 shows
			// 01-02-05.
			int hour = GameModel.ResultCar[i].FinishTime / 3600;
			int minute = (GameModel.ResultCar[i].FinishTime % 3600) / 60;
			int second = (GameModel.ResultCar[i].FinishTime % 3600) % 60;
			
			if(!GameModel.ResultCar[i].IsDied)
			{
				GUILayout.Box (string.Format("{0:00}-{1:00}-{2:00}",hour ,minute ,second), labelRow, GUILayout.MinWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MinHeight (resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));
			}
			else
			{
				GUILayout.Box("Dead", labelRow, GUILayout.MinWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioRowWidth), GUILayout.MinHeight (resultMatchRect.height / resultRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioRowHeight));
			}
					
			GUILayout.EndHorizontal ();
			currentTotalGoldWin++;
			
            if (currentTotalGoldWin > 4)
            {
                currentTotalGoldWin = 4;
            }

		}

		// The Next row appears only once the race has ended for the player.
		if(WasEndGame)
		{
			GUILayout.BeginHorizontal ();
			GUILayout.Box ("", resultMatchBoxStyle, GUILayout.MinHeight (resultMatchRect.height / resultRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioButtonHeight),GUILayout.MinWidth(resultMatchRect.width / 2.6f), GUILayout.MaxWidth(resultMatchRect.width / 2.6f));
			// The button appears only after the gold step is done, whether the gold was moved or
			// skipped.
			if(wasLaunchMoveGold && wasMoveGold)
			{
				// A click stops the looping sound and calls GameManager.TryToDisplayAd before
				// leaving the board.
				if(!clickNextResultButton && GUILayout.Button("Next", buttonResultStyle, GUILayout.MinWidth (resultMatchRect.width / resultRatioButtonWidth), GUILayout.MaxWidth(resultMatchRect.width / resultRatioButtonWidth), GUILayout.MinHeight (resultMatchRect.height / resultRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / resultRatioButtonHeight))){
					GameManager.StopSoundLoop ();
					GameManager.TryToDisplayAd(1);
					if(!GameModel.IsGrandPrix)
					{
						// EndMatch counts the win by CurrentSceneIndex, which LoadScene changes at once.
						GameModel.EndMatch();
						PlayerData.SaveProfile (GameManager.ProfileID);
						GameManager.LoadScene(2);
					}
					else
					{
						// Grand prix: switches to the grand prix board and prepares its data
						// before GameModel.EndMatch is called.
						showGrandPrixScoreBoard = true;
						isGrandRankUpdated = false;
						lastGrandScores = new List<int>();
						sortedSideByLastRank = new int[5];
						
						// LastRanks[i] is side i's previous rank, counted from 1, and inverting it
						// gives the side at each rank. For {2, 1, 3, 4, 5}, side 1 lands in slot 0
						// and side 0 in slot 1.
						for (int i = 0; i < GrandPrixManager.LastRanks.Length; i++)
						{
							sortedSideByLastRank[GrandPrixManager.LastRanks[i] - 1] = i;
						}
	
						// The winner of this map is recorded as the side of the first car in
						// ResultCar.
						GrandPrixManager.PlayerWinPerMap[GrandPrixManager.CurrentMapIndex] = GameModel.ResultCar[0].ownerSide;
						
						sortedSideByCurrentRank = new int[5];
						
						// Rows follow this match's finishing order. Each side's grand score is
						// copied now so the board can show it as score plus award.
						for (int i = 0; i < GameModel.ResultCar.Count; i++)
						{
							sortedSideByCurrentRank[i] = GameModel.ResultCar[i].carController.ownerSide;
							lastGrandScores.Add(GrandPrixManager.GrandScores[sortedSideByCurrentRank[i]]);				
						}
						
						GameModel.EndMatch();
					}
				}
			}
			GUILayout.EndHorizontal ();
		}
		GUILayout.EndArea();
	}
	/// <summary>
	/// hien thi score
	/// </summary>
	private void DrawScore()
	{
		// Without a Facebook login, only a login button shows. Once logged in, the table waits
		// until FacebookManager has finished loading scores.
		if(!FB.IsLoggedIn)
		{
			GUI.DrawTexture(fbBGBtnRect, fbBGBtnTex);
			
			if(GUI.Button(fbBGBtnRect, "", skin.GetStyle("NoBGButton")))
			{
				FacebookManager.LoginFacebook();
			}
		}
		else if(!FacebookManager.IsLoadingScore)
		{
			DrawScoreDetail();
		}
	}
	/// <summary>
	/// hien thi score chi tiet 
	/// </summary>
	private void DrawScoreDetail()
	{	
		// Counts filled rows so the loop below can pad the table to five.
		int currentTotalGoldWin = 0;
		if(firstShowScore)
		{
			highScoreEntry = FacebookManager.GetTop5EntryScrore();
			firstShowScore = false;
		}
		
		GUI.DrawTexture(resultMatchTexRect, scoreBG);
		
		GUILayout.BeginArea(resultMatchRect);
		GUILayout.BeginHorizontal();
		GUILayout.Box ("", resultMatchBoxStyle, GUILayout.MinHeight (resultMatchRect.height / scoreRatioTitle), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioTitle));
		GUILayout.EndHorizontal();
		
		// At most five entries are shown, and any further ones are skipped.
		for (int i = 0; i < highScoreEntry.Count; i++)
		{
			currentTotalGoldWin = i;
			if(currentTotalGoldWin >= 5)
			{
				break;
			}
			GUIStyle labelRow = resultMatchBoxStyle;		
			// The player's own entry is recognised by comparing the entry's ID with FB.UserId.
			if(FacebookUtils.GetIDFromEntry(highScoreEntry[i]) == FB.UserId)
			{
				labelRow = resultMatchBoxPlayerStyle;
			}
			else
			{
				labelRow = resultMatchBoxStyle;
			}
			
			labelRow.alignment = TextAnchor.MiddleLeft;
			
			GUILayout.BeginHorizontal();
			GUILayout.Box(rankStrings[i + 1], labelRow, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight (resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));
			GUILayout.Box(FacebookUtils.GetUsernameFromEntry(highScoreEntry[i]), labelRow, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight (resultMatchRect.height / scoreRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioRowHeight));
			// The score column converts the entry's score object with Convert.ToInt32.
			GUILayout.Box(Convert.ToInt32(FacebookUtils.GetObjectFromEntry(highScoreEntry[i],"score")) + "", labelRow, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight (resultMatchRect.height / scoreRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioRowHeight));
			GUILayout.EndHorizontal();
			currentTotalGoldWin = i + 1;
		}
		// Continues from the number of filled rows: with 3 entries it adds 2 blank rows, and with
		// none it adds 5.
		for(; currentTotalGoldWin < 5; currentTotalGoldWin ++)
		{
			GUIStyle labelRow = resultMatchBoxStyle;
			
			GUILayout.BeginHorizontal();
			GUILayout.Box("", labelRow, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight (resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));
			GUILayout.Box("", labelRow, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight (resultMatchRect.height / scoreRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioRowHeight));
			GUILayout.Box("", labelRow, GUILayout.MinWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioRowWidth), GUILayout.MinHeight (resultMatchRect.height / scoreRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioRowHeight));
			GUILayout.EndHorizontal();		
		}
		
		GUILayout.BeginHorizontal ();
		GUILayout.Box ("", resultMatchBoxStyle, GUILayout.MinHeight (resultMatchRect.height / scoreRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioButtonHeight),GUILayout.MinWidth(resultMatchRect.width / 2.8f), GUILayout.MaxWidth(resultMatchRect.width / 2.8f));
			// Next saves the profile and loads scene 2.
			if(!clickNextScoreButton && GUILayout.Button("Next", buttonScoreStyle, GUILayout.MinWidth (resultMatchRect.width / scoreRatioButtonWidth), GUILayout.MaxWidth(resultMatchRect.width / scoreRatioButtonWidth), GUILayout.MinHeight (resultMatchRect.height / scoreRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / scoreRatioButtonHeight))){
			PlayerData.SaveProfile (GameManager.ProfileID);
			GameManager.LoadScene(2);


		}
		GUILayout.EndHorizontal ();
		
		GUILayout.EndArea();
		
	}
	
	/// <summary>
	/// Draws the grand prix score board.
	/// </summary>
	/// <returns>
	/// The grand prix score board.
	/// </returns>
	private void DrawGrandPrixScoreBoard()
	{
		// Skipped entirely while the grand prix camera slide runs.
		if(isSliderCameraGrandPrix)
		{
			return;
		}
		
		GUI.DrawTexture(resultMatchTexRect, scoreBG);
		
		// rankGrandprix is set inside the row loop below, so this highlight uses the value from
		// the previous draw.
		if(rankGrandprix >= 0)
			GUI.DrawTexture(rowMatchGrandPrixRect[rankGrandprix], rowMatchBG);
		
		GUILayout.BeginArea(resultMatchRect);
	
			GUILayout.BeginHorizontal();
			GUILayout.Box ("", resultMatchBoxStyle, GUILayout.MinHeight (resultMatchRect.height / grandRatioTitle), GUILayout.MaxHeight(resultMatchRect.height / grandRatioTitle));
			GUILayout.EndHorizontal();
	
			// Always five rows. sortedSideByCurrentRank, and before the first Next
			// lastGrandScores, must hold five entries.
			for (int i = 0; i < 5; i++)
			{
				GUILayout.BeginHorizontal();
				GUIStyle labelRow = resultMatchBoxStyle;
				int side = sortedSideByCurrentRank[i];
				int tankType = GrandPrixManager.TankTypeList[side];
				int upgrade = GrandPrixManager.UpgradeList[side];
				
				
				// Side 0 is the local player, whose row is remembered for the highlight.
				if(side == 0)
				{
					rankGrandprix = i;
					labelRow = resultMatchBoxPlayerStyle;
				}
				else
				{
					labelRow = resultMatchBoxStyle;
				}
				
				labelRow.alignment = TextAnchor.MiddleLeft;
				GUILayout.Space(resultMatchRect.width / 10f);
				GUILayout.Box(rankStrings[i + 1], labelRow, GUILayout.MinWidth(resultMatchRect.width / 9f), GUILayout.MaxWidth(resultMatchRect.width / 9f), GUILayout.MinHeight (resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));
				GUILayout.Box(GrandPrixManager.RacersName[side], labelRow, GUILayout.MinWidth(resultMatchRect.width / 4f), GUILayout.MaxWidth(resultMatchRect.width / 4f), GUILayout.MinHeight (resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));
				GUILayout.Box(Common.GetTankName(tankType,upgrade), labelRow, GUILayout.MinHeight (resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxWidth(resultMatchRect.width / 3.5f), GUILayout.MinWidth(resultMatchRect.width / 3.5f), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));
				// Before the first Next, a row reads the score before this match plus the award
				// for this place, such as 40 + 10. GrandPrixManager.scoreAwards is indexed by
				// place.
				if(!isGrandRankUpdated)
				{
					GUILayout.Box(lastGrandScores[i] + " + " + GrandPrixManager.scoreAwards[i], labelRow, GUILayout.MinWidth(resultMatchRect.width / grandRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / grandRatioRowWidth), GUILayout.MinHeight (resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));
				}
				else
				{
					GUILayout.Box(GrandPrixManager.GrandScores[side] + "", labelRow, GUILayout.MinWidth(resultMatchRect.width / grandRatioRowWidth), GUILayout.MaxWidth(resultMatchRect.width / grandRatioRowWidth), GUILayout.MinHeight (resultMatchRect.height / grandRatioRowHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioRowHeight));
				}				
				
				GUILayout.EndHorizontal();
			}

		GUILayout.BeginHorizontal ();
		GUILayout.Box ("", resultMatchBoxStyle, GUILayout.MinHeight (resultMatchRect.height / grandRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioButtonHeight),GUILayout.MinWidth(resultMatchRect.width / 2.8f), GUILayout.MaxWidth(resultMatchRect.width / 2.8f));
		if(!clickNextGrandButton && GUILayout.Button("Next", buttonScoreStyle, GUILayout.MinWidth (resultMatchRect.width / grandRatioButtonWidth), GUILayout.MaxWidth(resultMatchRect.width / grandRatioButtonWidth), GUILayout.MinHeight (resultMatchRect.height / grandRatioButtonHeight), GUILayout.MaxHeight(resultMatchRect.height / grandRatioButtonHeight))){
			// The first Next switches to overall ranking. GrandRanks[i] is side i's rank counted
			// from 1, inverted the same way as LastRanks. A later Next leaves to scene 2 during
			// the award show, or otherwise ends the match through GrandPrixManager's platinum or
			// standard path.
			if(!isGrandRankUpdated)
			{
				isGrandRankUpdated = true;
				sortedSideByCurrentRank = GrandPrixManager.GrandRanks;
						
				sortedSideByCurrentRank = new int[5];
				
				for (int i = 0; i < GrandPrixManager.GrandRanks.Length; i++)
				{
					sortedSideByCurrentRank[GrandPrixManager.GrandRanks[i] - 1] = i;
				}
			}
			// show complete grand prix
			else if(isShowAwardGrandPrix)
			{
				isShowAwardGrandPrix = false;
				PlayerData.SaveProfile (GameManager.ProfileID);
				GameManager.LoadScene (2);
			}
			else if(GrandPrixManager.IsGrandPrixPlatium)
			{
				GrandPrixManager.EndMatchPlatium();
			}
			else
			{
				GrandPrixManager.EndMatch();
			}
		}
		GUILayout.EndHorizontal ();
		
		GUILayout.EndArea ();
	}
	
	private void DrawUseSkillButton()
	{
		GUI.DrawTexture(skillGroupRect, skillButtonTex);

		// Mana as a whole percentage.
		int precentSkillGauge = (int)(GameModel.PlayerCar.CurrentMana * 100 / GameModel.PlayerCar.MaxMana);
        int precentSkillGaugeToDraw = precentSkillGauge / 11;

        // The frame index is percent / 11 with integer division. 45% gives frame 4, and 99% and
        // 100% both give 9, the full frame, which alternates each second with the highlighted
        // frame in slot 10.
        if (precentSkillGaugeToDraw >= 0)
        {
            if(precentSkillGaugeToDraw == 9)
            {
                if (!_isHighLight)
                {
                    GUI.DrawTexture(skillGaugeRect, gaugeTexes[9], ScaleMode.ScaleToFit);
                }
                else
                {
                    GUI.DrawTexture(skillGaugeRect, gaugeTexes[10], ScaleMode.ScaleToFit);
                }

                _timeDisplayHightlight -= Time.deltaTime;
                if (_timeDisplayHightlight < 0f)
                {
                    _isHighLight = !_isHighLight;
                    _timeDisplayHightlight = 1f;
                }
            }
            else
            {
                _timeDisplayHightlight = 1f;
                GUI.DrawTexture(skillGaugeRect, gaugeTexes[precentSkillGaugeToDraw], ScaleMode.ScaleToFit);
            }
        }
		
        // The button appears only when mana covers the first learned skill's cost. A tap fires
        // that skill and reports progress to the tutorial if it is waiting for a step.
        if (GameModel.PlayerCar.CurrentMana >= GameModel.PlayerCar.LearnedSkill[0].ManaCost) 
		{
			if (GUI.Button(useMainSkillRect, readySkillButtonTex, skin.GetStyle("NoBGButton"))) 
			{
				SoundManager.PlayClipEnum(SoundClipEnum.tankfire);
				GameModel.PlayerCar.UseSkill(GameModel.PlayerCar.LearnedSkill[0]);
				if(InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
				{
					InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialCurPhase);
				}
			}
		}
		
	}
	
	private void DrawUseSkillNoButton()
	{
		// The frame index is the percentage divided by 14 and rounded down. 50% gives 3, and 98%
		// or more gives 7, the full frame, over which the overlay in slot 8 is drawn every other
		// second.
		int precentSkillGauge = (int)(GameModel.PlayerCar.CurrentMana * 100 / GameModel.PlayerCar.MaxMana);
        int precentSkillGaugeToDraw = Mathf.FloorToInt(precentSkillGauge / 14f);
        if (precentSkillGaugeToDraw >= 0)
        {
            if(precentSkillGaugeToDraw >= 7)
            {
                GUI.DrawTexture(skillGaugeRect, gaugeNoButtonTexes[7], ScaleMode.ScaleToFit);

                if (_isHighLight)
                {
                    GUI.DrawTexture(skillGaugeRect, gaugeNoButtonTexes[8], ScaleMode.ScaleToFit);
                }

                _timeDisplayHightlight -= Time.deltaTime;
                if (_timeDisplayHightlight < 0f)
                {
                    _isHighLight = !_isHighLight;
                    _timeDisplayHightlight = 1f;
                }
            }
            else
            {
                _timeDisplayHightlight = 1f;
                GUI.DrawTexture(skillGaugeRect, gaugeNoButtonTexes[precentSkillGaugeToDraw], ScaleMode.ScaleToFit);
            }
        }

        if (GameModel.PlayerCar.CurrentMana >= GameModel.PlayerCar.LearnedSkill[0].ManaCost)
        {
            // Invisible button over the skill area; the gauge above is its only visual.
            if (GUI.Button(useMainSkillRect, string.Empty, skin.GetStyle("NoBGButton")))
            {
                SoundManager.PlayClipEnum(SoundClipEnum.tankfire);
                GameModel.PlayerCar.UseSkill(GameModel.PlayerCar.LearnedSkill[0]);
                if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
                {
                    InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialCurPhase);
                }
            }
        }		
	}
	
	/// <summary>
	/// Shows the form currently cycling in the car's lotto.
	/// </summary>
	private void DrawLottoSkillBox()
	{
		GUI.DrawTexture(bgLottoSkillRect, bgLottoModifierTex);
		// A form other than the three leaves only the background.
		switch(GameModel.PlayerCar.lottoingSkillForm)
		{
			case SkillForm.Drop:
			GUI.DrawTexture(lottoSkillRect, dropModifierTex);	
			break;
			case SkillForm.Homing:
			GUI.DrawTexture(lottoSkillRect, homingModifierTex);	
			break;
			case SkillForm.Global:
			GUI.DrawTexture(lottoSkillRect, globalModifierTex);	
			break;
		}
	}
	
	/// <summary>
	/// Not available in scene 10. Setting timeScale to 0 freezes scaled time and FixedUpdate until
	/// Resume.
	/// </summary>
	private void DrawPauseButton()
	{
		if(GameManager.CurrentSceneIndex != 10)
		{
			if(GUI.Button(pauseButtonRect, pauseButtonTex, skin.GetStyle("NoBGButton")))
			{	
				Time.timeScale = 0f;
				isGamePaused = true;
			}
		}
	}
	
	private void DrawResetButton()
	{
		// Restores normal time first, then resets the car with argument 1f.
		if(GUI.Button(resetButtonRect, resetButtonTex, skin.GetStyle("NoBGButton")))
		{
			Time.timeScale = 1f;
			GameModel.PlayerCar.ResetCar(1f);
		}
	}
	
	/// <summary>
	/// True while the restart confirmation replaces the pause menu.
	/// </summary>
	bool isYesNo = false;
	private void DrawYesNo()
	{
		GUI.DrawTexture(yesButtonRect, pauseMenuLongButtonTex);
		// Yes restarts the scene at normal speed. In scene 10 it only plays the bad sound and
		// closes the prompt.
		if(GUI.Button(yesButtonRect, "", skin.GetStyle("NoBGButton")))
		{
			GameManager.StopSoundLoop();
			SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f);
			isYesNo = false;
			if(GameManager.CurrentSceneIndex != 10)
			{
				Time.timeScale = 1f;
				GameManager.ResetScene();
			}
			else
			{
				SoundManager.PlayClipEnum(SoundClipEnum.bad);
			}
		}
		
		GUI.Label(yesButtonRect, "Yes", skin.GetStyle("PauseMenuButtonLabel"));
		
		GUI.DrawTexture(noButtonRect, pauseMenuLongButtonTex);
		// No returns to the pause menu, and the game stays paused.
		if(GUI.Button(noButtonRect, "", skin.GetStyle("NoBGButton")))
		{
			SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f);
			isGamePaused = true;
			isYesNo = false;
		}
		
		GUI.Label(noButtonRect, "No", skin.GetStyle("PauseMenuButtonLabel"));
		
	}
	
	private void DrawPauseMenu()
	{
		// Each pause button is an image plus an invisible button and a text label drawn over the
		// same rect.
		GUI.DrawTexture(pauseMenuRect, pauseMenuBGTex, ScaleMode.ScaleToFit);
		
		GUI.DrawTexture(resumeButtonRect, pauseMenuLongButtonTex);
		if(GUI.Button(resumeButtonRect, "", skin.GetStyle("NoBGButton")))
		{
			Time.timeScale = 1f;
			isGamePaused = false;
		}
		GUI.Label(resumeButtonRect, "Resume", skin.GetStyle("PauseMenuButtonLabel"));
		
		GUI.DrawTexture(optionButtonRect, pauseMenuLongButtonTex);
		// Option copies the live volumes and control type into the edit buffers, so Cancel only
		// needs to discard them.
		if(GUI.Button(optionButtonRect, "", skin.GetStyle("NoBGButton")))
		{
			bgmVolume = SoundManager.bgmVolume;
			sfxVolume = SoundManager.sfxVolume;
			controlType = InputManager.ControlType;
			pauseMenuIndex = 1;
		}
		GUI.Label(optionButtonRect, "Option", skin.GetStyle("PauseMenuButtonLabel"));
		
		GUI.DrawTexture(restartButtonRect, pauseMenuLongButtonTex);
		// Restart asks for confirmation first.
		if(GUI.Button(restartButtonRect, "", skin.GetStyle("NoBGButton")))
		{
			isYesNo = true;
		}
		GUI.Label(restartButtonRect, "Restart", skin.GetStyle("PauseMenuButtonLabel"));
		
		GUI.DrawTexture(quitButtonRect, pauseMenuLongButtonTex);
		// timeScale is global and carries across scene loads, so it is set back to 1 before
		// leaving for scene 2.
		if(GUI.Button(quitButtonRect, "", skin.GetStyle("NoBGButton")))
		{	
			GameManager.StopSoundLoop();
			Time.timeScale = 1f;
			GameManager.LoadScene(2);
		}
		GUI.Label(quitButtonRect, "Exit", skin.GetStyle("PauseMenuButtonLabel"));
		
	}
	
	/// <summary>
	/// Option screen: two volume sliders, three control choices, and Save or Cancel.
	/// </summary>
	private void DrawOptionMenu()
	{
		GUI.DrawTexture(optionMenuRect, optionMenuBGTex);
		
		GUI.Label(bgmLabelRect, "BGM", optionLabelStyle);
		GUI.Label(sfxLabelRect, "SFX", optionLabelStyle);
		
		// The sliders edit the buffers only; nothing is applied until Save.
		bgmVolume = GUI.HorizontalSlider(bgmBarRect, bgmVolume, 0f, 10f, horizontalSliderStyle, horizontalSliderThumbStyle);
		sfxVolume = GUI.HorizontalSlider(sfxBarRect, sfxVolume, 0f, 10f, horizontalSliderStyle, horizontalSliderThumbStyle);
		
		// The selected control choice shows its highlight image and has no button, so clicking it
		// again does nothing.
		GUI.DrawTexture(tiltControlOptionRect, controlType == 1 ? typeControllerHighlightTexs[1] : typeControllerTexs[1]);
		if (controlType != 1 && GUI.Button(tiltControlOptionRect, string.Empty, skin.GetStyle("NoBGButton"))) {
			SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f);
			controlType = 1;

		}

		GUI.DrawTexture(buttonControlOptionRect, controlType == 0 ? typeControllerHighlightTexs[0] : typeControllerTexs[0]);
		if (controlType != 0 && GUI.Button(buttonControlOptionRect, string.Empty, skin.GetStyle("NoBGButton"))) {
			SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f);
			controlType = 0;
		}

		GUI.DrawTexture(noButtonControlOptionRect,  controlType == 2 ? typeControllerHighlightTexs[2] : typeControllerTexs[2]);
		if (controlType != 2 && GUI.Button(noButtonControlOptionRect, string.Empty, skin.GetStyle("NoBGButton"))) {
			SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f);
			controlType = 2;

		}

		
		GUI.DrawTexture(saveOptionButtonRect, pauseMenuButtonTex);
		// Save pushes the volumes to SoundManager and PlayerPrefs and stores the control type in
		// InputManager, GameManager and PlayerPrefs. It then rebuilds every rect for the new
		// layout and returns to the pause menu.
		if(GUI.Button(saveOptionButtonRect, "", skin.GetStyle("NoBGButton")))
		{
			SoundManager.bgmVolume = bgmVolume;
			SoundManager.sfxVolume = sfxVolume;
			SoundManager.UpdateVolume();

			PlayerPrefs.SetFloat("sfxSoundVolume",SoundManager.sfxVolume);
			PlayerPrefs.SetFloat("bgmSoundVolume",SoundManager.bgmVolume);
			
			// PHPHandler is called only when the control type actually changed.
			if(InputManager.ControlType != controlType){
				PHPHandler.ChangeControl(controlType);
			}
			InputManager.ControlType = controlType;
			GameManager.TypeController = controlType;
			
			PlayerPrefs.SetInt("TypeController",GameManager.TypeController);
			
			// update rect base on controller
			InitRects(InputManager.ControlType);
			
			pauseMenuIndex = 0;
		}
		GUI.Label(saveOptionButtonTextRect, "SAVE", saveCancelBtnStyle);

		GUI.DrawTexture(cancelOptionButtonRect, pauseMenuButtonTex);
		// Cancel restores controlType. The volume buffers are reloaded from SoundManager the next
		// time Option opens.
		if(GUI.Button(cancelOptionButtonRect, "", skin.GetStyle("NoBGButton")))
		{
			// Reset for setting degree, when cancel
			controlType = InputManager.ControlType;
			pauseMenuIndex = 0;
		}
		GUI.Label(cancelOptionButtonTextRect, "CANCEL", saveCancelBtnStyle);
	}
	
	/// <summary>
	/// Clicked use skill button.
	/// </summary>
	public static void ClickedUseSkillButton()
	{	
		// Same mana check and tutorial step as the on-screen skill button, without the fire sound,
		// for callers outside OnGUI.
		if (GameModel.PlayerCar.CurrentMana >= GameModel.PlayerCar.LearnedSkill[0].ManaCost) 
		{
			GameModel.PlayerCar.UseSkill(GameModel.PlayerCar.LearnedSkill[0]);
			if(InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
			{
				InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialCurPhase);
			}
		}
	}
	
	/// <summary>
	/// Draws the d pad for control car.
	/// </summary>
	private void DrawDPad()
	{
		// This is form 1.03    
		if(GameManager.CurrentVersion > 102)
		{
			// On versions above 102, type 0 shows the d-pad image and the other types show brake
			// buttons.
			if(InputManager.ControlType == 0)
			{
				GUI.DrawTexture(dpadImageRect, dpadTex);
			}
			else
			{
				// IsBrake is cleared first and set again while a brake RepeatButton is held. Tilt
				// (type 1) gets only the left brake.
				InputManager.IsBrake = false;
				GUI.DrawTexture(dPadBrakeBGLeftRect, dpadBrakeLeftTex);
				if(GUI.RepeatButton(dPadBrakeLeftRect, "", skin.GetStyle("NoBGButton")))
				{
					InputManager.IsBrake = true;
				}
				
				if(InputManager.ControlType != 1)
				{
					GUI.DrawTexture(dPadBrakeBGRightRect, dpadBrakeRightTex);
					if(GUI.RepeatButton(dPadBrakeRightRect, "", skin.GetStyle("NoBGButton")))
					{
						InputManager.IsBrake = true;
					}
				}
			}
		}
		else
		{
			// Older versions always draw the d-pad image.
			GUI.DrawTexture(dpadImageRect, dpadTex);
		}
	}
	



	/// <summary>
	/// Draws the standing.
	/// </summary>
	private void DrawStanding ()
	{	
		// During the race the order comes from GameModel.RankCars, and after the end it comes from
		// ResultCar.
		if(WasEndGame)
		{
			_standingCar = GameModel.ResultCar;			
		}
		else
		{
			_standingCar = GameModel.RankCars;	
		}
		for (int i = 0; i < _standingCar.Count; i++)
		{
			if(_standingCar[i] == GameModel.PlayerCar)
			{
				// Car numbers start at 1, so avatars are indexed with carNumber - 1. The player
				// gets the bordered avatar, a highlight and a yellow rank label.
				GUI.DrawTexture(imageStandingRects[i], avatarBorder[_standingCar[i].carNumber - 1]);
				GUI.DrawTexture(imageStandingRects[i], avatarHighlight);
				
				GUI.Label(labelStandingRects[i],  yellowRankStrings[i + 1], rankTextStyle);
				
				if(GameModel.PlayerCar.IsDied)
					GUI.DrawTexture(imageStandingRects[i], crossOutTex);
			}
			else
			{
				GUI.DrawTexture(imageStandingRects[i], avatarsTex[_standingCar[i].carNumber - 1]);
				GUI.Label(labelStandingRects[i],  rankStrings[i + 1], rankTextStyle);
			}

			// Any car in GameModel.DeadCars gets the cross-out image.
			if(GameModel.DeadCars.Contains(_standingCar[i]))
			{
				GUI.DrawTexture(imageStandingRects[i], crossOutTex, ScaleMode.ScaleToFit);
			}
			
			// GUI.color is reset to white after each slot.
			GUI.color = Color.white;
		}
	}
	
	/// <summary>
	/// draw wrong way alert that you moving in wrong way on the track. This only happend if player is drive with direction to finish line
	/// </summary>
	private void DrawWrongWay()
	{
		GUI.DrawTexture(wrongWayRect, wrongWayBG);
	}
	
    /// <summary>
    /// hien thi cac modifier skill, modifier - to skill su dung ; modifier drop for drop saber ; modifier nitro; modifier homing; modifier global
    /// </summary>
	private void DrawModifierButtonSkill()
	{ 
		// Drop, homing and global buttons, tilted 0, -10 and 10 degrees.
		if(haveDrop)
		{
			DrawModifierButtonSkill(SkillForm.Drop, dropSkillRect, dropModifierTex, dropHighLightModifierTex, 0f);		
		}
		if(haveHoming)
		{
			DrawModifierButtonSkill(SkillForm.Homing, homingSkillRect, homingModifierTex, homingHighLightModifierTex, -10f);
		}
		if(haveGlobal)
		{
			DrawModifierButtonSkill(SkillForm.Global, globalSkillRect, globalModifierTex, globalHighLightModifierTex, 10f);
		}
	}
	
	/// <summary>
	/// draw modifier
	/// </summary>
	/// <param name='_skillForm'> skill form what draw modifier </param>
	/// <param name='_rect'> rect of modifier </param>
	/// <param name='_tex'> texture </param>
	/// <param name='_texHighlight'> highlight when be selected </param>
	/// <param name='_angle'> angle to draw modifier </param>
	private void DrawModifierButtonSkill(SkillForm _skillForm, Rect _rect, Texture _tex, Texture _texHighlight, float _angle)
	{		
		// Drawn only if the car owns the form. The highlight texture marks the form currently
		// selected.
		if (GameModel.PlayerCar.SkillFormList.Contains(_skillForm))
		{
			
			// The rotation applies to the texture only. It is undone before GUI.Button, so the
			// click area is the unrotated rect.
			GUIUtility.RotateAroundPivot(_angle, _rect.center);
			
			if (GameModel.PlayerCar.GetCurrentSkillForm() == _skillForm)
			{
				GUI.DrawTexture (_rect, _texHighlight);				
			}
			else
			{
				GUI.DrawTexture (_rect, _tex);
			}
			
			GUIUtility.RotateAroundPivot(-_angle, _rect.center);
			
			if (GUI.Button (_rect, "", skin.GetStyle ("NoBGButton")))
			{
				CameraControl.ShowEffectClickSkillButton(_skillForm);

				SoundManager.PlayClipEnum (SoundClipEnum.button_click, 0f, GameModel.PlayerCar.carTransform);
				// Selecting a form sets the car's indexSkillForm to that form's index. In a
				// waiting tutorial step the matching launch step is reported: LaunchDrop unless
				// the form is Homing or Global.
				GameModel.PlayerCar.indexSkillForm = GameModel.PlayerCar.GetIndexSkillForm (_skillForm);
				
				if(InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
				{
					InGameTutorialManager.InGameTutorialEnum _temp = InGameTutorialManager.InGameTutorialEnum.LaunchDrop;
					if(_skillForm == SkillForm.Homing)
					{
						_temp = InGameTutorialManager.InGameTutorialEnum.LaunchHoming;
					}
					else if(_skillForm == SkillForm.Global)
					{
						_temp = InGameTutorialManager.InGameTutorialEnum.LaunchGlobal;
					}
					InGameTutorialManager.staticScript.WaitProcessAction(_temp);
				}
			}
		}
	}
	
	/// <summary>
	/// turn modifier on or off 
	/// </summary>
	/// <param name='_skillForm'> turn on or off </param>
	/// <param name='_haveDraw'> state true: turn on; state flase: turn off </param>
	public void HaveDrawModifierButton(SkillForm _skillForm, bool _haveDraw)
	{
		// Forms other than the three are ignored.
		switch(_skillForm)
		{
		case SkillForm.Drop:
			haveDrop = _haveDraw;
			break;
		case SkillForm.Homing:
			haveHoming = _haveDraw;
			break;
		case SkillForm.Global:
			haveGlobal = _haveDraw;
			break;
		}
	}
	
	/// <summary>
	/// Draws the dodge button rectangle for detecte
	/// </summary>
	private void DrawDodgeButton()
	{
		// The warning loop starts once when the dodge warning appears and stops once when it goes.
		if (haveDrawDodgeButton)
		{
			if(!isPlayWarning)
			{
				SoundManager.PlayClipLoop(SoundClipEnum.warning, 0, "warning");
				isPlayWarning = true;
			}
			GUI.DrawTexture(dodgeAmmoRect, dodgeAmmoTex);
			
            // only show in editor
            if(Application.platform == RuntimePlatform.WindowsEditor)
            {
				// The test buttons report a left or right dodge to the car and hide the warning.
				if (GUI.Button(dodgeAmmoLeft, "DODGE LEFT"))
				{
					GameModel.PlayerCar.DodgeSuccess(true);
					HideDodge();
				}
				
				if (GUI.Button(DodgeAmmoRight, "DODGE RIGHT"))
				{
					GameModel.PlayerCar.DodgeSuccess(false);
					HideDodge();
				}
			}
		}
		else if(isPlayWarning)
		{
			SoundManager.StopLoopingClip("warning");
			isPlayWarning = false;
		}
	}
	
	/// <summary>
	/// Puts the warning back at its resting rect and marks it as not sliding. It also clears the
	/// car's active-dodge flag and stores the direction and callback; in a tutorial it advances to
	/// the next phase.
	/// </summary>
	public void LaunchDodge(CallBackComplete _callback, float angleDir)
	{
		dodgeAmmoRect = oldDodgeAmmoRect;
		haveDrawDodgeButton = true;
		haveActiveDodgeButton = false;
		GameModel.PlayerCar.WasActiveDodge = false;		
		_angleDir = angleDir;
		_callBack = _callback;
		if(InGameTutorialManager.IsTutorial())
		{
			InGameTutorialManager.staticScript.ChangeNextTutorialPhase();
		}
	}
	
	/// <summary>
	/// During a slide the warning stays up until _SliderDodgeButton ends. The direction and
	/// callback are cleared in both cases.
	/// </summary>
	public void HideDodge()
	{
		if(!haveActiveDodgeButton)
		{
			SoundManager.StopLoopingClip("warning");
			isPlayWarning = false;
			haveDrawDodgeButton = false;
		}	
		// set second AngleDir = 0, because another side.
		_angleDir = 0f;
		_callBack = null;
	}
	
	/// <summary>
	/// Moves the warning off screen in 20 steps of 0.1 s, or 2 s of scaled time. At 1280 px with
	/// the rect at x 448 and 384 wide, left steps are (384 + 448) / 20 = 41.6 px, ending at x -384;
	/// right steps are (1280 + 384 - 448) / 20 = 60.8 px, ending at 1664.
	/// </summary>
	private IEnumerator _SliderDodgeButton(bool isLeft)
	{
		haveActiveDodgeButton = true;
		
		float offset;
		
		if(isLeft == false)
		{
			offset = (Screen.width + dodgeAmmoRect.width - dodgeAmmoRect.x) / 20f;
		}
		else
		{
			offset = (dodgeAmmoRect.width + dodgeAmmoRect.x) / 20;
		}
		for(int i = 0; i < 20; i ++)
		{
			if(!isLeft)
			{
				dodgeAmmoRect = new Rect(
					dodgeAmmoRect.x + offset,
					dodgeAmmoRect.y,
					dodgeAmmoRect.width,
					dodgeAmmoRect.height
				);
				yield return new WaitForSeconds(0.1f);
			}
			else
			{
				dodgeAmmoRect = new Rect(
					dodgeAmmoRect.x - offset,
					dodgeAmmoRect.y,
					dodgeAmmoRect.width,
					dodgeAmmoRect.height
				);
				yield return new WaitForSeconds(0.1f);
			}
		}
		// Ending the slide hides the warning, and DrawDodgeButton then stops the warning sound.
		HaveDrawDodgeButton = false;
		haveActiveDodgeButton = false;
	}
	/// <summary>
	/// start animation output dodge button with animation slider from left or right side
	/// </summary>
	public static void SliderDodgeButton(bool isLeft)
	{
		// Started on the instance, so the coroutine runs on this component.
		staticScript.StartCoroutine(staticScript._SliderDodgeButton(isLeft));
	}
	
	#region Nitro Skill
	/// <summary>
	/// drawing button nitro skill
	/// </summary>
	public void DrawNitroButton()
	{
		// The nitro image is always drawn.
		GUI.DrawTexture(nitroSkillRect, nitroModifierTex);
		
		// The button is skipped while the tutorial ignores nitro input. A tap launches nitro and
		// reports the NitroFire step to a waiting tutorial.
		if(!InGameTutorialManager.HasIgnoreHandle(InGameTutorialManager.InGameTutorialEnum.LaunchNitro))
		{
			if(GUI.Button(nitroSkillRect, "", skin.GetStyle("NoBGButton")))
			{
				SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, GameModel.PlayerCar.carTransform);
				GameModel.PlayerCar.LaunchNitro();
				// Neu dang trong Huong Dan cach choi thi thuc hien tung buoc cua tung bai Huong Dan.
				if(InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess)
				{
					InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.NitroFire);
				}
			}
		}
	}
	
	/// <summary>
	/// drawing button nitro for timer auto supply nitro for
	/// </summary>
	public void DrawNitroCountdown()
	{
		// drawing button nitro show countdown
		GUI.DrawTexture(nitroSkillRect, nitroModifierGrayTex);
		
		// draw number countdown the next time will be supply nitro
		ShadowAndOutline.DrawOutline(nitroSkillRect, ((int)GameModel.PlayerCar.NitroFullCountdown).ToString(), countdownTimeLabelStyle, Color.black);
	}
	
	#endregion Nitro Skill
	
	/// <summary>
	/// Draw the being targeted missle drop indicator
	/// </summary>
	void DrawTargetingAmmunition()
	{
		// The arrows slide from the far rects toward the centre as the missile nears. The ratio of
		// remaining time to TargetHitCountdown picks the point, so with 2 of 4 s left each arrow
		// is halfway; Mathf.Lerp clamps the ratio to 0..1.
		float incomingCountdown = TargetingAmmunition.GetIncomingCountdown (GameModel.PlayerCar);
		Rect leftTargetArrowCurRect = new Rect(Mathf.Lerp(leftTargetArrowNearRect.x, leftTargetArrowFarRect.x, incomingCountdown / TargetHitCountdown), 
											leftTargetArrowNearRect.y, leftTargetArrowNearRect.width, leftTargetArrowNearRect.height);
		
		Rect rightTargetArrowCurRect = new Rect(Mathf.Lerp(rightTargetArrowNearRect.x, rightTargetArrowFarRect.x, incomingCountdown /TargetHitCountdown),
												rightTargetArrowNearRect.y, rightTargetArrowNearRect.width, rightTargetArrowNearRect.height);
		
		// The frame colour follows isWhiteTex, which Update flips every 0.3 s.
		if(isWhiteTex)
		{
			GUI.DrawTexture(beingTargetedFrameRect, beingTargetedWhiteFrameTex);
		}
		else
		{
			GUI.DrawTexture(beingTargetedFrameRect, beingTargetedRedFrameTex);
		}
		GUI.DrawTexture(leftTargetArrowCurRect, beingTargetedLeftArrowTex);
		GUI.DrawTexture(rightTargetArrowCurRect, beingTargetedRightArrowTex);
	}
	
	/// <summary>
	/// Draws the reflect icon indicating the remaining time of reflect ability
	/// </summary>
	void DrawReflectIcon()
	{
		// Full icon when the car can reflect everything; otherwise the grey icon with
		// ReflectCountdown as text.
		if(GameModel.PlayerCar.CanReflectAll)
		{
			GUI.DrawTexture(reflectShieldRect, reflectShieldTex);
		}
		else
		{
			GUI.DrawTexture(reflectShieldRect, reflectShieldGrayTex);
			GUI.Label (reflectShieldRect, GameModel.PlayerCar.ReflectCountdown.ToString (), GameManager.Skin.GetStyle ("MiddleLabelSmallBlue"));
		}
	}
	
	void DrawGlobalShieldIcon()
	{
		
	}
	
	/// <summary>
	/// Draws the final lap notify.
	/// </summary>
	private void DrawFinalLapNotify()
	{
		// Draws whichever note LaunchDrawNoteNotify chose.
		GUI.DrawTexture(curDrawRect, curDrawTex);
	}
	
	/// <summary>
	/// Draws the medal background, the rank of player and the stars of the match.
	/// </summary>
	private void DrawShowStar()
	{
		// The rank image is drawn only for places 0 to 2.
		GUI.DrawTexture(bgStarRect, bgStarTex);
		if(rankOfPlayer >= 0 && rankOfPlayer <= 2)
		{
			GUI.DrawTexture(numberRankRect, numbeRankTex[rankOfPlayer]);
		}
		
		// Each star is tilted about its own centre, at 14, 5, -5 and -14 degrees, and the tilt is
		// undone at once so rotations do not add up.
		GUIUtility.RotateAroundPivot(14f, starStartRect[0].center);
		GUI.DrawTexture(starStartRect[0], hasStarHighlight[0] ? starHighlightTex : starEmptyTex);
		GUIUtility.RotateAroundPivot(-14f, starStartRect[0].center);
		
		GUIUtility.RotateAroundPivot(5f, starStartRect[1].center);
		GUI.DrawTexture(starStartRect[1], hasStarHighlight[1] ? starHighlightTex : starEmptyTex);
		GUIUtility.RotateAroundPivot(-5f, starStartRect[1].center);
		
		GUIUtility.RotateAroundPivot(-5f, starStartRect[2].center);
		GUI.DrawTexture(starStartRect[2], hasStarHighlight[2] ? starHighlightTex : starEmptyTex);
		GUIUtility.RotateAroundPivot(5f, starStartRect[2].center);
		
		GUIUtility.RotateAroundPivot(-14f, starStartRect[3].center);
		GUI.DrawTexture(starStartRect[3], hasStarHighlight[3] ? starHighlightTex : starEmptyTex);
		GUIUtility.RotateAroundPivot(14f, starStartRect[3].center);
	}
	
	#region StartRace
	/// <summary>
	/// launch draw notify final match 
	/// </summary>
	/// <param name='index'> Index of rank player in match </param>
	/// <param name='isFinal'> Boolean check player is final or not </param>
	public void LaunchDrawNoteNotify(int index, bool isFinal)
	{
		// With isFinal false, the final-lap banner flashes, with its sound on versions above 102.
		// With isFinal true, the rank image for index shows steadily over the glow.
		isRankNotify = isFinal;
		if(!isFinal)
		{
			curDrawRect = finalLapRect;
			curDrawTex = finalLapTex;		
			
			if(GameManager.CurrentVersion > 102)
			{
				SoundManager.PlayClipEnum(SoundClipEnum.final_lap);
			}
		}
		else
		{
			curDrawRect = numberRankRect;
			// index must be 0 to 2, because numbeRankTex holds only three images.
			curDrawTex = numbeRankTex[index];
		}
		// The note lasts 3 s, counted down in OnGUI.
		finalLapFlashTime = 3f;
	}
	
	#region LaunchShowRank
	
	public static bool WasLaunchShowRank
	{
		set { staticScript.wasLaunchShowRank = value; }
		get { return staticScript.wasLaunchShowRank; }
	}
	/// <summary>
	/// Marks the launch before the first yield and shows the rank note. After 3 s it sets
	/// wasShowRank, so OnGUI starts the stars.
	/// </summary>
	IEnumerator _LaunchShowRank ()
	{
		wasLaunchShowRank = true;
		LaunchDrawNoteNotify(rankOfPlayer, true);
		yield return new WaitForSeconds(3);
		wasShowRank = true;		
	}
	#endregion
	
	#region LaunchShowStar
	
	public static bool WasLaunchShowStar
	{
		set { staticScript.wasLaunchShowStar = value; }
		get { return staticScript.wasLaunchShowStar; }
	}
	
	IEnumerator _LaunchShowStar ()
	{
		// The star count comes from GameManager.CurrentMapStar, and LaunchShowStar keeps the medal
		// board up for count * 2 + 5 seconds.
		int _starShowNumber = GameManager.CurrentMapStar;
		wasLaunchShowStar = true;		
		LaunchShowStar(_starShowNumber);
		// One star per second: its animation plays with the star's tilt, then the star lights and
		// its pulse clock restarts. After the last star the animation stops, and wasShowStar
		// follows 2 s later. The tilts match DrawShowStar, and starStartRect has four entries.
		for(int i = 0; i < _starShowNumber; i++)
		{
			
			float rotateStar = 0f;
			
			if( i == 0)
			{
				rotateStar = 14f;
			}
			else if( i == 1)
			{
				rotateStar = 5f;
			}
			else if( i == 2)
			{
				rotateStar = -5f;
			}
			else
			{
				rotateStar = -14f;
			}

			SoundManager.PlayClipEnum(SoundClipEnum.star);
			AnimatedImagesManager.PlayAnimatedImageRotate(starStartRect[i], GIFTNAMEENUM.Star , 0.1335f, rotateStar );
			yield return new WaitForSeconds(1);
			
			timeSinceShowedStar[i] = 0f;
			hasStarHighlight[i] = true;
			if(i == _starShowNumber - 1)
			{
				AnimatedImagesManager.StopPlaying();
				yield return new WaitForSeconds(2);
				wasShowStar = true;
			}
		}
		// With no stars there is only the 2 s wait before wasShowStar.
		if(_starShowNumber == 0)
		{
			yield return new WaitForSeconds(2);
			wasShowStar = true;
		}
	}

	/// <summary>
	/// launch draw gif star
	/// </summary>
	/// <param name='_starNumber'>
	/// number of star to draw
	/// </param>
	public void LaunchShowStar(int _starNumber)
	{
		// Three stars give 11 s of medal board.
		showStarTime = _starNumber * 2 + 5;
	}
	#endregion
	
	#region DpadRects
	
	/// <summary>
	/// Gets or sets the d pad left BGR ect.
	/// </summary>
	/// <value>
	/// The d pad left BGR ect.
	/// </value>
	public static Rect DPadLeftBGRect
	{
		// Static access to the steering rects set by InitRects. UpdateLRRect writes the background
		// rects through these setters.
		get { return staticScript.dPadLeftBGRect; }
		set{ staticScript.dPadLeftBGRect = value; }
	}
	
	/// <summary>
	/// Gets or sets the d pad left rect.
	/// </summary>
	/// <value>
	/// The d pad left rect.
	/// </value>
	public static Rect DPadLeftRect
	{
		get { return staticScript.dPadLeftRect; } 
		set { staticScript.dPadLeftRect = value; }
	}
	
	/// <summary>
	/// Gets or sets the d pad right BGR ect.
	/// </summary>
	/// <value>
	/// The d pad right BGR ect.
	/// </value>
	public static Rect DPadRightBGRect
	{
		get { return staticScript.dPadRightBGRect; }
		set{ staticScript.dPadRightBGRect = value; }
	}
	
	/// <summary>
	/// Gets or sets the d pad right rect.
	/// </summary>
	/// <value>
	/// The d pad right rect.
	/// </value>
	public static Rect DPadRightRect
	{
		get{ return staticScript.dPadRightRect; }
		set { staticScript.dPadRightRect = value;  }
	}
	
	/// <summary>
	/// Moves the left or right d pad background to be centered on the tap position.
	/// </summary>
	public static void UpdateLRRect(Vector2 _tapPos, bool isLeft)
	{
		// Keeps the size and centres the rect on the tap. A 192 px background tapped at (200, 300)
		// lands at (104, 204).
		if(isLeft)
		{
			DPadLeftBGRect = new Rect(
				_tapPos.x - DPadLeftBGRect.width / 2f,
				_tapPos.y - DPadLeftBGRect.height / 2f,
				DPadLeftBGRect.width,
				DPadLeftBGRect.height
			);
		}
		else
		{
			DPadRightBGRect = new Rect(
				_tapPos.x - DPadRightBGRect.width / 2f,
				_tapPos.y - DPadRightBGRect.height / 2f,
				DPadRightBGRect.width,
				DPadRightBGRect.height
			);
		}
	}
	
	#endregion
	
	#region SkillRects
	
	/// <summary>
	/// Gets or sets skill button rect
	/// </summary>
	/// <value>
	/// The use main skill rect.
	/// </value>
	public static Rect UseMainSkillRect
	{ 
		get { return staticScript.useMainSkillRect; }
		set { staticScript.useMainSkillRect = value; }
	}

	#endregion
	
	/// <summary>
	/// Gets or sets the dodge ammo rect.
	/// </summary>
	/// <value>
	/// The dodge ammo rect.
	/// </value>
	public static Rect DodgeAmmoRect
	{
		// Writing this moves the live warning rect. LaunchDodge still restores oldDodgeAmmoRect.
		get { return staticScript.dodgeAmmoRect; }
		set { staticScript.dodgeAmmoRect = value; }
	}

	/// <summary>
	/// Gets or sets the dodge ammo right.
	/// </summary>
	/// <value>
	/// The dodge ammo right.
	/// </value>
	public static Rect DodgeAmmoRight
	{
		get { return staticScript.dodgeAmmoRight; }
		set { staticScript.dodgeAmmoRight = value; }
	}

	/// <summary>
	/// Gets or sets the dodge ammo left.`
	/// </summary>
	/// <value>
	/// The dodge ammo left.
	/// </value>
	public static Rect DodgeAmmoLeft
	{
		get { return staticScript.dodgeAmmoLeft; }
		set { staticScript.dodgeAmmoLeft = value; }
	}
	
	/// <summary>
	/// Gets or sets the pause button rect.
	/// </summary>
	public static Rect PauseButtonRect
	{
		get { return staticScript.pauseButtonRect; }
		set { staticScript.pauseButtonRect = value; }
	}
	
	/// <summary>
	/// Gets or sets the reset button rect.
	/// </summary>
	public static Rect ResetButtonRect
	{
		get { return staticScript.resetButtonRect; }
		set { staticScript.resetButtonRect = value; }
	}
	
	/// <summary>
	/// Resizes the generic Star.
	/// </summary>
	/// <param name='_indexStar'>
	/// _index star.
	/// </param>
	/// <param name='fromRect'>
	/// From rect.
	/// </param>
	/// <param name='toRect'>
	/// To rect.
	/// </param>
	/// <param name='time'>
	/// Time.
	/// </param>
	private void ResizeStar(int _indexStar, Rect fromRect, Rect toRect, float time)
	{
		// Mathf.Lerp clamps time to 0..1: 0 gives fromRect, 0.5 the midpoint, and 1 or more gives
		// toRect. The fields are set through the array element, so the stored struct itself
		// changes.
		starStartRect[_indexStar].x = Mathf.Lerp (fromRect.x, toRect.x, time);
		starStartRect[_indexStar].y = Mathf.Lerp (fromRect.y, toRect.y, time);
		starStartRect[_indexStar].width = Mathf.Lerp (fromRect.width, toRect.width, time);
		starStartRect[_indexStar].height = Mathf.Lerp (fromRect.height, toRect.height, time);
	}
	
	/// <summary>
	/// Resizes the rank.
	/// </summary>
	/// <param name='fromRect'>
	/// From rect.
	/// </param>
	/// <param name='toRect'>
	/// To rect.
	/// </param>
	/// <param name='time'>
	/// Time.
	/// </param>
	private void ResizeRank(Rect fromRect, Rect toRect, float time)
	{
		// The same interpolation, written into numberRankRect in place.
		numberRankRect.x = Mathf.Lerp (fromRect.x, toRect.x, time);
		numberRankRect.y = Mathf.Lerp (fromRect.y, toRect.y, time);
		numberRankRect.width = Mathf.Lerp (fromRect.width, toRect.width, time);
		numberRankRect.height = Mathf.Lerp (fromRect.height, toRect.height, time);
	}
	
	/// <summary>
	/// Resizes the highlight.
	/// </summary>
	/// <param name='fromRect'>
	/// From rect.
	/// </param>
	/// <param name='toRect'>
	/// To rect.
	/// </param>
	/// <param name='time'>
	/// Time.
	/// </param>
	private void ResizeHighlight(Rect fromRect, Rect toRect, float time)
	{
		// The same for the glow. FixedUpdate calls it with the same time as ResizeRank, so both
		// scale together.
		highlightCuDrawrect.x = Mathf.Lerp (fromRect.x, toRect.x, time);
		highlightCuDrawrect.y = Mathf.Lerp (fromRect.y, toRect.y, time);
		highlightCuDrawrect.width = Mathf.Lerp (fromRect.width, toRect.width, time);
		highlightCuDrawrect.height = Mathf.Lerp (fromRect.height, toRect.height, time);
	}
	
	/// <summary>
	/// Resets the data of previous match when start another match
	/// </summary>
	public static void ResetDataOfPrevMatch()
	{
		// Clears the gold transfer state, the player's grand prix row, the rank pulse, the medal
		// board time and the rank and star flags, so the next match replays them. The floating
		// gold text is hidden at once.
		EffectManager.Hide(staticScript.goldRewardObj, 0f);
		staticScript.goldReward = 0;
		staticScript.goldDisplay = 0;
		staticScript.wasMoveGold = false;
		staticScript.launchMoveGoldCountdown = 0f;
		staticScript.goldWin = 0;
		staticScript.wasLaunchMoveGold = false;
		staticScript.rankGrandprix = -1;
		staticScript.firstShowResult = true;
		staticScript.timeResizeRank = 0f;		
		staticScript.showStarTime = 0f;
		staticScript.timeSinceShowedStar = new float[4];
		HasStarHighlight = new bool[4];
		WasShowRank = false;
		WasShowStar = false;
		WasLaunchShowRank = false;
		WasLaunchShowStar = false;
	}
	
	public void CompleteMoveGold()
	{
		// Called for each arriving gold icon. A click effect appears under the camera at the
		// player's standing position, counted from 1.
		GameObject tempCompleteMove = EffectManager.ShowEffect(GraphicalEffect.ClickSkillButton, Vector3.zero, 0.5f);
		
		tempCompleteMove.transform.parent = CameraControl.ParentCamera;
		tempCompleteMove.transform.localPosition = CameraControl.GetPositionEffectStanding (rankPlayer + 1);
		// The reward rises by 10 per icon and is capped at goldWin.
		goldReward += 10;
		if(goldReward > goldWin)
		{
			goldReward = goldWin;
		}	
		// The first arrival creates a long-lived text effect showing GameManager.Gold and punches
		// it. Later arrivals show Gold + goldReward and punch its scale by 0.3 for 0.1 s.
		if(goldRewardObj == null)
		{	
			goldRewardObj = EffectManager.ShowEffect(GraphicalEffect.GoldItemHit, Vector3.zero,9999f);
			goldRewardObj.transform.parent = CameraControl.ParentCamera;
			goldRewardObj.transform.localPosition = CameraControl.GetPositionEffectStanding (rankPlayer + 1);
			goldRewardObj.transform.localScale = new Vector3 (0.05f, 0.05f, 0.05f);
			goldRewardObj.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);
			goldRewardObj.GetComponent<TextMesh>().text = string.Empty + GameManager.Gold;
			Utility.PunchText(goldRewardObj, 0.5f, new Vector3(0.1f, 0.1f, 0.1f), 0.5f);
		}
		else
		{
			goldRewardObj.GetComponent<TextMesh>().text = string.Empty + (GameManager.Gold + goldReward);
			
			Hashtable hash = new Hashtable();
			hash.Add("x", 0.3f);// - Scale
			hash.Add("y", 0.3f);
			hash.Add("z", 0.3f);
			
			hash.Add("time", 0.1f);
			iTween.PunchScale(goldRewardObj, hash);
		}
	}
		
	#endregion
	
}
