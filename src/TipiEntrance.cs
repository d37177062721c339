/*
 * Handles the player coming back to the tipi and moves the game from one stage to the next. The
 * trigger or an outside caller enters through ManualTriggerEnter, which branches on GameState's
 * current stage. When that stage's task is done, it asks the web page for the next movie or form
 * through ReturnToWebPlayerWithMessage. Each stage starter teleports the player to a marker,
 * writes the stage, user level, task flags and inventory into GameState, and then sets which
 * wooden sign groups are shown and which way they point. It also picks the path that
 * ConstrainToPath keeps the player on. The herb hunt also adds a polling handler that starts the
 * wolf movie once the player is far enough from the tipi.
 */
using UnityEngine;
using SimpleJSON;

public class TipiEntrance : MonoBehaviour {
    /// <summary>
    /// Chooses the branch in BeginHerbHunt. Reset ends the current herb task without completing it.
    /// First opens scenario 1 at user level Two. Second closes scenario 1 with
    /// EndHerbPickingTask(true) and opens scenario 2 at level Three.
    /// </summary>
    enum HerbHunt : int {
        Reset,
        First,
        Second
    };

    public WolfManager wolfManager;
    /// <summary>
    /// Distance in world units from this object's position that the herb-hunt polling handler
    /// checks. With 50, the wolf movie starts once the player is more than 50 units from the
    /// entrance.
    /// </summary>
    public float wolfSightingDistance = 50f;
    FlowerPickStation flowerPickStation;
    GameObject player;
    GameState gameState;
    WebPlayerMessageScript webPlayerMessage;
    ConstrainToPath constrainToPath;
    /// <summary>
    /// Filled in Start from the SignManager children of named objects under "Wooden Signs". Every
    /// stage method shows, hides or turns these groups to mark the route for that stage.
    /// </summary>
    SignManager[] mainPathSigns;
    SignManager[] firstGameStageSigns;
    SignManager[] secondGameStageSigns;
    SignManager[] thirdGameStageSigns;
    SignManager[] fourthGameStageSigns;
    SignManager[] fifthGameStageSigns;
    SignManager[] firstAndThirdGameStageSigns;
    
    public BackgroundSound backgroundSound;

    /// <summary>
    /// {0} takes the number of sick people and {1} the herbs per person. With the first hunt's
    /// defaults it reads "there are 8 sick people. You need 3 herbs".
    /// </summary>
    string herbHuntText = "Follow the path the way you came to begin the search for the herbs...\n\nRemember, there are {0} sick people. You need {1} herbs for each person.";
    string herbHuntLakotaText = "Pȟežúta hená iyágni kte kiŋ čhaŋkú waŋ ogná yaú k’uŋ hél ogná akhé ománi yo/ye...\n\n " +
        "Kiksúya yo/ye - khúžé kiŋ šaglóǧaŋpi. Na iyóhila pȟežúta yámni čhíŋpi kte.";
    string secondGameStageText = "Follow this path to the lake to fetch some water\n\nWatch out for the wolves (you have your knife with you, don't you?)\n\nAlso watch out for some settlers in the area...";
    string thirdGameStageText = "Follow this path to start the buffalo hunt!\n\nRemember to follow the wooden signs!";
    string fourthGameStageText = "Follow this path to the berry patch.\n\nWatch out for the bear! (I hope you have your lance.)";
    string fifthGameStageText = "Follow this path to the corral where the horses are kept.\n\nYou might need to use your tomahawk to get through the gate!";
    /// <summary>
    /// {0} takes GameState's score when the fifth stage's horse task is found complete.
    /// </summary>
    string finalText = "Congratulations! You finished the game!\n\nYour final score was {0}.";

