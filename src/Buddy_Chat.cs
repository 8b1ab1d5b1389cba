/*
 * Holds one buddy's chat text, keyed by nickname at creation.
 */
using UnityEngine;
using Sfs2X.Entities;

public class Buddy_Chat{
	public string name;
	public string chat;
	public Buddy _buddy;

	public Buddy_Chat(Buddy buddy){
		_buddy = buddy;
		name = buddy.NickName;
		chat = "";
	}
}
