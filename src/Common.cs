/*
 * Holds the game's shared settings as static members: scene indices, object tags, physics layers,
 * resource paths, per-tank stat and price tables, and display strings. It also has helpers that
 * turn tank, map and scene numbers into names, indices and star counts. Tank lookups take a tank
 * number from 1 to numberTypeCar and a zero-based upgrade. GetTankIndex flattens that pair by
 * summing MaxUpgradeNumber over the earlier tanks, and the name lists follow that flattened order
 * after an empty slot 0. The achievement arrays stay null until LoadAchievementData runs; it
 * parses GameManager's achievement text and expands some entries into one copy per map.
 */
using UnityEngine;
using System;

public class Common
{
	/// <summary>
	/// GoldWinBonus holds this many entries, one per index 0 to 4.
	/// </summary>
	public const int numberOfCarPerMatch=5;

	public const int numberOfMap=6;
	
	public const int numberOfMapPerGP=5;
	
	public const int moneyItemValue = 2;
	public const int pumkinItemValue = 1;
	/// <summary>
	/// Highest tank number. GetAllTank loops from 1 to this value, and the per-tank tables hold
	/// this many tank rows, plus an empty row 0 in the tables indexed by tank number directly.
	/// </summary>
	public const int numberTypeCar=5;

	/// <summary>
	/// Read as seconds, GetTime would show 7200 as 02:00:00.
	/// </summary>
	public const int timeActiveGrandPlatium=7200;
	public const int screwsAndPlatium=5;
	
	public const string grandPlatiumBy="Play grand prix platium";
	
	//Tags
	public const string carTag="Car";
	/// <summary>
	/// Each tag string must match a tag defined in the project exactly, because Unity tag
	/// comparison is an exact, case-sensitive string match.
	/// </summary>
	public const string clubTag="Club";
	public const string wayPointTag="WayPoint";
	public const string blockEventTag="BlockEvent";
	public const string modifierBoxTag="ModifierBox";
	public const string modifierBoxTexTag="ModifierBoxTex";
	public const string modifierBoxSpringTag="ModifierBoxSpringTex";
	public const string rocketTrapTag="RocketTrap";
	public const string modifierBoxDetectorTag="ModifierBoxDetector";
	public const string checkPointTag="CheckPoint";
	public const string resetGridTag="ResetGrid";
	public const string trackManagerTag="TrackManager";
	public const string waterSurface="WaterSurface";
	public const string droppingContainerTag="DroppingContainer";
	public const string oilBarrelTag="OilBarrel";
	public const string cantHandlingTag="CantHandling";
	public const string detectIgnoreTouchTag="DetectIgnoreTouch";
	public const string trashTag="Trash";
	public const string manholeTag="ManHole";
	public const string suckingObjTag="Sucking";
	public const string stoneTag="Stone";
	public const string woodenPileTag="WoodenPile";
	public const string swampTag="Swamp";
	public const string treeTag="Tree";
	public const string treeHammerTag="TreeHammerFace";
	public const string cycloneTag="Cyclone";
	public const string miniTurretTag="MiniTurret";
	public const string moneyGroupEnterTag="MoneyGroupEnter";
	public const string moneyGroupExitTag="MoneyGroupExit";
	public const string moneyGroupPosTag="MoneyGroupPos";
	public const string moneyItemTag="MoneyItem";
	public const string keepTexTag="KeepTex";
	public const string sandSplashDetectorTag="SandSplash";
	public const string detectorDropTag="DetectorDrop";
	
	//Layers
	public const int layerAmmunition=8;
	/// <summary>
	/// These are Unity layer indices in the range 0 to 31 and must match the project's layer
	/// settings; a mask for one layer is 1 &lt;&lt; layer, for example 1 &lt;&lt; 12 = 4096 for
	/// layerRoad.
	/// </summary>
	public const int layerObstacle=10;
	public const int layerRoad=12;
	public const int layerLevelEvent=13;
	public const int layerTank=14;
	public const int layerSand=17;
	public const int layerDeactivate=19;
	public const int layerObstacleAvoidance=21;
	
	//Controller types
	public const int controllerNonButton=2;
	/// <summary>
	/// The values 0, 1 and 2 line up with the entries of LabelTypeControl.
	/// </summary>
	public const int controllerAccelation=1;
	public const int controllerButton=0;

	/// <summary>
	/// Set by LoadAchievementData to the number of slots it allocates, which is larger than the
	/// number of text lines because of the per-map copies.
	/// </summary>
	public static int achievementNo;
	public static string[] nameAchievementList;
	public static string[] descriptionAchievementList;
	public static int[] typeAchievement;

	/// <summary>
	/// indexAchievement holds the id from each line's first field, so the per-map copies share
	/// their source line's id. mapIndexAchievement is 0 for entries that belong to no map and 1 to
	/// 6 for the per-map copies.
	/// </summary>
	public static int[] indexAchievement;
	public static int[] mapIndexAchievement;
	