    // Use this for initialization
    void Start () {
        // The scene lookups run once here and later methods rely on them. The starting layout
        // shows the stage-1 and "Level 1 and 3" signs pointing at the tipi and hides the stage 2
        // to 5 signs. The main path signs are left as they are until a herb hunt or stage starter
        // sets them.
        flowerPickStation = GameObject.Find("Flower Pick Station").GetComponent<FlowerPickStation>();
        player = GameObject.FindWithTag("Player");
        webPlayerMessage = player.GetComponent<WebPlayerMessageScript>();
        gameState = GameState.TheState();
        constrainToPath = player.GetComponent<ConstrainToPath>();
        mainPathSigns = GameObject.Find("Wooden Signs/Main Path Signs").GetComponentsInChildren<SignManager>();
        firstGameStageSigns = GameObject.Find("Wooden Signs/Level 1 Signs").GetComponentsInChildren<SignManager>();
        secondGameStageSigns = GameObject.Find("Wooden Signs/Level 2 Signs").GetComponentsInChildren<SignManager>();
        thirdGameStageSigns = GameObject.Find("Wooden Signs/Level 3 Signs").GetComponentsInChildren<SignManager>();
        fourthGameStageSigns = GameObject.Find("Wooden Signs/Level 4 Signs").GetComponentsInChildren<SignManager>();
        fifthGameStageSigns = GameObject.Find("Wooden Signs/Level 5 Signs").GetComponentsInChildren<SignManager>();
        firstAndThirdGameStageSigns = GameObject.Find("Wooden Signs/Level 1 and 3 Signs").GetComponentsInChildren<SignManager>();

        foreach(var sign in firstGameStageSigns) {
            sign.MakeVisible();
            sign.PointSignAtTipi();
        }
        foreach(var sign in firstAndThirdGameStageSigns) {
            sign.MakeVisible();
            sign.PointSignAtTipi();
        }
        foreach(var sign in secondGameStageSigns) sign.MakeInvisible();
        foreach(var sign in thirdGameStageSigns) sign.MakeInvisible();
        foreach(var sign in fourthGameStageSigns) sign.MakeInvisible();
        foreach(var sign in fifthGameStageSigns) sign.MakeInvisible();

        // The public field is overwritten by the component on this same object.
        // ReturnToWebPlayerWithMessage and the wolf resume hook use it.
        backgroundSound = GetComponent<BackgroundSound>();
    }

    /// <summary>
    /// Returns the TipiEntrance on the object named "Entrance Trigger". The name lookup runs on
    /// every call and nothing is cached.
    /// </summary>
    public static TipiEntrance TheEntrance() {
        return GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>();
    }

    /// <summary>
    /// Stops the background sound first and pushes the game state with UpdateGameState. Only then
    /// does it load oyate-movie.html and ask it to run the named function with up to three string
    /// arguments; any argument not given is an empty string.
    /// </summary>
    public void ReturnToWebPlayerWithMessage(string function, string arg1 = "", string arg2 = "", string arg3 = "") {
        backgroundSound.StopBackgroundSound();
        GameController.controller.UpdateGameState();
        GameController.controller.LoadPageAndRunFunction("oyate-movie.html", function, arg1, arg2, arg3);
    }


    private void GoToPage(string page) {
        GameController.controller.GoToPage(page);
    }

    void OnTriggerEnter(Collider col) {
        print("Received trigger.");
        // Only colliders tagged "Player" or "horse" count, so arriving on horseback is treated the
        // same as walking in.
        if(col.gameObject.tag != "Player" && col.gameObject.tag != "horse") return;
        ManualTriggerEnter();
    }

