/*
 * Steers one car, either from player input or, after StartAuto, with a waypoint-following AI.
 * _Start creates the back camera, reads the car's handling and registers the car as PlayerCar or
 * as a network car. On each physics step, _FixedUpdate either runs PerformAutoState or turns and
 * drives the car from keys, tilt or touch. In auto mode a check runs every TurnCheckInterval:
 * CheckTurn sets an obstacle point by raycasts, scores going straight, left and right, and lets
 * Utility.RandomedAction pick one, which sets a turn time that later steps spend. CheckBrake then
 * brakes when the target is over 60 degrees off, and waypoint triggers advance the target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerController: Controller
{
	Transform targettingWaypoint;
	/// <summary>
	/// Index of targettingWaypoint in WayPointsList, refreshed on each waypoint trigger so that
	/// StartAuto can resume from it.
	/// </summary>
	int currentWaypointIndex;
	float timeSinceLastTurnCheck;
    float turnCheckInterval = 0.2f;
    float TurnCheckInterval
    {
        get
        {
            // The interval shrinks as speed goes above 25 and as the rank number rises. For
            // example, speed 50 and rank 3 gives 0.2/2 - 0.03 = 0.07 s. It is kept at two physics
            // steps or more, so a turn, which lasts the interval less one step, is never negative.
            return Mathf.Max(2 * Time.fixedDeltaTime, turnCheckInterval / Mathf.Max(1, carScript.CurrentSpeed / 25.0f) - 0.01f * carScript.currentRank);
        }
    }
	
	/// <summary>
	/// Seconds left in the turn that CheckTurn chose; PerformAutoState spends them, and
	/// CheckObstacleAvoidance reads which one is positive to learn the turn in progress.
	/// </summary>
	float turningLeftDurationRemain;
	float turningRightDurationRemain;
	
	/// <summary>
	/// Shared heading target written by CheckBrake and DontTurnTemptingValue; PerformAutoState
	/// stops applying a turn once the car faces within one degree of it.
	/// </summary>
	Vector3 targetDirection;
	/// <summary>
	/// A zero vector means there is no obstacle to steer around; otherwise this point replaces the
	/// waypoint as the target.
	/// </summary>
	Vector3 obstacleAvoidPoint;
	Vector3 targetingTurnPoint;
    Vector3 forwardVectorBeforeTurn;
	Vector3 avoidancePoint;
    Transform cycloneTransform;
    DateTime lastCheckTime;
    
    /// <summary>
    /// Divides each auto turn's duration, so a car with twice the handling turns for half as long.
    /// </summary>
    float handlingValue = 0;
    int obstacleLayerMask;
    /// <summary>
    /// Sideways weight of the two side rays; it grows by one each check while both rays are
    /// blocked, widening the fan, and drops back to 1 once one clears.
    /// </summary>
    float fanWidth = 1f;
    
    float accelerometerSensitivity = 0.05f;
    float accelerometerSensitivityMax = 1f;
	
 	float hideBackCamera = 0 ;
	 public float HideBackCamera
    {
        get { return hideBackCamera; }
        set { hideBackCamera = value; }
    }
    
    bool  isAvoidingCyclone = false;
    GameObject backCamera;
    
    protected override void _Start()
    {
        // Created once and parented to the car so it follows it, then handed to the car script.
        if (!backCamera) {
            backCamera = Instantiate(Resources.Load("Prefabs/BackCamera")) as GameObject;
            backCamera.transform.parent = carScript.carTransform;
            backCamera.transform.localPosition = new Vector3(0, 6f, -0.7250f);
            backCamera.transform.localEulerAngles = new Vector3(10, 180, 0);
            carScript.backCamera = backCamera;
            carScript.backCameraTransform = backCamera.transform;
		}
		
		handlingValue = Common.HandlingCars[carScript.carNumber - 1][carScript.carUpgrade];

        obstacleLayerMask = 1 << 10;

        targettingWaypoint = TrackManager.WayPointsList[0];
        carScript.carName = GameManager.ProfileID;

        // The car whose network number matches this game's becomes PlayerCar; every other car
        // joins NetworkCars, which network turn messages act on.
        if (carScript.networkNumber == GameManager.NetworkNumber) {
            GameModel.PlayerCar = carScript;
        } else {
            GameModel.NetworkCars.Add(carScript);
        }
	}
	
	protected override void _FixedUpdate(float deltaTime)
	{
		if(isAutoDrive){
			PerformAutoState(deltaTime);
		}else{
			// Manual input drives only car 0, only on the peer whose own network number is 0, and
			// not while the car has lost control.
			if( !carScript.IsLostControl() && carScript.networkNumber == 0 && GameManager.NetworkNumber == 0){
				bool backward = GetBackwardInput();
				float controlDirection = 0;
				float leftRightAccelation = 0;
				
				if(Application.platform == RuntimePlatform.Android 
					|| Application.platform == RuntimePlatform.IPhonePlayer) {
					// use accelometer instead of movement
					if(InputManager.ControlType == 1){
						leftRightAccelation = GetLeftRightAccelation();
						if(leftRightAccelation > 0){
							controlDirection = 1; 
						}else if(leftRightAccelation < 0){
							controlDirection = -1;
						}
					}else{
						controlDirection = GetLeftRightInput();
					}
						
				}else{
					controlDirection = GetLeftRightInput();
				}
				
				// Reversing flips the steering, so holding right while backing up takes the
				// left-turn branch below.
				if(backward)
					controlDirection *= -1;
					
				if(controlDirection >= 1){
					// ReserveControl swaps the turn again, and the d-pad flags follow the turn
					// actually made rather than the key pressed.
					if(!carScript.ReserveControl )	{ 
						GamePresentation.IsDrawingDpadRight = true;
						GamePresentation.IsDrawingDpadLeft = false;
						carScript.TurnRight(leftRightAccelation);
					} else {
						GamePresentation.IsDrawingDpadRight = false;
						GamePresentation.IsDrawingDpadLeft = true;
						carScript.TurnLeft(leftRightAccelation);
					}
				}else if(controlDirection <= -1){
					if(!carScript.ReserveControl ){ 
						// A left tilt beyond -0.5 turns with a value of 1; keys, touch and weaker
						// tilt pass 0.
						if(leftRightAccelation < -0.5f){
							GamePresentation.IsDrawingDpadRight = false;
							GamePresentation.IsDrawingDpadLeft = true;
							carScript.TurnLeft(1.0f);
						}else{
							GamePresentation.IsDrawingDpadRight = false;
							GamePresentation.IsDrawingDpadLeft = true;
							carScript.TurnLeft(0f);
						}
					} else{ 
						if(leftRightAccelation < -0.5f){
							GamePresentation.IsDrawingDpadRight = true;
							GamePresentation.IsDrawingDpadLeft = false;
							carScript.TurnRight(1.0f);
						}else{
							GamePresentation.IsDrawingDpadRight = true;
							GamePresentation.IsDrawingDpadLeft = false;
							carScript.TurnRight(0f);
						}
					}
				}else{
					GamePresentation.IsDrawingDpadRight = false;
					GamePresentation.IsDrawingDpadLeft = false;	
				}
				
				if(backward) {
					carScript.MoveBack();
				}else{
					carScript.MoveForward();
				}
					
			}
	
			if(!carScript.IsFinished)
			{
				// While HaveTargeted holds, a pending StartHideBackCamera request stays set and is
				// picked up once HaveTargeted clears.
				if(carScript.HaveTargeted)
				{
						
				}else if(carScript.StartHideBackCamera)
			    {
			        carScript.StartHideBackCamera = false;
			        hideBackCamera = 2f;
			    }
	
			    if(hideBackCamera > 0)
			    {
			        hideBackCamera -= deltaTime;
			        if(hideBackCamera < 0)
			            carScript.HideBackCamera();
			    }
			}
		}
	}
	
	float GetLeftRightAccelation(){
		float leftRightAccelation = 0;
		if(Application.platform == RuntimePlatform.Android 
		|| Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Vector3 accel = Input.acceleration;
			// A tilt of 0.3 is returned as is, 1.4 becomes 1 and 0.03 becomes 0; on other
			// platforms the result is always 0.
			float accelX = Mathf.Abs(accel.x);
			// The value of an accelerometer. Its value strongly depends on your platform. 
			// For example, 1.0 means a right-angled clockwise turn for iPhone platforms.
			if(accelX > accelerometerSensitivityMax){
				leftRightAccelation = Mathf.Sign(accel.x);
			}else if(accelX > accelerometerSensitivity){
				leftRightAccelation = accel.x;
			}else{
				leftRightAccelation = 0f;
			}	
	
		}
		return leftRightAccelation;
	}
	
	float GetLeftRightInput()
	{
		// Returns -1, 0 or 1: on desktop and web builds, holding both arrows cancels to 0;
		// elsewhere only the sign of InputManager.XMovement counts.
		int direction = 0;
		if(Application.platform == RuntimePlatform.OSXEditor 
			|| Application.platform == RuntimePlatform.WindowsEditor  						
			|| Application.platform == RuntimePlatform.WindowsPlayer
			|| Application.platform == RuntimePlatform.WindowsWebPlayer
			|| Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			if(Input.GetKey(KeyCode.LeftArrow))
				direction--;
			if(Input.GetKey(KeyCode.RightArrow))
				direction++;
			
		}else
		{
			if(InputManager.XMovement > 0){
				direction = 1;
			}else if(InputManager.XMovement < 0){
				direction = -1;
			}
		}
		return direction;
	}
	/// <returns>
	/// The backward input.
	/// </returns>
	bool GetBackwardInput()
	{
		if(Input.GetKey(KeyCode.DownArrow))
		{
			return true;
		}
		return false;
	}
	
	void PerformAutoState(float deltaTime)
	{
		// Once the timer reaches the interval, a check runs and the interval is subtracted rather
		// than reset; during a turn only a fifth is subtracted, so with 0.2 s the next check comes
		// after 0.04 s.
		if(timeSinceLastTurnCheck < TurnCheckInterval)
		{
			timeSinceLastTurnCheck += deltaTime;
		}
		
		if(timeSinceLastTurnCheck >= TurnCheckInterval)
		{
			CheckTurn(deltaTime);
			CheckBrake();
			if(turningLeftDurationRemain + turningRightDurationRemain > 0)
			{
				timeSinceLastTurnCheck -= TurnCheckInterval / 5f; // check turn more rapidly than normal
			}else{
				timeSinceLastTurnCheck -= TurnCheckInterval;
			}
		}
		
		if(turningLeftDurationRemain > 0)
		{
			turningLeftDurationRemain -= deltaTime;
			// The turn is dropped when going straight scores 10 or more and this car's rank number
			// is higher than the player car's.
			if(DontTurnTemptingValue() >= 10 && carScript.currentRank > GameModel.PlayerCar.currentRank){
				turningLeftDurationRemain = 0;
			}
			if(Vector3.Angle(carScript.carTransform.forward, targetDirection) > 1)
				carScript.TurnLeft(1f);
		}
		
		if(turningRightDurationRemain > 0)
		{
			turningRightDurationRemain -= deltaTime;
			if(DontTurnTemptingValue() >= 10 && carScript.currentRank > GameModel.PlayerCar.currentRank){
				turningRightDurationRemain = 0;
			}
			if(Vector3.Angle(carScript.carTransform.forward, targetDirection) > 1)
				carScript.TurnRight(1f);
		}
	}
	
	void CheckBrake(){
		// The obstacle point takes priority, then the turn point, then the waypoint; both vectors
		// are flattened, so only the horizontal heading counts.
		targetDirection = targettingWaypoint.position - carScript.carTransform.position;
		if(obstacleAvoidPoint != Vector3.zero){
			targetDirection = obstacleAvoidPoint - carScript.carTransform.position;
		}else if(targetingTurnPoint != Vector3.zero){
			targetDirection = targetingTurnPoint - carScript.carTransform.position;
		}
        targetDirection.y = 0;
		
		Vector3 finalCarForward = carScript.carTransform.forward - carScript.carTransform.forward.y * Vector3.up;
		
		float angle = Vector3.Angle(finalCarForward, targetDirection);
		if (angle > 60 && !carScript.IsLostControl()) {
			carScript.Brake(TurnCheckInterval / 2f, angle);
		}
	}
	
	void CheckTurn(float deltaTime)
	{
		// The avoidance point is cleared at the start of every check, so it has to be detected
		// again each time, and the braking and turn that follow the check still see it.
		obstacleAvoidPoint = Vector3.zero;
        // Near a cyclone, its current position becomes the avoidance point and the obstacle
        // raycasts are skipped.
        if (isAvoidingCyclone)  avoidancePoint = cycloneTransform.position;
        else CheckObstacleAvoidance();
		
		int dontTurnTempting = DontTurnTemptingValue();

		int turnLeftTempting = 0, turnRightTempting = 0;
		if(!carScript.IsLostControl()){
			turnLeftTempting = TurnLeftTemptingValue();
			turnRightTempting = TurnRightTemptingValue();
		}

		List<int> tempting =new List<int>(){dontTurnTempting,turnLeftTempting,turnRightTempting};
		
		int selected = Utility.RandomedAction(tempting);
		
		switch(selected)
		{
		case 0:
			break;
	   	case 1:
            forwardVectorBeforeTurn = carScript.carTransform.forward;
            lastCheckTime = System.DateTime.Now;
			// Turn time is the interval less this step, scaled by 30 over handling: an interval of
			// 0.2 s, a step of 0.02 s and handling of 30 give 0.18 s.
			turningLeftDurationRemain = (TurnCheckInterval - deltaTime) * 30f / (handlingValue);
			break;
		case 2:
            forwardVectorBeforeTurn = carScript.carTransform.forward;
            lastCheckTime = System.DateTime.Now;
			turningRightDurationRemain = (TurnCheckInterval - deltaTime) * 30f / (handlingValue);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Also rewrites the shared targetDirection. Within 10 degrees, the score is half the distance,
	/// so a target 40 units ahead gives 20. Otherwise the score is 45 minus the angle, over 20 in
	/// integers, so 25 degrees gives 1 and 90 gives -2. A cyclone within 10 degrees ahead subtracts
	/// 45.
	/// </summary>
	int DontTurnTemptingValue()
	{
		int tempt = 0;
		
		targetDirection = targettingWaypoint.position - carScript.carTransform.position;
		
		if(obstacleAvoidPoint != Vector3.zero){
			targetDirection = obstacleAvoidPoint - carScript.carTransform.position;
		}else if(targetingTurnPoint != Vector3.zero){
			targetDirection = targetingTurnPoint - carScript.carTransform.position;
		}
		
		float angle = Vector3.Angle(targetDirection, carScript.carTransform.forward);
		
		if(avoidancePoint != Vector3.zero)
		{
			float avoidAngle = Vector3.Angle(avoidancePoint - carScript.carTransform.position, carScript.carTransform.forward);
			if(avoidAngle < 10)
				tempt -= 45;
		}
		
		if(angle < 10){
			tempt += (int)((targetDirection.magnitude / 2.0f));
		}else{
			tempt += ((int)((45 - angle)))/20;
		}
		return tempt;
	}
	
	/// <summary>
	/// Scores 20 when yawing the heading 5 degrees left brings it nearer the waypoint, else 0;
	/// avoid points are ignored, and the local targetDirection leaves the field unchanged.
	/// </summary>
	int TurnLeftTemptingValue()
	{
		
		Vector3 targetDirection = targettingWaypoint.position - carScript.carTransform.position;
		
		Vector3 trialDirection = Quaternion.Euler(0, -5, 0) * carScript.carTransform.forward;

		float newAngle = Vector3.Angle(targetDirection, trialDirection);
		
		float oldAngle = Vector3.Angle(targetDirection, carScript.carTransform.forward);
		
		if(newAngle < oldAngle){
			return 20;
		}
		
		return 0;
	}
	
	int TurnRightTemptingValue()
	{
		Vector3 targetDirection = targettingWaypoint.position - carScript.carTransform.position;
		
		Vector3 trialDirection = Quaternion.Euler(0, 5, 0) * carScript.carTransform.forward;

		float newAngle = Vector3.Angle(targetDirection, trialDirection);
		
		float oldAngle = Vector3.Angle(targetDirection, carScript.carTransform.forward);
		
		if(newAngle < oldAngle){
			return 20;
		}
		
		return 0;
	}
	
	public override void _OnTriggerEnter(Collider hit)
	{
		// Only the targeted waypoint's trigger advances the target, and the index is then found
		// with IndexOf rather than incremented.
		if(hit.transform == targettingWaypoint)
		{
			targettingWaypoint = TrackManager.GetNextWayPoint(currentWaypointIndex);
			currentWaypointIndex = TrackManager.WayPointsList.IndexOf(targettingWaypoint);
		}
	}

    public override void OnGoingNearCyclone(Transform _cycloneTransform)
    {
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
	
	public void StartAuto()
	{
		targettingWaypoint = TrackManager.WayPointsList[currentWaypointIndex];
		isAutoDrive = true;
	}
    
    void CheckObstacleAvoidance()
    {
        Vector3 forwardVector = carScript.carTransform.forward;
        Vector3 carPos = (carScript.rfWheelCollider.transform.position + carScript.lfWheelCollider.transform.position) / 2f;
        carPos.y -= carScript.rfWheelCollider.radius / 2f;

        // The forward ray reaches half the speed, but at least 5: a speed of 30 reaches 15.
        Vector3[] fCenter = DetectObstacle(carPos, forwardVector, Mathf.Max(carScript.CurrentSpeed / 2f, 5f));
        if (fCenter != null) {
            // The avoid point sits half a car width off the hit along its normal; if AngleDir
            // matches the turn in progress, encoded as 1 for right and -1 for left, the point is
            // dropped.
            obstacleAvoidPoint = fCenter[0] + carScript.carWidth / 2f * fCenter[1];
            float currentTurnDir = LeftRightTest.AngleDir (forwardVector, obstacleAvoidPoint - carPos, Vector3.up);
            float targetingTurnDir = 0;
            if (turningRightDurationRemain > 0) targetingTurnDir = 1;
            else if (turningLeftDurationRemain > 0)  targetingTurnDir = -1;
            if (currentTurnDir == targetingTurnDir) obstacleAvoidPoint = Vector3.zero;
        } else {
            // For a level forward vector, these are forward turned 90 degrees right and left:
            // (0,0,1) gives (1,0,0) and (-1,0,0).
            Vector3 ST1 = new Vector3(forwardVector.z,  forwardVector.y, -forwardVector.x);
            Vector3 ST2 = new Vector3(-forwardVector.z, forwardVector.y,  forwardVector.x);
            
            Vector3 fRight  = 4f * forwardVector + fanWidth * ST1;
            // The side rays point 4 forward and fanWidth sideways, about 14 degrees off at width
            // 1; their length is 5 times the car width less 0.5, so a width of 2 reaches 7.5.
            Vector3 fLeft   = 4f * forwardVector + fanWidth * ST2;
                                                                                       
            Vector3[] fRight5 = DetectObstacle (carPos, fRight, 5 * (carScript.carWidth - 0.5f));
            Vector3[] fLeft5 =  DetectObstacle (carPos, fLeft, 5 * (carScript.carWidth - 0.5f));
    
            if (fRight5 != null && fLeft5 != null) {
                //can't get detour
                fanWidth ++;
            } else {
                if (fanWidth > 1) fanWidth = 1;
                            
                if (fRight5 != null) {
                    //right blocked
                    obstacleAvoidPoint = fRight5[0] + carScript.carWidth * fRight5[1];
                    float currentTurnDir = LeftRightTest.AngleDir (forwardVector, obstacleAvoidPoint - carPos, Vector3.up);
                    float targetingTurnDir = 0;
                    if (turningRightDurationRemain > 0) targetingTurnDir = 1;
                    else if (turningLeftDurationRemain > 0)  targetingTurnDir = -1;
                    if (currentTurnDir == targetingTurnDir) obstacleAvoidPoint = Vector3.zero;
                } else if (fLeft5 != null) {
                    //left blocked
                    obstacleAvoidPoint = fLeft5[0] + carScript.carWidth * fLeft5[1];
                    float currentTurnDir = LeftRightTest.AngleDir (forwardVector, obstacleAvoidPoint - carPos, Vector3.up);
                    float targetingTurnDir = 0;
                    if (turningRightDurationRemain > 0) targetingTurnDir = 1;
                    else if (turningLeftDurationRemain > 0)  targetingTurnDir = -1;
                    if (currentTurnDir == targetingTurnDir) obstacleAvoidPoint = Vector3.zero;
                }
            }
        }
    }
    
    /// <summary>
    /// Returns the point and normal of the nearest hit on the obstacle layer within the distance,
    /// or null when nothing is hit.
    /// </summary>
    Vector3[] DetectObstacle(Vector3 carPos, Vector3 rayDirection, float distance)
    {
        Vector3[] returnValue = null;
        
        RaycastHit hit;

        if (Physics.Raycast(carPos, rayDirection, out hit, distance, obstacleLayerMask))
        {
            returnValue = new Vector3[] { hit.point, hit.normal };
        }

        return returnValue;
    }
}
