// Stand-in for the SmartFox 2X client's user, room and buddy variables: a name and a typed value
// (null value: the variable is deleted), and the reserved variable names the game reads.
using System;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables {
	public interface UserVariable {
		string Name { get; }
		object Value { get; }
		bool GetBoolValue();
		int GetIntValue();
		string GetStringValue();
		ISFSObject GetSFSObjectValue();
		ISFSArray GetSFSArrayValue();
	}

	public interface RoomVariable : UserVariable {
		bool IsPersistent { get; set; }
	}

	public interface BuddyVariable : UserVariable {
	}

	public class SFSUserVariable : UserVariable {
		public string Name { get; }
		public object Value { get; }

		public SFSUserVariable(string name, object val) {
			Name = name;
			Value = val;
		}

		/// <summary>
		/// A null or non-bool value gives false here, and GetIntValue gives 0 for null; the
		/// SmartFox client casts the value directly and throws instead.
		/// </summary>
		public bool GetBoolValue() => Value is bool b && b;
		public int GetIntValue() => Value == null ? 0 : Convert.ToInt32(Value);
		public string GetStringValue() => Value as string;
		public ISFSObject GetSFSObjectValue() => Value as ISFSObject;
		public ISFSArray GetSFSArrayValue() => Value as ISFSArray;
		public override string ToString() => "[Var: " + Name + ", value: " + Value + "]";
	}

	public class SFSRoomVariable : SFSUserVariable, RoomVariable {
		public bool IsPersistent { get; set; }

		public SFSRoomVariable(string name, object val) : base(name, val) { }
	}

	public class SFSBuddyVariable : SFSUserVariable, BuddyVariable {
		public SFSBuddyVariable(string name, object val) : base(name, val) { }
	}

	public static class ReservedRoomVariables {
		public const string RV_GAME_STARTED = "$GS";
	}

	public static class ReservedBuddyVariables {
		public const string BV_NICKNAME = "$__BV_NICKNAME__";
	}
}
