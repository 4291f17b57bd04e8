using UnityEngine;
using System.Collections;

/// <summary>
/// Follows its target at the current offset, turned by its own yaw. Lock swings the yaw behind the
/// target; ToggleOffset moves between the "normal" and the "high" offset.
/// </summary>
public class scrCamera : MonoBehaviour {
	
	public Transform target;
	public Vector3 offsetNormal = new Vector3(0, 4, -10);
	public Vector3 offsetHigh = new Vector3(0, 12, -6);
	public string offsetCurrent = "normal";
	public float moveTime = 0.5f;
	
	/// <summary>
	/// True while Lock or ToggleOffset is still moving the camera.
	/// </summary>
	public bool inMotion => moves > 0;
	private int moves = 0;
	private Vector3 offset;
	
	void Start () {
		offset = offsetCurrent == "normal" ? offsetNormal : offsetHigh;
	}
	
	void LateUpdate () {
		transform.position = target.position + Quaternion.Euler(0, transform.eulerAngles.y, 0) * offset;
	}
	
	public IEnumerator Lock () {
		moves++;
		float from = transform.eulerAngles.y;
		float to = target.eulerAngles.y;
		for (float t = 0f; t < moveTime; t += Time.deltaTime) {
			transform.eulerAngles = new Vector3(0, Mathf.LerpAngle(from, to, t / moveTime), 0);
			yield return null;
		}
		transform.eulerAngles = new Vector3(0, to, 0);
		moves--;
	}
	
	public IEnumerator ToggleOffset () {
		moves++;
		Vector3 from = offset;
		Vector3 to = offsetCurrent == "normal" ? offsetHigh : offsetNormal;
		offsetCurrent = offsetCurrent == "normal" ? "high" : "normal";
		for (float t = 0f; t < moveTime; t += Time.deltaTime) {
			offset = Vector3.Lerp(from, to, t / moveTime);
			yield return null;
		}
		offset = to;
		moves--;
	}
	
}
