// Stand-in for the SmartFox 2X client's Room: what the client knows of a room from the server's
// messages; the user list is known only while the room is joined.
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities {
	public class Room {
		public int Id { get; }
		public string Name { get; internal set; }
		public string GroupId { get; internal set; }
		public bool IsGame { get; internal set; }
		public bool IsPasswordProtected { get; internal set; }
		public bool IsJoined { get; internal set; }
		public int MaxUsers { get; internal set; }
		internal int userCount;
		internal readonly List<User> users = new List<User>();
		internal readonly Dictionary<string, RoomVariable> vars = new Dictionary<string, RoomVariable>();

		internal Room(int id) {
			Id = id;
		}

		public int UserCount => !IsJoined ? userCount : IsGame ? PlayerList.Count : users.Count;
		public List<User> PlayerList => users.Where(u => u.GetPlayerId(this) > 0).ToList();
		public User GetUserById(int id) => users.FirstOrDefault(u => u.Id == id);

		public RoomVariable GetVariable(string name) => vars.TryGetValue(name, out var v) ? v : null;
		public bool ContainsVariable(string name) => vars.ContainsKey(name);
		public override string ToString() => "[Room: " + Name + ", Id: " + Id + ", GroupId: " + GroupId + "]";
	}
}
