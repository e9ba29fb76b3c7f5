/*
 * Drives one cyclone. It walks a looped list of waypoints with a random sideways offset per leg,
 * snaps itself to the road on a short timer, and sucks up cars that touch it. Captured cars fill
 * five slots indexed by ownerSide. Each slot's holder spirals outwards and upwards in FixedUpdate
 * until its radius reaches detachDistance. The car is then released with a push, and any camera
 * settings changed for the player's car are put back. SetCyclonePath must run before Start, which
 * reads path[0] and path[1].
 */
using UnityEngine;
using System.Collections;

public class Cyclone : MonoBehaviour {
	private Transform myTransform;
	public Transform shadowTranform;
	public Transform modelTransform;
	public Transform[] tankHolder;
	
	/// <summary>
	/// The arrays below hold one entry per slot, so ownerSide values must fall between 0 and 4.
	/// </summary>
	private bool[] isTankHolderActivated;
	private bool[] isTankInRightPos;
	private Car[] victimTank;
	private float[] currentTankHolderAngle;
	private float[] currentScaleSpeed;
	/// <summary>
	/// The holder's local movement in the last physics step, later scaled into the release push.
	/// </summary>
	private Vector3[] lastTankMovement;
	
	private float scaleAcceleration = 1.1f;
	/// <summary>
	/// Horizontal holder radius at which a car is let go.
	/// </summary>
	private float detachDistance = 10f;
	
	private float cameraDistance;
	private float desiredCameraDistance;
	
	private float[] timeSinceLastRotate;
	private float randomRotateInterval = 0.5f;
	private Vector3[] randomTankLook;
	
	private Vector3 startPos;
	private Vector3 endPos;
	private Vector3[] path;
	private int pathIndex;
	private Vector3 moveDirection;
	
	private float speed = 10f;
	// Use this for initialization
	void Start () {
		myTransform = transform;
		// path needs at least two points here.
		startPos = path[0];
		myTransform.position = startPos;
		endPos = path[1];
		pathIndex = 0;
		
		moveDirection =  (endPos - startPos).normalized;
		moveDirection.y = 0f;
		
		// Plays the model's rotate animation at double speed.
		modelTransform.animation["rotate"].speed = 2f;
		
		isTankHolderActivated = new bool[5];
		isTankInRightPos = new bool[5];
		victimTank = new Car[5];
		currentTankHolderAngle = new float[5];
		currentScaleSpeed = new float[5];
		for(int i=0;i<5;i++){
			currentScaleSpeed[i] = 0f;
		}
		lastTankMovement = new Vector3[5];
		timeSinceLastRotate = new float[5];
		for(int i=0;i<5;i++){
			timeSinceLastRotate[i] = 0f;
		}
		randomTankLook = new Vector3[5];
		
		// Puts each holder at its starting offset with zero growth speed.
		for(int i=0;i<5;i++){
			ResetTankHolder(i);
		}
	}
	
	public void SetCyclonePath(Vector3[] _path, float _speed){
		path = _path;
		speed = _speed;
	}
	// Update is called once per frame
	void Update () {
		myTransform.position += moveDirection*speed*Time.deltaTime;
		timeSinceLastLongUpdate += Time.deltaTime;
		if(timeSinceLastLongUpdate>= longUpdateInterval){
			timeSinceLastLongUpdate -= longUpdateInterval;
			LongUpdate();
		}
		// Compares horizontal squared distances to endPos now and one step ahead. Once the next
		// step would move away, the closest point has been passed and the next leg begins.
		Vector3 futurePosition = myTransform.position+ moveDirection*speed*Time.deltaTime;
		futurePosition.y = 0f;
		float currentDistance = (myTransform.position - myTransform.position.y*Vector3.up-  endPos).sqrMagnitude;
		float nextDistance = (futurePosition - endPos).sqrMagnitude;
		if(nextDistance>currentDistance){
			pathIndex++;
			// Wraps the index so the cyclone loops the path.
			if(pathIndex==path.Length){
				pathIndex = 0;
			}
			OnReachedTarget();
		}
	}
	
	void FixedUpdate(){
		for(int i=0; i<5;i++){
			int carOwner = i;
			if(isTankHolderActivated[carOwner]){
				float _deltaTime;
				_deltaTime = Time.fixedDeltaTime;
				// The car is first pulled toward its holder, and only then rides with it.
				if(!isTankInRightPos[carOwner]){
					MoveTankToRightPosition(carOwner);
						
				}
				RotatingTank(carOwner);
				TankHolderMoving(carOwner,_deltaTime);
				timeSinceLastRotate[carOwner] += _deltaTime;
				if(timeSinceLastRotate[carOwner]>randomRotateInterval){
						timeSinceLastRotate[carOwner] = 0f;
						AddRandomRotate(carOwner);
				}
				// For the player's car, widens the camera distance by one unit per second of
				// physics time until it reaches desiredCameraDistance.
				if(victimTank[carOwner]!=null && victimTank[carOwner].ownerSide == 0 && CameraControl.SmoothFollowScript.distance<desiredCameraDistance){
					CameraControl.SmoothFollowScript.distance+= _deltaTime;
				}
			}
		}
	}
	
