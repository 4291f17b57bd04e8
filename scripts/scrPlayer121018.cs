using UnityEngine;
using System.Collections;

/// <summary>
/// Reads buttons, tests for ground and moves the character through its CharacterController each
/// frame. Free mode turns with left/right and drives forward/back; camera-lock mode faces the
/// character in one of eight directions relative to cameraLockRotation.
/// </summary>
public class scrPlayer121018 : MonoBehaviour{
	
	public scrCamera mainCamera;
	public Transform tuttleEmpty;
	public Transform boner;
	
	public string myAction = "stance";
	
	public int ctrlUp;
	
	/// <summary>
	/// Holds one edge-detection flag per control index, 0 released and 1 held, so it needs at least
	/// 13 slots for the indices below.
	/// </summary>
	public int[] ctrlState = new int[13];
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
	
	public float moveSpeed = 35.0f;
	public float turnSpeedStand = 200.0f;
	public float turnSpeedRun = 190.0f;
	public float turnSpeed;
	public float jumpSpeed = 25.0f;
	public float gravity = 40.0f;
	
	public bool jumping;
	public bool grounded;
	
	public bool cameraLock;
	
	public float cameraLockRotation;
	
	
	public Vector3 mDirection = new Vector3(0, 0, 0);
		
	/// <summary>
	/// Small constant downward push that keeps the controller pressed onto slopes while moving in
	/// locked mode.
	/// </summary>
	public float antiBump = -0.75f;
	
	private float d1Angle;
	private float d2Angle;
	
	void Start(){
		
		turnSpeed = turnSpeedStand;
		
		// Set animation wrap modes
		
		animation["tIdle"].wrapMode = WrapMode.Loop;
		animation["tStance"].wrapMode = WrapMode.Loop;
		animation["tTurnL"].wrapMode = WrapMode.Loop;
		animation["tTurnR"].wrapMode = WrapMode.Loop;
		
		animation["tJump"].wrapMode = WrapMode.ClampForever;
		animation["tLand"].wrapMode = WrapMode.ClampForever;
		
		animation["tWalk"].wrapMode = WrapMode.Loop;
		animation["tRun"].wrapMode = WrapMode.Loop;
		
		animation["tHurt"].wrapMode = WrapMode.ClampForever;
		animation["tSwing1"].wrapMode = WrapMode.ClampForever;
		
		
		// Layer system, the motion layer will override same named animations in the base layer
		// on the altered joints only, for the duration of the blend.
		// Example: did you notice how when Tuttle is running, hurt, and attacking, the bottom
		// half of his body keeps running while the top half of his body is over-ridden by hurt
		// then by attacking?
		
		animation["tIdle"].layer = 1;
		animation["tStance"].layer = 1;
		animation["tTurnL"].layer = 1;
		animation["tTurnR"].layer = 1;
		
		animation["tJump"].layer = 1;
		animation["tLand"].layer = 1;
		
		animation["tWalk"].layer = 1;
		animation["tRun"].layer = 1;
		
		// layer 2 blends on top of layer 1, while 3, 4... do the same, but it has the
		// ability to override the same animation if used. an example of this would be
		// having two walking animations: normal and hurt, hurt has the same property list
		// as nornal but it affects parts of the body more severly: arms extending backwards.
		
		animation["tHurt"].layer = 2;
		
		// The swing shares layer 2 with the hurt animation, so it blends over the layer 1 motion
		// the same way.
		animation["tSwing1"].layer = 2;
		
		// Walk and run start at zero weight so the first Blend calls fade them in rather than
		// snapping.
		animation["tWalk"].weight = 0.0f;
		animation["tRun"].weight = 0.0f;
		
		// Keeps the layer 1 clips in step so walk and run blend without the feet drifting out of
		// phase.
		animation.SyncLayer(1);
		
	}
	