	/// <summary>
	/// Indexed by tank number 1 to 5; slot 0 is empty so that the tank number can be used directly
	/// as the index.
	/// </summary>
	public static string[] destroyedTexturesPath ={
		"",
		"Textures/Destroyed/BG-26_Destroy",
		"Textures/Destroyed/LZ-25_destroy",
		"Textures/Destroyed/AT-11_destroy",
		"Textures/Destroyed/AP5_destroy",
		"Textures/Destroyed/FT4_destroy"
	};
	
	/// <summary>
	/// Four labels, indices 0 to 3.
	/// </summary>
	public static string[] difficulty ={
		"EASY",
		"NORMAL",
		"HARD",
		"INSANE"
	};
	
	public static string impactGroundPrefab ="Prefabs/Effects/ImpactGround";
	
	public static  int[] turnValueButton={15000,20000};
	public static  int[] turnValueAccelation={9000,15000};
	
	//ailment names
	public static string[] ailmentNames ={
		"",
		"LostControl",
		"Burn",
		"Ministun",
		"Freeze",
		"SpeedBoost",
		"SpeedReduction",
		"Slip",
		"ReserveControl",
		"Around"
	};
	
	/// <summary>
	/// Indexed by the controller constants: controllerButton 0 gives "Button", controllerAccelation
	/// 1 gives "Accelation", controllerNonButton 2 gives "Touch Left Right".
	/// </summary>
	public static string[] LabelTypeControl={
		"Button",
		"Accelation",
		"Touch Left Right"
	};
	
	/// <summary>
	/// Fills the five parallel achievement arrays from GameManager.DescriptionAchievementText, one
	/// line per achievement. Lines whose id is 102, 2 or 3 become six entries, one per map, with
	/// mapNames appended to their name. Each of these arrays is replaced by a new one on every
	/// call.
	/// </summary>
	public static void LoadAchievementData()
	{
		string content=GameManager.DescriptionAchievementText.text;
		// Each line must read index;type;name;description; the first two fields go through
		// int.Parse, which throws on text that is not a number, and a line with fewer than four
		// fields throws IndexOutOfRangeException.
		string[] list=content.Split('\n');
		// Reserves five extra slots for each of the numberAchievementForMap ids that are expanded
		// per map: with 20 lines and the value 3, this is 20 + 18 - 3 = 35 slots, so 20 base
		// entries plus 3 × 5 copies.
		achievementNo=list.Length+6*numberAchievementForMap-numberAchievementForMap;
		indexAchievement=new int[achievementNo];
		typeAchievement=new int[achievementNo];
		nameAchievementList=new string[achievementNo];
		descriptionAchievementList=new string[achievementNo];
		mapIndexAchievement=new int[achievementNo];
		int count=0;
		for (int i=0;i<list.Length;i++){
			string[] detail=list[i].Split(';');
			indexAchievement[count]=int.Parse(detail[0]);
			typeAchievement[count]=int.Parse(detail[1]);
			nameAchievementList[count]=detail[2];
			descriptionAchievementList[count]=detail[3];
			// Zero marks an entry that belongs to no map; the per-map branch below changes it.
			mapIndexAchievement[count]=0;
			count++;
			
			// Only these three ids are expanded; every other line keeps a single entry with no map
			// name.
			if ((int.Parse(detail[0])==102)||(int.Parse(detail[0])==2)||(int.Parse(detail[0])==3)){
				// The entry just written becomes the first map's copy, so mapIndex 1 pairs with
				// mapNames[0].
				mapIndexAchievement[count-1]=1;
				nameAchievementList[count-1]=detail[2]+" Map "+mapNames[0];
				// Adds copies for maps 2 to 6, each named with mapNames[j-1] (mapNames[1] to
				// mapNames[5]), so one expanded id takes six slots in total.
				for (int j=2;j<=6;j++){
					indexAchievement[count]=int.Parse(detail[0]);
					typeAchievement[count]=int.Parse(detail[1]);
					nameAchievementList[count]=detail[2]+" Map "+mapNames[j-1];
					descriptionAchievementList[count]=detail[3];
					mapIndexAchievement[count]=j;
					// count keeps moving forward so that later lines land after the copies; more
					// expanded lines than the sizing allows would overrun the arrays.
					count=count+1;
				}
			}
		}
	}
	
	public static string modifierBoxPrefab="Prefabs/ModifierBox";

	public static string gameModelPrefab="Prefabs/GameModel";
	
	public static string tankPrefabPath="Prefabs/Tanks/";
	
	public static string audioSourcePrefabPath="Prefabs/AudioSource";
	
	public static string moneyGroupPrefab="Prefabs/MoneyGroup";
	public static string pickupGoldPrefab="Prefabs/PickupGold";
	public static string pickupGoldHitPrefab="Prefabs/PickupGoldHit";
	public static string pickupPumkinPrefab="Prefabs/PickupPumkin";
	
