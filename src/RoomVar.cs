using UnityEngine;

public class RoomVar  {

	/// <summary>
	/// These keys contain spaces, so they must match the server's variable names character for
	/// character.
	/// </summary>
	public const string RV_STAKES = "rv stakes";//room stakes
	public const string RV_BUY_IN = "rv buy in";//room paymentMin

	public const string RV_SEAT_POS = "seatPos";//property seat player masing="-masing
	public const string RV_BET="bet";//property bet player masiing" masing
	public const string RV_IS_PLAYING="isPlaying";//property isPlaying player masiing" masing
	public const string RV_TOURNAMENT_ID="tournamentID";//property room tournament, jika room tournament ini identifierny

	/// <summary>
	/// Room variable keys, read by exact string match like the ones above.
	/// </summary>
	public const string RV_ROAD_MAP = "roadmap";
	public const string RV_BETS_BANKER = "betsBanker";
	public const string RV_BETS_PLAYER = "betsPlayer";

}
