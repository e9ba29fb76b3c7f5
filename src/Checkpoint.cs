/*
 * Describes one race checkpoint and finds the next one, either on the main path held in
 * TrackManager.checkPointTransforms or in the checkpoint list of its ShortcutCheckpointParent.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
	public Transform myTranform;
    public ShortcutCheckpointParent shortcutParent = null;
    public Vector3 eulerReset;
    public int index = 0;
    public bool isEndPoint = false;
    public bool isEndShortcutPoint = false;
    public bool isShortcutCheckPoint = false;
    public int startMainpathCheckpoint = 0;
    public int endMainpathCheckpoint = 0;

    /// <summary>
    /// Shortcut checkpoints report the main path checkpoint where their shortcut starts, and
    /// ShooterIndex below reports the one where it rejoins.
    /// </summary>
    public int OfficialIndex
    {
        get
        {
            if (isShortcutCheckPoint == false)
            {
                return index;
            }
            else
            {
                return startMainpathCheckpoint;
            }
        }
    }

    public int ShooterIndex
    {
        get
        {
            if (isShortcutCheckPoint == false)
            {
                return index;
            }
            else
            {
                return endMainpathCheckpoint;
            }
        }
    }

	void Awake()
	{
		myTranform = transform;
	}

    /// <summary>
    /// Main path checkpoints advance by one and wrap to checkpoint 0 after the end point; shortcut
    /// checkpoints step through the parent's list by their own index and, at the shortcut's end,
    /// return the main checkpoint at endMainpathCheckpoint.
    /// </summary>
    public Checkpoint GetNextCheckPoint()
    {
        if (isShortcutCheckPoint == false)
        {
            if (isEndPoint == false)
            {
                return TrackManager.checkPointTransforms[index + 1].GetComponent<Checkpoint>();
            }
            else
            {
                return TrackManager.checkPointTransforms[0].GetComponent<Checkpoint>();
            }
        }
        else
        {
            if (isEndShortcutPoint == false)
            {
                return shortcutParent.checkPointList[index + 1];
            }
            else
            {
                return TrackManager.checkPointTransforms[endMainpathCheckpoint].GetComponent<Checkpoint>();
            }
        }
    }
}
