/*
 * Runs the horse-page step of stage five once, and only after the tree test is passed. It stops
 * the background music, asks the web page to show the horse input, shows the corral hint, adds 100
 * points and marks the horse test as passed. Any other entry logs the current state for debugging.
 */
using UnityEngine;

public class Level5HorsePageCollider : MonoBehaviour {

	bool firstTime = true;
	
	// this message is shown when the player reaches the trigger collider
	const string horseString =
		"The corral is straight ahead.!" +
			"\n\nUse your tomahawk to cut the rope and open the gate." +
			"\n\nUse the 'b' key to get your tomahawk and then press the control key to cut the rope.";


	private void OnTriggerEnter( Collider other ) {
		
		if (GameState.TheState().currentGameStage == GameState.GameStage.Five
		    && firstTime == true
		    	&& GameState.TheState().horseStealingStage == GameState.HorseStealingStage.PassedTreeTest) {

			// Cleared before anything else so that a second entry, by any collider, cannot repeat
			// the 100-point bonus.
			firstTime = false;
			BackgroundSound bgSound = TipiEntrance.TheEntrance().GetComponent<BackgroundSound>();
			bgSound.StopBackgroundSound(); 	// turn off the whimsical music

			// put the horse address onto the web browser
			GameController.controller.RunWebFunction ("ShowInputHorsePage", string.Empty, string.Empty, string.Empty);
			
			GameHUD.TheGameHUD().PutFullScreenText(horseString, null);
			GameState.TheState ().score = GameState.TheState ().score + 100;

			GameState.TheState ().horseStealingStage = GameState.HorseStealingStage.PassedHorseTest;
			

		} else {
			print("Couldn't trigger horse collider.");
			print ("GameState.TheState ().currentGameStage = " + GameState.TheState ().currentGameStage);
			print ("GameState.TheState ().horseStealingStage = " + GameState.TheState ().horseStealingStage);
			print ("firstTime = " + firstTime);
		}


	} // end OnTriggerEnter
} // end class
