/*
 * Drives a computer-controlled car each physics step. In the Visible state it periodically scores
 * going straight, turning left and turning right, picks one through Utility.RandomedAction, then
 * steers toward a target taken from an obstacle avoid point, a modifier-box turn point or the
 * targeted waypoint, braking when that target is more than 60 degrees off. Raycasts on layer 10
 * supply obstacle avoid points, and trigger callbacks advance the target waypoint and set or clear
 * the cyclone and modifier-box points. Countdowns decide when to try skills and nitro. The shared
 * targetDirection field is rewritten by the scoring helpers and CheckBrake and read by the
 * per-step steering, so the order of calls in PerformVisibleState matters; Vector3.zero marks an
 * unset avoid, avoidance or turn point throughout.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class AIController : Controller {

    private AISTATE currentAIState;

    /// <summary>
    /// Cached in _Start and used by ShouldChangeToVisible to measure region distance around a
    /// looping track.
    /// </summary>
    private int regionListCount;

	private Transform targettingWaypoint;
	/// <summary>
	/// Index in WayPointsList of targettingWaypoint; a waypoint entered with a lower index counts
	/// as out of order in _OnTriggerEnter.
	/// </summary>
	private int currentWaypointIndex;
    private Transform lastReachedWaypoint;
    /// <summary>
    /// When true, the next waypoint entered retargets the car even if it lies behind the current
    /// target.
    /// </summary>
    private bool hasFreeWaypointRegister;

    /// <summary>
    /// Recomputed by DontTurnTemptingValue, the turn scorers and CheckBrake; the steering in
    /// PerformVisibleState reads whatever value was written last.
    /// </summary>
    private Vector3 targetDirection;

    /// <summary>
    /// Position of a nearby modifier box, or zero when none; it outranks the waypoint but not
    /// obstacleAvoidPoint as a steering target.
    /// </summary>
    private Vector3 targetingTurnPoint;

	/// <summary>
	/// Cyclone position while one is near, zero otherwise; facing within 10 degrees of it costs the
	/// don't-turn score 45 points.
	/// </summary>
	private Vector3 avoidancePoint;
    private bool isAvoidingCyclone;
	private Transform cycloneTransform;

	private int obstacleLayerMask;
	private Vector3 obstacleAvoidPoint;
    /// <summary>
    /// Sideways spread of the two fan rays; it grows by one on each check where both fan rays hit
    /// and drops back to 1 when either is clear.
    /// </summary>
    private float fanWidth = 1;

    private float _turnCheckInterval = 0.1f;
	private float TurnCheckInterval {
		// Scales the base interval down as speed rises above 25, shortens it by 0.01 per rank
		// number, and lengthens it while ahead of the player. At speed 50, rank 2 and no extra:
		// 0.1 / 2 - 0.02 = 0.03 seconds. It is kept at two physics steps or more, so the turn a
		// check starts, which lasts the interval less one step, is never zero or negative.
		get { return Mathf.Max(2 * Time.fixedDeltaTime, _turnCheckInterval / Mathf.Max(1f, carScript.CurrentSpeed / 25f) - 0.01f * carScript.currentRank + additionalTurnCheckInterval); }
	}

	private float timeSinceLastGainModifier;
    private float autoGainModifierInterval = 45f;
    /// <summary>
    /// Indexed by carNumber directly, so index 0 is unused. The steering threshold is 1 divided by
    /// the entry: 2 degrees for car 1 and 1 degree for cars 2 to 5. An entry of 0 gives float
    /// infinity, so that car would never steer.
    /// </summary>
    private float[] customTurnRatioEachCars = new float[] {0, 0.5f, 1, 1,1, 1}; //Car 1 to 5

	private float additionalTurnCheckInterval;
	private float timeSinceLastTurnCheck;

	/// <summary>
	/// Divides the turn duration in CheckTurn, so a higher handling value gives shorter turns.
	/// </summary>
	private float handlingValue;
	private float turningLeftDurationRemain;
	private float turningRightDurationRemain;
	private Vector3 forwardVectorBeforeTurn;

	private DateTime lastCheckTime;
	private float timeSinceStartStucking;

	private float checkUseSkillCountdown = 5f;

    /// <summary>
    /// Counts down out-of-order waypoint entries; at zero it sets hasFreeWaypointRegister.
    /// </summary>
    private int wayPointUpdateRetrict = 2;

    protected override void _Start()
    {
        regionListCount = TrackManager.RegionList.Count;
        targettingWaypoint = TrackManager.WayPointsList[0];

        carScript.ExtraThrottleForce = 1500f;

        carScript.carName = Common.GetTankName(carScript.carNumber, carScript.carUpgrade);

		// AICars holds every AI car; CheckUseSkill casts each entry's controller to AIController.
		GameModel.AICars.Add(carScript);

		// Only layer 10 is hit by the obstacle raycasts.
		obstacleLayerMask = 1 << 10;

        // This table is indexed with carNumber - 1, unlike customTurnRatioEachCars.
        handlingValue = Common.HandlingCars[carScript.carNumber-1][carScript.carUpgrade];

        // Three stars gives 80 - 30 = 50 seconds, zero stars is replaced by 120, and Random.Range
        // with ints excludes its upper bound, so three stars ends up between 30 and 69 seconds.
        autoGainModifierInterval = 80 - 10 * GameModel.StarCurrentMap;
        if (GameModel.StarCurrentMap == 0)
        {
            autoGainModifierInterval = 120;   
        }
        autoGainModifierInterval += UnityEngine.Random.Range(-20, 20);         
    }



    protected override void _FixedUpdate(float deltaTime)
    {
        PerformState(deltaTime);
    }



    private void PerformState(float deltaTime)
    {
        switch (currentAIState)
        {
            case AISTATE.Visible:
                PerformVisibleState(deltaTime);
                break;
            case AISTATE.Simulating:
                PerformSimulatingState(deltaTime);
                break;
        }
    }




    private void PerformVisibleState(float deltaTime)
    {
		// The idle timer only runs while the car holds no skill form; reaching the interval grants
		// one random form.
		if (carScript.SkillFormList.Count > 0) {
			timeSinceLastGainModifier = 0;
		} else {
			timeSinceLastGainModifier += deltaTime;
			if (timeSinceLastGainModifier >= autoGainModifierInterval) {
				timeSinceLastGainModifier = 0;

				SkillForm skillForm = carScript.GetRandomizeSkillForm();
				carScript.SkillFormList.Add(skillForm);
            }
		}



		// The interval is re-read on each use, so a speed or rank change between these reads
		// alters when the check fires.
		if(timeSinceLastTurnCheck < TurnCheckInterval)
		{
			timeSinceLastTurnCheck += deltaTime;
		}
		if (timeSinceLastTurnCheck >= TurnCheckInterval)
		{
			CheckTurn(deltaTime);
            CheckBrake();

            // Keeping 4/5 of the interval on the timer brings the next check after only 1/5 of an
            // interval. Otherwise the timer carries over any overshoot past the full interval.
            if (turningLeftDurationRemain+turningRightDurationRemain > 0)
			{
				//Reduce the interval since last turn check by 1/5 to make the AI turn more often
				timeSinceLastTurnCheck -= TurnCheckInterval / 5f;

			}
			else
			{
				timeSinceLastTurnCheck -= TurnCheckInterval;
			}
        }

        if (turningLeftDurationRemain > 0)
		{
			turningLeftDurationRemain -= deltaTime;

			// Besides the score, this call refreshes targetDirection from the current position,
			// which the angle test below reads.
			if (DontTurnTemptingValue() >= 10 && carScript.currentRank > GameModel.PlayerCar.currentRank) {
				turningLeftDurationRemain = 0;
			}

            // Steering only happens while the heading is off the target by more than the car's
            // threshold, and only when AngleDir puts the target on the turning side.
            if (Vector3.Angle(carScript.carTransform.forward, targetDirection) > 1 / customTurnRatioEachCars[carScript.carNumber])
            {
                if (carScript.carNumber == 1)
                {
                    Debug.DrawRay(carScript.carTransform.position, 10 * carScript.carTransform.forward, Color.red);
                    Debug.DrawRay(carScript.carTransform.position, 10 * targetDirection, Color.green);
                }
                float rullingForce = LeftRightTest.AngleDir(carScript.carTransform.forward, targetDirection, Vector3.up);
				if (rullingForce < 0)
				{
                    carScript.TurnLeft(0);
                }
            }
        }

		if (turningRightDurationRemain > 0)
		{
			turningRightDurationRemain -= deltaTime;

			if (DontTurnTemptingValue() >= 10 && carScript.currentRank > GameModel.PlayerCar.currentRank) {
				turningRightDurationRemain = 0;
			}

            if (Vector3.Angle(carScript.carTransform.forward, targetDirection) > 1 / customTurnRatioEachCars[carScript.carNumber])
            {
                float rullingForce = LeftRightTest.AngleDir(carScript.carTransform.forward, targetDirection, Vector3.up);
				if (rullingForce > 0)
				{
                    carScript.TurnRight(0);
                }
            }
        }

		// Once the countdown falls below zero without a check, as on the opening screen, this
		// block stops until AddUseSkillCooldown or OnEnterBlockDetectionZone raises it again.
		if (checkUseSkillCountdown >= 0)
		{
			checkUseSkillCountdown -= deltaTime;

			// CheckUseSkill always sets the countdown back to a positive value, so skills and
			// nitro are tried once per countdown.
			if (GameManager.CurrentSceneIndex != (int) ESceneIndex.OpeningScreen && checkUseSkillCountdown <= 0)
			{


			CheckUseSkill();

			CheckUseNitro();
			}
		}

		if (ShouldChangeToSimulating())
		{
			ActivateState(AISTATE.Simulating);
		}
        

	// The extra interval builds up by real time to about 0.5 seconds while this car's rank number
	// is below the player's, and is reset as soon as it is not.
	if (carScript.currentRank < GameModel.PlayerCar.currentRank) {
		if (additionalTurnCheckInterval < 0.5f) {
			additionalTurnCheckInterval += deltaTime;
		}
	} else {
		additionalTurnCheckInterval = 0;
	}

}

	private void CheckTurn(float deltaTime)
	{
		// Cleared at the start of every check, so a detected obstacle steers this decision, the
		// braking and the turn that follow it. It must be detected again to persist.
		obstacleAvoidPoint = Vector3.zero;
		// While in a cyclone zone the moving cyclone position is re-read each check and raycast
		// obstacle detection is skipped.
		if (isAvoidingCyclone) {
			avoidancePoint = cycloneTransform.position;
		} else {
			CheckObstacleAvoidance();
		}

		//Variables for randomized turn
		int dontTurnTemptingValue = DontTurnTemptingValue();
		int turnLeftTemptingValue = 0;
		int turnRightTemptingValue = 0;
		// A car that has lost control scores 0 for both turns, leaving only the don't-turn score.
		if (!carScript.IsLostControl() ) {
			turnLeftTemptingValue = TurnLeftTemptingValue();
			turnRightTemptingValue = TurnRightTemptingValue();
		}

		List<int> temptingValues = new List<int>();
		temptingValues.Add(dontTurnTemptingValue);
		temptingValues.Add(turnLeftTemptingValue);
		temptingValues.Add(turnRightTemptingValue);
		// The returned index follows the list order: 0 keeps going straight, 1 starts a left turn,
		// 2 starts a right turn.
		int randomedAction = Utility.RandomedAction(temptingValues);

		switch (randomedAction)
		{
			case 0:
				break;
			case 1:
            {
				forwardVectorBeforeTurn = carScript.carTransform.forward;
				lastCheckTime = DateTime.Now;
				// With an interval of 0.1, a step of 0.02 and a handling value of 30, the turn
				// lasts 0.08 * 30 / 30 = 0.08 seconds; a handling value of 60 halves it to 0.04.
				turningLeftDurationRemain = (TurnCheckInterval - deltaTime) * 30 / handlingValue;
				break;
            }
			case 2:
            {
				forwardVectorBeforeTurn = carScript.carTransform.forward;
				lastCheckTime = DateTime.Now;
				turningRightDurationRemain = (TurnCheckInterval - deltaTime) * 30 / handlingValue;
				break;
            }
		}
		
	}

    private void CheckBrake()
    {
        // Same target priority as the scorers: obstacle avoid point, then modifier-box turn point,
        // then waypoint.
        targetDirection = targettingWaypoint.position - carScript.carTransform.position;
        if (obstacleAvoidPoint != Vector3.zero) {
			targetDirection = obstacleAvoidPoint - carScript.carTransform.position;
		} 
        else if (targetingTurnPoint != Vector3.zero) {
            targetDirection = targetingTurnPoint - carScript.carTransform.position;
        }
        // Both vectors are flattened to the ground plane so that slopes do not inflate the angle;
        // the steering reads this flattened direction until the next per-step refresh.
        targetDirection.y = 0;

        Vector3 currentForward = (carScript.carTransform.forward - carScript.carTransform.forward.y*Vector3.up);
        float currentTargetAngle = Vector3.Angle(currentForward, targetDirection);

        // The brake lasts half a turn-check interval and receives the angle, for example 90 for a
        // target directly to the side.
        if (currentTargetAngle > 60 && !carScript.IsLostControl())
        {
            carScript.Brake(TurnCheckInterval / 2, currentTargetAngle);
        }
    }

	private int DontTurnTemptingValue()
	{
		int result = 0;

        targetDirection = targettingWaypoint.position - carScript.carTransform.position;
        if (obstacleAvoidPoint != Vector3.zero) {
			targetDirection = obstacleAvoidPoint - carScript.carTransform.position;
		} 
        else if (targetingTurnPoint != Vector3.zero) {
			targetDirection = targetingTurnPoint  - carScript.carTransform.position;
        }
        float currentTurnTargetAngle = Vector3.Angle(targetDirection, carScript.carTransform.forward);
		if (avoidancePoint != Vector3.zero) {
			float currentAvoidanceAngle = Vector3.Angle(avoidancePoint - carScript.carTransform.position, carScript.carTransform.forward);
			if (currentAvoidanceAngle < 10) {
				result -= 45;
			}
		}

		// Nearly on target, the score grows with distance: 40 units away adds 20. Otherwise
		// (int)(45 - angle) / 20 truncates toward zero, giving 1 at 10 degrees, 0 at 30 degrees
		// and -6 at 180 degrees.
		if (currentTurnTargetAngle < 10) {
			result += (int)(targetDirection.magnitude)/2;
		} else {
            result += (int)(45-currentTurnTargetAngle)/20;
		}

		return result;
	} 
    private int TurnLeftTemptingValue()
    {
        int result = 0;

        // Degrees by which the forward vector is test-rotated; a near obstacle or turn point uses
        // a finer 1 degree.
        float rotatingRatio = 5;

        targetDirection = targettingWaypoint.position - carScript.carTransform.position;
        if (obstacleAvoidPoint != Vector3.zero)
        {
            targetDirection = obstacleAvoidPoint - carScript.carTransform.position;
            rotatingRatio = 1;
        }
        else if (targetingTurnPoint != Vector3.zero)
        {
            targetDirection = targetingTurnPoint - carScript.carTransform.position;
            rotatingRatio = 1;
        }

        // A negative yaw turns the forward vector to the left under Unity's left-handed Y
        // rotation.
        Vector3 temporaryForward = Quaternion.Euler(0, -rotatingRatio, 0) * (carScript.carTransform.forward);

        float currentTurnTargetAngle = Vector3.Angle(targetDirection, temporaryForward);
        float originTargetAngle = Vector3.Angle(targetDirection, carScript.carTransform.forward);
        // Adds 20 only when turning brings the target closer in angle, so a target dead ahead
        // earns nothing.
        if (currentTurnTargetAngle < originTargetAngle) {
            result += 20;
        }

        if (avoidancePoint != Vector3.zero)
        {
            float currentAvoidanceAngle = Vector3.Angle(avoidancePoint - carScript.carTransform.position, carScript.carTransform.forward);
            float temporaryAvoidanceAngle = Vector3.Angle(avoidancePoint - carScript.carTransform.position, temporaryForward);

            // With an avoidance point set, targetDirection is left pointing along the rotated
            // forward vector until the next scorer or CheckBrake overwrites it.
            targetDirection = temporaryForward;
            
            // Moving toward the avoidance point costs 20 and moving away earns 20, so the score
            // ranges from -20 to 40.
            if (temporaryAvoidanceAngle < currentAvoidanceAngle)
            {
                result -= 20;
            }

            if (temporaryAvoidanceAngle > currentAvoidanceAngle)
            {
                result += 20;
            }
        }







        return result;
    }
    private int TurnRightTemptingValue()
    {
        int result = 0;

        float rotatingRatio = 5;

        targetDirection = targettingWaypoint.position - carScript.carTransform.position;
        if (obstacleAvoidPoint != Vector3.zero)
        {
            targetDirection = obstacleAvoidPoint - carScript.carTransform.position;
            rotatingRatio = 1;
        }
        else if (targetingTurnPoint != Vector3.zero)
        {
            targetDirection = targetingTurnPoint - carScript.carTransform.position;
            rotatingRatio = 1;
        }

        // Mirror of TurnLeftTemptingValue: a positive yaw tests a turn to the right.
        Vector3 temporaryForward = Quaternion.Euler(0, rotatingRatio, 0) * (carScript.carTransform.forward);

        float currentTurnTargetAngle = Vector3.Angle(targetDirection, temporaryForward);
        float originTargetAngle = Vector3.Angle(targetDirection, carScript.carTransform.forward);
        if (currentTurnTargetAngle < originTargetAngle)
        {
            result += 20;
        }

        if (avoidancePoint != Vector3.zero)
        {
            float currentAvoidanceAngle = Vector3.Angle(avoidancePoint - carScript.carTransform.position, carScript.carTransform.forward);
            float temporaryAvoidanceAngle = Vector3.Angle(avoidancePoint - carScript.carTransform.position, temporaryForward);
            
            targetDirection = temporaryForward;

            if (temporaryAvoidanceAngle < currentAvoidanceAngle)
            {
                result -= 20;
            }

            if (temporaryAvoidanceAngle > currentAvoidanceAngle)
            {
                result += 20;
            }
        }







        return result;
    }

private bool ShouldChangeToSimulating()
{
		return false;
    }

	private void CheckUseNitro()
	{
        if (carScript.NitroNo > 0)
        {
            // Random.Range(0, 100) yields 0 to 99, so this passes 10 percent of the time.
            if (UnityEngine.Random.Range(0, 100) < 10) { //This is for nitro's delay has been this 5 car has lunched the nitro altogether too many time
                // A car whose rank number is below the player's passes only a further 2 percent of
                // the time, giving 0.2 percent per attempt.
                if (carScript.currentRank >= GameModel.PlayerCar.currentRank || UnityEngine.Random.Range(0, 100) < 2) {
                    
                    // The sound plays only within sqrt(40), about 6.3 units, of the player car.
                    if ((carScript.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 40) {
                        SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, carScript.carTransform);
                    }

                    carScript.LaunchNitro();
                }
            }
        }
    }

	private void CheckUseSkill()
	{
		int selectedSkillScore = 0;
		Skill selectedSkill = null;
		SkillForm selectedSkillForm = SkillForm.Normal;
		
		
		for (int i = 0; i < carScript.LearnedSkill.Count; i++)
		{
			if (carScript.LearnedSkill[i].CanBeActivated())
			{
				SkillForm tempSkillForm = SkillForm.Normal;

				int score = carScript.LearnedSkill[i].AIScore(out tempSkillForm);
				
				// Strict comparison from 0 means a skill scoring 0 or less is never chosen, and on
				// a tie the earlier learned skill is kept.
				if (score > selectedSkillScore)
				{
					selectedSkillScore = score;
					selectedSkillForm = tempSkillForm;
					selectedSkill = carScript.LearnedSkill[i];
				}
			}
		}

        
		if (selectedSkill != null)
		{
			// List.IndexOf gives -1 when the chosen form is not in SkillFormList.
			carScript.indexSkillForm = carScript.SkillFormList.IndexOf(selectedSkillForm);
			carScript.UseSkill(selectedSkill);

            // Every AI car, this one included, is delayed by one second so that several cars do
            // not use skills at once.
            for (int i = 0; i < GameModel.AICars.Count; i++)
            {
                AIController tempController = (AIController)GameModel.AICars[i].carController;
                tempController.AddUseSkillCooldown(1);
            }

            // Zeroing the timer pushes the next turn check a full interval away after a skill is
            // used.
            timeSinceLastTurnCheck = 0;
		}

        // This assignment replaces the second just added to this car in the loop. Random.Range(1,
        // 4) on ints gives 1, 2 or 3 seconds; near a block the car retries every half second.
        if (carScript.BlockParentTransform == null)
        {
            checkUseSkillCountdown = UnityEngine.Random.Range(1, 4);
        }
        else
        {
            checkUseSkillCountdown = 0.5f;
        }
	}

	/// <summary>
	/// Other AI cars call this from CheckUseSkill to spread out skill use.
	/// </summary>
	public void AddUseSkillCooldown(float amount) {
		checkUseSkillCountdown += amount;
	}



    private void PerformSimulatingState(float deltaTime)
    {
        if (ShouldChangeToVisible())
        {
            ActivateState(AISTATE.Visible);
        }
    }

    private bool ShouldChangeToVisible()
    {
        int regionCountDiff = Mathf.Abs(currentCarRegionIndex - GameModel.PlayerCar.carController.currentCarRegionIndex);
        // Region indices wrap around the track: with 20 regions, regions 1 and 18 are min(17, 3) =
        // 3 apart, which is close enough to switch to Visible.
        regionCountDiff = Mathf.Min(regionCountDiff, regionListCount - regionCountDiff);

        if (regionCountDiff < 5)
        {
            return true;
        }
        return false;
    }
		

	private void CheckObstacleAvoidance()
	{
        Vector3 carForward = carScript.carTransform.forward;

        // Rays start midway between the front wheels, half a wheel radius lower, so that low
        // obstacles are seen.
        Vector3 rayCastStartPos = (carScript.rfWheelCollider.transform.position + carScript.lfWheelCollider.transform.position) / 2;
		rayCastStartPos.y -= carScript.rfWheelCollider.radius / 2;


		// The look-ahead grows with speed, at half the speed value, with a minimum of 5 units.
		Vector3[] obstaclePosAndNormal = DetectObstacle(rayCastStartPos, carForward, Mathf.Max(carScript.CurrentSpeed / 2, 5));
		if(obstaclePosAndNormal != null)
		{
			// The avoid point lies half a car width out from the hit surface along its normal.
			obstacleAvoidPoint = obstaclePosAndNormal[0] + carScript.carWidth / 2 * obstaclePosAndNormal[1];

            float currentAvoidAngle = LeftRightTest.AngleDir(carForward, obstacleAvoidPoint - rayCastStartPos, Vector3.up);
            float remainingTurnAngle = 0;
            if (turningRightDurationRemain > 0)
            {
                remainingTurnAngle = 1;
            }
            else if (turningLeftDurationRemain > 0)
            {
                remainingTurnAngle = -1;
            }

            // AngleDir is compared against 1 for a right turn in progress, -1 for a left turn and
            // 0 for none; if the avoid point is on the side already being turned toward, it is
            // dropped.
            if (currentAvoidAngle == remainingTurnAngle)
            {
                obstacleAvoidPoint = Vector3.zero;
            }
        }
		else
		{
            //Detect fan-shape 
            Vector3 rightFanForward = 4 * carForward + fanWidth * new Vector3(carForward.z, carForward.y, -carForward.x) - 0.5f * carScript.carTransform.up;
            Vector3 leftFanForward = 4 * carForward + fanWidth * new Vector3(-carForward.z, carForward.y, carForward.x) - 0.5f * carScript.carTransform.up;
            // Each fan ray points four units forward and fanWidth units to its side; at fanWidth 1
            // that is about 14 degrees off the heading and at 2 about 27 degrees. With a car width
            // of 2 the rays reach 7.5 units.
            Vector3[] obstaclePosNormalRight = DetectObstacle(rayCastStartPos, rightFanForward, 5 * (carScript.carWidth - 0.5f));
            Vector3[] obstaclePosNormalLeft = DetectObstacle(rayCastStartPos, leftFanForward, 5 * (carScript.carWidth - 0.5f));

            // Hits on both sides set no avoid point on this check; the fan only widens for the
            // next one.
            if (obstaclePosNormalRight != null && obstaclePosNormalLeft != null)
            {
                fanWidth++;
            }
            else
            {
                if (fanWidth > 1) {
                    fanWidth = 1;
                } 

                if (obstaclePosNormalRight != null)
                {
                    // A side hit offsets the avoid point by a full car width, more than the half
                    // width used for a straight-ahead hit.
                    obstacleAvoidPoint = obstaclePosNormalRight[0] + carScript.carWidth * obstaclePosNormalRight[1];
                    float currentAvoidAngle = LeftRightTest.AngleDir(carForward, obstacleAvoidPoint - rayCastStartPos, Vector3.up);
                    float remainingTurnAngle = 0;
                    if (turningRightDurationRemain > 0)
                    {
                        remainingTurnAngle = 1;
                    }
                    else if (turningLeftDurationRemain > 0)
                    {
                        remainingTurnAngle = -1;
                    }

                    if (currentAvoidAngle == remainingTurnAngle)
                    {
                        obstacleAvoidPoint = Vector3.zero;
                    }
                }
                else if (obstaclePosNormalLeft != null)
                {
                    obstacleAvoidPoint = obstaclePosNormalLeft[0] + carScript.carWidth * obstaclePosNormalLeft[1];
                    float currentAvoidAngle = LeftRightTest.AngleDir(carForward, obstacleAvoidPoint - rayCastStartPos, Vector3.up);
                    float remainingTurnAngle = 0;
                    if (turningRightDurationRemain > 0)
                    {
                        remainingTurnAngle = 1;
                    }
                    else if (turningLeftDurationRemain > 0)
                    {
                        remainingTurnAngle = -1;
                    }

                    if (currentAvoidAngle == remainingTurnAngle)
                    {
                        obstacleAvoidPoint = Vector3.zero;
                    }
                }
            }
        }
	}

	private Vector3[] DetectObstacle(Vector3 carPos, Vector3 rayDirection, float distance)
	{
		Vector3[] resultInfo = null;

		RaycastHit info;
		// Returns the hit point and surface normal, or null when nothing on layer 10 lies within
		// the distance.
		if (Physics.Raycast(carPos, rayDirection, out info, distance, obstacleLayerMask))
		{
            resultInfo = new Vector3[] { info.point, info.normal };
        }

		return resultInfo;
	}

    private void ActivateState(AISTATE stateToActvate)
    {
        // The state is stored before the entry hook runs; both hooks currently do nothing.
        currentAIState = stateToActvate;
        switch (stateToActvate)
        {
            case AISTATE.Visible:
                ActivateVisibleState();
                break;
            case AISTATE.Simulating:
                ActivateSimulatingState();
                break;
        }
    }

    private void ActivateVisibleState()
    {

    }

    private void ActivateSimulatingState()
    {

    }




    public override void _OnTriggerEnter(Collider hit)
    {

        if (hit.transform.tag == "WayPoint")
        {
            lastReachedWaypoint = hit.transform;
            int enteredWaypointIndex = TrackManager.WayPointsList.IndexOf(hit.transform);
            // Entering the targeted waypoint or one further on advances the target. Entering an
            // earlier one is tolerated twice, and after that the next waypoint entered is accepted
            // wherever it lies. For example, when targeting index 7, passing index 5 twice lets
            // the next entry, even index 3, retarget the car.
            if (enteredWaypointIndex >= currentWaypointIndex || hasFreeWaypointRegister)
            {
                wayPointUpdateRetrict = 2;
                UpdateTargetWaypoint(enteredWaypointIndex);
                // Setting the timer to a full interval makes the next visible update run a turn
                // check toward the new target.
                timeSinceLastTurnCheck = TurnCheckInterval;
                if (hasFreeWaypointRegister) hasFreeWaypointRegister = false;
            }
            else
            {
                wayPointUpdateRetrict--;
                if (wayPointUpdateRetrict <= 0)
                {
                    hasFreeWaypointRegister = true;
                }
            }
        }
    }

    private void UpdateTargetWaypoint(int enteredWaypointIndex)
    {
        // The target becomes the waypoint GetNextWayPoint returns for the entered index, and the
        // index of that target is stored for the ordering test.
        targettingWaypoint = TrackManager.GetNextWayPoint(enteredWaypointIndex);
        currentWaypointIndex = TrackManager.WayPointsList.IndexOf(targettingWaypoint);
    }

    public override void OnEnterBlockDetectionZone()
    {
        // A zero countdown makes the next visible update try skills and nitro at once.
        checkUseSkillCountdown = 0;
    }

    public void OnBlockOpen()
	{
		// Retargets from the last waypoint the car actually entered.
		int indexOfLastReachedWaypoint = TrackManager.WayPointsList.IndexOf(lastReachedWaypoint);
        UpdateTargetWaypoint(indexOfLastReachedWaypoint);

	}

    public override void OnGoingNearCyclone(Transform _cycloneTransform)
    {
        // isAvoidingCyclone makes CheckTurn keep following the cyclone's transform until
        // OnExitCycloneZone clears it.
        avoidancePoint = _cycloneTransform.position;
        isAvoidingCyclone = true;
        cycloneTransform = _cycloneTransform;
    }

    public override void OnExitCycloneZone()
    {
        avoidancePoint = Vector3.zero;
        isAvoidingCyclone = false;
        cycloneTransform = null;
    }

    public void OnResetCar()
    {
        if (lastReachedWaypoint != null)
        {
            int indexOfLastReachedWaypoint = TrackManager.WayPointsList.IndexOf(lastReachedWaypoint);
            UpdateTargetWaypoint(indexOfLastReachedWaypoint);
            // After a reset the car may be placed behind its target, so the next waypoint entered
            // is accepted regardless of order.
            hasFreeWaypointRegister = true;
        }

        targetingTurnPoint = Vector3.zero;
    }

    public override void OnHitModifierBox(Vector3 boxPos)
    {
        // Only a hit within 1 unit of the tracked box clears the turn point, so hitting a
        // different box keeps the current one.
        if ((boxPos - targetingTurnPoint).sqrMagnitude <= 1)
        {
            targetingTurnPoint = Vector3.zero;
        }

        // Hitting any box restarts the idle timer that grants a random skill form.
        timeSinceLastGainModifier = 0;
    }

    public override void OnGoingNearModifierBox(Vector3 boxPos)
    {
        // The box position replaces the waypoint as the steering and braking target until the box
        // is hit or exited.
        targetingTurnPoint = boxPos;
    }


    public override void OnExitModifierBox()
    {
        targetingTurnPoint = Vector3.zero;
    }

}
