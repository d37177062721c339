/*
 * Shows the bear warning once, on the first trigger or collision entry. It hands the HUD a
 * callback that wakes the bear rather than waking it directly.
 */
using UnityEngine;

public class Level4BearTrigger : MonoBehaviour {

	public GameObject bear;
	bool firstTime = true;

	private string bearWarningText = "Look out! An angry bear is heading this way!" +
		"\n\nYou can use your lance to chase it away. Just use 'b' to get your items and pick the lance." +
			"\nThen press the control key to throw it." +
				"\n\nDon't try to use your knife, it's not big enough to stop a bear!";

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other) {
		if (firstTime) {
			GameHUD.TheGameHUD().PutFullScreenText(bearWarningText, () => {
				bear.GetComponent<BearLevel4>().WakeUp();
			});
			firstTime = false;
		}
	}

	void OnCollisionEnter(Collision collision) {
		print ("Saw a collision in Level4BearTrigger!");
		if (firstTime) {
			print ("Putting up HUD text.");
			GameHUD.TheGameHUD().PutFullScreenText(bearWarningText, () => {
				bear.GetComponent<BearLevel4>().WakeUp();
			});
			firstTime = false;
		}
	}

	/// <summary>
	/// Re-enables this object's collider and its first child's collider so entries are detected
	/// again. firstTime still blocks a second warning.
	/// </summary>
	public void WakeUp() {
		collider.enabled = true;
		transform.GetChild(0).collider.enabled = true;
	}

}
