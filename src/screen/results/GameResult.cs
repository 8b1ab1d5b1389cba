/*
 * Fills the result panel from a server message: show activates it, passes the card list and prefab
 * to the inherited state, fills one row per listed player, hides the spare rows, and starts the
 * countdown last; each row's old cards are removed before cardRender draws the player's.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace screen.results
{
	// The round's result panel of a table: one row per player with the tiles left, and the restart countdown.
	public class GameResult : Result {

		void Update ()
		{
			mUpdate ();
		}

		// data is the room's gaple.result message
		public void show (ISFSObject data, List<Transform> cards, Transform prefab)
		{
			gameObject.SetActive (true);
			cardLists = cards;
			cardPrefab = prefab;
			mAwake ();
			ISFSArray players = data.GetSFSArray ("players");
			for (int i = 0; i < playerWinInfos.Count; i++) {
				PlayerWinInfo info = playerWinInfos [i];
				info.gameObject.SetActive (i < players.Size ());
				if (i >= players.Size ())
					continue;
				ISFSObject player = players.GetSFSObject (i);
				long win = player.GetLong ("win");
				info.name_txt.text = player.GetUtfString ("name");
				info.status_txt.text = player.GetInt ("seat") == data.GetInt ("winner") ? "WIN" : "LOSE";
				info.win_txt.text = Util.inst.textFormaterWithNumber (win);
				info.xp_txt.text = "+" + player.GetInt ("xp") + " XP";
				info.win_type.text = SFConstant.QQ_SPECIAL [player.ContainsKey ("special") ? player.GetInt ("special") : 99];
				while (info.cardCont.childCount > 0) {
					Transform child = info.cardCont.GetChild (0);
					// Detaching first drops childCount at once; Destroy only acts at the end of
					// the frame, so without this the loop would never end.
					child.SetParent (null);
					Destroy (child.gameObject);
				}
				cardRender (player.GetUtfString ("cards"), info);
			}
			countDownStart ();
		}
	}
}
