/*
 * One row of the buddy list. set_BuddyListItem fills the name, mood text and status icon from a
 * SmartFox Buddy. The button listener raises isClicked for the owning list to poll and clear.
 * Update recolors the background from _isSelected every frame.
 */
using UnityEngine;
using Sfs2X.Entities;
using UnityEngine.UI;
using UnityEngine.Events;

public class BuddyItem : MonoBehaviour {
	public Transform BG;
	public int index;
	public bool _isSelected;
	public Buddy _buddy;
	public bool _isOnline;
	public Text name_txt;
	public Text status_text;
	public Transform status_icon;
	public Sprite on_off;
	public Sprite blocked;
	public bool isClicked;
	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(() => 
		                                           {
			Util.getInst().Log("Invent Item clicked ==  " +_buddy.NickName);
			isClicked = true;
		});
	}
	
	// Update is called once per frame
	void Update () {
		if (_isSelected) {
			BG.GetComponent<Image>().color = Color.cyan;
		} else {
			BG.GetComponent<Image>().color = Color.gray;
		}
	}

	public void set_BuddyListItem(Buddy buddy, int idx) {
		index = idx;
		_buddy = buddy;

		// Falls back to the account name when no nickname is set.
		name_txt.text = buddy.NickName == null ? buddy.Name : buddy.NickName;
		_isOnline = buddy.IsOnline;
		// Offline buddies show no icon. Online buddies show the blocked sprite if blocked,
		// otherwise on_off.
		status_icon.GetComponent<Image>().overrideSprite = _isOnline ? (_buddy.IsBlocked ? blocked : on_off) : null;
		
		// An empty string stands in when the buddy has no "mood" variable.
		string state = buddy.ContainsVariable("mood") ? buddy.GetVariable("mood").GetStringValue() : "";
		status_text.text = state;
	}
}
