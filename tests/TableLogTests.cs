using Xunit;

[Collection("server")]
public class TableLogTests {
	// J35: the game log lays out its rows newest first.
	[Fact]
	public void GameLogShowsNewestRowFirst() {
		using var host = new HostSession("games");
		string shown = host.Do("logGame_Text.addInfo first", "logGame_Text.addInfo second", "show chat_content/");
		Assert.True(shown.IndexOf("\"second\"") < shown.IndexOf("\"first\"") && shown.IndexOf("\"first\"") > 0, shown);
	}
}
