/*
 * Saves and restores the first-person position through the shared JSON game data, registering its
 * delegates on wake and removing them on destroy.
 */
using UnityEngine;

public class SaveFirstPersonControllerState : MonoBehaviour {
	
	public SaveFirstPersonControllerState() {
	}
	
	void Awake() {
		GameObject gameState = GameObject.FindWithTag("GameState");
		if (gameState != null) {
			gameState.GetComponent<JSONGameData>().GameData.AddSaverDelegate(new JSONData.Saver(SaveState));
			gameState.GetComponent<JSONGameData>().GameData.AddRestorerDelegate(new JSONData.Restorer(RestoreState));
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	void OnDestroy() {
		var gameState = GameObject.FindWithTag("GameState");
		if (gameState != null) {
			// New delegate instances still remove the registered ones, since C# delegates compare
			// equal by target and method.
			gameState.GetComponent<JSONGameData>().GameData.RemoveSaverDelegate(new JSONData.Saver(SaveState));
			gameState.GetComponent<JSONGameData>().GameData.RemoveRestorerDelegate(new JSONData.Restorer(RestoreState));
		}
	}
	
	void SaveState(JSONData g) {
		g["FirstPersonController"]["position"].SetVector3(transform.position);
	}
	
	void RestoreState(JSONData g) {
		// A save without this key leaves the current position.
		if (g.HasKey("FirstPersonController")) {
			transform.position = g["FirstPersonController"]["position"].GetVector3();
		}
	}
}
