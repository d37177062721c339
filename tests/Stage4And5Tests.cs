/*
 * Plays stages four and five through the Play harness. Stage four covers counting and picking the
 * berries, then chasing off the bear with the lance. Stage five covers the tree and horse pages,
 * cutting the rope with the tomahawk and riding the horse home. Two helpers stop at the berry
 * reply box and at the bear warning, and the tests go on from those points. Other tests check
 * refused input, the one-time tree page and the tipi sending the player back.
 */
using UnityEngine;
using Xunit;

public class Stage4And5Tests
{
	/// <summary>Stage 4 started, the berry station entered and its intro closed: the reply box is up.</summary>
	static Play AtTheBerryCount()
	{
		var play = new Play();
		play.NewGame();
		// The final "mouse" command comes after the intro is closed and leaves the tests ready to
		// type into the reply box.
		play.Do(Play.Message("StartFourthGameStage"), "press return", "enter \"Berry Pick Station\"", "press return", "mouse");
		return play;
	}

	/// <summary>Two berries picked, the finished text closed and the bear's warning up.</summary>
	static Play AtTheBearWarning()
	{
		Play play = AtTheBerryCount();
		// Twelve seconds is enough to pick two berries and bring up the finished text, which is
		// then closed before the player walks on to the bear.
		play.Do("type 2", "press return", "run 12", "press return", "exit \"Berry Pick Station\"", "enter Level4BearCollider");
		return play;
	}

	static bool Playing(string name, string clip) => GameObject.Find(name).GetComponent<Animation>().IsPlaying(clip);

	[Fact]
	public void StageFourPicksTheBerriesChasesTheBearAndBringsTheCountHome()
	{
		using Play play = AtTheBerryCount();
		// At two berries, counter 1 appears within the first 10.5 seconds and counter 2 by 12.5
		// seconds, followed by the finished text.
		string picked = play.Do("type 2", "press return", "run 6", "run 4.5", "run 2");
		Assert.Contains("hud: label: OK! Let's pick some berries!", picked);
		Assert.Contains("hud: counter: 1", picked);
		Assert.Contains("hud: counter: 2", picked);
		Assert.Contains("hud: box: Excellent! You have picked the berries that the family need.", picked);
		Assert.Equal(GameState.BerryPickingStage.PickedBerries, play.State.berryPickingStage);

		string bear = play.Do("press return", "exit \"Berry Pick Station\"", "enter Level4BearCollider", "press return", "run 5");
		Assert.Contains("hud: box: Look out! An angry bear is heading this way!", bear);
		Assert.Null(GameObject.Find("Level4BearCollider")); // the bear reached its last waypoint

		// The lance, thrown after the warning, chases the bear away and moves the stage on.
		string chased = play.Do("press b", "button Use This", "press ctrl", "run 5");
		Assert.Contains("hud: box: Congratulations! You chased the bear away.", chased);
		Assert.Equal(GameState.BerryPickingStage.EncouteredBear, play.State.berryPickingStage);

		// The berry count, 2, is passed to the form page. Entering the tipi here starts stage
		// Five.
		string home = play.Do("press return", "enter \"Entrance Trigger\"", "page ExecuteOnPageLoad");
		Assert.Contains("page function: CallWindowFunction(ShowFormAfterBerryPicking, 2, , )", home);
		Assert.Equal(GameState.GameStage.Five, play.State.currentGameStage);
	}

	[Fact]
	public void StageFivePassesThePagesCutsTheRopeAndRidesTheHorseHome()
	{
		using var play = new Play();
		play.NewGame();
		play.Do(Play.Message("StartFifthGameStage"), "press return");
		Assert.Equal(GameState.HorseStealingStage.LeftTipi, play.State.horseStealingStage);

		// Each page collider loads its own page. After the second page the horse test is passed.
		string pages = play.Do("enter Level5TreePageCollider", "page ExecuteOnPageLoad", Play.Message("ShowingGamePlayer"),
			"enter Level5HorsePageCollider", "page ExecuteOnPageLoad", Play.Message("ShowingGamePlayer"));
		Assert.Contains("page function: CallWindowFunction(ShowInputTreePage, , , )", pages);
		Assert.Contains("page function: CallWindowFunction(ShowInputHorsePage, , , )", pages);
		Assert.Contains("hud: box: The corral is straight ahead.!", pages);
		Assert.Equal(GameState.HorseStealingStage.PassedHorseTest, play.State.horseStealingStage);

		// The second "Use This" is the tomahawk's (the lance's comes first).
		play.Do("press return", "enter \"Rope Cutting Trigger\"", "press b", "button Use This 2", "press ctrl", "run 2");
		Assert.True(GameObject.Find("Tomahawk Cut").GetComponent<Renderer>().enabled);
		Assert.True(Playing("Corral Gate", "Open_Gate"));

		// Holding w and shift on the horse for one second moves it forward from z −85, and the
		// horse camera takes over.
		string mounted = play.Do("exit \"Rope Cutting Trigger\"", "enter \"Horse Collider\"", "press return", "hold w", "hold shift", "run 1", "release w");
		Assert.Contains("hud: box: You are on the horse!", mounted);
		Assert.Equal(GameState.HorseStealingStage.OnHorse, play.State.horseStealingStage);
		Assert.True(GameObject.Find("Horse Camera").GetComponent<Camera>().enabled);
		Assert.True(GameObject.Find("Horse").transform.position.z > -80); // galloped forward from -85

		// The trigger is entered by the horse rather than the player. The final score printed is
		// 200.
		string home = play.Do("enter \"Entrance Trigger\" Horse", "page ExecuteOnPageLoad", Play.Message("ShowingGamePlayer"));
		Assert.Contains("page function: CallWindowFunction(ShowEarnFeather, , , )", home);
		Assert.Contains("hud: box: Congratulations! You finished the game!\n     \n     Your final score was 200.", home);
	}

