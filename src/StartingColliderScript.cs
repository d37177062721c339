/*
 * Entering the trigger marks the instruction pages seen, but only while showInstructionPage is
 * set.
 */
using UnityEngine;

public class StartingColliderScript : MonoBehaviour {
	
	public StartingColliderScript() {
	}
	
	private static bool showInstructionPage = false;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	

	void OnTriggerEnter (Collider other) {
		if (showInstructionPage) {
			// Only the first entry in stage One shows the pages and adds 100 points; later entries
			// only set the flag.
			if (!GameState.TheState().seenInstructionPage && GameState.TheState().currentGameStage == GameState.GameStage.One) {
				GameController.controller.RunWebFunction("ShowInstructionPages");
				GameState.TheState().seenInstructionPage = true;
				GameState.TheState().score += 100;
			} else {
				GameState.TheState().seenInstructionPage = true;
			}
		}
		
	}
	

}
