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

	// The message is made by the request's constructor; Build adds, when it is sent, what the client's state gives.
	public abstract class BaseRequest : IRequest {
		private protected readonly SFSObject msg;

		private protected BaseRequest(string kind) {
			msg = Wire.Message(kind);
		}

		/// <summary>
		/// Nothing is checked before sending here; the real client validates each request on Send
		/// and throws SFSValidationError for bad arguments.
		/// </summary>
		internal virtual SFSObject Build(SmartFox sfs) => msg;

		internal static SFSObject Vars<T>(IEnumerable<T> vars) where T : UserVariable {
			var o = new SFSObject();
			if (vars != null) foreach (T v in vars) o.Set(v.Name, v.Value);
			return o;
		}
	}

	public class LoginRequest : BaseRequest {
		readonly string zone;

		public LoginRequest(string userName, string password = "", string zoneName = null, ISFSObject parameters = null) : base("login") {
			msg.PutUtfString("n", userName ?? "");
			msg.PutUtfString("pw", password ?? "");
			msg.PutSFSObject("p", parameters ?? new SFSObject());
			zone = zoneName;
		}

		internal override SFSObject Build(SmartFox sfs) {
			// With no zone given, this uses the zone of an earlier login, else an empty name; the
			// real client falls back to its configured zone.
			msg.PutUtfString("zone", zone ?? sfs.CurrentZone ?? "");
			return msg;
		}
	}

	public class LogoutRequest : BaseRequest {
		public LogoutRequest() : base("logout") { }
	}

	public class ExtensionRequest : BaseRequest {
		/// <summary>
		/// useUDP is ignored and every message goes over TCP, whereas the real client sends such a
		/// request over UDP.
		/// </summary>
		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null, bool useUDP = false) : base("ext") {
			msg.PutUtfString("cmd", extCmd);
			msg.PutSFSObject("p", parameters ?? new SFSObject());
			msg.PutInt("r", room?.Id ?? -1);
		}
	}

	public class SetUserVariablesRequest : BaseRequest {
		public SetUserVariablesRequest(ICollection<UserVariable> userVariables) : base("setUVars") {
			msg.PutSFSObject("v", Vars(userVariables));
		}
	}

	public class JoinRoomRequest : BaseRequest {
		readonly int? leave;

		// id: room id, name or Room. roomIdToLeave: null leaves the last joined room, negative none.
		public JoinRoomRequest(object id, string pass = null, int? roomIdToLeave = null, bool asSpect = false) : base("join") {
			if (id is Room r) msg.PutInt("r", r.Id);
			else if (id is string s) msg.PutUtfString("rn", s);
			else msg.PutInt("r", System.Convert.ToInt32(id));
			msg.PutUtfString("pw", pass ?? "");
			msg.PutBool("spec", asSpect);
			leave = roomIdToLeave;
		}

		internal override SFSObject Build(SmartFox sfs) {
			msg.PutInt("leave", leave ?? sfs.LastJoinedRoom?.Id ?? -1);
			return msg;
		}
	}

	// A request for a room: the one named, else the last joined room when it is sent.
	public abstract class RoomRequest : BaseRequest {
		readonly Room room;

		private protected RoomRequest(string kind, Room room) : base(kind) {
			this.room = room;
		}

		internal override SFSObject Build(SmartFox sfs) {
			msg.PutInt("r", (room ?? sfs.LastJoinedRoom)?.Id ?? -1);
			return msg;
		}
	}

	public class LeaveRoomRequest : RoomRequest {
		public LeaveRoomRequest(Room theRoom = null) : base("leave", theRoom) { }
	}

	public class PublicMessageRequest : RoomRequest {
		public PublicMessageRequest(string message, ISFSObject parameters = null, Room targetRoom = null) : base("pubMsg", targetRoom) {
			msg.PutUtfString("msg", message ?? "");
			if (parameters != null) msg.PutSFSObject("p", parameters);
		}
	}

	public class SubscribeRoomGroupRequest : BaseRequest {
		public SubscribeRoomGroupRequest(string groupId) : base("sub") {
			msg.PutUtfString("g", groupId);
		}
	}

	public class UnsubscribeRoomGroupRequest : BaseRequest {
		public UnsubscribeRoomGroupRequest(string groupId) : base("unsub") {
			msg.PutUtfString("g", groupId);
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
	}
}
