// Stand-in for the SmartFox 2X client's ISFSObject: a string-keyed map of typed values.
using System.Collections.Generic;

namespace Sfs2X.Entities.Data {
	public interface ISFSObject {
		bool ContainsKey(string key);
		bool IsNull(string key);
		string[] GetKeys();
		string GetDump();
		string GetDump(bool format);
		object Get(string key);
		void PutNull(string key);
		void PutBool(string key, bool val);
		void PutByte(string key, byte val);
		void PutShort(string key, short val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutDouble(string key, double val);
		void PutUtfString(string key, string val);
		void PutUtfStringArray(string key, string[] val);
		void PutSFSObject(string key, ISFSObject val);
		void PutSFSArray(string key, ISFSArray val);
		bool GetBool(string key);
		byte GetByte(string key);
		short GetShort(string key);
		int GetInt(string key);
		long GetLong(string key);
		double GetDouble(string key);
		string GetUtfString(string key);
		string[] GetUtfStringArray(string key);
		ISFSObject GetSFSObject(string key);
		ISFSArray GetSFSArray(string key);
	}
}
