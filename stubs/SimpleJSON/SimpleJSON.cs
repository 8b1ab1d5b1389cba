// Stand-in for the SimpleJSON library: a JSON array of strings, written out as JSON text.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON {
	public abstract class JSONNode {
		public static implicit operator JSONNode(string value) {
			return new JSONData(value);
		}
	}

	public class JSONData : JSONNode {
		readonly string value;

		public JSONData(string value) {
			this.value = value;
		}

		public override string ToString() {
			return JsonSerializer.Serialize(value);
		}
	}

	public class JSONArray : JSONNode {
		readonly List<JSONNode> list = new List<JSONNode>();

		public void Add(JSONNode item) {
			list.Add(item);
		}

		public override string ToString() {
			return "[" + string.Join(",", list) + "]";
		}
	}
}
