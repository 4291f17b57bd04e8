/*
 * Moves a CharacterController from input read through scrInput. Up and down walk, left and right
 * turn. Each Update first catches presses of the jump and camera-toggle buttons, then decides
 * whether it is grounded, then builds moveDirection and passes it to controller.Move. Turning and
 * jumping only happen on the ground. In the air, moveDirection keeps the horizontal speed of the
 * last grounded frame.
 */
using UnityEngine;

public class scrPlayerOld1 : MonoBehaviour{
	
	public scrCamera mainCamera;
	
	public int ctrlUp;
	
	/// <summary>
	/// Each slot is 1 while its button is held and 0 after release, so a press acts only once;
	/// indices 0 to 12 match the ctrl fields.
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
	
	public float moveSpeed = 30.0f;
	public float turnSpeed = 200.0f;
	public float jumpSpeed = 8.0f;
	public float gravity = 20.0f;
	
	public bool jumping;
	
	
	public Vector3 moveDirection = new Vector3(0, 0, 0);
		
	public float antiBump = -0.75f;
	
	
	void Update(){
		
		CharacterController controller = GetComponent<CharacterController>();
		
		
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
		
		
		if(scrInput.getInput(ctrlCameraToggle) != 0){
			
			if(ctrlState[ctrlCameraToggle] == 0){
				ctrlState[ctrlCameraToggle] = 1;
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
		
		
		
		
		// The player counts as grounded if the controller says so or if any of four linecasts
		// hits. Each runs one unit straight down, placed one unit out along plus and minus x and
		// z.
		bool ground = controller.isGrounded;
		
		RaycastHit hit;
		
		Vector3 point1 = new Vector3(transform.position.x - 1, transform.position.y + 1, transform.position.z);
		Vector3 point2 = point1;
		point2.y = point2.y - 1.0f;
		
		Vector3 point3 = new Vector3(transform.position.x + 1, transform.position.y + 1, transform.position.z);
		Vector3 point4 = point3;
		point4.y = point4.y - 1.0f;
		
		Vector3 point5 = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z - 1);
		Vector3 point6 = point5;
		point6.y = point6.y - 1.0f;
		
		Vector3 point7 = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z + 1);
		Vector3 point8 = point7;
		point8.y = point8.y - 1.0f;
		
		if(Physics.Linecast(point1, point2, out hit) || Physics.Linecast(point3, point4, out hit) || Physics.Linecast(point5, point6, out hit) || Physics.Linecast(point7, point8, out hit)){
			ground = true;
		}
		
		
		Debug.DrawLine(point1, point2, Color.red);
		Debug.DrawLine(point3, point4, Color.red);
		Debug.DrawLine(point5, point6, Color.red);
		Debug.DrawLine(point7, point8, Color.red);
		
		if(ground){
			
			moveDirection = new Vector3(0.0f, 0.0f, 0.0f);
		
			
			if(scrInput.getInput(ctrlUp) != 0){
				
				// Up and down each add antiBump, so holding both gives -1.5. With yaw-only turning
				// and moveSpeed 30, one key pushes down at -22.5.
				moveDirection = moveDirection + (new Vector3(0, antiBump, scrInput.getInput(ctrlUp)));
				
			}
			
			if(scrInput.getInput(ctrlDown) != 0){
				
				moveDirection = moveDirection + new Vector3(0, antiBump, -scrInput.getInput(ctrlDown));
				
			}
			
			if(scrInput.getInput(ctrlLeft) != 0){
				
				transform.Rotate(0, -scrInput.getInput(ctrlLeft) * turnSpeed * Time.deltaTime, 0);
				
			}
			
			if(scrInput.getInput(ctrlRight) != 0){
				
				transform.Rotate(0, scrInput.getInput(ctrlRight) * turnSpeed * Time.deltaTime, 0);
				
			}
			
			
			moveDirection = transform.TransformDirection(moveDirection);
		
			// Speed is applied here, once, to the input and to the antiBump push alike.
			moveDirection = moveDirection * moveSpeed;
			
			// jumpSpeed is set after the scaling, so moveSpeed does not multiply it.
			if(jumping){
				moveDirection.y = jumpSpeed;
			}
			
		}
		
		// Letting go of jump while still rising zeroes the upward speed, so a short press makes a
		// lower jump.
		if(!jumping && (moveDirection.y > 0)){
			moveDirection.y = 0;
		}
		
		// Gravity builds up across airborne frames because moveDirection is kept between them.
		if(!ground){
			moveDirection.y -= gravity * Time.deltaTime;
		}
		
		
		controller.Move(moveDirection * Time.deltaTime);
	}
	
	
}
