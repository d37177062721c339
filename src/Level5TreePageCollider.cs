/*
 * On the first trigger entry in stage five after the player has left the tipi, stops the entrance
 * music, asks the web page for the tree input, adds 100 points and moves to the tree-test stage,
 * which the horse collider waits for.
 */
using UnityEngine;

public class Level5TreePageCollider : MonoBehaviour {

	
	bool firstTime = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void OnTriggerEnter( Collider other ) {
		
		if (GameState.TheState().currentGameStage == GameState.GameStage.Five
		    && firstTime == true
		    && GameState.TheState().horseStealingStage == GameState.HorseStealingStage.LeftTipi) {
			
			firstTime = false;
			GameObject entrance = GameObject.Find ("Entrance Trigger");
			BackgroundSound bgSound = entrance.GetComponent<BackgroundSound>();
			bgSound.StopBackgroundSound(); 	// turn off the whimsical music
			
			GameController.controller.RunWebFunction ("ShowInputTreePage", string.Empty, string.Empty, string.Empty);
			GameState.TheState ().score = GameState.TheState ().score + 100;
			GameState.TheState ().horseStealingStage = GameState.HorseStealingStage.PassedTreeTest;
		}
		
		
	} // end OnTriggerEnter
}
