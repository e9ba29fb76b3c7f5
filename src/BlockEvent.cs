/*
 * A shootable block that, when hit, turns into a physics body pushed away from the hit point, adds
 * itself to TrackManager.OpenedBlocks and notifies its sibling BlockDetector. ResetTransform,
 * called by the detector once no car is inside, restores the starting pose and removes it from the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockEvent : MonoBehaviour 
{
    private Transform myTransform;
    private bool isShot = false;
    private Vector3 origionalPos;
    private Quaternion origionalRot;
    public Transform beforeWayPoint;
    public Transform afterWayPoint;
    private BlockDetector blockDetectorScript;

    void Start()
    {
        myTransform = transform;
        origionalPos = transform.position;
        origionalRot = transform.rotation;
        // Searches the shared parent, the same parent the detector scans for blocks.
        blockDetectorScript = myTransform.parent.GetComponentInChildren<BlockDetector>();
    }

    public void OnHit(Car shooter, Vector3 hitPoint)
    {
        isShot = true;
        myTransform.rigidbody.isKinematic = false;
        myTransform.rigidbody.AddExplosionForce(2000f, hitPoint, 1f);
        TrackManager.OpenedBlocks.Add(this);
        blockDetectorScript.OnBlockOpen();
    }

    /// <summary>
    /// Only the before waypoint maps to the after waypoint; any other input returns null.
    /// </summary>
    public Transform GetNextWayPoint(Transform currentWayPoint)
    {
        if(currentWayPoint == beforeWayPoint)
        {
            return afterWayPoint;
        }
        else
        {
            return null;
        }
    }

    public void ResetTransform()
    {
        // The guard keeps an unshot block from being moved or removed from OpenedBlocks.
        if(isShot)
        {
            isShot = false;
            myTransform.position = origionalPos;
            myTransform.rotation = origionalRot;
            myTransform.rigidbody.isKinematic = true;
            TrackManager.OpenedBlocks.Remove(this);
        }
    }
}
