using UnityEngine;
using UnityEngine.UI;

// The loading panel: a line telling what is going on.
public class Loading : MonoBehaviour {
	public Text loading_txt;

	public void setText(string msg) {
		loading_txt.text = msg;
	}
}
