/*
 * Moves a third-person character through a CharacterController once per frame. It reads buttons
 * from scrInput and uses ctrlState to tell press and release edges apart, then turns them into a
 * yaw and a local forward speed. It adds jump velocity and gravity, moves the body, and picks an
 * animation state. With camera lock off, left and right rotate the body while up and down move
 * forward and back; with lock held, the pressed directions set a facing relative to the yaw
 * captured at lock time. After landing, StateChange and MoveAgain hand control back after 0.1 s,
 * and scrPlayerFootstep reads mDirection and footPressure from this component.
 */
using UnityEngine;
using System.Collections;

public class scrPlayer : MonoBehaviour {
	
	/// <summary>
	/// Transition is set only by the landing coroutine and has no animation case, so the current
	/// blend keeps playing until the state picker replaces it on the next Update.
	/// </summary>
	public enum State {
		Transition, Idle, Stance, TurnL, TurnR, Jump, Land, Walk
	}
	public State myState = State.Stance;
	/// <summary>
	/// The state that the animation switch handled last frame; Jump and Walk compare against it so
	/// tJump restarts and tWalk crossfades only on entry.
	/// </summary>
	private State lastState;
	
	public scrCamera mainCamera;
	public Transform boneMaster;
	
	/// <summary>
	/// Time.time when Stance was entered; the picker switches to Idle once more than 10 seconds
	/// have passed.
	/// </summary>
	private float countIdle;
	/// <summary>
	/// Set when the ground is lost without a jump press, so the Jump branch crossfades into tFall;
	/// cleared on landing.
	/// </summary>
	public bool fellOffEdge = false;
	
	// Track inputs
	public int[] ctrlState = new int[13];
	/// <summary>
	/// Indices into ctrlState and codes passed to scrInput.getInput; a ctrlState entry is 1 while
	/// its button is held and 0 otherwise, so an action can run once on the press or release frame.
	/// </summary>
	private int ctrlUp = 0;
	private int ctrlDown = 1;
	private int ctrlLeft = 2;
	private int ctrlRight = 3;
	private int ctrlAttack = 4;
	private int ctrlJump = 5;
	private int ctrlSpecial = 6;
	private int ctrlAction = 7;
	private int ctrlPause = 8;
	private int ctrlLaugh = 9;
	private int ctrlCameraZoom = 10;
	private int ctrlCameraLock = 11;
	private int ctrlCameraToggle = 12;
	
	// Player stats
	public float moveSpeed = 35f;
	public float turnSpeedStand = 200f;
	public float turnSpeedRun = 190f;
	public float turnSpeedJump = 100f;
	/// <summary>
	/// Current yaw rate in degrees per second for left/right turning: turnSpeedRun while up or down
	/// is held, turnSpeedJump in the air, turnSpeedStand after release.
	/// </summary>
	public float turnSpeed;
	public float jumpSpeed = 37f;
	/// <summary>
	/// mDirection.y persists between frames and loses gravity*deltaTime each frame, so a jump at 37
	/// stops rising after about 37/70 = 0.53 s.
	/// </summary>
	public float gravity = 70f;
	
	// Movement vars
	public Vector3 mDirection = new Vector3(0,0,0);
	public bool grounded = false;
	public bool canMove = true;
	public bool cameraLock = false;
	/// <summary>
	/// Yaw in degrees at the moment lock was pressed; locked facing is this plus the angle chosen
	/// from the direction buttons.
	/// </summary>
	public float cameraLockRotation = 0;
	public bool actionSlow = false;
	/// <summary>
	/// Replaces any non-zero input magnitude while action is held, e.g. forward speed becomes 0.2 *
	/// 35 = 7 units per second.
	/// </summary>
	private float actionSlowSpeed = 0.2f;
	public AudioClip[] sfx;
	
	/// <summary>
	/// Angles of the first and second direction buttons pressed under lock: up 0 (or 360 with left
	/// held), right 90, down 180, left 270.
	/// </summary>
	private float d1Angle = 0f;
	private float d2Angle = 0f;
	
