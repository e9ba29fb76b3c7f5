/*
 * Gives static access to the single camera rig: Awake stores the instance, and static members
 * reach through it to the follow, rotation, tween and look-at components gathered in Start. Update
 * eases the child camera's field of view toward a target value. Coroutines drop the follow target
 * or pull the follow distance out for a while, then restore them. Other helpers move the rig
 * behind the player car, place a skill-button effect under the camera, and park the rig at an
 * awards view.
 */
using UnityEngine;
using System.Collections;

public class CameraControl : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; most static members dereference it without checking, so they need a live
	/// instance.
	/// </summary>
	static CameraControl staticScript;
	
	private SmoothFollow smfl;
	private SmoothFollowRoration smlr;
	private iTweenEvent ite;
	private SmoothLookAt smla;
	private Camera mainCamera;
	/// <summary>
	/// Target field of view; static so SmoothChangeFOV needs no instance, though Start resets it to
	/// the camera's current value.
	/// </summary>
	private static float _newFOV;
	private float moveBackOldDistance;
	private int moveBackCount;
	public static SmoothFollow SmoothFollowScript
	{
		get{
			return CameraControl.staticScript.smfl;
		}

		set{
			CameraControl.staticScript.smfl = value;
		}
	}

	public static SmoothFollowRoration SmoothFollowRorationScript
	{
		get{
			return CameraControl.staticScript.smlr;
		}

		set{
			CameraControl.staticScript.smlr = value;
		}
	}

	public static iTweenEvent iTweenEventScript
	{
		get{
			return CameraControl.staticScript.ite;
		}

		set{
			CameraControl.staticScript.ite = value;
		}
	}

	public static SmoothLookAt smoothLookAtScript
	{
		get{
			return CameraControl.staticScript.smla;
		}

		set{
			CameraControl.staticScript.smla = value;
		}
	}

	public static Transform ParentCamera
	{
		get
		{
			if(CameraControl.staticScript!=null)
				return CameraControl.staticScript.transform;
			else
				return Camera.main.transform;
		}
	}

	/// <summary>
	/// Returns the rig's first child; with no instance both this and ParentCamera fall back to
	/// Camera.main.
	/// </summary>
	public static Transform ChildCamera
	{
		get
		{
			if(CameraControl.staticScript!=null)
				return CameraControl.staticScript.transform.GetChild(0);
			else
				return Camera.main.transform;
		}
	}

	void Awake()
	{
		staticScript = this;
	}

	void Start ()
	{
		mainCamera = GetComponentInChildren<Camera>();
		_newFOV = mainCamera.fieldOfView;
		smfl = gameObject.GetComponent<SmoothFollow>();
		smlr = gameObject.GetComponentInChildren<SmoothFollowRoration>();
		ite = gameObject.GetComponent<iTweenEvent>();
		smla = gameObject.GetComponent<SmoothLookAt>();
	}

	/// <summary>
	/// Moves 20 degrees per second toward _newFOV and clamps on overshoot; from 60 to 70 with 0.1 s
	/// frames it takes five frames of 2 degrees.
	/// </summary>
	void Update()
	{
		if(_newFOV>mainCamera.fieldOfView)
		{
			mainCamera.fieldOfView +=20f*Time.deltaTime;
			if(mainCamera.fieldOfView>_newFOV)
				mainCamera.fieldOfView = _newFOV;
		}

		if(_newFOV<mainCamera.fieldOfView)
		{
			mainCamera.fieldOfView -=20f*Time.deltaTime;
			if(mainCamera.fieldOfView<_newFOV)
				mainCamera.fieldOfView = _newFOV;
		}
	}

	/// <summary>
	/// Stops an iTween component on the rig and the look-at script so they no longer drive the
	/// camera.
	/// </summary>
	public static void DisableSlideCamera()
	{
		iTween itween = CameraControl.staticScript.GetComponent<iTween>();
		if(itween!=null)
		{
			itween.enabled = false;
		}

		if(CameraControl.smoothLookAtScript!=null)
		{
			CameraControl.smoothLookAtScript.enabled = false;
		}
	}

	public static void SetFollowTransform(Transform playerTankTransform)
	{	
		CameraControl.staticScript.smfl.target = playerTankTransform;
	}

	public static void SmoothChangeFOV(float newFOV)
	{
		_newFOV = newFOV;
	}

	/// <summary>
	/// Returns when there is no target, so a target already cleared by a running call is never
	/// stored and later restored as null.
	/// </summary>
	public static void DisableFollowFunction(float duration, bool shouldMoveBack)
	{
		if(CameraControl.staticScript.smfl.target == null)
			return;

		CameraControl.staticScript.StartCoroutine(CameraControl.staticScript.IEDisableFollowFunction(duration, shouldMoveBack));
	}

	IEnumerator IEDisableFollowFunction(float duration, bool shouldMoveBack)
	{
		if(shouldMoveBack)
		{
			// Half-second move 10 units back along the rig's forward axis, running alongside the
			// pause below.
			sTween.moveTo(gameObject, 0.5f, 0f, transform.position - 10f * transform.forward);
		}

		// The target is kept in a local so it can be restored after duration seconds.
		Transform target = CameraControl.staticScript.smfl.target;
		CameraControl.staticScript.smfl.target = null;

		yield return new WaitForSeconds(duration);

		CameraControl.staticScript.smfl.target = target;
	}

	/// <summary>
	/// Same guard as DisableFollowFunction: without a target the distance is left alone.
	/// </summary>
	public static void MoveBack(float duration)
	{
		if(CameraControl.staticScript.smfl.target == null)
			return;

		CameraControl.staticScript.StartCoroutine(CameraControl.staticScript.IEMoveBack(duration));
	}

	IEnumerator IEMoveBack(float duration)
	{
		// Distance is 10 for the duration, then set back to its old value when the last pending call ends.
		if(moveBackCount == 0)
			moveBackOldDistance = CameraControl.staticScript.smfl.distance;
		// The counter lets calls overlap: with calls of 2 s and 3 s starting together, distance
		// stays 10 until the 3 s one ends, then returns to the value saved by the first.
		moveBackCount++;
		CameraControl.staticScript.smfl.distance = 10f;

		yield return new WaitForSeconds(duration);

		moveBackCount--;
		if(moveBackCount == 0)
			CameraControl.staticScript.smfl.distance = moveBackOldDistance;
	}

	/// <summary>
	/// Ignores its argument and uses the player car: moves the rig to 4 units behind and 2 above it
	/// over 2.5 s while rotating it to 14 degrees about x.
	/// </summary>
	public static void MoveToTarget(Transform _carTransform)
	{
        Hashtable _arg = new Hashtable();
        _arg.Add("position", GameModel.PlayerCar.carTransform.position - GameModel.PlayerCar.carTransform.forward * 4f + GameModel.PlayerCar.carTransform.up*2f);
        _arg.Add("time", 2.5f);
        iTween.MoveTo(CameraControl.staticScript.gameObject, _arg);
        _arg.Clear();
        _arg.Add("x", 14f);
        _arg.Add("time", 2.5);
        
        iTween.RotateTo(CameraControl.staticScript.gameObject, _arg);
    }

    public static void ShowEffectClickSkillButton(SkillForm _skillForm)
    {
        GameObject effectClickSkillButton = EffectManager.ShowEffect(GraphicalEffect.ClickSkillButton, Vector3.zero, 1);
        // Parenting to the camera makes the local position below place the effect in camera space
        // over the matching button.
        effectClickSkillButton.transform.parent = staticScript.mainCamera.transform;
        effectClickSkillButton.transform.localPosition = GetPositionEffectClickSkillButton(_skillForm, InputManager.ControlType);
    }

    /// <summary>
    /// Control type 2 uses one layout and every other type another; a skill form other than Homing,
    /// Global or Drop yields Vector3.zero.
    /// </summary>
    public static Vector3 GetPositionEffectClickSkillButton(SkillForm _skillForm, int typeController)
    {
        Vector3 positionEffectClickSkillButton = Vector3.zero;
        switch (typeController)
        {
            case 2:
                if (_skillForm == SkillForm.Homing)
                {
                    positionEffectClickSkillButton = new Vector3(-0.2f, -1.1f, 2.9f);
                }
                else if (_skillForm == SkillForm.Global)
                {
                    positionEffectClickSkillButton = new Vector3(0.3f, -1.1f, 2.9f);
                }
                else if (_skillForm == SkillForm.Drop)
                {
                    positionEffectClickSkillButton = new Vector3(-0.56f, -1.3f, 2.9f);
                }
                break;
            default:
                if (_skillForm == SkillForm.Homing)
                {
                    positionEffectClickSkillButton = new Vector3(1.8f, -0.55f, 2.9f);
                }
                else if (_skillForm == SkillForm.Global)
                {
                    positionEffectClickSkillButton = new Vector3(2.38f, -0.55f, 2.9f);
                }
                else if (_skillForm == SkillForm.Drop)
                {
                    positionEffectClickSkillButton = new Vector3(1.33f, -0.86f, 2.9f);
                }
                break;
        }
        return positionEffectClickSkillButton;
    }

    /// <summary>
    /// Only ranks 1 to 3 have positions; any other rank returns Vector3.zero.
    /// </summary>
    public static Vector3 GetPositionEffectStanding(int ranhNumber)
    {
        Vector3 positionEffectStanding = Vector3.zero;
        if (ranhNumber == 1)
        {
            positionEffectStanding = new Vector3(-2.7f, 0.53f, 3.2f);
        }
        else if (ranhNumber == 2)
        {
            positionEffectStanding = new Vector3(-2.72f, 0.26f, 3.26f);
        }
        else if (ranhNumber == 3)
        {
            positionEffectStanding = new Vector3(-2.74f, -0.10f, 3.20f);
        }
        return positionEffectStanding;
    }

    /// <summary>
    /// Freezes following for 9999 seconds, attaches the rig to the given camera point with zero
    /// local offset and rotation, and turns on look-at toward the podium.
    /// </summary>
    public static void ViewAwards(Transform _posCamera, Transform podiumObj)
    {
        DisableFollowFunction(9999, false);
        staticScript.transform.parent = _posCamera;
        staticScript.transform.localPosition = Vector3.zero;
        staticScript.transform.localEulerAngles = Vector3.zero;

        smoothLookAtScript.target = podiumObj;
        smoothLookAtScript.enabled = true;
    }

}
