/*
 * Labels a collider with a terrain type string that scrPlayerFootstep reads to choose a clip.
 */
using UnityEngine;

public class scrTerrainType : MonoBehaviour {
	
	public string myType;
	
}
