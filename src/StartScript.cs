/*
 * Prints the available resolutions, then sets a 1024x700 window at start. On the first trigger
 * contact during stage One it starts the path to the tipis. ShowInitialText shows the movement
 * instructions.
 */
using UnityEngine;

public class StartScript : MonoBehaviour {
	
	private bool starting = true;
	
	private string startText = "Follow the path to the Tipis.\n" +
				"You will see a sign over the one you seek." +
	                "\n\nUse the arrow keys to move.\n" +
			"Hold down the shift key at the same time to run." +
			"\n\nYou can also use w/a/s/d keys to move." +
			"\n(w = forward, s = backward, a = turn left, d = turn right)" +
			"\n\nPress return or enter or click the 'OK' button to continue.";
	
	
	// Use this for initialization
	void Start () {
		var resolutions = Screen.resolutions;
		
		foreach(Resolution res in resolutions) {
			print (res.width+"x"+res.height);
		}
		
		Screen.SetResolution(1024, 700, false);
	}
	
	void OnTriggerStay (Collider other) {
		if (starting && GameState.TheState().currentGameStage == GameState.GameStage.One) {
			print ("StartHere saw collision");
			// Clearing the flag makes this run once, since OnTriggerStay fires every physics step
			// while the collider stays inside.
			starting = false;
			GameController.controller.RunWhenPageLoaded("SendUserInformation");
			GameObject.FindWithTag("Player").GetComponent<ConstrainToPath>().SetCurrentPath("Start Path To Tipi");
		}
	}
	
	public void ShowInitialText() {
		GameHUD.TheGameHUD().PutFullScreenText(startText);
	}
}
