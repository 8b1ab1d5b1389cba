// Stand-in game server: one client connection; decodes its requests (see Sfs2X.Util.Wire) and
// carries them out on the zone under Zone.Lock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Server {
	class Session {
		readonly TcpClient client;
		readonly Stream stream;
		User user;

		public Session(TcpClient c) {
			client = c;
			stream = c.GetStream();
			new Thread(Run) { IsBackground = true }.Start();
		}

		public void Send(ISFSObject m) {
			try {
				lock (stream) Wire.WriteFrame(stream, m);
			} catch (Exception) {
				Close();
			}
		}

		public void Close() {
			try { client.Close(); } catch (Exception) { }
		}

		void Run() {
			try {
				SFSObject m;
				while ((m = Wire.ReadFrame(stream)) != null) {
					lock (Zone.Lock) Zone.Guard(() => Handle(m));
				}
			} catch (Exception) {
			}
			Close();
			lock (Zone.Lock) {
				if (user != null) Zone.Guard(() => Zone.RemoveUser(user));
				user = null;
			}
		}

		void Error(string kind, string msg, short code, string group = null) {
			var e = Wire.Message(kind);
			e.PutUtfString("msg", msg);
			e.PutShort("code", code);
			if (group != null) e.PutUtfString("g", group);
			Send(e);
		}

		void Handle(SFSObject m) {
			string t = m.GetUtfString("t");
			if (t == "login") {
				Login(m);
				return;
			}
			if (user == null) return;
			Room room = m.ContainsKey("r") ? Zone.GetRoom(m.GetInt("r")) : null;
			Room leave = m.ContainsKey("leave") ? Zone.GetRoom(m.GetInt("leave")) : null;
			switch (t) {
			case "logout":
				Zone.RemoveUser(user);
				user = null;
				Send(Wire.Message("logout"));
				break;
			case "ext": {
				string cmd = m.GetUtfString("cmd");
				ISFSObject p = m.GetSFSObject("p") ?? new SFSObject();
				if (room?.Extension != null && room.Users.Contains(user)) room.Extension.OnRequest(user, cmd, p);
				else if (Zone.Handlers.TryGetValue(cmd, out var h)) h(user, p);
				else Console.Error.WriteLine("no handler for " + cmd);
				break;
			}
			case "setUVars":
				Zone.SetUserVariables(user, Dict(m.GetSFSObject("v")));
				break;
			case "setRVars":
				if (room != null && room.Users.Contains(user)) Zone.SetRoomVariables(room, Dict(m.GetSFSObject("v")));
				break;
			case "join": {
				Room r = m.ContainsKey("rn") ? Zone.GetRoom(m.GetUtfString("rn")) : room;
				if (r == null) {
					Error("roomJoinError", "The requested room does not exist", 19);
					break;
				}
				string err = Zone.JoinRoom(user, r, m.GetBool("spec"), m.GetUtfString("pw") ?? "", leave);
				if (err != null) Error("roomJoinError", err, 20);
				break;
			}
			case "leave":
				if (room != null) Zone.LeaveRoom(user, room);
				break;
			case "sub": {
				string g = m.GetUtfString("g");
				if (user.Groups.Contains(g)) {
					Error("subError", "Group is already subscribed: " + g, 24, g);
					break;
				}
				user.Groups.Add(g);
				var e = Wire.Message("sub");
				e.PutUtfString("g", g);
				e.PutSFSArray("rooms", RoomList(new[] { g }));
				Send(e);
				break;
			}
			case "unsub": {
				string g = m.GetUtfString("g");
				if (!user.Groups.Remove(g)) {
					Error("unsubError", "Group is not subscribed: " + g, 25, g);
					break;
				}
				var e = Wire.Message("unsub");
				e.PutUtfString("g", g);
				Send(e);
				break;
			}
			case "create":
				Create(m, leave);
				break;
			case "quickJoin": {
				IEnumerable<Room> where = m.ContainsKey("groups")
					? Zone.Rooms.Where(r => m.GetUtfStringArray("groups").Contains(r.GroupId))
					: m.GetSFSArray("rooms") is ISFSArray ids ? Enumerable.Range(0, ids.Size()).Select(i => Zone.GetRoom(ids.GetInt(i))).Where(r => r != null) : Zone.Rooms;
				Room found = where.FirstOrDefault(r => r.IsGame && !r.IsPasswordProtected && !r.Users.Contains(user)
					&& r.Players.Count() < r.MaxUsers && Proto.Matches(m.GetSFSArray("expr"), r, user));
				if (found == null) Error("roomJoinError", "No room matching the expression was found", 21);
				else {
					string err = Zone.JoinRoom(user, found, false, null, leave);
					if (err != null) Error("roomJoinError", err, 20);
				}
				break;
			}
			case "pubMsg":
				if (room != null && room.Users.Contains(user)) Zone.PublicMessage(user, room, m.GetUtfString("msg"), m.GetSFSObject("p"));
				break;
			case "invReply": {
				if (!Zone.invitations.TryGetValue(m.GetInt("id"), out var inv) || inv.Invitee != user) {
					Error("invReplyError", "The invitation is no longer valid", 26);
					break;
				}
				Zone.invitations.Remove(inv.Id);
				var e = Wire.Message("invReply");
				e.PutSFSObject("invitee", Proto.UserData(user, null));
				e.PutBool("accept", m.GetBool("accept"));
				e.PutSFSObject("p", m.GetSFSObject("p") ?? new SFSObject());
				inv.Inviter.Session?.Send(e);
				inv.OnReply?.Invoke(user, m.GetBool("accept"), m.GetSFSObject("p"));
				break;
			}
			default:
				Buddy(t, m);
				break;
			}
		}

		void Login(SFSObject m) {
			if (user != null) {
				Error("loginError", "You are already logged in", 5);
				return;
			}
			if (m.GetUtfString("zone") != Zone.Name) {
				Error("loginError", "The requested zone does not exist: " + m.GetUtfString("zone"), 4);
				return;
			}
			string name = m.GetUtfString("n") ?? "";
			var u = Zone.AddUser(this, name);
			if (name == "") u.Name = "Guest#" + u.Id;
			var outData = new SFSObject();
			try {
				Zone.OnLogin?.Invoke(u, name, m.GetUtfString("pw") ?? "", m.GetSFSObject("p") ?? new SFSObject(), outData);
			} catch (LoginError e) {
				Zone.Users.Remove(u);
				Error("loginError", e.Message, e.Code);
				return;
			}
			User old = Zone.Users.FirstOrDefault(x => x != u && x.Name == u.Name);
			if (old != null) {
				old.Session?.Close();
				Zone.RemoveUser(old);
			}
			user = u;
			Zone.RestoreBuddies(u);
			foreach (string g in Zone.DefaultGroups) u.Groups.Add(g);
			var ok = Wire.Message("login");
			ok.PutSFSObject("user", Proto.UserData(u, null));
			ok.PutUtfString("zone", Zone.Name);
			ok.PutUtfStringArray("groups", u.Groups.ToArray());
			ok.PutSFSArray("rooms", RoomList(u.Groups));
			ok.PutSFSObject("p", outData);
			Send(ok);
		}

		static SFSArray RoomList(IEnumerable<string> groups) {
			var a = new SFSArray();
			foreach (Room r in Zone.Rooms.Where(r => groups.Contains(r.GroupId) && !r.IsHidden)) a.AddSFSObject(Proto.RoomData(r, false));
			return a;
		}

		static Dictionary<string, object> Dict(ISFSObject o) {
			var d = new Dictionary<string, object>();
			if (o != null) foreach (string k in o.GetKeys()) d[k] = o.Get(k);
			return d;
		}

		void Create(SFSObject m, Room leave) {
			var spec = new Zone.RoomSpec {
				Name = m.GetUtfString("n"), GroupId = m.GetUtfString("g") ?? "default", Password = m.GetUtfString("pw") ?? "",
				IsGame = m.GetBool("game"), IsHidden = m.GetBool("hidden"), MaxUsers = m.GetInt("mu"),
				MaxSpectators = m.GetInt("ms"), MinPlayersToStartGame = m.GetInt("minp"), NotifyGameStarted = m.GetBool("notify"),
				ExtensionId = m.GetUtfString("extId"), ExtensionClass = m.GetUtfString("extCls"), Variables = Dict(m.GetSFSObject("v")),
			};
			Room r = Zone.CreateRoom(spec, user, out string err);
			if (r == null) {
				Error("roomCreateError", err, 12);
				return;
			}
			if (m.GetBool("join")) {
				err = Zone.JoinRoom(user, r, false, null, leave);
				if (err != null) Error("roomJoinError", err, 20);
			}
		}

		void Buddy(string t, SFSObject m) {
			string n = m.GetUtfString("n");
			switch (t) {
			case "buddyInit": {
				user.BuddyListInited = true;
				var e = Wire.Message("buddyList");
				var list = new SFSArray();
				foreach (string b in user.Buddies) list.AddSFSObject(Proto.BuddyData(user, b));
				e.PutSFSArray("list", list);
				e.PutSFSObject("v", Wire.Vars(user.BuddyVariables));
				e.PutBool("on", user.BuddyOnline);
				Send(e);
				Zone.SetBuddyOnline(user, user.BuddyOnline, false);
				break;
			}
			case "buddyAdd": {
				if (string.IsNullOrEmpty(n) || n == user.Name || user.Buddies.Contains(n)) {
					Error("buddyError", "Cannot add buddy: " + n, 30);
					break;
				}
				user.Buddies.Add(n);
				var e = Wire.Message("buddyAdd");
				e.PutSFSObject("buddy", Proto.BuddyData(user, n));
				Send(e);
				break;
			}
			case "buddyRemove": {
				if (!user.Buddies.Remove(n)) {
					Error("buddyError", "Buddy not found: " + n, 31);
					break;
				}
				user.BuddyBlocked.Remove(n);
				var e = Wire.Message("buddyRemove");
				e.PutUtfString("n", n);
				Send(e);
				break;
			}
			case "buddyBlock": {
				if (!user.Buddies.Contains(n)) {
					Error("buddyError", "Buddy not found: " + n, 31);
					break;
				}
				bool blk = m.GetBool("blk");
				if (blk) user.BuddyBlocked.Add(n); else user.BuddyBlocked.Remove(n);
				var e = Wire.Message("buddyBlock");
				e.PutUtfString("n", n);
				e.PutBool("blk", blk);
				Send(e);
				break;
			}
			case "buddyVars": {
				var vars = Dict(m.GetSFSObject("v"));
				foreach (var kv in vars) {
					if (kv.Value == null) user.BuddyVariables.Remove(kv.Key); else user.BuddyVariables[kv.Key] = kv.Value;
				}
				var e = Wire.Message("buddyVars");
				e.PutUtfString("n", user.Name);
				e.PutSFSObject("v", Wire.Vars(vars));
				foreach (User u in Zone.Users.Where(u => u != user && u.BuddyListInited && u.Buddies.Contains(user.Name)).ToList()) u.Session?.Send(e);
				e.PutBool("me", true);
				Send(e);
				break;
			}
			case "buddyOnline":
				Zone.SetBuddyOnline(user, m.GetBool("on"), true);
				break;
			case "buddyMsg": {
				User to = Zone.GetUser(n);
				if (!user.Buddies.Contains(n) || to == null || !to.BuddyOnline || to.BuddyBlocked.Contains(user.Name)) {
					Error("buddyError", "The buddy can't receive messages: " + n, 32);
					break;
				}
				var e = Wire.Message("buddyMsg");
				e.PutUtfString("msg", m.GetUtfString("msg") ?? "");
				e.PutSFSObject("p", m.GetSFSObject("p") ?? new SFSObject());
				e.PutUtfString("n", user.Name);
				e.PutBool("me", false);
				e.PutSFSObject("buddy", Proto.BuddyData(to, user.Name));
				to.Session?.Send(e);
				var mine = Wire.Message("buddyMsg");
				mine.PutUtfString("msg", m.GetUtfString("msg") ?? "");
				mine.PutSFSObject("p", m.GetSFSObject("p") ?? new SFSObject());
				mine.PutUtfString("n", n);
				mine.PutBool("me", true);
				Send(mine);
				break;
			}
			}
		}
	}
}
