using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace games.gameQius
{
	// The rest of the QiuQiu hand: the values of an open hand and telling the room about a swap.
	public partial class CardHandlerQiu
	{
		// With all four cards in place and uncovered, shows the value of each pair (cards 0-1 and 2-3):
		// the last digit of its pips added up.
		private void cardValidityCheck(List<Card> lists)
		{
			if (lists.Count < 4) return;
			for (int i = 0; i < 4; i++) {
				if (!lists[i] || lists[i].pirited) return;
			}
			this.nilaiShow(this.nilai1Trans, lists[0], lists[1]);
			this.nilaiShow(this.nilai2Trans, lists[2], lists[3]);
		}

		private void nilaiShow(RectTransform nilaiTrans, Card card1, Card card2)
		{
			int nilai = (card1.cardParts[0].value + card1.cardParts[1].value + card2.cardParts[0].value + card2.cardParts[1].value) % 10;
			nilaiTrans.GetComponent<Text>().text = string.Empty + nilai;
			nilaiTrans.gameObject.SetActive(true);
		}

		private void sfSendExtensionCardSwapped(int from, int to)
		{
			ISFSObject data = new SFSObject();
			data.PutInt("from", from);
			data.PutInt("to", to);
			Main.getInst().smartFox.Send(new ExtensionRequest("qiu.swap", data, Main.getInst().currentRoom));
		}
	}
}
