// Stand-in for the SmartFox 2X client's SFSArray: an ordered list whose values keep their own
// types, like SFSObject's.
using System;
using System.Collections.Generic;
using System.Text;

namespace Sfs2X.Entities.Data {
	public class SFSArray : ISFSArray {
		readonly List<object> data = new List<object>();

		public static SFSArray NewInstance() => new SFSArray();

		public int Size() => data.Count;
		public bool IsNull(int index) => data[index] == null;
		public object Get(int index) => data[index];

		public void AddNull() => data.Add(null);
		public void AddBool(bool val) => data.Add(val);
		public void AddByte(byte val) => data.Add(val);
		public void AddShort(short val) => data.Add(val);
		public void AddInt(int val) => data.Add(val);
		public void AddLong(long val) => data.Add(val);
		public void AddFloat(float val) => data.Add(val);
		public void AddDouble(double val) => data.Add(val);
		public void AddUtfString(string val) => data.Add(val);
		public void AddSFSObject(ISFSObject val) => data.Add(val);
		public void AddSFSArray(ISFSArray val) => data.Add(val);
		internal void AddRaw(object val) => data.Add(val);

		public bool GetBool(int index) => data[index] is bool b && b;
		public byte GetByte(int index) => Convert.ToByte(data[index]);
		public short GetShort(int index) => Convert.ToInt16(data[index]);
		public int GetInt(int index) => Convert.ToInt32(data[index]);
		public long GetLong(int index) => Convert.ToInt64(data[index]);
		public float GetFloat(int index) => Convert.ToSingle(data[index]);
		public double GetDouble(int index) => Convert.ToDouble(data[index]);
		public string GetUtfString(int index) => data[index] as string;
		public ISFSObject GetSFSObject(int index) => data[index] as ISFSObject;
		public ISFSArray GetSFSArray(int index) => data[index] as ISFSArray;

		public string GetDump() {
			var sb = new StringBuilder();
			SFSObject.Dump(this, sb, 0);
			return sb.ToString();
		}
	}
}
