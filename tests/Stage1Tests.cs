/*
 * Plays the first game stage through the Play harness. Each test starts a game, feeds commands and
 * page messages to Do, and checks the printed text, the GameState fields and objects in the scene.
 * The tests cover sign-in, the first tipi visit, the wolf tree, the flower station and the return
 * with the herbs. Shared helpers reach the tree with chosen counts, fetch the main sign and read
 * the path the player is held to. Every Play is created with using, so it is disposed when the
 * test ends.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class Stage1Tests
{
	/// <summary>
	/// Each name keeps its own quotes so that a name with spaces stays a single argument once it is
	/// joined into an "enter", "exit" or "goto" command.
	/// </summary>
	const string Tipi = "\"Entrance Trigger\"", Tree = "\"Wolf Tree Hunting Station\"", Station = "\"Flower Pick Station\"";
	const string RightBunch = "click \"Purple Coneflower Bunch\"";
	/// <summary>
	/// One shot as a command sequence: wait five seconds, then hold ctrl for a tenth of a second.
	/// The tests follow it with a collide command, which decides what the arrow hits.
	/// </summary>
	static readonly string[] Shot = { "run 5", "hold ctrl", "run 0.1", "release ctrl" };

	[Fact]
	public void SignInStartsTheGameAndTheTipiAsksForTheSickFamilyMovieOnce()
	{
		// Disposing the Play at the end of the test clears it away before the next test builds its
		// own.
		using var play = new Play();
		// The second argument to Message is a JSON fragment that begins with a comma, so it is
		// added to the message's own fields. Here it carries the user name and the two background
		// volumes.
		string signIn = play.Do("button New Game",
			Play.Message("NewUser", ",\"username\":\"ann\",\"backgroundForestVolume\":0.3,\"backgroundCampVolume\":0.2"),
			Play.Message("ShowingGamePlayer"));
		Assert.Contains("game-log: POST http://www.game-studio.example/spiritlake_db/gamelogDB_v2.php action=save-db-state userid=ann jsondata={", signIn);
		// The sign-in save must reach the server, which keeps it by user id and not only in the
		// printed log.
		Assert.Contains("\"userID\":\"ann\"", play.Runner.Server.KeptState("ann"));
		Assert.Equal("ann", play.State.userID);
		// Each volume goes to its own source: the camp value 0.2 to Camp Sound and the forest
		// value 0.3 to Forest Sound, so a swap fails one of these two checks.
		Assert.Equal(0.2f, GameObject.Find("Entrance Trigger/Camp Sound").GetComponent<AudioSource>().volume);
		Assert.Equal(0.3f, GameObject.Find("Entrance Trigger/Forest Sound").GetComponent<AudioSource>().volume);
		Assert.Contains("hud: box: Follow the path to the Tipis.", signIn);

		// StartHere is entered twice and the page loads twice. The single match checked next shows
		// that the user information is sent only once.
		string start = play.Do("press return", "enter StartHere", "exit StartHere", "enter StartHere",
			"page ExecuteOnPageLoad", "page ExecuteOnPageLoad", "enter \"Instruction Collider\"");
		Assert.Single(Regex.Matches(start, @"page function: CallWindowFunction\(SendUserInformation, , , \)"));
		Assert.Equal("Start Path To Tipi", CurrentPath());
		Assert.False(play.State.seenInstructionPage);
		Assert.Equal(0, play.State.score);

		// The first entry into the tipi hands the page a checkpoint that begins with the
		// first-person controller's position.
		string tipi = play.Do("goto " + Tipi, "enter " + Tipi, "page ExecuteOnPageLoad");
		Assert.Contains("page function: CallWindowFunction(PlaySickFamilyMovie, {\"FirstPersonController\":{\"position\":", tipi);
		// StartHerbSearch without counts uses the defaults checked below: 8 people, 3 herbs, 7
		// wolves and 5 arrows for each wolf. Entering again after that no longer asks for the
		// movie.
		string again = play.Do(Play.Message("StartHerbSearch"), Play.Message("ShowingGamePlayer"), "press return",
			"exit " + Tipi, "enter " + Tipi, "page ExecuteOnPageLoad");
		Assert.DoesNotContain("PlaySickFamilyMovie", again);
		Assert.Contains("Remember, there are 8 sick people. You need 3 herbs for each person.", again);
		Assert.Equal((7, 5), (play.State.currentNumberOfWolves, play.State.currentNumberOfArrowsPerWolf));
	}

	[Fact]
	public void HerbHuntGoesFromTheWolfTreeToTheFlowersAndBackToTheTipi()
	{
		using var play = new Play();
		play.NewGame();
		// Counts given in the message replace the defaults. They are one wolf, two arrows for each
		// wolf, five people and two herbs.
		string hunt = play.Do(Play.Message("StartHerbSearch", ",\"numberOfWolves\":1,\"numberOfArrowsPerWolf\":2,\"numberOfPeople\":5,\"numberOfHerbs\":2"),
			Play.Message("ShowingGamePlayer"));
		Assert.Contains("Remember, there are 5 sick people. You need 2 herbs for each person.", hunt);
		Assert.Equal("herb-picking-scenario-1", play.State.currentTask);
		// While the hunt runs, the main sign does not point to the tipi.
		Assert.False(MainSign().pointsToTipi);

		// Walking forward for five seconds brings up a page. After the page loads, the game
		// resumes and the player climbs into the tree.
		string wolves = play.Do("press return", "hold w", "run 5", "release w", "page ExecuteOnPageLoad",
			Play.Message("ShowingGamePlayer"), "press return", "enter " + Tree);
		Assert.Contains("page function: CallWindowFunction(PlayWolfMovie, 1, english, )", wolves);
		Assert.Contains("hud: box: The rabid wolves have chased you up a tree!!!", wolves);
		Assert.True(Vector3.Distance(GameObject.Find("Wolf Tree Platform").transform.position, GameObject.FindWithTag("Player").transform.position) < 0.5f);
		Assert.NotNull(GameObject.Find("Bow and Arrow"));

		// The arrow allowance is wolves times arrows for each wolf, which is 1 × 2 = 2. The bonus
		// is 5 for each arrow left over: 2 − 1 = 1, so 5. The score of 205 is 100 already held,
		// plus 100 for the kill, plus 5.
		string killed = play.Do(Shot.Concat(new[] { "collide \"Wolf 1\" \"Arrow(Clone)\"", "run 3" }).ToArray());
		Assert.Contains("You have received 100 points plus 5 points for only using 1 arrows.", killed);
		Assert.Equal(205, play.State.score);
		play.Do("press return", "exit " + Tree);
		Assert.Equal("Wolves To Flowers Path", CurrentPath());

		// The yellow bunch is the wrong choice and the purple one is right. Typing 2 and waiting
		// 10.5 seconds lets the counter reach 2, and one more second brings the finished text.
		string flowers = play.Do("goto " + Station, "enter " + Station, "press return", "click \"Yellow Flower Bunch\"", RightBunch,
			"mouse", "type 2", "press return", "run 10.5");
		Assert.Contains("hud: label: Incorrect Please try again.", flowers);
		Assert.Contains("hud: label: Correct. How many herbs do you want to pick?", flowers);
		Assert.Contains("hud: counter: 2", flowers);
		Assert.Contains("hud: box: Excellent! You have picked the herbs that the family need.", play.Do("run 1"));
		Assert.Equal("Return From Flowers Path", CurrentPath());

		string back = play.Do("press return", "exit " + Station, "goto " + Tipi, "enter " + Tipi, "page ExecuteOnPageLoad");
		// The call carries the herbs picked and the herbs needed. The herbs needed are herbs for
		// each person times people: 2 × 5 = 10.
		Assert.Contains("page function: CallWindowFunction(PlayReturnedWithHerbsMovie, 2, 10, english)", back);
		Assert.Equal(1, play.State.tasks[0].tries);

		// The second hunt has its own defaults: 24 people and 4 herbs. Starting it marks the first
		// scenario as done.
		string second = play.Do(Play.Message("StartSecondHerbHunt"), Play.Message("ShowingGamePlayer"));
		Assert.Contains("Remember, there are 24 sick people. You need 4 herbs for each person.", second);
		Assert.True(play.State.GetTaskCompleted("herb-picking-scenario-1"));
		Assert.Equal("herb-picking-scenario-2", play.State.currentTask);
		// When the stage ends, the game moves to stage Two and the second scenario is also marked
		// done.
		play.Do("press return", Play.Message("FirstGameStageCompleted"));
		Assert.Equal(GameState.GameStage.Two, play.State.currentGameStage);
		Assert.True(play.State.GetTaskCompleted("herb-picking-scenario-2"));
	}

	[Fact]
	public void HerbCountReplyRefusesTextAndAHundredOrMore()
	{
		using var play = new Play();
		play.NewGame();
		IntoTheTree(play, ",\"numberOfWolves\":1");
		play.Do("exit " + Tree, "goto " + Station, "enter " + Station, "press return", RightBunch);

		// Text that is not a number is refused. The field keeps what was typed, the prompt stays
		// and no counter appears. The "hud" command prints what the HUD shows.
		play.Do("mouse", "type some", "press return");
		string refused = play.Do("hud");
		Assert.Contains("hud: field: some", refused);
		Assert.Contains("hud: label: Correct. How many herbs do you want to pick?", refused);
		Assert.DoesNotContain("counter", refused);

		// The limit is below 100: the value 100 is refused and 99 is the highest one accepted,
		// which starts the counter at 0.
		string high = play.Do(RightBunch, "mouse", "type 100", "press return");
		Assert.Contains("hud: label: Way too high. Pick a number less than 100.", high);
		Assert.DoesNotContain("counter", high);
		string picking = play.Do("mouse", "type 99", "press return");
		Assert.Contains("hud: label: OK! Let's pick some herbs!", picking);
		Assert.Contains("hud: counter: 0", picking);
	}

	[Fact]
	public void AWolfHitTwiceIsCountedOnceAndEveryArrowFiredCounts()
	{
		using var play = new Play();
		play.NewGame();
		IntoTheTree(play, ",\"numberOfWolves\":2,\"numberOfArrowsPerWolf\":5");
		// Wolf 1 is hit by two arrows but is counted as killed only once, so one wolf of the two
		// is still alive and no congratulations are printed.
		string twice = play.Do(Shot.Concat(new[] { "collide \"Wolf 1\" \"Arrow(Clone)\"" }).Concat(Shot)
			.Concat(new[] { "collide \"Wolf 1\" \"Arrow(Clone)\"", "run 3" }).ToArray());
		Assert.Single(Regex.Matches(twice, "A palpable hit!"));
		Assert.DoesNotContain("Congratulations", twice);

		// Three arrows have been fired in all, including the second one at the already dead wolf.
		// The allowance is 2 × 5 = 10, so the bonus is (10 − 3) × 5 = 35, and the score is 100 +
		// 100 + 35 = 235.
		string pack = play.Do(Shot.Concat(new[] { "collide \"Wolf 2\" \"Arrow(Clone)\"", "run 3" }).ToArray());
		Assert.Contains("You have received 100 points plus 35 points for only using 3 arrows.", pack);
		Assert.Equal(235, play.State.score);
	}

	[Fact]
	public void AnArrowInFlightLeavesTheAimToTheBow()
	{
		using var play = new Play();
		play.NewGame();
		play.Do(Play.Message("StartHerbSearch"), "press return", "enter " + Tree);
		play.Do(Shot);
		Transform bow = GameObject.FindWithTag("bow-and-arrow").transform;
		float before = bow.eulerAngles.y;
		// The aim axis is held for five seconds while the fired arrow is still alive.
		play.Do("axis \"Aim Horizontal\" 1", "run 5", "axis \"Aim Horizontal\" 0");
		Assert.InRange(bow.eulerAngles.y - before, 5, 5.5f); // one degree a second, with the fired arrow alive
	}

	[Fact]
	public void NoBonusWhenTheWholeArrowAllowanceIsUsed()
	{
		using var play = new Play();
		play.NewGame();
		IntoTheTree(play, ",\"numberOfWolves\":1,\"numberOfArrowsPerWolf\":1");
		// One wolf with one arrow leaves nothing over. The bonus clause is left out of the text,
		// and the score is 100 before the kill plus 100 for it.
		string pack = play.Do(Shot.Concat(new[] { "collide \"Wolf 1\" \"Arrow(Clone)\"", "run 3" }).ToArray());
		Assert.Contains("hud: box: Congratulations! You have elimated all of the rabid wolves.\n     You have received 100 points.\n", pack);
		Assert.Equal(100 + 100, play.State.score);
		// Closing the text moves the hunt on to the walk to the herb patch.
		play.Do("press return");
		Assert.Equal(GameState.HerbHuntStage.GoingToHerbPatch, play.State.herbHuntStage);
	}

	[Fact]
	public void HerbsNeededAreHerbsTimesPeopleOfTheSavedHunt()
	{
		using var play = new Play();
		play.NewGame();
		// The saved hunt has finished picking, with 12 herbs picked, 7 sick people and 3 herbs for
		// each person.
		string saved = "{\"userID\":\"bob\",\"score\":0,\"lives\":10,\"userLevel\":\"Two\",\"gameStage\":\"One\",\"timeElapsed\":1.5,"
			+ "\"tasks\":[],\"inventory\":[],\"herbHuntStage\":\"FinishedPickingHerbs\",\"outsideOfTipi\":false,"
			+ "\"numberOfHerbsPicked\":12,\"currentNumberOfSickPeople\":7,\"currentNumberOfHerbs\":3}";
		// The saved state is serialized a second time, so gameState arrives as a JSON string
		// inside the message. The page call expects 12 picked and 3 × 7 = 21 needed.
		string back = play.Do(Play.Message("RestoreGameState", ",\"username\":\"bob\",\"gameState\":" + System.Text.Json.JsonSerializer.Serialize(saved)),
			"page ExecuteOnPageLoad");
		Assert.Contains("page function: CallWindowFunction(PlayReturnedWithHerbsMovie, 12, 21, english)", back);
	}

	/// <summary>Starts the hunt with these counts, walks off and resumes after the wolf movie, in the tree with the bow.</summary>
	static void IntoTheTree(Play play, string counts) => play.Do(Play.Message("StartHerbSearch", counts), Play.Message("ShowingGamePlayer"),
		"press return", "goto \"Herb Path Start\"", "page ExecuteOnPageLoad", Play.Message("ShowingGamePlayer"), "press return", "enter " + Tree);

	static SignManager MainSign() => GameObject.Find("Main Path Sign").GetComponent<SignManager>();

	static string CurrentPath()
	{
		var constrain = GameObject.FindWithTag("Player").GetComponent<ConstrainToPath>();
		// The path is a private field, read through reflection. GetField finds it only under
		// exactly this name. A null path gives null rather than a name.
		var path = (GameObject)typeof(ConstrainToPath).GetField("currentPathObject", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(constrain);
		return path == null ? null : path.name;
	}
}
