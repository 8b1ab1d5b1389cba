using UnityEngine;
using UnityEngine.UI;

// The public chat page: every message of the ticker (Main.messageTxt), one a line, oldest first.
public class Chat_All : MonoBehaviour {
	public Text chat_txt;

	void Start () {
		Update_Text();
	}

	public void Update_Text() {
		if (Main.getInst().messageTxt != null) {
			chat_txt.text = string.Join("\n", Main.getInst().messageTxt.ToArray());
		}
	}
}
