/*
 * Records unlocked achievements, shows each one in turn as a banner that grows to full size while
 * its gold or screw reward is granted, and draws a scrollable achievement list that slides onto
 * and off the screen. The static AddAchivement overloads update achievedList, which holds at most
 * one entry per achievement ID and map ID pair, and append the same triple to
 * achievementDisplayQueue. Update starts the queue head through ShowNextAchievement, which sets
 * the banner text and tier and then calls Reward. All static members go through staticScript, so
 * Awake must have run before any of them is called. achievedList is saved as comma-separated
 * "id-value-map" text through PlayerData and is rebuilt from it by LoadAchievement.
 */
using System.Collections.Generic;

using UnityEngine;

public class AchievementHandler : MonoBehaviour
{
	/// <summary>
	/// Single instance that every static member reads and writes. Awake assigns it, so if several
	/// instances exist, the last one to wake is used.
	/// </summary>
	static AchievementHandler staticScript;

	/// <summary>
	/// Text and background tier of the banner currently shown. ShowNextAchievement sets both, and
	/// the tier indexes achievementBGs.
	/// </summary>
	string showingAchievementString;
	int currentAchievementTier;
	Texture2D thumbVerticalOldTex;
	public Texture2D thumbVerticalNewTex;
	public Texture[] achievementBGs;
	Rect smallDisplayRect;
	Rect smallDesDisplayRect;
	Rect fullDisplayRect;
	Rect curentDisplayRect;
	Rect fullDesDisplayRect;
	Rect desDisplayRect;
	/// <summary>
	/// Set only by Reward for DODGE_STREAK, from PlayerData.GetDodSequence. GetValueDrawReward
	/// later reads it to choose gold or screws for the list row, so it stays 0 until that reward
	/// has run in this session.
	/// </summary>
	float lastestDodgeStreak;
	public Texture[] medalsAchievementTex;
	public Texture[] typeRewardAchievementText;
	public Texture backgroundParentTex;
	Rect fullScreenRect;
	Rect achievementListBGRect;
	Rect achievementListScrollParentRect;
	Rect viewScrollRect;
	Rect[] groupRowRect;
	Rect groupRowBGRect;
	Rect iconInRowRect;
	Rect nameAchieveInRowRect;
	Rect descriptionAchieveInRowRect;
	Rect medalAchieveInRowRect;
	Rect goldRewardAchieveInRowRect;
	Rect screwRewardAchieveInRowRect;
	Rect goldLabelAchieveInRowRect;
	Rect screwLabelAchieveInRowRect;
	Rect achievementButtonRect;
	GUIStyle achievementButtonStyle;
	GUIStyle valueRewardLabel;
	GUIStyle titleAchievementRowLabel;
	GUIStyle descriptionAchievementRowLabel;
	GUIStyle verticalScrollBarStyle;
	GUIStyle horizontalScrollBarStyle;
	/// <summary>
	/// Has no assignment in this class and so stays 0. That makes it the on-screen y that the list
	/// slides to, while maximumY is the off-screen start.
	/// </summary>
	float minimumY;
	bool startingShowAchievement;
	bool startingHideAchievement;
	bool isShowingAchievement;
	/// <summary>
	/// These flags drive the list's slide. LaunchShowAchievement and LaunchHideAchievement set one
	/// of the first two, FixedUpdate clears it once timerShowHide reaches 0, and OnGUI hides the
	/// toggle button while either is set.
	/// </summary>
	bool isTestingAchievement;
	int selectedAchievement;
	string[] achievementTestList;
	float verticalScrollPos;
	/// <summary>
	/// Touch-drag state for CheckTouchHideAchievement. fingerIdDrag ties Moved and Ended events to
	/// the finger that began the drag, and lengthDrag adds up the vertical travel that sets the
	/// scroll speed.
	/// </summary>
	int currentFingerID;
	Vector2 origional;
	Vector2 destination;
	bool isTouching;
	bool isHoldingScroll;
	int fingerIdDrag;
	float lengthDrag;
	float startTimeStamp;
	/// <summary>
	/// Each entry is {achievement ID, value, map ID}. The head stays in the list while its banner
	/// is showing and is removed only by OnFinishedDisplayingAchievement.
	/// </summary>
	List<int[]> achievementDisplayQueue = new List<int[]>();
	/// <summary>
	/// Starts far above achievementShowDuration, so no banner is drawn at startup and Update may
	/// start the first queued entry at once.
	/// </summary>
	float timeSinceStartShowingAchievement = 9999f;
	float timeUntillFullyShow = 1f;
	/// <summary>
	/// Total banner time in seconds. The grow animation in Update takes the first half second of
	/// it.
	/// </summary>
	float achievementShowDuration = 4f;
	/// <summary>
	/// Entries are {achievement ID, value, map ID}. AddAchivement replaces an existing entry with
	/// the same ID and map instead of adding a second one.
	/// </summary>
	List<int[]> achievedList = new List<int[]>();
	/// <summary>
	/// Achievements where a smaller value beats the stored one; HasAchievementDone compares them
	/// the other way round.
	/// </summary>
	AchievementIDEnum[] lowerIsBetterList = new AchievementIDEnum[]{AchievementIDEnum.FIXED_RECORD, AchievementIDEnum.SELF_IMPROVEMENT};
	/// <summary>
	/// AddAchivement skips SaveAchievement for these, although they still enter achievedList and
	/// the display queue.
	/// </summary>
	AchievementIDEnum[] repeatableList = new AchievementIDEnum[]{AchievementIDEnum.DESTROY_BY_MACHINEGUN, AchievementIDEnum.DEATH_ON_HEAVEN_GATE};
	/// <summary>
	/// Three rows of seven icons, filled by InitTexs and chosen by GetTypeAchievementTex using the
	/// row's type and map index.
	/// </summary>
	Texture[][] iconTypeAchievementTex = new Texture[][]{new Texture[7], new Texture[7], new Texture[7]};
	public Texture[] groupRowBGTex = new Texture[2];
	Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// The field initializer reads Screen.height when the component is created. This y puts the
	/// list one screen height above the view, which is where the show animation starts.
	/// </summary>
	float maximumY = -Screen.height;
	float durationAppear = 1f;
	/// <summary>
	/// Runs from 1 down to 0 during a slide. durationAppear is the number of seconds the full run
	/// takes.
	/// </summary>
	float timerShowHide = 1f;
	/// <summary>
	/// Text typed into DrawTestAchievement's fields. It is passed to int.Parse, so text that isn't
	/// a number throws a FormatException when Add is pressed.
	/// </summary>
	string valueStringTest = "0";
	string mapStringTest = "0";

	/// <summary>
	/// Static access to the instance flag. It stays true through the hide slide and becomes false
	/// only when FixedUpdate finishes that slide.
	/// </summary>
	public static bool IsShowingAchievement
	{
		get { return staticScript.isShowingAchievement; }
		set { staticScript.isShowingAchievement = value; }
	}

	void Awake()
	{
		// Static calls such as AddAchivement or LoadAchievement dereference this, so they throw if
		// made before this Awake.
		staticScript = this;
	}

	// Use this for initialization
	void Start()
	{
		// This comes before InitRects, which reads Common.achievementNo and the other Common
		// tables.
		Common.LoadAchievementData();

		// InitRects reads groupRowRect[0], so it needs Common.achievementNo to be at least 1.
		// InitStyles needs GameManager.Skin to hold the named styles.
		InitRects();
		InitTexs();
		InitStyles();
		
		List<string> achievements = new List<string>();
		// Collects the enum names in declaration order for DrawTestAchievement's selection grid.
		// The selected index is turned back into a value with Enum.Parse on the same name.
		foreach(AchievementIDEnum achiDefi in System.Enum.GetValues(typeof(AchievementIDEnum)))
		{
			achievements.Add( achiDefi.ToString());
		}
		
		achievementTestList = achievements.ToArray();
	}

	void InitStyles()
	{
		// The copies let the font-size changes below apply to this handler without changing the
		// shared skin.
		achievementButtonStyle = new GUIStyle(GameManager.Skin.GetStyle("AchievementButton"));
		horizontalScrollBarStyle = new GUIStyle(GameManager.Skin.horizontalScrollbar);
		verticalScrollBarStyle = new GUIStyle(GameManager.Skin.verticalScrollbar);
		valueRewardLabel = new GUIStyle(GameManager.Skin.GetStyle("valueRewardLabel"));
		titleAchievementRowLabel = new GUIStyle(GameManager.Skin.GetStyle("TitleAchievementRowLabel"));
		descriptionAchievementRowLabel = new GUIStyle(GameManager.Skin.GetStyle("DescriptionAchievementRowLabel"));
		// The vertical scrollbar uses its hover background at rest too, so it looks the same
		// whether or not the pointer is over it.
		verticalScrollBarStyle.normal.background = verticalScrollBarStyle.hover.background;
		// Screens 720 pixels wide or narrower get smaller row fonts, so titles, descriptions and
		// reward numbers still fit the fixed-ratio row rects.
		if(Screen.width <= 720)
		{
			titleAchievementRowLabel.fontSize = 12;
			descriptionAchievementRowLabel.fontSize = 10;
			valueRewardLabel.fontSize = 12;
		}
	}

