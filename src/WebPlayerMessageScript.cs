/*
 * Receives command strings from the hosting web page, parses each as JSON, reads its "messageID"
 * and runs the matching static handler from a table built in Start. The handlers update the shared
 * GameState and call TipiEntrance, the HUD and the GameController to start herb hunts and game
 * stages. Start must run before any message arrives, because it fills the static singletons and
 * the dispatch table. Most handlers fall back to built-in defaults when the message is null or
 * lacks a key, so RestoreGameData can reuse them with null. Hooks added through AddResumeHook pile
 * up in a static delegate until ResumeGame runs them once.
 */
using UnityEngine;
using System.Collections.Generic;
using Coherent.UI;

// Handles the commands that the web page sends to the WebPlayerMessage
// function of this object.

public class WebPlayerMessageScript : MonoBehaviour
{
    // Commands that the browser can send us
    // Some method handlers receive a message param that is a JSON object and
    // do not need to reference the message id.
    private const string startFirstHerbSearchID = "StartHerbSearch";
    /// <summary>
    /// Each ID is matched exactly against the incoming "messageID" value, using the dictionary's
    /// default case-sensitive string comparison.
    /// </summary>
    private const string startSecondHerbSearchID = "StartSecondHerbHunt";

    private const string restartCurrentHerbHuntID = "RestartCurrentHerbHunt";
    private const string startSecondGameStageID = "StartSecondGameStage";
    private const string startThirdGameStageID = "StartThirdGameStage";
    private const string startFourthGameStageID = "StartFourthGameStage";
    private const string startFifthGameStageID = "StartFifthGameStage";
    private const string newUserID = "NewUser";
    private const string restoreGameStateID = "RestoreGameState";
    private const string firstGameStageCompletedID = "FirstGameStageCompleted";
    private const string showingGamePlayer = "ShowingGamePlayer";
    /// <summary>
    /// This string is also the name of the page function that UpdateGameStateAndQuit calls back, so
    /// the same text travels both ways.
    /// </summary>
    private const string updateGameStateAndQuit = "UpdateGameStateAndQuit";
    private const string resumeGame = "ResumeGame";
    private const string goToNextGameStage = "GoToNextGameStage";
    private const string quitGameID = "QuitGame";
    private const string setLanguageID = "SetLanguage";

    /// <summary>
    /// Shown by RestoreGameData when a stage Two save is restored with all pits already passed.
    /// </summary>
    private const string FinishPitText = "Run back and tell the tribe about the settlers!\nRemember, the settlers have eight (8) tents. There are seven (7) settlers in each tent!";
    // Static singletons
    static TipiEntrance tipiEntrance;
    /// <summary>
    /// These statics are shared by every instance and are only assigned in Start.
    /// </summary>
    static GameState gameState;

    /// <summary>
    /// Maps messageID to handler; WebPlayerMessage looks commands up here.
    /// </summary>
    static Dictionary<string, System.Action<JSONData>> methodDispatch;

    // Hook for when the player resumes the full game
    public delegate void ResumeFunc();
    /// <summary>
    /// A multicast delegate: AddResumeHook combines hooks with +=, and ResumeGame invokes the
    /// combined hook once and then clears it.
    /// </summary>
    static ResumeFunc resumeHook = null;

    static GameObject entrance = null;

