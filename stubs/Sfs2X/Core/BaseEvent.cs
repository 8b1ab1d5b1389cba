// Stand-in for the SmartFox 2X client's events: BaseEvent with its Params table, the event
// names of SFSEvent and SFSBuddyEvent, and the listener delegate.
using System.Collections;

namespace Sfs2X.Core {
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent {
		public string Type { get; }
		public Hashtable Params { get; }

		public BaseEvent(string type, Hashtable args = null) {
			Type = type;
			Params = args ?? new Hashtable();
		}
	}

	/// <summary>
	/// Only some of the real SFSEvent names exist here; USER_ENTER_ROOM and ROOM_VARIABLES_UPDATE,
	/// for example, are absent.
	/// </summary>
	public class SFSEvent : BaseEvent {
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string LOGOUT = "logout";
		public const string EXTENSION_RESPONSE = "extensionResponse";
		public const string ROOM_ADD = "roomAdd";
		public const string ROOM_REMOVE = "roomRemove";
		public const string ROOM_CREATION_ERROR = "roomCreationError";
		public const string ROOM_JOIN = "roomJoin";
		public const string ROOM_JOIN_ERROR = "roomJoinError";
		public const string USER_EXIT_ROOM = "userExitRoom";
		public const string USER_COUNT_CHANGE = "userCountChange";
		public const string USER_VARIABLES_UPDATE = "userVariablesUpdate";
		public const string PUBLIC_MESSAGE = "publicMessage";
		public const string ROOM_GROUP_SUBSCRIBE = "roomGroupSubscribe";
		public const string ROOM_GROUP_SUBSCRIBE_ERROR = "roomGroupSubscribeError";
		public const string ROOM_GROUP_UNSUBSCRIBE = "roomGroupUnsubscribe";
		public const string ROOM_GROUP_UNSUBSCRIBE_ERROR = "roomGroupUnsubscribeError";
		public const string INVITATION = "invitation";
		public const string INVITATION_REPLY = "invitationReply";
		public const string INVITATION_REPLY_ERROR = "invitationReplyError";

		public SFSEvent(string type, Hashtable args = null) : base(type, args) { }
	}

	public class SFSBuddyEvent : BaseEvent {
		public const string BUDDY_LIST_INIT = "buddyListInit";
		public const string BUDDY_ADD = "buddyAdd";
		public const string BUDDY_REMOVE = "buddyRemove";
		public const string BUDDY_BLOCK = "buddyBlock";
		public const string BUDDY_ERROR = "buddyError";
		public const string BUDDY_ONLINE_STATE_UPDATE = "buddyOnlineStateUpdate";
		public const string BUDDY_VARIABLES_UPDATE = "buddyVariablesUpdate";
		public const string BUDDY_MESSAGE = "buddyMessage";

		public SFSBuddyEvent(string type, Hashtable args = null) : base(type, args) { }
	}
}