	void InitTexs()
	{
		for(int i = 0; i < iconTypeAchievementTex.Length; i++)
		{
			for(int j = 0; j < iconTypeAchievementTex[i].Length; j++)
			{
				// Loads icon_<row+1>_<column>, so iconTypeAchievementTex[1][3] comes from
				// "Textures/Achievements/icons/icon_2_3". A missing resource leaves null in that
				// slot.
				iconTypeAchievementTex[i][j] = (Texture)Resources.Load("Textures/Achievements/icons/icon_"+(i+1)+"_"+j);
			}
		}
	}

	void InitRects()
	{
		float achievementButtonWidth = Screen.width*0.225f;
		// The button height keeps a 113:316 ratio to its width. An x of 38.75% plus half of the
		// 22.5% width puts the button's center at the middle of the screen.
		float achievementButtonHeight = achievementButtonWidth*113/316;
		achievementButtonRect = new Rect(Screen.width*0.3875f,0,achievementButtonWidth,achievementButtonHeight);
		
		float fullDisplayAchievementHieght = Screen.height*0.15f;
		// The banner is 15% of the screen high, and its width keeps a 509:74 ratio to that height.
		// At 1280x720 it is 108 high and about 742.9 wide, with x about 268.5 and y 144.
		float fullDisplayAchievementWidth = fullDisplayAchievementHieght*509/74;
		float pos1 = (Screen.width-fullDisplayAchievementWidth)/2;
		float pos2 = Screen.height*0.2f;
		fullDisplayRect = new Rect(pos1,pos2,fullDisplayAchievementWidth,fullDisplayAchievementHieght);
		curentDisplayRect = fullDisplayRect;
			
		// The text rect is inset 10% from the banner's left and top and is 90% as wide, so it runs
		// to the banner's right edge, and 80% as high.
		fullDesDisplayRect = new Rect(pos1+fullDisplayAchievementWidth*0.1f,pos2+fullDisplayAchievementHieght*0.1f,fullDisplayAchievementWidth*0.9f,fullDisplayAchievementHieght*0.8f);
		desDisplayRect = fullDesDisplayRect;
		
		float smallWidth = fullDisplayAchievementWidth/2;
		// The small start rect is half the full width and one eighth of the full width high, and
		// it shares the full rect's vertical center. At 1280x720 that is about 371.5 by 92.9 at y
		// of about 151.6.
		float smallHeight = fullDisplayAchievementWidth/8;
		float smallPos1 = (Screen.width-smallWidth)/2;
		float smallPos2 = pos2+fullDisplayAchievementHieght/2-smallHeight/2; 
		smallDisplayRect = new Rect(smallPos1,smallPos2,smallWidth,smallHeight);
		
		float desSmallWidth = fullDesDisplayRect.width/2;
		float desSmallHeight = fullDesDisplayRect.height/8;
		// The small text rect is indented by 15% of the small banner width and centered on the
		// full text rect's middle. Update interpolates between it and fullDesDisplayRect.
		float desSmallPos1 = (Screen.width-smallWidth)/2+smallWidth*0.15f;
		float desSmallPos2 = fullDesDisplayRect.y+fullDesDisplayRect.height/2-smallHeight/2; 
		smallDesDisplayRect = new Rect(desSmallPos1,desSmallPos2,desSmallWidth,desSmallHeight);

		// The list group starts off-screen above. The show animation in FixedUpdate replaces this
		// rect.
		fullScreenRect = new Rect(0,maximumY, Screen.width, Screen.height);
		
		// Init rect for Achievement List
		
		// Background
		float achievementBGHeight = Screen.height*0.95f;
		float achievementBGWidth = achievementBGHeight*926/624;
		// The background is placed so its left edge sits 45.9% of its width left of the screen
		// center, and it starts 2% of the screen height above the top.
		achievementListBGRect = new Rect(Screen.width/2 - achievementBGWidth*0.459f, -Screen.height*0.02f, achievementBGWidth,achievementBGHeight);
		
		// Scroll parent backgrount
		float achievementScrollParentPosX = achievementListBGRect.width*0.065f;
		float achievementScrollParentPosY = achievementListBGRect.height*0.15f;
		float achievementScrollParentBGWidth = achievementListBGRect.width*0.772f;
		float achievementScrollParentBGHeight = achievementListBGRect.height*0.75f;
		// These offsets are taken from the background's size, so the scroll area stays inside the
		// background art at any resolution.
		achievementListScrollParentRect = new Rect(achievementListBGRect.x+achievementScrollParentPosX, achievementListBGRect.y+achievementScrollParentPosY, achievementScrollParentBGWidth, achievementScrollParentBGHeight);
		
		// Scroll view rect
		viewScrollRect = new Rect(0,0, achievementListScrollParentRect.width*0.96f, achievementListScrollParentRect.height*0.25f*Common.achievementNo);
		
		// Group achievement rect list
		groupRowRect = new Rect[Common.achievementNo];
		for(int i = 0 ; i < groupRowRect.Length; i++)
		{
			// The row height, viewScrollRect.height divided by achievementNo, equals the 25% step
			// used for y, so the rows tile with no gaps or overlap.
			groupRowRect[i] = new Rect(0, i*(achievementListScrollParentRect.height*0.25f), viewScrollRect.width, viewScrollRect.height/Common.achievementNo);
		}
		
		// Init group achievement inner rect to display if is achieved
		float widthGroupRow = groupRowRect[0].width;
		float heightGroupRow = groupRowRect[0].height;
		
		float iconHeaderWidth = heightGroupRow*0.9f;
		
		float margin = heightGroupRow*0.05f;
		
		// BG for achieved
		groupRowBGRect = new Rect(-widthGroupRow*0.005f, -heightGroupRow*0.1f, widthGroupRow*1.02f, heightGroupRow*1.3f);
		
		// Icon inside
		iconInRowRect = new Rect(margin, margin, iconHeaderWidth, iconHeaderWidth);
		
		// Name achievement
		float heightRowAchievement = heightGroupRow*0.2f;
		float widthNameRowAchievement =  (widthGroupRow-margin*2-iconHeaderWidth)*0.7f;
		// The name and description column starts after the icon and takes 70% of the width left
		// over. The rest is kept for the medal and the reward.
		nameAchieveInRowRect = new Rect(margin*2+iconHeaderWidth, margin*2.5f, widthNameRowAchievement, heightRowAchievement);
		
		// Description Achievement
		descriptionAchieveInRowRect = new Rect(nameAchieveInRowRect.x,nameAchieveInRowRect.y+heightRowAchievement,widthNameRowAchievement,iconHeaderWidth-heightRowAchievement);
		
		// Medal Achievement
		float medalIconWidth = iconHeaderWidth/2;
		float medalIconHeight = iconHeaderWidth/1.5f;
		float balalanceRewardPosX = nameAchieveInRowRect.x+widthNameRowAchievement+margin+medalIconWidth*1.5f;
		float balanceRewardPosY = margin;
		// The medal is a square with side iconHeaderWidth/1.5. Its x sits past the name column by
		// the margin plus 1.5 times half the icon size.
		medalAchieveInRowRect = new Rect(balalanceRewardPosX,balanceRewardPosY,medalIconHeight,medalIconHeight);
		
		// Gold reward texture
		float valueRewardPosX = balalanceRewardPosX;
		float valueRewardPosY = balanceRewardPosY+medalIconWidth;
		float valueRewardWidth = medalIconWidth;
		float goldRewardHeight = valueRewardWidth*63/107;
		float screwRewardHeight = valueRewardWidth*72/97;
		// The reward icons sit below the medal top by half the icon size and are shifted right by
		// a third of their width. Their heights keep 63:107 for gold and 72:97 for screws.
		goldRewardAchieveInRowRect = new Rect(valueRewardPosX+valueRewardWidth/3, valueRewardPosY, valueRewardWidth, goldRewardHeight);
		screwRewardAchieveInRowRect = new Rect(valueRewardPosX+valueRewardWidth/3, valueRewardPosY, valueRewardWidth, screwRewardHeight);
		
		// Gold reward value
		goldLabelAchieveInRowRect = new Rect(valueRewardPosX-valueRewardWidth, valueRewardPosY, valueRewardWidth*1.3f, goldRewardHeight);
		screwLabelAchieveInRowRect = new Rect(valueRewardPosX-valueRewardWidth, valueRewardPosY, valueRewardWidth*1.3f, screwRewardHeight);
	}

