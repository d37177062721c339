/*
 * Tests saving, restoring and the bridge between the page and the 3D world. Messages are sent as
 * the page would send them, and the results are read from printed lines, the server's recorded
 * posts, the game state and object positions. The save tests follow a queue that posts one save at
 * a time and retries failures. The restore tests use hand-written or captured saves and check the
 * prompts, page functions and player position that each stage and sub-stage leads to. Each table
 * row gets a new Play, so its statics and scene start fresh.
 */
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class SaveAndBridgeTests
{
	/// <summary>
	/// JsonEncode turns the save into a JSON string value, so its quotes are escaped inside the
	/// message's gameState field.
	/// </summary>
	static string Restore(string save) =>
		Play.Message("RestoreGameState", ",\"username\":\"bob\",\"gameState\":" + Procurios.Public.JSON.JsonEncode(save));

	/// <summary>A small hand-written save with the keys GameState.Initialize requires.</summary>
	static string Save(string stage, bool outside, bool herbs1Done = false, string more = "") =>
		"{\"userID\":\"bob\",\"score\":0,\"lives\":10,\"userLevel\":\"One\",\"gameStage\":\"" + stage + "\",\"timeElapsed\":0," +
		"\"tasks\":[{\"task\":\"herb-picking-scenario-1\",\"completed\":" + (herbs1Done ? "true" : "false") + "}],\"inventory\":[]," +
		"\"outsideOfTipi\":" + (outside ? "true" : "false") + ",\"position\":{\"x\":5,\"y\":0,\"z\":7}" + more + "}";

	/// <summary>
	/// Builds a page command of the form: URL, a space, then a JSON payload with a datatype and its
	/// values.
	/// </summary>
	static string Fields(string url, string payload) => "page QueueDatabaseAccessWithFieldsTask " + url + " " + payload;

	/// <summary>
	/// Looks up a scene object by name or path and gives its world position.
	/// </summary>
	static Vector3 At(string name) => GameObject.Find(name).transform.position;
	/// <summary>
	/// Positions count as equal within 0.01 units, which absorbs float rounding after a teleport.
	/// </summary>
	static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.01f;

	[Fact]
	public void SavePostsTheCheckpointAndUpdateGameStateAndQuitHandsItToThePage()
	{
		using var play = new Play();
		play.NewGame("bob");
		string printed = play.Do(Play.Message("StartThirdGameStage"));
		// The printed post lists the fields in the order action, userid, jsondata.
		Assert.Contains("game-log: POST http://www.game-studio.example/spiritlake_db/gamelogDB_v2.php action=save-db-state userid=bob jsondata={", printed);
		// The last recorded post is the stage-three checkpoint; its jsondata is parsed as real
		// JSON to check types as well as values.
		JsonElement saved = JsonDocument.Parse(play.Runner.Server.Posts.Last().Field("jsondata")).RootElement;
		Assert.Equal("Three", saved.GetProperty("gameStage").GetString());
		Assert.Contains(saved.GetProperty("inventory").EnumerateArray(), i => i.GetProperty("item").GetString() == "lance" && i.GetProperty("quantity").GetInt32() == 1);
		Assert.Equal(8, saved.GetProperty("tasks").GetArrayLength());
		Assert.Equal(-10, saved.GetProperty("position").GetProperty("x").GetDouble());

		// UpdateGameStateAndQuit only queues the state for the page; it arrives on the next page
		// load, and the game does not quit.
		printed = play.Do(Play.Message("UpdateGameStateAndQuit"), "page ExecuteOnPageLoad");
		Assert.Contains("page function: CallWindowFunction(UpdateGameStateAndQuit, {", printed);
		Assert.DoesNotContain("the game has quit", printed);

		printed = play.Do("page UpdateGameState {\"gameStage\":\"Two\"}");
		// The page's own UpdateGameState posts its argument unchanged as jsondata, to a different
		// log URL from the checkpoint saves.
		Assert.Contains("game-log: POST http://www.gamestudio.example/fishlake_db/gamelogDB.php action=save-db-state userid=bob jsondata={\"gameStage\":\"Two\"}", printed);
	}

	[Fact]
	public void RestoringACheckpointPutsThePlayerBackInThatStage()
	{
		using var play = new Play();
		play.NewGame("bob");
		play.Do(Play.Message("StartThirdGameStage"), "press return", "goto Hunting Station");
		// The captured save is taken at the Hunting Station during stage three, after the
		// stage-three start box has been closed.
		string save = play.State.JSONForCurrentState();
		play.Do(Play.Message("GoToNextGameStage"), "press return");
		Assert.Equal(GameState.GameStage.Four, play.State.currentGameStage);

		// Restoring after moving on to stage four brings back stage three, shows its start box
		// again and puts the player at the saved spot.
		string printed = play.Do(Restore(save));
		Assert.Contains("hud: box: Follow this path to start the buffalo hunt!", printed);
		Assert.Equal(GameState.GameStage.Three, play.State.currentGameStage);
		Assert.True(Near(At("Hunting Station"), GameObject.FindWithTag("Player").transform.position));
	}

	[Fact]
	public void PageBridgeCallsAndTheSwapBetweenPageAnd3DWorld()
	{
		using var play = new Play();
		play.NewGame();
		// LogFromWeb is logged with a "DB Access:" prefix, TestMessage logs that it ran, and
		// GoToExternalURL opens the given URL.
		string printed = play.Do("page LogFromWeb hello from the page", "page TestMessage", "page GoToExternalURL http://www.example.org/");
		Assert.Contains("log: DB Access: hello from the page", printed);
		Assert.Contains("log: Executed TestMessage", printed);
		Assert.Contains("open url: http://www.example.org/", printed);

		Camera main = GameObject.Find("Main Camera").GetComponent<Camera>(), web = GameObject.Find("Web Camera").GetComponent<Camera>();
		GameObject player = GameObject.FindWithTag("Player");
		AudioSource forest = GameObject.Find("Entrance Trigger/Forest Sound").GetComponent<AudioSource>();
		// First the page is shown, then the 3D world. While the page is shown, the web camera is
		// on and the main camera, the HUD, the forest sound and the player controls are off. In
		// the world, the main listener is on and the web listener off.
		foreach (bool page in new[] { true, false })
		{
			play.Do(Play.Message(page ? "UpdateGameStateAndQuit" : "ShowingGamePlayer"));
			Assert.Equal(page, web.enabled);
			Assert.Equal(!page, main.enabled);
			Assert.Equal(!page, main.GetComponent<AudioListener>().enabled && !web.GetComponent<AudioListener>().enabled);
			Assert.Equal(!page, GameHUD.TheGameHUD().showHUD);
			Assert.Equal(!page, forest.isPlaying);
			Assert.Equal(!page, player.GetComponent<CharacterMotor>().enabled && player.GetComponent<FPSKeyboardController>().enabled);
		}

		// QuitGame prints that the game has quit and marks the runner as quit.
		Assert.Contains("the game has quit", play.Do(Play.Message("QuitGame")));
		Assert.True(play.Runner.Quit);
	}

	[Fact]
	public void NextStageAndGoToLevelStartTheStage()
	{
		using var play = new Play();
		play.NewGame();
		play.Do(Play.Message("StartSecondGameStage"), "press return");
		// From stage two, GoToNextGameStage starts stage three with its start box and moves the
		// player to its start marker.
		string printed = play.Do(Play.Message("GoToNextGameStage"));
		Assert.Contains("hud: box: Follow this path to start the buffalo hunt!", printed);
		Assert.Equal(GameState.GameStage.Three, play.State.currentGameStage);
		Assert.True(Near(At("Level3StartMarker"), GameObject.FindWithTag("Player").transform.position));

		// GoToLevel 5, sent to the First Person Controller, jumps straight to stage five and its
		// start marker.
		printed = play.Do("press return", "send \"First Person Controller\" GoToLevel 5");
		Assert.Contains("hud: box: Follow this path to the corral where the horses are kept.", printed);
		Assert.Equal(GameState.GameStage.Five, play.State.currentGameStage);
		Assert.True(Near(At("Level5StartMarker"), GameObject.FindWithTag("Player").transform.position));
		// The tasks were reset, so the stage start counts each earlier task once again.
		Assert.All(play.State.tasks.Where(t => t.completed), t => Assert.Equal(1, t.tries));
	}

	// ---- the rules ----

	[Fact]
	public void QueueSendsOneAtATimeInOrderAndGivesUpAfterFourTries()
	{
		using var play = new Play();
		play.NewGame("bob");
		// With the server stopped, the stage-two save fails each try. Later saves and the page's
		// task queue behind it, and "run 4" advances time for the retries.
		string printed = play.Do("server stop", Play.Message("StartSecondGameStage"), "run 4", "run 4", "run 4",
			Play.Message("StartThirdGameStage"), Fields("http://log/after.php", "{\"datatype\":\"object\",\"values\":{\"n\":\"1\"}}"),
			"run 4", "server start", "run 4", "run 4");
		// The stage two save is sent, retried three times and given up; the saves queued behind it wait,
		// then go out in order once the server is back.
		int giveUp = printed.IndexOf("log: Reached maximum number of retries without success");
		// Counts failures before the give-up line: four matches split the text into five pieces,
		// so one try plus three retries.
		Assert.Equal(4, printed.Substring(0, giveUp).Split("with error:").Length - 1);
		var posts = play.Runner.Server.Posts;
		// The recorded posts are the stage-three save, then the page's task, in the order they
		// were queued.
		Assert.Equal(2, posts.Count);
		Assert.Contains("\"gameStage\":\"Three\"", posts[0].Field("jsondata"));
		Assert.Equal("http://log/after.php", posts[1].Url);
		// Each failing save gets its own four tries, also after one that went out on its last try.
		string later = play.Do("server stop", Play.Message("StartFourthGameStage"), "run 4", "run 3", "server start", "run 3",
			"server stop", Play.Message("StartFifthGameStage"), "run 4", "run 3", "server start", "run 3");
		Assert.DoesNotContain("Reached maximum number of retries", later);
		Assert.Contains("\"gameStage\":\"Five\"", play.Runner.Server.Posts.Last().Field("jsondata"));
	}

	[Fact]
	public void PageTasksPostTheirFieldsByDatatypeAndTheObsoleteOneIsSkipped()
	{
		using var play = new Play();
		play.NewGame();
		// The five tasks are: object values, a serializearray name/value list, an unknown
		// datatype, the obsolete QueueDatabaseAccessTask form, and another object.
		string printed = play.Do(
			Fields("http://log/a.php", "{\"datatype\":\"object\",\"values\":{\"action\":\"log\",\"count\":3}}"),
			Fields("http://log/b.php", "{\"datatype\":\"serializearray\",\"values\":[{\"name\":\"action\",\"value\":\"log\"},{\"name\":\"who\",\"value\":\"bob\"}]}"),
			Fields("http://log/c.php", "{\"datatype\":\"other\",\"values\":{\"action\":\"log\"}}"),
			"page QueueDatabaseAccessTask http://log/d.php {\"action\":\"log\"}",
			Fields("http://log/e.php", "{\"datatype\":\"object\",\"values\":{\"after\":\"obsolete\"}}"));
		// Each of the five tasks, the skipped one included, calls ExecuteDBAccessCallback on the
		// page.
		Assert.Equal(5, printed.Split("page function: CallWindowFunction(ExecuteDBAccessCallback)").Length - 1);
		Assert.Contains("log: -----Error------- DB task has obsolete payload type", printed);
		// Skip(1) drops the save posted during the new game.
		var posts = play.Runner.Server.Posts.Skip(1).ToList();
		Assert.Equal(new[] { "a", "b", "c", "e" }, posts.Select(p => p.Url.Substring(11, 1)));
		// Object fields are sorted before comparing, since their order is not checked; the number
		// 3 is posted as "3".
		Assert.Equal(new[] { "action=log", "count=3" }, posts[0].Fields.Select(f => f.Key + "=" + f.Value).OrderBy(f => f));
		Assert.Equal(new[] { "action=log", "who=bob" }, posts[1].Fields.Select(f => f.Key + "=" + f.Value));
		// An unknown datatype still posts, but with an empty form.
		Assert.Empty(posts[2].Fields);
		Assert.Equal("obsolete", posts[3].Field("after"));
	}

	[Fact]
	public void AQueuedPageFunctionRunsOnceOnTheNextPageLoad()
	{
		using var play = new Play();
		play.NewGame();
		play.Do("enter StartHere");
		// Entering StartHere queues SendUserInformation. The first Loaded7GenDocument delivers it,
		// and the second does not repeat it.
		string printed = play.Do("page Loaded7GenDocument", "page ExecuteOnPageLoad", "page Loaded7GenDocument");
		Assert.Single(printed.Split("CallWindowFunction(SendUserInformation").Skip(1));
		// "> page ExecuteOnPageLoad" is the echoed command, so the call must print before that
		// command runs.
		Assert.Contains("page function: CallWindowFunction(SendUserInformation, , , )", printed.Substring(0, printed.IndexOf("> page ExecuteOnPageLoad")));
	}

	[Fact]
	public void ResumeHooksRunOnceThenNotOnTheNextResume()
	{
		using var play = new Play();
		play.NewGame();
		// Reaches the wolf tree platform during the herb search, then clears the page queue so
		// only the resume messages print.
		play.Do(Play.Message("StartHerbSearch"), "press return", "goto Wolf Tree Platform", "page ExecuteOnPageLoad");
		string printed = play.Do(Play.Message("ResumeGame"), Play.Message("ShowingGamePlayer"), Play.Message("ResumeGame"));
		// The wolf scene starts on the first ResumeGame only; score 100 and the InWolfTree stage
		// come from that one start.
		Assert.Single(printed.Split("log: Starting wolf scene").Skip(1));
		Assert.Equal(100, play.State.score);
		Assert.Equal(GameState.HerbHuntStage.InWolfTree, play.State.herbHuntStage);
	}

	[Fact]
	public void RestoreGameDataShowsWhatEachStageAndSubStageAsks()
	{
		// save; lines printed; where the player ends (a marker, the saved spot, the horse) | the sign turned back
		var table = new (string save, string printed, string at)[]
		{
			(Save("One", false), "CallWindowFunction(SetHerbSearchParams, false, 24, )|CallWindowFunction(PlaySickFamilyMovie, {", null),
			(Save("One", false, true), "CallWindowFunction(SetHerbSearchParams, false, 96, )|CallWindowFunction(PlayReturnedWithHerbsMovie, 0, 96, english)", null),
			(Save("One", true), "there are 8 sick people. You need 3 herbs", "saved"),
			(Save("One", true, true), "CallWindowFunction(SetHerbSearchParams, false, 96, )|there are 24 sick people. You need 4 herbs", "saved"),
			(Save("One", true, more: ",\"herbHuntStage\":\"InWolfTree\""), "box: The rabid wolves have chased you up a tree!!!", "saved"),
			(Save("One", true, more: ",\"herbHuntStage\":\"GoingToHerbPatch\""), "log: A palpable hit!", "saved"),
			(Save("One", true, more: ",\"herbHuntStage\":\"FinishedPickingHerbs\",\"numberOfHerbsPicked\":5"), "hud: counter: 5", "saved"),
			(Save("Two", true), "path to the lake", "SecondLevelStartMarker"),
			(Save("Two", true, more: ",\"pitJumpingStage\":\"PastAllPits\""), "box: Run back and tell the tribe about the settlers!", "saved"),
			(Save("Two", false), "CallWindowFunction(ResumeBeginningOfSecondGameStage, , , )", null),
			(Save("Three", true), "buffalo hunt!", "saved"),
			(Save("Three", true, more: ",\"buffaloHuntStage\":\"KilledAllBuffalo\""), "buffalo hunt!", "saved|Level 3 Sign"),
			(Save("Three", false), "CallWindowFunction(PlayGrandfatherSettlers, , , )", "Level3StartMarker"),
			(Save("Four", true), "berry patch.", "saved"),
			(Save("Four", true, more: ",\"berryPickingStage\":\"PickedBerries\""), "berry patch", "saved|Level 4 Sign"),
			(Save("Four", false), "CallWindowFunction(ShowFormAfterFirstBuffaloHunt, , , )", "Level4StartMarker"),
			(Save("Five", true), "to the corral", "saved"),
			(Save("Five", true, more: ",\"horseStealingStage\":\"OnHorse\""), "corral", "horse|Level 5 Sign"),
			(Save("Five", false, more: ",\"numberOfBerriesPicked\":12"), "CallWindowFunction(ShowFormAfterBerryPicking, 12, , )", "Level5StartMarker"),
		};
		// For each row: New Game, restore the save, one page load, then show the 3D world.
		foreach (var (save, lines, at) in table)
		{
			using var play = new Play();
			string printed = play.Do("button New Game", Restore(save), "page ExecuteOnPageLoad", Play.Message("ShowingGamePlayer"));
			// Expected lines are joined with '|', and each must appear in the output.
			foreach (string line in lines.Split('|'))
				Assert.True(printed.Contains(line), save + " should print " + line);
			// At most two pieces means PlaySickFamilyMovie was asked for at most once.
			Assert.True(printed.Split("PlaySickFamilyMovie,").Length <= 2, save + " should ask for the sick family movie once at most");
			// A null place means no position check. "saved" is the save's spot (5, 0, 7), and
			// "horse" means the player object is gone and the horse camera is on.
			string[] where = (at ?? "").Split('|');
			GameObject player = GameObject.FindWithTag("Player");
			if (where[0] == "horse")
				Assert.True(player == null && GameObject.Find("Horse Camera").GetComponent<Camera>().enabled
					&& play.State.horseStealingStage == GameState.HorseStealingStage.OnHorse, save + " should be on the horse, stage OnHorse");
			else if (where[0] != "")
				Assert.True(Near(where[0] == "saved" ? new Vector3(5, 0, 7) : At(where[0]), player.transform.position), save + " at " + where[0]);
			// A second part names a sign that must point back to the tipi.
			if (where.Length > 1)
				Assert.True(GameObject.Find(where[1]).GetComponent<SignManager>().pointsToTipi, save + " should go back");
		}
	}
}
