// Stand-in for Google Play Games' BasicApi namespace (the game imports it); its client
// configuration is not needed: PlayGamesPlatform works without one.
namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
	}
}
