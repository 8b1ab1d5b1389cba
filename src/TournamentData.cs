// The running tournament as the server last told it (timerStart is the Time.time it arrived).
public static class TournamentData {
	public static bool active;
	public static bool end;
	public static bool selected;
	public static int id;
	public static int type;
	public static int credit;
	public static int timeLeft;
	public static int userCredit;
	public static float timerStart;
}
