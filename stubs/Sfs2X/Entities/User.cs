// Stand-in for the SmartFox 2X client's User: a user the client knows from the server's
// messages, with its variables and its player id in each joined game room.
using System.Collections.Generic;
using Sfs2X.Entities.Managers;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities {
	public class User {
		public int Id { get; }
		public string Name { get; internal set; }
		public UserManager UserManager { get; }
		internal readonly Dictionary<string, UserVariable> vars = new Dictionary<string, UserVariable>();
		internal readonly Dictionary<int, int> playerIds = new Dictionary<int, int>();

		internal User(int id, string name, UserManager manager) {
			Id = id;
			Name = name;
			UserManager = manager;
		}

		public bool IsItMe => UserManager.Sfs.MySelf == this;
		// Player id in the last joined room: > 0 player, -1 spectator, 0 not in it.
		public int PlayerId => GetPlayerId(UserManager.Sfs.LastJoinedRoom);
		public bool IsPlayer => PlayerId > 0;
		public int GetPlayerId(Room room) => room != null && playerIds.TryGetValue(room.Id, out int p) ? p : 0;

		public UserVariable GetVariable(string name) => vars.TryGetValue(name, out var v) ? v : null;
		public bool ContainsVariable(string name) => vars.ContainsKey(name);
		public override string ToString() => "[User: " + Name + ", Id: " + Id + "]";
	}
}