	[Fact]
	public void BerryCountThatIsNotANumberIsRefusedAndTheBoxStays()
	{
		using Play play = AtTheBerryCount();
		// Text that is not a number leaves the field as typed. No counter starts, even after
		// twelve seconds, and the stage does not move on.
		string printed = play.Do("type two", "press return", "run 12", "hud");
		Assert.Contains("hud: field: two", printed);
		Assert.DoesNotContain("counter:", printed);
		Assert.DoesNotContain("Excellent!", printed);
		Assert.Equal(GameState.BerryPickingStage.LeftTipi, play.State.berryPickingStage);
	}

	[Fact]
	public void BearIsChasedOnlyByTheLanceThrownAfterItWakes()
	{
		using Play play = AtTheBearWarning();
		// Pressing ctrl without choosing the lance does not chase the bear off.
		string bare = play.Do("press return", "press ctrl", "run 5");
		Assert.DoesNotContain("Congratulations", bare);
		Assert.Equal(GameState.BerryPickingStage.PickedBerries, play.State.berryPickingStage);

		// A throw that bows sideways and whose time ends between two frames still lands.
		WeaponHandler thrower = GameObject.FindWithTag("Player").GetComponent<WeaponHandler>();
		(thrower.yBias, thrower.duration) = (4, 0.25f);
		string lance = play.Do("press b", "button Use This", "press ctrl", "run 5");
		Assert.Contains("hud: box: Congratulations! You chased the bear away.", lance);
		Assert.Equal(GameState.BerryPickingStage.EncouteredBear, play.State.berryPickingStage);
	}

	[Fact]
	public void TreePageComesOnlyInStageFiveAndOnlyOnce()
	{
		using var play = new Play();
		play.NewGame();
		play.Do(Play.Message("StartFourthGameStage"), "press return");
		// In stage four the tree page collider loads nothing.
		Assert.DoesNotContain("page load:", play.Do("enter Level5TreePageCollider", "exit Level5TreePageCollider"));

		play.Do(Play.Message("StartFifthGameStage"), "press return");
		Assert.Contains("ShowInputTreePage", play.Do("enter Level5TreePageCollider", "page ExecuteOnPageLoad", Play.Message("ShowingGamePlayer")));
		// The page is not shown again on a second entry. The score of 100 shows it was counted
		// only once.
		Assert.DoesNotContain("page load:", play.Do("exit Level5TreePageCollider", "enter Level5TreePageCollider"));
		Assert.Equal(100, play.State.score);
	}

	[Fact]
	public void TipiSendsBackWithoutTheBerriesOrTheHorse()
	{
		using var play = new Play();
		play.NewGame();
		play.Do(Play.Message("StartFourthGameStage"), "press return");
		// Without the berries the player is turned back and placed at (10, 0, −10).
		Assert.Contains("hud: box: Go back. You did not gather the berries!", play.Do("enter \"Entrance Trigger\""));
		Assert.Contains("player: at (10.0, 0.0, -10.0)", play.Do("player"));

		play.Do("press return", "exit \"Entrance Trigger\"", Play.Message("StartFifthGameStage"), "press return");
		// Without a horse the player is placed at (−10, 0, −10), and the stage stays at Five.
		Assert.Contains("hud: box: Go back. You did not bring back a horse!", play.Do("enter \"Entrance Trigger\""));
		Assert.Contains("player: at (-10.0, 0.0, -10.0)", play.Do("player"));
		Assert.Equal(GameState.GameStage.Five, play.State.currentGameStage);
	}
}
