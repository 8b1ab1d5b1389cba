// Stand-in for the SmartFox 2X client: a TCP connection to the stand-in server (this project's
// wire format, see Sfs2X.Util.Wire). A reader thread queues the server's messages; ProcessEvents,
// on the game's thread, applies each to the client's state (me, rooms, users, variables, buddies)
// and then calls the listeners of the event it makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X {
	public class SmartFox {
		readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		readonly Queue<object> queue = new Queue<object>();
		TcpClient client;
		NetworkStream stream;
		volatile bool connected;

		public SmartFox() : this(false) { }

		/// <summary>
		/// debug is ignored here; in the real client it turns on debug logging.
		/// </summary>
		public SmartFox(bool debug) {
			Reset();
		}

		/// <summary>
		/// A fixed string here, not the real client's API version.
		/// </summary>
		public string Version => "1.0.0";
		public bool IsConnected => connected;
		public User MySelf { get; private set; }
		public string CurrentZone { get; private set; }
		public Room LastJoinedRoom { get; private set; }
		public UserManager UserManager { get; private set; }
		public RoomManager RoomManager { get; private set; }
		public BuddyManager BuddyManager { get; private set; }
		public List<Room> RoomList => RoomManager.GetRoomList();
		public List<Room> JoinedRooms => RoomManager.GetJoinedRooms();

		void Reset() {
			MySelf = null;
			CurrentZone = null;
			LastJoinedRoom = null;
			UserManager = new UserManager(this);
			RoomManager = new RoomManager();
			BuddyManager = new BuddyManager();
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener) {
			if (!listeners.TryGetValue(eventType, out var list)) listeners[eventType] = list = new List<EventListenerDelegate>();
			if (!list.Contains(listener)) list.Add(listener);
		}

		public void RemoveEventListener(string eventType, EventListenerDelegate listener) {
			if (listeners.TryGetValue(eventType, out var list)) list.Remove(listener);
		}

		public void RemoveAllEventListeners() => listeners.Clear();

		public void Connect(string host, int port) {
			if (connected) return;
			new Thread(() => {
				var c = new TcpClient { NoDelay = true };
				try {
					c.Connect(host, port);
				} catch (Exception e) {
					c.Dispose();
					Enqueue(new SFSEvent(SFSEvent.CONNECTION, new Hashtable { ["success"] = false, ["errorMessage"] = e.Message }));
					return;
				}
				client = c;
				stream = c.GetStream();
				connected = true;
				Enqueue(new SFSEvent(SFSEvent.CONNECTION, new Hashtable { ["success"] = true }));
				try {
					SFSObject m;
					while ((m = Wire.ReadFrame(stream)) != null) Enqueue(m);
				} catch (Exception) {
				}
				Close();
			}) { IsBackground = true }.Start();
		}

		void Close() {
			if (!connected) return;
			connected = false;
			client.Close();
			// The reason is always "unknown" here, while the real client reports why the
			// connection ended, such as idle, kick, ban or manual.
			Enqueue(new SFSEvent(SFSEvent.CONNECTION_LOST, new Hashtable { ["reason"] = "unknown" }));
		}

		public void Send(IRequest request) {
			if (!connected) return;
			SFSObject m = ((BaseRequest)request).Build(this);
			try {
				lock (stream) Wire.WriteFrame(stream, m);
			} catch (Exception) {
				client.Close();
			}
		}

		void Enqueue(object item) {
			lock (queue) queue.Enqueue(item);
		}

		/// <summary>
		/// Listeners are called only from here; the real client works this way only in its
		/// thread-safe mode and otherwise dispatches on its own network thread.
		/// </summary>
		public void ProcessEvents() {
			while (true) {
				object item;
				lock (queue) {
					if (queue.Count == 0) return;
					item = queue.Dequeue();
				}
				BaseEvent e = item as BaseEvent ?? Apply((SFSObject)item);
				if (e == null) continue;
				if (e.Type == SFSEvent.CONNECTION_LOST) Reset();
				Dispatch(e);
			}
		}

		void Dispatch(BaseEvent e) {
			if (!listeners.TryGetValue(e.Type, out var list)) return;
			foreach (EventListenerDelegate l in list.ToList()) l(e);
		}

		static Hashtable Error(SFSObject m) => new Hashtable { ["errorMessage"] = m.GetUtfString("msg"), ["errorCode"] = m.GetShort("code") };

		// Applies a server message to the state and returns the event it makes (or null).
		BaseEvent Apply(SFSObject m) {
			string t = m.GetUtfString("t");
			Room room = m.ContainsKey("r") ? RoomManager.GetRoomById(m.GetInt("r")) : null;
			switch (t) {
			case "login": {
				CurrentZone = m.GetUtfString("zone");
				MySelf = UserFrom(m.GetSFSObject("user"), null, true);
				foreach (string g in m.GetUtfStringArray("groups") ?? new string[0]) RoomManager.groups.Add(g);
				RoomsFrom(m.GetSFSArray("rooms"));
				return new SFSEvent(SFSEvent.LOGIN, new Hashtable { ["user"] = MySelf, ["data"] = m.GetSFSObject("p") });
			}
			case "loginError": return new SFSEvent(SFSEvent.LOGIN_ERROR, Error(m));
			case "logout":
				Reset();
				return new SFSEvent(SFSEvent.LOGOUT);
			case "ext":
				return new SFSEvent(SFSEvent.EXTENSION_RESPONSE, new Hashtable {
					["cmd"] = m.GetUtfString("cmd"), ["params"] = m.GetSFSObject("p"), ["sourceRoom"] = m.GetInt("r"),
				});
			case "roomJoin": {
				ISFSObject rd = m.GetSFSObject("room");
				Room r = RoomFrom(rd);
				r.IsJoined = true;
				r.users.Clear();
				ISFSArray ul = rd.GetSFSArray("ul");
				for (int i = 0; i < ul.Size(); i++) r.users.Add(UserFrom(ul.GetSFSObject(i), r, true));
				LastJoinedRoom = r;
				return new SFSEvent(SFSEvent.ROOM_JOIN, new Hashtable { ["room"] = r });
			}
			case "roomJoinError": return new SFSEvent(SFSEvent.ROOM_JOIN_ERROR, Error(m));
			case "roomCreateError": return new SFSEvent(SFSEvent.ROOM_CREATION_ERROR, Error(m));
			case "userEnter": {
				if (room == null) return null;
				User u = UserFrom(m.GetSFSObject("user"), room, true);
				if (!room.users.Contains(u)) room.users.Add(u);
				// No event is made here; the real client dispatches USER_ENTER_ROOM after adding
				// the user.
				return null; // the game has no listener for userEnterRoom
			}
			case "userExit": {
				User u = UserManager.GetUserById(m.GetInt("u"));
				if (room == null || u == null) return null;
				room.users.Remove(u);
				u.playerIds.Remove(room.Id);
				if (u == MySelf) {
					room.IsJoined = false;
					foreach (User other in room.users) Forget(other);
					room.users.Clear();
					if (!RoomManager.groups.Contains(room.GroupId)) RoomManager.rooms.Remove(room.Id);
					if (LastJoinedRoom == room) LastJoinedRoom = JoinedRooms.LastOrDefault();
				} else Forget(u);
				return new SFSEvent(SFSEvent.USER_EXIT_ROOM, new Hashtable { ["user"] = u, ["room"] = room });
			}
			case "userCount":
				if (room == null) return null;
				room.userCount = m.GetInt("uc");
				return new SFSEvent(SFSEvent.USER_COUNT_CHANGE, new Hashtable { ["room"] = room, ["uCount"] = room.userCount, ["sCount"] = m.GetInt("sc") });
			case "playerSwitch": {
				User u = UserManager.GetUserById(m.GetInt("u"));
				if (room != null && u != null) u.playerIds[room.Id] = m.GetInt("pid");
				// The real client dispatches SPECTATOR_TO_PLAYER or PLAYER_TO_SPECTATOR for this
				// change; the stub only stores the new player id.
				return null;
			}
			case "roomAdd":
				return new SFSEvent(SFSEvent.ROOM_ADD, new Hashtable { ["room"] = RoomFrom(m.GetSFSObject("room")) });
			case "roomRemove":
				if (room == null) return null;
				RoomManager.rooms.Remove(room.Id);
				return new SFSEvent(SFSEvent.ROOM_REMOVE, new Hashtable { ["room"] = room });
			case "uvars": {
				User u = UserManager.GetUserById(m.GetInt("u"));
				if (u == null) return null;
				var changed = SetVars(u.vars, m.GetSFSObject("v"), (n, v) => new SFSUserVariable(n, v));
				return new SFSEvent(SFSEvent.USER_VARIABLES_UPDATE, new Hashtable { ["user"] = u, ["changedVars"] = changed });
			}
			case "rvars":
				if (room != null) SetVars(room.vars, m.GetSFSObject("v"), (n, v) => new SFSRoomVariable(n, v));
				// The real client dispatches ROOM_VARIABLES_UPDATE with the changed names.
				return null; // the game has no listener for roomVariablesUpdate
			case "pubMsg":
				if (room == null) return null;
				return new SFSEvent(SFSEvent.PUBLIC_MESSAGE, new Hashtable {
					["room"] = room, ["sender"] = UserManager.GetUserById(m.GetInt("u")), ["message"] = m.GetUtfString("msg"), ["data"] = m.GetSFSObject("p"),
				});
			case "sub": {
				string g = m.GetUtfString("g");
				if (!RoomManager.groups.Contains(g)) RoomManager.groups.Add(g);
				return new SFSEvent(SFSEvent.ROOM_GROUP_SUBSCRIBE, new Hashtable { ["groupId"] = g, ["newRooms"] = RoomsFrom(m.GetSFSArray("rooms")) });
			}
			case "subError": return new SFSEvent(SFSEvent.ROOM_GROUP_SUBSCRIBE_ERROR, Error(m));
			case "unsub": {
				string g = m.GetUtfString("g");
				RoomManager.groups.Remove(g);
				foreach (Room r in RoomManager.GetRoomListFromGroup(g).Where(r => !r.IsJoined)) RoomManager.rooms.Remove(r.Id);
				return new SFSEvent(SFSEvent.ROOM_GROUP_UNSUBSCRIBE, new Hashtable { ["groupId"] = g });
			}
			case "unsubError": return new SFSEvent(SFSEvent.ROOM_GROUP_UNSUBSCRIBE_ERROR, Error(m));
			case "invitation": {
				var inv = new Sfs2X.Entities.Invitation.Invitation {
					Id = m.GetInt("id"), Inviter = UserFrom(m.GetSFSObject("inviter"), null, false), Params = m.GetSFSObject("p"),
				};
				return new SFSEvent(SFSEvent.INVITATION, new Hashtable { ["invitation"] = inv });
			}
			case "invReply":
				return new SFSEvent(SFSEvent.INVITATION_REPLY, new Hashtable {
					["invitee"] = UserFrom(m.GetSFSObject("invitee"), null, false),
					["reply"] = m.GetBool("accept") ? Sfs2X.Entities.Invitation.InvitationReply.ACCEPT : Sfs2X.Entities.Invitation.InvitationReply.REFUSE,
					["data"] = m.GetSFSObject("p"),
				});
			case "invReplyError": return new SFSEvent(SFSEvent.INVITATION_REPLY_ERROR, Error(m));
			default: return ApplyBuddy(t, m);
			}
		}

		BaseEvent ApplyBuddy(string t, SFSObject m) {
			BuddyManager bm = BuddyManager;
			string n = m.GetUtfString("n");
			Buddy b = n == null ? null : bm.GetBuddyByName(n);
			bool me = m.GetBool("me");
			switch (t) {
			case "buddyList": {
				bm.buddies.Clear();
				ISFSArray list = m.GetSFSArray("list");
				for (int i = 0; i < list.Size(); i++) bm.buddies.Add(BuddyFrom(list.GetSFSObject(i)));
				bm.myVars.Clear();
				SetVars(bm.myVars, m.GetSFSObject("v"), (k, v) => new SFSBuddyVariable(k, v));
				bm.MyOnlineState = m.GetBool("on");
				return new SFSBuddyEvent(SFSBuddyEvent.BUDDY_LIST_INIT, new Hashtable { ["buddyList"] = bm.BuddyList, ["myVariables"] = bm.MyVariables });
			}
			case "buddyAdd": {
				Buddy nb = BuddyFrom(m.GetSFSObject("buddy"));
				bm.buddies.RemoveAll(x => x.Name == nb.Name);
				bm.buddies.Add(nb);
				return new SFSBuddyEvent(SFSBuddyEvent.BUDDY_ADD, new Hashtable { ["buddy"] = nb });
			}
			case "buddyRemove":
				if (b == null) return null;
				bm.buddies.Remove(b);
				return new SFSBuddyEvent(SFSBuddyEvent.BUDDY_REMOVE, new Hashtable { ["buddy"] = b });
			case "buddyBlock":
				if (b == null) return null;
				b.IsBlocked = m.GetBool("blk");
				return new SFSBuddyEvent(SFSBuddyEvent.BUDDY_BLOCK, new Hashtable { ["buddy"] = b });
			case "buddyOnline":
				if (me) bm.MyOnlineState = m.GetBool("on");
				else if (b != null) b.IsOnline = m.GetBool("on");
				else return null;
				return new SFSBuddyEvent(SFSBuddyEvent.BUDDY_ONLINE_STATE_UPDATE, new Hashtable { ["buddy"] = me ? null : b, ["isItMe"] = me });
			case "buddyVars": {
				var target = me ? bm.myVars : b?.vars;
				if (target == null) return null;
				var changed = SetVars(target, m.GetSFSObject("v"), (k, v) => new SFSBuddyVariable(k, v));
				return new SFSBuddyEvent(SFSBuddyEvent.BUDDY_VARIABLES_UPDATE, new Hashtable { ["buddy"] = me ? null : b, ["isItMe"] = me, ["changedVars"] = changed });
			}
			case "buddyMsg":
				if (!me && b == null) {
					b = BuddyFrom(m.GetSFSObject("buddy"));
					b.IsTemp = true;
					bm.buddies.Add(b);
				}
				return new SFSBuddyEvent(SFSBuddyEvent.BUDDY_MESSAGE, new Hashtable {
					["buddy"] = me ? null : b, ["isItMe"] = me, ["message"] = m.GetUtfString("msg"), ["data"] = m.GetSFSObject("p"),
				});
			case "buddyError": return new SFSBuddyEvent(SFSBuddyEvent.BUDDY_ERROR, Error(m));
			}
			return null;
		}

		// Known user updated from its data, or a new one (added to the user manager when keep).
		User UserFrom(ISFSObject d, Room room, bool keep) {
			int id = d.GetInt("id");
			User u = UserManager.GetUserById(id) ?? (MySelf?.Id == id ? MySelf : null);
			if (u == null) {
				u = new User(id, d.GetUtfString("n"), UserManager);
				if (keep) UserManager.users[id] = u;
			}
			u.Name = d.GetUtfString("n");
			u.vars.Clear();
			SetVars(u.vars, d.GetSFSObject("v"), (n, v) => new SFSUserVariable(n, v));
			if (room != null) u.playerIds[room.Id] = d.GetInt("pid");
			return u;
		}

		// A user seen in no joined room any more is dropped (except me).
		void Forget(User u) {
			if (u != MySelf && !JoinedRooms.Any(r => r.users.Contains(u))) UserManager.users.Remove(u.Id);
		}

		Room RoomFrom(ISFSObject d) {
			int id = d.GetInt("id");
			Room r = RoomManager.GetRoomById(id);
			if (r == null) RoomManager.rooms[id] = r = new Room(id);
			r.Name = d.GetUtfString("n");
			r.GroupId = d.GetUtfString("g");
			r.IsGame = d.GetBool("game");
			r.IsPasswordProtected = d.GetBool("pw");
			r.MaxUsers = d.GetInt("mu");
			r.userCount = d.GetInt("uc");
			r.vars.Clear();
			SetVars(r.vars, d.GetSFSObject("v"), (n, v) => new SFSRoomVariable(n, v));
			return r;
		}

		List<Room> RoomsFrom(ISFSArray a) {
			var list = new List<Room>();
			for (int i = 0; a != null && i < a.Size(); i++) list.Add(RoomFrom(a.GetSFSObject(i)));
			return list;
		}

		static Buddy BuddyFrom(ISFSObject d) {
			var b = new Buddy(d.GetUtfString("n")) { IsOnline = d.GetBool("on"), IsBlocked = d.GetBool("blk") };
			SetVars(b.vars, d.GetSFSObject("v"), (n, v) => new SFSBuddyVariable(n, v));
			return b;
		}

		static ArrayList SetVars<T>(Dictionary<string, T> vars, ISFSObject v, Func<string, object, T> make) {
			var changed = new ArrayList();
			if (v == null) return changed;
			foreach (string k in v.GetKeys()) {
				if (v.IsNull(k)) vars.Remove(k); else vars[k] = make(k, v.Get(k));
				changed.Add(k);
			}
			return changed;
		}
	}
}
