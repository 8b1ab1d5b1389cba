using UnityEngine;
using UnityEngine.UI;

namespace screen {
	public delegate void DelOk();
	public delegate void DelCancel();

	// The message box: a text with OK and, for questions, Cancel. Its object is active while shown.
	public class Dialog : MonoBehaviour {
		// ASK_ONE, ASK_TWO and MSG_ONE are 0, 1 and 2; callers also pass 3 (error) and 5 (yes/no)
		public enum DialogID { ASK_ONE, ASK_TWO, MSG_ONE }

		public Text message_txt;
		public Button ok_btn;
		public Button cancel_btn;

		private DelOk delOk;
		private DelCancel delCancel;

		void Start () {
			ok_btn.onClick.AddListener(btnOkClick);
			cancel_btn.onClick.AddListener(btnCancelClick);
		}

		public void show(int kind, string msg, DelOk ok, DelCancel cancel) {
			delOk = ok;
			delCancel = cancel;
			message_txt.text = msg;
			// only a question (ASK_TWO or yes/no) has a Cancel button
			cancel_btn.gameObject.SetActive(kind == (int)DialogID.ASK_TWO || kind == 5);
			gameObject.SetActive(true);
		}

		// hidden first, so an answer may show the dialog again
		public void btnOkClick() {
			gameObject.SetActive(false);
			if (delOk != null) delOk();
		}

		public void btnCancelClick() {
			gameObject.SetActive(false);
			if (delCancel != null) delCancel();
		}
	}
}
