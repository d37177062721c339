using UnityEngine;

/// <summary>
/// Keyboard walking for the first-person player, beside its CharacterMotor: the "Vertical" axis
/// moves along the player's forward (shift held multiplies it by runFactor), the "Horizontal" axis
/// turns the player about its up axis at turningSpeed degrees per second, and "Jump" jumps.
/// </summary>
public class FPSKeyboardController : MonoBehaviour {

	public float turningSpeed = 90;
	public float runFactor = 2;

	private CharacterMotor motor;

	void Awake () {
		motor = GetComponent<CharacterMotor>();
	}

	void Update () {
		transform.Rotate(Vector3.up * (Input.GetAxis("Horizontal") * turningSpeed * Time.deltaTime));
		bool running = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
		motor.inputMoveDirection = transform.forward * (Input.GetAxis("Vertical") * (running ? runFactor : 1f));
		motor.inputJump = Input.GetButton("Jump");
	}
}