	public static string bigLandMinePrefab="Prefabs/Ammunitions/BigLandMine";
	public static string bigLandMine102Prefab="Prefabs/Ammunitions/BigLandMine102";
	public static string cannonBallPrefab="Prefabs/Ammunitions/CannonBall";
	public static string boomAirPlanePrefab="Prefabs/Ammunitions/BoomAirPlane";
	public static string laserPrefab="Prefabs/Ammunitions/Laser";
	public static string rocketPrefab="Prefabs/Ammunitions/Rocket";
	public static string iceBreathPrefab="Prefabs/Ammunitions/IceBreath";
	public static string iceSheetPrefab="Prefabs/Ammunitions/IceSheet";
	public static string iceSheet102Prefab="Prefabs/Ammunitions/IceSheet102";
	public static string globalCannonBallPrefab="Prefabs/Ammunitions/GlobalCannonBall";
	public static string laserDropPrefab="Prefabs/Ammunitions/LaserDrop";
	public static string laserDrop102Prefab="Prefabs/Ammunitions/LaserDrop102";
	public static string laserHomingPrefab="Prefabs/Ammunitions/LaserHoming";
	public static string jumpingBallPrefab="Prefabs/Ammunitions/JumpingCannonBall";
	public static string jumpingMultiBallPrefab="Prefabs/Ammunitions/JumpingMultiCannonBall";
	public static string fusesPrefab="Prefabs/Ammunitions/Fuses";
	public static string snowBallPrefab="Prefabs/Ammunitions/SnowBall";
	public static string weaponsBarrelPrefab="Prefabs/Ammunitions/WeaponsBarrel";
	public static string weaponsBarrel102Prefab="Prefabs/Ammunitions/WeaponsBarrel102";
	public static string rocketHomingPrefab="Prefabs/Ammunitions/RocketHoming";
	public static string bigRocketPrefab="Prefabs/Ammunitions/BigRocket";
	public static string rocketHomingSmallPrefab="Prefabs/Ammunitions/RocketHomingSmall";
	public static string trapRocketPrefab="Prefabs/Ammunitions/RocketTrap";
	public static string detectOfGunPrefab="Prefabs/Ammunitions/DetectOfGun";
	public static string ammoGunPrefab="Prefabs/Ammunitions/AmmoGun";
	public static string fireBreathPrefab="Prefabs/Ammunitions/FireBreath";
	public static string rollingBombPrefab="Prefabs/Ammunitions/RollingBomb";
	public static string detectorDropPrefab="Prefabs/Ammunitions/DetectorDrop";
	
	//Effect
	public static string burnFxPrefab="Prefabs/Effects/Burn";
	public static string clickSkillButtonPrefab="Prefabs/Effects/effec_icon";
	public static string cyclonePrefab="Prefabs/Effects/Cyclone";
	
	public static string dropBoxHitPrefab="Prefabs/Effects/ModifierBoxHit_3";
	public static string dustTrailPrefab="Prefabs/Effects/DustTrail";
	public static string gunSplashFXPrefab="Prefabs/Effects/GunSplashFX";
	public static string hitByCannonBallPrefab="Prefabs/Effects/CannonExplosion";
	public static string homingBoxHitPrefab="Prefabs/Effects/ModifierBoxHit_4";
	public static string hugeExplosionPrefab="Prefabs/Effects/HugeExplosion";
	public static string fakeBoxHitPrefab="Prefabs/Effects/ModifierBoxHit_1";
	public static string freezePrefab="Prefabs/Effects/Freeze";
	public static string globalBoxHitPrefab="Prefabs/Effects/ModifierBoxHit_5";
	public static string globalColdPrefab="Prefabs/Effects/GlobalCold";
	public static string iceBreathFxPrefab="Prefabs/Effects/IceBreathFX";
	public static string laserBurnFxPrefab="Prefabs/Effects/LaserBurn";
	public static string laserSignalFxPrefab="Prefabs/Effects/LaserSignal";
	public static string missExplosionFxPrefab="Prefabs/Effects/MissExplosion";
	public static string modifierBoxHitPrefab="Prefabs/Effects/ModifierBoxHit_2";
	public static string oilSheetFxPrefab="Prefabs/Effects/OilSheet";
	public static string reflectFxPrefab="Prefabs/Effects/Reflect";
	public static string sandSplashFxPrefab="Prefabs/Effects/SandSplash";
	public static string singleHelixBaseFxPrefab="Prefabs/Effects/SingleHelixBase";
	public static string slowByIceFxPrefab="Prefabs/Effects/SlowByIce";
	public static string snowBallExplodePrefab="Prefabs/Effects/SnowBallExplode";
	public static string sparksFxPrefab="Prefabs/Effects/Sparks";
	public static string splashDropWater="Prefabs/Effects/SplashDropWater";
	
	public static string windHelixPrefabPath="Prefabs/Effects/WindHelix";
	
	public static string reserveControlPrefab="Prefabs/Effects/ReserveControl";
	