	void OnReachedTarget(){
		startPos = path[pathIndex];
		
		if(pathIndex+1 == path.Length){
			endPos = path[0];
		}else{
			endPos = path[pathIndex+1];
		}
		
		
		
		moveDirection = endPos - startPos;
		moveDirection.y = 0f;
		moveDirection = moveDirection.normalized;

		// Random.Range(0,2) gives 0 or 1, which maps to -1 or 1.
		int randomSign = (int)((Random.Range(0,2) - 0.5f)*2f);
		// Perpendicular to the leg in the horizontal plane. With moveDirection (1,0,0) and sign 1
		// this is (0,0,-1), so endPos moves 5 units toward -z.
		Vector3 adjustVector = new Vector3(randomSign*moveDirection.z,0,-randomSign*moveDirection.x);
		endPos += adjustVector*5;
		
		moveDirection = endPos - startPos;
		moveDirection.y = 0f;
		moveDirection = moveDirection.normalized;
		// Turns the cyclone to face the new leg over half a second.
		sTween.rotateTo(gameObject,0.5f,0,Quaternion.LookRotation(moveDirection).eulerAngles);
	}
	private float timeSinceLastLongUpdate =0f;
	private float longUpdateInterval = 0.1f;
// This method is used for rare changes
	void LongUpdate(){
		// Keeps the cyclone on the ground along uneven roads.
		myTransform.position = DetectRoadPoint();
	}
	
	
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Car" ){
			
			Car tankScript = other.transform.GetComponent<Car>();
			if(tankScript != null){

				int carOwner = tankScript.ownerSide;
				
				
				// One capture per slot. A second car with the same ownerSide is ignored until the
				// slot frees.
				if(victimTank[carOwner]==null){
					
					// Captures at once within about 7.07 units of the player's car (squared
					// distance 50). Farther away, it captures only if a renderer of the car is
					// visible to a camera.
					if((tankScript.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude<50f){
						SucksTank(tankScript);
					}else{
						
						Renderer[] renderers = tankScript.carRenderers;
						foreach(Renderer rend in renderers){
							if (rend.isVisible){
								SucksTank(tankScript);
								break;
							}
						}
						
					}
				} 
			}
			
		}
		
