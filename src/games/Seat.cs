/*
 * Holds the Inspector references for one seat's view, which SeatHandler changes by index: img
 * shows the occupant's picture, btn_plus takes clicks, Counter is reset during seat animation,
 * badge starts hidden, and xp_up, coin_up and coin_down show boosters.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace games
{
	public class Seat : MonoBehaviour {
        public bool occupied;
        public Button btn_plus;
        public Image img;
        public Image Counter;
        public Transform xp_up;
        public Transform coin_up;
        public Transform coin_down;
		public Transform Equip_Item;
        public Text name_txt;
        public Text level_txt;
        public Text pass_txt;

        public Transform seat_mask;
        public Image card_img;
        public Transform plus_icon;
        public Text card_txt;
        public Transform badge;
        public Transform shade;
        public Transform play_notif;
        public Transform equip_parent;
		// Use this for initialization
		void Start()
		{

		}
	}
}
