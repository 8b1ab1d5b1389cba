// Stand-in for the SmartFox 2X client's ISFSArray: an ordered list of typed values.
namespace Sfs2X.Entities.Data {
	public interface ISFSArray {
		int Size();
		object Get(int index);
		void AddInt(int val);
		void AddSFSObject(ISFSObject val);
		int GetInt(int index);
		string GetUtfString(int index);
		ISFSObject GetSFSObject(int index);
		ISFSArray GetSFSArray(int index);
	}
}
