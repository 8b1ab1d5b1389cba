// Stand-in for the SmartFoxServer 2X game server's zone: its users, rooms, groups, variables,
// buddies and extensions. This file is the API the game part plugs into: everything runs under
// Zone.Lock (requests, timers), so handlers need no locking of their own. Program.Main calls
// `static partial void Setup()` (of `static partial class Program`) before serving: the game part
// implements it to fill Zone.OnLogin, Zone.Handlers, Zone.RoomExtensions and its static rooms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Server {
	public class User {
		public int Id;
		public string Name;
		internal Session Session;
		public bool IsNpc => Session == null;
		public Dictionary<string, object> Variables = new Dictionary<string, object>();
		public List<Room> Rooms = new List<Room>();
		public Room LastJoinedRoom;
		internal Dictionary<Room, int> PlayerIds = new Dictionary<Room, int>();
		public int PlayerId(Room room) => PlayerIds.TryGetValue(room, out int id) ? id : 0;
		public bool IsPlayerIn(Room room) => PlayerId(room) > 0;
		public HashSet<string> Groups = new HashSet<string>();
		// free storage for the game part (profile, coins, ...)
		public Dictionary<string, object> Properties = new Dictionary<string, object>();
		// buddy list: names in my list; BuddyBlocked holds the names I blocked
		public List<string> Buddies = new List<string>();
		public HashSet<string> BuddyBlocked = new HashSet<string>();
		public bool BuddyListInited;
		public bool BuddyOnline = true;
		public Dictionary<string, object> BuddyVariables = new Dictionary<string, object>();
	}

	public class Room {
		public int Id;
		public string Name;
		public string GroupId = "default";
		public bool IsGame;
		public bool IsHidden;
		public string Password = "";
		public int MaxUsers = 20;
		public int MaxSpectators;
		public int MinPlayersToStartGame;
		public bool RemoveWhenEmpty;
		public User Owner;
		public string ExtensionId, ExtensionClass;
		public RoomExtension Extension;
		public List<User> Users = new List<User>();
		public Dictionary<string, object> Variables = new Dictionary<string, object>();
		public Dictionary<string, object> Properties = new Dictionary<string, object>();
		public bool IsPasswordProtected => !string.IsNullOrEmpty(Password);
		public IEnumerable<User> Players => Users.Where(u => u.PlayerId(this) > 0);
		public IEnumerable<User> Spectators => Users.Where(u => u.PlayerId(this) < 0);
		public int UserCount => IsGame ? Players.Count() : Users.Count;
		public int SpectatorCount => IsGame ? Spectators.Count() : 0;
	}

	// A room's game logic; made by Zone.RoomExtensions[class name] when the room is created.
	public abstract class RoomExtension {
		public Room Room;
		public virtual void OnUserJoin(User user) { }
		public virtual void OnUserLeave(User user) { }
		public virtual void OnRequest(User user, string cmd, ISFSObject data) { }
		public virtual void OnUserVariablesUpdate(User user, ICollection<string> changed) { }
		public virtual void OnTick() { }
		public virtual void OnRemove() { }
	}

	public class LoginError : Exception {
		public short Code;
		public LoginError(string message, short code = 2) : base(message) { Code = code; }
	}

	public static class Zone {
		public const string Name = "GoGaple";
		public static readonly object Lock = new object();
		public static List<User> Users = new List<User>();
		public static List<Room> Rooms = new List<Room>();

		// Login: (user, name, password, params, outData). Throw LoginError to refuse; else may
		// rename the user (user.Name) or set variables (user.Variables); outData reaches the
		// client's LOGIN event as "data". Without a handler every login is accepted.
		public static Action<User, string, string, ISFSObject, ISFSObject> OnLogin;
		// Zone extension commands by name ("gogaple.init", "fenbevan.*", "tournament.*").
		public static Dictionary<string, Action<User, ISFSObject>> Handlers = new Dictionary<string, Action<User, ISFSObject>>();
		// Room extensions by class name (CreateRoomRequest's RoomExtension className).
		public static Dictionary<string, Func<Room, RoomExtension>> RoomExtensions = new Dictionary<string, Func<Room, RoomExtension>>();
		public static Action<User> OnUserLeaveZone;
		public static Action<User, Room> OnUserJoinRoom;
		public static Action OnTick;
		// Groups every user is subscribed to at login (their rooms come with the LOGIN event).
		public static List<string> DefaultGroups = new List<string> { "default" };
		public static double TickSeconds = 1;

		static int nextUserId = 1, nextRoomId = 1;
		static List<(DateTime at, Action act)> timers = new List<(DateTime, Action)>();

		public static User GetUser(string name) => Users.FirstOrDefault(u => u.Name == name);
		public static User GetUser(int id) => Users.FirstOrDefault(u => u.Id == id);
		public static Room GetRoom(string name) => Rooms.FirstOrDefault(r => r.Name == name);
		public static Room GetRoom(int id) => Rooms.FirstOrDefault(r => r.Id == id);
		public static IEnumerable<Room> GetRoomsInGroup(string groupId) => Rooms.Where(r => r.GroupId == groupId);

		// Extension response: cmd + params to one user (no-op for NPCs); room = the room it comes from.
		public static void Send(User user, string cmd, ISFSObject data, Room room = null) {
			if (user?.Session == null) return;
			var m = Wire.Message("ext");
			m.PutUtfString("cmd", cmd);
			m.PutSFSObject("p", data ?? new SFSObject());
			m.PutInt("r", room?.Id ?? -1);
			user.Session.Send(m);
		}

		public static void Send(IEnumerable<User> users, string cmd, ISFSObject data, Room room = null) {
			foreach (User u in users.ToList()) Send(u, cmd, data, room);
		}

		public static User AddNpc(string name) {
			var u = new User { Id = nextUserId++, Name = name };
			Users.Add(u);
			return u;
		}

		internal static User AddUser(Session s, string name) {
			var u = new User { Id = nextUserId++, Name = name, Session = s };
			Users.Add(u);
			return u;
		}

		// Removes a user from the zone (logout, disconnect, or an NPC that leaves).
		public static void RemoveUser(User user) {
			if (!Users.Contains(user)) return;
			foreach (Room r in user.Rooms.ToList()) LeaveRoom(user, r);
			Users.Remove(user);
			SetBuddyOnline(user, false, false);
			if (!user.IsNpc) past[user.Name] = user;
			OnUserLeaveZone?.Invoke(user);
		}

		// Changes (value) or deletes (null) user variables; tells the user and everyone sharing a room.
		public static void SetUserVariables(User user, IDictionary<string, object> vars) {
			foreach (var kv in vars) {
				if (kv.Value == null) user.Variables.Remove(kv.Key); else user.Variables[kv.Key] = kv.Value;
			}
			var m = Wire.Message("uvars");
			m.PutInt("u", user.Id);
			m.PutSFSObject("v", Wire.Vars(vars));
			foreach (User u in Audience(user)) u.Session?.Send(m);
			foreach (Room r in user.Rooms.ToList()) r.Extension?.OnUserVariablesUpdate(user, vars.Keys);
		}

		// Changes room variables; tells the room's users and the subscribers of its group.
		public static void SetRoomVariables(Room room, IDictionary<string, object> vars) {
			foreach (var kv in vars) {
				if (kv.Value == null) room.Variables.Remove(kv.Key); else room.Variables[kv.Key] = kv.Value;
			}
			var m = Wire.Message("rvars");
			m.PutInt("r", room.Id);
			m.PutSFSObject("v", Wire.Vars(vars));
			foreach (User u in RoomWatchers(room)) u.Session?.Send(m);
		}

		public class RoomSpec {
			public string Name, GroupId = "default", Password = "", ExtensionId, ExtensionClass;
			public bool IsGame, IsHidden, RemoveWhenEmpty = true, NotifyGameStarted;
			public int MaxUsers = 20, MaxSpectators, MinPlayersToStartGame;
			public Dictionary<string, object> Variables = new Dictionary<string, object>();
		}

		// Creates a room (its extension from RoomExtensions) and tells the group's subscribers
		// (and the owner) ROOM_ADD. Returns null with error set when the name is taken.
		public static Room CreateRoom(RoomSpec spec, User owner, out string error) {
			error = null;
			if (string.IsNullOrEmpty(spec.Name) || GetRoom(spec.Name) != null) {
				error = "Room name is already taken: " + spec.Name;
				return null;
			}
			var r = new Room {
				Id = nextRoomId++, Name = spec.Name, GroupId = spec.GroupId ?? "default", IsGame = spec.IsGame,
				IsHidden = spec.IsHidden, Password = spec.Password ?? "", MaxUsers = spec.MaxUsers,
				MaxSpectators = spec.MaxSpectators, MinPlayersToStartGame = spec.MinPlayersToStartGame,
				RemoveWhenEmpty = spec.RemoveWhenEmpty, Owner = owner,
				ExtensionId = spec.ExtensionId, ExtensionClass = spec.ExtensionClass,
			};
			foreach (var kv in spec.Variables) if (kv.Value != null) r.Variables[kv.Key] = kv.Value;
			if (r.IsGame && spec.NotifyGameStarted) r.Variables["$GS"] = false;
			Rooms.Add(r);
			if (r.ExtensionClass != null && RoomExtensions.TryGetValue(r.ExtensionClass, out var make)) {
				r.Extension = make(r);
				r.Extension.Room = r;
			}
			var m = Wire.Message("roomAdd");
			m.PutSFSObject("room", Proto.RoomData(r, false));
			foreach (User u in Users.Where(u => (u.Groups.Contains(r.GroupId) && !r.IsHidden) || u == owner).ToList()) u.Session?.Send(m);
			return r;
		}

		public static Room CreateRoom(RoomSpec spec) => CreateRoom(spec, null, out _);

		public static void RemoveRoom(Room room) {
			if (!Rooms.Contains(room)) return;
			foreach (User u in room.Users.ToList()) LeaveRoom(u, room);
			var m = Wire.Message("roomRemove");
			m.PutInt("r", room.Id);
			foreach (User u in Users.Where(u => u.Groups.Contains(room.GroupId)).ToList()) u.Session?.Send(m);
			Rooms.Remove(room);
			room.Extension?.OnRemove();
		}

		// Joins a user (or NPC); returns null on success or the error message (then nothing changed).
		// password null skips the password check (server side join).
		public static string JoinRoom(User user, Room room, bool asSpectator = false, string password = null, Room roomToLeave = null) {
			if (!Rooms.Contains(room)) return "The room does not exist";
			if (room.Users.Contains(user)) return "User is already joined in the room " + room.Name;
			if (password != null && room.IsPasswordProtected && password != room.Password) return "Wrong password for room " + room.Name;
			int pid = 0;
			if (room.IsGame) {
				bool spec = asSpectator;
				if (!spec && room.Players.Count() >= room.MaxUsers) {
					if (room.Spectators.Count() >= room.MaxSpectators) return "The room is full: " + room.Name;
					spec = true;
				}
				if (spec && room.Spectators.Count() >= room.MaxSpectators) return "The room is full: " + room.Name;
				if (spec) pid = -1;
				else {
					pid = 1;
					while (room.Players.Any(p => p.PlayerId(room) == pid)) pid++;
				}
			} else if (room.Users.Count >= room.MaxUsers) return "The room is full: " + room.Name;
			if (roomToLeave != null && roomToLeave != room && user.Rooms.Contains(roomToLeave)) LeaveRoom(user, roomToLeave);
			room.Users.Add(user);
			user.Rooms.Add(room);
			user.LastJoinedRoom = room;
			if (room.IsGame) user.PlayerIds[room] = pid;
			var join = Wire.Message("roomJoin");
			join.PutSFSObject("room", Proto.RoomData(room, true));
			user.Session?.Send(join);
			var enter = Wire.Message("userEnter");
			enter.PutInt("r", room.Id);
			enter.PutSFSObject("user", Proto.UserData(user, room));
			foreach (User u in room.Users.Where(x => x != user).ToList()) u.Session?.Send(enter);
			CountChanged(room);
			UpdateGameStarted(room);
			OnUserJoinRoom?.Invoke(user, room);
			room.Extension?.OnUserJoin(user);
			return null;
		}

		public static void LeaveRoom(User user, Room room) {
			if (!room.Users.Contains(user)) return;
			var m = Wire.Message("userExit");
			m.PutInt("r", room.Id);
			m.PutInt("u", user.Id);
			foreach (User u in room.Users.ToList()) u.Session?.Send(m);
			room.Users.Remove(user);
			user.Rooms.Remove(room);
			user.PlayerIds.Remove(room);
			if (user.LastJoinedRoom == room) user.LastJoinedRoom = user.Rooms.LastOrDefault();
			room.Extension?.OnUserLeave(user);
			if (!Rooms.Contains(room)) return;
			CountChanged(room);
			UpdateGameStarted(room);
			if (room.RemoveWhenEmpty && !room.Users.Any(u => !u.IsNpc)) RemoveRoom(room);
		}

		// Turns a seated player into a spectator (toPlayer false) or the reverse; tells the room.
		public static string SwitchPlayer(User user, Room room, bool toPlayer) {
			if (!room.IsGame || !room.Users.Contains(user)) return "Not in a game room";
			int pid = -1;
			if (toPlayer) {
				if (room.Players.Count() >= room.MaxUsers) return "No free player slot";
				pid = 1;
				while (room.Players.Any(p => p.PlayerId(room) == pid)) pid++;
			}
			user.PlayerIds[room] = pid;
			var m = Wire.Message("playerSwitch");
			m.PutInt("r", room.Id);
			m.PutInt("u", user.Id);
			m.PutInt("pid", pid);
			foreach (User u in room.Users.ToList()) u.Session?.Send(m);
			CountChanged(room);
			UpdateGameStarted(room);
			return null;
		}

		// Sends an invitation (INVITATION event) from inviter to invitees; replies reach onReply
		// (invitee, accepted, params) and the inviter's INVITATION_REPLY.
		public static void Invite(User inviter, IEnumerable<User> invitees, int secondsForAnswer, ISFSObject data, Action<User, bool, ISFSObject> onReply = null) {
			foreach (User to in invitees.ToList()) {
				var inv = new Invitation { Id = nextInvitationId++, Inviter = inviter, Invitee = to, OnReply = onReply, Params = data };
				invitations[inv.Id] = inv;
				var m = Wire.Message("invitation");
				m.PutInt("id", inv.Id);
				m.PutSFSObject("inviter", Proto.UserData(inviter, null));
				m.PutInt("secs", secondsForAnswer);
				m.PutSFSObject("p", data ?? new SFSObject());
				to.Session?.Send(m);
				Later(secondsForAnswer > 0 ? secondsForAnswer : 30, () => invitations.Remove(inv.Id));
			}
		}

		// Buddy message or public message helpers used by the game part too.
		public static void PublicMessage(User sender, Room room, string message, ISFSObject data) {
			var m = Wire.Message("pubMsg");
			m.PutInt("r", room.Id);
			m.PutInt("u", sender.Id);
			m.PutUtfString("msg", message ?? "");
			if (data != null) m.PutSFSObject("p", data);
			foreach (User u in room.Users.ToList()) u.Session?.Send(m);
		}

		// Runs action under Zone.Lock after the given seconds.
		public static void Later(double seconds, Action action) {
			lock (Lock) timers.Add((DateTime.UtcNow.AddSeconds(seconds), action));
		}

		// ---- below: used by the core itself ----
		internal class Invitation {
			public int Id;
			public User Inviter, Invitee;
			public ISFSObject Params;
			public Action<User, bool, ISFSObject> OnReply;
		}
		static Dictionary<string, User> past = new Dictionary<string, User>();
		// a buddy not seen since the start: its account's name from the data as its nickname
		internal static Dictionary<string, object> PastBuddyVariables(string name) =>
			past.TryGetValue(name, out User u) ? u.BuddyVariables
			: GameData.Find(name) is Account a ? new Dictionary<string, object> { ["$__BV_NICKNAME__"] = a.Name } : new Dictionary<string, object>();
		internal static void RestoreBuddies(User u) {
			if (!past.TryGetValue(u.Name, out User p)) return;
			u.Buddies = p.Buddies;
			u.BuddyBlocked = p.BuddyBlocked;
			u.BuddyVariables = p.BuddyVariables;
		}

		internal static Dictionary<int, Invitation> invitations = new Dictionary<int, Invitation>();
		static int nextInvitationId = 1;

		// Users who see a user's variables: itself and everyone in a room with it.
		internal static IEnumerable<User> Audience(User user) =>
			user.Rooms.SelectMany(r => r.Users).Append(user).Distinct().ToList();

		static IEnumerable<User> RoomWatchers(Room room) =>
			Users.Where(u => u.Groups.Contains(room.GroupId) || room.Users.Contains(u)).ToList();

		static void CountChanged(Room room) {
			var m = Wire.Message("userCount");
			m.PutInt("r", room.Id);
			m.PutInt("uc", room.UserCount);
			m.PutInt("sc", room.SpectatorCount);
			foreach (User u in Users.Where(u => u.Groups.Contains(room.GroupId) && !room.Users.Contains(u)).ToList()) u.Session?.Send(m);
		}

		static void UpdateGameStarted(Room room) {
			if (!room.Variables.TryGetValue("$GS", out object v)) return;
			bool started = room.Players.Count() >= Math.Max(1, room.MinPlayersToStartGame);
			if ((bool)v != started) SetRoomVariables(room, new Dictionary<string, object> { ["$GS"] = started });
		}

		internal static void SetBuddyOnline(User user, bool online, bool tellSelf) {
			user.BuddyOnline = online;
			if (!user.BuddyListInited) return;
			var m = Wire.Message("buddyOnline");
			m.PutUtfString("n", user.Name);
			m.PutBool("on", online);
			foreach (User u in Users.Where(u => u.BuddyListInited && u.Buddies.Contains(user.Name) && (u != user)).ToList()) u.Session?.Send(m);
			if (tellSelf) {
				var me = Wire.Message("buddyOnline");
				me.PutUtfString("n", user.Name);
				me.PutBool("on", online);
				me.PutBool("me", true);
				user.Session?.Send(me);
			}
		}

		internal static void StartTimer() {
			new Thread(() => {
				DateTime nextTick = DateTime.UtcNow;
				while (true) {
					Thread.Sleep(50);
					lock (Lock) {
						var now = DateTime.UtcNow;
						var due = timers.Where(t => t.at <= now).ToList();
						timers.RemoveAll(t => t.at <= now);
						foreach (var t in due) Guard(t.act);
						if (now >= nextTick) {
							nextTick = now.AddSeconds(TickSeconds);
							Guard(() => OnTick?.Invoke());
							foreach (Room r in Rooms.ToList()) if (r.Extension != null) Guard(r.Extension.OnTick);
						}
					}
				}
			}) { IsBackground = true }.Start();
		}

		internal static void Guard(Action a) {
			try {
				a();
			} catch (Exception e) {
				Console.Error.WriteLine("server error: " + e);
			}
		}
	}
}
