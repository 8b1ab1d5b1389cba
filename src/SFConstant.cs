using System.Collections.Generic;

// Constants shared with the game server.
public class SFConstant {
	// QiuQiu special hands by the server's code: 0 "6 - god", 1 "4 - balak", 2 small, 3 big, 99 none (Main fills the labels)
	public static Dictionary<int, string> QQ_SPECIAL = new Dictionary<int, string>();
}
