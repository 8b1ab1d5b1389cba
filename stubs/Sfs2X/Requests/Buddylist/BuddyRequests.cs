// Stand-in for the SmartFox 2X client's buddy list requests.
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Requests.Buddylist {
	public class InitBuddyListRequest : BaseRequest {
		public InitBuddyListRequest() : base("buddyInit") { }
	}

	public class AddBuddyRequest : BaseRequest {
		public AddBuddyRequest(string buddyName) : base("buddyAdd") {
			msg.PutUtfString("n", buddyName);
		}
	}

	public class RemoveBuddyRequest : BaseRequest {
		public RemoveBuddyRequest(string buddyName) : base("buddyRemove") {
			msg.PutUtfString("n", buddyName);
		}
	}

	public class BlockBuddyRequest : BaseRequest {
		public BlockBuddyRequest(string buddyName, bool blocked) : base("buddyBlock") {
			msg.PutUtfString("n", buddyName);
			msg.PutBool("blk", blocked);
		}
	}

	public class SetBuddyVariablesRequest : BaseRequest {
		public SetBuddyVariablesRequest(List<BuddyVariable> buddyVariables) : base("buddyVars") {
			msg.PutSFSObject("v", Vars(buddyVariables));
		}
	}

	public class GoOnlineRequest : BaseRequest {
		public GoOnlineRequest(bool online) : base("buddyOnline") {
			msg.PutBool("on", online);
		}
	}

	public class BuddyMessageRequest : BaseRequest {
		public BuddyMessageRequest(string message, Buddy targetBuddy, ISFSObject parameters = null) : base("buddyMsg") {
			// A null target sends an empty name here, where the real client rejects the request
			// when validating it.
			msg.PutUtfString("n", targetBuddy?.Name ?? "");
			msg.PutUtfString("msg", message ?? "");
			if (parameters != null) msg.PutSFSObject("p", parameters);
		}
	}
}
