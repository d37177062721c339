/*
 * Shows a pit message when something enters this trigger, then hands the HUD a callback. The
 * callback messages the web player, adds 100 to the score and, one second later, moves the player
 * to BeginPitsMarker.
 */
using UnityEngine;
using System.Collections;

public class FirstPitEntrance : MonoBehaviour {

    private GameHUD hud;
    private GameObject beginPitsMarker;
    private GameObject player;

    string pitText = "Whoops! You have fallen in a pit!";

    // Use this for initialization
    void Start()
    {
        hud = GameHUD.TheGameHUD();
        beginPitsMarker = GameObject.Find("BeginPitsMarker");
        player = GameObject.FindGameObjectWithTag("Player");

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        hud.PutFullScreenText(pitText,
            () => {
                TipiEntrance.TheEntrance().ReturnToWebPlayerWithMessage("GoToPitsPage");
                StartCoroutine(GoToPitsMarker());
                GameState.TheState().score += 100;
                });
    }

    IEnumerator GoToPitsMarker()
    {
        yield return new WaitForSeconds(1);
        // "null" matches no path name, so ConstrainToPath deactivates the current path and stops
        // checking distance.
        player.GetComponent<ConstrainToPath>().SetCurrentPath("null");
        player.transform.position = beginPitsMarker.transform.position;
        player.transform.rotation = beginPitsMarker.transform.rotation;
    }
}
