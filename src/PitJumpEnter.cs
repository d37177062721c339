/*
 * When the entering body is airborne, the parent pit collider turns solid and the stage becomes
 * PastEntryGate; grounded entries change nothing.
 */
using UnityEngine;

public class PitJumpEnter : MonoBehaviour {
	
	private GameObject pitCollider;
	// Use this for initialization
	void Start () {
		pitCollider = transform.parent.gameObject;
	}
	

	void OnTriggerEnter (Collider other) {
		if (!other.gameObject.GetComponent<CharacterController>().isGrounded) {
			pitCollider.collider.isTrigger = false;
			GameState.TheState().pitJumpingStage = GameState.PitJumpingStage.PastEntryGate;
		}
	}
}
