/*
 * Sends the player back to the start of the pits when they enter this trigger.
 */
using UnityEngine;
using System.Collections;

public class FallInPit : MonoBehaviour {

    private GameHUD hud;
    private GameObject beginPitsMarker;
    private GameObject player;

    string pitText = "Whoops! You have fallen in a pit!\n\nYou lose one life and you have to go back  and start again.";

    // Use this for initialization
    void Start()
    {
        hud = GameHUD.TheGameHUD();
        beginPitsMarker = GameObject.Find("BeginPitsMarker");
        player = GameObject.FindGameObjectWithTag("Player");
    }
   
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag != "Player") return;
        // The reset is passed to PutFullScreenText as a callback, so the move to BeginPitsMarker
        // and the lost life happen when the HUD runs it, not on entry. Only colliders tagged
        // "Player" count.
        hud.PutFullScreenText(pitText, 
            () => {
                    player.transform.position = beginPitsMarker.transform.position;
                    player.transform.rotation = beginPitsMarker.transform.rotation;
                    GameState.TheState().DecrementLives();
                   });
    }

    IEnumerator GoToPitsMarker()
    {
        yield return new WaitForSeconds(1);
        player.transform.position = beginPitsMarker.transform.position;
        player.transform.rotation = beginPitsMarker.transform.rotation;
    }
}
