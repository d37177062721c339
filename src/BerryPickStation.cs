/*
 * Runs the berry-picking station as a small dialog state machine. Entering the trigger shows the
 * basket, and Update acts only while the basket renders. It pins the player to the pick position,
 * asks how many berries to pick, lets PickBerries animate them and waits finishDelay seconds. It
 * then closes the task, wakes the bear and sends the player back. ResetBerryPickStation rewinds to
 * the opening question.
 */
using UnityEngine;

public class BerryPickStation : MonoBehaviour {

  public Transform basket;
  public GameHUD gameHUD;
  public Texture basketCounterImage;
  public AudioClip rightBerrySound;
  public GameObject bearCollider;

  private MovePlayer movePlayer;
  private GameObject player;
  public string correctBunchID = "purple_coneberry";
  float finishDelay = 1.5f; // Seconds
  GameObject berry_pick_position;
  
  /// <summary>
  /// The states run in order: getBerryCount, waitingForReply, picking, finishPickingDelay, done,
  /// finished. The two waiting states do nothing in Update.
  /// </summary>
  enum BerryDialogState { getBerryCount, picking, waitingForReply, 
    finishPickingDelay, done, finished };

  // People need to know how many berries to pick:
  string berryHintText = "Remember, you are going to pick 1,386 berries.\n" + 
    "The berries go into 9 baskets.\n" + 
    "That is 1,386 divided by 9 for one basket.";
    
  string berryIntroText = "Welcome to the berry patch!\n\n" + 
    "You are going to pick 1,386 berries!\n" + 
    "The berries go into 9 baskets.\n" + 
    "How many berries are in each basket?";
    
    
  string finishedBerryPickingText = 
    "Excellent! You have picked the berries that the family need.\n" +
    "Let's head back to the Tipi!\n\n" +
    "Just follow the path ahead.";
  
  BerryDialogState berryDialogState;
  
	// Use this for initialization
	void Start () {
    player = GameObject.FindGameObjectWithTag("Player");
    movePlayer = player.GetComponent<MovePlayer>();
    gameHUD = GameHUD.TheGameHUD();
    berry_pick_position = GameObject.Find("Berry Pick FP Position");

	}

  public void ResetBerryPickStation()
  {
    berryDialogState = BerryDialogState.getBerryCount;
    basket.GetComponent<PickBerries>().ResetPickBerries();
  }

	// Update is called once per frame
	void Update () {
    TipiEntrance tipiEntrance = 
      GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>();
    int count = 0;
    if ((basket == null) || (basket.renderer.enabled == false))
    {
      return;
    }
    // Runs every frame while the basket shows: it turns off player control and copies the marker's
    // position and rotation.
    FixPlayerPosition();
    switch (berryDialogState)
    {
      case BerryDialogState.getBerryCount:
        gameHUD.PutFullScreenText(berryIntroText);
        gameHUD.SetPromptText("How many berries do you want to pick?");
        gameHUD.SetUpperPromptText("Press the '?' key for help.");
        gameHUD.SetHelpText(berryHintText);
        // The state is set before the request, so later frames fall into the waiting state instead
        // of asking again.
        berryDialogState = BerryDialogState.waitingForReply;
        gameHUD.RequestReply( (string reply) =>
        {
          // The callback's return value tells the HUD whether the reply was accepted. Any integer
          // TryParse accepts, zero or negative included, goes to PickBerriesWithCount, and the
          // counter shows each value the picker reports.
          bool gotReply = System.Int32.TryParse(reply, out count);
          if (gotReply)
          {
            GameState.TheState().numberOfBerriesPicked = count;
            gameHUD.SetPromptText("OK! Let's pick some berries!");
            PickBerries picker = basket.GetComponent<PickBerries>();
            picker.PickBerriesWithCount(count, (int i) => { gameHUD.SetCounterValue(i); } );
            berryDialogState = BerryDialogState.picking;
            gameHUD.ShowCounter(basketCounterImage, 0);
          }
          return gotReply;
        });
        break;
      case BerryDialogState.waitingForReply:
        break;
      case BerryDialogState.picking:
        if (basket.GetComponent<PickBerries>().Finished())
        {
          berryDialogState = BerryDialogState.finishPickingDelay;
          // Invoke finds DonePicking by name, so renaming that method leaves the dialog stuck in
          // finishPickingDelay.
          Invoke("DonePicking", finishDelay);
        }
        break;
      case BerryDialogState.finishPickingDelay:
        break;
      // This state runs once. It restores the HUD, sends the player to the return marker, records
      // the task, wakes the bear if one is linked, hides the basket and berries and gives control
      // back.
      case BerryDialogState.done:
        // Reset the prompt text back to default
        gameHUD.RestoreDefaultPromptText();
        gameHUD.RestoreDefaultUpperPrompt();
        gameHUD.PutFullScreenText(finishedBerryPickingText);
        tipiEntrance.Level4GoBack();
        movePlayer.MovePlayerToMarker("Level4ReturnMarker", true);
        // This next message will start enemies or some other task:
        GameState.TheState().SetTaskCompleted("berry-picking-scenario");
        GameState.TheState().berryPickingStage = GameState.BerryPickingStage.PickedBerries;
        if (bearCollider != null)
        {
          bearCollider.SendMessage("WakeUp");
        }
        berryDialogState = BerryDialogState.finished;
        basket.renderer.enabled = false;
        basket.GetComponent<PickBerries>().MakeBerriesInvisible();
        player.GetComponent<CharacterMotor>().canControl = true;

        break;
      case BerryDialogState.finished:
        break;

      
    }
	}
  
    void DonePicking()
  {
    berryDialogState = BerryDialogState.done;
  }
  void OnTriggerEnter(Collider collider)
  {
    GameState state = GameState.TheState();
    // The basket appears only for the player and only before the berry task is recorded as
    // completed; in every other case the reason is printed.
    if ((basket != null) && (collider.gameObject.tag == "Player")
      && !state.GetTaskCompleted("berry-picking-scenario"))
    {
      basket.renderer.enabled = true;
      
    }
    else
    {
      print("Not enabling basket; basket is " + 
        ((basket == null) ? "null" : "not null") + 
        "; collider tag = " + collider.gameObject.tag +
        "; berry picking completed = " + state.GetTaskCompleted("berry-picking-scenario")
      );
    }
  }
  void OnTriggerExit(Collider collider)
  {
    // Leaving hides the basket only for the player, but help text is restored for any collider.
    if ((basket != null) && (collider.gameObject.tag == "Player"))
    {
      basket.renderer.enabled = false;
    }
    GameHUD.TheGameHUD().RestoreDefaultHelpText();
  }
  
  private void FixPlayerPosition()
  {
      player.GetComponent<CharacterMotor>().canControl = false;
      player.transform.position = berry_pick_position.transform.position;
      player.transform.rotation = berry_pick_position.transform.rotation;
  }
}
