using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Parent of one shortcut branch. TrackManager numbers only the main path, so in Awake this sets
/// up every checkpoint of the branch: index = its place in checkPointList, the shortcut flags,
/// the last one as the branch end, and the main-path checkpoints where the branch leaves
/// (startMainpathCheckpoint) and rejoins (endMainpathCheckpoint), which are set in the inspector.
/// </summary>
public class ShortcutCheckpointParent : MonoBehaviour
{
	/// <summary>
	/// The branch in driving order. When left empty in the inspector, the Checkpoint children are
	/// taken in hierarchy order.
	/// </summary>
	public List<Checkpoint> checkPointList = new List<Checkpoint>();
	/// <summary>
	/// Main-path index of the checkpoint the branch leaves from; race order counts every branch
	/// checkpoint as this one.
	/// </summary>
	public int startMainpathCheckpoint = 0;
	/// <summary>
	/// Main-path index of the checkpoint the branch rejoins; the last branch checkpoint leads there.
	/// </summary>
	public int endMainpathCheckpoint = 0;

	void Awake()
	{
		if (checkPointList.Count == 0)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				Checkpoint checkpoint = transform.GetChild(i).GetComponent<Checkpoint>();
				if (checkpoint != null)
				{
					checkPointList.Add(checkpoint);
				}
			}
		}

		for (int i = 0; i < checkPointList.Count; i++)
		{
			Checkpoint checkpoint = checkPointList[i];
			checkpoint.shortcutParent = this;
			checkpoint.index = i;
			checkpoint.isShortcutCheckPoint = true;
			checkpoint.isEndShortcutPoint = (i == checkPointList.Count - 1);
			checkpoint.startMainpathCheckpoint = startMainpathCheckpoint;
			checkpoint.endMainpathCheckpoint = endMainpathCheckpoint;
		}
	}
}
