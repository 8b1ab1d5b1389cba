// Stand-in game server: the entity shapes of the wire format (see Sfs2X.Util.Wire) and the
// match expressions of quick join.
using System;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Server {
	static class Proto {
		public static SFSObject UserData(User u, Room room) {
			var o = new SFSObject();
			o.PutInt("id", u.Id);
			o.PutUtfString("n", u.Name);
			o.PutSFSObject("v", Wire.Vars(u.Variables));
			o.PutInt("pid", room == null ? 0 : u.PlayerId(room));
			return o;
		}

		public static SFSObject RoomData(Room r, bool withUsers) {
			var o = new SFSObject();
			o.PutInt("id", r.Id);
			o.PutUtfString("n", r.Name);
			o.PutUtfString("g", r.GroupId);
			o.PutBool("game", r.IsGame);
			o.PutBool("hidden", r.IsHidden);
			o.PutBool("pw", r.IsPasswordProtected);
			o.PutInt("mu", r.MaxUsers);
			o.PutInt("ms", r.MaxSpectators);
			o.PutInt("uc", r.UserCount);
			o.PutInt("sc", r.SpectatorCount);
			o.PutSFSObject("v", Wire.Vars(r.Variables));
			if (withUsers) {
				var ul = new SFSArray();
				foreach (User u in r.Users) ul.AddSFSObject(UserData(u, r));
				o.PutSFSArray("ul", ul);
			}
			return o;
		}

		public static SFSObject BuddyData(User owner, string name) {
			User b = Zone.GetUser(name);
			var o = new SFSObject();
			o.PutUtfString("n", name);
			o.PutBool("on", b != null && b.BuddyListInited && b.BuddyOnline);
			o.PutBool("blk", owner.BuddyBlocked.Contains(name));
			o.PutSFSObject("v", Wire.Vars(b?.BuddyVariables ?? Zone.PastBuddyVariables(name)));
			return o;
		}

		// expr: [[var, op, value, logic]...], evaluated left to right.
		public static bool Matches(ISFSArray expr, Room r, User who) {
			bool result = true;
			for (int i = 0; i < expr.Size(); i++) {
				ISFSArray c = expr.GetSFSArray(i);
				bool v = Test(Property(r, c.GetUtfString(0)), c.GetUtfString(1), c.Get(2));
				string logic = c.GetUtfString(3);
				result = i == 0 ? v : logic == "OR" ? result || v : result && v;
			}
			return result;
		}

		static object Property(Room r, string name) => name switch {
			"${N}" => r.Name,
			"${G}" => r.GroupId,
			"${MXU}" => r.MaxUsers,
			"${MXS}" => r.MaxSpectators,
			"${UC}" => r.UserCount,
			"${SC}" => r.SpectatorCount,
			"${ISG}" => r.IsGame,
			"${ISP}" => r.IsPasswordProtected,
			"${HFP}" => r.Players.Count() < r.MaxUsers,
			_ => r.Variables.TryGetValue(name, out object v) ? v : null,
		};

		static bool Test(object a, string op, object b) {
			if (a == null) return false;
			if (a is bool || b is bool) return op == "==" ? Equals(a, b) : !Equals(a, b);
			if (a is string sa) {
				string sb = b as string ?? "";
				return op switch {
					"==" => sa == sb, "!=" => sa != sb, "contains" => sa.Contains(sb),
					"startsWith" => sa.StartsWith(sb), "endsWith" => sa.EndsWith(sb), _ => false,
				};
			}
			double x = Convert.ToDouble(a), y = Convert.ToDouble(b);
			return op switch {
				"==" => x == y, "!=" => x != y, ">" => x > y, ">=" => x >= y, "<" => x < y, "<=" => x <= y, _ => false,
			};
		}
	}
}
