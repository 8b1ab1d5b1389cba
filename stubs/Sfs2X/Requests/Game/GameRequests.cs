// Stand-in for the SmartFox 2X client's game requests: game room creation (the creator joins
// it), quick join by match expression, and the reply to an invitation.
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Entities.Match;
using Sfs2X.Util;

namespace Sfs2X.Requests.Game {
	public class SFSGameSettings : RoomSettings {
		public bool IsPublic { get; set; } = true;
		public int MinPlayersToStartGame { get; set; } = 2;
		public List<object> InvitedPlayers { get; set; }
		public List<string> SearchableRooms { get; set; }
		public MatchExpression PlayerMatchExpression { get; set; }
		public bool LeaveLastJoinedRoom { get; set; } = true;
		public bool NotifyGameStarted { get; set; }

		public SFSGameSettings(string name) : base(name) {
		}
	}

	public class CreateSFSGameRequest : BaseRequest {
		readonly SFSGameSettings settings;

		public CreateSFSGameRequest(SFSGameSettings settings) {
			this.settings = settings;
		}

		internal override SFSObject Build(SmartFox sfs) {
			SFSObject m = settings.Build(true, settings.LeaveLastJoinedRoom ? sfs.LastJoinedRoom?.Id ?? -1 : -1);
			m.PutInt("minp", settings.MinPlayersToStartGame);
			m.PutBool("notify", settings.NotifyGameStarted);
			return m;
		}
	}

	public class QuickJoinGameRequest : BaseRequest {
		readonly MatchExpression expr;
		readonly List<Room> rooms;
		readonly List<string> groups;
		readonly Room leave;

		public QuickJoinGameRequest(MatchExpression matchExpression, List<Room> whereToSearch, Room roomToLeave = null) {
			expr = matchExpression;
			rooms = whereToSearch;
			leave = roomToLeave;
		}

		public QuickJoinGameRequest(MatchExpression matchExpression, List<string> whereToSearch, Room roomToLeave = null) {
			expr = matchExpression;
			groups = whereToSearch;
			leave = roomToLeave;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("quickJoin");
			m.PutSFSArray("expr", expr?.ToSFSArray() ?? new SFSArray());
			if (groups != null) m.PutUtfStringArray("groups", groups.ToArray());
			else {
				var ids = new SFSArray();
				foreach (Room r in rooms ?? new List<Room>()) ids.AddInt(r.Id);
				m.PutSFSArray("rooms", ids);
			}
			m.PutInt("leave", leave?.Id ?? -1);
			return m;
		}
	}

	public class InvitationReplyRequest : BaseRequest {
		readonly Invitation invitation;
		readonly InvitationReply reply;
		readonly ISFSObject prms;

		public InvitationReplyRequest(Invitation invitation, InvitationReply invitationReply, ISFSObject parameters = null) {
			this.invitation = invitation;
			reply = invitationReply;
			prms = parameters;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("invReply");
			m.PutInt("id", invitation.Id);
			m.PutBool("accept", reply == InvitationReply.ACCEPT);
			if (prms != null) m.PutSFSObject("p", prms);
			return m;
		}
	}
}
