// Stand-in for the SmartFox 2X client's Buddy: an entry of the user's buddy list.
using System.Collections.Generic;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities {
	/// <summary>
	/// Buddy is a class here, but in SmartFox 2X it is an interface that SFSBuddy implements.
	/// </summary>
	public class Buddy {
		public string Name { get; }
		public bool IsOnline { get; internal set; }
		public bool IsBlocked { get; internal set; }
		public bool IsTemp { get; internal set; }
		internal readonly Dictionary<string, BuddyVariable> vars = new Dictionary<string, BuddyVariable>();

		internal Buddy(string name) {
			Name = name;
		}

		public string NickName => GetVariable(ReservedBuddyVariables.BV_NICKNAME)?.GetStringValue();
		public BuddyVariable GetVariable(string name) => vars.TryGetValue(name, out var v) ? v : null;
		public bool ContainsVariable(string name) => vars.ContainsKey(name);
		public override string ToString() => "[Buddy: " + Name + "]";
	}
}