    /// <summary>
    /// Always marks the player as inside first. Stage Two with its task unfinished, and stage One
    /// with nothing to play, change nothing more. Stages Three to Five with an unfinished task show
    /// a "Go back" text and teleport the player to that stage's start marker.
    /// </summary>
    public void ManualTriggerEnter() {
        // This local shadows the field of the same name. A missing GameState ends the call before
        // anything is changed.
        GameState gameState = GameState.TheState();
        if(gameState == null) return;
        gameState.outsideOfTipi = false;

        if(gameState.currentGameStage == GameState.GameStage.One) {
            GameHUD.TheGameHUD().HideCounter();
            // The sick-family movie plays only when it has not been played and herb picking is not
            // finished. The save data's checkpoint is sent along as a restore point.
            if(!GameState.TheState().PlayedTipiSickScene() && !gameState.FinishedHerbPicking()) {
                Debug.Log("Play Tipi sick scene");
                JSONData gameData = gameState.GetComponent<JSONGameData>().GameData;
                //Potentially restoring a sick scene.
                string restorePoint = gameData.Checkpoint();
                ReturnToWebPlayerWithMessage("PlaySickFamilyMovie", restorePoint);
            }
            // The movie above, when asked for, is this visit's only page call.
            else if(gameState.FinishedHerbPicking()) {
                //Just finished one hunt.
                int herbsPicked = gameState.NumberOfHerbsPicked();
                gameState.EndHerbPickingTask(false);
                ReturnToWebPlayerWithMessage("PlayReturnedWithHerbsMovie", herbsPicked.ToString(), (gameState.currentNumberOfHerbs * gameState.currentNumberOfSickPeople).ToString(), (GameHUD.TheGameHUD().languageIsLakota ? "lakota" : "english"));
            }
            else if(GameState.restoring) {
                //Just restoring and never went in the tipi.
                if(!gameState.GetTaskCompleted("herb-picking-scenario-1")) {
                    //Poor fellow didn't even watch the familly get sick.
                    //Potentially restoring a sick scene.
                    JSONData gameData = gameState.GetComponent<JSONGameData>().GameData;
                    string restorePoint = gameData.Checkpoint();
                    ReturnToWebPlayerWithMessage("PlaySickFamilyMovie", restorePoint);
                }
                else {
                    //Wait... the player already left and searched for herbs...
                    int herbsPicked = gameState.NumberOfHerbsPicked();
                    ReturnToWebPlayerWithMessage("PlayReturnedWithHerbsMovie", herbsPicked.ToString(), (gameState.currentNumberOfHerbs * gameState.currentNumberOfSickPeople).ToString(), (GameHUD.TheGameHUD().languageIsLakota ? "lakota" : "english"));
                }
            }
            else {
                print("Stage 1: came back but not finished herb picking!");
            }
        }
        else if(gameState.currentGameStage == GameState.GameStage.Two) {
            if(gameState.GetTaskCompleted("pit-jumping-scenario")) {
                //Returned with water...
                GameState.TheState().currentGameStage = GameState.GameStage.Three;
                ReturnToWebPlayerWithMessage("PlayGrandfatherSettlers");
                StartThirdGameStage();
            }

        } 
        else if(gameState.currentGameStage == GameState.GameStage.Three) {
            if(gameState.GetTaskCompleted("bison-hunt")) {
                GameState.TheState().currentGameStage = GameState.GameStage.Four;
                ReturnToWebPlayerWithMessage("ShowFormAfterFirstBuffaloHunt");
                // Completing the bison hunt adds 100 points.
                gameState.score += 100;
            }
            else {
                GameHUD.TheGameHUD().PutFullScreenText("Go back. You did not complete your buffalo hunt!");
                GoToThirdGameStageStart();
            }
        }
        else if(gameState.currentGameStage == GameState.GameStage.Four) {
            if(gameState.GetTaskCompleted("berry-picking-scenario")) {
                GameState.TheState().currentGameStage = GameState.GameStage.Five;
                GameHUD.TheGameHUD().HideCounter();
                GameHUD.TheGameHUD().PutFullScreenText(fifthGameStageText);
                ReturnToWebPlayerWithMessage("ShowFormAfterBerryPicking", gameState.numberOfBerriesPicked.ToString());
            }
            else {
                GameHUD.TheGameHUD().PutFullScreenText("Go back. You did not gather the berries!");
                GoToFourthGameStageStart();
            }
        }
        else if(gameState.currentGameStage == GameState.GameStage.Five) {
            if(gameState.GetTaskCompleted("horse-stealing-scenario")) {
                // The final score is formatted into finalText just before the earned-feather page
                // is requested.
                GameHUD.TheGameHUD().PutFullScreenText(string.Format(finalText, GameState.TheState().score));
                ReturnToWebPlayerWithMessage("ShowEarnFeather");
            }
            else {
                GameHUD.TheGameHUD().PutFullScreenText("Go back. You did not bring back a horse!");
                GoToFifthGameStageStart();
            }
        }
    }

