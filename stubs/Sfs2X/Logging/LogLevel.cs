// Stand-in for the SmartFox 2X client's logging levels (the namespace the game imports).
namespace Sfs2X.Logging {
	public enum LogLevel {
		DEBUG = 100,
		INFO = 200,
		WARN = 300,
		ERROR = 400,
	}
}
