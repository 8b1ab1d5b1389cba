// Stand-in for the Facebook SDK's FBAppRequestsFilterGroup: a named list of user ids offered in
// the request dialog's friend selector.
using System.Collections.Generic;

public class FBAppRequestsFilterGroup {
	public FBAppRequestsFilterGroup(string name, List<string> userIds) {
	}
}
