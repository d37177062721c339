using UnityEngine;

/// <summary>
/// Keyboard-driven horse. The animation supplies root motion, and LateUpdate turns it into
/// CharacterController movement.
/// </summary>
public class RootMotionCharacterControlOyateHorse : MonoBehaviour
{
	public bool respondsToInput;
	
	//Used in Start()
	public RootMotionComputer computer;
	public CharacterController character;	
	
	public float turningSpeed = 90; //Wolf used 90 degrees
	
	
	private void Start()
	{
		//Used in Start()
		if (computer == null) computer = GetComponent(typeof(RootMotionComputer)) as RootMotionComputer;
		if (character == null) character = GetComponent(typeof(CharacterController)) as CharacterController;
		
		// The computer only measures motion. It is applied here through the controller.
		computer.applyMotion = false;
		computer.isManagedExternally = true;
		computer.computationMode = RootMotionComputationMode.XZTranslation;	//Wolf used ZTRanslation
		computer.Initialize();
		
		//Playing animation only on separate layers.
		//Note that the speed of "gallop" is set to a high number ("gallop" is 2.5x speed).
		//Also note that unlike the Wolf, walk and gallop got the same level in Oyate.
		this.animation["idle"].layer = 0;
		this.animation["idle"].wrapMode = WrapMode.Loop;	//back to Mixamo values.
				
		this.animation["walk"].layer = 1;
		this.animation["walk"].wrapMode = WrapMode.Loop;	//back to Mixamo values.

		// Walk and gallop share layer 1, so the blend weights in Update cross-fade between them
		// over idle on layer 0.
		this.animation["gallop"].layer = 1;
		this.animation["gallop"].wrapMode = WrapMode.Loop;
		this.animation["gallop"].speed = 2.5f;

		// Layer 3 one-shot actions override locomotion while they play and then end on their own.
		this.animation["grazing"].layer = 3;
		this.animation["grazing"].wrapMode = WrapMode.Once;

		this.animation["kick"].layer = 3;
		this.animation["kick"].wrapMode = WrapMode.Once;

		this.animation["rearing"].layer = 3;
		this.animation["rearing"].wrapMode = WrapMode.Once; //Oyate needed time

		this.animation["jump"].layer = 3;
		this.animation["jump"].wrapMode = WrapMode.Once; //Oyate needed time

		this.animation["bucking"].layer = 3;
		this.animation["bucking"].wrapMode = WrapMode.Once;

		this.animation.Play("idle");

	}
	
	private void Update()
	{
		float forwardSpeed = 0;
		float runFactor = 0;
		
		// With input off the horse keeps its current animation, and LateUpdate still moves it by
		// any root motion.
		if (!respondsToInput) {return;}		//Only do inputs if enabled (riding horse).
		
		//if left arrow is pressed rotate to left
		if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) 
		{
			transform.Rotate (Vector3.down *turningSpeed *Time.deltaTime);
		}
 
		//if right arrow is pressed also rotate to right
		if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) 
		{
			transform.Rotate (Vector3.up *turningSpeed *Time.deltaTime);
		}
		
		//The following avoids an artifact where gallop keeps being played after space bar is pressed.
		//To do that, if moving forward and not previously running, reset to beginning of animation sequence.
		if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow)) 
		{
			// Restarts both cycles when either has no weight, so a fresh press starts the gait
			// from its first frame.
			if (animation["walk"].weight == 0f || animation["gallop"].weight == 0f)
			{
				animation["walk"].normalizedTime = 0f;
				animation["gallop"].normalizedTime = 0f;
			}
		}
		
		if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))	//W key or up arrow key pressed.
		{
			forwardSpeed = 1;
		}
		if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) //Left or right shift.
		{
			runFactor = 1;
		}
		
		// Forward without shift gives walk 1 and gallop 0. With shift it gives gallop 1 and walk
		// 0. Without forward both are 0, leaving idle. Shift alone does nothing.
		animation.Blend("gallop", 	forwardSpeed*runFactor,	0.5f);
		animation.Blend("walk", 	forwardSpeed*(1f-runFactor), 0.5f);
		// Keeps walk and gallop phase-locked so the blend does not mix mismatched strides.
		animation.SyncLayer(1);	
			
		// Also we can allow the player to decide to go into some special animation
		// if he plays a keyboard input during the layers 2 or 3.
			
		if (Input.GetKeyDown(KeyCode.Alpha1)) animation.CrossFade("grazing", 0.2f);
		if (Input.GetKeyDown(KeyCode.Alpha2)) animation.CrossFade("kick", 0.2f);
		if (Input.GetKeyDown(KeyCode.Alpha3)) animation.CrossFade("rearing", 0.2f);
		if (Input.GetKeyDown(KeyCode.Alpha4)) animation.CrossFade("jump", 0.2f);
		if (Input.GetKeyDown(KeyCode.Alpha5)) animation.CrossFade("bucking", 0.2f);
		
	}
	
	private void LateUpdate()
	{
		computer.ComputeRootMotion();
		
		//In Oyate, there's an angle error when riding on horse (both RootMotionRotation and RootMotionXZTranslation).
		
		character.SimpleMove(transform.TransformDirection(computer.deltaPosition) / Time.deltaTime);
	}
}