    /// <summary>
    /// The shared setup behind the three public herb-hunt entry points. It resets the flower
    /// station, shows the herb-route signs and updates GameState for the chosen hunt. It then sends
    /// the player out from the first-stage marker with the instruction text and registers the
    /// wolf-distance check. On a restore that has not reached LeftTipi, it stops after the
    /// GameState changes.
    /// </summary>
    void BeginHerbHunt(HerbHunt huntNumber, int numberOfPeople = 8, int numberOfHerbs = 3) {
        GameState theState = GameState.TheState();
        // Marking the sick scene as played keeps ManualTriggerEnter from requesting the
        // sick-family movie again on the next visit.
        theState.SetPlayedTipiSickScene(true);

        //Reset the flower pick task
        flowerPickStation.ResetFlowerPickStation();

        //show the signs.
        foreach(var sign in mainPathSigns) {
            sign.MakeVisible();
            sign.PointSignAwayFromTipi();
        }
        foreach(var sign in firstGameStageSigns) {
            sign.MakeVisible();
        }
        foreach(var sign in firstAndThirdGameStageSigns) {
            sign.MakeVisible();
        }

        switch(huntNumber) {
            case HerbHunt.Reset:
                theState.EndHerbPickingTask(false);
                break;
            case HerbHunt.First:
                theState.currentUserLevel = GameState.UserLevel.Two;
                theState.SetCurrentTask("herb-picking-scenario-1");
                theState.currentNumberOfHerbs = numberOfHerbs;
                theState.currentNumberOfSickPeople = numberOfPeople;
                break;
            case HerbHunt.Second:
                theState.currentUserLevel = GameState.UserLevel.Three;
                // Scenario 1 is made the current task before EndHerbPickingTask(true) is called,
                // and scenario 2 only after it. The second hunt therefore starts with the first
                // hunt closed as finished.
                theState.SetCurrentTask("herb-picking-scenario-1");
                theState.EndHerbPickingTask(true);
                theState.SetCurrentTask("herb-picking-scenario-2");
                theState.currentNumberOfHerbs = numberOfHerbs;
                theState.currentNumberOfSickPeople = numberOfPeople;
                break;
            default:
                break;
        }

        theState.outsideOfTipi = true;

        // During a restore that has not reached the LeftTipi stage, the GameState changes above
        // are kept. The player is not moved, no text is shown and no wolf handler is added.
        if(GameState.restoring && gameState.herbHuntStage != GameState.HerbHuntStage.LeftTipi) {
            print("Returning from BeginHerbHunt because herb hunt statge = " + gameState.herbHuntStage);
            return;
        }

        print("About to send player to 1st level marker!!!");
        // GoToFirstGameStageStart sets herbHuntStage to LeftTipi before UpdateGameState runs, so
        // the pushed state already shows the player outside.
        GoToFirstGameStageStart();
        GameController.controller.UpdateGameState();
        GameHUD.TheGameHUD().PutFullScreenText(string.Format(herbHuntText, theState.currentNumberOfSickPeople, theState.currentNumberOfHerbs), herbHuntLakotaText);
        // Runs on each poll and measures the straight-line distance between the player and this
        // entrance. With the default 50, a player 49 units away triggers nothing, while at 51
        // units the wolf movie is requested.
        player.GetComponent<PollingHandlers>().AddHandler(delegate {
            float distanceToTipi = Vector3.Distance(player.transform.position, this.transform.position);
            if(distanceToTipi > wolfSightingDistance) {
                // Runs when the web page resumes the game. ReturnToWebPlayerWithMessage stopped
                // the background sound, so this hook restarts it along with the wolf scene, a
                // 100-point bonus and the InWolfTree stage.
                WebPlayerMessageScript.ResumeFunc resumeFunc = delegate {
                    if(wolfManager != null) wolfManager.StartWolfScene();
                    gameState.score += 100;
                    gameState.herbHuntStage = GameState.HerbHuntStage.InWolfTree;
                    backgroundSound.StartBackgroundSound();
                };
                webPlayerMessage.AddResumeHook(resumeFunc);
                ReturnToWebPlayerWithMessage("PlayWolfMovie", theState.currentNumberOfWolves.ToString(), (GameHUD.TheGameHUD().languageIsLakota ? "lakota" : "english"));
                // After the wolf movie is requested, every handler on the player's PollingHandlers
                // is removed.
                player.GetComponent<PollingHandlers>().RemoveAllHandlers();
            }
        });
    }

