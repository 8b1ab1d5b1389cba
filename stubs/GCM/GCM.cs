// Stand-in for the Google Cloud Messaging (push) plugin: there is no push service here, so
// start-up and registration do nothing.
public static class GCM {
	public static void Initialize() {
	}

	public static void Register(params string[] senderIds) {
	}
}
