/*
 * Runs the herb-picking dialog. Entering the trigger shows the basket and a hint; the player then
 * clicks a bunch and types how many herbs to pick, and the basket's PickFlowers counts them.
 * Update drives a state machine only while the basket is visible, and locks the player at a fixed
 * viewpoint each frame. ClickedOnBunch and the HUD reply callbacks change the state. The done
 * state hands control back, records the finished stage in GameState and hides the basket, which
 * stops Update.
 */
using UnityEngine;
using System;

public class FlowerPickStation : MonoBehaviour {

    public Transform basket = null;
    /// <summary>
    /// Replaced in Start with the HUD singleton, so a value set in the inspector is not kept.
    /// </summary>
    public GameHUD gameHUD = null;
    public Texture basketCounterImage = null;
    public AudioClip rightFlowerSound = null;
    public AudioClip wrongFlowerSound = null;

    /// <summary>
    /// Set on trigger entry; FixPlayerPosition needs it once the basket is visible.
    /// </summary>
    private GameObject player = null;
    private float finishedPickingTime = 0;
    private FlowerDialogState flowerDialogState = FlowerDialogState.initial;
    
    /// <summary>
    /// Flow: initial or wrongChoice until a bunch is clicked. getFlowerCount asks for a number, and
    /// getFlowerCountInRange asks again after a number of 100 or more. picking waits for
    /// PickFlowers, finishedPickingDelay waits finishDelay, done wraps up once, and finished idles.
    /// </summary>
    enum FlowerDialogState { initial, wrongChoice, getFlowerCount, getFlowerCountInRange, picking, waitingForReply, finishedPickingDelay, done, finished }

    public string correctBunchID = "purple_coneflower";
    public float finishDelay = 1.0f;

    private string welcomeText = "Welcome! You have found some herbs to pick\n";
    private string welcomeTextLakota = "Taŋyáŋ yahí! Pȟežúta k’uŋ iyéyaye.\n";
    /// <summary>
    /// The format arguments are the sick-people count and the herbs per person; with 8 and 3, the
    /// last line reads "8 X 3 herbs".
    /// </summary>
    private string herbHintText = "Remember, there are {0} sick people. You need {1} herbs for each person.\nThat means you need {0} X {1} herbs.";
    private string herbHintTextLakota = "Kiksúya yo/ye - Tuwé šaglóǧaŋ khúžapi, na iyóhila pȟežúta yámni čhíŋpi kte.\nHó čha pȟežúta lenákča ayágniŋ kte héčha: 8 x 3.";
    private string finishedHerbPickingText = "Excellent! You have picked the herbs that the family need.\nLet's head back to the Tipi!\n\nJust follow the path ahead.";
    private string finishedHerbPickingTextLakota = "Wašté! Pȟežúta eyá thiwáhe kiŋ wačhíŋyaŋpi k’uŋ hená é yeló/kštó.\nThípi kiŋ ektá uŋgníŋ kte!\n\nČhaŋkú ogná máni yo/ye.";


    // Use this for roperly initializing when not attached
	void Start () {
        gameHUD = GameHUD.TheGameHUD();
	}

