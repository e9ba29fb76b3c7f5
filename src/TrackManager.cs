/*
 * Holds the track layout for a race scene and respawns pickup boxes on it. Start, when not a test
 * map, reads checkpoints and box positions from the children of two parent transforms, numbers the
 * checkpoints and starts a coroutine that finds ground points beneath them. Update runs LongUpdate
 * once per second, which counts down each box slot and, at zero, spawns a box through
 * EffectManager; HideBox restarts that slot's 15-second countdown. Static members forward to the
 * instance set in Awake, so they work only after that Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class TrackManager : MonoBehaviour
{
    private static TrackManager staticScript;

    public bool isTestMap;

    private float timeSinceLastLongUpdate=0;
    private float longUpdateInterval = 1f;

    public Transform[] startPoints;

    public Transform checkPointParent;
    /// <summary>
    /// Static, filled in Start in the child order of checkPointParent.
    /// </summary>
    public static Transform[] checkPointTransforms;
    private Vector3[] groundCheckPoints;

    private List<Transform> _regionList = new List<Transform>();
    public List<Transform> wayPointsList = new List<Transform>();
    public Transform[] importantCheckPoint;

    public Transform modifierPosesParent;
    private Transform[] modifierPoses;
    /// <summary>
    /// One countdown in seconds per box slot; a value at or below 0 means the box is showing.
    /// </summary>
    private float[] boxReappearCountdowns;
    private GameObject[] modifierBoxesObjs;

    public Transform[] dropBoxTransform;
    public Transform[] globalBoxTransform;
    public Transform[] homingBoxTransform;
    public Transform[] machineGunTransform;

    private List<BlockEvent> _openedBlocks = new List<BlockEvent>();
    public static List<Transform> RegionList { get { return staticScript._regionList; } set { staticScript._regionList = value; } }
    public static List<Transform> WayPointsList { get { return staticScript.wayPointsList; } set { staticScript.wayPointsList = value; } }
    public static Transform[] StartPoints { get { return staticScript.startPoints; } }
    public static Vector3[] CheckPointPoses { get { return staticScript.groundCheckPoints; } set { staticScript.groundCheckPoints = value; } }
    public static List<BlockEvent> OpenedBlocks { get { return staticScript._openedBlocks; } set { staticScript._openedBlocks = value; } }

    private void Awake()
    {
        staticScript = this;
    }

	// Use this for initialization
	void Start ()
    {
        if (!isTestMap)
        {
            ValidateTrack();

            //Set up modifier boxes
            modifierPoses = new Transform[modifierPosesParent.childCount];
            boxReappearCountdowns = new float[modifierPosesParent.childCount];
            modifierBoxesObjs = new GameObject[modifierPosesParent.childCount];
            for (int i = 0; i < modifierPoses.Length; i++)
            {
                modifierPoses[i] = modifierPosesParent.GetChild(i);
                // Starting at 1 makes the first LongUpdate, about a second in, spawn every box.
                boxReappearCountdowns[i] = 1f;
            }

            //Set up checkpoints
            checkPointTransforms = new Transform[checkPointParent.childCount];

            for (int i = 0; i < checkPointTransforms.Length; i++)
            {
                checkPointTransforms[i] = checkPointParent.GetChild(i);
                checkPointTransforms[i].GetComponent<Checkpoint>().index = i;
                // Only the last child is flagged as the end point.
                if (i == checkPointTransforms.Length - 1)
                {
                    checkPointTransforms[i].GetComponent<Checkpoint>().isEndPoint = true;
                }
            }

            //Detect GroundCheckPoints
            StartCoroutine(DetectGroundCheckPoints());
        }
    }

    private void ValidateTrack()
    {
        if (modifierPosesParent == null)
        {
            Debug.LogError("modifierPosesParent is null");
        }
        if (checkPointParent == null)
        {
            Debug.LogError("checkPointParent is null");
        }
        for (int i = 0; i < wayPointsList.Count; i++)
        {
            if (wayPointsList[i] == null)
            {
                Debug.LogError("Null waypoint, assign it to TRackManager object in inspector");
            }
        }
        // Compares against the child count of the first waypoint's parent, so all waypoints are
        // expected under that one parent.
        if (WayPointsList.Count != wayPointsList[0].parent.childCount)
        {
            Debug.LogError("All way points are not assigned to Track manager");
        }
    }

    private IEnumerator DetectGroundCheckPoints()
    {
        // Filled one checkpoint per frame, so CheckPointPoses holds zero vectors for later entries
        // until the coroutine ends.
        groundCheckPoints = new Vector3[checkPointTransforms.Length];
        Ray detectRay = new Ray(Vector3.zero, Vector3.down);
        int groundMask = 4096;
        for (int i = 0; i < groundCheckPoints.Length; i++)
        {
            // Casts from one unit above the checkpoint down up to 10 units against the ground
            // mask; a miss falls back to the checkpoint's own position.
            detectRay.origin = checkPointTransforms[i].position + Vector3.up;
            RaycastHit detectRayHit;
            if (Physics.Raycast(detectRay, out detectRayHit, 10f, groundMask))
            {
                groundCheckPoints[i] = detectRayHit.point;
            }
            else
            {
                Debug.LogError("Cant detect for check point " + checkPointTransforms[i].name);
                groundCheckPoints[i] = checkPointTransforms[i].position;
            }
            yield return new WaitForEndOfFrame();
        }
        Debug.LogWarning("Change back later");
    }

    private void Update()
    {
        //Recount cooldown every second
        timeSinceLastLongUpdate += Time.deltaTime;
        if (timeSinceLastLongUpdate >= longUpdateInterval)
        {
            // Subtracting keeps the leftover time, so ticks stay one second apart on average even
            // when frame times vary.
            timeSinceLastLongUpdate -= longUpdateInterval;
            LongUpdate();
        }
    }

    private void LongUpdate()
    {
        if (!isTestMap)
        {
            //Reduce modifier box respawn timer
            for (int i = 0; i < boxReappearCountdowns.Length; i++)
            {
                if (boxReappearCountdowns[i] > 0)
                {
                    boxReappearCountdowns[i] -= longUpdateInterval;
                    if (boxReappearCountdowns[i] <= 0)
                    {
                        // Type roll: fake 1 in 20, else gun 1 in 10, else nitro 1 in 15, else
                        // random, giving about 5%, 9.5%, 5.7% and 79.8%.
                        ModifierBoxType type = ModifierBoxType.random;
                        if (UnityEngine.Random.Range(0, 20) == 0)
                        {
                            type = ModifierBoxType.fake;
                        }
                        else if (UnityEngine.Random.Range(0, 10) == 0)
                        {
                            type = ModifierBoxType.gun;
                        }
                        else if (UnityEngine.Random.Range(0, 15) == 0)
                        {
                            type = ModifierBoxType.nitro;
                        }

                        // Slots listed in the designated arrays override the roll; the checks run
                        // in order, so a slot in several arrays takes the last match, with machine
                        // gun winning.
                        if (Array.IndexOf(dropBoxTransform, modifierPoses[i]) >= 0)
                        {
                            type = ModifierBoxType.drop;
                        }
                        if (Array.IndexOf(homingBoxTransform, modifierPoses[i]) >= 0)
                        {
                            type = ModifierBoxType.homing;
                        }
                        if (Array.IndexOf(globalBoxTransform, modifierPoses[i]) >= 0)
                        {
                            type = ModifierBoxType._global;
                        }
                        if (Array.IndexOf(machineGunTransform, modifierPoses[i]) >= 0)
                        {
                            type = ModifierBoxType.gun;
                        }
                        ShowBox(i, type);
                    }
                }
            }
        }
    }

    public static Transform GetNextWayPoint(int currentWaypointIndex)
    {
        WayPoint wp = WayPointsList[currentWaypointIndex].GetComponent<WayPoint>();
        // Opened blocks are asked first and the first non-null answer wins; otherwise a waypoint
        // with an alternative branch picks either branch with equal chance.
        for (int i = 0; i < OpenedBlocks.Count; i++)
        {
            Transform newWayPoint = OpenedBlocks[i].GetNextWayPoint(WayPointsList[currentWaypointIndex]);
            if (newWayPoint != null)
            {
                return newWayPoint;
            }
        }
        if (wp.alternativeNextWayPoint == null)
        {
            return wp.nextWayPoint;
        }
        else
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                return wp.nextWayPoint;
            }
            else
            {
                return wp.alternativeNextWayPoint;
            }
        }
    }

    public static Transform GetNextImportantCheckPoint(Transform previousImportantCheckPoint)
    {
        if (previousImportantCheckPoint == null)
        {
            return staticScript.importantCheckPoint[0];
        }
        // A transform not in the list gives index -1 and so returns the first entry, as null does;
        // the last entry wraps to the first.
        int staticIndex = Array.IndexOf(staticScript.importantCheckPoint, previousImportantCheckPoint);
        int newIndex = staticIndex + 1;
        if (newIndex >= staticScript.importantCheckPoint.Length)
        {
            newIndex = 0;
        }
        return staticScript.importantCheckPoint[newIndex];
    }

    public static int ImportantCheckpointCount()
    {
        return staticScript.importantCheckPoint.Length;
    }

    public static int GetIndexCheckPoint(Transform _checkPointTransform)
    {
        // Returns a 1-based position, so 0 means the transform is not a checkpoint; the third
        // child gives 3.
        int result = 0;
        for (int i = 0; i < checkPointTransforms.Length; i++)
        {
            if (checkPointTransforms[i] == _checkPointTransform)
            {
                result = i + 1;
                break;
            }
        }
        return result;
    }

    private void ShowBox(int posIndex, ModifierBoxType _type)
    {
        int groundMask = 4096;
        Vector3 effectPos = modifierPoses[posIndex].position;


        RaycastHit hit;
        // Snaps the box effect to ground within 2 units below the slot, otherwise it keeps the
        // slot position.
        if (Physics.Raycast(modifierPoses[posIndex].position, Vector3.down, out hit, 2, groundMask))
        {
            effectPos = hit.point;
        }

        modifierBoxesObjs[posIndex] = EffectManager.ShowEffect(GraphicalEffect.ModifierBox, effectPos, 9999f);


        // Child 0 of each slot is its detector; HideModifierDetector drops it by 10, so a local y
        // below -5 is lifted back by 10 here.
        Transform detectorTransform = modifierPoses[posIndex].GetChild(0);
        detectorTransform.gameObject.SetActive(true);
        if (detectorTransform.localPosition.y < -5)
        {
            detectorTransform.Translate(Vector3.up * 10);
        }

        // Adds ModifierBox when the effect object lacks one, then applies the chosen type.
        ModifierBox boxScript = modifierBoxesObjs[posIndex].GetComponent<ModifierBox>();
        if (boxScript == null)
        {
            boxScript = modifierBoxesObjs[posIndex].AddComponent<ModifierBox>();
        }
        boxScript.SetBoxType(_type);
    }

    public static void HideBox(GameObject boxObj)
    {
        int boxIndex = Array.IndexOf(staticScript.modifierBoxesObjs, boxObj);
        // Fifteen seconds, consumed in one-second LongUpdate ticks, before ShowBox runs again for
        // this slot.
        staticScript.boxReappearCountdowns[boxIndex] = 15f;
        staticScript.StartCoroutine(staticScript.HideModifierDetector(staticScript.modifierPoses[boxIndex].GetChild(0)));
        EffectManager.HideImmediately(boxObj);
    }

    private IEnumerator HideModifierDetector(Transform detectorTransform)
    {
        // The detector is moved away first and deactivated 0.1 s later; ShowBox reverses the
        // offset.
        detectorTransform.Translate(Vector3.down * 10);
        yield return new WaitForSeconds(0.1f);
        detectorTransform.gameObject.SetActive(false);
    }

    public static Transform GetBoxTransform(int index)
    {
        return staticScript.modifierPoses[index];
    }

    public static GameObject GetBoxGameObject(int index)
    {
        return staticScript.modifierBoxesObjs[index];
    }

    public static int GetBoxTransformIndex(Transform boxTransform)
    {
        // Array.IndexOf gives -1 for a transform that is not a box slot.
        return Array.IndexOf(staticScript.modifierPoses, boxTransform);
    }

    public static int GetBoxGameObjectIndex(GameObject boxObj)
    {
        // Also -1 for an object that is not a current box.
        return Array.IndexOf(staticScript.modifierBoxesObjs, boxObj);
    }
}
