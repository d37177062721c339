/*
 * Checks the scene objects that the stages rely on, through the Play harness. These are the path
 * limit and the signs, walking and riding, the camp animals, the key handler, the horse easter egg
 * and the checkpointed position. Line and At pull single lines and coordinates out of the printed
 * text, and the tests make their checks on those values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
	/// <summary>The first printed line that starts with the text.</summary>
	static string Line(string printed, string start) =>
		printed.Split('\n').Select(l => l.TrimEnd('\r')).First(l => l.StartsWith(start));

	/// <summary>x, y, z of the last "player: at" line printed.</summary>
	static float[] At(string printed)
	{
		// The prefix "player: at (" is 12 characters long, so the coordinates start at that index.
		// "player: at (30.0, 0.0, 30.0)" gives 30, 0 and 30.
		string line = printed.Split('\n').Last(l => l.StartsWith("player: at ("));
		string inside = line.Substring(12, line.IndexOf(')') - 12);
		// The invariant culture keeps the decimal point from depending on the machine's settings.
		return inside.Split(", ").Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
	}

	const string TooFar = "hud: box: Stop! You have wandered too far off the path!";

	[Fact]
	public void PathAndSignsFollowTheStageAndTheReturn()
	{
		using var play = new Play();
		play.NewGame();
		// At the start of stage five the Level 5 sign faces 180, the Level 4 sign is hidden and
		// the corral path is active.
		string start = play.Do(Play.Message("StartFifthGameStage"), "press return",
			"look \"Level 5 Sign\"", "look \"Level 4 Sign\"", "look \"Path To Horse Corral\"");
		Assert.Equal("look: Level 5 Sign at (0.0, 0.0, 0.0), facing 180", Line(start, "look: Level 5 Sign"));
		Assert.EndsWith("Sign hidden", Line(start, "look: Level 4 Sign"));
		Assert.Contains("look: Path To Horse Corral at", start);

		// Walking north from the corral path's start takes the player past the limit.
		string walk = play.Do("hold w", "run 6", "release w");
		Assert.Contains(TooFar, walk);

		// Getting on the horse turns the sign to 0 and swaps the corral path for the return path.
		string back = play.Do("enter \"Horse Collider\"", "press return",
			"look \"Level 5 Sign\"", "look \"Path To Horse Corral\"", "look \"Return Path From Horse Corral\"");
		Assert.Equal("look: Level 5 Sign at (0.0, 0.0, 0.0), facing 0", Line(back, "look: Level 5 Sign"));
		Assert.Contains("error: no active object named Path To Horse Corral", back);
		Assert.Contains("look: Return Path From Horse Corral at", back);
	}

	[Fact]
	public void KeysWalkThePlayerAndRideTheHorse()
	{
		using var play = new Play();
		play.NewGame();
		// The player starts at z −100, so adding 100 gives the distance walked in one second.
		float walked = At(play.Do("hold w", "run 1", "release w", "player"))[2] + 100;
		// Running covers about twice the walking distance in the same second.
		float ran = At(play.Do("hold w", "hold left shift", "run 1", "release w", "release left shift", "player"))[2] + 100 - walked;
		Assert.InRange(walked, 10, 13);
		Assert.InRange(ran, 1.8f * walked, 2.2f * walked);
		Assert.DoesNotContain("facing 0", play.Do("hold d", "run 1", "release d", "player"));

		// The page shows in the lodge: the keys move nothing.
		string page = play.Do("enter \"Entrance Trigger\"", "player", "hold w", "run 1", "release w", "player");
		var positions = page.Split('\n').Where(l => l.StartsWith("player:")).ToList();
		Assert.Equal(positions[0], positions[1]);

		// While galloping, the horse faces 0 and plays both the idle and the gallop clips, and it
		// has left z −85. Pressing 1 switches it to grazing.
		string ride = play.Do(Play.Message("StartFifthGameStage"), Play.Message("ShowingGamePlayer"), "press return",
			"enter \"Horse Collider\"", "press return",
			"hold w", "hold left shift", "run 1", "look Horse", "release w", "release left shift",
			"press 1", "look Horse", "look \"Demo Wolf\"");
		string galloping = Line(ride, "look: Horse");
		Assert.EndsWith("facing 0, playing idle 1, playing gallop 1", galloping);
		Assert.DoesNotContain("-85.0)", galloping);
		Assert.Contains("playing grazing 1", Line(ride.Substring(ride.IndexOf("press 1")), "look: Horse"));
		Assert.Contains("playing barking 1", Line(ride, "look: Demo Wolf"));

		// Driven forward by the scene instead of the keys, the wolf walks on without a fault.
		GameObject.Find("Demo Wolf").GetComponent<RootMotionCharacterControlWOLFCustom>().animControl = 1;
		Assert.DoesNotContain("Exception", play.Do("run 1"));
	}

	[Fact]
	public void DeerAndSplineAnimalsLiveInTheCamp()
	{
		using var play = new Play();
		play.NewGame();
		// The bird moves along its spline but keeps y 0, z 20 and a heading of 90.
		string birds = play.Do("look \"Spline Bird\"", "look \"Closest Point Marker\"", "run 1", "look \"Spline Bird\"");
		var bird = birds.Split('\n').Where(l => l.StartsWith("look: Spline Bird")).ToList();
		Assert.NotEqual(bird[0], bird[1]);
		Assert.All(bird, l => Assert.Contains(", 0.0, 20.0), facing 90", l));
		Assert.Contains("look: Closest Point Marker at (0.0, 0.0, 20.0)", birds);

		// The deer is idle at a distance and starts running once the player comes to it.
		string deer = play.Do("run 7", "look Deer", "goto Deer", "look Deer");
		var looks = deer.Split('\n').Where(l => l.StartsWith("look: Deer")).ToList();
		Assert.EndsWith("playing idle 1", looks[0]);
		Assert.EndsWith("playing running 1", looks[1]);
	}

	[Fact]
	public void PathLimitLeavesANearPlayerAndPutsAFarOneBack()
	{
		using var play = new Play();
		play.NewGame();
		// The start path runs from (0, -100) to the tipi at (0, 0); the demo wolf is 42 from it.
		string near = play.Do("enter StartHere", "goto \"Demo Wolf\"", "run 1", "player");
		Assert.DoesNotContain(TooFar, near);
		Assert.Contains("player: at (30.0, 0.0, 30.0)", near);

		// A player far from the path is put back at x 0, z 0.
		string far = play.Do("goto BeginPitsMarker", "player");
		Assert.Contains(TooFar, far);
		Assert.Equal(new[] { 0f, 0f }, new[] { At(far)[0], At(far)[2] });
	}

	[Fact]
	public void CanControlOffStopsTheWalk()
	{
		using var play = new Play();
		play.NewGame();
		// With control taken away by the ambush, holding w leaves the player at (42, 0, 0).
		string ambush = play.Do(Play.Message("StartSecondGameStage"), "press return",
			"enter wolf-attack-collider", "hold w", "run 1", "release w", "player");
		Assert.False(GameObject.FindWithTag("Player").GetComponent<CharacterMotor>().canControl);
		Assert.Contains("player: at (42.0, 0.0, 0.0)", ambush);
	}

	[Fact]
	public void KeyHandlerTracksItsKeysAndDownWinsInOneFrame()
	{
		using var play = new Play();
		play.NewGame();
		var keys = GameObject.FindWithTag("Player").GetComponent<KeyHandler>();
		// The handler tracks "up" but not "w", so "w" reads as not held even while it is held.
		play.Do("hold up");
		Assert.True(keys.GetKey("up"));
		play.Do("release up", "hold w");
		Assert.False(keys.GetKey("up"));
		Assert.False(keys.GetKey("w"));
		play.Do("release w");

		// Down and up of "l" in the same frame: reported held though it is not.
		Input.Hold(KeyCode.L);
		Input.Release(KeyCode.L);
		play.Do("run 0.02");
		Assert.False(Input.GetKey(KeyCode.L));
		Assert.True(keys.GetKey("l"));
	}

	[Fact]
	public void HorseEasterEggRunsOnceAndIsKeptInTheSave()
	{
		string kept;
		// The first Play is disposed before the second one is built, so the easter egg carries
		// over only through the kept save string.
		using (var play = new Play())
		{
			play.NewGame();
			string first = play.Do("click \"Camp Horse\"", "page ExecuteOnPageLoad");
			Assert.Contains("page function: CallWindowFunction(PlayHorseEasterEgg, , , )", first);
			Assert.Contains("\"easterEggs\":[\"Horse\"]", first);
			string again = play.Do(Play.Message("ShowingGamePlayer"), "click \"Camp Horse\"", "page ExecuteOnPageLoad");
			Assert.DoesNotContain("PlayHorseEasterEgg", again);
			kept = play.Runner.Server.KeptState("bob");
		}
		using (var play = new Play())
		{
			play.NewGame();
			// JsonEncode turns the kept state into a JSON string for the gameState field. Once
			// restored, the egg is recorded and it does not play again.
			play.Do(Play.Message("RestoreGameState", ",\"username\":\"bob\",\"gameState\":" + Procurios.Public.JSON.JsonEncode(kept)));
			Assert.Contains("Horse", play.State.easterEggs);
			Assert.DoesNotContain("PlayHorseEasterEgg", play.Do("click \"Camp Horse\"", "page ExecuteOnPageLoad"));
		}
	}

	[Fact]
	public void FirstPersonPositionGoesIntoTheCheckpointAndComesBack()
	{
		using var play = new Play();
		play.NewGame();
		string page = play.Do("hold w", "run 1", "release w", "enter \"Entrance Trigger\"", "page ExecuteOnPageLoad");
		string call = Line(page, "page function: CallWindowFunction(PlaySickFamilyMovie, ");
		// Takes the span from the first opening brace to the last closing brace of the page call,
		// which is the checkpoint JSON.
		string checkpoint = call.Substring(call.IndexOf('{'), call.LastIndexOf('}') - call.IndexOf('{') + 1);
		Assert.Contains("\"FirstPersonController\":{\"position\":{", checkpoint);
		float saved = At(play.Do("player"))[2];
		Assert.Contains("\"z\":" + saved, checkpoint);

		Assert.NotEqual(saved, At(play.Do(Play.Message("ShowingGamePlayer"), "hold w", "run 1", "release w", "player"))[2]);
		// Restoring the checkpoint moves the player back to the saved z, which the walk since then
		// had changed.
		GameObject.FindWithTag("GameState").GetComponent<JSONGameData>().GameData.Restore(checkpoint);
		Assert.Equal(saved, At(play.Do("player"))[2]);
	}
}
