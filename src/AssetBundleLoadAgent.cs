/*
 * Holds inspector-assigned material and texture-name arrays; Start does nothing.
 */
using UnityEngine;

public class AssetBundleLoadAgent : MonoBehaviour
{
	public Material[] allMaterials;
	public string[] allTexNames;
    private void Start()
    {
       
	}


}