    void Start() {
        // GameObject.Find returns null when no active object has this name, so the scene needs an
        // active "Entrance Trigger" with a TipiEntrance for the next line to work.
        entrance = GameObject.Find("Entrance Trigger");
        tipiEntrance = entrance.GetComponent<TipiEntrance>();
        gameState = GameState.TheState();

        // The indexer is used instead of Add, so a repeated key replaces the earlier handler
        // rather than throwing.
        methodDispatch = new Dictionary<string, System.Action<JSONData>>();
        methodDispatch[startFirstHerbSearchID] = StartFirstHerbSearch;
        methodDispatch[startSecondHerbSearchID] = StartSecondHerbHunt;
        methodDispatch[restartCurrentHerbHuntID] = RestartCurrentHerbHunt;
        methodDispatch[startSecondGameStageID] = StartSecondGameStage;
        methodDispatch[startThirdGameStageID] = StartThirdGameStage;
        methodDispatch[startFourthGameStageID] = StartFourthGameStage;
        methodDispatch[startFifthGameStageID] = StartFifthGameStage;
        methodDispatch[newUserID] = NewUser;
        methodDispatch[restoreGameStateID] = RestoreGameData;
        methodDispatch[firstGameStageCompletedID] = FirstGameStageCompleted;
        methodDispatch[showingGamePlayer] = ShowingGamePlayer;
        methodDispatch[updateGameStateAndQuit] = UpdateGameStateAndQuit;
        methodDispatch[resumeGame] = ResumeGame;
        // GoToNextGameLevel is an instance method, so this entry keeps a reference to this
        // component, while the other handlers are static.
        methodDispatch[goToNextGameStage] = GoToNextGameLevel;
        methodDispatch[quitGameID] = QuitGame;

        methodDispatch[setLanguageID] = SetLanguage;
    }

    /// <summary>
    /// Moves the player to user level Two, then applies each optional message value or its default.
    /// Example: a message with only numberOfWolves = 4 gives 4 wolves, 5 arrows per wolf and a hunt
    /// of 8 people and 3 herbs.
    /// </summary>
    static void StartFirstHerbSearch(JSONData message) {
        print("Starting StartFirstHerbSearch");
        gameState.currentUserLevel = GameState.UserLevel.Two;

        if (message != null && message.HasKey("numberOfWolves")) {
            gameState.currentNumberOfWolves = message.At("numberOfWolves").GetInt();
        } else {
            gameState.currentNumberOfWolves = 7;
        }

        if (message != null && message.HasKey("numberOfArrowsPerWolf")) {
            gameState.currentNumberOfArrowsPerWolf = message.At("numberOfArrowsPerWolf").GetInt();
        } else {
            gameState.currentNumberOfArrowsPerWolf = 5;
        }

        // People and herbs are read only as a pair; if just one of them is present, both fall back
        // to 8 and 3.
        if (message != null && message.HasKey("numberOfPeople") && message.HasKey("numberOfHerbs")) {
            int numberOfPeople = message.At("numberOfPeople").GetInt();
            int numberOfHerbs = message.At("numberOfHerbs").GetInt();
            tipiEntrance.BeginFirstHerbHunt(numberOfPeople, numberOfHerbs);
        } else {
            tipiEntrance.BeginFirstHerbHunt(8, 3);
        }

        tipiEntrance.backgroundSound.StartBackgroundSound();
    }

    /// <summary>
    /// Marks scenario 1 done and scenario 2 current before it sets up the hunt. Its defaults are
    /// larger: 8 wolves, 6 arrows per wolf, 24 people and 4 herbs.
    /// </summary>
    static void StartSecondHerbHunt(JSONData message) {
        print("Starting StartSecondHerbHunt");
        gameState.SetTaskCompleted("herb-picking-scenario-1");
        gameState.SetCurrentTask("herb-picking-scenario-2");

        if (message != null && message.HasKey("numberOfWolves")) {
            gameState.currentNumberOfWolves = message.At("numberOfWolves").GetInt();
        } else {
            gameState.currentNumberOfWolves = 8;
        }

        if (message != null && message.HasKey("numberOfArrowsPerWolf")) {
            gameState.currentNumberOfArrowsPerWolf = message.At("numberOfArrowsPerWolf").GetInt();
        } else {
            gameState.currentNumberOfArrowsPerWolf = 6;
        }

        if (message != null && message.HasKey("numberOfPeople") && message.HasKey("numberOfHerbs")) {
            int numberOfPeople = message.At("numberOfPeople").GetInt();
            int numberOfHerbs = message.At("numberOfHerbs").GetInt();
            tipiEntrance.BeginSecondHerbHunt(numberOfPeople, numberOfHerbs);
        } else {
            tipiEntrance.BeginSecondHerbHunt(24, 4);
        }

        tipiEntrance.backgroundSound.StartBackgroundSound();
    }

