/*
 * Base results screen. mAwake collects and shows the four PlayerWinInfo rows under "info", and
 * countDownStart records the start time. mUpdate ticks the delayed-task controller and refreshes a
 * 10-second restart countdown. Update is empty, so mUpdate runs only when something calls it, for
 * instance a subclass. close hides the screen and stops the countdown, and cardRender lays a card
 * string out in a player's card container.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;

namespace screen.results
{
	public class Result : MonoBehaviour { protected bool isCounting;
		public Text count_down_txt;
		protected float timerStart ;
		protected float itemGap = 27;
		protected float itemCardScale = 30;
		protected TaskCtr taskDelay = new TaskCtr();
		public  bool isTournamentFinish = false;
		public Transform PlayerWinInfoTrans;
		public Transform cardPrefab;
		public List<Transform> cardLists;
		protected List<Transform> _cardLists;
		public List<PlayerWinInfo> playerWinInfos;
		public Button btnHome;
		public Button btnShare;
		private Sound_Engine Audio_Engine;
		/// <summary>
		/// The share button is hidden only for a "google" login whose isRemember2 setting is false.
		/// </summary>
		void Awake(){
			if (string.Equals(Main.getInst().settings.login, "google") && !Main.getInst().settings.isRemember2) {
				btnShare.gameObject.SetActive (false);
			}
		}
		public void delayVisibility()
		{
		}	
		public void close ()
		{
			gameObject.SetActive (false);
			isCounting = false;
		}

		public virtual void mAwake ()
		{
            Util.getInst().Log("Result-mAwake:");
			count_down_txt.text = string.Empty;
			// Counting starts here, but timerStart is only set by countDownStart, so the displayed
			// time depends on that call.
			isCounting = true;
			playerWinInfos = new List<PlayerWinInfo> ();
			// FindChild returns null for a missing path, which makes GetComponent throw; all four
			// rows must exist under "info".
			playerWinInfos.Add (transform.FindChild ("info/PlayerWinInfo00").GetComponent<PlayerWinInfo> ());
			transform.FindChild ("info/PlayerWinInfo00").gameObject.SetActive (true);
			playerWinInfos.Add (transform.FindChild ("info/PlayerWinInfo01").GetComponent<PlayerWinInfo> ());
			transform.FindChild ("info/PlayerWinInfo01").gameObject.SetActive (true);
			playerWinInfos.Add (transform.FindChild ("info/PlayerWinInfo02").GetComponent<PlayerWinInfo> ());
			transform.FindChild ("info/PlayerWinInfo02").gameObject.SetActive (true);
			playerWinInfos.Add (transform.FindChild ("info/PlayerWinInfo03").GetComponent<PlayerWinInfo> ());
			transform.FindChild ("info/PlayerWinInfo03").gameObject.SetActive (true);

		}

		protected virtual void  mUpdate ()
		{
			if (taskDelay != null)
				taskDelay.update ();
			if (this.isCounting) {
				float cur = Time.time;
				// For example, 3.7 s elapsed floors to 3 and shows "restart in 7 S". The text
				// switches to waiting once 11 whole seconds have passed, which makes time
				// negative.
				float dif = Mathf.Floor (cur - this.timerStart);
				float time = 10 - dif;

				if (time < 0) {
					this.count_down_txt.text = "Waiting for server ...";
				} else {
					this.count_down_txt.text = "The game will restart in " + time + " S";
				}
			}
			// Checked after the countdown, so for a finished tournament this message replaces the
			// countdown text on every tick.
			if(Main.getInst().gameType==config.GameType.TR_GAPLE && isTournamentFinish){
				this.count_down_txt.text = "Tournament has ended, please go back to lobby";
			}



		}

		public void closeClick ()
		{
			close ();
		}

		// Update is called once per frame
		void Update ()
		{
		}

		public void countDownStart ()
		{
			this.isCounting = true;
			this.timerStart = Time.time;
		}

		/// <summary>
		/// Each character is one card code and "-" draws nothing but still takes its slot. For
		/// example, the third character (i = 2) goes to x 38, scaled to 30 with its sprite child
		/// hidden.
		/// </summary>
		protected void cardRender (string cardStr, PlayerWinInfo playerInfo)
		{
			string code;
			for (int i = 0; i < cardStr.Length; i++) {
				code = cardStr.Substring (i, 1);
				if (code != "-") {
					Card card = Util.inst.cardCodeToCard (code,cardLists,cardPrefab).GetComponent<Card>();
					card.transform.localScale = new Vector3 (itemCardScale, itemCardScale, 1);
					card.transform.localPosition = new Vector3 (i * 14 + 10, 7, -400);
					card.cardPirit.gameObject.SetActive (false);
					card.transform.SetParent (playerInfo.cardCont, false);
                    card.gameObject.SetActive(true);
				}
			}
		}
	}
}
