// Stand-in for Standard Assets' CharacterMotor (first-person motor); not the real package. Turns
// inputMoveDirection and inputJump into a velocity and moves the sibling CharacterController.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
	// Off: input is ignored (gravity still applies).
	public bool canControl = true;
	// World-space move wish; its length scales the speed (1 = movement.maxForwardSpeed).
	public Vector3 inputMoveDirection = Vector3.zero;
	// Jump wish, acted on when grounded.
	public bool inputJump;

	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public CharacterMotorJumping jumping = new CharacterMotorJumping();
	public CharacterMotorSliding sliding = new CharacterMotorSliding();

	CharacterController controller;

	void Update()
	{
		if (!enabled) return;
		if (controller == null) controller = GetComponent<CharacterController>();
		if (controller == null) return;

		Vector3 v = movement.velocity;
		Vector3 horizontal = canControl ? inputMoveDirection * movement.maxForwardSpeed : Vector3.zero;
		float vertical = v.y;
		bool grounded = controller.isGrounded;
		if (grounded && vertical < 0f) vertical = 0f;
		if (grounded && canControl && jumping.enabled && inputJump)
			vertical = (float)System.Math.Sqrt(2f * movement.gravity * jumping.baseHeight);
		vertical = System.Math.Max(vertical - movement.gravity * Time.deltaTime, -movement.maxFallSpeed);

		movement.velocity = new Vector3(horizontal.x, vertical, horizontal.z);
		controller.Move(movement.velocity * Time.deltaTime);
	}
}

[System.Serializable]
public class CharacterMotorMovement
{
	public float maxForwardSpeed = 10f;
	public float gravity = 20f;
	public float maxFallSpeed = 20f;
	// The velocity of the last Update.
	public Vector3 velocity = Vector3.zero;
}

[System.Serializable]
public class CharacterMotorJumping
{
	public bool enabled = true;
	// Height reached by a jump.
	public float baseHeight = 1f;
	// Kept for callers (the real motor adds it while the jump button is held); not used here.
	public float extraHeight = 4.1f;
}

[System.Serializable]
public class CharacterMotorSliding
{
	// Kept for callers (the real motor slides down steep slopes at this speed); not used here.
	public float slidingSpeed = 15f;
}
