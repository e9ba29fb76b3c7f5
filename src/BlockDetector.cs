/*
 * Tracks which cars are inside a trigger volume beside a group of shootable blocks. It tells each
 * entering car's Car component which block parent it is near, clears that when the car leaves, and
 * passes block-open events to any AI controllers inside. On start it gathers the BlockEvent
 * components found directly under its parent. When the volume empties, every gathered block is
 * reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockDetector : MonoBehaviour
{
    private Transform blockParentTransform;
    private List<BlockEvent> blockEventScripts = new List<BlockEvent>();
    /// <summary>
    /// Holds root transforms, so several colliders on one car count as one entry and the car is
    /// added or removed once.
    /// </summary>
    private List<Transform> tanksInDetector = new List<Transform>();

    void Start()
    {
        blockParentTransform = transform.parent;
        for(int i = 0; i < blockParentTransform.childCount; i++)
        {
            BlockEvent blockEventScript = blockParentTransform.GetChild(i).GetComponent<BlockEvent>();
            if(blockEventScript != null)
            {
                blockEventScripts.Add(blockEventScript);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Car" && !tanksInDetector.Contains(other.transform.root))
        {
            tanksInDetector.Add(other.transform.root);
            other.transform.root.GetComponent<Car>().BlockParentTransform = blockParentTransform;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Car" && tanksInDetector.Contains(other.transform.root))
        {
            tanksInDetector.Remove(other.transform.root);
            other.transform.root.GetComponent<Car>().BlockParentTransform = null;
        }

        // Runs on every exit, including non-car colliders, so the blocks reset whenever the volume
        // is found empty.
        if(tanksInDetector.Count == 0)
        {
            for(int i = 0; i < blockEventScripts.Count; i++)
            {
                blockEventScripts[i].ResetTransform();
            }
        }
    }

    public void OnBlockOpen()
    {
        // Only cars with an AIController react; the player car is skipped by the null check.
        for(int i = 0; i < tanksInDetector.Count; i++)
        {
            AIController aiScript = tanksInDetector[i].GetComponent<AIController>();
            if(aiScript != null)
            {
                aiScript.OnBlockOpen();
            }
        }
    }
}
