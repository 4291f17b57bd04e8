using UnityEngine;

/// <summary>
/// Reads the controls by the ids of the controllers' ctrl* fields: 0..3 are up, down, left and right,
/// the "Vertical" and "Horizontal" axes split by sign (0..1 each); the rest are buttons, 1 held, 0 not.
/// </summary>
public class scrInput {
	
	private static string[] buttons = {"Attack", "Jump", "Special", "Action", "Pause", "Laugh", "CameraZoom", "CameraLock", "CameraToggle"};
	
	public static float getInput (int id) {
		switch (id) {
			case 0:
				return Mathf.Max(Input.GetAxis("Vertical"), 0f);
			case 1:
				return Mathf.Max(-Input.GetAxis("Vertical"), 0f);
			case 2:
				return Mathf.Max(-Input.GetAxis("Horizontal"), 0f);
			case 3:
				return Mathf.Max(Input.GetAxis("Horizontal"), 0f);
			default:
				return Input.GetButton(buttons[id - 4]) ? 1f : 0f;
		}
	}
	
}
