namespace interfaces {
	// A screen that owns a dialog: what its OK and Cancel buttons answer, and its game button.
	public interface IDialog {
		void onOkClick(string kontek);
		void onCancelClick(string kontek);
		void btnGapleClick();
	}
}
