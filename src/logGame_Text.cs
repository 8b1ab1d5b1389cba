/*
 * Keeps a list of log lines and rebuilds the visible rows inside chat_content whenever a line is
 * added, with the newest row at the top.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class logGame_Text : MonoBehaviour {

	public RectTransform chat_content;
	public Transform text_itemPrefabs;

	protected List <message.Text_ItemHandler> text_list;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void addInfo(string str){
		// This instance only carries the string, and the rows shown are made from the prefab in
		// Refresh.
		message.Text_ItemHandler textitem = new message.Text_ItemHandler ();
		textitem.set_txt (str);
		if(text_list == null){
			text_list = new List<message.Text_ItemHandler>();
		}
		text_list.Add (textitem);
		Refresh ();
	}

	public void Refresh(){
		Transform textItem;
		// Destroy takes effect at the end of the frame, so childCount stays the same while this
		// loop runs.
		for (int i = 0; i < chat_content.childCount; i++) {
			textItem = chat_content.GetChild(i);
			textItem.gameObject.SetActive(false);
			Destroy( textItem.gameObject );
		}
		int i_num = 0;
		for (int i = text_list.Count - 1 ; i >= 0; i--) {
			message.Text_ItemHandler item = text_list [i];
			textItem = (Transform)Instantiate (text_itemPrefabs);
			textItem.gameObject.SetActive(true);
			textItem.SetParent(chat_content.transform, false);
			textItem.GetComponent<message.Text_ItemHandler>().set_txt(item.get_txt());
			textItem.GetComponent<message.Text_ItemHandler>().Update_text();
			// Row n sits at y = -56 - 78n, so the third row (n = 2) is at -212.
			textItem.transform.localPosition = new Vector3(5f,-56f - 78f * i_num,0);
			i_num++;
		}
		// Rows are 78 tall with a minimum height of 300: 3 rows give 234, raised to 300, and 5
		// rows give 390.
		float height = 78f * text_list.Count;
		if (height < 300f) {
			height = 300f;		
		}
		chat_content.sizeDelta = new Vector2 (350f, height);
	}
}
