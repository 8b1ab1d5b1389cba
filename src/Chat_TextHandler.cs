/*
 * Shows SmartFox room chat in a panel that appears when a message arrives and hides itself five
 * seconds after the last one, unless the player opened it with showChat. Outgoing lines are
 * prefixed with the sender's name in bold, coloured by seat, and sent as a public message to the
 * current room.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Core;
using UnityEngine.UI;

public class Chat_TextHandler : MonoBehaviour {

	public Text chat_content;
	public Button send_button;
	public InputField input_txt;

	protected string text_list;
	double timeLast;
	bool userChat = false;
	//-------------------------------------------------------------
	void Start () {
		text_list = string.Empty;
	}

	void Update () {
		// Set by showChat, this keeps the panel open for as long as the player chose to show it.
		if(userChat)return;
		double timeNow = Time.time;
		double deltaTime = timeNow - timeLast;
		// timeLast is refreshed on every incoming message, so the five-second countdown restarts
		// with each one.
		if (deltaTime >= 5f)
		{
			gameObject.SetActive(false);
		}
	}

	public void refresh_chat(){
	}

	//-------------------------------------------- Smart Fox Network -------------------------------------
	public void sfOnMessage(BaseEvent e){
		gameObject.SetActive(true);
		timeLast = Time.time;
		string strReplace = (string)e.Params ["message"];
		// Turns font tags, as written by send_btnClick, into Unity rich-text color tags so the
		// sender's name shows in colour.
		strReplace = strReplace.Replace ("<font color", "<color");
		strReplace = strReplace.Replace ("</font>", "</color>");
		// Each message goes after a newline, so even the first one starts on a new line.
		text_list = text_list + "\n" + strReplace;
		chat_content.text = text_list;
	}

	public void reset_chat(){
	}

	public void send_btnClick(){
		if (string.Equals (input_txt.text, string.Empty))
			return;
		
		string content;
		string name_color = string.Empty;
		
		// Seats 0 to 3 each get their own colour, and any other index gets white.
		switch (Main.getInst ().player.seatIdx) {
		case 0:
			name_color = "#49E9D2";
			break;
		case 1:
			name_color = "#ee0000";
			break;
		case 2:
			name_color = "#00ee00";
			break;
		case 3:
			name_color = "#eeee00";
			break;
		default:
			name_color = "#ffffff";
			break;
		}
		
		// Seat 1 typing hello sends <b><font color="#ee0000">Name</font></b>:hello.
		content = "<b><font color=\"" + name_color + "\">" + Util.inst.userGetFbName(Main.getInst ().smartFox.MySelf) + "</font></b>:" + input_txt.text;
		Main.getInst ().smartFox.Send (new PublicMessageRequest (content, null, Main.getInst ().currentRoom));
		input_txt.text = string.Empty;
	}

	/// <summary>
	/// Toggles the panel, and userChat follows it so Update's timeout only applies to panels opened
	/// by a message.
	/// </summary>
	public void showChat(){
		if(gameObject.activeSelf){
			userChat = false;
			gameObject.SetActive (false);
		}
		else{
			userChat = true;
			gameObject.SetActive (true);
		}
	}
}
