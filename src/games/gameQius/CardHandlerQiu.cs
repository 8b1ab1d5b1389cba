using System.Collections.Generic;
using games.gameGaples;
using UnityEngine;

namespace games.gameQius
{
	/**
	 * This CardHandlerQiu controls cards display
	 */
	public partial class CardHandlerQiu : MonoBehaviour
	{
		public CardHandler cardHandler;
		public Transform slotsTrans;
		
		// game objects for nilai1/2 are deactivated whenever pirit status is refreshed
		public RectTransform nilai1Trans;
		public RectTransform nilai2Trans;
		
		private List<RectTransform> slots = new List<RectTransform>();
		public List<Card> cardHand = new List<Card>();
		
		// Used to store state of pirit card
		private string piritData = "tttt";
		
		
		void Start ()
		{
			this.cardHandler = gameObject.GetComponent<CardHandler>();
			
			// Assumes slotsTrans has at least four children, in slot order 0 to 3.
			this.slots.Add (this.slotsTrans.GetChild(0).GetComponent<RectTransform>());
			this.slots.Add (this.slotsTrans.GetChild(1).GetComponent<RectTransform>());;
			this.slots.Add(this.slotsTrans.GetChild(2).GetComponent<RectTransform>());;
			this.slots.Add(this.slotsTrans.GetChild(3).GetComponent<RectTransform>());;
		}

		public List<string> codes { get; set; }
		public List<Transform> cardLists { get; set; }