	void Update(){
		
		CharacterController controller = GetComponent<CharacterController>();
		
		// Lock engages on the press edge and records the current facing. Releasing clears the lock
		// and both stored direction angles.
		if(scrInput.getInput(ctrlCameraLock) != 0){
			if(ctrlState[ctrlCameraLock] == 0){
				ctrlState[ctrlCameraLock] = 1;
				cameraLock = true;
				mainCamera.StartCoroutine(mainCamera.Lock());
				cameraLockRotation = transform.eulerAngles.y;
			} 
			else if(ctrlState[ctrlCameraLock] == 1){
			}
			
		}
		else if(ctrlState[ctrlCameraLock] == 1){
			ctrlState[ctrlCameraLock] = 0;
			cameraLock = false;
			cameraLockRotation = 0.0f;
			d1Angle = 0.0f;
			d2Angle = 0.0f;
			
		}
		
		if(scrInput.getInput(ctrlCameraToggle) != 0){
			if(ctrlState[ctrlCameraToggle] == 0){
				ctrlState[ctrlCameraToggle] = 1;
				// A toggle pressed while the camera is still moving is ignored, not queued.
				if(mainCamera.inMotion == false){
					mainCamera.StartCoroutine(mainCamera.ToggleOffset());
				}
				
			} 
			else if(ctrlState[ctrlCameraToggle] == 1){
				
				
			}
			
		}
		else if(ctrlState[ctrlCameraToggle] == 1){
			ctrlState[ctrlCameraToggle] = 0;
				
		}
		
		
		
		if(scrInput.getInput(ctrlJump) != 0){
			
			if(ctrlState[ctrlJump] == 0){
				ctrlState[ctrlJump] = 1;
				jumping = true;
				
			} 
			else if(ctrlState[ctrlJump] == 1){
				
				
			}
			
			
		}
		else if(ctrlState[ctrlJump] == 1){
			
			ctrlState[ctrlJump] = 0;
			jumping = false;
			
		}
		
		
		RaycastHit hit;
		
		Vector3 point2;
		Vector3 point3;
		Vector3 point4;
		
		// Four short rays start one unit above the feet, offset one unit along -x, +x, -z and +z,
		// and end 0.01 below the pivot. Any hit counts as grounded, so a ledge under one corner is
		// enough.
		Vector3 point1 = new Vector3(transform.position.x - 1, transform.position.y + 1, transform.position.z);
		point2 = point1;
		point2.y = point2.y - 1.01f;
		
		point3 = new Vector3(transform.position.x + 1, transform.position.y + 1, transform.position.z);
		point4 = point3;
		point4.y = point4.y - 1.01f;
		
		Vector3 point5 = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z - 1);
		Vector3 point6 = point5;
		point6.y = point6.y - 1.01f;
		
