using UnityEngine;

/* Note that to avoid the weird looking behavior of the wolf,
 * the "idle" animation in Assets/Animation must be reimported as "Generic" type, instead of "Humanoid" type.
 */

[AddComponentMenu("Mixamo/Demo/Root Motion Character")]
public class RootMotionCharacterControlWOLFCustom : MonoBehaviour
{
	//Used in Start()
	public RootMotionComputer computer;
	public CharacterController character;	
	
	public float turningSpeed = 90;
	/// <summary>
	/// 1 drives forward movement and restarts the gait as if W were pressed. 0 cross-fades to
	/// sitidle every frame. Other values leave the wolf to the keys.
	/// </summary>
	public int animControl;

	
	private void Start()
	{
		//Used in Start()
		if (computer == null) computer = GetComponent(typeof(RootMotionComputer)) as RootMotionComputer;
		if (character == null) character = GetComponent(typeof(CharacterController)) as CharacterController;
		
		computer.applyMotion = false;
		computer.isManagedExternally = true;
		// Only forward translation is taken from the animation. Turning comes from A and D.
		computer.computationMode = RootMotionComputationMode.ZTranslation;
		computer.Initialize();
		
		//Playing animation only on separate layers.
		this.animation["idle"].layer = 0;
		this.animation["idle"].wrapMode = WrapMode.Loop;

		this.animation["walk"].layer = 1;
		this.animation["walk"].wrapMode = WrapMode.Loop;
		this.animation["trot"].layer = 1;
		this.animation["trot"].wrapMode = WrapMode.Loop;

		this.animation["barking"].layer = 3;
		this.animation["barking"].wrapMode = WrapMode.Once; //Wolf has different time scale.
		this.animation["eating"].layer = 3;
		this.animation["eating"].wrapMode = WrapMode.Once;
		this.animation["howl"].layer = 3;
		this.animation["howl"].wrapMode = WrapMode.Once;		//Wolf has different time scale.
		// Unlike the other layer 3 actions, sitidle loops and holds until another clip cross-fades
		// in.
		this.animation["sitidle"].layer = 3;
		this.animation["sitidle"].wrapMode = WrapMode.Loop; //back to Mixamo values.
		this.animation["sniff"].layer = 3;
		this.animation["sniff"].wrapMode = WrapMode.Once;

		this.animation.Play("idle");

	}
	
	private void Update()
	{
		float forwardSpeed = 0;
		float runFactor = 0;
		//if A is pressed rotate to left
		if (Input.GetKey(KeyCode.A)) 
		{
			transform.Rotate (Vector3.down *turningSpeed *Time.deltaTime);
		}
 
		//if D is pressed rotate to right
		if (Input.GetKey(KeyCode.D)) 
		{
			transform.Rotate (Vector3.up *turningSpeed *Time.deltaTime);
		}
		
		//The following avoids an artifact where trot keeps being played after space bar is pressed.
		//To do that, if moving forward and not previously running, reset to beginning of animation sequence.
		if (Input.GetKeyDown(KeyCode.W) || animControl == 1) 
		{
			if (animation["walk"].weight == 0f || animation["trot"].weight == 0f)
			{
				animation["walk"].normalizedTime = 0f;
				animation["trot"].normalizedTime = 0f;
			}
		}
		
		// GetKeyDown is true for one frame only, so sustained forward movement comes from
		// animControl being 1.
		if (Input.GetKeyDown(KeyCode.W) || animControl == 1)
		{
			forwardSpeed = 1;
		}
		if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
		{
			runFactor = 1;
		}
		
		// Same blend as the horse: walk without shift, trot with it, idle when not moving.
		animation.Blend("trot", 	forwardSpeed*runFactor,	0.5f);
		animation.Blend("walk", 	forwardSpeed*(1f-runFactor), 0.5f);
		animation.SyncLayer(1);	
			
		// Also we can allow the player to decide to go into some special animation
		// if he plays a keyboard input during the layers 2 or 3.

		if (Input.GetKeyDown(KeyCode.Alpha1)) animation.CrossFade("barking", 0.2f);
		if (Input.GetKeyDown(KeyCode.Alpha2)) animation.CrossFade("eating", 0.2f);
		if (Input.GetKeyDown(KeyCode.Alpha3)) animation.CrossFade("howl", 0.2f);
		if (Input.GetKeyDown(KeyCode.Alpha4) || animControl == 0) animation.CrossFade("sitidle", 0.2f);
		if (Input.GetKeyDown(KeyCode.Alpha5)) 
		{
			animation.CrossFade("sniff", 0.2f);
		}
		
	}
	
	private void LateUpdate()
	{
		computer.ComputeRootMotion();
		// Per-frame local displacement becomes a world velocity. For example, 0.05 units over a
		// 0.02 s frame gives 2.5 units/s. SimpleMove adds gravity.
		character.SimpleMove(transform.TransformDirection(computer.deltaPosition) / Time.deltaTime);
	}
}
