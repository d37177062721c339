/*
 * Plays stages two and three through the Play harness and checks the printed text, the state, the
 * player's position and settings on the motor. Stage two covers the wolf ambush that needs the
 * knife, the pit gate that changes the jump settings, lost lives and the first pit's bonus. Stage
 * three covers the buffalo hunt, the bow that shows only in the station, and the tipi refusing a
 * hunter who has not finished. StartStage and Shoot are the shared openings. The tests that use
 * StartStage dispose the Play they are given.
 */
using UnityEngine;
using Xunit;

public class Stage2And3Tests
{
	/// <summary>
	/// Looked up again on every use, so it always reflects the current scene.
	/// </summary>
	static GameObject Player => GameObject.FindWithTag("Player");

	/// <summary>
	/// Creates the Play without disposing it. The caller takes ownership and wraps it in using. The
	/// game is started, the stage message is sent and its opening text is closed.
	/// </summary>
	static Play StartStage(string messageID)
	{
		var play = new Play();
		play.NewGame();
		play.Do(Play.Message(messageID), "press return");
		return play;
	}

	/// <summary>
	/// Checks the child named "Sign" for being active by itself. It does not check whether the
	/// parent is active too.
	/// </summary>
	static bool SignShown(string sign) => GameObject.Find(sign).transform.Find("Sign").gameObject.activeSelf;

	[Fact]
	public void SecondStageWolfGateAndReturnToTheTipi()
	{
		using var play = new Play();
		play.NewGame();
		// Starting stage two gives one knife, places the player at (10, 0, 0) and shows only the
		// Level 2 sign.
		string printed = play.Do(Play.Message("StartSecondGameStage"));
		Assert.Contains("hud: box: Follow this path to the lake to fetch some water", printed);
		Assert.Equal(1, play.State.inventory.Find(i => i.item == "knife").quantity);
		Assert.Equal(new Vector3(10, 0, 0), Player.transform.position);
		Assert.True(SignShown("Level 2 Sign"));
		Assert.False(SignShown("Level 1 Sign"));
		// The pit path is current: a player far off it is put back on it.
		printed = play.Do("press return", "goto Level4ReturnMarker", "player");
		Assert.Contains("hud: box: Stop! You have wandered too far off the path!", printed);
		Assert.Contains("player: at (75.0, ", printed);

		// The ambush takes control away from the player until the wolf is killed. Pressing b,
		// choosing Use This and pressing ctrl uses the knife, and control then comes back.
		printed = play.Do("press return", "enter wolf-attack-collider");
		Assert.Contains("You are paralyzed with fear!", printed);
		var motor = Player.GetComponent<CharacterMotor>();
		Assert.False(motor.canControl);
		printed = play.Do("press return");
		Assert.Contains("hud: box: You need to use your knife!", printed);
		printed = play.Do("press return", "press b", "button Use This", "press ctrl", "run 3");
		Assert.Contains("hud: box: Congratulations. You killed the rabid wolf!", printed);
		Assert.True(motor.canControl);
		Assert.Equal(GameState.PitJumpingStage.PastWolf, play.State.pitJumpingStage);

		// Between the pit gate and its exit, the motor and controller take the pit settings: jump
		// heights 4 and 4, sliding speed 20 and slope limit 7.
		play.Do("press return", "enter PitGateCollider", "exit PitGateCollider");
		Assert.Equal(new[] { 4f, 4f, 20f, 7f }, new[] { motor.jumping.baseHeight, motor.jumping.extraHeight,
			motor.sliding.slidingSpeed, Player.GetComponent<CharacterController>().slopeLimit });

		// Leaving through the exit puts back 1, 4.1, 15 and 45, finishes the pit task and moves
		// the player to (92, 0, 0).
		printed = play.Do("enter \"Pit Gate Exit\"", "exit \"Pit Gate Exit\"", "run 1", "page ExecuteOnPageLoad");
		Assert.Contains("page function: CallWindowFunction(PlaySettlersMovie, , , )", printed);
		Assert.Equal(new[] { 1f, 4.1f, 15f, 45f }, new[] { motor.jumping.baseHeight, motor.jumping.extraHeight,
			motor.sliding.slidingSpeed, Player.GetComponent<CharacterController>().slopeLimit });
		Assert.Equal(200, play.State.score);
		Assert.Equal(GameState.PitJumpingStage.PastAllPits, play.State.pitJumpingStage);
		Assert.True(play.State.GetTaskCompleted("pit-jumping-scenario"));
		Assert.Equal(new Vector3(92, 0, 0), Player.transform.position);
		printed = play.Do(Play.Message("ShowingGamePlayer"), "press return", "goto Level4ReturnMarker", "player");
		Assert.Contains("hud: box: You escaped from the pits!", printed);
		Assert.Contains("player: at (75.0, ", printed); // on the return path

		// Entering the tipi after the pits plays the settlers page and moves the game to stage
		// Three.
		printed = play.Do("press return", "enter \"Entrance Trigger\"", "page ExecuteOnPageLoad");
		Assert.Contains("page function: CallWindowFunction(PlayGrandfatherSettlers, , , )", printed);
		Assert.Equal(GameState.GameStage.Three, play.State.currentGameStage);
	}