	// Update is called once per frame
	void Update()
	{
		if(timeSinceStartShowingAchievement < achievementShowDuration)
		{
			// The factor is doubled and Mathf.Lerp clamps it to 1, so the banner grows from the
			// small rect to the full rect during the first 0.5 s, for example halfway at 0.25 s,
			// and then stays full.
			curentDisplayRect.x = Mathf.Lerp(smallDisplayRect.x,fullDisplayRect.x, 2*timeSinceStartShowingAchievement);
			curentDisplayRect.y = Mathf.Lerp(smallDisplayRect.y,fullDisplayRect.y, 2*timeSinceStartShowingAchievement);
			curentDisplayRect.width = Mathf.Lerp(smallDisplayRect.width,fullDisplayRect.width, 2*timeSinceStartShowingAchievement);
			curentDisplayRect.height = Mathf.Lerp(smallDisplayRect.height,fullDisplayRect.height, 2*timeSinceStartShowingAchievement);
			
			desDisplayRect.x = Mathf.Lerp(smallDesDisplayRect.x,fullDesDisplayRect.x,2*timeSinceStartShowingAchievement);
			desDisplayRect.y = Mathf.Lerp(smallDesDisplayRect.y,fullDesDisplayRect.y,2*timeSinceStartShowingAchievement);
			desDisplayRect.width = Mathf.Lerp(smallDesDisplayRect.width,fullDesDisplayRect.width,2*timeSinceStartShowingAchievement);
			desDisplayRect.height = Mathf.Lerp(smallDesDisplayRect.height,fullDesDisplayRect.height,2*timeSinceStartShowingAchievement);
			
			timeSinceStartShowingAchievement += Time.deltaTime;
			// OnFinishedDisplayingAchievement may start the next entry, which resets the timer to
			// 0. Because of that, the check below is false in this same frame.
			if(timeSinceStartShowingAchievement >= achievementShowDuration)
			{
				OnFinishedDisplayingAchievement();
			}		
		}
		// This starts the queue when no banner is running: at startup, or after the queue emptied
		// and AddAchivement added a new entry.
		if(timeSinceStartShowingAchievement >= achievementShowDuration && achievementDisplayQueue.Count > 0)
		{
			ShowNextAchievement();
		}
		CheckTouchHideAchievement();
	}

	void FixedUpdate()
	{
		if(startingShowAchievement)
		{
			// In FixedUpdate, Time.deltaTime gives the fixed step, so each slide takes
			// durationAppear seconds of fixed steps.
			timerShowHide -= Time.deltaTime/durationAppear;
			float percentage = Mathf.Lerp(2,0,timerShowHide);
			float tempMinimumY = Mathf.Lerp(minimumY,maximumY,timerShowHide);
			// The result is y times (1 - percentage). With maximumY -720, y is -720 at timer 1,
			// -270 at 0.75, 0 at 0.5, 90 at 0.25 and 0 at 0. The list overshoots below its resting
			// place and settles back.
			tempMinimumY -= tempMinimumY*percentage;
			fullScreenRect = new Rect(0,tempMinimumY, Screen.width, Screen.height);
			if(timerShowHide <= 0)
			{
				startingShowAchievement = false;
			}
		}
		if(startingHideAchievement)
		{
			timerShowHide -= Time.deltaTime/durationAppear;
			float percentage = Mathf.Lerp(2,0,timerShowHide);
			float tempMaximumY = Mathf.Lerp(maximumY,minimumY,timerShowHide);
			// The result is y times (1 + percentage). With maximumY -720, y is 0 at timer 1, -720
			// at 0.5, -1350 at 0.25 and -2160 at 0, so the list accelerates upward and off-screen.
			tempMaximumY += tempMaximumY*percentage;
			fullScreenRect = new Rect(0,tempMaximumY, Screen.width, Screen.height);
			if(timerShowHide <= 0)
			{
				startingHideAchievement = false;
				// Only here does the list stop being drawn. LaunchHideAchievement leaves the flag
				// true so that the slide-out is still visible.
				isShowingAchievement = false;
			}
		}
		// Display the achievement box, make the user cannot see the finish balance
		if(timeSinceStartShowingAchievement < achievementShowDuration && GamePresentation.staticScript!= null)
		{
			// While a banner is running, this is set back to 3 on every fixed step. The null check
			// lets the handler run in scenes without a GamePresentation.
			GamePresentation.staticScript.timeShowFinishBoardCountdown = 3;
		}
	}

	void OnFinishedDisplayingAchievement()
	{
		// The queue can't be empty here, because the timer is only restarted by
		// ShowNextAchievement, which reads the head entry that this line removes.
		achievementDisplayQueue.RemoveAt(0);
		if(achievementDisplayQueue.Count > 0)
		{
			ShowNextAchievement();
		}
	}

	public static void AddAchivement(AchievementIDEnum achievementType)
	{
		// Value and map both default to 0. Achievements without a map are stored and looked up
		// under map 0.
		AddAchivement(achievementType,0,0);
	}

	public static void AddAchivement(AchievementIDEnum achievementType, int achievValue)
	{
		AddAchivement(achievementType,achievValue,0);
	}

	public static void AddAchivement(AchievementIDEnum achievementType, int achievValue, int mapID)
	{
		if(achievementType == AchievementIDEnum.SELF_IMPROVEMENT) Debug.Log(achievValue+", "+mapID);

		// At CurrentVersion 102 or below, nothing is recorded, queued, rewarded or saved. OnGUI
		// also hides the list for these versions.
		if(GameManager.CurrentVersion <= 102)
		{
			return;
		}
		
		bool isNewAchievement = true;
		
		int achievementID = (int)achievementType;
		for(int i = 0; i < staticScript.achievedList.Count; i++)
		{
			// The first entry with the same ID and map gets the new value whatever it is. For
			// example, FIXED_RECORD on map 2 stored at 150 becomes {id, 120, 2} when 120 is added.
			if(staticScript.achievedList[i][0] == achievementID && staticScript.achievedList[i][2] == mapID)
			{
				staticScript.achievedList[i] = new int[]{achievementID,achievValue,staticScript.achievedList[i][2]};
				isNewAchievement = false;
				break;
			}
		}
		
		if(isNewAchievement)
		{
			staticScript.achievedList.Add(new int[]{achievementID,achievValue,mapID});
		}
		
		// Every call queues a banner, and the reward is paid later when ShowNextAchievement shows
		// it. This method does not check HasAchievementDone, so two calls queue and pay twice;
		// DrawTestAchievement checks it first.
		staticScript.achievementDisplayQueue.Add(new int[]{(int)achievementType,achievValue,mapID});

		if(System.Array.IndexOf(staticScript.repeatableList, achievementType) < 0) // Won't save if this is a repeatable achievement
		{
			// This saves the whole in-memory list, not just the new entry.
			staticScript.SaveAchievement();
		}
	}

