// Stand-in for the SmartFox 2X client's requests: each builds the message of this project's
// wire format (see Sfs2X.Util.Wire) from the game's arguments.
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Util;

namespace Sfs2X.Requests {
	public interface IRequest {
	}

	public abstract class BaseRequest : IRequest {
		internal abstract SFSObject Build(SmartFox sfs);

		internal static SFSObject Vars<T>(IEnumerable<T> vars) where T : UserVariable {
			var o = new SFSObject();
			if (vars != null) foreach (T v in vars) o.Set(v.Name, v.Value);
			return o;
		}
	}

	public class LoginRequest : BaseRequest {
		readonly string name, password, zone;
		readonly ISFSObject prms;

		public LoginRequest(string userName, string password = "", string zoneName = null, ISFSObject parameters = null) {
			name = userName;
			this.password = password;
			zone = zoneName;
			prms = parameters;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("login");
			m.PutUtfString("n", name ?? "");
			m.PutUtfString("pw", password ?? "");
			m.PutUtfString("zone", zone ?? sfs.CurrentZone ?? "");
			m.PutSFSObject("p", prms ?? new SFSObject());
			return m;
		}
	}

	public class LogoutRequest : BaseRequest {
		internal override SFSObject Build(SmartFox sfs) => Wire.Message("logout");
	}

	public class ExtensionRequest : BaseRequest {
		readonly string cmd;
		readonly ISFSObject prms;
		readonly Room room;

		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null, bool useUDP = false) {
			cmd = extCmd;
			prms = parameters;
			this.room = room;
		}

		public ExtensionRequest(string extCmd, ISFSObject parameters) : this(extCmd, parameters, null) { }

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("ext");
			m.PutUtfString("cmd", cmd);
			m.PutSFSObject("p", prms ?? new SFSObject());
			m.PutInt("r", room?.Id ?? -1);
			return m;
		}
	}

	public class SetUserVariablesRequest : BaseRequest {
		readonly ICollection<UserVariable> vars;

		public SetUserVariablesRequest(ICollection<UserVariable> userVariables) {
			vars = userVariables;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("setUVars");
			m.PutSFSObject("v", Vars(vars));
			return m;
		}
	}

	public class JoinRoomRequest : BaseRequest {
		readonly object id;
		readonly string pass;
		readonly int? leave;
		readonly bool spectator;

		// id: room id, name or Room. roomIdToLeave: null leaves the last joined room, negative none.
		public JoinRoomRequest(object id, string pass = null, int? roomIdToLeave = null, bool asSpect = false) {
			this.id = id;
			this.pass = pass;
			leave = roomIdToLeave;
			spectator = asSpect;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("join");
			if (id is Room r) m.PutInt("r", r.Id);
			else if (id is string s) m.PutUtfString("rn", s);
			else m.PutInt("r", System.Convert.ToInt32(id));
			m.PutUtfString("pw", pass ?? "");
			m.PutInt("leave", leave ?? sfs.LastJoinedRoom?.Id ?? -1);
			m.PutBool("spec", spectator);
			return m;
		}
	}

	public class LeaveRoomRequest : BaseRequest {
		readonly Room room;

		public LeaveRoomRequest(Room theRoom = null) {
			room = theRoom;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("leave");
			m.PutInt("r", (room ?? sfs.LastJoinedRoom)?.Id ?? -1);
			return m;
		}
	}

	public class SubscribeRoomGroupRequest : BaseRequest {
		readonly string group;

		public SubscribeRoomGroupRequest(string groupId) {
			group = groupId;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("sub");
			m.PutUtfString("g", group);
			return m;
		}
	}

	public class UnsubscribeRoomGroupRequest : BaseRequest {
		readonly string group;

		public UnsubscribeRoomGroupRequest(string groupId) {
			group = groupId;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("unsub");
			m.PutUtfString("g", group);
			return m;
		}
	}

	public class PublicMessageRequest : BaseRequest {
		readonly string message;
		readonly ISFSObject prms;
		readonly Room room;

		public PublicMessageRequest(string message, ISFSObject parameters = null, Room targetRoom = null) {
			this.message = message;
			prms = parameters;
			room = targetRoom;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("pubMsg");
			m.PutInt("r", (room ?? sfs.LastJoinedRoom)?.Id ?? -1);
			m.PutUtfString("msg", message ?? "");
			if (prms != null) m.PutSFSObject("p", prms);
			return m;
		}
	}

	public class RoomExtension {
		public string Id { get; }
		public string ClassName { get; }

		public RoomExtension(string id, string className) {
			Id = id;
			ClassName = className;
		}
	}

	public class RoomPermissions {
		public bool AllowNameChange { get; set; }
		public bool AllowPasswordStateChange { get; set; }
		public bool AllowPublicMessages { get; set; }
		public bool AllowResizing { get; set; }
	}

	public class RoomEvents {
		public bool AllowUserEnter { get; set; }
		public bool AllowUserExit { get; set; }
		public bool AllowUserCountChange { get; set; }
		public bool AllowUserVariablesUpdate { get; set; }
	}

	public class RoomSettings {
		public string Name { get; set; }
		public string Password { get; set; } = "";
		public string GroupId { get; set; } = "default";
		public bool IsGame { get; set; }
		public short MaxUsers { get; set; } = 10;
		public short MaxSpectators { get; set; }
		public List<RoomVariable> Variables { get; set; } = new List<RoomVariable>();
		public RoomPermissions Permissions { get; set; }
		public RoomEvents Events { get; set; }
		public RoomExtension Extension { get; set; }

		public RoomSettings(string name) {
			Name = name;
		}

		internal SFSObject Build(bool join, int leave) {
			var m = Wire.Message("create");
			m.PutUtfString("n", Name);
			m.PutUtfString("g", GroupId ?? "default");
			m.PutUtfString("pw", Password ?? "");
			m.PutBool("game", IsGame);
			m.PutBool("hidden", false);
			m.PutInt("mu", MaxUsers);
			m.PutInt("ms", MaxSpectators);
			m.PutSFSObject("v", BaseRequest.Vars(Variables));
			if (Extension != null) {
				m.PutUtfString("extId", Extension.Id);
				m.PutUtfString("extCls", Extension.ClassName);
			}
			m.PutBool("join", join);
			m.PutInt("leave", leave);
			return m;
		}
	}
}
