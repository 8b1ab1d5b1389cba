// Stand-in for the SmartFox 2X client's invitation and its reply values.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Invitation {
	public enum InvitationReply {
		ACCEPT = 0,
		REFUSE = 1,
	}

	public class Invitation {
		public int Id { get; internal set; }
		public Sfs2X.Entities.User Inviter { get; internal set; }
		public ISFSObject Params { get; internal set; }
	}
}