	static void Reward(AchievementIDEnum achievementType, int achievValue, int mapID)
	{
		// Balances are recorded before the switch. The differences after it decide which popups
		// and transaction log entries to create, so amounts are never tracked separately.
		int rewardedGold = GameManager.Gold;
		int rewardedScrew = GameManager.Screws;
		switch(achievementType)
		{
		// Only the exact values listed pay out. Any other value, such as FIXED_RECORD 100, adds
		// nothing, so no popup or log entry follows, but the profile is still saved.
		case AchievementIDEnum.FIXED_RECORD:
			if(achievValue == 90)
			{
				GameManager.Screws += 100;
			}
			else if(achievValue == 120)
			{
				GameManager.Screws += 20;
			}
			else if(achievValue == 150)
			{
				GameManager.Screws += 10;
			}
		break;
		case AchievementIDEnum.SELF_IMPROVEMENT:
			// ForCheckGold is raised by the same amount as Gold in every case that pays gold.
			GameManager.Gold+=10*achievValue;
			GameManager.ForCheckGold += 10*achievValue;
		break;
		case AchievementIDEnum.GRAND_PRIX_PERFECT_WIN:
				GameManager.Screws+=500;
		break;
		// The amounts its popup announces for the upgrade tier.
		case AchievementIDEnum.BUY_EACH_UPGRADE:
			if(achievValue == 4)
			{
				GameManager.Screws += 400;
			}
			else if(achievValue == 1)
			{
				GameManager.Screws += 200;
			}
			else if(achievValue == 2)
			{
				GameManager.Screws += 100;
			}
		break;
		case AchievementIDEnum.WIN_ALL_MAP:
			GameManager.Gold+=1000;
			GameManager.ForCheckGold += 1000;
		break;

		case AchievementIDEnum.WIN_EACH_SERIES:
			GameManager.Gold+=1000;
			GameManager.ForCheckGold += 1000;
			break;
		
		case AchievementIDEnum.PEACEFULL_WIN:
			GameManager.Gold+=250;
			GameManager.ForCheckGold += 250;
		break;
		
		case AchievementIDEnum.DODGE_STREAK:
			// The amount comes from the current dodge sequence, not from achievValue. A streak of
			// 5 pays 2^5 = 32 gold, and a streak of 12 pays 4096/10, truncated to 409 screws.
			staticScript.lastestDodgeStreak = PlayerData.GetDodSequence();
			if(staticScript.lastestDodgeStreak < 10)
			{
				int valueGold = (int)Mathf.Pow(2, staticScript.lastestDodgeStreak);
				GameManager.Gold+= (int)Mathf.Pow(2, staticScript.lastestDodgeStreak);
				GameManager.ForCheckGold += valueGold;
			}
			else
			{
				GameManager.Screws+= (int)(Mathf.Pow(2, staticScript.lastestDodgeStreak)/10);
			}
		break;

		case AchievementIDEnum.DODGE_COUNT:
			// The map's dodge success count chooses between gold and screws, but the amount uses
			// achievValue. With achievValue 3 and a count under 10, that is 8 gold.
			if(GameManager.NumberOfMapDodgeSuccess[GameManager.CurrentMapID] < 10)
			{
				int valueGold = (int)Mathf.Pow(2, achievValue);
				Debug.Log(valueGold);
				GameManager.Gold+= valueGold;
				GameManager.ForCheckGold += valueGold;
			}
			else
			{
				GameManager.Screws+= (int)(Mathf.Pow(2, achievValue)/10);
			}
			break;

		case AchievementIDEnum.NITROCEPTION:
			GameManager.Gold+=50;
			GameManager.ForCheckGold += 50;
		break;

		case AchievementIDEnum.TOTAL_METER:
			// Only the four listed thresholds pay. For example, 50000 adds 5000 gold.
			switch(achievValue)
			{
			case 1000:
				GameManager.Gold+=100;
				GameManager.ForCheckGold += 100;
				break;
			case 5000:
				GameManager.Gold+=500;
				GameManager.ForCheckGold += 500;
				break;
			case 50000:
				GameManager.Gold+=5000;
				GameManager.ForCheckGold += 5000;
				break;
			case 100000:
				GameManager.Gold+=10000;
				GameManager.ForCheckGold += 10000;
				break;
			}
		break;

		case AchievementIDEnum.DROP_EVADE:
			switch(achievValue)
			{
			case 1:
				GameManager.Screws+=10;
				break;
			case 10:
				GameManager.Screws+=50;
				break;
			case 100:
				GameManager.Screws+=250;
				break;
			}
		break;

		case AchievementIDEnum.DESTROY_BY_STOCK_AMMO:
			switch(achievValue)
			{
			case 1:
				GameManager.Screws+=10;
				break;
			case 10:
				GameManager.Screws+=20;
				break;
			case 50:
				GameManager.Screws+=50;
				break;
			case 100:
				GameManager.Screws+=100;
				break;
			}
		break;

		case AchievementIDEnum.DESTROY_BY_DROP:
			switch(achievValue)
			{
			case 1:
				GameManager.Screws+=20;
				break;
			case 10:
				GameManager.Screws+=40;
				break;
			case 50:
				GameManager.Screws+=100;
				break;
			case 100:
				GameManager.Screws+=200;
				break;
			}
		break;
		
		case AchievementIDEnum.DESTROY_BY_HOMING:
			switch(achievValue)
			{
			case 1:
				GameManager.Screws+=5;
				break;
			case 10:
				GameManager.Screws+=10;
				break;
			case 50:
				GameManager.Screws+=25;
				break;
			case 100:
				GameManager.Screws+=50;
				break;
			}
		break;

		case AchievementIDEnum.DESTROY_BY_GLOBAL:
			switch(achievValue)
			{
			case 1:
				GameManager.Screws+=5;
				break;
			case 10:
				GameManager.Screws+=10;
				break;
			case 50:
				GameManager.Screws+=25;
				break;
			case 100:
				GameManager.Screws+=50;
				break;
			}
		break;

		case AchievementIDEnum.DESTROY_BY_MACHINEGUN:
			GameManager.Screws+=20;
		break;

		case AchievementIDEnum.WIN_WITH_ALL_TANKS:
			GameManager.Screws+=1000;
		break;

		case AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT:
			switch(achievValue)
			{
			case 10:
				GameManager.Screws+=10;
				break;
			case 50:
				GameManager.Screws+=50;
				break;
			case 100:
				GameManager.Screws+=100;
				break;
			}
		break;

		case AchievementIDEnum.DESTROY_ALL:
			GameManager.Gold+=200;
			GameManager.ForCheckGold += 200;
		break;
		}

		// For TOTAL_METER at 5000, goldEarned is 500. That gives a "+500 Gold" popup and a
		// transaction entry {500, id, 5000, map}.
		int goldEarned = GameManager.Gold - rewardedGold;
		if(goldEarned > 0)
		{
			RewardEffect(goldEarned, 3f, true);
			TransactionLog.AddAction(TransactionAction.FinishAchievement, new int[]{goldEarned, (int)achievementType, achievValue, mapID});
		}
		int screwEarned = GameManager.Screws - rewardedScrew;
		if(screwEarned > 0)
		{
			RewardEffect(screwEarned, 3f, false);
			TransactionLog.AddScrewAction(TransactionAction.FinishAchievement, new int[]{screwEarned, (int)achievementType, achievValue, mapID});
		}

		// The profile is saved on every call, even when neither balance changed.
		PlayerData.SaveProfile(GameManager.ProfileID);
	}

	static void RewardEffect(int amount, float duration, bool isGold)
	{
		SoundManager.PlayClipEnum(SoundClipEnum.PickedGold, 0f);
		Transform cameraTrans = CameraControl.ParentCamera;
		// The effect is placed 7 units in front of the camera and one unit below it, then parented
		// to the camera. Setting transform.parent keeps the world position, so the popup then
		// follows the camera.
		GameObject effectObj = EffectManager.ShowEffect(GraphicalEffect.GoldItemHit, cameraTrans.position + 7 * cameraTrans.forward - cameraTrans.up, duration);
		effectObj.transform.parent = CameraControl.ParentCamera;
		effectObj.transform.localEulerAngles = new Vector3(0,0,0);

		string goldStr = "+"+amount;
		if(isGold) goldStr+=" Gold";
		else goldStr+=" Screws";

		// The effect object must carry a TextMesh. For a gold amount of 250 the text reads "+250
		// Gold".
		effectObj.GetComponent<TextMesh>().text = goldStr;
		Utility.PunchText(effectObj, 1f);
	}

	/// <summary>
	/// Returns true when the first entry for this ID and map has a value at least as good as
	/// achievValue. For FIXED_RECORD stored at 150, asking 120 gives false and 150 gives true; for
	/// TOTAL_METER stored at 5000, asking 50000 gives false. With no entry it returns false.
	/// </summary>
	public static bool HasAchievementDone(AchievementIDEnum achievementType, int achievValue, int mapID)
	{
		int achievementID = (int)achievementType;
		for(int i = 0; i < staticScript.achievedList.Count; i++)
		{
			if(staticScript.achievedList[i][0] == achievementID && staticScript.achievedList[i][2] == mapID)
			{
				bool lowerIsBetter = System.Array.IndexOf(staticScript.lowerIsBetterList, achievementType)>=0;
				int storedValue = staticScript.achievedList[i][1];
				if(lowerIsBetter && achievValue < storedValue)
				{
					return false;
				}
				else if(!lowerIsBetter && achievValue > storedValue)
				{
					return false;
				}
				return true;
			}
		}
		return false;
	}