		Vector3 point7 = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z + 1);
		Vector3 point8 = point7;
		point8.y = point8.y - 1.01f;
		
		if(Physics.Linecast(point1, point2, out hit) || Physics.Linecast(point3, point4, out hit) || Physics.Linecast(point5, point6, out hit) || Physics.Linecast(point7, point8, out hit)){
			grounded = true;
		} 
		else{
			grounded = false;
		}
		
		
			Debug.DrawLine(point1, point2, Color.red);
			Debug.DrawLine(point3, point4, Color.red);
			Debug.DrawLine(point5, point6, Color.red);
			Debug.DrawLine(point7, point8, Color.red);
			
		
		
			mDirection = new Vector3(0.0f, grounded ? 0.0f : mDirection.y, 0.0f);
		
		
		
		
			// dInputNum counts how many direction buttons are held in locked mode. The first sets
			// d1Angle and dInputD1, the second sets d2Angle and dInputD2, and any later press
			// overwrites the second.
			int dInputNum = 0;
			float dInputD1 = 0.0f;
			float dInputD2 = 0.0f;
			
			int upAngle = 0;
			
			if(scrInput.getInput(ctrlUp) != 0){
				
				if(ctrlState[ctrlUp] == 0){
					ctrlState[ctrlUp] = 1;
					
				} 
				else if(ctrlState[ctrlUp] == 1){
					
				}
				
				if(cameraLock){
					
					if(scrInput.getInput(ctrlLeft) != 0){
						// Up reads as 360 instead of 0 while left is held, so averaging with left
						// (270) gives 315 rather than 135.
						upAngle = 360;
					} 
					else{
						upAngle = 0;
					}
					
					if(dInputNum == 0){
						d1Angle = upAngle;
						dInputD1 = scrInput.getInput(ctrlUp);
					}
					else{
						d2Angle = upAngle;
						dInputD2 = scrInput.getInput(ctrlUp);
					}
					
					dInputNum++;
					
				} 
				else{
					
					turnSpeed = turnSpeedRun;
					
					dInputD1 = scrInput.getInput(ctrlUp);
					
				}
				
			} 
			else if(ctrlState[ctrlUp] == 1){
				
				ctrlState[ctrlUp] = 0;
				turnSpeed = turnSpeedStand;
				
			}
			
			if(scrInput.getInput(ctrlRight) != 0){
				
				if(cameraLock){
					
					if(dInputNum == 0){
						d1Angle = 90;
						dInputD1 = scrInput.getInput(ctrlRight);
					}
					else{
						d2Angle = 90;
						dInputD2 = scrInput.getInput(ctrlRight);
					}
					
					dInputNum++;
					
				} 
				else{
					
					// While backing up, left and right are reversed so turning matches the
					// reversed direction of travel.
					if(ctrlState[ctrlDown] == 0){
						transform.Rotate(0, scrInput.getInput(ctrlRight) * turnSpeed * Time.deltaTime, 0);
					} 
					else{
						transform.Rotate(0, -scrInput.getInput(ctrlRight) * turnSpeed * Time.deltaTime, 0);
					}
					
				}
				
			}
			
			if(scrInput.getInput(ctrlDown) != 0){
				
				if(ctrlState[ctrlDown] == 0){
					ctrlState[ctrlDown] = 1;
					
				} 
				else if(ctrlState[ctrlDown] == 1){
					
				}
				
				if(cameraLock){
					
					if(dInputNum == 0){
						d1Angle = 180;
						dInputD1 = scrInput.getInput(ctrlDown);
					}
					else{
						d2Angle = 180;
						dInputD2 = scrInput.getInput(ctrlDown);
					}
					
					dInputNum++;
					
				} 
				else{
					
					turnSpeed = turnSpeedRun;
					
					dInputD1 = -scrInput.getInput(ctrlDown);
					
				}
				
				
			} 
			else if(ctrlState[ctrlDown] == 1){
				
				ctrlState[ctrlDown] = 0;
				turnSpeed = turnSpeedStand;
				
			}
			
			if(scrInput.getInput(ctrlLeft) != 0){
				
				if(cameraLock){
					
					if(dInputNum == 0){
						d1Angle = 270;
						dInputD1 = scrInput.getInput(ctrlLeft);
					}
					else{
						d2Angle = 270;
						dInputD2 = scrInput.getInput(ctrlLeft);
					}
					
					dInputNum++;
					
				} 
				else{
					
					if(ctrlState[ctrlDown] == 0){
						transform.Rotate(0, -scrInput.getInput(ctrlLeft) * turnSpeed * Time.deltaTime, 0);
					} 
					else{
						transform.Rotate(0, scrInput.getInput(ctrlLeft) * turnSpeed * Time.deltaTime, 0);
					}
					
				}
				
			}
			
		if(cameraLock){
	
			// The nudge shifts the averaged angle by up to 45 degrees toward the more strongly
			// pressed button. Example: up 1.0 and right 0.5 gives (0+90)/2 + -(0.5*45) = 22.5.
			float nudge = (dInputD1 - dInputD2) * 45;
			
			if(upAngle != 360){
				nudge = -nudge;
			}
			
			float finalAngle = d1Angle;
			
			if(dInputNum > 1){
				
				finalAngle = ((d1Angle + d2Angle) / 2) + (nudge);
				
			}
			
			transform.localEulerAngles = new Vector3(0, finalAngle + cameraLockRotation, 0);
			
			// Forward speed takes the stronger of the two axes, so a diagonal is not faster than a
			// single direction.
			mDirection = new Vector3(0, grounded ? antiBump : mDirection.y, Mathf.Max(dInputD1, dInputD2));
			
			// The stored angles are kept after release only while the camera offset is not
			// "normal", so the character keeps its last locked facing.
			if((dInputNum == 0) && (mainCamera.offsetCurrent == "normal")){
				d1Angle = 0;
				d2Angle = 0;
			}
		} 
		else{
			
			mDirection.z = dInputD1;
			
			if(dInputD1 > 0){
				
				animation.CrossFade("tWalk");
			
				// dInputD1 blends walk into run, with 0.5 giving each half weight.
				animation.Blend("tWalk", (1.0f - dInputD1), 0.1f);
				animation.Blend("tRun", dInputD1, 0.1f);
				
			} 
			else{
				
				animation.CrossFade("tStance");
			}
			
		}
		
		// Speed is applied once, to the forward part alone, so the vertical speed is not scaled.
		mDirection.z *= moveSpeed;
		
		mDirection = transform.TransformDirection(mDirection);
		
		
		if(jumping && grounded){
			mDirection.y = jumpSpeed;
		}
		
		// Releasing jump cuts upward speed, which gives a shorter hop for a tap.
		if(!jumping && (mDirection.y > 0)){
			mDirection.y = 0;
		}
		
			// Gravity is subtracted every frame, grounded or not; in the air it builds up into a
			// falling speed.
			mDirection.y -= gravity * Time.deltaTime;
			
		
		controller.Move(mDirection * Time.deltaTime);
	}
	
	void LateUpdate(){
		
	}
	
	IEnumerator AnimationDelay(string n, float t){
		
		Debug.Log("start");
		
		for(float i = 0.0f; i < t; i += Time.deltaTime){
			yield return null;
		}
		// Stop current animations, play new one
		animation.CrossFade(n);
		
		Debug.Log("end");
		
	}
	
}
