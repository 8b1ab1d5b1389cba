// Stand-in for the Facebook SDK's HttpMethod (the Graph request verb).
namespace Facebook {
	public enum HttpMethod {
		GET
	}
}

// The game names the verb both as Facebook.HttpMethod.GET and, in files without
// "using Facebook", as plain HttpMethod.GET: this gives the plain name the same values.
public static class HttpMethod {
	public const Facebook.HttpMethod GET = Facebook.HttpMethod.GET;
}
