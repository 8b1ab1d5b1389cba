// Stand-in for the SmartFox 2X client's SFSArray: an ordered list whose values keep their own
// types, like SFSObject's.
using System;
using System.Collections.Generic;

namespace Sfs2X.Entities.Data {
	public class SFSArray : ISFSArray {
		readonly List<object> data = new List<object>();

		public int Size() => data.Count;
		public object Get(int index) => data[index];

		public void AddInt(int val) => data.Add(val);
		public void AddUtfString(string val) => data.Add(val);
		public void AddSFSObject(ISFSObject val) => data.Add(val);
		public void AddSFSArray(ISFSArray val) => data.Add(val);
		internal void AddRaw(object val) => data.Add(val);

		public int GetInt(int index) => Convert.ToInt32(data[index]);
		public string GetUtfString(int index) => data[index] as string;
		public ISFSObject GetSFSObject(int index) => data[index] as ISFSObject;
		public ISFSArray GetSFSArray(int index) => data[index] as ISFSArray;
	}
}
