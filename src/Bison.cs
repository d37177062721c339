/*
 * Makes each bison a target. An arrow hit plays the death sound and animation once and adds to the
 * kill count shared in GameState. When the count reaches five, WipedOutAllBuffalo runs after 2.5 s
 * to show the success text, mark the hunt done and move the player to the return marker.
 */
using UnityEngine;

public class Bison : MonoBehaviour {
  private const int totalNumberOfBuffalo = 5;
	static float finishDelay = 2.5f; // Seconds
	bool deadBuffalo = false;
	GameState gameState;
  public AudioClip deathSound;
  string killedBuffaloText = 
    "Congratulations. You have killed all of the buffalo!\n\n" + 
    "Time to return to the tipi with the buffalo meat!";
	
	void Start () {
		gameState = GameState.TheState();
		bool didStart = animation.Play("Idle");
		if (!didStart)
		{
		  print("Couldn't play idle animation in Bison script");
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		print("OnCollisionEnter called");
    if (collision.gameObject.tag == "arrow")
    {
      if (!deadBuffalo)
      {
      KillBuffalo();
      }
      // The arrow is destroyed on every hit, even when the bison is already dead.
      Destroy (collision.gameObject);
    }
	}
	
	void KillBuffalo() {
    
		audio.Play();
    if (deathSound)
    {
      audio.PlayOneShot(deathSound);
    }
    animation.Play("Cartoon Death");
	  deadBuffalo = true;
	  gameState.numberOfBuffaloKilled++;
	  // For example, the fifth kill takes the count from 4 to 5, meeting totalNumberOfBuffalo.
	  // Invoke looks up WipedOutAllBuffalo by name.
	  if (gameState.numberOfBuffaloKilled >= totalNumberOfBuffalo)
	  {
	    Invoke("WipedOutAllBuffalo", finishDelay);
	  }
	}
	
	void WipedOutAllBuffalo()
	{
	  // Move back to tipi and go back inside (call TipiEntrance Level3GoBack)
	  TipiEntrance tipiEntrance = 
	    GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>();
    // Move the player back to the tipi entrance
    GameObject buffaloLeft = GameObject.Find("Buffalo FP Return Position");
    GameObject player = GameObject.FindGameObjectWithTag("Player");
	  GameHUD.TheGameHUD().PutFullScreenText(killedBuffaloText);
	  tipiEntrance.Level3GoBack();
	  gameState.SetTaskCompleted("bison-hunt");
	  gameState.buffaloHuntStage = GameState.BuffaloHuntStage.KilledAllBuffalo;
	  player.transform.position = buffaloLeft.transform.position;
	  player.transform.rotation = buffaloLeft.transform.rotation;
	}
}
