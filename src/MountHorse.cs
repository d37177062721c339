using UnityEngine;

public class MountHorse : MonoBehaviour {

	// message when you mount the horse for the first time
	const string horseText = "You are on the horse!" +
		"\n\nRide back to the camp as fast as you can!";

	// Use this for initialization
	void Start () {
		// The horse's listener stays off until mounting, so only the player's listener hears at
		// the start.
		transform.root.gameObject.GetComponentInChildren<AudioListener> ().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// mounting the horse transitions to horse riding
	private void OnTriggerEnter( Collider other ) {
		// Anything without the Player tag is ignored.
		if (other.tag == "Player") {
		// Looked up before SwitchToHorse deactivates the player.
		TipiEntrance entrance = GameObject.Find ("Entrance Trigger").GetComponent<TipiEntrance> ();
		SwitchToHorse ();
		GameHUD.TheGameHUD().PutFullScreenText(horseText, null);
		GameState.TheState().SetTaskCompleted("horse-stealing-scenario");
		GameState.TheState ().horseStealingStage = GameState.HorseStealingStage.OnHorse;
		// Runs after the stage becomes OnHorse so the entrance sees the mounted state.
		entrance.Level5GoBack();
		}
	}

	// this goes to the horse view
	public void SwitchToHorse() {
		((Camera)GameObject.Find("Horse Camera").GetComponent(typeof(Camera))).enabled = true;
		((Camera)GameObject.Find ("Main Camera").GetComponent (typeof(Camera))).enabled = false;
		

		// disable the player
		GameObject.FindWithTag ("Player").SetActive (false);

		// Input goes to the horse only from here on, after the player object is disabled.
		transform.root.gameObject.GetComponentInChildren<RootMotionCharacterControlOyateHorse> ().respondsToInput = true;

		// re-enable the sound listener
		transform.root.gameObject.GetComponentInChildren<AudioListener> ().enabled = true;

		// The path name must match an existing path for the ride back.
		transform.root.gameObject.GetComponentInChildren<ConstrainToPath>().SetCurrentPath ("Return Path From Horse Corral");
	}


}