    /// <summary>
    /// Returns the dialog to its initial state and resets the basket's picker.
    /// </summary>
    public void ResetFlowerPickStation()
    {
        flowerDialogState = FlowerDialogState.initial;
        basket.GetComponent<PickFlowers>().ResetPickFlowers();
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Captured by the reply callbacks below. Each frame makes a fresh variable, and a callback
        // writes the one it captured.
        int number = 0;

        // Hiding the basket turns the whole dialog off, including the per-frame position lock.
        if (basket == null || !basket.renderer.enabled)
        {
            return;
        }

        FixPlayerPosition();
        switch (flowerDialogState)
        {
            case FlowerDialogState.initial:
               
                gameHUD.SetPromptText("Welcome. Click on the herb you are looking for.", 
                    "Taŋyáŋ yahí. Pȟežúta waŋ hiyóyahi kiŋ apákpi yo/ye.");
                gameHUD.SetUpperPromptText("Press the '?' key for help.", 
                  "Wóokiye yačhíŋ kte kiŋ '?’ apákpi yo/ye");
                break;
            case FlowerDialogState.wrongChoice:
                gameHUD.SetPromptText("Incorrect Please try again.", 
                    "Hiyá, hé é šni. Akhé iyútȟa yo/ye.");
                break;
            case FlowerDialogState.getFlowerCount:
                {
                    gameHUD.SetPromptText("Correct. How many herbs do you want to pick?", 
                        "Háŋ, hé é. Tóna yapáhi yačhíŋ he?");
                    // The state moves on before the reply arrives, so the reply box is requested
                    // only once rather than every frame.
                    flowerDialogState = FlowerDialogState.waitingForReply;

                    gameHUD.RequestReply((reply) =>
                        {
                            bool ok = Int32.TryParse(reply, out number);
                            if (ok)
                            {
                                // For example, the reply "120" leads to asking again for a smaller
                                // number, while "24" starts picking 24 herbs. Any parsed value
                                // under 100 starts picking.
                                if (number >= 100)
                                {
                                    flowerDialogState = FlowerDialogState.getFlowerCountInRange;
                                    return ok;
                                }
                                else
                                {
                                    gameHUD.SetPromptText("OK! Let's pick some herbs!", "Oháŋ! Uŋkíču kte!");
                                    PickFlowers pickFlowers = basket.GetComponent<PickFlowers>();
                                    // The progress callback passes the count picked so far to the
                                    // HUD counter, which starts at zero.
                                    pickFlowers.PickFlowersWithCount(number, (i) =>
                                    {
                                        gameHUD.SetCounterValue(i);
                                    });
                                    flowerDialogState = FlowerDialogState.picking;
                                    gameHUD.ShowCounter(basketCounterImage, 0);
                                }
                            }
                            // Returning false on text that is not a number keeps the reply box
                            // open.
                            return ok;

                        }, "Type Here", "Lél owá yo/ye");
                }


                break;
            case FlowerDialogState.getFlowerCountInRange:
                {
                    gameHUD.SetPromptText("Way too high. Pick a number less than 100.", 
                        "Hiyá, hé eháš waŋkátuya. Wóiyawa waŋží 100 aókpani čha kaȟníǧa yo/ye.");
                    flowerDialogState = FlowerDialogState.waitingForReply;

                    // Same handling as the first request, so a second number of 100 or more keeps
                    // asking.
                    gameHUD.RequestReply((reply) =>
                    {
                        bool ok = Int32.TryParse(reply, out number);
                        if (ok)
                        {
                            if (number >= 100)
                            {
                                flowerDialogState = FlowerDialogState.getFlowerCountInRange;
                                return ok;
                            }
                            else
                            {
                                gameHUD.SetPromptText("OK! Let's pick some herbs!", "Oháŋ! Uŋkíču kte!");
                                PickFlowers pickFlowers = basket.GetComponent<PickFlowers>();
                                pickFlowers.PickFlowersWithCount(number, (i) =>
                                {
                                    gameHUD.SetCounterValue(i);
                                });
                                flowerDialogState = FlowerDialogState.picking;
                                gameHUD.ShowCounter(basketCounterImage, 0);
                            }
                        }
                        return ok;

                    }, "Type Here", "Lél owá yo/ye");
                }
                break;
            case FlowerDialogState.waitingForReply:
                break;
            case FlowerDialogState.picking:
                // Polled each frame. Once Finished reports true, the finishDelay wait starts,
                // measured from Time.time.
                if (basket.GetComponent<PickFlowers>().Finished())
                {
                    finishedPickingTime = Time.time;
                    flowerDialogState = FlowerDialogState.finishedPickingDelay;
                }
                break;
            case FlowerDialogState.finishedPickingDelay:
                // With finishDelay at 1.0, finishing at 12.3 s moves to done on the first frame
                // after 13.3 s.
                if (Time.time > finishedPickingTime + finishDelay)
                {
                    flowerDialogState = FlowerDialogState.done;
                }
                break;
            case FlowerDialogState.done:
                gameHUD.RestoreDefaultPromptText();
                gameHUD.RestoreDefaultUpperPrompt();
                gameHUD.PutFullScreenText(finishedHerbPickingText, finishedHerbPickingTextLakota);
                // Control is handed back here. Hiding the basket below makes later Update calls
                // return before FixPlayerPosition would lock control again.
                player.GetComponent<CharacterMotor>().canControl = true;
                GameState.TheState().herbHuntStage = GameState.HerbHuntStage.FinishedPickingHerbs;
                flowerDialogState = FlowerDialogState.finished;
                basket.renderer.enabled = false;
                basket.GetComponent<PickFlowers>().MakeFlowersInvisible();
                TipiEntrance entrance = GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>();
                entrance.Level1GoBack();
                break;

            default:break;
        }
	}

    void OnTriggerEnter(Collider collider)
    {
        GameState state = GameState.TheState();
        // Only the player triggers the station, and only while GameState reports herb picking as
        // unfinished.
        if (basket != null && collider.gameObject.tag == "Player" && !GameState.TheState().FinishedHerbPicking())
        {

            basket.renderer.enabled = true;
            GameHUD.TheGameHUD().SetHelpText(String.Format(herbHintText, state.currentNumberOfSickPeople, state.currentNumberOfHerbs));
            player = collider.gameObject;
            FixPlayerPosition();
            GameHUD.TheGameHUD().PutFullScreenText(welcomeText + 
                String.Format(herbHintText, state.currentNumberOfSickPeople, state.currentNumberOfHerbs),
                welcomeTextLakota + 
                String.Format(herbHintTextLakota, state.currentNumberOfSickPeople, state.currentNumberOfHerbs));
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (basket != null && collider.gameObject.tag == "Player")
        {

            basket.renderer.enabled = false;
 
        }
        // The help text is restored when any collider leaves, not only the player.
        GameHUD.TheGameHUD().RestoreDefaultHelpText();
    }

    /// <summary>
    /// Looks up "Flower Pick FP Position" by name on each call, disables CharacterMotor control and
    /// snaps the player to that object's position and rotation.
    /// </summary>
    void FixPlayerPosition()
    {
        GameObject pickFlowerContainerFPPosition = GameObject.Find("Flower Pick FP Position");
        player.GetComponent<CharacterMotor>().canControl = false; 
        player.transform.position = pickFlowerContainerFPPosition.transform.position;
        player.transform.rotation = pickFlowerContainerFPPosition.transform.rotation;
    }

    /// <summary>
    /// A correct bunch moves the dialog to the count question, and a wrong one shows the retry
    /// prompt; a sound plays either way.
    /// </summary>
    public void ClickedOnBunch(string id)
    {
        if (id == correctBunchID)
        {
            GetComponent<AudioSource>().PlayOneShot(rightFlowerSound);
            flowerDialogState = FlowerDialogState.getFlowerCount;
        }
        else
        {
            GetComponent<AudioSource>().PlayOneShot(wrongFlowerSound);
            flowerDialogState = FlowerDialogState.wrongChoice;
        }
    }

    /// <summary>
    /// Shows the basket counter with the number of herbs already picked, as stored in GameState.
    /// </summary>
    public void ShowCounterForResume()
    {
        print("In ShowCounterForResume");
        gameHUD.ShowCounter(basketCounterImage, GameState.TheState().NumberOfHerbsPicked());
    }
}
