/*
 * Covers the start of the game. One test saves a tree of game data to a checkpoint string and
 * restores it into new data, checking that each value keeps its type. The other test runs the
 * commands from the example new-game file. Root walks up from the working directory to find the
 * folder where that file lives.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void CheckpointRestoresEveryValueWithItsType()
	{
		// Indexing a key or a list position that does not exist yet creates it when a value is
		// set. This builds the tasks list and the nested position.
		var data = new GameObject("GameState").AddComponent<JSONGameData>().GameData;
		data["userID"].Set("bob");
		data["score"].Set(120);
		data["timeElapsed"].Set(12.5);
		data["outsideOfTipi"].Set(true);
		data["tasks"][0]["task"].Set("bison-hunt");
		data["tasks"][0]["completed"].Set(false);
		data["tasks"][1]["task"].Set("pit-jumping-scenario");
		data["FirstPersonController"]["position"].SetVector3(new Vector3(1, 2, -3.5f));
		// Each AppendToList call adds a new entry at the end, so "second" is at index 1.
		data["log"].AppendToList()["entry"].Set("first");
		data["log"].AppendToList()["entry"].Set("second");

		var restored = new JSONData();
		restored.Restore(data.Checkpoint());

		Assert.Equal("bob", restored["userID"].GetObject());
		// GetObject returns an object, so these checks pass only when the restored value keeps the
		// same type it was saved with, for example an int for 120 and a double for 12.5.
		Assert.Equal(120, restored["score"].GetObject());
		Assert.Equal(12.5, restored["timeElapsed"].GetObject());
		Assert.Equal(true, restored["outsideOfTipi"].GetObject());
		// Lists come back as ArrayList and objects as Hashtable.
		var tasks = (ArrayList)restored["tasks"].GetObject();
		Assert.Equal(2, tasks.Count);
		Assert.Equal("bison-hunt", ((Hashtable)tasks[0])["task"]);
		Assert.Equal(false, ((Hashtable)tasks[0])["completed"]);
		Assert.Equal("second", ((Hashtable)((ArrayList)restored["log"].GetObject())[1])["entry"]);
		Vector3 position = restored["FirstPersonController"]["position"].GetVector3();
		Assert.Equal(new[] { 1f, 2f, -3.5f }, new[] { position.x, position.y, position.z });
	}

	[Fact]
	public void SampleFileStartsAGameAndReachesTheTipi()
	{
		using var play = new Play();
		// Each line of the sample file is run as a single command.
		string printed = play.Do(File.ReadAllLines(Path.Combine(Root(), "example", "new-game.txt")));

		Assert.Contains("level loaded: 1", printed);
		Assert.Contains("hud: box: Follow the path to the Tipis.", printed);
		Assert.Contains("game-log: POST http://www.game-studio.example/spiritlake_db/gamelogDB_v2.php action=save-db-state userid=bob jsondata={", printed);
		Assert.Contains("page function: CallWindowFunction(SendUserInformation, , , )", printed);
		Assert.Contains("page function: CallWindowFunction(PlaySickFamilyMovie, {", printed);
	}

	static string Root()
	{
		// Starts from the working directory and moves to the parent until it reaches a folder that
		// holds Game.slnx.
		string dir = Directory.GetCurrentDirectory();
		while (!File.Exists(Path.Combine(dir, "Game.slnx")))
			dir = Path.GetDirectoryName(dir);
		return dir;
	}
}
