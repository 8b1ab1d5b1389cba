// Stand-in for the SimpleJSON library: a JSON array of strings, written out as JSON text.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON {
	public class JSONArray {
		readonly List<string> list = new List<string>();

		public void Add(string item) {
			list.Add(item);
		}

		public override string ToString() {
			return JsonSerializer.Serialize(list);
		}
	}
}