	[Fact]
	public void PitLossesCostALifeEachButAskForTheAfterlifeMovieOnce()
	{
		using Play play = StartStage("StartSecondGameStage");
		// The fall is only announced at this point. The life is not taken until the text is
		// closed.
		string printed = play.Do("enter \"Pit 1\"");
		Assert.Contains("hud: box: Whoops! You have fallen in a pit!\n     \n     You lose one life", printed);
		Assert.Equal(10, play.State.lives);

		// Closing the text takes one life, marks the first loss and sends the player back to x 62.
		// Only this first loss asks for the afterlife movie.
		printed = play.Do("press return", "page ExecuteOnPageLoad");
		Assert.Equal(9, play.State.lives);
		Assert.True(play.State.firstLifeLost);
		Assert.Equal(new Vector3(62, 0, 0), Player.transform.position); // BeginPitsMarker
		Assert.Contains("page function: CallWindowFunction(ShowAfterlifeMovie, , , )", printed);

		play.Do(Play.Message("ShowingGamePlayer"));
		// Any later pit takes a life and returns the player in the same way. It shows the new
		// count on the HUD and loads no page.
		printed = play.Do("goto Level1StartMarker", "enter \"Pit 2\"", "press return", "page ExecuteOnPageLoad");
		Assert.Equal(8, play.State.lives);
		Assert.Equal(new Vector3(62, 0, 0), Player.transform.position);
		Assert.Contains("hud: label: Lives:   8", printed);
		Assert.DoesNotContain("ShowAfterlifeMovie", printed);
		Assert.DoesNotContain("page load:", printed);
	}

	[Fact]
	public void FirstPitEntrancePaysItsBonusOnceWhenItsTextCloses()
	{
		using Play play = StartStage("StartSecondGameStage");
		// No points are given when the player enters the pit.
		string printed = play.Do("enter \"First Pit Entrance\"");
		Assert.Contains("hud: box: Whoops! You have fallen in a pit!", printed);
		Assert.Equal(0, play.State.score);

		// The 100 points arrive only once the texts are closed and OK is pressed. No life is lost,
		// and the pits page opens.
		printed = play.Do("press return", "press return", "button OK", "run 1", "page ExecuteOnPageLoad");
		Assert.Equal(100, play.State.score);
		Assert.Equal(10, play.State.lives);
		Assert.Contains("page function: CallWindowFunction(GoToPitsPage, , , )", printed);
		Assert.Equal(new Vector3(62, 0, 0), Player.transform.position); // BeginPitsMarker
	}

	/// <summary>
	/// Waits five seconds, presses ctrl, then reports a collision between the named bison and the
	/// arrow. Arrow(Clone) has no spaces, so it needs no quotes.
	/// </summary>
	static string Shoot(Play play, string bison) => play.Do("run 5", "press ctrl", "collide \"" + bison + "\" Arrow(Clone)");

