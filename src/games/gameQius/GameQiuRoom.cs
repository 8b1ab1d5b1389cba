using UnityEngine;
using Sfs2X.Entities.Data;

namespace games.gameQius
{
	// The QiuQiu table: the room's messages of a Gaple table (seats, turns, result) plus the QiuQiu hand:
	// dealt covered, opened card by card, swapped, its pair values shown by CardHandlerQiu.
	public partial class GameQiu
	{
		protected CardHandlerQiu cardHandlerQiu;
		protected Card picked;

		protected override void Start()
		{
			base.Start();
			cardHandlerQiu = GetComponent<CardHandlerQiu>();
		}

		protected override void onCommand(string cmd, ISFSObject data)
		{
			if (cmd == "qiu.deal") {
				qiuDeal(data.GetUtfString("cards"));
			} else {
				base.onCommand(cmd, data);
			}
		}

		// the first hand of a round comes covered; later ones (a card added) keep what is open
		protected void qiuDeal(string cards)
		{
			if (gameState != ST_PLAY) {
				gameState = ST_PLAY;
				result.close();
				cardHandlerQiu.reset();
				wait.waitPlayer.gameObject.SetActive(false);
				logGame.addInfo("New round");
			}
			cardHandlerQiu.cardHeldRender((RectTransform)cardHandler.CardHeldContainer, cards);
			int count = cards.Replace("-", string.Empty).Length;
			foreach (Player player in playerHandlers) {
				player.cardCount = count;
				if (player != Main.getInst().player) {
					cardHandler.cardLeftDraw(player.seat, count, player.seatIdx);
				}
			}
		}

		// uncovers the card at place idx
		public void openCard(int idx)
		{
			Card card = idx >= 0 && idx < cardHandlerQiu.cardHand.Count ? cardHandlerQiu.cardHand[idx] : null;
			if (card) {
				card.QOpen();
			}
		}

		// a drag: the card at place idx is picked up, then dropped on the uncovered card at another
		// place, and CardHandlerQiu swaps the two
		public void pickCard(int idx)
		{
			picked = idx >= 0 && idx < cardHandlerQiu.cardHand.Count ? cardHandlerQiu.cardHand[idx] : null;
			if (picked) {
				picked.QMouseDown();
			}
		}

		public void dropCard(int idx)
		{
			Card target = idx >= 0 && idx < cardHandlerQiu.cardHand.Count ? cardHandlerQiu.cardHand[idx] : null;
			if (!picked || !target) return;
			picked.transform.localPosition = target.transform.localPosition + new Vector3(1f, 0f, 0f);
			picked.QMouseUp();
			picked = null;
		}
	}
}