    /// <summary>
    /// Uses the scenario 1 completion flag to choose which hunt to start again, and passes the same
    /// message through so its overrides apply.
    /// </summary>
    static void RestartCurrentHerbHunt(JSONData message) {
        if (gameState.GetTaskCompleted("herb-picking-scenario-1")) {
            StartSecondHerbHunt(message);
        } else {
            StartFirstHerbSearch(message);
        }
        tipiEntrance.backgroundSound.StartBackgroundSound();
    }

    static void StartSecondGameStage(JSONData message) {
        // Passes true, the same value that RestoreGameData passes when the pits are not yet
        // finished.
        tipiEntrance.StartSecondGameStage(true);

        tipiEntrance.backgroundSound.StartBackgroundSound();
    }

    static void StartThirdGameStage(JSONData message) {
        tipiEntrance.StartThirdGameStage();
        tipiEntrance.backgroundSound.StartBackgroundSound();
    }

    static void StartFourthGameStage(JSONData message) {
        tipiEntrance.StartFourthGameStage();
        tipiEntrance.backgroundSound.StartBackgroundSound();
    }

    static void StartFifthGameStage(JSONData message) {
        tipiEntrance.StartFifthGameStage();
        tipiEntrance.backgroundSound.StartBackgroundSound();
    }

    /// <summary>
    /// Changes the volumes only when both keys are present. It is not in the dispatch table and is
    /// reached only through NewUser and RestoreGameData.
    /// </summary>
    static void SetBackgroundVolume(JSONData message) {
        if (message.HasKey("backgroundForestVolume") && message.HasKey("backgroundCampVolume")) {
            float forestVolume  = message.At("backgroundForestVolume").GetFloat();
            float campVolume = message.At("backgroundCampVolume").GetFloat();

            BackgroundSound backgroundSound = tipiEntrance.GetComponent<BackgroundSound>();
            backgroundSound.SetBackgroundCampVolume(campVolume);
            backgroundSound.SetBackgroundForestVolume(forestVolume);
        }
    }

    /// <summary>
    /// Sets userID before SendGameStateUpdateMessage so that the update carries the new user, then
    /// applies any volumes and shows the opening text through the StartScript on "StartHere".
    /// </summary>
    static void NewUser(JSONData message) {
        Debug.Log("For message " + newUserID + ", message = " + message.At("username").GetString());
        gameState.userID = message.At("username").GetString();
        gameState.SendGameStateUpdateMessage();
        SetBackgroundVolume(message);

        GameObject startHere = GameObject.Find("StartHere");
        StartScript startScript = startHere.GetComponent<StartScript>();
        startScript.ShowInitialText();
    }

