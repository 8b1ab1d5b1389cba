/*
 * Fetches the player's history from a web endpoint and fills a scroll list with one row per entry.
 * Start calls initHistory, which posts a signed form and starts the ProcessRequest coroutine. That
 * coroutine parses the JSON reply, gets a row from getTransform for each entry and sizes the
 * content to fit. Inactive rows are reused before new ones are made from the prefab.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;


public class History : MonoBehaviour {
	public RectTransform scroll_view_content,history_item_prefabs;
	// Use this for initialization
	void Start () {
		Util.getInst().Log ("start history");
		initHistory ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void initHistory(){
		Util.getInst().Log ("init history");
		// The signature hashes the fixed username, the player's name and a salt with Md5Sum, and
		// is sent alongside the two fields.
		string stringToEncrypt = "gaple" + Main.getInst ().smartFox.MySelf.Name + "YOUR_SIGNATURE_SALT";
		stringToEncrypt = Util.inst.Md5Sum(stringToEncrypt);
		
		WWWForm form = new WWWForm ();
		form.AddField ("username", "gaple");
		form.AddField ("fb_id", Main.getInst ().smartFox.MySelf.Name);
		Util.getInst().Log ("Main.getInst().smartFox.MySelf.Name = " + Main.getInst ().smartFox.MySelf.Name);
		form.AddField ("signature", stringToEncrypt);
		WWW www = new WWW (Util.inst.urlHistory,form);
		StartCoroutine (ProcessRequest (www));
	}

	public IEnumerator ProcessRequest(WWW www){
		Util.getInst().Log ("process history");
		yield return www;
		// a failed request (no network, an error status) lists nothing
		if (!string.IsNullOrEmpty (www.error)) {
			yield break;
		}
		
		JsonData jsonvale = JsonMapper.ToObject (www.text);
		Util.getInst().Log("jsonvale = " + www.text);
		Util.getInst().Log("code = " + 1);
		if (jsonvale.ContainsKey ("history")) {
			Util.getInst().Log("history");
			for (int i=0; i<jsonvale["history"].Count; i++) {
				Util.getInst().Log("si = " + i);
				Transform item = getTransform ();
				History_Item script = item.GetComponent<History_Item> ();
				script.updateItem ((string)jsonvale["history"][i]["date"],(string)jsonvale["history"][i]["item"],(string)jsonvale["history"][i]["amount"],(string)jsonvale["history"][i]["status"]);
			}
		}
		
		
		// Height is 30 per child, counting inactive children too; for example, 5 children give 672
		// by 150.
		scroll_view_content.sizeDelta = new Vector2 (672, scroll_view_content.transform.childCount * 30);
	}

	private Transform getTransform(){
		int i = 0;
		int nume = 0;
		Transform item;
		// nume is the child count before a new row is added, so a new row's y is -30*nume - 30;
		// with 3 children it lands at -120.
		nume = scroll_view_content.transform.childCount;
		for (i=0; i<scroll_view_content.transform.childCount; i++) {
			item = scroll_view_content.transform.GetChild(i);
			if(!item.gameObject.activeSelf){
				item.gameObject.SetActive(true);
				return item;
			}
		}
		item = Instantiate (history_item_prefabs);
		item.gameObject.SetActive (true);
		item.gameObject.transform.localPosition = new Vector3 (0, -30 * nume - 30, 0);
		// Passing false keeps the local position set above, so it is taken relative to the
		// content.
		item.SetParent (scroll_view_content.transform, false);
		return item;
	}


}