		void Update ()
		{
			Card target;
			// A swap assigns entries of cardHand, which ends a foreach over the list itself, so a copy
			// is enumerated.
			foreach (var card in new List<Card>(this.cardHand))
			{
				// Do thing when card was pirited
				if(card && card.piritStatusUpdated) {
					card.piritStatusUpdated = false; // restore flag
					this.cardPiritUpdate(this.cardHand); // Hide nilai1Trans and nilai2Trans
					this.cardValidityCheck(this.cardHand);
				}
				
				// Do things when card was moved
				if (card && card.moved) {
					// Clear moving flag
					card.moved = false;
					
					// Check card collision to other card
					target = this.cardCollideOther(card);
					// A card dropped on another card takes that card's slot index, and the two
					// entries in cardHand are swapped by placeIdx.
					if (target) {
						// Store card placeIdx temporarily
						int tempPlaceIdx = card.placeIdx;
						Vector3 tempPos = card.posDefault;
						
						// Switch position of the colliding cards
						card.transform.localPosition = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y);
						card.posDefault = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y);
						card.placeIdx = target.placeIdx;
						
						// target takes card's old place.
						target.transform.localPosition = tempPos;
						target.posDefault = tempPos;
						target.placeIdx = tempPlaceIdx;
						
						// Update card queue 
						this.cardHand[card.placeIdx] = card;
						this.cardHand[target.placeIdx] = target;
						
						Util.getInst().Log ("card swapped: " + card.getNumbers() + "/" + target.getNumbers());
						Util.getInst().Log ("card idx: " + card.placeIdx + "/" + target.placeIdx);
						
						this.cardPiritUpdate(this.cardHand); // Hide nilai1Trans and nilai2Trans
						this.cardValidityCheck(this.cardHand);
						this.sfSendExtensionCardSwapped (card.placeIdx, target.placeIdx);
					}
					else {
						Util.getInst().Log ("card is not collided with any card");
						
						// Check card collision to empty slot
						int slotIdx = this.cardCollideEmptySlot(card);
						// Moving into an empty slot clears the old index so the card is never
						// listed twice.
						if (slotIdx != -1) {
							int tempPlaceIdx = card.placeIdx;
							card.placeIdx = slotIdx;
							card.posDefault = new Vector3(this.slots[slotIdx].localPosition.x, this.slots[slotIdx].localPosition.y);
							card.QPlaceOnPlaceMc(true);
							
							// update card queue
							this.cardHand[tempPlaceIdx] = null;
							this.cardHand[card.placeIdx] = card;
							
							this.cardPiritUpdate(this.cardHand);
							this.cardValidityCheck(this.cardHand);
							this.sfSendExtensionCardSwapped (tempPlaceIdx, slotIdx);
						}
						else {
							// relocate card to previous position
							card.QPlaceOnPlaceMc(true);
							this.cardPiritUpdate(this.cardHand);
							this.cardValidityCheck(this.cardHand);
							Util.getInst().Log ("card is not collided with any empty slot");
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the first slot within reach, or -1 when none is near or that slot already holds
		/// a card.
		/// </summary>
		private int cardCollideEmptySlot(Card card) {
			if (card.pirited) {
				Util.inst.debugStackTrace(string.Empty, true);
			}
			Util.getInst().Log ("cardCollideEmptySlot");
			for (int i=0; i<4; i++) {
				RectTransform slot = this.slots [i];
				if (this.cardAABBSlotCollide (card, slot)) {
					Util.getInst().Log ("cardCollideEmptySlot: card collided with slot " + slot.name);
					
					// make sure card is not placed on occupied slot
					foreach (Card cardHandCard in this.cardHand) {
						if (cardHandCard != null) {
							if (cardHandCard.placeIdx == i) {
								Util.getInst().Log ("cardCollideEmptySlot: slot is occupied: " + cardHandCard.getNumbers());
								return -1;
							}
						}
					}
					
					return i;
				}
			}
			
			Util.getInst().Log ("cardCollideEmptySlot: card is not collided to any empty slot");
			return -1;
		}

		/// <summary>
		/// Assumes lists has at least four entries. A missing card counts as "t", the same as a
		/// pirited one.
		/// </summary>
		private void cardPiritUpdate(List<Card> lists)
		{
			this.piritData = string.Empty; // used to store pirit status of 4 cards
			
			// Construct this.piritData from card collection inside this.cardhand
			// ie. this.piritdata string will be: "ttbb" 
			// which mean the 3rd and 4th cards are not pirited
			for (int i = 0; i < 4; i++) {
				Card card = lists[i];
				
				if (card) {
					if (card.pirited) {
						this.piritData += "t";
					}
					else {
						this.piritData += "b";
					}
				}
				else {
					this.piritData += "t"; // the card might already be removed from the queue by the time this code execute
				}
			}
			
			// reset nilai1 and nilai2 on the cards
			this.nilai1Trans.gameObject.SetActive (false);
			this.nilai2Trans.gameObject.SetActive (false);
		}
				
		private bool cardAABBSlotCollide (Card card, RectTransform slot)
		{
			// A hit box of 28 by 56 local units around the slot centre.
			if (Mathf.Abs(card.transform.localPosition.x - slot.localPosition.x) < 28) {
				if (Mathf.Abs(card.transform.localPosition.y - slot.localPosition.y) < 56) {
					return true;
				}
			}
			return false;
		}

		protected bool cardAABBCollide(Card card1, Card card2)
		{
			if (Mathf.Abs(card1.transform.localPosition.x - card2.transform.localPosition.x) < 28f) {
				if (Mathf.Abs(card1.transform.localPosition.y - card2.transform.localPosition.y) < 56f) {
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Pirited cards are never swap targets. Of the overlapping cards, the one farthest from
		/// the dragged card wins.
		/// </summary>
		protected Card cardCollideOther(Card card)
		{
			float dist = 0f;
			float maxDist = 0f;
			Card target = null;
			
			Util.getInst().Log ("cardCollideOther: source card: " + card.getNumbers());
			
			foreach (Card other in this.cardHand)
			{
				if (other)
				{
					Util.getInst().Log ("cardCollideOther: target card: " + other.getNumbers());
					
					if (!other.pirited)
					{
						if (card != other)
						{
							if (this.cardAABBCollide(card, other))
							{
								dist = Mathf.Sqrt(Mathf.Pow(card.transform.localPosition.x - other.transform.localPosition.x, 2f) + Mathf.Pow(card.transform.localPosition.y - other.transform.localPosition.y, 2f));
								if (dist > maxDist)
								{
									maxDist = dist;
									target = other;
								}
							}
						}
					}
				}
			}

			if (target) {
				Util.getInst().Log ("cardCollideOther: collided card: " + target.getNumbers());
			}
			else {
				Util.getInst().Log ("cardCollideOther: card doesn't collide others");
			}
			
			return target;
		}
		
		/**
		 * Reset pirit state of the cards
		 */
		public void reset()
		{
			this.piritData = "tttt";
		}
		
		/**
		 * Clear out cards on given RectTransform(cont) then render new cards
		 */
		public void cardHeldRender(RectTransform cont, string cardData) {
			// Rebuilds cardHand with one entry per character of cardData; "-" leaves that entry
			// null.
			int dist = 50;
			
			// Remove cards inside cardHolderContainer
			while (cont.childCount > 0)
			{
				Transform child = cont.GetChild(0);
				child.SetParent(null);
				UnityEngine.Object.Destroy(child.gameObject);
			}
			while (this.cardHand.Count > 0)
			{
				this.cardHand.RemoveAt(0);
			}
			
			for (int i=0; i < cardData.Length; i++) {
				this.cardHand.Add(null);
				string cardCode = cardData.Substring(i, 1);
				if (cardCode != "-") {
					// Prepare add cards
					Card card = this.cardHandler.cardCodeToCard(cardCode).GetComponent<Card>();
					card.QConvert();
					
					// Position card
					card.transform.localPosition = new Vector3 (i * dist, 0);
					
					card.posDefault = new Vector3 (card.transform.localPosition.x, card.transform.localPosition.y);
					// From the fourth card on, the card starts one extra step of 50 to the right;
					// posDefault does not include this.
					if (i >= 3) {
						card.transform.localPosition = new Vector3 (card.transform.localPosition.x + dist, 0);
					}
					
					// Set card to exists in place of the card
					card.placeIdx = i;
					card.QPlaceOnPlaceMc(false);
					
					// Add card to card container
					card.transform.SetParent(cont);
					
					// Card pirit visibility
					cardCode = this.piritData.Substring(i, 1);
					if (cardCode == "t") {
						card.pirited = true;
						card.cardPirit.gameObject.SetActive (true);
					}
					else {
						card.pirited = false;
						card.cardPirit.gameObject.SetActive (false);
					}
					
					this.cardHand [i] = card;
					card.QSetListener();
				}
			}
		}
	}
}