    /// <summary>
    /// The GameState.restoring flag is raised for the whole rebuild. The saved state arrives as a
    /// JSON string inside the message and is loaded before any stage logic reads gameState.
    /// </summary>
    static void RestoreGameData(JSONData message) {
        GameState.restoring = true;

        Debug.Log("For message " + restoreGameStateID + ", message = " + message.At("username").GetString());
        gameState.Initialize(message.At("gameState").GetString());  // gameState is an encapsulated JSON object
        SetBackgroundVolume(message);
        // Read before the stage starts below, which set outsideOfTipi and reset the horse stage.
        bool outside = gameState.outsideOfTipi;
        bool onHorse = gameState.horseStealingStage == GameState.HorseStealingStage.OnHorse;

        switch(gameState.currentGameStage) {
        case GameState.GameStage.One: {
            if (!gameState.GetTaskCompleted("herb-picking-scenario-1")) {
                // The page parameters depend only on whether scenario 1 is finished: "24" before
                // it and "96" after.
                GameController.controller.RunFunctionOnCurrentPage("SetHerbSearchParams", "false", "24", string.Empty);
            } else {
                GameController.controller.RunFunctionOnCurrentPage("SetHerbSearchParams", "false", "96", string.Empty);
            }

            if (gameState.outsideOfTipi) {
                // Start stage
                Debug.Log("RestoreGameData: Stage 1, outside of Tipi");
                if (!gameState.GetTaskCompleted("herb-picking-scenario-1")) {
                    // A null message makes the hunt use its built-in defaults, because the saved
                    // hunt settings are not in this message.
                    StartFirstHerbSearch(null);
                } else {
                    StartSecondHerbHunt(null);
                }

                // The saved hunt progress decides which scene parts to rebuild before the player
                // is put back in place. InWolfTree restarts the wolves alive, while the later
                // stages lay them out dead so the wolf scene does not replay.
                switch(gameState.herbHuntStage) {
                    case GameState.HerbHuntStage.LeftTipi:
                        gameState.RestoreSavedPosition();
                        break;
                    case GameState.HerbHuntStage.InWolfTree:
                        GameObject.Find("Wolf Tree Platform").GetComponent<WolfManager>().StartWolfScene(true);
                        gameState.RestoreSavedPosition();
                        break;
                    case GameState.HerbHuntStage.GoingToHerbPatch:
                        GameObject.Find("Wolf Tree Platform").GetComponent<WolfManager>().StartWolfScene(false);
                        gameState.RestoreSavedPosition();
                        break;
                    case GameState.HerbHuntStage.FinishedPickingHerbs:
                        GameObject.Find("Wolf Tree Platform").GetComponent<WolfManager>().StartWolfScene(false);
                        GameObject.Find("Flower Pick Station").GetComponent<FlowerPickStation>().ShowCounterForResume();
                        gameState.RestoreSavedPosition();
                        break;
                    default:
                        break;
                }
            } else {
                // Nothing complicated needed, just show the entrance animation/page and proceed on
                Debug.Log("RestoreGameData: Stage 1, calling tipiEntrance.ManualTriggerEnter");
                // Inside the tipi no scene state needs restoring; entering again replays the
                // entrance.
                tipiEntrance.ManualTriggerEnter();
            }

            break;
        }
        case GameState.GameStage.Two: {
            bool finished = (gameState.pitJumpingStage == GameState.PitJumpingStage.PastAllPits);
            if (gameState.outsideOfTipi) {
                // Start stage
                tipiEntrance.StartSecondGameStage(finished == false);
                if (finished) {
                    gameState.RestoreSavedPosition();
                    tipiEntrance.Level2GoBack();

                    GameHUD.TheGameHUD().PutFullScreenText(FinishPitText, null);

                    gameState.pitJumpingStage = GameState.PitJumpingStage.PastAllPits;
                }
            } else {
                // Restore the web page UI
                GameController.controller.RunWebFunction("ResumeBeginningOfSecondGameStage", string.Empty, string.Empty, string.Empty);
            }
            break;
        }
        case GameState.GameStage.Three: {
            // The third stage is started whether the player was inside or outside. The branch then
            // uses the outside flag captured before the switch.
            tipiEntrance.StartThirdGameStage();
            if (outside) {
                gameState.RestoreSavedPosition();
                if (gameState.buffaloHuntStage == GameState.BuffaloHuntStage.KilledAllBuffalo) {
                    tipiEntrance.Level3GoBack();
                }
            } else {
                // Inside the tipi, the page replays its stage three content instead of rebuilding
                // the scene.
                GameController.controller.RunWebFunction("PlayGrandfatherSettlers", string.Empty, string.Empty, string.Empty);
            }
            break;
        }
        case GameState.GameStage.Four: {
            tipiEntrance.StartFourthGameStage();
            if (outside) {
                gameState.RestoreSavedPosition();
                // Any berry stage other than LeftTipi counts as past the start, so the return leg
                // is restored.
                if (gameState.berryPickingStage != GameState.BerryPickingStage.LeftTipi) {
                    tipiEntrance.Level4GoBack();
                }
            } else {
                GameController.controller.RunWebFunction("ShowFormAfterFirstBuffaloHunt", string.Empty, string.Empty, string.Empty);
            }
            break;
        }
        case GameState.GameStage.Five: {
            tipiEntrance.StartFifthGameStage();
            if (outside) {
                gameState.RestoreSavedPosition();
                // onHorse was captured before StartFifthGameStage, which resets the horse stage.
                // The rope is dissolved, the player is remounted and OnHorse is written back.
                if (onHorse) {
                    tipiEntrance.Level5GoBack();
                    GameObject.Find("rope_low_poly_truncated").GetComponent<DissolveRope>().Dissolve_Rope();
                    GameObject.Find("Horse Collider").GetComponent<MountHorse>().SwitchToHorse();
                    gameState.horseStealingStage = GameState.HorseStealingStage.OnHorse;
                }
            } else {
                // The berry count goes to the page as a string.
                GameController.controller.RunWebFunction("ShowFormAfterBerryPicking", gameState.numberOfBerriesPicked.ToString(), string.Empty, string.Empty);
            }
            break;  
        }
        }

        // The switch has no default case, so a stage with no case leaves the scene as it is, but
        // the flag is still cleared here.
        GameState.restoring = false;
    }

