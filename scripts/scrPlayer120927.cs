/*
 * A simpler player controller that reads movement and turning input only while grounded. Grounded
 * comes from the CharacterController or any of four 1-unit downward linecasts around the body. The
 * jump button sets a fixed upward speed on grounded frames, and releasing it drops any remaining
 * rise. Steering uses the same free and camera-lock modes as scrPlayer, with a downward antiBump
 * added to each movement input. Airborne frames keep the last horizontal velocity and lose
 * gravity*deltaTime vertically with no cap. LateUpdate spins boner steadily.
 */
using UnityEngine;

public class scrPlayer120927 : MonoBehaviour {
	
	public scrCamera mainCamera;
	public Transform tuttleEmpty;
	public Transform boner;
	
	// Track inputs
	public int[] ctrlState = new int[13];
	/// <summary>
	/// Public indices into ctrlState and codes for scrInput.getInput; a ctrlState entry is 1 while
	/// its button is held.
	/// </summary>
	public int ctrlUp = 0;
	public int ctrlDown = 1;
	public int ctrlLeft = 2;
	public int ctrlRight = 3;
	public int ctrlAttack = 4;
	public int ctrlJump = 5;
	public int ctrlSpecial = 6;
	public int ctrlAction = 7;
	public int ctrlPause = 8;
	public int ctrlLaugh = 9;
	public int ctrlCameraZoom = 10;
	public int ctrlCameraLock = 11;
	public int ctrlCameraToggle = 12;
	
	// Player stats
	public float moveSpeed = 30f;
	public float turnSpeedStand = 300f;
	public float turnSpeedRun = 190f;
	public float turnSpeed;
	public float jumpSpeed = 25f;
	public float gravity = 40f;
	
	// Movement vars
	public Vector3 moveDirection = new Vector3(0,0,0);
	public bool jumping = false;
	/// <summary>
	/// Added to y for each movement input before scaling, so one input gives -0.75 * 30 = -22.5
	/// units per second downward; holding up and down together without lock gives -45.
	/// </summary>
	public float antiBump = -0.75f;
	public bool cameraLock = false;
	public float cameraLockRotation = 0;
	
	private float d1Angle = 0f;
	private float d2Angle = 0f;
	
	void Start () {
		turnSpeed = turnSpeedStand;
	}
	