	void ShowNextAchievement()
	{
		// Resetting the timer starts the grow animation and banner drawing in Update and OnGUI.
		// The entry stays at the queue head until the 4 seconds are over.
		timeSinceStartShowingAchievement = 0;
		SoundManager.PlayClipEnum(SoundClipEnum.achievement_unlocked);
		
		AchievementIDEnum achievementID = (AchievementIDEnum)achievementDisplayQueue[0][0];
		int  achievValue = achievementDisplayQueue[0][1];
		int mapID = achievementDisplayQueue[0][2];

        // A value with no matching case leaves the banner text and tier from the previous
        // achievement unchanged.
        switch (achievementID)
        {
            case AchievementIDEnum.BUY_EACH_UPGRADE:
                if (achievValue == 4)
                {
                    showingAchievementString = "Achievement Unlocked: Allstar. Reward: 400 screw";
                    currentAchievementTier = 2;
                }
                else if (achievValue == 1)
                {
                    showingAchievementString = "Achievement Unlocked: 2nd Generation. Reward: 200 screw";
                    currentAchievementTier = 0;
                }
                else if (achievValue == 2)
                {
                    showingAchievementString = "Achievement Unlocked: 3nd Generation. Reward: 100 screw";
                    currentAchievementTier = 1;
                }
            break;

            case AchievementIDEnum.DEATH_ON_HEAVEN_GATE:
                showingAchievementString = "Achievement Unlocked: Death on Heaven Gate. Reward: 1 gold";
				currentAchievementTier = 2;
            break;

            case AchievementIDEnum.DESTROY_ALL:
                showingAchievementString = "Achievement Unlocked: Terminator. Reward: 200 gold";
				currentAchievementTier = 2;
            break;

            case AchievementIDEnum.DESTROY_BY_DROP:
				switch (achievValue)
				{
	                case 1:
	                    showingAchievementString = "Achievement Unlocked: Drop Novice. Reward: 20 screw";
	                    currentAchievementTier = 0;
	                break;
	                case 10:
	                 	showingAchievementString = "Achievement Unlocked: Drop Lover. Reward: 40 screw";
	                    currentAchievementTier = 0;
	                break;
	                case 50:
	                    showingAchievementString = "Achievement Unlocked: Drop Expert. Reward: 100 screw";
	                    currentAchievementTier = 1;
	                break;
	                case 100:
	                {
	                   showingAchievementString = "Achievement Unlocked: Drop Master. Reward: 200 screw";
	                    currentAchievementTier = 2;
	               }
	               break;
               }
            break;

            case AchievementIDEnum.DESTROY_BY_GLOBAL:
				switch (achievValue)
				{
  	                case 1:
  	                    showingAchievementString = "Achievement Unlocked: Global Novice. Reward: 5 screw";
  	                    currentAchievementTier = 0;
  	                break;
  	                case 10:
  	                 	showingAchievementString = "Achievement Unlocked: Global Lover. Reward: 10 screw";
  	                    currentAchievementTier = 0;
  	                break;
  	                case 50:
  	                    showingAchievementString = "Achievement Unlocked: Global Veteran. Reward: 25 screw";
  	                    currentAchievementTier = 1;
  	                break;
  	                case 100:
  	                {
  	                   showingAchievementString = "Achievement Unlocked: Global Master. Reward: 50 screw";
  	                    currentAchievementTier = 2;
  	               }
  	               break;
                 }
            break;

            case AchievementIDEnum.DESTROY_BY_HOMING:
				switch (achievValue)
				{
					case 1:
						showingAchievementString = "Achievement Unlocked: Homing Novice. Reward: 5 screw";
	                	currentAchievementTier = 0;
	                break;
	                case 10:
	                 	showingAchievementString = "Achievement Unlocked: Homing Lover. Reward: 10 screw";
	                    currentAchievementTier = 1;
	                break;
	                case 50:
	                    showingAchievementString = "Achievement Unlocked: Homing Veteran. Reward: 25 screw";
	                    currentAchievementTier = 2;
	                break;
	                case 100:
	                {
	                   showingAchievementString = "Achievement Unlocked: Homing Master. Reward: 50 screw";
	                    currentAchievementTier = 2;
	               }
	               break;
               }
            break;

            case AchievementIDEnum.DESTROY_BY_MACHINEGUN:
                showingAchievementString = "Achievement Unlocked: Machine Gun Kill. Reward: 10 screw";
                currentAchievementTier = 1;
                break;

            case AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT:
				switch (achievValue)
				{
	                case 10:
	                    showingAchievementString = "Achievement Unlocked: Machine Gun Lover. Reward: 10 screw";
	                    currentAchievementTier = 1;
	                break;
	                case 50:
	                 showingAchievementString = "Achievement Unlocked: Machine Gun Psychopath. Reward: 50 screw";
	                    currentAchievementTier = 2;
	                break;
	                case 100:
	                {
	                   showingAchievementString = "Achievement Unlocked: Machine Gun Cultist. Reward: 100 screw";
	                    currentAchievementTier = 2;
	               }
	               break;
               }
            break;

            case AchievementIDEnum.DESTROY_BY_STOCK_AMMO:
				switch (achievValue)
				{
	                case 1:
	                    showingAchievementString = "Achievement Unlocked: Shooter. Reward: 10 screw";
	                    currentAchievementTier = 0;
	                break;
	                case 10:
	                 	showingAchievementString = "Achievement Unlocked: Maskman. Reward: 20 screw";
	                    currentAchievementTier = 1;
	                break;
	                case 50:
	                    showingAchievementString = "Achievement Unlocked: Expert Shooter. Reward: 50 screw";
	                    currentAchievementTier = 2;
	                break;
	                case 100:
	                {
	                   showingAchievementString = "Achievement Unlocked: Dead Shot. Reward: 100 screw";
	                    currentAchievementTier = 2;
	               }
	               break;
               }
            break;

            case AchievementIDEnum.DODGE_COUNT:
                if (achievValue < 10)
                {
                    // Mathf.Pow returns a float, so a value of 4 reads "Reward: 16 gold".
                    // Common.mapNames is indexed here by the map ID as stored, starting at 0.
                    showingAchievementString = "Achievement Unlocked: Invisible " + achievValue + " times map " + Common.mapNames[mapID] + ". Reward: " + Mathf.Pow(2, achievValue) + " gold";
                }
                else
                {
                    showingAchievementString = "Achievement Unlocked: Invisible " + achievValue + " times map " + Common.mapNames[mapID] + ". Reward: " + (int)(Mathf.Pow(2, achievValue) / 10) + " screw";
                }
                currentAchievementTier = 2;
            break;

            case AchievementIDEnum.DODGE_STREAK:
                if (achievValue < 10)
                {
                    showingAchievementString = "Achievement Unlocked: Invisible Break. Reward: " + Mathf.Pow(2, achievValue) + " gold";
                }
                else
                {
                    showingAchievementString = "Achievement Unlocked: Invisible Break. Reward: " + (int)(Mathf.Pow(2, achievValue) / 10) + " screw";
                }
                currentAchievementTier = 2;
            break;

            case AchievementIDEnum.DROP_EVADE:
				switch (achievValue)
                {
                    case 1:
                        showingAchievementString = "Achievement Unlocked: Quick Thinking I. Reward: 10 screw";
                        currentAchievementTier = 0;
                        break;
                    case 10:
                        showingAchievementString = "Achievement Unlocked: Quick Thinking II. Reward: 50 screw";
                        currentAchievementTier = 1;
                        break;
                    case 100:
                        showingAchievementString = "Achievement Unlocked: Wanted. Reward: 100 screw";
                        currentAchievementTier = 2;
                        break;
                }
            break;

            case AchievementIDEnum.FIXED_RECORD:
				switch (achievValue)
				{
					case 150:
	                    showingAchievementString = "Achievement Unlocked: Record Breaker I. Reward: 10 screw";
	                    currentAchievementTier = 0;
	                break;
	                case 120:
	                 showingAchievementString = "Achievement Unlocked: Record Breaker II. Reward: 20 screw";
	                    currentAchievementTier = 1;
	                break;
	                case 90:
	                    showingAchievementString = "Achievement Unlocked: No More Record. Reward: 100 screw";
	                    currentAchievementTier = 2;
	                break;
                }
                
                // The map name is appended after any of the three tier texts, for example
                // "...Reward: 20 screw: " followed by the name of map mapID.
                showingAchievementString += ": " + Common.mapNames[mapID];
            break;


            case AchievementIDEnum.GRAND_PRIX_PERFECT_WIN:
                showingAchievementString = "Achievement Unlocked: Second to None. Reward: 500 screw";
                currentAchievementTier = 2;
            break;

            case AchievementIDEnum.NITROCEPTION:
                showingAchievementString = "Achievement Unlocked: Nitroception. Reward: 50 gold";
                currentAchievementTier = 1;
            break;

            case AchievementIDEnum.PEACEFULL_WIN:
                showingAchievementString = "Achievement Unlocked: The Tourist. Reward: 250 gold";
                currentAchievementTier = 1;
            break;

            case AchievementIDEnum.SELF_IMPROVEMENT:
                // achievValue is an int, so 135 gives "Time: 02:15:00". The minutes come from
                // integer division and the seconds from the remainder.
                string time = string.Format("Time: {0:00}:{1:00}:{2:00}",Mathf.FloorToInt(achievValue / 60), Mathf.FloorToInt(achievValue%60), Mathf.FloorToInt((achievValue % 1) * 100));
                showingAchievementString = "Achievement Unlocked: Faster "+time+": "+Common.mapNames[mapID]+". Reward: "+(achievValue*10)+" gold";
                currentAchievementTier = 1;
            break;

            case AchievementIDEnum.TOTAL_METER:
				switch (achievValue)
				{
	                case 1000:
	                    showingAchievementString = "Achievement Unlocked: The Ruler I. Reward: 100 gold";
	                    currentAchievementTier = 0;
	                break;
	                case 5000:
	                 showingAchievementString = "Achievement Unlocked: The Ruler II. Reward: 500 gold";
	                    currentAchievementTier = 0;
	                break;
	                case 50000:
	                    showingAchievementString = "Achievement Unlocked: The Ruler III. Reward: 5000 gold";
	                    currentAchievementTier = 0;
	                break;
	                case 100000:
	                {
	                   showingAchievementString = "Achievement Unlocked: The Ruler IV. Reward: 10000 gold";
	                    currentAchievementTier = 0;
	               }
	               break;
                }
            break;

            case AchievementIDEnum.WIN_ALL_MAP:
                showingAchievementString = "Achievement Unlocked: Race Tracks Legend. Reward: 1000 gold";
				currentAchievementTier = 1;
            break;

            case AchievementIDEnum.WIN_EACH_SERIES:
                showingAchievementString = "Achievement Unlocked: Tanks Expert. Reward: 1000 gold";
                currentAchievementTier = 1;
            break;

            case AchievementIDEnum.WIN_WITH_ALL_TANKS:
                showingAchievementString = "Achievement Unlocked: Tanks Master. Reward: 1000 screw"; 
                currentAchievementTier = 2;
            break;
        }
        
		// The reward is paid at the same moment the banner starts, so its popup appears together
		// with the banner.
		Reward(achievementID, achievValue, mapID);

	}
	