		// Touching layer 12 also snaps the cyclone down to the road.
		if(other.gameObject.layer == 12){
			myTransform.position = DetectRoadPoint();			
		}
	}
	
	Vector3 DetectRoadPoint(){
		int ignoreMask = (1 << 12) | (1 << 17);
		RaycastHit hit;
		// Casts 40 units down from 20 above, so ground within 20 units above or below is found.
		// The mask limits hits to layers 12 and 17.
		if(Physics.Raycast(myTransform.position+20*Vector3.up,Vector3.down,out hit,40f,ignoreMask)){
			
			// On slopes steeper than 5 degrees the snap runs ten times as often, to track the
			// changing height.
			if(Vector3.Angle(hit.normal,Vector3.up)>5){
				longUpdateInterval = 0.01f;

			}else{
				longUpdateInterval = 0.1f;
			}
			return hit.point;
		}else{
			// If no ground is found, the current position is kept.
			return myTransform.position;
		}
	}
	
	
	
	void ResetTankHolder(int carOwner){
		tankHolder[carOwner].transform.localScale = Vector3.one;
		// The holder's horizontal offset starts at radius 2, at height 3.
		tankHolder[carOwner].transform.localPosition = new Vector3(2f,3f,0);
		currentScaleSpeed[carOwner] = 0f;
	}
	
	void SucksTank(Car tankScript){
		int carOwner = tankScript.ownerSide;
		isTankHolderActivated[carOwner] = true;
		
		isTankInRightPos[carOwner] = false;
		
		
		victimTank[carOwner] = tankScript;
		
		// Parenting the car makes it follow the holder as the holder spirals.
		tankScript.carTransform.parent = tankHolder[carOwner];
		
		currentScaleSpeed[carOwner] =0f;
		
		Ailment newAilment = new Ailment(3);
		newAilment.EffectDuration = 5f;
		victimTank[carOwner].AddAilment(newAilment);
		
		tankScript.TurnOffCollision();
		tankScript.NeedDirectAmmoCalculate = true;
		// With the timer already at the interval, a new look target is picked in the first
		// FixedUpdate.
		timeSinceLastRotate[carOwner] = randomRotateInterval;
		if(tankScript.ownerSide==0){
			CameraControl.SmoothFollowScript.heightDamping /=2;
			CameraControl.SmoothFollowScript.rotationDamping /=2;
			cameraDistance = CameraControl.SmoothFollowScript.distance;
			// These camera changes are undone in UnsuckTank, which restores the saved distance.
			desiredCameraDistance = cameraDistance*2;
			CameraControl.SmoothFollowScript.height*=2;
		}
	}
	
	void UnsuckTank(int carOwner){
		if(victimTank[carOwner].ownerSide==0){
			CameraControl.SmoothFollowScript.heightDamping *=2;
			CameraControl.SmoothFollowScript.rotationDamping *=2;
			CameraControl.SmoothFollowScript.height/=2;
			CameraControl.SmoothFollowScript.distance = cameraDistance;
			
		}
		// The slot is reset and emptied in the same call, so a car can be captured into it again
		// at once.
		victimTank[carOwner].carTransform.parent = null;
		isTankHolderActivated[carOwner] = false;
		victimTank[carOwner].TurnOnCollision();
		victimTank[carOwner].NeedDirectAmmoCalculate = false;
		ResetTankHolder(carOwner);
		StartCoroutine(AddReleaseForce(carOwner,victimTank[carOwner].carRigidbody));
		
		victimTank[carOwner] = null;
	}
	
	IEnumerator AddReleaseForce(int carOwner,Rigidbody _victimTankBody){
		// Waits two frames after unparenting and re-enabling collision before applying the push.
		yield return  new WaitForEndOfFrame();
		yield return  new WaitForEndOfFrame();
		// The push follows the holder's last step and is scaled by mass, so cars of any weight get
		// the same velocity change.
		_victimTankBody.AddForce(lastTankMovement[carOwner]*_victimTankBody.mass*2000f);
		while(victimTank[carOwner]!=null && victimTank[carOwner].ownerSide == 0 && CameraControl.SmoothFollowScript.distance>cameraDistance){
				CameraControl.SmoothFollowScript.distance-= Time.deltaTime;
				yield return  new WaitForEndOfFrame();
		}
	}
	
	void MoveTankToRightPosition(int carOwner){
		float tankHolderSpeed = 10f;
		Vector3 movingVector = tankHolder[carOwner].position - victimTank[carOwner].carTransform.position;
		
		// Stops pulling once the car is within 1 unit of the holder. Until then the car moves 10
		// units per second toward it.
		if(movingVector.magnitude<1f){
			isTankInRightPos[carOwner] = true;
		}else{
			movingVector =  movingVector.normalized*tankHolderSpeed;
			victimTank[carOwner].carTransform.position += movingVector*Time.fixedDeltaTime;
		}	
	}
	
	void TankHolderMoving(int carOwner,float _deltaTime){
		float tankHolderRotateSpeed = 0.5f;
		Vector3 localVector = tankHolder[carOwner].localPosition;
		localVector.y = 0f;
		float radius = localVector.magnitude;
		
		// Reaching detachDistance releases the car. With growth speed rising by 1.1 per second,
		// the radius follows 2 + 0.55 t², so it takes about 3.8 s to go from 2 to 10.
		if(radius>=detachDistance){
			UnsuckTank(carOwner);
			return;
		}
		float heightHolder = tankHolder[carOwner].localPosition.y;
		// Half a turn, 180 degrees, per second around the cyclone's up axis.
		currentTankHolderAngle[carOwner] += tankHolderRotateSpeed*360f*_deltaTime;
		currentScaleSpeed[carOwner] += scaleAcceleration*_deltaTime;
		radius += currentScaleSpeed[carOwner]*_deltaTime;
		
		// adjust height
		float heightAcceleration = 2f;
		heightHolder += heightAcceleration*_deltaTime;
		
		
		
		// Places the holder on a circle of the new radius at the current angle, measured from
		// local forward.
		Vector3 newHolderLocalPos =  Quaternion.AngleAxis(currentTankHolderAngle[carOwner],Vector3.up)*Vector3.forward*radius;
		
		
		newHolderLocalPos.y = heightHolder;
		
		lastTankMovement[carOwner] = newHolderLocalPos - tankHolder[carOwner].localPosition;
		
		tankHolder[carOwner].localPosition = newHolderLocalPos;
	}
	
	
	
	void AddRandomRotate(int carOwner){
		// Offsets of up to 360 units on each axis make the car tumble toward changing directions.
		randomTankLook[carOwner] = victimTank[carOwner].carTransform.position + new Vector3(Random.Range(-360,360),Random.Range(-360,360),Random.Range(-360,360));
	}
	void RotatingTank(int carOwner){
		Utility.SmoothLookAt(1f,randomTankLook[carOwner],victimTank[carOwner].carTransform);
	}
}
