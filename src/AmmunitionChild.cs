/*
 * Forwards trigger hits on a child collider to the BaseAmmunition on parentTransform, which Start
 * looks up once. Hits that arrive before Start are ignored.
 */
using UnityEngine;

public class AmmunitionChild : MonoBehaviour
{

	public Transform parentTransform;
	BaseAmmunition parentScript;
	// Use this for initialization
	void Start ()
	{
		parentScript = parentTransform.GetComponent<BaseAmmunition>();
	}
	
	void OnTriggerEnter(Collider other)
    {
		if (parentScript)
		{
			parentScript.OnTriggerEnter(other);
		}
    }
}
