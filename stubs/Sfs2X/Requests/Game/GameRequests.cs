// Stand-in for the SmartFox 2X client's game requests: game room creation (the creator joins
// it), quick join by match expression, and the reply to an invitation.
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Entities.Match;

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

		public CreateSFSGameRequest(SFSGameSettings settings) : base("create") {
			this.settings = settings;
		}

		// The settings as they are when it is sent; the creator joins the new room.
		internal override SFSObject Build(SmartFox sfs) {
			// IsPublic, InvitedPlayers, SearchableRooms, PlayerMatchExpression, Permissions and
			// Events are never sent here, so private games, invitations and player matching set
			// through them have no effect, unlike in the real client.
			msg.PutUtfString("n", settings.Name);
			msg.PutUtfString("g", settings.GroupId ?? "default");
			msg.PutUtfString("pw", settings.Password ?? "");
			msg.PutBool("game", settings.IsGame);
			msg.PutBool("hidden", false);
			msg.PutInt("mu", settings.MaxUsers);
			msg.PutInt("ms", settings.MaxSpectators);
			msg.PutSFSObject("v", Vars(settings.Variables));
			if (settings.Extension != null) {
				msg.PutUtfString("extId", settings.Extension.Id);
				msg.PutUtfString("extCls", settings.Extension.ClassName);
			}
			msg.PutBool("join", true);
			msg.PutInt("leave", settings.LeaveLastJoinedRoom ? sfs.LastJoinedRoom?.Id ?? -1 : -1);
			msg.PutInt("minp", settings.MinPlayersToStartGame);
			msg.PutBool("notify", settings.NotifyGameStarted);
			return msg;
		}
	}

	public class QuickJoinGameRequest : BaseRequest {
		public QuickJoinGameRequest(MatchExpression matchExpression, List<Room> whereToSearch, Room roomToLeave = null) : base("quickJoin") {
			msg.PutSFSArray("expr", matchExpression?.ToSFSArray() ?? new SFSArray());
			var ids = new SFSArray();
			foreach (Room r in whereToSearch ?? new List<Room>()) ids.AddInt(r.Id);
			msg.PutSFSArray("rooms", ids);
			msg.PutInt("leave", roomToLeave?.Id ?? -1);
		}
	}

	public class InvitationReplyRequest : BaseRequest {
		public InvitationReplyRequest(Invitation invitation, InvitationReply invitationReply, ISFSObject parameters = null) : base("invReply") {
			msg.PutInt("id", invitation.Id);
			msg.PutBool("accept", invitationReply == InvitationReply.ACCEPT);
			if (parameters != null) msg.PutSFSObject("p", parameters);
		}
	}
}