	public static string speedBoostFXPrefab="Prefabs/Effects/SpeedBoostFX";
	
	public static string sparksGunPrefab="Prefabs/Effects/SparksGun";
	
	public static string fireBreathFXPrefab="Prefabs/Effects/FireBreathFX";
	
	public static string fireWorksFXPrefab="Prefabs/Effects/FireWorks";
	
	/// <summary>
	/// Laid out in GetTankIndex order after an empty slot 0: tank 1 takes entries 1 to 5, tank 2
	/// entries 6 to 10, tank 3 entries 11 to 14, tank 4 entries 15 to 18 and tank 5 entries 19 to
	/// 21, which is 21 names, the total GetAllTank returns.
	/// </summary>
	public static string[] tankNames ={
		"",
		"Grizzly Bear 26",
		"Grizzly Bear 36",
		"Grizzly Bear 66",
		"Bear Fortress",
		"Mother Bear",
		"Laser Tank 25",
		"Laser Tank 35",
		"Laser Tank 55",
		"Laser Tank Fortified",
		"Laser Castle",
		"Apocalypse 11",
		"Apocalypse 22",
		"Apocalypse Boosted",
		"Apocalypse Ultra",
		"Panza 01",
		"Panza 03",
		"Panza Boosted",
		"Panza Ultimate",
		"Freeze Tank 02",
		"Freeze Tank 04",
		"Freeze tank INFINITY"
	};
	
	/// <summary>
	/// The same order as tankNames, with line breaks put in for display in narrow labels.
	/// </summary>
	public static string[] tankNamesFlexible ={
		"",
		"Grizzly\nBear 26",
		"Grizzly\nBear 36",
		"Grizzly\nBear 66",
		"Bear\nFortress",
		"Mother\nBear",
		"Laser\nTank 25",
		"Laser\nTank 35",
		"Laser\nTank 55",
		"Laser Tank\nFortified",
		"Laser\nCastle",
		"Apocalypse\n11",
		"Apocalypse\n22",
		"Apocalypse\nBoosted",
		"Apocalypse\nUltra",
		"Panza 01",
		"Panza 03",
		"Panza\nBoosted",
		"Panza\nUltimate",
		"Freeze\nTank 02",
		"Freeze\nTank 04",
		"Freeze\ntank INFINITY"
	};
	
	/// <summary>
	/// Indexed as [tank number][slot]; row 0 is empty, and an empty string marks a slot with no
	/// gadget for that tank.
	/// </summary>
	public static string[][] tankGadgetsPrefab ={
		new string[0],
		new string[]  {
			"",
			"Prefabs/TankGadgets/Tank0101ShieldNitro",
			"Prefabs/TankGadgets/Tank0102FlyingNitro",
			"Prefabs/TankGadgets/Tank0103DropShovel",
			"Prefabs/TankGadgets/Tank0104ShieldGun"
		},
		new string[]  {
			"",
			"Prefabs/TankGadgets/Tank0201Shield",
			"Prefabs/TankGadgets/Tank0202Shield",
			"Prefabs/TankGadgets/Tank0203ChargeShield",
			"Prefabs/TankGadgets/Tank0204Saw"
		},
		new string[]  {
			"",
			"Prefabs/TankGadgets/Tank0301Nitro",
			"Prefabs/TankGadgets/Tank0302GlobalShield",
			"Prefabs/TankGadgets/Tank0303GlobalNitro",
			""
		},
		new string[]  {
			"",
			"Prefabs/TankGadgets/Tank0401ShieldGun",
			"Prefabs/TankGadgets/Tank0402Saw",
			"Prefabs/TankGadgets/Tank0403ShieldNitro",
			""
		},
		new string[]  {
			"",
			"Prefabs/TankGadgets/Tank0501GlobalShield",
			"Prefabs/TankGadgets/Tank0502RocketShield",
			"",
			""
		},
	};
	
	/// <summary>
	/// Turns a scene index constant into its scene name; any index without a case, such as 11,
	/// returns "WrongMapName".
	/// </summary>
	public static string GetSceneName(int sceneIndex){
		switch (sceneIndex){
		case sceneTouchScreen:
			return "TouchScreen";
		case sceneMainMenu:
			return "MainMenu";
		case sceneShowroom:
			return "ShowRoom";
		case sceneChooseMap:
			return "ChooseMap";
		case sceneInGame1:
			return "MapDock";
		case sceneInGame2:
			return "MapDesert";
		case sceneInGame3:
			return "MapCity";
		case sceneInGame4:
			return "MapForest";
		case sceneInGame5:
			return "MapIsland";
		// sceneInGame6, sceneInGame7 and sceneInGame8 all equal 9, so a switch can hold only one
		// case for that value and it maps to "MapHG".
		case sceneInGame6:
			return "MapHG";
		case sceneTutorialInGame:
			return "Tutorial";
		default:
			return "WrongMapName";
		}
	}
	
