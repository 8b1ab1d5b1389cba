// Stand-in for the SmartFox 2X client's SFSObject: each value keeps its own type (the CLR type
// of the stored value: bool, byte, short, int, long, float, double, string, string[], SFSObject,
// SFSArray, or null). A Get of a missing key gives null for objects/strings and 0/false otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sfs2X.Entities.Data {
	public class SFSObject : ISFSObject {
		readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public static SFSObject NewInstance() => new SFSObject();

		public bool ContainsKey(string key) => data.ContainsKey(key);
		public bool IsNull(string key) => !data.TryGetValue(key, out object v) || v == null;
		public string[] GetKeys() => data.Keys.ToArray();
		public object Get(string key) => data.TryGetValue(key, out object v) ? v : null;

		internal void Set(string key, object val) => data[key] = val;
		public void PutNull(string key) => data[key] = null;
		public void PutBool(string key, bool val) => data[key] = val;
		public void PutByte(string key, byte val) => data[key] = val;
		public void PutShort(string key, short val) => data[key] = val;
		public void PutInt(string key, int val) => data[key] = val;
		public void PutLong(string key, long val) => data[key] = val;
		public void PutDouble(string key, double val) => data[key] = val;
		public void PutUtfString(string key, string val) => data[key] = val;
		public void PutUtfStringArray(string key, string[] val) => data[key] = val;
		public void PutSFSObject(string key, ISFSObject val) => data[key] = val;
		public void PutSFSArray(string key, ISFSArray val) => data[key] = val;

		public bool GetBool(string key) => Get(key) is bool b && b;
		public byte GetByte(string key) => Get(key) is object v ? Convert.ToByte(v) : (byte)0;
		public short GetShort(string key) => Get(key) is object v ? Convert.ToInt16(v) : (short)0;
		public int GetInt(string key) => Get(key) is object v ? Convert.ToInt32(v) : 0;
		public long GetLong(string key) => Get(key) is object v ? Convert.ToInt64(v) : 0L;
		public double GetDouble(string key) => Get(key) is object v ? Convert.ToDouble(v) : 0d;
		public string GetUtfString(string key) => Get(key) as string;
		public string[] GetUtfStringArray(string key) => Get(key) as string[];
		public ISFSObject GetSFSObject(string key) => Get(key) as ISFSObject;
		public ISFSArray GetSFSArray(string key) => Get(key) as ISFSArray;

		public string GetDump() => GetDump(true);
		public string GetDump(bool format) {
			var sb = new StringBuilder();
			Dump(this, sb, format ? 0 : -1);
			return sb.ToString();
		}

		internal static void Dump(object v, StringBuilder sb, int indent) {
			string nl = indent >= 0 ? "\n" + new string('\t', indent + 1) : " ";
			string end = indent >= 0 ? "\n" + new string('\t', indent) : " ";
			int inner = indent >= 0 ? indent + 1 : -1;
			switch (v) {
			case null: sb.Append("null"); break;
			case string s: sb.Append('"').Append(s).Append('"'); break;
			case bool b: sb.Append(b ? "true" : "false"); break;
			case SFSObject o:
				sb.Append('{');
				foreach (var kv in o.data) {
					sb.Append(nl).Append(kv.Key).Append(": (").Append(TypeName(kv.Value)).Append(") ");
					Dump(kv.Value, sb, inner);
				}
				sb.Append(end).Append('}');
				break;
			case SFSArray a:
				sb.Append('[');
				for (int i = 0; i < a.Size(); i++) {
					sb.Append(nl).Append('(').Append(TypeName(a.Get(i))).Append(") ");
					Dump(a.Get(i), sb, inner);
				}
				sb.Append(end).Append(']');
				break;
			case string[] arr: sb.Append('[').Append(string.Join(", ", arr)).Append(']'); break;
			default: sb.Append(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)); break;
			}
		}

		static string TypeName(object v) => v switch {
			null => "null", bool => "bool", byte => "byte", short => "short", int => "int", long => "long",
			float => "float", double => "double", string => "utf_string", string[] => "utf_string_array",
			ISFSObject => "sfs_object", ISFSArray => "sfs_array", _ => v.GetType().Name,
		};
	}
}
