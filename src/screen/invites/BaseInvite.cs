/*
 * Shared base for invite dialogs. It holds invite type codes, a bonus constant, key names for room
 * name, id, password and message, page counters, dialog buttons and sprites, the list of friend
 * items and the selected and all-friends strings.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using screen.invites.items;

namespace screen.invites{
	public class BaseInvite : MonoBehaviour {
		public int inviteType { get; set; }
		/// <summary>
		/// Invite type codes, numbered 1 to 4, meant for inviteType.
		/// </summary>
		public const int INVITE_FRIEND_IN_GAME = 1;
		public const int INVITE_FRIEND_TO_PLAY = 2;
		public const int INVITE_NONE = 3;
		public const int INVITE_FRIENDBONUS = 4;
    
		public const int BONUS_INVITE = 5000;
    
		public Sprite back;
		public Sprite dialogSpr;
		public Sprite container;
    
		/// <summary>
		/// Page total and current page index for paging the item list with the arrow buttons.
		/// </summary>
		public int containerPageCount;
		public int containerPageCr;
    
		/// <summary>
		/// Key names for invite data values; INV_DEF_PASSWORD_VALUE is a fixed default password
		/// string.
		/// </summary>
		public const string INV_ROOM_NAME = "roomName";
		public const string INV_ROOM_ID = "roomId";
		public const string INV_ROOM_PWD = "roomPwd";
		public const string INV_MSG = "msg";
		public const string INV_DEF_PASSWORD_VALUE = "abcdefghijklmn";
		public Button btnClose;
		public Button btnSend;
		public Button arrLeft;
		public Button arrRight;
		public Toggle cbSelectAll;
    
		public List<BaseItem> items;
		public string selectedFriend = string.Empty;
		public string friends = string.Empty;
    
		public void reset(){
        
		}
	}
}
