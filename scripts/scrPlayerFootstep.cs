/*
 * Plays one footstep each time this trigger enters a collider with scrTerrainType, using the grass
 * clip for "grass" and the normal clip otherwise. A step counts only while the player is not
 * rising and the surface below is at most 2 units above the player's origin. hitGround blocks
 * repeats until 0.1 s after leaving a terrain collider, and volume is footPressure clamped to
 * 0.3–1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scrPlayerFootstep : MonoBehaviour {
	
	public bool hitGround = false;
	public scrPlayer tuttleScript;
	public Transform tuttleTrans;
	public AudioClip sfxNormal;
	public AudioClip sfxGrass;
	
	private void OnTriggerEnter (Collider other) {
		
		// hack to find the ground and determine the rough height  
		float hackHeight = 4000;
		RaycastHit hit;
		Vector3 hackFrom = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);
		Ray r = new Ray(hackFrom, -Vector3.up);
		if (other.Raycast(r, out hit, 3)) {
			hackHeight = hit.point.y;
		}
		
		// real bit
		scrTerrainType terrain = other.gameObject.GetComponent<scrTerrainType>();
		if (terrain != null && hitGround == false && tuttleScript.mDirection.y <= 0f) {
			if (hackHeight <= (tuttleTrans.position.y + 2)) {
				hitGround = true;
				
				// determine type
				switch (terrain.myType) {
					case "grass":
						audio.clip = sfxGrass;
						break;
					default:
						audio.clip = sfxNormal;
						break;
				}
				
				// play it!
				float footVol = Mathf.Clamp(tuttleScript.footPressure, 0.3f, 1f);
				// Keeps the first frame of the level silent.
				if (Time.timeSinceLevelLoad != 0) {
					audio.PlayOneShot(audio.clip, footVol);
				}
			}
		}
	}
	
	private void OnTriggerExit (Collider other) {
		scrTerrainType terrain = other.gameObject.GetComponent<scrTerrainType>();
		if (terrain != null) {
			StartCoroutine(canPlay(0.1f));
		}
	}
	
	IEnumerator canPlay(float t) {
		yield return new WaitForSeconds(t);
		hitGround = false;
	}
	
}
