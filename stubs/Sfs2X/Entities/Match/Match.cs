// Stand-in for the SmartFox 2X client's match expressions (used by quick join): a chain of
// "variable or room property, condition, value" joined by AND, evaluated by the server.
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Match {
	public interface IMatcher {
		string Symbol { get; }
	}

	public class BoolMatch : IMatcher {
		/// <summary>
		/// Only EQUALS exists here; the real BoolMatch also has NOT_EQUALS.
		/// </summary>
		public static readonly BoolMatch EQUALS = new BoolMatch("==");
		public string Symbol { get; }
		BoolMatch(string s) { Symbol = s; }
	}

	public class NumberMatch : IMatcher {
		/// <summary>
		/// Only GREATER_THAN exists here; the real NumberMatch also offers the other comparisons.
		/// </summary>
		public static readonly NumberMatch GREATER_THAN = new NumberMatch(">");
		public string Symbol { get; }
		NumberMatch(string s) { Symbol = s; }
	}

	public static class RoomProperties {
		public const string IS_GAME = "${ISG}";
		public const string HAS_FREE_PLAYER_SLOTS = "${HFP}";
	}

	public class MatchExpression {
		public string VarName { get; }
		public IMatcher Condition { get; }
		public object Value { get; }
		readonly List<(string logic, MatchExpression expr)> chain;

		public MatchExpression(string varName, IMatcher condition, object value) {
			VarName = varName;
			Condition = condition;
			Value = value;
			chain = new List<(string, MatchExpression)> { (null, this) };
		}

		public MatchExpression And(string varName, IMatcher condition, object value) {
			chain.Add(("AND", new MatchExpression(varName, condition, value)));
			return this;
		}

		internal ISFSArray ToSFSArray() {
			var a = new SFSArray();
			foreach (var (logic, e) in chain) {
				var c = new SFSArray();
				c.AddUtfString(e.VarName);
				c.AddUtfString(e.Condition.Symbol);
				c.AddRaw(e.Value);
				c.AddUtfString(logic);
				a.AddSFSArray(c);
			}
			return a;
		}
	}
}
