// Stand-in for the SmartFox 2X client's managers: the users, rooms (with subscribed groups) and
// buddies the client knows, filled only from the server's messages.
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities.Managers {
	public class UserManager {
		internal readonly SmartFox Sfs;
		internal readonly Dictionary<int, User> users = new Dictionary<int, User>();

		internal UserManager(SmartFox sfs) {
			Sfs = sfs;
		}

		public List<User> GetUserList() => users.Values.ToList();
		public User GetUserByName(string name) => users.Values.FirstOrDefault(u => u.Name == name);
		public User GetUserById(int id) => users.TryGetValue(id, out User u) ? u : null;
	}

	public class RoomManager {
		internal readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
		internal readonly List<string> groups = new List<string>();

		public List<Room> GetRoomList() => rooms.Values.ToList();
		public List<Room> GetRoomListFromGroup(string groupId) => rooms.Values.Where(r => r.GroupId == groupId).ToList();
		public List<Room> GetJoinedRooms() => rooms.Values.Where(r => r.IsJoined).ToList();
		public Room GetRoomById(int id) => rooms.TryGetValue(id, out Room r) ? r : null;
		public bool ContainsGroup(string groupId) => groups.Contains(groupId);
	}

	public class BuddyManager {
		internal readonly List<Buddy> buddies = new List<Buddy>();
		internal readonly Dictionary<string, BuddyVariable> myVars = new Dictionary<string, BuddyVariable>();

		public bool MyOnlineState { get; internal set; }
		public List<Buddy> BuddyList => buddies.ToList();
		public List<Buddy> OnlineBuddies => buddies.Where(b => b.IsOnline).ToList();
		public List<Buddy> OfflineBuddies => buddies.Where(b => !b.IsOnline).ToList();
		public List<BuddyVariable> MyVariables => myVars.Values.ToList();
		public string MyNickName => myVars.TryGetValue(ReservedBuddyVariables.BV_NICKNAME, out var v) ? v.GetStringValue() : null;
		public Buddy GetBuddyByName(string name) => buddies.FirstOrDefault(b => b.Name == name);
	}
}