    /// <summary>
    /// Switches to the 3D world and marks the player as outside the tipi before running the pending
    /// resume hooks.
    /// </summary>
    static void ShowingGamePlayer(JSONData message) {
        print(showingGamePlayer);
        GameController.controller.SwitchTo3DWorld();
        gameState.outsideOfTipi = true;

        ResumeGame(message);
    }

    /// <summary>
    /// Moves the state to stage Two, marks scenario 2 done, adds the stage two assets and then
    /// pushes the new state through the controller.
    /// </summary>
    static void FirstGameStageCompleted(JSONData message) {
        gameState.currentGameStage = GameState.GameStage.Two;
        gameState.SetTaskCompleted("herb-picking-scenario-2");

        tipiEntrance.AddSecondGameStageAssets();

        GameController.controller.UpdateGameState();
    }

    static void SetLanguage(JSONData message) {
        string language = message.At("language").GetString();
        GameHUD.TheGameHUD().SetLanguage(language);
    }

    /// <summary>
    /// Entry point called by name from the web page. Example: {"messageID":"QuitGame"} finds
    /// QuitGame in the table and runs it with the whole parsed message; an ID that is not in the
    /// table is only logged.
    /// </summary>
    public void WebPlayerMessage(string msg) {
        Debug.Log("WebPlayerMessage called with: " + msg);

        JSONData message = new JSONData(msg);
        string methodID = message.At("messageID").GetString();

        if (methodDispatch.ContainsKey(methodID)) {
            print("Received WebPlayerMessage with messageID: " + methodID);
            methodDispatch[methodID](message);
        } else {
            print("Unknown or missing messageID in message: " + msg);
        }
    }

    public void GoToLevel(int theLevel) {
        tipiEntrance.GoToLevel(theLevel);
    }

    /// <summary>
    /// Goes from the current stage to the next level number. Stages One and Five have no case, so
    /// the call does nothing for them.
    /// </summary>
    public void GoToNextGameLevel(JSONData message) {
        switch (gameState.currentGameStage) {
        case GameState.GameStage.Two:
            GoToLevel(3);   // Level three
            break;
        case GameState.GameStage.Three:
            GoToLevel(4);   // Level four
            break;
        case GameState.GameStage.Four:
            GoToLevel(5);   // Level five
            break;
        }
    }

    static void UpdateGameStateAndQuit(JSONData message) {
        // Sends the current state as JSON back to the page, under the same name as the incoming
        // command.
        GameController.controller.RunWebFunction(updateGameStateAndQuit, gameState.JSONForCurrentState(), string.Empty, string.Empty);
    }

    public void AddResumeHook (ResumeFunc hook) {
        resumeHook += hook;
    }
    
    /// <summary>
    /// Every hook is invoked once and then dropped, so hooks added later wait for the next
    /// ResumeGame.
    /// </summary>
    static void ResumeGame (JSONData message) {
        if (resumeHook != null) {
            resumeHook();
        }
        resumeHook = null;
    }

    static void QuitGame (JSONData message) {
        Application.Quit();
    }
}