	void Update () {
		
		// Jump
		if (scrInput.getInput(ctrlJump) != 0) {
			// jumping mirrors the held state of the button; it does not check for the ground.
			if (ctrlState[ctrlJump] == 0) {
				ctrlState[ctrlJump] = 1;
				jumping = true;
			}
			if (ctrlState[ctrlJump] == 1) {
			}
		} else {
			if (ctrlState[ctrlJump] == 1) {
				ctrlState[ctrlJump] = 0;
				jumping = false;
			}
		}
		
		// Camera lock
		if (scrInput.getInput(ctrlCameraLock) != 0) {
			if (ctrlState[ctrlCameraLock] == 0) {
				ctrlState[ctrlCameraLock] = 1;
				cameraLock = true;
				mainCamera.StartCoroutine(mainCamera.Lock());
				cameraLockRotation = transform.eulerAngles.y;
			}
			if (ctrlState[ctrlCameraLock] == 1) {
			}
		} else {
			if (ctrlState[ctrlCameraLock] == 1) {
				ctrlState[ctrlCameraLock] = 0;
				cameraLock = false;
				cameraLockRotation = 0;
				
				d1Angle = 0f;
				d2Angle = 0f;
			}
		}
		
		// Camera Offset toggle
		if (scrInput.getInput(ctrlCameraToggle) != 0) {
			if (ctrlState[ctrlCameraToggle] == 0) {
				ctrlState[ctrlCameraToggle] = 1;
				if (!mainCamera.inMotion) {
					mainCamera.StartCoroutine(mainCamera.ToggleOffset());
				}
			}
			if (ctrlState[ctrlCameraToggle] == 1) {
			}
		} else {
			if (ctrlState[ctrlCameraToggle] == 1) {
				ctrlState[ctrlCameraToggle] = 0;
			}
		}
		
		// Superhack
		CharacterController controller = GetComponent<CharacterController>();
		
		// Movement
		bool grounded = controller.isGrounded;
		
		// SUPERHACK
		// SUPERHACK
		// SUPERHACK
		// SUPERHACK
		// SUPERHACK
		RaycastHit hit;
		// Each cast starts 1 unit above the origin, 1 unit off along world x or z, and ends at
		// origin height.
		Vector3 one = new Vector3(transform.position.x - 1, transform.position.y + 1, transform.position.z);
		Vector3 oneD = one; oneD.y -= 1;
		Vector3 two = new Vector3(transform.position.x + 1, transform.position.y + 1, transform.position.z);
		Vector3 twoD = two; twoD.y -= 1;
		Vector3 three = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z-1);
		Vector3 threeD = three; threeD.y -= 1;
		Vector3 four = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z+1);
		Vector3 fourD = four; fourD.y -= 1;
		
		// Any hit counts as grounded, even when isGrounded is false.
		if (Physics.Linecast(one, oneD, out hit) || Physics.Linecast(two, twoD, out hit) || Physics.Linecast(three, threeD, out hit) || Physics.Linecast(four, fourD, out hit)) {
			grounded = true;
		}
		
		// DEBUG!!!
		Debug.DrawLine(one, oneD, Color.red); 
		Debug.DrawLine(two, twoD, Color.red); 
		Debug.DrawLine(three, threeD, Color.red); 
		Debug.DrawLine(four, fourD, Color.red); 
		
		if (grounded == true) {
			// Rebuilt every grounded frame so inputs never accumulate; in the air the previous
			// value carries over.
			moveDirection = new Vector3(0, 0, 0);
												
			// Movement
			int dInputNum = 0;
			float dInputD1 = 0f;
			float dInputD2 = 0f;
			int upAngle = 0;
			
			// Up
			if (scrInput.getInput(ctrlUp) != 0) {
				if (ctrlState[ctrlUp] == 0) {
					// Was it pressed this frame?
					ctrlState[ctrlUp] = 1;
				}
				
				if (cameraLock == true) {
					if (scrInput.getInput(ctrlLeft) != 0) {
						upAngle = 360;
					} else {
						upAngle = 0;
					}
					
					if (dInputNum == 0) {
						d1Angle = upAngle;
						dInputD1 = scrInput.getInput(ctrlUp);
					} else {
						d2Angle = upAngle;
						dInputD2 = scrInput.getInput(ctrlUp);
					}
					dInputNum++;
				} else {
					turnSpeed = turnSpeedRun;
					// Without lock, up adds a local forward vector with antiBump; turning the body
					// is left to the left/right blocks.
					moveDirection += new Vector3(0, antiBump, scrInput.getInput(ctrlUp));
				}
			} else {
				if (ctrlState[ctrlUp] == 1) {
					ctrlState[ctrlUp] = 0;
					turnSpeed = turnSpeedStand;
				}	
			}
			
			// Right
			if (scrInput.getInput(ctrlRight) != 0) {
				if (cameraLock == true) {
					if (dInputNum == 0) {
						d1Angle = 90;
						dInputD1 = scrInput.getInput(ctrlRight);
					} else {
						d2Angle = 90;
						dInputD2 = scrInput.getInput(ctrlRight);
					}
					dInputNum++;
				} else {
					// While down is held, the turn direction is reversed.
					if (ctrlState[ctrlDown] == 0) {
						transform.Rotate(0, scrInput.getInput(ctrlRight)*turnSpeed*Time.deltaTime, 0);
					} else {
						transform.Rotate(0, -scrInput.getInput(ctrlRight)*turnSpeed*Time.deltaTime, 0);
					}
				}
			}
			
			// Down
			if (scrInput.getInput(ctrlDown) != 0) {
				if (ctrlState[ctrlDown] == 0) {
					// Was it pressed this frame?
					ctrlState[ctrlDown] = 1;
				}
				
				if (cameraLock == true) {
					if (dInputNum == 0) {
						d1Angle = 180;
						dInputD1 = scrInput.getInput(ctrlDown);
					} else {
						d2Angle = 180;
						dInputD2 = scrInput.getInput(ctrlDown);
					}
					dInputNum++;
				} else {
					turnSpeed = turnSpeedRun;
					moveDirection += new Vector3(0, antiBump, -scrInput.getInput(ctrlDown));
				}
			} else {
				if (ctrlState[ctrlDown] == 1) {
					ctrlState[ctrlDown] = 0;
					turnSpeed = turnSpeedStand;
				}	
			}
			
			// Left
			if (scrInput.getInput(ctrlLeft) != 0) {
				if (cameraLock == true) {
					if (dInputNum == 0) {
						d1Angle = 270;
						dInputD1 = scrInput.getInput(ctrlLeft);
					} else {
						d2Angle = 270;
						dInputD2 = scrInput.getInput(ctrlLeft);
					}
					dInputNum++;
				} else {
					if (ctrlState[ctrlDown] == 0) {
						transform.Rotate(0, -scrInput.getInput(ctrlLeft)*turnSpeed*Time.deltaTime, 0);
					} else {
						transform.Rotate(0, scrInput.getInput(ctrlLeft)*turnSpeed*Time.deltaTime, 0);
					}
				}
			}
			
			if (cameraLock == true) {
				float nudge = (dInputD1 - dInputD2)*45f;
				if (upAngle != 360) {
					nudge = -nudge;
				}
				float finalAngle = d1Angle;
				if (dInputNum > 1) {
					// Same averaging as scrPlayer: up 1 with right 0.5 faces 45 - 22.5 = 22.5
					// degrees past the locked yaw.
					finalAngle = (d1Angle + d2Angle)/2 + nudge;
				}
				transform.localEulerAngles = new Vector3(0,finalAngle + cameraLockRotation,0);
				moveDirection += new Vector3(0, antiBump, Mathf.Max(dInputD1, dInputD2));
				
				// With no input and the camera offset "normal", the next frame faces the locked
				// yaw.
				if (dInputNum == 0 && mainCamera.offsetCurrent == "normal") {
					d1Angle = 0f;
					d2Angle = 0f;
				}
			}
						
			// Adjust direction of movement as per player orientation
			moveDirection = transform.TransformDirection(moveDirection);
			// Scales every component, antiBump included, after rotation to world space.
			moveDirection *= moveSpeed;
			
			// Jumping!!!!
			if (jumping == true) {
				// Set on every grounded frame while the button is held.
				moveDirection.y = jumpSpeed;
			}
		}
			
		// Unjump
		if (jumping == false && moveDirection.y > 0) {
			// Runs in the air too: releasing jump removes any remaining upward speed at once.
			moveDirection.y = 0;
		}
		
		// Gravity
		if (grounded == false) {
			// Grounded frames skip gravity, so the only downward motion there comes from antiBump.
			moveDirection.y -= gravity * Time.deltaTime;
		}
		
		// Move using charactercontroller
		controller.Move(moveDirection * Time.deltaTime);
		
	}
	
	void LateUpdate () {
		// Spins the bone about its y axis at 20 degrees per second.
		boner.Rotate(0,Time.deltaTime*20,0);
	}
}