	/// <summary>
	/// Seconds after takeoff during which releasing jump cannot cut the rise; set to 0.15 on each
	/// jump.
	/// </summary>
	private float jumpMinimumTimer = 0f;
	/// <summary>
	/// True once the rise was cut, which lets the Jump animation crossfade to tDrop while falling.
	/// </summary>
	private bool jumpReleased = false;
	
	/// <summary>
	/// Largest absolute movement input this frame, forced to 1 while in Jump; scrPlayerFootstep
	/// uses it as footstep volume.
	/// </summary>
	public float footPressure = 0f;
	
	/// <summary>
	/// Carries the fact that the last locked direction was 180 past the point where Update clears
	/// d1Angle and d2Angle, so the release block can still see it.
	/// </summary>
	private bool cameraLockFlipCatch = false;
	
	/// <summary>
	/// Extra rotation applied to boneMaster in LateUpdate; left unchanged while in Jump.
	/// </summary>
	private Vector3 boneMasterRotation;
	
	/// <summary>
	/// Locomotion clips go on layer 1 and tHurt and tSwing1 on layer 2 so they play over
	/// locomotion; Jump, Drop and Fall use ClampForever to hold their last frame until replaced.
	/// </summary>
	void Start () {
		
		lastState = myState;
		turnSpeed = turnSpeedStand;
		
		// Animation background
		animation["tIdle"].wrapMode = WrapMode.Loop;
		animation["tStance"].wrapMode = WrapMode.Loop;
		animation["tTurnL"].wrapMode = WrapMode.Loop;
		animation["tTurnR"].wrapMode = WrapMode.Loop;
		animation["tJump"].wrapMode = WrapMode.ClampForever;
		animation["tDrop"].wrapMode = WrapMode.ClampForever;
		animation["tFall"].wrapMode = WrapMode.ClampForever;
		animation["tLand"].wrapMode = WrapMode.Loop;
		animation["tWalk"].wrapMode = WrapMode.Loop;
		animation["tRun"].wrapMode = WrapMode.Loop;
		
		animation["tHurt"].wrapMode = WrapMode.Once;
		animation["tSwing1"].wrapMode = WrapMode.Once;
		
		// Animation foreground
		animation["tIdle"].layer = 1;
		animation["tStance"].layer = 1;
		animation["tTurnL"].layer = 1;
		animation["tTurnR"].layer = 1;
		animation["tJump"].layer = 1;
		animation["tDrop"].layer = 1;
		animation["tFall"].layer = 1;
		animation["tLand"].layer = 1;
		animation["tWalk"].layer = 1;
		animation["tRun"].layer = 1;
	
		animation["tHurt"].layer = 2;
		animation["tSwing1"].layer = 2;
		
		// Keeps the layer-1 clips in step with each other while they blend, for example tWalk with
		// tRun.
		animation.SyncLayer(1);
		
	}
	
