/*
 * Checks that a new game and the stage-two start post saves to the game log, and that the server
 * keeps the latest state per user.
 */
using System.Collections;
using Xunit;

public class GameLogTests
{
	[Fact]
	public void SavesReachTheGameLogAndTheLastOneIsKept()
	{
		using var play = new Play();
		play.NewGame("ann");
		play.Do(Play.Message("StartSecondGameStage"));

		var posts = play.Runner.Server.Posts;
		// Exactly two saves are posted; the second carries stage Two and is the one kept for ann.
		Assert.Equal(2, posts.Count);
		Assert.Equal("http://www.game-studio.example/spiritlake_db/gamelogDB_v2.php", posts[0].Url);
		Assert.Equal(new[] { "action", "userid", "jsondata" }, posts[0].Fields.ConvertAll(f => f.Key));
		Assert.Equal("save-db-state", posts[0].Field("action"));
		Assert.Equal("ann", posts[0].Field("userid"));
		var kept = (Hashtable)Procurios.Public.JSON.JsonDecode(play.Runner.Server.KeptState("ann"));
		Assert.Equal("Two", kept["gameStage"]);
		Assert.Equal(posts[1].Field("jsondata"), play.Runner.Server.KeptState("ann"));
	}
}
