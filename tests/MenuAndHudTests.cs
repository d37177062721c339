/*
 * Tests the title menu, the HUD and the page bridge by driving commands through Play and reading
 * what was printed. A saved game is fetched through a page function that runs only on the next
 * page load, and the result depends on the state the server kept for that name. Other tests check
 * the help box, the inventory, the reply box with its counter, a callback fired by Enter, and the
 * language switch reaching the HUD, the signs and the page.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuAndHudTests
{
	/// <summary>
	/// The same URL the game posts its own saves to, so a save posted here is kept for its user id.
	/// </summary>
	const string SaveUrl = "http://www.game-studio.example/spiritlake_db/gamelogDB_v2.php";

	[Fact]
	public void SavedGameFetchesTheStateKeptByTheGameLogAndLoadsTheGame()
	{
		using var play = new Play();
		Assert.Contains("hud: label: Welcome To Our Game!", play.All);
		// The page's own save at the title, kept by the game-log stand-in.
		play.Do("page QueueDatabaseAccessWithFieldsTask " + SaveUrl + " {\"datatype\":\"object\",\"values\":{\"action\":\"save-db-state\","
			+ "\"userid\":\"bob\",\"jsondata\":\"{\\\"userID\\\":\\\"bob\\\",\\\"score\\\":50,\\\"lives\\\":8,\\\"gameStage\\\":\\\"Two\\\"}\"}}");

		// OK only queues FetchPlayerdData; it reaches the page on ExecuteOnPageLoad, and the state
		// kept for bob then loads level 1.
		string printed = play.Do("button Saved Game", "type bob", "button OK", "page ExecuteOnPageLoad");

		Assert.Contains("hud: label: Please enter your name:", printed);
		Assert.Contains("page function: CallWindowFunction(FetchPlayerdData, bob, , )", printed);
		Assert.Contains("level loaded: 1", printed);
		// The loaded save is read back from the JSONGameData component on the object tagged
		// GameState.
		JSONData saved = GameObject.FindWithTag("GameState").GetComponent<JSONGameData>().GameData;
		Assert.Equal(50, saved["score"].GetInt());
		Assert.Equal("Two", saved["gameStage"].GetString());
	}

	[Fact]
	public void HudShowsTheStateHelpInventoryReplyBoxAndCounter()
	{
		using var play = new Play();
		Assert.Contains("hud: label: Lives:   10", play.NewGame());
		Object.FindObjectOfType<GameHUD>().skin = null;
		// After running 0.1 seconds, the HUD shows the help hint; '?' opens the help box and
		// return closes it.
		Assert.Contains("hud: label: Press the '?' key for help.", play.Do("run 0.1", "hud"));
		Assert.Contains("hud: box: Move with cursor keys or w/a/s/d.\n     While moving", play.Do("press ?"));
		Assert.Contains("hud: label: Level:   Six", play.Do("press return", Play.Message("StartFourthGameStage"), "press return"));

		string inventory = play.Do("press b");
		Assert.Contains("hud: label: lance", inventory);
		Assert.Contains("hud: label: knife", inventory);
		// Using the chosen item puts a spear-tagged object in the scene; Stop Using removes it
		// again.
		play.Do("button Use This");
		Assert.NotNull(GameObject.FindWithTag("spear"));
		Assert.Contains("hud: button: [Stop Using]", play.Do("press b"));
		play.Do("button Stop Using");
		Assert.Null(GameObject.FindWithTag("spear"));

		Assert.Contains("hud: field: Type Here", play.Do("enter \"Berry Pick Station\"", "press return"));
		// Answering 2 in the reply box sets the berries picked to 2 while the counter still reads
		// 0; six seconds later it reads 1.
		string reply = play.Do("mouse", "type 2", "press return");
		Assert.Contains("hud: counter: 0", reply);
		Assert.Equal(2, play.State.numberOfBerriesPicked);
		Assert.Contains("hud: counter: 1", play.Do("run 6"));
	}

	[Fact]
	public void AFetchWithoutSuccessLeavesTheNamePromptAndCancelGoesBack()
	{
		using var play = new Play();
		// No state is kept for alice, so the page answers success false, no level loads and the
		// typed name stays in the field.
		string printed = play.Do("button Saved Game", "type alice", "button OK", "page ExecuteOnPageLoad");
		Assert.Contains("page answers: FetchedPlayerData {\"success\":false}", printed);
		Assert.DoesNotContain("level loaded: 1", printed);

		string hud = play.Do("hud");
		Assert.Contains("hud: label: Please enter your name:", hud);
		Assert.Contains("hud: field: alice", hud);
		Assert.Equal(0, Engine.loadedLevel);
		Assert.Contains("hud: button: [Saved Game]", play.Do("button Cancel"));
	}

	[Fact]
	public void EnterRunsACallbackOnceWhenItPostsANewText()
	{
		using var play = new Play();
		play.NewGame();
		play.Do(Play.Message("StartSecondGameStage"), "press return", "enter wolf-attack-collider");

		// The first return only shows the box; after two more, the delegate's line appears exactly
		// once in all output.
		string first = play.Do("press return");
		Assert.Contains("hud: box: You need to use your knife!", first);
		Assert.DoesNotContain("Our delegate got executed", first);

		play.Do("press return", "press return");
		Assert.Single(Regex.Matches(play.All, "Our delegate got executed"));
	}

	[Fact]
	public void TheLanguageSwitchReachesTheHudTheSignsAndThePage()
	{
		using var play = new Play();
		play.NewGame();

		// Lakota relabels Lives in the HUD and swaps the signs, but the page learns the language
		// only on the next page load.
		Assert.Contains("hud: label: Wičhóni:   10", play.Do("button Lakota"));
		Assert.NotNull(GameObject.Find("Enter Sign Lakota"));
		Assert.Null(GameObject.Find("Enter Sign English"));
		Assert.Contains("page function: CallWindowFunction(SetLanguageFromUnity, Lakota, , )", play.Do("page ExecuteOnPageLoad"));

		// A SetLanguage message from the page switches everything back to English the same way.
		string back = play.Do(Play.Message("SetLanguage", ",\"language\":\"English\""), "page ExecuteOnPageLoad");
		Assert.Contains("hud: label: Lives:   10", back);
		Assert.Contains("page function: CallWindowFunction(SetLanguageFromUnity, English, , )", back);
		Assert.NotNull(GameObject.Find("Enter Sign English"));
	}
}
