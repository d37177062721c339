/*
 * Holds a player's whole game state in one MonoBehaviour and moves it to and from a JSON string.
 * Start finds the player and the tipi entrance, then calls Initialize with no argument, which sets
 * new-game values and seeds the task and inventory lists. A later Initialize with a saved string
 * overwrites the fields and merges the saved tasks and items into those lists by name.
 * JSONForCurrentState writes the fields back and reads the player's live transform, so Start must
 * have run first. Other components reach the instance through TheState and change it through the
 * task, inventory and lives methods.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GameState : MonoBehaviour 
{
	/// <summary>
	/// These strings are the field names in the saved JSON, so renaming one means strings saved
	/// under the old name no longer supply that field.
	/// </summary>
	private const string userIDKey = "userID";
	private const string scoreKey = "score";
	private const string livesKey = "lives";
	private const string userLevelKey = "userLevel";
	private const string gameStageKey = "gameStage";
	private const string timeElapsedKey = "timeElapsed";
	private const string levelCompletedKey = "levelCompleted";
	private const string tasksKey = "tasks";
	private const string inventoryKey = "inventory";
	private const string easterEggKey = "easterEggs";
	private const string positionKey = "position";
	private const string rotationKey = "rotation";
	private const string herbHuntStageKey = "herbHuntStage";
    private const string pitJumpingStageKey = "pitJumpingStage";
    private const string outsideOfTipiKey = "outsideOfTipi";
	private const string numberOfHerbsPickedKey = "numberOfHerbsPicked";
	private const string numberOfBerriesPickedKey = "numberOfBerriesPicked";
	private const string currentNumberOfSickPeopleKey = "currentNumberOfSickPeople";
	private const string currentNumberOfHerbsKey = "currentNumberOfHerbs";
	private const string buffaloHuntStageKey = "buffaloHuntStage";
	private const string berryPickingStageKey = "berryPickingStage";
	private const string horseStealingStageKey = "horseStealingStage";
	private const string seenInstructionPageKey = "seenInstructionPage";
	private const string firstLifeLostKey = "firstLifeLost";
  /// <summary>
  /// These name the fields inside each entry of the saved task and inventory arrays.
  /// </summary>
  private const string taskKey = "task";
  private const string triesKey = "tries";
  private const string completedKey = "completed";
  private const string itemKey = "item";
  private const string quantityKey = "quantity";
  /// <summary>
  /// Tasks are matched by exact string equality, so callers pass these constants to the task
  /// methods.
  /// </summary>
  public const string herbPickingScenario1 = "herb-picking-scenario-1";
	public const string herbPickingScenario2 = "herb-picking-scenario-2";
	public const string bisonHunt = "bison-hunt";
	public const string wolfAttackScenario1 = "wolf-attack-scenario-1";
	public const string wolfAttackScenario2 = "wolf-attack-scenario-2";
	public const string berryPickingScenario = "berry-picking-scenario";
	public const string pitJumpingScenario = "pit-jumping-scenario";
	public const string horseStealingScenario = "horse-stealing-scenario";
  /// <summary>
  /// These item names are seeded into the inventory on a new game.
  /// </summary>
  private const string lanceItem = "lance";
  private const string tomahawkItem = "tomahawk";
  private const string knifeItem = "knife";
  private const string arrowItem = "arrows";
  
  public enum UserLevel { Zero, One, Two, Three, Four, Five, Six, Seven }
  /// <summary>
  /// GameStage is saved and restored by name through ToString and Enum.Parse, so its numeric values
  /// never appear in the JSON.
  /// </summary>
  public enum GameStage { One = 0, Two = 4, Three = 5, Four = 6, Five = 7 }
	/// <summary>
	/// Each stage enum below is also saved by name, and a restore without its key falls back to
	/// LeftTipi.
	/// </summary>
	public enum HerbHuntStage { LeftTipi, InWolfTree, GoingToHerbPatch, FinishedPickingHerbs }
	public enum BuffaloHuntStage { LeftTipi, KilledAllBuffalo }
  public enum PitJumpingStage { LeftTipi, PastWolf, PastEntryGate, PastFirstPit, PastAllPits }
	public enum BerryPickingStage { LeftTipi, PickedBerries, EncouteredBear }
	public enum HorseStealingStage { LeftTipi, PassedTreeTest, PassedHorseTest, OnHorse }
  
  /// <summary>
  /// Holds one task's progress. The task list is saved as an array of objects with task, tries and
  /// completed fields.
  /// </summary>
  public class GameTaskData
  {
    public string task;
    public int tries;
    public bool completed;
    
    public GameTaskData(string theTask, int theTries = 0, bool isCompleted = false)
    {
      task = theTask;  tries = theTries; completed = isCompleted;
    }
  }
  
  /// <summary>
  /// Holds one item count, saved as an array entry with item and quantity fields.
  /// </summary>
  public class GameInventoryData 
  {
    public string item;
    public int quantity;

    public GameInventoryData(string theItem, int theQuantity = 0)
    {
      item = theItem;  quantity = theQuantity;
    }
  }
  
  private GameObject player;
	private TipiEntrance entrance;
  
  public GameStage currentGameStage;
  public UserLevel currentUserLevel;
  public string userID;
  public int score;
  public int lives;
  public float timeElapsed;
  public bool outsideOfTipi;
	/// <summary>
	/// JSONForCurrentState does not write this flag, so it is not part of the saved JSON.
	/// </summary>
	private bool playedTipiSickScene;
	private int numberOfHerbsPicked;
	public int numberOfBerriesPicked;
	public bool seenInstructionPage;
	
	public int currentNumberOfHerbs;
	public int currentNumberOfSickPeople;
	/// <summary>
	/// JSONForCurrentState does not write this field, the two below it or numberOfBuffaloKilled, so
	/// a restore leaves them unchanged.
	/// </summary>
	public int currentNumberOfWolves;
	public int currentNumberOfArrowsPerWolf;
	public int currentNumberOfBerries;

	public int numberOfBuffaloKilled;

	
	/// <summary>
	/// SetCurrentTask sets this. EndHerbPickingTask acts only while it names a herb-picking
	/// scenario, and it is not saved.
	/// </summary>
	public string currentTask = "none";
	public List<GameTaskData> tasks = new List<GameTaskData>();
	public List<string> easterEggs = new List<string>();
	public List<GameInventoryData> inventory = new List<GameInventoryData>();

	public HerbHuntStage herbHuntStage;
  public PitJumpingStage pitJumpingStage;
	public BuffaloHuntStage buffaloHuntStage;
	public BerryPickingStage berryPickingStage;
	public HorseStealingStage horseStealingStage;
  public Vector3 savedPosition;
  public Vector3 savedRotation;
  public bool hasSavedPosition;
	public bool firstLifeLost;
  
  private float timeElapsedInPreviousSession;
  
	public static bool restoring = false;

	#region MonoBehaviour Inteface

	void Start()
	{
		// Both lookups must succeed, because JSONForCurrentState, RestoreSavedPosition and
		// DecrementLives use these references without checking them.
		player = GameObject.FindWithTag("Player");  
		entrance = GameObject.Find("Entrance Trigger").GetComponent<TipiEntrance>();
		// This runs the new-game path, so the task and inventory lists already hold their defaults
		// before any saved string is merged in.
		Initialize(null);
	}
  
  #endregion

	/// <summary>
	/// With null, this sets new-game values and appends the default tasks and items. With a string,
	/// it restores from that string. The lists are never cleared here, so the null path appends
	/// again on every call, and the restore path keeps entries that are already present.
	/// </summary>
	public void Initialize(string JSONstate = null)
	{
		if (JSONstate == null)
		{
			userID = null;
			score = 0;
			lives = 10;
			currentUserLevel = UserLevel.One;
			currentGameStage = GameStage.One;
			timeElapsed = 0f;
      outsideOfTipi = false;
			herbHuntStage = HerbHuntStage.LeftTipi;
      hasSavedPosition = false;
			firstLifeLost = false;
      // Every task starts with zero tries and is not completed, and every item starts with
      // quantity zero.
      tasks.Add(new GameTaskData(herbPickingScenario1, 0, false));
		  tasks.Add(new GameTaskData(herbPickingScenario2, 0, false));
      tasks.Add(new GameTaskData(bisonHunt, 0, false));
      tasks.Add(new GameTaskData(wolfAttackScenario1, 0, false));
      tasks.Add(new GameTaskData(wolfAttackScenario2, 0, false));
      tasks.Add(new GameTaskData(berryPickingScenario, 0, false));
      tasks.Add(new GameTaskData(pitJumpingScenario, 0, false));
      tasks.Add(new GameTaskData(horseStealingScenario, 0, false));
      inventory.Add(new GameInventoryData(lanceItem, 0));
      inventory.Add(new GameInventoryData(tomahawkItem, 0));
      inventory.Add(new GameInventoryData(knifeItem, 0));
      inventory.Add(new GameInventoryData(arrowItem, 0));
		}
		else
		{
			JSONData theState = new JSONData();
			// The fields from here through inventory are read without a HasKey check, unlike the
			// optional fields further down.
			theState.Restore(JSONstate);
			userID = theState[userIDKey].GetString();
			score = theState[scoreKey].GetInt();
			lives = theState[livesKey].GetInt();
			// Level and stage are stored as enum names, and Enum.Parse throws on a name that is
			// not a member.
			currentUserLevel = (UserLevel)Enum.Parse(typeof(UserLevel), theState[userLevelKey].GetString());
			currentGameStage = (GameStage)Enum.Parse(typeof(GameStage), theState[gameStageKey].GetString());
			timeElapsed = theState[timeElapsedKey].GetFloat();
      
      JSONItem tasksJSON = theState[tasksKey];
      ArrayList tasksArray = tasksJSON.GetObject() as ArrayList;
      // Saved tasks are merged by name. A match updates tries and completed in place, an unknown
      // name is appended, and a default task with no saved entry keeps its values.
      foreach(object tasksArrayItem in tasksArray)
      {
        Hashtable taskTable = tasksArrayItem as Hashtable;
        string task = taskTable[taskKey] as string;
        // The `as int?` cast yields null for anything that is not a boxed int, and that null then
        // reads as 0. In the same way, a completed value that is not a boxed bool reads as false.
        int? tries = taskTable[triesKey] as int?;
        tries = tries.HasValue ? tries : 0;
        bool? completed = taskTable[completedKey] as bool?;
        completed = completed.HasValue ? completed : false;
        bool found = false;
        foreach(GameTaskData existingTask in tasks)
        {
          if (existingTask.task.Equals(task))
          {
            existingTask.tries = tries.Value;
            existingTask.completed = completed.Value;
            found = true;
            break;
          }
        }
        if (!found)
          tasks.Add(new GameTaskData(task, tries.Value, completed.Value));
      }

      JSONItem inventoryJSON = theState[inventoryKey];
      ArrayList inventoryArray = inventoryJSON.GetObject() as ArrayList;
      // Inventory is merged the same way, keyed by item name, and a quantity that is missing or
      // not an int reads as 0.
      foreach(object inventoryArrayItem in inventoryArray)
      {
        Hashtable inventoryTable = inventoryArrayItem as Hashtable;
        string invItem = inventoryTable[itemKey] as string;
        int? quantity = inventoryTable[quantityKey] as int?;
        quantity = quantity.HasValue ? quantity : 0;
        bool found = false;
        foreach(GameInventoryData item in inventory)
        {
          if (item.item.Equals(invItem))
          {
            item.quantity = quantity.Value;
            found = true;
            break;
          }
        }
        if (!found)
          inventory.Add(new GameInventoryData(invItem, quantity.Value));
      }

			if (theState.HasKey(easterEggKey))
			{
				JSONItem easterEggsJSON = theState[easterEggKey];
				ArrayList easterEggsArray = easterEggsJSON.GetObject() as ArrayList;
				// Eggs are appended without a duplicate check, so restoring into a list that
				// already holds an egg adds it a second time.
				foreach(string item in easterEggsArray)
				{
					easterEggs.Add(item);
				}
			}

      // Only the position key decides hasSavedPosition. If there is no rotation key, savedRotation
      // keeps its previous value.
      hasSavedPosition = theState.HasKey(positionKey);
      if (theState.HasKey(positionKey))
        savedPosition = theState[positionKey].GetVector3();

      if (theState.HasKey(rotationKey))
        savedRotation = theState[rotationKey].GetVector3();

			// Each optional field from here on falls back to its first stage, false or zero when
			// its key is absent.
			if (theState.HasKey(herbHuntStageKey))
			{
				herbHuntStage = (HerbHuntStage)Enum.Parse(typeof(HerbHuntStage), theState[herbHuntStageKey].GetString());
			}
			else
			{
				herbHuntStage = HerbHuntStage.LeftTipi;
			}

			if (theState.HasKey(buffaloHuntStageKey))
			{
				buffaloHuntStage = (BuffaloHuntStage)Enum.Parse(typeof(BuffaloHuntStage), theState[buffaloHuntStageKey].GetString());
			}
			else
			{
				buffaloHuntStage = BuffaloHuntStage.LeftTipi;
			}

			if (theState.HasKey(pitJumpingStageKey))
			{
				pitJumpingStage = (PitJumpingStage)Enum.Parse(typeof(PitJumpingStage), theState[pitJumpingStageKey].GetString());
			}
			else
			{
				pitJumpingStage = PitJumpingStage.LeftTipi;
			}

			if (theState.HasKey(berryPickingStageKey))
			{
				berryPickingStage = (BerryPickingStage)Enum.Parse(typeof(BerryPickingStage), theState[berryPickingStageKey].GetString());
			}
			else
			{
				berryPickingStage = BerryPickingStage.LeftTipi;
			}

			if (theState.HasKey(horseStealingStageKey))
			{
				horseStealingStage = (HorseStealingStage)Enum.Parse(typeof(HorseStealingStage), theState[horseStealingStageKey].GetString());
			}
			else
			{
				horseStealingStage = HorseStealingStage.LeftTipi;
			}

			if (theState.HasKey(outsideOfTipiKey))
			{
				outsideOfTipi = theState[outsideOfTipiKey].GetBool();
			}
			else
			{
				outsideOfTipi = false;
			}

    	if (theState.HasKey(numberOfHerbsPickedKey))
			{
				numberOfHerbsPicked = theState[numberOfHerbsPickedKey].GetInt();
			}
			else
			{
				numberOfHerbsPicked = 0;
			}

			if (theState.HasKey(numberOfBerriesPickedKey))
			{
				numberOfBerriesPicked = theState[numberOfBerriesPickedKey].GetInt();
			}
			else
			{
				numberOfBerriesPicked = 0;
			}

    	if (theState.HasKey(currentNumberOfSickPeopleKey))
			{
				currentNumberOfSickPeople = theState[currentNumberOfSickPeopleKey].GetInt();
			}
			else
			{
				// Tasks were merged above, so this check sees the saved completion. With herb
				// scenario 1 done the default is 24, otherwise it is 8.
				currentNumberOfSickPeople = GetTaskCompleted(herbPickingScenario1) ? 24 : 8;
			}

    	if (theState.HasKey(currentNumberOfHerbsKey))
			{
				currentNumberOfHerbs = theState[currentNumberOfHerbsKey].GetInt();
			}
			else
			{
				// The same rule applies here: 4 if herb scenario 1 is done, otherwise 3.
				currentNumberOfHerbs = GetTaskCompleted(herbPickingScenario1) ? 4 : 3;
			}

			if (theState.HasKey(seenInstructionPageKey))
			{
				seenInstructionPage = theState[seenInstructionPageKey].GetBool();
			}
			else
			{
				seenInstructionPage = false;
			}

			if (theState.HasKey(firstLifeLostKey))
			{
				firstLifeLost = theState[firstLifeLostKey].GetBool();
			}
			else
			{
				firstLifeLost = false;
			}
		}
			
    // This is the baseline for the save timer. JSONForCurrentState adds realtimeSinceStartup to
    // it, so the time run so far is taken off: 120 s from the save plus 30 s of play writes 150.
    timeElapsedInPreviousSession = timeElapsed - Time.realtimeSinceStartup;
	}
  
  /// <summary>
  /// This moves the player only when the last restore found a saved position, so call it after
  /// Initialize with a string.
  /// </summary>
  public void RestoreSavedPosition()
  {
    if (hasSavedPosition)
    {
      player.transform.position = savedPosition;
      player.transform.eulerAngles = savedRotation;
    }
  }

  /// <summary>
  /// Builds the save from the current fields, using indexed keys for array entries. Position and
  /// rotation come from the player's live transform, not from savedPosition.
  /// </summary>
  public string JSONForCurrentState()
  {
    JSONData theState = new JSONData();

    theState[userIDKey].Set(this.userID);
		theState[scoreKey].Set(this.score);
		theState[livesKey].Set(this.lives);
		theState[userLevelKey].Set(this.currentUserLevel.ToString());
		theState[gameStageKey].Set(this.currentGameStage.ToString());
		// The baseline set in Initialize plus the time since startup gives the total play time
		// across sessions.
		theState[timeElapsedKey].Set(timeElapsedInPreviousSession + Time.realtimeSinceStartup);
    
    int i=0;
    foreach (GameTaskData item in tasks)
    {
      // Entries are written at indexes 0, 1, 2 and so on in list order, which forms the array that
      // Initialize reads back.
      theState[tasksKey][i][taskKey].Set(item.task);
      theState[tasksKey][i][triesKey].Set(item.tries);
      theState[tasksKey][i][completedKey].Set(item.completed);
      i++;
    }

    i=0;
    foreach (GameInventoryData item in inventory)
    {
      theState[inventoryKey][i][itemKey].Set(item.item);
      theState[inventoryKey][i][quantityKey].Set(item.quantity);
      i++;
    }

		i=0;
		foreach (string item in easterEggs)
		{
			theState[easterEggKey][i].Set(item);
			i++;
		}

    theState[positionKey].SetVector3(player.transform.position);
    theState[rotationKey].SetVector3(player.transform.eulerAngles);
		theState[herbHuntStageKey].Set(herbHuntStage.ToString());
    theState[pitJumpingStageKey].Set(pitJumpingStage.ToString());
		theState[buffaloHuntStageKey].Set(buffaloHuntStage.ToString());
		theState[berryPickingStageKey].Set(berryPickingStage.ToString());
		theState[horseStealingStageKey].Set(horseStealingStage.ToString());
		theState[outsideOfTipiKey].Set(outsideOfTipi);
		theState[numberOfHerbsPickedKey].Set(numberOfHerbsPicked);
		theState[numberOfBerriesPickedKey].Set(numberOfBerriesPicked);
		theState[currentNumberOfSickPeopleKey].Set(currentNumberOfSickPeople);
		theState[currentNumberOfHerbsKey].Set(currentNumberOfHerbs);
		theState[seenInstructionPageKey].Set(seenInstructionPage);
		theState[firstLifeLostKey].Set(firstLifeLost);

    return theState.Checkpoint();
  }
	
	public void SendGameStateUpdateMessage()
	{
		// Passes the update on to the shared GameController instance.
		GameController.controller.UpdateGameState();
	}

  /// <summary>
  /// Clears progress on every task but keeps the list and its names.
  /// </summary>
  public void ResetAllTasks()
  {
    foreach (GameTaskData item in tasks)
    {
      item.tries = 0;
      item.completed = false;
    }
  }
  
  /// <summary>
  /// Updates only the first task with a matching name and counts the success as one more try. An
  /// unknown name changes nothing.
  /// </summary>
  public void SetTaskCompleted(string theTask)
  {
    foreach (GameTaskData item in tasks)
    {
      if (item.task.Equals(theTask))
      {
        item.tries++;
        item.completed = true;
        break;
      }
    }    
  }
  
  /// <summary>
  /// An unknown task name reads as not completed.
  /// </summary>
  public bool GetTaskCompleted(string theTask)
  {
    foreach (GameTaskData item in tasks)
    {
      if (item.task.Equals(theTask))
      {
        return item.completed;
      }
    }
    return false;
  }

  public void SetCurrentTask(string theTask)
  {
    currentTask = theTask;
  }

	/// <summary>
	/// This is also true once herb scenario 1 is complete, which covers a restored game, since the
	/// flag itself is not saved.
	/// </summary>
	public bool PlayedTipiSickScene()
	{
		return playedTipiSickScene || GetTaskCompleted(herbPickingScenario1);
	}

	public void SetPlayedTipiSickScene(bool flag)
	{
		playedTipiSickScene = flag;
	}

	public bool FinishedHerbPicking()
	{
		return herbHuntStage == HerbHuntStage.FinishedPickingHerbs;
	}

	public int NumberOfHerbsPicked()
	{
    return numberOfHerbsPicked;
  }
  
  public void SetNumberOfHerbsPicked(int num)
  {
    numberOfHerbsPicked = num;
  }

  /// <summary>
  /// Acts only while the current task is one of the two herb scenarios. It counts a try and sets
  /// completed to the given result, so a failure clears an earlier success, and then it hides the
  /// HUD counter.
  /// </summary>
  public void EndHerbPickingTask(bool success)
  {
    if (currentTask != herbPickingScenario1
			  && currentTask != herbPickingScenario2)
      return;

    foreach (GameTaskData task in tasks)
    {
      if (task.task == currentTask)
      {
        task.tries++;
        task.completed = success;
        break;
      }
    }
    GameHUD.TheGameHUD().HideCounter();
  }

  /// <summary>
  /// Adds to the first item with that name. A name that is not in the list is ignored, and a
  /// negative number lowers the count.
  /// </summary>
  public void AddToInventory(string item, int number=1)
  {
    foreach (GameInventoryData invItem in inventory)
    {
      if (invItem.item.Equals(item))
      {
        invItem.quantity += number;
        break;
      }
    }
  }

  /// <summary>
  /// Sets the quantity to 1 rather than adding to it, so repeated calls leave it at 1.
  /// </summary>
  public void AddUniqueToInventory(string item)
  {
    foreach (GameInventoryData invItem in inventory)
    {
      if (invItem.item.Equals(item))
      {
        invItem.quantity = 1;
        break;
      }
    }
  }

  /// <summary>
  /// The web player message fires only on the first loss. Because firstLifeLost is saved, it does
  /// not fire again after a restore.
  /// </summary>
  public void DecrementLives()
  {
    lives --;
		if (!firstLifeLost)
		{
			firstLifeLost = true;
			entrance.ReturnToWebPlayerWithMessage("ShowAfterlifeMovie", string.Empty, string.Empty, string.Empty);
		}
  }
  
  /// <summary>
  /// Returns null when no object carries the GameState tag.
  /// </summary>
  public static GameState TheState()
  {
    GameObject gsObj = GameObject.FindWithTag("GameState");
    if (gsObj == null)
      return null;
    else
      return gsObj.GetComponent<GameState>();
  }
}