	void OnGUI()
	{
		// Nothing is drawn while a level is loading, neither the banner nor the list.
		if(GameManager.IsLoadingLevel)
		{
			return;
		}
		if(timeSinceStartShowingAchievement < achievementShowDuration)
		{
			DrawAchievement();
		}

		// The list and its toggle button exist only in scene index 2, and only for versions above
		// 102.
		if(GameManager.CurrentSceneIndex == 2 && GameManager.CurrentVersion > 102)
		{
			if(isShowingAchievement)
			{	
				// The list is drawn before the button, so the button is drawn on top of it.
				DrawAchievementList();
			}
			
			// Hiding the button during a slide prevents a press from starting the opposite slide
			// halfway through.
			if (!startingHideAchievement && !startingShowAchievement)
			{
				if (GUI.Button(achievementButtonRect, string.Empty, achievementButtonStyle))
				{
					if (!isShowingAchievement)
					{
						LaunchShowAchievement();
					}
					else
					{
						LaunchHideAchievement();
					}
				}
			}
		}
	}
	
	void DrawAchievement()
	{
		GUI.DrawTexture(curentDisplayRect, achievementBGs[currentAchievementTier]);
		// The text is drawn inside desDisplayRect, which Update shrinks and grows together with
		// the background.
		ShadowAndOutline.DrawOutline(desDisplayRect, showingAchievementString, GameManager.Skin.label, Color.black, Color.white, 1f);
	}

	void DrawTestAchievement()
	{
		GUI.Box(new Rect(0,0,Screen.width,Screen.height),string.Empty);
		// The grid index points into achievementTestList, so it maps back to an enum value through
		// its name.
		selectedAchievement = GUI.SelectionGrid(new Rect(Screen.width*0.2f,Screen.height*0.1f,Screen.width*0.6f,Screen.width*0.4f),selectedAchievement,achievementTestList,3);
		
		GUI.Label(new Rect(Screen.width*0.2f,Screen.width*0.5f,Screen.width*0.1f,Screen.height*0.1f),"Value: ");
		valueStringTest = GUI.TextField(new Rect(Screen.width*0.3f,Screen.width*0.5f,Screen.width*0.1f,Screen.height*0.1f),valueStringTest);
		
		GUI.Label(new Rect(Screen.width*0.4f,Screen.width*0.5f,Screen.width*0.1f,Screen.height*0.1f),"Map: ");
		mapStringTest = GUI.TextField(new Rect(Screen.width*0.5f,Screen.width*0.5f,Screen.width*0.1f,Screen.height*0.1f),mapStringTest);
		
		if(GUI.Button(new Rect(Screen.width*0.6f,Screen.width*0.5f,Screen.width*0.1f,Screen.height*0.1f),"Add"))
		{
			// The enum is re-parsed from the selected name for both the check and the add. An
			// entry that is already as good is only logged as an error.
			if(!HasAchievementDone((AchievementIDEnum)System.Enum.Parse(typeof(AchievementIDEnum), achievementTestList[selectedAchievement]) ,int.Parse(valueStringTest) ,int.Parse(mapStringTest)))
			{
				AddAchivement((AchievementIDEnum)System.Enum.Parse(typeof(AchievementIDEnum), achievementTestList[selectedAchievement]) ,int.Parse(valueStringTest) ,int.Parse(mapStringTest));
			}
			else
			{
				Debug.LogError("Has already store "+(AchievementIDEnum)System.Enum.Parse(typeof(AchievementIDEnum), achievementTestList[selectedAchievement])+" "+valueStringTest+" "+mapStringTest);
			}
		}
		if(GUI.Button(new Rect(Screen.width*0.7f,Screen.width*0.5f,Screen.width*0.1f,Screen.height*0.1f),"Clear Achievement"))
		{
			// This removes the saved key for the current profile only. achievedList in memory is
			// not cleared until LoadAchievement runs again.
			EncryptedPlayerPrefs.DeleteKey(GameManager.ProfileID+"_achievement");
		}
	}

	void DrawAchievementList()
	{
		// Everything is drawn inside fullScreenRect, so the slide in FixedUpdate moves the
		// background, scroll view and rows together.
		GUI.BeginGroup(fullScreenRect);
		GUI.DrawTexture(achievementListBGRect, backgroundParentTex);
		
		// GUI.skin is shared, so the thumb texture and width are changed only around this scroll
		// view and are put back after EndScrollView on every frame.
		thumbVerticalOldTex = GUI.skin.verticalScrollbarThumb.normal.background;
		float oldWidth = GUI.skin.verticalScrollbarThumb.fixedWidth;
		GUI.skin.verticalScrollbarThumb.normal.background = thumbVerticalNewTex;
		GUI.skin.verticalScrollbarThumb.fixedWidth = 40;
		scrollPosition = GUI.BeginScrollView(achievementListScrollParentRect, scrollPosition, viewScrollRect, horizontalScrollBarStyle, verticalScrollBarStyle);
		for(int i=0; i < groupRowRect.Length; i++)
		{
			GUI.BeginGroup(groupRowRect[i]);
			// Achievement has achieved
			// BG for achieved
			if(HasAchievementInAchievedList(Common.indexAchievement[i],(Common.mapIndexAchievement[i] == 0 ? 0 : (Common.mapIndexAchievement[i] -1))))
			{
				GUI.DrawTexture(groupRowBGRect,groupRowBGTex[1]);
			}
			else // show description if this achievement not achieved
			{
				GUI.DrawTexture(groupRowBGRect,groupRowBGTex[0]);
				// A row not yet achieved shows its description with the first-tier numbers from
				// GetDescriptionDefaultReplaced.
				GUI.Label(descriptionAchieveInRowRect,GetDescriptionDefaultReplaced(Common.indexAchievement[i],Common.mapIndexAchievement[i], Common.descriptionAchievementList[i]),descriptionAchievementRowLabel);
			}
			
			// The icon uses the unconverted map index, so it has to be below 7 to fit an icon row.
			GUI.DrawTexture(iconInRowRect, GetTypeAchievementTex(Common.typeAchievement[i],Common.mapIndexAchievement[i]));
			GUI.Label(nameAchieveInRowRect,Common.nameAchievementList[i],titleAchievementRowLabel);
			
			// show the reward and description if achievement has achieved
			if(HasAchievementInAchievedList(Common.indexAchievement[i],(Common.mapIndexAchievement[i] == 0 ? 0 : (Common.mapIndexAchievement[i] -1))))
			{
				// For achieved rows, the description, medal and reward come from
				// GetValueDrawReward. Its text is drawn in the same rect that unachieved rows use.
				DrawRewardInAchievementList(Common.indexAchievement[i],Common.mapIndexAchievement[i],i);
			}
			GUI.EndGroup();	
		}
		
		GUI.EndScrollView();
		GUI.skin.verticalScrollbarThumb.normal.background = thumbVerticalOldTex;
		GUI.skin.verticalScrollbarThumb.fixedWidth = oldWidth;
		GUI.EndGroup();	
	}
	
	void DrawRewardInAchievementList(int _achievementNumber, int _mapIDCur, int indexDescription)
	{
		int valueMedal = 0;
		int rewardType = 0;
		float value = 0;
		string description = string.Empty;
		
		// The method fills all four outputs from achievedList. If no entry matches, they stay at
		// medal 0, gold, value 0 and the plain description.
		GetValueDrawReward(_achievementNumber, out valueMedal, out rewardType ,out value, _mapIDCur, out description, indexDescription);
		
		GUI.Label(descriptionAchieveInRowRect,description,descriptionAchievementRowLabel);
		GUI.DrawTexture(medalAchieveInRowRect, medalsAchievementTex[valueMedal]);
		// The reward type also indexes typeRewardAchievementText, so that array needs the gold
		// texture at 0 and the screw texture at 1.
		if(rewardType == 1)	// 1 screw, 0 gold
		{
			GUI.DrawTexture(screwRewardAchieveInRowRect,typeRewardAchievementText[rewardType]);
			GUI.Label(screwLabelAchieveInRowRect,value+string.Empty,valueRewardLabel);
		}
		else
		{
			GUI.DrawTexture(screwRewardAchieveInRowRect,typeRewardAchievementText[rewardType]);
			GUI.Label(goldLabelAchieveInRowRect,value+string.Empty,valueRewardLabel);
		}
	}
	
	int GetValueByAchievement(int achievementID,int mapID)
	{
		// This uses the same 1-based to stored-map conversion as DrawAchievementList. It returns
		// the value of the first matching entry, or 0.
		if(mapID > 0) mapID--;
		for(int i = 0; i < achievedList.Count; i++)
		{
			int[] achiev = achievedList[i];
			if(achievementID == achiev[0] && mapID == achiev[2])
			{
				return achiev[1];
			}
		}
		return 0;
	}
	
