// Stand-in for the SmartFox 2X client's logging levels: only the namespace the game imports; no level is named.
namespace Sfs2X.Logging {
	public enum LogLevel { }
}