    /// <summary>
    /// The defaults give 8 × 3 = 24 herbs needed. BeginSecondHerbHunt's defaults give 24 × 4 = 96.
    /// </summary>
    public void BeginFirstHerbHunt(int numberOfPeople=8, int numberOfHerbs=3) {
        BeginHerbHunt(HerbHunt.First, numberOfPeople, numberOfHerbs);
    }

    public  void BeginSecondHerbHunt(int numberOfPeople=24, int numberOfHerbs=4) {
        BeginHerbHunt(HerbHunt.Second, numberOfPeople, numberOfHerbs);
    }

    /// <summary>
    /// Reset leaves currentNumberOfHerbs and currentNumberOfSickPeople unchanged, so the restarted
    /// hunt keeps the same targets.
    /// </summary>
    public void RestartCurrentHerbHunt() {
        BeginHerbHunt(HerbHunt.Reset);
    }
    
    void GoToFirstGameStageStart() {
        Transform startMarker = GameObject.Find("Level1StartMarker").transform;
        player.transform.position = startMarker.position;
        player.transform.rotation = startMarker.rotation;
		// The LeftTipi stage set here is what BeginHerbHunt's restore check compares against.
		gameState.herbHuntStage = GameState.HerbHuntStage.LeftTipi;
		constrainToPath.SetCurrentPath("null");
    }

    /// <summary>
    /// Marks both herb scenarios complete, gives the knife and leaves only the stage-2 signs
    /// visible. It then constrains the player to "Path To Pits". Passing false for showText skips
    /// the full-screen instructions, for example when no message should cover the screen.
    /// </summary>
    public void StartSecondGameStage(bool showText = true) {
        
        Transform startMarker = GameObject.Find("SecondLevelStartMarker").transform;
        if(showText) GameHUD.TheGameHUD().PutFullScreenText(secondGameStageText);
        player.transform.position = startMarker.position;
        player.transform.rotation = startMarker.rotation;


        gameState.currentGameStage = GameState.GameStage.Two;
        gameState.currentUserLevel = GameState.UserLevel.Four;

        gameState.SetTaskCompleted("herb-picking-scenario-1");
        gameState.SetTaskCompleted("herb-picking-scenario-2");
        AddSecondGameStageAssets();
        GameState.TheState().outsideOfTipi = true;
        GameController.controller.UpdateGameState();

        //wooden sign stuff.
        foreach(var sign in mainPathSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in firstGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in firstAndThirdGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in secondGameStageSigns) {
            sign.MakeVisible();
        }
        foreach(var sign in thirdGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in fourthGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in fifthGameStageSigns) sign.MakeInvisible();

        constrainToPath.SetCurrentPath("Path To Pits");

    }
    
    void GoToThirdGameStageStart() {
        Transform startMarker = GameObject.Find("Level3StartMarker").transform;
        player.transform.position = startMarker.position;
        player.transform.rotation = startMarker.rotation;
    }

