/*
 * An empty subclass of MonoBehaviourGUI that adds no members.
 */
using UnityEngine;
using Prime31;


public class FlurryGUIManager : MonoBehaviourGUI
{

}
