/*
 * Drives a CharacterController sideways from horizontal input, jumps from vertical input when
 * grounded, and applies gravity each frame. Physics contacts push non-kinematic rigidbodies, while
 * triggers change the static Life and Score of TimeShiftingScript shown by the labels.
 */
using UnityEngine;

public class CharacterMoveController : MonoBehaviour {
	public static int mouvement;
	public float speed = 6.0f;
	public float jumpSpeed = 8.0f;
	public float gravity = 20.0f;
	private Vector3 moveDirection = Vector3.zero;
	private float vSpeed;
	public static CharacterController controller; 
	private int isdying;
	public float pushPower = 2.0f;
	public float weight = 6.0f;
	
	private int saut2;
	private float sautready;
	
	public static int rotate = 1;
	
	void Start(){}
	
	void Update(){
	   if (!controller) controller = GetComponent<CharacterController>();
		
	    // rotate scales the horizontal direction; setting it to -1 swaps left and right.
	    moveDirection = transform.right * Input.GetAxis("Horizontal") * speed * rotate;

        if(controller.isGrounded) {
			// Resetting to zero while grounded keeps gravity from building up.
			vSpeed = 0;
            if(Input.GetAxis("Vertical") > 0) vSpeed = jumpSpeed;
		}
		// With the defaults, a jump at 8 reaches zero after 8/20 = 0.4 seconds.
		vSpeed -= gravity * Time.deltaTime;
		moveDirection.y = vSpeed;
		// Skips moving while TimeShiftingScript has disabled the controller during a rewind.
		if (gameObject.GetComponent<CharacterController>().enabled)
		{
			controller.Move(moveDirection * Time.deltaTime);
		}
			
	}

	void OnControllerColliderHit (ControllerColliderHit hit){
		if (hit.gameObject.name == "mouvant"){
			hit.collider.attachedRigidbody.isKinematic = false;
		}
		Rigidbody body = hit.collider.attachedRigidbody;
		Vector3 force;
		
		if (body == null || body.isKinematic)
			return;		
		
		// A mostly downward hit presses with (0, -0.5, 0) * 10 * weight, so (0, -30, 0) at weight
		// 6.
		if (hit.moveDirection.y < -0.3f) 
			force = new Vector3(0, -0.5f, 0) * 10 * weight;
		else
			force = hit.controller.velocity * pushPower;
			
		body.AddForceAtPosition (force, hit.point);
	}
	
	void OnTriggerStay(Collider other) {
		// OnTriggerStay runs every physics step, so Life drops by one per step while overlapping.
		if (other.gameObject.name == "Obstacle") TimeShiftingScript.Life--;
		if (other.gameObject.name == "Bonus") {other.gameObject.SetActive(false); TimeShiftingScript.Score+=10;}
	}
	
	void OnGUI () {
		if (GUI.Button(new Rect (10, 10, 150, 30), "recharger scene"))
		{
			Application.LoadLevel (0);
		}
		GUI.Label (new Rect (10, 50, 100, 20), "Life ="+TimeShiftingScript.Life);
		GUI.Label (new Rect (10, 70, 100, 20), "Score ="+TimeShiftingScript.Score);
		GUI.Label (new Rect (170, 10, 150, 20), "Time Usable ="+TimeShiftingScript.TimeUsable);
		GUI.Label (new Rect (170, 30, 150, 20), "Time Used ="+TimeShiftingScript.TimeUsed);
		
	}

}
