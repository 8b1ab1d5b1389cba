// Stand-in for the SmartFox 2X client's buddy list requests.
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Util;

namespace Sfs2X.Requests.Buddylist {
	public class InitBuddyListRequest : BaseRequest {
		internal override SFSObject Build(SmartFox sfs) => Wire.Message("buddyInit");
	}

	public class AddBuddyRequest : BaseRequest {
		readonly string name;

		public AddBuddyRequest(string buddyName) {
			name = buddyName;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("buddyAdd");
			m.PutUtfString("n", name);
			return m;
		}
	}

	public class RemoveBuddyRequest : BaseRequest {
		readonly string name;

		public RemoveBuddyRequest(string buddyName) {
			name = buddyName;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("buddyRemove");
			m.PutUtfString("n", name);
			return m;
		}
	}

	public class BlockBuddyRequest : BaseRequest {
		readonly string name;
		readonly bool blocked;

		public BlockBuddyRequest(string buddyName, bool blocked) {
			name = buddyName;
			this.blocked = blocked;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("buddyBlock");
			m.PutUtfString("n", name);
			m.PutBool("blk", blocked);
			return m;
		}
	}

	public class SetBuddyVariablesRequest : BaseRequest {
		readonly List<BuddyVariable> vars;

		public SetBuddyVariablesRequest(List<BuddyVariable> buddyVariables) {
			vars = buddyVariables;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("buddyVars");
			m.PutSFSObject("v", Vars(vars));
			return m;
		}
	}

	public class GoOnlineRequest : BaseRequest {
		readonly bool online;

		public GoOnlineRequest(bool online) {
			this.online = online;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("buddyOnline");
			m.PutBool("on", online);
			return m;
		}
	}

	public class BuddyMessageRequest : BaseRequest {
		readonly string message;
		readonly Buddy buddy;
		readonly ISFSObject prms;

		public BuddyMessageRequest(string message, Buddy targetBuddy, ISFSObject parameters = null) {
			this.message = message;
			buddy = targetBuddy;
			prms = parameters;
		}

		internal override SFSObject Build(SmartFox sfs) {
			var m = Wire.Message("buddyMsg");
			m.PutUtfString("n", buddy?.Name ?? "");
			m.PutUtfString("msg", message ?? "");
			if (prms != null) m.PutSFSObject("p", prms);
			return m;
		}
	}
}
