using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities;

namespace objs {
	// One row of the lobby's room list: the room's name, bet and player count ("users/max").
	public class TableItem : MonoBehaviour {
		public Text name_txt;
		public Text bet_txt;
		public Text count_txt;

		public Room room;
		public string player_count;
		public int bet;

		public void updateInfo(int bet, string count, string name, Room room) {
			this.bet = bet;
			this.player_count = count;
			this.room = room;
			name_txt.text = name;
			bet_txt.text = Util.getInst().textFormaterWithNumber(bet);
			count_txt.text = count;
		}
	}
}
