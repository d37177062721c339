/*
 * When the player leaves the gate trigger, the gate turns solid. The player's slope limit, jump
 * heights and sliding speed are saved and replaced with pit values, and RestorePlayerSettings
 * writes the saved values back.
 */
using UnityEngine;

public class PitGateEntrance : MonoBehaviour {
	
	private GameObject player;
	private CharacterController playerController;
	private CharacterMotor playerMotor;
	
	
	private float slopeLimit;
	private float baseHeight;
	private float extraHeight;
	private float slidingSpeed;
	
	
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		playerController = player.GetComponent<CharacterController>();
		playerMotor = player.GetComponent<CharacterMotor>();
	}
	

	void OnTriggerExit (Collider other) {
		// A solid collider sends no more trigger events, so the values are saved only once.
		collider.isTrigger = false;
		slopeLimit = playerController.slopeLimit;
		playerController.slopeLimit = 7;
		
		baseHeight = playerMotor.jumping.baseHeight;
		playerMotor.jumping.baseHeight = 4f;
		
		extraHeight = playerMotor.jumping.extraHeight;
		playerMotor.jumping.extraHeight = 4f;
		
		slidingSpeed = playerMotor.sliding.slidingSpeed;
		playerMotor.sliding.slidingSpeed = 20;	
		player.GetComponent<ConstrainToPath>().SetCurrentPath("null");
	}
	
	/// <summary>
	/// Before the gate has been exited, the saved fields are still zero, and zeros would be
	/// written.
	/// </summary>
	public void RestorePlayerSettings() {
		playerController.slopeLimit = slopeLimit;
		playerMotor.jumping.baseHeight = baseHeight;
		playerMotor.jumping.extraHeight = extraHeight;
		playerMotor.sliding.slidingSpeed = slidingSpeed;
	}
}
