/*
 * Runs a two-card "find the bigger card" double-or-nothing panel whose outcome is decided before
 * the player picks. doubleBetShow opens the panel, sets the prompt texts and calls reset, which
 * clears old cards and stores the outcome, the two-character card string and the amount. showCard
 * then shows both cards, placing them so the chosen button reveals the result already in isWin. It
 * also shows the result text and sends the outcome and amount to the server as a
 * "gaple.double_bet" extension request in the current room.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class doubleBetScreen : MonoBehaviour {
	public Button card1;
	public Button card2;
    
	/// <summary>
	/// Outcome fixed by the caller before any pick; showCard only arranges the cards to match it.
	/// </summary>
	bool isWin;
	long winning;
	public bool isSelected = false;
	/// <summary>
	/// Two-character code string: the character at index 0 is always the card shown on the chosen
	/// button when winning, the one at index 1 when losing.
	/// </summary>
	string cards;
	List<Transform> cardlist;
	public Transform cardPrefab;
	public Button ok_btn;
	public Button close_btn;
	public Text win_txt;
	public Text result_txt;
    
	/// <summary>
	/// Card objects under the two buttons are destroyed only here, so a showCard call is expected
	/// to follow doubleBetShow once; each call adds two more cards.
	/// </summary>
	void reset(bool is_Win , string cards_d , List<Transform> _cardLists , long Winning) {
		Util.getInst().Log("hasile opo ="+cards_d);
		// Each child is detached before Destroy because Destroy takes effect at end of frame, so
		// without SetParent(null) childCount would never drop and the loop would not end.
		while(card1.transform.childCount > 0){
			Transform ctrans = card1.transform.GetChild (0);
			ctrans.SetParent (null);
			Destroy (ctrans.gameObject);
		}
		while(card2.transform.childCount > 0){
			Transform ctrans = card2.transform.GetChild (0);
			ctrans.SetParent (null);
			Destroy (ctrans.gameObject);
		}
		cards = cards_d;
		cardlist = _cardLists;
		isWin = is_Win;
		winning = Winning;
		// The currency word is chosen by size alone: 1000 reads "Coins", 300 or 500 reads
		// "Diamonds".
		win_txt.text = "Add more "+ Util.inst.textFormaterWithNumber(winning)+(winning>500?" Coins":" Diamonds");
	}
    
	/// <summary>
	/// index 0 stands for card1 and 1 for card2; any other value places no cards but still shows
	/// the result and sends the request.
	/// </summary>
	public void showCard(int index) {
		isSelected = true;
		ok_btn.transform.GetChild (0).GetComponent<Text> ().text = "OK";
		if(index == 0) {
			if(isWin) {
				// Scale and position are set before SetParent with worldPositionStays false, so
				// these local values are kept under the button.
				Card c1 = (Util.inst.cardCodeToCard(cards.Substring(0,1) , cardlist , cardPrefab)).GetComponent<Card>() ;
				c1.transform.localScale = new Vector3 (98, 98, 1);
				c1.transform.localPosition = new Vector3 (0, 0, 0);
				c1.cardPirit.gameObject.SetActive (false);
				c1.transform.SetParent(card1.transform, false);
				c1.gameObject.SetActive (true);
                
				Card c2 = (Util.inst.cardCodeToCard(cards.Substring(1,1) , cardlist , cardPrefab)).GetComponent<Card>() ;
				c2.transform.localScale = new Vector3 (98, 98, 1);
				c2.transform.localPosition = new Vector3 (0, 0, 0);
				c2.cardPirit.gameObject.SetActive (false);
				c2.transform.SetParent(card2.transform, false);
                c2.gameObject.SetActive (true);
                
			} else {
				// Losing with card1 chosen: the index 0 card goes under card2 and the index 1 card
				// under card1.
				Card c1 = (Util.inst.cardCodeToCard(cards.Substring(0,1) , cardlist , cardPrefab)).GetComponent<Card>() ;
				c1.transform.localScale = new Vector3 (98, 98, 1);
				c1.transform.localPosition = new Vector3 (0, 0, 0);
				c1.cardPirit.gameObject.SetActive (false);
				c1.transform.SetParent(card2.transform, false);
                c1.gameObject.SetActive (true);
                
				Card c2 = (Util.inst.cardCodeToCard(cards.Substring(1,1) , cardlist , cardPrefab)).GetComponent<Card>() ;
				c2.transform.localScale = new Vector3 (98, 98, 1);
				c2.transform.localPosition = new Vector3 (0, 0, 0);
				c2.cardPirit.gameObject.SetActive (false);
				c2.transform.SetParent(card1.transform, false);
				c2.gameObject.SetActive (true);
			}
            
		} else if(index == 1) {
			if(isWin) {
				// Winning with card2 chosen mirrors the index 0 win case: the index 0 card goes
				// under card2.
				Card c1 = (Util.inst.cardCodeToCard(cards.Substring(0,1) , cardlist , cardPrefab)).GetComponent<Card>() ;
				c1.transform.localScale = new Vector3 (98, 98, 1);
				c1.transform.localPosition = new Vector3 (0, 0, 0);
				c1.cardPirit.gameObject.SetActive (false);
				c1.transform.SetParent(card2.transform, false);
                c1.gameObject.SetActive (true);
                
				Card c2 = (Util.inst.cardCodeToCard(cards.Substring(1,1) , cardlist , cardPrefab)).GetComponent<Card>() ;
				c2.transform.localScale = new Vector3 (98, 98, 1);
				c2.transform.localPosition = new Vector3 (0, 0, 0);
				c2.cardPirit.gameObject.SetActive (false);
				c2.transform.SetParent(card1.transform, false);
                c2.gameObject.SetActive (true);
			} else {
				Card c1 = (Util.inst.cardCodeToCard(cards.Substring(0,1) , cardlist , cardPrefab)).GetComponent<Card>() ;
				c1.transform.localScale = new Vector3 (98, 98, 1);
				c1.transform.localPosition = new Vector3 (0, 0, 0);
				c1.cardPirit.gameObject.SetActive (false);
				c1.transform.SetParent(card1.transform, false);
				c1.gameObject.SetActive (true);
                
				Card c2 = (Util.inst.cardCodeToCard(cards.Substring(1,1) , cardlist , cardPrefab)).GetComponent<Card>() ;
				c2.transform.localScale = new Vector3 (98, 98, 1);
				c2.transform.localPosition = new Vector3 (0, 0, 0);
				c2.cardPirit.gameObject.SetActive (false);
				c2.transform.SetParent(card2.transform, false);
                c2.gameObject.SetActive (true);
			}
		}
        // Uses the same 500 threshold as reset, so the result wording always matches the offer
        // wording.
        result_txt.text = isWin ? "You win "+ Util.inst.textFormaterWithNumber(winning)+(winning > 500?" Coins!":" Diamonds!") : "You Lose!"; 
		SFSObject d_data = new SFSObject();
		d_data.PutBool("is_d",isWin);
		d_data.PutLong("win_d",winning);
		// Sent on every pick, with the preset outcome and amount rather than anything taken from
		// the index.
		Main.getInst().smartFox.Send(new ExtensionRequest("gaple.double_bet" , d_data , Main.getInst().currentRoom, false));
	}
    
	public void closeClick() {
		this.gameObject.SetActive (false);
	}
    
	/// <summary>
	/// bet becomes the stored winning amount; the OK label reads "No, Thanks" until showCard
	/// changes it to "OK".
	/// </summary>
	public void doubleBetShow(bool isWin , string cards_double , List<Transform> _cardLists , int bet ){
		this.gameObject.SetActive (true);
		ok_btn.transform.GetChild (0).GetComponent<Text> ().text = "No, Thanks";
		result_txt.text = "FIND THE BIGGER CARD"; 
		reset (isWin , cards_double , _cardLists , bet);
	}
}