	void GetValueDrawReward(int _achievementNumber, out int _medalIndex, out int _typeRewardIndex, out float _value, int _mapIDCur, out string _description, int indexDescription)
	{
		if(_achievementNumber == 102)
		{
			Debug.Log("dasdasd");
		}
		
		// These defaults mean gold, medal 0 and value 0 when no entry has this achievement number.
		_value = 0;
		_medalIndex = 0;
		_typeRewardIndex = 0;
		_description = Common.descriptionAchievementList[indexDescription];
		
		// Every entry with this ID is visited, whatever its map. Medal and value come from the
		// last matching entry, while a placeholder is replaced by the first matching entry,
		// because Replace finds nothing after that.
		for(int i = 0 ; i < achievedList.Count; i++)
		{
			if(achievedList[i][0]==_achievementNumber)
			{
				int valueAchieved = achievedList[i][1];
				// Enum.Parse accepts the number as a string, so the row's achievement number is
				// converted to the enum value with that number.
				switch ((AchievementIDEnum)(System.Enum.Parse(typeof(AchievementIDEnum), _achievementNumber + string.Empty)))
				{
					case AchievementIDEnum.BUY_EACH_UPGRADE:
						_typeRewardIndex = 1;
					if(valueAchieved == 4)
					{
						_medalIndex = 0;
						_value = 100;
					}
					else if(valueAchieved == 1)
					{
						_medalIndex = 2;
						_value =200;
					}
					else if(valueAchieved == 2)
					{
						_medalIndex = 1;
						_value =400;
					}
					_description = _description.Replace("{value_variable}",valueAchieved+"");
					break;
					case AchievementIDEnum.DEATH_ON_HEAVEN_GATE:
						_value = 1;
						_medalIndex = 0;
					break;
					case AchievementIDEnum.DESTROY_ALL:
						_value = 200;
						_typeRewardIndex = 0;
						_medalIndex = 0;
					break;
					case AchievementIDEnum.DESTROY_BY_DROP:
						_typeRewardIndex = 1;
					
						if(valueAchieved == 1)
						{
							_medalIndex = 2;
							_value = 20;
						}
						else if(valueAchieved == 10)
						{
							_medalIndex = 2;
							_value = 40;
						}
						else if(valueAchieved == 50)
						{
							_medalIndex = 1;
							_value = 100;
						}
						else if(valueAchieved == 100)
						{
							_medalIndex = 0;
							_value = 200;
						}
						_description = _description.Replace("{value_variable}",valueAchieved+"");
					break;
					case AchievementIDEnum.DESTROY_BY_GLOBAL:
						_typeRewardIndex = 1;
						if(valueAchieved == 1)
						{
							_medalIndex = 2;
							_value = 5;
						}
						else if(valueAchieved == 10)
						{
							_medalIndex = 2;
							_value = 10;
						}
						else if(valueAchieved == 50)
						{
							_medalIndex = 1;
							_value = 25;
						}
						else if(valueAchieved == 100)
						{
							_medalIndex = 0;
							_value = 50;
						}
						_description = _description.Replace("{value_variable}",valueAchieved+"");
					break;
					case AchievementIDEnum.DESTROY_BY_HOMING:
						_typeRewardIndex = 1;
						if(valueAchieved == 1)
						{
							_medalIndex = 2;
							_value = 5;
						}
						else if(valueAchieved == 10)
						{
							_medalIndex = 1;
							_value = 10;
						}
						else if(valueAchieved == 50)
						{
							_medalIndex = 0;
							_value = 25;
						}
						else if(valueAchieved == 100)
						{
							_medalIndex = 0;
							_value = 50;
						}
						_description = _description.Replace("{value_variable}",valueAchieved+"");
					break;
					
					case AchievementIDEnum.DESTROY_BY_MACHINEGUN:
						_typeRewardIndex = 1;
						_medalIndex = 1;
						_value = 10;
					break;

					case AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT:
						_typeRewardIndex = 1;
						if(valueAchieved == 10)
						{
							_medalIndex = 1;
							_value = 10;
						}
						else if(valueAchieved == 50)
						{
							_medalIndex = 0;
							_value = 50;
						}
						else if(valueAchieved == 100)
						{
							_medalIndex = 0;
							_value = 100;
						}
						_description = _description.Replace("{value_variable}",valueAchieved+"");
					break;
				
					case AchievementIDEnum.DESTROY_BY_STOCK_AMMO:
						_typeRewardIndex = 1;
						if(valueAchieved == 1)
						{
							_medalIndex = 2;
							_value = 10;
						}
						else if(valueAchieved == 10)
						{
							_medalIndex = 1;
							_value = 20;
						}
						else if(valueAchieved == 50)
						{
							_medalIndex = 0;
							_value = 50;
						}
						else if(valueAchieved == 100)
						{
							_medalIndex = 0;
							_value = 100;
						}
						_description = _description.Replace("{value_variable}",valueAchieved+"");
					break;
					
					case AchievementIDEnum.DODGE_COUNT:
						// The count comes from the entry for this row's map, not from the entry
						// being visited. A count of 4 shows 16 gold; a count of 11 shows 2048/10,
						// or 204 screws, with medal 0.
						int times = GetValueByAchievement(_achievementNumber,_mapIDCur);
					
						if(times < 10)
						{
							_medalIndex = 1;
							_value = (int)Mathf.Pow (2,times);
						}
						else
						{
							_typeRewardIndex = 1;
							_value = (int)(Mathf.Pow (2,times)/10);
						}
						// The text is filled in only by the entry whose stored map matches this
						// row's 1-based map index.
						if(achievedList[i][2] == _mapIDCur-1)
						{
							_description = _description.Replace("{value_variable}",valueAchieved+"");
							_description = _description.Replace("{map_variable}",Common.mapNames[_mapIDCur-1]);
						}
					break;
					
					case AchievementIDEnum.DODGE_STREAK:
						// The count comes from the map-0 entry. Gold or screws is chosen by
						// lastestDodgeStreak, which stays 0 until a DODGE_STREAK reward has run,
						// so the gold branch applies until then.
						times = GetValueByAchievement(_achievementNumber,0);
						if(lastestDodgeStreak < 10)
						{
							_medalIndex = 1;
							_value = (int)Mathf.Pow (2,times);
						}
						else
						{
							_typeRewardIndex = 1;
							_medalIndex = 0;
							_value = (int)(Mathf.Pow (2,times)/10);
						}
						_description = _description.Replace("{value_variable}",times+"");
					break;
					
					case AchievementIDEnum.DROP_EVADE:
						if(valueAchieved == 1)
						{
							_medalIndex = 2;
							_value = 10;
						}
						else if(valueAchieved == 10)
						{
							_medalIndex = 1;
							_value = 50;
						}
						else if(valueAchieved == 100)
						{
							_medalIndex = 0;
							_value = 250;
						}
						_typeRewardIndex = 1;
						_description = _description.Replace("{value_variable}",valueAchieved+"");
					break;
					
					case AchievementIDEnum.FIXED_RECORD:
						_typeRewardIndex = 1;
						if(valueAchieved == 150)
						{
							_medalIndex = 2;
							_value = 10;
						}
						else if(valueAchieved == 120)
						{
							_medalIndex = 1;
							_value = 20;
						}
						else if(valueAchieved == 90)
						{
							_medalIndex = 0;
							_value = 100;
						}
						if(achievedList[i][2] == _mapIDCur-1)
						{
							_description = _description.Replace("{value_variable}",valueAchieved+"");
							_description = _description.Replace("{map_variable}",Common.mapNames[_mapIDCur-1]);
						}
					break;
					
					case AchievementIDEnum.GRAND_PRIX_PERFECT_WIN:
						_typeRewardIndex = 1;
						_medalIndex = 0;
						_value = 500;
					break;
					
					case AchievementIDEnum.NITROCEPTION:
						_medalIndex = 1;
						_value = 50;
					break;
					
					case AchievementIDEnum.PEACEFULL_WIN:
						_medalIndex = 1;
						_value = 250;
					break;
					
					case AchievementIDEnum.SELF_IMPROVEMENT:
						_medalIndex = 1;
						// The shown value is ten times the stored value, the same amount Reward
						// pays, and the text shows the map's best time from PlayerData.
						_value = 10*GetValueByAchievement(_achievementNumber,_mapIDCur);
						if(achievedList[i][2] == _mapIDCur-1)
						{
							_description = _description.Replace("{value_variable}", PlayerData.LoadMinTimeByMap(_mapIDCur-1)+"");
							_description = _description.Replace("{map_variable}",Common.mapNames[_mapIDCur-1]);
						}
					break;
					
					case AchievementIDEnum.TOTAL_METER:
						// Every TOTAL_METER tier uses medal index 2. Only the value and
						// description change.
						if(valueAchieved == 1000)
						{
							_medalIndex = 2;
							_value = 100;
						}
						else if(valueAchieved == 5000)
						{
							_medalIndex = 2;
							_value = 500;
						}
						else if(valueAchieved == 50000)
						{
							_medalIndex = 2;
							_value = 5000;
						}
						else if(valueAchieved == 100000)
						{
							_medalIndex = 2;
							_value = 10000;
						}
						_description = _description.Replace("{value_variable}",valueAchieved+"");
					break;
					
					case AchievementIDEnum.WIN_ALL_MAP:
						_medalIndex = 1;
						_value = 1000;
					break;
					case AchievementIDEnum.WIN_EACH_SERIES:
						_medalIndex = 1;
						_value = 1000;
					break;
					case AchievementIDEnum.WIN_WITH_ALL_TANKS:
						_typeRewardIndex = 1;
						_medalIndex = 0;
						_value = 1000;
					break;
				}
			}
		}
	}
	
