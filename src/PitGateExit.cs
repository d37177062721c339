/*
 * Ends the pit stage when the player leaves this trigger. It restores the movement values changed
 * at the pit gate, asks the web page to play the settlers movie, awards 200 points and marks all
 * pits passed. One second later it moves the player to the return marker, shows the closing text
 * and reports the task complete.
 */
using UnityEngine;
using System.Collections;

public class PitGateExit : MonoBehaviour {
	
	public static string FinishPitText = "You escaped from the pits!\n\nNow hurry back on the path ahead before the settlers change their mind!";
	
	private GameObject player;
	private GameHUD hud;
	private GameObject finishMarker;
	private TipiEntrance entrance;
	
	
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		hud = GameHUD.TheGameHUD();
		finishMarker = GameObject.Find("PitReturnMarker");
		entrance = GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>();
	}
	
	void OnTriggerExit (Collider other) {
		// Making the collider solid keeps this exit from firing again.
		collider.isTrigger = false;
		GameObject.Find("PitGateCollider").GetComponent<PitGateEntrance>().RestorePlayerSettings();
		entrance.ReturnToWebPlayerWithMessage("PlaySettlersMovie", string.Empty, string.Empty, string.Empty);
		StartCoroutine(DelayedGoToReturnPath());
		GameState.TheState().score += 200;
		GameState.TheState().pitJumpingStage = GameState.PitJumpingStage.PastAllPits;
	}
	
	IEnumerator DelayedGoToReturnPath() {
		// The player is moved only after this one-second wait.
		yield return new WaitForSeconds(1f);
		GoToReturnPath();
	}
	
	void GoToReturnPath() {
		var entrance = GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>();
		entrance.Level2GoBack();
		hud.PutFullScreenText(FinishPitText);
		player.transform.position = finishMarker.transform.position;
		player.transform.rotation = finishMarker.transform.rotation;
		GameState.TheState().SetTaskCompleted("pit-jumping-scenario");
		GameState.TheState().SendGameStateUpdateMessage();
	}
	
	
}