    /// <summary>
    /// Each later stage starter marks every earlier task complete and adds every earlier stage's
    /// items. Entering a stage directly, as GoToLevel does, therefore leaves the same flags and
    /// inventory as playing through.
    /// </summary>
    public void StartThirdGameStage() {
        GameHUD.TheGameHUD().PutFullScreenText(thirdGameStageText);
        gameState.currentGameStage = GameState.GameStage.Three;
        gameState.currentUserLevel = GameState.UserLevel.Five;
        gameState.SetTaskCompleted("herb-picking-scenario-1");
        gameState.SetTaskCompleted("herb-picking-scenario-2");
        gameState.SetTaskCompleted("pit-jumping-scenario");
        AddSecondGameStageAssets();
        AddThirdGameStageAssets();
        GoToThirdGameStageStart();
        GameState.TheState().outsideOfTipi = true;
        GameController.controller.UpdateGameState();

        //wooden sign stuff.
        foreach(var sign in mainPathSigns) {
            sign.MakeVisible();
            sign.PointSignAwayFromTipi();
        }
        foreach(var sign in firstGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in firstAndThirdGameStageSigns) {
            sign.MakeVisible();
            sign.PointSignAwayFromTipi();
        }
        foreach(var sign in secondGameStageSigns) {
            sign.MakeVisible();
        }
        foreach(var sign in thirdGameStageSigns) {
            sign.MakeVisible();
            sign.PointSignAwayFromTipi();
        }
        foreach(var sign in fourthGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in fifthGameStageSigns) sign.MakeInvisible();

        constrainToPath.SetCurrentPath("Path To Buffalos");
    }

    /// <summary>
    /// Only the stage-4 signs stay visible, turned away from the tipi, and the player is
    /// constrained to "Path To Berries".
    /// </summary>
    public void StartFourthGameStage() {
        GameHUD.TheGameHUD().PutFullScreenText(fourthGameStageText);
        gameState.currentGameStage = GameState.GameStage.Four;
        gameState.currentUserLevel = GameState.UserLevel.Six;
        gameState.SetTaskCompleted("herb-picking-scenario-1");
        gameState.SetTaskCompleted("herb-picking-scenario-2");
        gameState.SetTaskCompleted("pit-jumping-scenario");
        gameState.SetTaskCompleted("bison-hunt");
        AddSecondGameStageAssets();
        AddThirdGameStageAssets();
        AddFourthGameStageAssets();
        GoToFourthGameStageStart();
        GameState.TheState().outsideOfTipi = true;
        GameController.controller.UpdateGameState();

        //wooden sign stuff.
        foreach(var sign in mainPathSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in firstGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in firstAndThirdGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in secondGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in thirdGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in fourthGameStageSigns) {
            sign.MakeVisible();
            sign.PointSignAwayFromTipi();
        }
        foreach(var sign in fifthGameStageSigns) sign.MakeInvisible();

        constrainToPath.SetCurrentPath("Path To Berries");
    }

    public void StartFifthGameStage() {
        GameHUD.TheGameHUD().PutFullScreenText(fifthGameStageText);
        gameState.currentGameStage = GameState.GameStage.Five;
        gameState.currentUserLevel = GameState.UserLevel.Seven;
        // The horse-stealing progress starts at LeftTipi because the player is placed outside.
        gameState.horseStealingStage = GameState.HorseStealingStage.LeftTipi;
        gameState.SetTaskCompleted("herb-picking-scenario-1");
        gameState.SetTaskCompleted("herb-picking-scenario-2");
        gameState.SetTaskCompleted("pit-jumping-scenario");
        gameState.SetTaskCompleted("bison-hunt");
        gameState.SetTaskCompleted("berry-picking-scenario");
        AddSecondGameStageAssets();
        AddThirdGameStageAssets();
        AddFourthGameStageAssets();
        AddFifthGameStageAssets();
        GoToFifthGameStageStart();
        GameState.TheState().outsideOfTipi = true;
        GameController.controller.UpdateGameState();

        //wooden sign stuff.
        foreach(var sign in mainPathSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in firstGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in firstAndThirdGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in secondGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in thirdGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in fourthGameStageSigns) {
            sign.MakeInvisible();
        }
        foreach(var sign in fifthGameStageSigns) {
            sign.MakeVisible();
            sign.PointSignAwayFromTipi();
        }

        constrainToPath.SetCurrentPath("Path To Horse Corral");
    }

