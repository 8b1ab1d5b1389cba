namespace config {
	// A game type: the room group it plays in, the lobby room of that group and the room extension its tables run.
	public class GameType {
		public static readonly GameType GAPLEAMATEUR      = new GameType(RoomGroup.AMATEUR, "LobbyGapleAmateur", "com.fenbevan.room.gaple.RoomExtension");
		public static readonly GameType GAPLEPROFESSIONAL = new GameType(RoomGroup.PROFESSIONAL, "LobbyGaplePro", "com.fenbevan.room.gaple.RoomExtension");
		// world class also holds the diamond tables; bets above 1000 switch to the big-bet extension (Lobby)
		public static readonly GameType GAPLEWORLDCLASS   = new GameType(RoomGroup.WORLD_CLASS, "LobbyGapleWC", "com.fenbevan.room.gaple.RoomDiamondExtension");
		public static readonly GameType QIUQIU            = new GameType(RoomGroup.QIUQIU, "LobbyQiuQiu", "com.fenbevan.room.qiuqiu.RoomExtension");
		public static readonly GameType CEMEK             = new GameType(RoomGroup.CEMEK, "LobbyCemek", "com.fenbevan.room.cemek.RoomExtension");
		public static readonly GameType TR_GAPLE          = new GameType(RoomGroup.TOURNAMENT, "LobbyTournament", "com.fenbevan.room.gaple.RoomTournamentExtension");
		public static readonly GameType TR_QIUQIU         = new GameType(RoomGroup.TOURNAMENT, "LobbyTournament", "com.fenbevan.room.qiuqiu.RoomTournamentExtension");
		public static readonly GameType TR_CEMEK          = new GameType(RoomGroup.TOURNAMENT, "LobbyTournament", "com.fenbevan.room.cemek.RoomTournamentExtension");

		public string groupId;
		public string lobby;
		public string extension;

		public GameType(string groupId, string lobby, string extension) {
			this.groupId = groupId;
			this.lobby = lobby;
			this.extension = extension;
		}
	}
}