	[Fact]
	public void BuffaloHuntFromStationToTheTipiForm()
	{
		using Play play = StartStage("StartThirdGameStage");
		Assert.Equal(GameState.GameStage.Three, play.State.currentGameStage);
		Assert.True(SignShown("Level 3 Sign"));
		Assert.False(GameObject.Find("Level 3 Sign").GetComponent<SignManager>().pointsToTipi);
		// Going to a marker off the route puts the player back at x −10 on the buffalo path.
		string printed = play.Do("goto PitReturnMarker", "player");
		Assert.Contains("player: at (-10.0, ", printed); // held to the buffalo path

		GameObject bow = Player.GetComponent<WeaponHandler>().bowAndArrow;
		Assert.False(bow.activeSelf);
		// The bow is shown only while the player is inside the hunting station.
		play.Do("press return", "enter \"Hunting Station\"");
		Assert.True(bow.activeSelf);
		// None of the five shots may print an error.
		for (int i = 1; i <= 5; i++)
			Assert.DoesNotContain("error:", Shoot(play, "Bison " + i));
		Assert.True(GameObject.Find("Bison 5").GetComponent<Animation>().IsPlaying("Cartoon Death"));
		// Two and a half seconds after the fifth kill, the finished text appears, the player
		// stands at (−85, 0, 0) and the sign turns toward the tipi.
		printed = play.Do("run 2.5", "player");
		Assert.Contains("hud: box: Congratulations. You have killed all of the buffalo!", printed);
		Assert.Contains("player: at (-85.0, 0.0, 0.0)", printed);
		Assert.Equal(GameState.BuffaloHuntStage.KilledAllBuffalo, play.State.buffaloHuntStage);
		Assert.True(GameObject.Find("Level 3 Sign").GetComponent<SignManager>().pointsToTipi);
		play.Do("press return", "exit \"Hunting Station\"");
		Assert.False(bow.activeSelf);

		// Returning after the hunt opens the form, gives 100 points and starts stage Four.
		printed = play.Do("enter \"Entrance Trigger\"", "page ExecuteOnPageLoad");
		Assert.Contains("page function: CallWindowFunction(ShowFormAfterFirstBuffaloHunt, , , )", printed);
		Assert.Equal(100, play.State.score);
		Assert.Equal(GameState.GameStage.Four, play.State.currentGameStage);
	}

	[Fact]
	public void HuntEndsAtTheFifthBisonNotBeforeAndADeadOneCountsOnce()
	{
		using Play play = StartStage("StartThirdGameStage");
		play.Do("enter \"Buffalo Hunting Station\"");
		for (int i = 1; i <= 4; i++)
			Shoot(play, "Bison " + i);
		// Shooting a dead bison again still reaches the collision handler, as the log line shows.
		// The count stays at 4 and the hunt stays open.
		string printed = Shoot(play, "Bison 4") + play.Do("run 3");
		Assert.Contains("log: OnCollisionEnter called", printed);
		Assert.Equal(4, play.State.numberOfBuffaloKilled);
		Assert.DoesNotContain("killed all of the buffalo", printed);
		Assert.False(play.State.GetTaskCompleted("bison-hunt"));

		// Only the fifth kill ends the hunt and marks the bison task done.
		printed = Shoot(play, "Bison 5") + play.Do("run 2.5");
		Assert.Equal(5, play.State.numberOfBuffaloKilled);
		Assert.Contains("hud: box: Congratulations. You have killed all of the buffalo!", printed);
		Assert.True(play.State.GetTaskCompleted("bison-hunt"));
	}

	[Fact]
	public void TipiSendsAnUnfinishedHunterBack()
	{
		using Play play = StartStage("StartThirdGameStage");
		// A hunter who has not finished is stopped without a page. They are sent back to (−10, 0,
		// 0), and both the stage and the score stay as they were.
		string printed = play.Do("goto Level1StartMarker", "enter \"Entrance Trigger\"");
		Assert.Contains("hud: box: Go back. You did not complete your buffalo hunt!", printed);
		Assert.DoesNotContain("page load:", printed);
		Assert.Equal(new Vector3(-10, 0, 0), Player.transform.position); // Level3StartMarker
		Assert.Equal(GameState.GameStage.Three, play.State.currentGameStage);
		Assert.Equal(0, play.State.score);
	}
}
