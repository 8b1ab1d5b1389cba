using UnityEngine;
using UnityEngine.UI;

// One row of the payment history: date, item, amount and status, as the web server sends them.
public class History_Item : MonoBehaviour {
	public Text date_txt;
	public Text item_txt;
	public Text amount_txt;
	public Text status_txt;

	public void updateItem(string date, string item, string amount, string status) {
		date_txt.text = date;
		item_txt.text = item;
		amount_txt.text = amount;
		status_txt.text = status;
	}
}