	string GetDescriptionDefaultReplaced(int _achievementNumber, int _mapIDCur, string _description)
	{
		string tempDescription = _description;
		// These texts fill placeholders with first-tier numbers for rows not yet achieved, such as
		// "3" for dodges and "1000" for meters. Other types come back unchanged.
		switch ((AchievementIDEnum)(System.Enum.Parse(typeof(AchievementIDEnum), _achievementNumber + string.Empty)))
		{
			case AchievementIDEnum.BUY_EACH_UPGRADE:
				tempDescription = _description.Replace("{value_variable}","1");
			break;
			case AchievementIDEnum.DESTROY_BY_DROP:
				tempDescription = _description.Replace("{value_variable}","1");
			break;
			case AchievementIDEnum.DESTROY_BY_GLOBAL:
				tempDescription = _description.Replace("{value_variable}","1");
			break;
			case AchievementIDEnum.DESTROY_BY_HOMING:
				tempDescription = _description.Replace("{value_variable}","1");
			break;
			case AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT:
				tempDescription = _description.Replace("{value_variable}","10");
			break;
			case AchievementIDEnum.DESTROY_BY_STOCK_AMMO:
				tempDescription = _description.Replace("{value_variable}","1");
			break;
			case AchievementIDEnum.DODGE_COUNT:
				tempDescription = _description.Replace("{value_variable}","3");
			break;
			case AchievementIDEnum.DODGE_STREAK:
				tempDescription = _description.Replace("{value_variable}","3");
			break;
			case AchievementIDEnum.DROP_EVADE:
				tempDescription = _description.Replace("{value_variable}","10");
			break;
			case AchievementIDEnum.SELF_IMPROVEMENT:
				tempDescription = _description.Replace("{value_variable}","180");
				// The map-based rows index mapNames with the 1-based index minus one, so they need
				// a map index of at least 1.
				tempDescription = tempDescription.Replace("{map_variable}",Common.mapNames[_mapIDCur-1]);
			break;
			case AchievementIDEnum.TOTAL_METER:
				tempDescription = _description.Replace("{value_variable}","1000");
			break;
			case AchievementIDEnum.FIXED_RECORD:
				tempDescription = _description.Replace("{value_variable}","90");
				tempDescription = tempDescription.Replace("{map_variable}",Common.mapNames[_mapIDCur-1]);
			break;
		}
		return tempDescription;
	}
	
	Texture GetTypeAchievementTex(int _type, int _mapID)
	{
		// Types other than 1 to 3 fall back to the first icon row. Any _mapID outside 0 to 6 is
		// past the seven icons per row.
		Texture result = iconTypeAchievementTex[0][_mapID];
		switch(_type)
		{
		case 1: // Sky map achievement
			result = iconTypeAchievementTex[0][_mapID];
			break;
		case 2: // Bowl map achievement
			result = iconTypeAchievementTex[1][_mapID];
			break;
		case 3: // Beach map achievement
			result = iconTypeAchievementTex[2][_mapID];
			break;
		}
		return result;
	}
	
	/// <summary>
	/// This needs an exact ID and map match, and it ignores the value, unlike HasAchievementDone.
	/// </summary>
	bool HasAchievementInAchievedList(int _achievementNumber, int _mapID)
	{
		for(int i = 0 ; i < staticScript.achievedList.Count; i ++)
		{
			if(staticScript.achievedList[i][0]==_achievementNumber && staticScript.achievedList[i][2]==_mapID)
			{
				return true;
			}
		}
		return false;
	}
	
	void LaunchShowAchievement()
	{
		// A slide that is already running is not interrupted. The button is also hidden during
		// slides.
		if(startingHideAchievement || startingShowAchievement)
			return;
		
		// The flag is set right away so that DrawAchievementList runs during the slide-in,
		// starting from maximumY above the screen.
		isShowingAchievement = true;
		
		timerShowHide = 1;
		fullScreenRect = new Rect(0,maximumY, Screen.width, Screen.height);
		startingShowAchievement = true;
	}
	
	void LaunchHideAchievement()
	{
		if(startingHideAchievement || startingShowAchievement)
			return;
		
		// The flag stays true so the list is still drawn while it slides out. FixedUpdate clears
		// it when the slide ends.
		isShowingAchievement = true;
		
		timerShowHide = 1;
		fullScreenRect = new Rect(0,0, Screen.width, Screen.height);
		startingHideAchievement = true;
	}

	public static void LoadAchievement()
	{
		// Re-enabling the component makes Unity call Update, FixedUpdate and OnGUI again, so
		// queued banners and the list work after loading.
		if(!staticScript.enabled)
		{
			staticScript.enabled = true;
		}
		staticScript.achievedList.Clear();
		string repo = PlayerData.LoadAchievement();
		// "3-120-2,7-1-0," gives {3,120,2} and {7,1,0}. Empty pieces, such as the one after the
		// trailing comma, are dropped.
		string[] repoSplit = repo.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < repoSplit.Length; i++)
		{
			staticScript.achievedList.Add(FromStringToAchievement(repoSplit[i]));
		}
	}
	
	void SaveAchievement()
	{
		string save = string.Empty;
		for(int i = 0; i < achievedList.Count; i++)
		{
			// Every entry gets a trailing comma, which the RemoveEmptyEntries split in
			// LoadAchievement ignores.
			save += FromAchievementToString(achievedList[i])+",";
		}
		PlayerData.SaveAchievement(save);
	}
	
	string FromAchievementToString(int[] singleAchievement)
	{
		string result = singleAchievement[0]+"-"+singleAchievement[1]+"-"+singleAchievement[2];
		return result;
	}
	
	static int[] FromStringToAchievement(string singleAchievementString)
	{
		int[] result = new int[3];
		// '-' is also the field separator, so only non-negative numbers survive a save and load.
		// An entry with fewer than three fields throws.
		string[] split = singleAchievementString.Split(new char[]{'-'}, System.StringSplitOptions.RemoveEmptyEntries);
		result[0] = int.Parse(split[0]);
		result[1] = int.Parse(split[1]);
		result[2] = int.Parse(split[2]);
		return result;
	}
	
	/// <summary>
	/// Runs from Update, once a frame like the input it reads, and only while the list is showing.
	/// On devices, a touch that begins outside the padded list area hides the list, and a touch
	/// inside starts a drag scroll tracked by fingerId.
	/// </summary>
	void CheckTouchHideAchievement()
	{
		if(!IsShowingAchievement)
			return;
		switch(Application.platform)
		{
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
			if(Input.touchCount > 0)
			{
				// Every touch is handled in the same frame. Several fingers beginning inside the
				// list reassign fingerIdDrag, so the last one to begin drives the scroll.
				for(int i = 0; i < Input.touchCount; i++)
				{
					if(Input.touches[i].phase == TouchPhase.Began)
					{
						isTouching = true;
						origional = Input.touches[i].position;
						if(DetectHideAchievementList(origional))
						{
							LaunchHideAchievement();
						}
						else
						{
							fingerIdDrag = Input.touches[i].fingerId;
							isHoldingScroll = true;
							startTimeStamp = Time.realtimeSinceStartup;
							lengthDrag = 0;
						}
					}
					else if(Input.touches[i].phase == TouchPhase.Moved && isHoldingScroll && Input.touches[i].fingerId == fingerIdDrag)
					{
						lengthDrag += Mathf.Abs(Input.touches[i].deltaPosition.y);
						if(Time.realtimeSinceStartup - startTimeStamp <= 1)
						{
							// During the first second after the touch began, the speed grows with
							// total travel: a delta of 5 after 50 pixels of travel scrolls 5*10 =
							// 50. At 30 pixels or less the multiplier is 20.
							scrollPosition.y += Input.touches[i].deltaPosition.y*(lengthDrag <= 30? 20 : lengthDrag*0.2f);
						}
						else
						{
							if(Input.touches[i].deltaPosition.y != 0)
							{
								// After the first second, each move adds its delta plus 30 in the
								// same direction, so a delta of -4 scrolls -34.
								scrollPosition.y += Input.touches[i].deltaPosition.y + (Input.touches[i].deltaPosition.y > 0? 30 : -30);
							}
						}
					}
					else if(Input.touches[i].phase == TouchPhase.Ended)
					{
						// Only the dragging finger ends the drag. The start position is cleared
						// for any finger that lifts.
						if(Input.touches[i].fingerId == fingerIdDrag)
						{
							isHoldingScroll = false;
							isTouching = false;
							lengthDrag = 0;
						}
						origional = Vector2.zero;
					}
				}
			}
		break;
		default:	// In editor, mouse 0 left, mouse 1 right click
			Vector2 pressPosition = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
			// With a mouse, only a click outside the list hides it; scrolling is left to the GUI
			// scroll view itself.
			if(Input.GetMouseButtonDown(0) && DetectHideAchievementList(pressPosition))
			{
				LaunchHideAchievement();
			}
		break;
		}
	}
	
	bool DetectHideAchievementList(Vector2 _position)
	{
		// The area grows by 5% of its size on every side. A scroll area at (100,100) sized 800x400
		// becomes (60,80) sized 880x440, and positions outside it return true.
		if(!new Rect(achievementListScrollParentRect.x - achievementListScrollParentRect.width*0.05f, 
		             achievementListScrollParentRect.y - achievementListScrollParentRect.height*0.05f, 
		             achievementListScrollParentRect.width*1.1f,
		             achievementListScrollParentRect.height*1.1f).Contains(_position))
		{
			return true;
		}
		return false;
	}
}