	/// <summary>
	/// Lowest upgrade for a star level: tanks 1 to 5 give 0, 1 and 2 for stars 1, 2 and 3; any
	/// other star count or tank number gives 0.
	/// </summary>
	public static int MinUpgradeNumber(int tankNumber, int starNumber){
		switch (tankNumber){
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
			switch (starNumber){
			case 1:
				return 0;
			case 2:
				return 1;
			case 3:
				return 2;
			default:
				return 0;
			}
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Highest upgrade allowed at a star level, which depends on the tank: at 2 stars, tanks 1 and
	/// 2 allow 4, tanks 3 and 4 allow 3, and tank 5 allows 2. An unknown star count gives 1, and an
	/// unknown tank gives 0.
	/// </summary>
	public static int MaxUpgradeNumber(int tankNumber, int starNumber){
		switch (tankNumber){
		case 1:
		case 2:
			switch (starNumber){
			case 1:
				return 2;
			case 2:
				return 4;
			case 3:
				return 5;
			default:
				return 1;
			}
		case 3:
		case 4:
			switch (starNumber){
			case 1:
				return 2;
			case 2:
				return 3;
			case 3:
				return 4;
			default:
				return 1;
			}
		case 5:
			switch (starNumber){
			case 1:
				return 1;
			case 2:
				return 2;
			case 3:
				return 3;
			default:
				return 1;
			}
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Number of upgrade variants each tank has, which is also how many entries that tank takes in
	/// the flattened name lists; the AccelCars and HandlingCars rows have these same lengths.
	/// </summary>
	public static int MaxUpgradeNumber(int tankNumber){
		switch (tankNumber){
		case 1:
			return 5;
		case 2:
			return 5;
		case 3:
			return 4;
		case 4:
			return 4;
		case 5:
			return 3;
		// GetTankIndex relies on tank 0 returning 0 here, because its loop starts at i = 0.
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Sums the variants of tanks 1 to numberTypeCar: 5 + 5 + 4 + 4 + 3 = 21.
	/// </summary>
	public static int GetAllTank(){
		int total=0;
		for (int i=1;i<=numberTypeCar;i++){
			total+=MaxUpgradeNumber(i);
		}
		return total;
	}
	
	/// <summary>
	/// The +1 skips the empty slot 0: tank 2 at upgrade 1 gives GetTankIndex 0 + 5 + 1 = 6, so
	/// tankNames[7] is "Laser Tank 35".
	/// </summary>
	public static string GetTankName(int tankNumber, int tankUpgrade){
		return tankNames[GetTankIndex(tankNumber,tankUpgrade)+1];
	}
	
	public static string GetFlexibleTankName(int tankNumber, int tankUpgrade){
		return tankNamesFlexible[GetTankIndex(tankNumber,tankUpgrade)+1];
	}
	
	/// <summary>
	/// Stars come from GameManager's win count for the map divided by StarOnWinOfMap with integer
	/// division, then capped at 3: with a divisor of 5, 12 wins give 2 stars and 17 give 3.
	/// </summary>
	public static int GetStarOfMap(int mapNumber){
		int star=GameManager.WinNumberOfMaps[mapNumber]/StarOnWinOfMap[mapNumber];
		if (star>3) star=3;
		// Debug mode reports 3 stars whatever the win count; it still runs the division first, so
		// a bad map index throws even in debug mode.
		if (GameManager.IsDebugMode) return 3;
		return star;
	}
	
	/// <summary>
	/// Averages the star counts of the six maps and rounds up, so a single star on any one map
	/// already gives a grand prix rating of 1.
	/// </summary>
	public static int GetStarOfGrandprix(){
		float totalStar=0;
		for (int i=0;i<numberOfMap;i++){
			totalStar+=GetStarOfMap(i);
		}
		// For example, map stars 3, 3, 2, 0, 0, 0 add up to 8; 8 / 6 = 1.33, which rounds up to 2.
		int star=Mathf.CeilToInt(totalStar/6f);
		if (GameManager.IsDebugMode) return 3;
		return star;
	}
	
	/// <summary>
	/// Uses GrandPrixManager.CurrentMapIndex as the star count, capped at 3; values below 0 are not
	/// clamped.
	/// </summary>
	public static int GetStarOfGrandPlatium(){
		int star=GrandPrixManager.CurrentMapIndex;
		if (star>3) star=3;
		return star;
	}
	
	/// <summary>
	/// Maps the current in-game scene to a zero-based map index that matches mapNames and the
	/// per-map tables.
	/// </summary>
	public static int GetMapIndex(){
		switch (GameManager.CurrentSceneIndex){
		case sceneInGame1:
			return 0;
		case sceneInGame2:
			return 1;
		case sceneInGame3:
			return 2;
		case sceneInGame4:
			return 3;
		case sceneInGame5:
			return 4;
		case sceneInGame6:
			return 5;
		// Scenes outside the six in-game maps, the tutorial among them, also return 0, so the
		// result cannot tell them apart from the first map.
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Adds MaxUpgradeNumber for every tank below tankNumber and then the upgrade. For tank 3 at
	/// upgrade 2: 0 + 5 + 5 + 2 = 12. Callers add 1 to skip the empty name slot.
	/// </summary>
	public static int GetTankIndex(int tankNumber, int tankUpgrade){
		int index=0;
		for (int i=0;i<tankNumber;i++){
			index+=MaxUpgradeNumber(i);
		}
		index+=tankUpgrade;
		return index;
	}
	
	/// <summary>
	/// Formats a count of seconds as hh:mm:ss with each part padded to two digits: 3725 gives 1
	/// hour, (3725 - 3600) / 60 = 2 minutes and 5 seconds, so "01:02:05".
	/// </summary>
	public static string GetTime(int time){
		string result="";
		int hours=time/3600;
		// Only values below 10 get a leading zero, so 100 hours or more print in full, for example
		// "100:00:00".
		if (hours<10) result=result+"0"+hours.ToString()+":";
		else result=result+hours.ToString()+":";
		int minutes=(time-hours*3600)/60;
		if (minutes<10) result=result+"0"+minutes.ToString()+":";
		else result=result+minutes.ToString()+":";
		int seconds=time-hours*3600-minutes*60;
		if (seconds<10) result=result+"0"+seconds.ToString();
		else result+=seconds.ToString();
		return result;
	}
	
	/// <summary>
	/// Row 0 is empty and the rows after it follow the tank numbers; inside a row, the index is the
	/// zero-based upgrade, and an empty string is left where a tank has no variant for that slot.
	/// </summary>
	public static string[][] tankSkillDescriptions ={
		new string[0],
		//Bear
		new string[]{
			"GB 26:\n- Grizzly Bears have great survival ability and can last longer than any others. Although the bears are quite hard to control.",
			"GB 36:\n- Auto load Nitro every 30 seconds.\n \n- Reflect projectile shield, cooldown 30 seconds.",
			"GB 66:\n- Enable auto flying function when using Nitro.\n \n- Auto activate global shield for 5 seconds. Global shield can be activated 5 times.",
			"GB 86:\n- Head spike converts enemy's drop item to Bear Fortress's Modifier.\n \n- Auto regen 2 HP per 10 seconds.",
			"GB 96:\n- Replace machine gun with flamethrower, flamethrower has higher damage.\n \n- All mighty shield, cooldown 30 seconds."
		},
		
		//Lazer
		new string[]{
			"LZ 25\n- Laser Tanks are great overall, the most balanced tanks of them all. Their weapon can't interrupt other tanks routine but it can wipe them out pretty fast.",
			"LZ 35\n- Back shield disable all projectile that target Laser Tank 35's back.",
			"LZ 55\n- Ignore freeze, stun, lost control forever.",
			"LZ 75\n- Disable Freeze Tank's homing and global, cooldown 60 seconds.\n \n- Head butt cause target tank lost control for 3 seconds.",
			"LZ 95\n- Head saw line instant kills an enemy when charge, cooldown 60 seconds. Fully healed after killed an enemy with that module."
		},
		
		//Apocalypse
		new string[]{
			"AT 11\n- Apocalypse Tanks have a large arsenal, even their normal weapon can shoot out 4 each time. Most of their weapons aim to blow up a crowd so you should use these to blow up the party.",
			"AT 22\n- Change drop barrel to 5 rolling bomb that cause equal damage to one barrel.",
			"AT 33\n- All mighty shield for 5 seconds, Cooldown 30 seconds.",
			"AT 55\n- All mighty shield for 5 seconds, Cooldown 45 seconds.\n \n- Auto load Nitro every 30 seconds.",
			""
		},
		
		//Panza
		new string[]{
			"AP 1\n- Panza series are pretty old fashioned tanks and their weapon made for sure kills. How could other tanks behave normally they after take 2 rocket in their faces?",
			"AP 3\n- Disable drop items module, cooldown 40 seconds.\n \n- Has 50% to replace machine gun with flamethrower, flamethrower has higher damage.",
			"AP 5\n- Head double saw inflicts damage equal to 50% of enemy max Hit Points.",
			"AP 7\n- Back spike inflicts damage equal to 50% of enemy max Hit Points.\n \n- Enable auto flying function when using Nitro.",
			""
		},
		
		//Freeze
		new string[]{
			"FT 2\n- Freeze Tanks freeze everyone once in awhile. They are more like armored sport cars than a tank with the great combo of acceleration and handling. Sport cars die fast though.",
			"FT 4\n- Disable global projectiles 2 times.",
			"FT 6\n- Shield disable laser global, Apocalypse Tank's Homing and global, cooldown 30 seconds.",
			"",
			""
		}
	};
	
	/// <summary>
	/// Seven rows of three ascending values, one row per map position; the sixth row uses a higher
	/// set than the others.
	/// </summary>
	public static float[][] timeForStarOfMaps={
		new float[]{120,140,150},
		new float[]{120,140,150},
		new float[]{120,140,150},
		new float[]{120,140,150},
		new float[]{120,140,150},
		new float[]{150,170,180},
		new float[]{120,140,150}
	
	};
	
	/// <summary>
	/// Unlike the name and gadget tables, these stat tables have no empty row 0, so a row is found
	/// with tank number minus 1. Each health row has five entries, even for tanks with fewer
	/// upgrades.
	/// </summary>
	public static int[][] HealthCars={
		//Health												
		new int[]{70,80,75,85,80},    //Grizzly Bear
		new int[]{65,70,65,75,75},    //Laser
		new int[]{60,60,60,60,60},    //Apocalypse
		new int[]{
			60,
			60,
			70,
			70,
			70},    //Panza
		new int[]{
			55,
			60,
			65,
			65,
			65}    //Freeze
	};
		
	public static int[][] AttackCars={
		//Attack
		new int[]{
			50,
			50,
			55,
			50,
			55},    //Grizzly Bear
		new int[]{
			65,
			65,
			70,
			65,
			70},    //Laser
		new int[]{
			70,
			75,
			75,
			75,
			75},    //Apocalypse
		new int[]{
			50,
			55,
			50,
			60,
			55},    //Panza
		new int[]{
			70,
			75,
			80,
			80,
			80}    //Freeze
	};
	
	/// <summary>
	/// Row lengths here (5, 5, 4, 4, 3) match MaxUpgradeNumber(tank), so an index past a tank's
	/// last upgrade throws.
	/// </summary>
	public static int[][] AccelCars={
		//Acceleration												
		new int[]{
			56,
			56,
			56,
			56,
			56},    //Grizzly Bear
		new int[]{
			72,
			72,
			72,
			72,
			72},    //Laser
		new int[]{
			67,
			67,
			67,
			67},    //Apocalypse
		new int[]{
			63,
			63,
			63,
			63},    //Panza
		new int[]{
			83,
			83,
			83}    //Freeze
	};
	
	public static int[][] HandlingCars={
		//Handling												
		new int[]{
			46,
			46,
			46,
			46,
			46},    //Grizzly Bear
		new int[]{
			83,
			85,
			85,
			85,
			85},    //Laser
		new int[]{
			57,
			60,
			65,
			77},    //Apocalypse
		new int[]{
			75,
			75,
			75,
			75},    //Panza
		new int[]{
			80,
			80,
			80}    //Freeze
	};
	
	/// <summary>
	/// A 5 by 5 table of [tank row][upgrade] gold prices, where 0 means no gold price is set;
	/// UnlockPricesScrew below has the same shape for screw prices.
	/// </summary>
	public static int[][] UnlockPricesGold = {
		new int[]{
			0,
			2000,
			0,
			0,
			0},
		new int[]{
			0,
			4000,
			10000,
			0,
			0},
		new int[]{
			0,
			3000,
			10000,
			0,
			0},
		new int[]{
			0,
			4000,
			0,
			0,
			0},
		new int[]{
			0,
			5000,
			0,
			0,
			0}
	};
	
	public static int[][] UnlockPricesScrew = {
		new int[]{
			0,
			0,
			1000,
			2000,
			3000},
		new int[]{
			0,
			0,
			0,
			1000,
			2000},
		new int[]{
			0,
			0,
			0,
			2000,
			0},
		new int[]{
			0,
			0,
			1000,
			2000,
			0},
		new int[]{
			0,
			0,
			3000,
			0,
			0}
	};
	
	/// <summary>
	/// Five values, one per index 0 to 4; the count equals numberOfCarPerMatch.
	/// </summary>
	public static int[] GoldWinBonus={
		300,
		100,
		50,
		0,
		0};
	
	/// <summary>
	/// GetStarOfMap divides by these values, so a 0 here would throw DivideByZeroException; at 5,
	/// it takes five wins to earn each star.
	/// </summary>
	public static int[] StarOnWinOfMap={5,5,5,5,5,5,5,5};
	
	public const int showRoomManagerDepth=0;
	public const int webViewDepth=-1;
	
	public const int giftDepth=-1;
	public const int movImagaDepth=-1;
	
	public static string logChartBoostURL="http://game-server.example/chartboostcount.php";
	public static string validateStorekitURL="http://game-server.example/verifytransaction.php";
	public static string rewardURL="http://game-server.example/rewardv14.php";
	public static string adColonyrewardURL="http://game-server.example/adcolony.php";
	public static string analysisURL="http://game-server.example/analysis.php";
	
	
	public static string transactionURL="http://game-server.example/transaction.php";
	public static string transactionLogURL="http://game-server.example/transactionActivitiesLog.php";
	
	public static string userLogURL="http://game-server.example/userlog.php";
	
	public static string changeControlURL="http://game-server.example/changecontrol.php";
	
	public static string verifyPurchaseURL = "http://game-server.example/giab.php";
	
	public static  string tankTexURL="http://game-server.example/";
	
	public static  string tankTexURLJP = "http://jp.game-server.example/resources/";
	
	public static string checkShouldUseWebview="http://game-server.example/usewebview.txt";
	
	/// <summary>
	/// Eight names; the first six are the maps reached through GetMapIndex, and LoadAchievementData
	/// uses entries 0 to 5 in its per-map names.
	/// </summary>
	public static string[] mapNames={
		"HP Dock",
		"Desert",
		"HN Tower",
		"Forest",
		"Ghost Island",
		 "HG Mountain",
		 "Map 7",
		 "Map 8"
	};
	
	public static int[] testMaps=new int[0];
	
	/// <summary>
	/// Parallel to productIdentifiers and skuIdentifiers: the same index describes the same
	/// product, and the third product carries an amount of 0.
	/// </summary>
	public static int[] productAmounts={1000,5000,0};
	public static string[] productIdentifiers={"dorlaza.tank3d.1000","dorlaza.tank3d.5000","dorlaza.tank3d.ads1"};
	public static string[] skuIdentifiers={"dorlaza.tank.1000","dorlaza.tank.5000","dorlaza.tank.ads"};
	
	public const int numberOfScenes=15;
	
	public const int sceneTouchScreen=0;
	public const int sceneMainMenu=1;
	public const int sceneShowroom=2;
	public const int sceneChooseMap=3;
	/// <summary>
	/// Equal to sceneChooseMap; the scene constants above this value (4 to 10) are the in-game and
	/// tutorial scenes.
	/// </summary>
	public const int numberOfPreIngameScene=3;
	public const int sceneInGame1=4;
	public const int sceneInGame2=5;
	public const int sceneInGame3=6;
	public const int sceneInGame4=7;
	public const int sceneInGame5=8;
	public const int sceneInGame6=9;
	public const int sceneInGame7=9;
	public const int sceneInGame8=9;
	public const int sceneTutorialInGame=10;
	
	public const string googleProductKey="YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	public const string googleIABSecretKey="YOUR_IAB_SECRET_KEY";
	
	//Chartboots
	
	public const string chartBoostAndroidID = "YOUR_CHARTBOOST_ANDROID_APP_ID";
	
	public const string chartBoostAndroidSign = "YOUR_CHARTBOOST_ANDROID_APP_SIGNATURE";
	
	public const string chartBoostIOSID = "YOUR_CHARTBOOST_IOS_APP_ID";
	
	public const string chartBoostIOSSign = "YOUR_CHARTBOOST_IOS_APP_SIGNATURE";
	//Flurry
	
	public const string flurryAndroidID = "YOUR_FLURRY_ANDROID_KEY";
	public const string flurryAndroidID2 = "YOUR_FLURRY_ANDROID_KEY_2";
	public const string flurryIOSKey = "YOUR_FLURRY_IOS_KEY";
	//Adcolony
	
	public const string adColonyIOSZoneID = "YOUR_ADCOLONY_IOS_ZONE_ID";
	
	public const string adColonyAppID = "YOUR_ADCOLONY_IOS_APP_ID";
	public const string adColonyAndroidAppID = "YOUR_ADCOLONY_ANDROID_APP_ID";
	
	public const string adColonyKey = "YOUR_ADCOLONY_IOS_KEY";
	public const string adColonyAndroidKey = "YOUR_ADCOLONY_ANDROID_KEY";
	
	public const string adColonyAndroidZoneID = "YOUR_ADCOLONY_ANDROID_ZONE_ID";
	// Tapjoy
	public const string tapjoyIOSKey = "YOUR_TAPJOY_IOS_SECRET_KEY";
	
	public const string tapjoyIOSCurrencyKey = "YOUR_TAPJOY_IOS_CURRENCY_KEY";
	
	public const string tapjoyAndroidKey = "YOUR_TAPJOY_ANDROID_SECRET_KEY";
	
	public const string tapjoyIOSAppID = "YOUR_TAPJOY_IOS_APP_ID";
	
	public const string tapjoyAndroidAppID = "YOUR_TAPJOY_ANDROID_APP_ID";
	
	public const string tapjoyCurrencyID = "YOUR_TAPJOY_IOS_CURRENCY_ID";
	public const string tapjoyAndroidCurrencyID = "YOUR_TAPJOY_ANDROID_CURRENCY_ID";
	public const string tapjoyAndroidCurrencyKey = "YOUR_TAPJOY_ANDROID_CURRENCY_KEY";
	
	//Admob
	public const string admobAndroidAppID = "YOUR_ADMOB_ANDROID_APP_ID";
	
	public const string admobIOSAppID = "YOUR_ADMOB_IOS_APP_ID";
	
	/// <summary>
	/// LoadAchievementData reserves 5 extra slots per unit of this value. That matches the five
	/// copies it makes for each of ids 102, 2 and 3 only while the value is 3 and each of those ids
	/// appears on one line.
	/// </summary>
	public static int numberAchievementForMap=3;
	
}