	/// <summary>
	/// Steps run in a fixed order and later steps read flags set by earlier ones: ceiling check,
	/// camera buttons, foot casts, grounded update, land/fall transitions, input, gravity and Move,
	/// state picker, then animation.
	/// </summary>
	void Update () {
		
		// If we hit a ceiling, stop going UP so fast
		CharacterController controller = GetComponent<CharacterController>();
		// collisionFlags come from last frame's Move, so a head hit then stops the rise now
		// instead of pushing into the ceiling again.
		if ((controller.collisionFlags & CollisionFlags.Above) != 0 && mDirection.y > 0f) {
			mDirection.y = 0f;	
		}
		
		// Camera lock
		if (scrInput.getInput(ctrlCameraLock) != 0) {
			// Press frame only: lock the camera and record the current yaw as the base for locked
			// facings.
			if (ctrlState[ctrlCameraLock] == 0) {
				ctrlState[ctrlCameraLock] = 1;
				cameraLock = true;
				mainCamera.StartCoroutine(mainCamera.Lock());
				cameraLockRotation = transform.eulerAngles.y;
			}
			if (ctrlState[ctrlCameraLock] == 1) {
			}
		} else {
			// Release frame: if the last locked direction involved 180, the body turns around
			// before the angles are cleared.
			if (ctrlState[ctrlCameraLock] == 1) {
				
				// Fix gimbal lock hack
				if (d1Angle == 180 || d2Angle == 180 || cameraLockFlipCatch) {
					transform.Rotate(0,180,0);
				}
				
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
				// A press while the camera is still moving is consumed without starting another
				// toggle.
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
		
		// Check for a feet collision
		// Collect each of the 8 points into an array
		Vector3[] collisionArray = new Vector3[8];
		int collisionTotal = 0;
 	
		RaycastHit hit;
		Vector3 down;
		// Casts 0.6 units down from children FeetCasts/Point0 to Point7 and packs the hit points
		// at the front of collisionArray; each child must exist or .position throws.
		for (int i = 0; i < 8; i++) {
			Vector3 pos = transform.Find("FeetCasts/Point" + i.ToString()).position;
			down = pos; down.y -= 0.6f;
			if (Physics.Linecast (pos, down, out hit)) {
				collisionArray[collisionTotal++] = hit.point; 
			}
			Debug.DrawLine (pos, down, Color.red);
		}
		Vector3 posM = transform.Find("FeetCasts/PointM").position;
		down = posM; down.y -= 0.6f;
		if (collisionTotal < 3 && grounded == true && !Physics.Linecast (posM, down, out hit)) {
		}
		
		// If we are starting the level (TimeSinceLevelLoad == 0), the character drops from the air
		// so make grounded = true just to fix that
		if (Time.timeSinceLevelLoad == 0) {
			grounded = true;
		} else {
			// isGrounded reflects the last controller.Move call, so this is last frame's contact.
			grounded = controller.isGrounded;
		}
		
		// Prevent weirdness from gravity
		if (grounded && mDirection.y != -60f) {
			// A constant -60 while grounded makes each Move push down into the floor so isGrounded
			// stays true; a jump later in the frame overwrites it with jumpSpeed.
			mDirection.y = -60f;	
		}
		
		// Switch state when landing
		if (grounded == true && myState == scrPlayer.State.Jump) {
			myState = scrPlayer.State.Land;
			// Landing freezes input for 0.1 s (MoveAgain) and moves Land to Transition after 0.1
			// s; mDirection is zeroed in the meantime.
			canMove = false;
			fellOffEdge = false;
			StartCoroutine(StateChange(scrPlayer.State.Transition, 0.1f));
			StartCoroutine(MoveAgain(0.1f));
		}
		
		// If we are not grounded and we are not in our Jump state, just change state
		if (grounded == false && myState != scrPlayer.State.Jump) {
			// Walking off an edge starts the fall from zero vertical speed. A real jump sets Jump
			// before this check runs, so fellOffEdge stays false for it.
			myState = scrPlayer.State.Jump;
			mDirection.y = 0;
			fellOffEdge = true;
		}
		
		// Movement
		int dInputNum = 0;
		float dInputD1 = 0f;
		float dInputD2 = 0f;
		// 360 instead of 0 when left is held, so averaging with left's 270 gives 315 rather than
		// 135.
		int upAngle = 0;
		if (canMove == true) {
			
			// Action
			if (scrInput.getInput(ctrlAction) != 0) {
				if (ctrlState[ctrlAction] == 0) {
					ctrlState[ctrlAction] = 1;
					actionSlow = true;
				}
				if (ctrlState[ctrlAction] == 1) {
				}
			} else {
				if (ctrlState[ctrlAction] == 1) {
					ctrlState[ctrlAction] = 0;
					actionSlow = false;
				}
			}
			
			// Jump
			if (scrInput.getInput(ctrlJump) != 0) {
				// Acts only on the press edge and not while tLand still has weight; a press in the
				// air or during that blend is used up, so the button must be released and pressed
				// again.
				if (ctrlState[ctrlJump] == 0 && animation["tLand"].weight == 0) {
					ctrlState[ctrlJump] = 1;
					if (grounded == true) {
						myState = scrPlayer.State.Jump;
						mDirection.y = jumpSpeed;
						grounded = false;
						jumpMinimumTimer = 0.15f;
						jumpReleased = false;
						// Requires sfx to hold at least one clip.
						audio.clip = sfx[0];
						audio.PlayOneShot(audio.clip, 0.7f);
						animation["tJump"].speed = 1f;
					}
				}
				if (ctrlState[ctrlJump] == 1) {
				}
			} else {
				if (ctrlState[ctrlJump] == 1) {
					ctrlState[ctrlJump] = 0;
					// Releasing after the 0.15 s minimum stops the rise at once; an earlier
					// release is handled when the timer below runs out.
					if (mDirection.y > 0 && jumpMinimumTimer <= 0f) {
						mDirection.y = 0f;
						jumpReleased = true;
					}
				}
			}
			
			// Even a tap rises for 0.15 s, about 37*0.15 - 0.5*70*0.15² ≈ 4.8 units.
			if (jumpMinimumTimer > 0) {
				jumpMinimumTimer -= Time.deltaTime; // Count down the timer
				if (jumpMinimumTimer <= 0f && ctrlState[ctrlJump] == 0 && mDirection.y > 0) {
					// If the timer ran out and the player already released jump, cancel the jump and move downwards
					mDirection.y = 0f;
					jumpReleased = true;
				}
			}
			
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
					// Holding up switches turning to the run rate until up is released.
					turnSpeed = turnSpeedRun;
					dInputD1 = scrInput.getInput(ctrlUp);
				}
				
				if (actionSlow == true) {
					if (dInputD1 != 0) {
						dInputD1 = actionSlowSpeed;
					}
					if (dInputD2 != 0) {
						dInputD2 = actionSlowSpeed;
					}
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
					
					if (actionSlow == true) {
						if (dInputD1 != 0) {
							dInputD1 = actionSlowSpeed;
						}
						if (dInputD2 != 0) {
							dInputD2 = actionSlowSpeed;
						}
					}
				} else {
					
					// Use the jump turn speed when airborne
					if (grounded == false) {
						turnSpeed = turnSpeedJump;
					} else {
						// On the ground the run rate stays if up or down set it; anything else,
						// such as a leftover jump rate after landing, returns to the standing
						// rate.
						if (turnSpeed != turnSpeedRun) {
							turnSpeed = turnSpeedStand;						
						}
					}
					
					float input = scrInput.getInput(ctrlRight);
					if (actionSlow) {
						input = actionSlowSpeed;
					}
					
					// While down is held, the turn sign is reversed. ctrlState[ctrlDown] is still
					// last frame's value here because the Down block runs later.
					if (ctrlState[ctrlDown] == 0) {
						transform.Rotate(0, input*turnSpeed*Time.deltaTime, 0);
					} else {
						transform.Rotate(0, -input*turnSpeed*Time.deltaTime, 0);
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
					// Backward is negative forward along the body's facing.
					dInputD1 = -scrInput.getInput(ctrlDown);
				}
				
				if (actionSlow == true) {
					if (dInputD1 != 0) {
						// Keeps the sign, so slow backing moves at -0.2 * 35 = -7 units per
						// second.
						dInputD1 = dInputD1 > 0 ? actionSlowSpeed : -actionSlowSpeed;
					}
					if (dInputD2 != 0) {
						dInputD2 = actionSlowSpeed;
					}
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
					
					if (actionSlow == true) {
						if (dInputD1 != 0) {
							dInputD1 = actionSlowSpeed;
						}
						if (dInputD2 != 0) {
							dInputD2 = actionSlowSpeed;
						}
					}
				} else {
					
					// Use the jump turn speed when airborne
					if (grounded == false) {
						turnSpeed = turnSpeedJump;
					} else {
						if (turnSpeed != turnSpeedRun) {
							turnSpeed = turnSpeedStand;						
						}
					}
					
					float input = scrInput.getInput(ctrlLeft);
					if (actionSlow) {
						input = actionSlowSpeed;
					}
					
					if (ctrlState[ctrlDown] == 0) {
						transform.Rotate(0, -input*turnSpeed*Time.deltaTime, 0);
					} else {
						transform.Rotate(0, input*turnSpeed*Time.deltaTime, 0);
					}
				}
			}
			
			// Example with up 1 and right 0.5: nudge = 0.5*45 = 22.5, negated because upAngle is
			// 0, so the facing is (0+90)/2 - 22.5 = 22.5, which leans toward the stronger input.
			// One button gives d1Angle directly.
			if (cameraLock == true) {
				float nudge = (dInputD1 - dInputD2)*45f;
				if (upAngle != 360) {
					nudge = -nudge;
				}
				float finalAngle = d1Angle;
				if (dInputNum > 1) {
					finalAngle = (d1Angle + d2Angle)/2 + nudge;
				}
				transform.localEulerAngles = new Vector3(0,finalAngle + cameraLockRotation,0);
				mDirection.x = 0;
				// Movement is always forward along the chosen facing, at the larger of the two
				// magnitudes.
				mDirection.z = Mathf.Max(dInputD1, dInputD2);
				
				// Fix weird gimbal lock hack
				cameraLockFlipCatch = false;
				// With no direction held and the camera offset "normal", the angles reset so next
				// frame faces cameraLockRotation; with other offsets the last facing is kept.
				if (dInputNum == 0 && mainCamera.offsetCurrent == "normal") {
					if (d1Angle == 180 || d2Angle == 180) {
						cameraLockFlipCatch = true;
					}
					d1Angle = 0f;
					d2Angle = 0f;
				}
				
				// Footsteps pressure
				footPressure = Mathf.Max(Mathf.Abs(dInputD1), Mathf.Abs(dInputD2));
			} else {
				mDirection.x = 0;
				mDirection.z = dInputD1;
				
				// Footsteps pressure
				footPressure = Mathf.Abs(dInputD1);
			}
		} else {
			// While canMove is false, all motion is dropped, and gravity below starts again from
			// zero.
			mDirection = new Vector3(0, 0, 0);
		}
		
		// Apply gravity, adjust direction of movement as per player orientation
		mDirection.z *= moveSpeed;
		// The result is in world space and is stored back, which is why the next frame resets x
		// and overwrites z but keeps y.
		mDirection = transform.TransformDirection(mDirection);
		mDirection.y -= gravity * Time.deltaTime;
						
		// Fix bug if player hits a ledge somehow
		if (grounded == false && mDirection.y < -50f) {
			// Caps the fall speed at 50 units per second while airborne.
			mDirection.y = -50f;
		}
		
		// Move using character controller
		controller.Move(mDirection * Time.deltaTime);
		
		// State picker
		// Determine idle or walk state based on speed
		if (myState != scrPlayer.State.Jump && myState != scrPlayer.State.Land) {
			// mDirection is in world space here, so motion along either world axis counts as walking.
			if (mDirection.x != 0 || mDirection.z != 0) {
				myState = scrPlayer.State.Walk;
			} else if (scrInput.getInput(ctrlLeft) != 0 && scrInput.getInput(ctrlRight) == 0 && !cameraLock) {
				myState = scrPlayer.State.TurnL;
			} else if (scrInput.getInput(ctrlRight) != 0 && scrInput.getInput(ctrlLeft) == 0 && !cameraLock) {
				myState = scrPlayer.State.TurnR;
			} else {
				// Stance is entered once and timestamped; after more than 10 still seconds it
				// becomes Idle, which stays until movement or turning changes it.
				if (myState != scrPlayer.State.Idle) {
					if (myState != scrPlayer.State.Stance) {
						myState = scrPlayer.State.Stance;
						countIdle = Time.time;
					}
					if ((countIdle+10f) < Time.time) {
						myState = scrPlayer.State.Idle;
					}
				}
			}
		}
		
		// Force animation loops
		if (animation["tIdle"].normalizedTime > 0.95f) {
			animation["tIdle"].normalizedTime = 0f;
		}
		if (animation["tStance"].normalizedTime > 0.95f) {
			animation["tStance"].normalizedTime = 0f;
		}
		if (animation["tTurnL"].normalizedTime > 0.95f) {
			animation["tTurnL"].normalizedTime = 0f;
		}
		if (animation["tTurnR"].normalizedTime > 0.95f) {
			animation["tTurnR"].normalizedTime = 0f;
		}
		if (animation["tLand"].normalizedTime > 0.95f) {
			animation["tLand"].normalizedTime = 0f;
		}
		if (animation["tWalk"].normalizedTime > 0.95f) {
			animation["tWalk"].normalizedTime = 0f;
		}
		if (animation["tRun"].normalizedTime > 0.95f) {
			animation["tRun"].normalizedTime = 0f;
		}
		if (animation["tHurt"].normalizedTime > 0.95f) {
			animation["tHurt"].normalizedTime = 0f;
		}
		if (animation["tSwing1"].normalizedTime > 0.95f) {
			animation["tSwing1"].normalizedTime = 0f;
		}
		
		/**********************
		// Animations
		***********************/
		
		switch (myState) {
			// States without a case, such as Transition, start no crossfade.
			case State.Idle:
				animation.CrossFade("tIdle");
				lastState = myState;
			break;
			case State.Stance:
				animation.CrossFade("tStance");
				lastState = myState;
			break;
			case State.TurnL:
				animation.CrossFade("tTurnL");
				// Turn clip speed follows the analog turn amount, or 0.2 under slow mode.
				animation["tTurnL"].speed = actionSlow == false ? scrInput.getInput(ctrlLeft) : actionSlowSpeed;
				lastState = myState;
			break;
			case State.TurnR:
				animation.CrossFade("tTurnR");
				animation["tTurnR"].speed = actionSlow == false ? scrInput.getInput(ctrlRight) : actionSlowSpeed;
				lastState = myState;
			break;
			case State.Jump:
				// On entry, tJump restarts; after a walk-off, tFall takes over within 0.2 s.
				if (lastState != State.Jump) {
					animation.Play("tJump");
					if (fellOffEdge == true) {
						animation.CrossFade("tFall", 0.2f);
					}
				}
				if (mDirection.y <= 0 && jumpReleased == true) {
					// Queue drop animation when the jump button was released
					animation.CrossFade("tDrop");
				}
				// A footstep triggered while still in Jump plays at full volume.
				footPressure = 1f;
				lastState = myState;
			break;
			case State.Land:
				animation.CrossFade("tLand", 0.08f);
				lastState = myState;
			break;
			case State.Walk:
				if (lastState != State.Walk) {
					animation.CrossFade("tWalk");
				}
				
				// Blend between Walk and Running
				float blendAmount = Mathf.Max(Mathf.Abs(dInputD1), Mathf.Abs(dInputD2));
				animation.Blend("tWalk", 1f-blendAmount);
				animation.Blend("tRun", blendAmount);
				
				lastState = myState;
			break;
		}
		
	}
	
	/// <summary>
	/// Runs after animation has updated the bones, so this rotation is added on top of the animated
	/// pose: 180 degrees about z while backing without lock, none otherwise.
	/// </summary>
	void LateUpdate () {
		if (myState != State.Jump) {
			if (ctrlState[ctrlDown] == 1 && !cameraLock) {
				boneMasterRotation =  new Vector3(0,0,180);
			} else {
				boneMasterRotation =  new Vector3(0,0,0);
			}
		}
		boneMaster.Rotate(boneMasterRotation);
	}
	
	/// <summary>
	/// An Idle request takes effect only if the state is still Stance after t seconds; any other
	/// state is set unconditionally.
	/// </summary>
	IEnumerator StateChange(State s, float t) {
		yield return new WaitForSeconds(t);
		if (s == State.Idle) {
			if (myState == State.Stance) {
				myState = s;
			}
		} else {
			myState = s;
		}
	}
	
	
	/// <summary>
	/// Re-enables input after t seconds; Update zeroes mDirection until then.
	/// </summary>
	IEnumerator MoveAgain(float t) {
		yield return new WaitForSeconds(t);
		canMove = true;
	}
	
}