    void GoToFifthGameStageStart() {
        Transform startMarker = GameObject.Find("Level5StartMarker").transform;
        player.transform.position = startMarker.position;
        player.transform.rotation = startMarker.rotation;
    }

    void GoToFourthGameStageStart() {
        Transform startMarker = GameObject.Find("Level4StartMarker").transform;
        player.transform.position = startMarker.position;
        player.transform.rotation = startMarker.rotation;
    }

    /// <summary>
    /// Sets every object in the array to the same active state. An empty array changes nothing.
    /// </summary>
    void MakeObjectsActive(GameObject[] theObjects, bool isActive) {
        foreach(GameObject theObject in theObjects)
            theObject.SetActive(isActive);
    }

    /// <summary>
    /// Each LevelNGoBack turns the main path signs toward the tipi and switches the constrained
    /// path to that stage's return path. Levels 3 to 5 also turn their own stage's signs toward the
    /// tipi.
    /// </summary>
    public void Level1GoBack() {
        //wooden sign stuff.
        foreach(var sign in mainPathSigns) {
            sign.MakeVisible();
            sign.PointSignAtTipi();
        }
        constrainToPath.SetCurrentPath("Return From Flowers Path");
    }
    public void Level2GoBack() {
		//wooden sign stuff.
		foreach(var sign in mainPathSigns) {
			sign.MakeVisible();
			sign.PointSignAtTipi();
		}
		constrainToPath.SetCurrentPath("Return Path From Pits");
	}
	public void Level3GoBack() {
		//wooden sign stuff.
		foreach(var sign in mainPathSigns) {
			sign.MakeVisible();
			sign.PointSignAtTipi();
		}
		foreach(var sign in firstAndThirdGameStageSigns) sign.PointSignAtTipi();
		foreach(var sign in thirdGameStageSigns) sign.PointSignAtTipi();
		constrainToPath.SetCurrentPath("Return Path From Buffalos");
	}
	public void Level4GoBack() {
		//wooden sign stuff.
		foreach(var sign in mainPathSigns) {
			sign.MakeVisible();
			sign.PointSignAtTipi();
		}
		foreach(var sign in fourthGameStageSigns) sign.PointSignAtTipi();
		constrainToPath.SetCurrentPath("Return Path From Berries");
	}
	public void Level5GoBack() {
		//wooden sign stuff.
		foreach(var sign in mainPathSigns) {
			sign.MakeVisible();
			sign.PointSignAtTipi();
		}
		foreach(var sign in fifthGameStageSigns) sign.PointSignAtTipi();
		constrainToPath.SetCurrentPath("Return Path From Horse Corral");
	}
    
    /// <summary>
    /// Clears all tasks before the stage starter re-marks the earlier ones as complete. A level
    /// other than 2, 3, 4 or 5 does nothing.
    /// </summary>
    public void GoToLevel(int theLevel) {
        if(theLevel == 2) {
            gameState.ResetAllTasks();
            StartSecondGameStage();
        } else if(theLevel == 3) {
            gameState.ResetAllTasks();
            StartThirdGameStage();
        } else if(theLevel == 4) {
            gameState.ResetAllTasks();
            StartFourthGameStage();
        } else if(theLevel == 5) {
            gameState.ResetAllTasks();
            StartFifthGameStage();
        }
    }

    /// <summary>
    /// The only public asset adder, so the knife can also be granted from outside the stage
    /// starters.
    /// </summary>
    public void AddSecondGameStageAssets() {
        GameState.TheState().AddUniqueToInventory("knife");
    }

    void AddThirdGameStageAssets() {
        GameState.TheState().AddUniqueToInventory("lance");
    }

    void AddFourthGameStageAssets() {
    }

    void AddFifthGameStageAssets() {
        GameState.TheState().AddUniqueToInventory("tomahawk");
    }
}
