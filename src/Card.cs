/*
 * Domino tile component. init fills two TCardPart entries: part 0 is read as headValue and part 1
 * as tailValue. addLink joins a free part of this card to the matching part of a target, in both
 * directions. getLinkedCard follows those links until a card has none in the followed direction.
 * cardMatchAndFlip checks for a matching value and may swap the target's values so the match sits
 * on the expected side. The Q methods manage the draggable "Pirit" child. Every part-based method
 * indexes cardParts, which init creates, so init (or initFromOther) comes first.
 */
using UnityEngine;
using System.Collections.Generic;
using objs;
using anims.comp;

public class Card : MonoBehaviour {

	public Transform cardPirit;
	public Transform placeMc;
	public Transform cardBlack;
	public Transform bitmap;
	public List<TCardPart> cardParts;

	public bool isBalak;




	public float piritOffsetX;
	public float piritOffsetY;
	public bool pirited = true;

	public bool isFlipped=false;

	public int dir; 


	public int headValue;   
	public int tailValue;   
	private AnimX animX;
	private AnimY animY;
	public bool piritStatusUpdated = false;

	public string tailOrHead=string.Empty;
	public string code = string.Empty;
	public Vector2 cardPiritMouseGap;
	public List<float> numbers = new List<float>();
	public const int KANAN = 1;
	public const int BAWAH = 2;
	public const int KIRI = 3;
	public const int ATAS = 4;
	public const int ATAS_KANAN = 5;
	public const int BAWAH_KANAN = 6;
	public const int BAWAH_KIRI = 7;
	public const int ATAS_KIRI = 8;
	
	public const string HEAD   = "type head";
	public const string TAIL   = "type tail";
	public const string CENTER = "type center";
	
	public int placeIdx=-1;
	public Vector3 posDefault;

	// Use this for initialization
	void Awake () 
	{
		// Children are found by name. setReference repeats this lookup only for references that
		// are still null.
		cardBlack  = this.transform.FindChild("blackOverlay");
		cardPirit  = this.transform.FindChild("Pirit");
		piritOffsetX = 0.05f;
		piritOffsetY = 0.05f;
		mouseEnabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each frame copies the part values into headValue/tailValue, but only once exactly two
		// parts exist.
		if(cardParts!=null)
		if(cardParts.Count == 2)
		{
			headValue = cardParts[0].value;
			tailValue = cardParts[1].value;
		}
	}

	public bool mouseEnabled
	{
		get;
		set;
	}
	public bool cardPiritMouseDown = false;
	public bool mouseIsDown;
	public bool moved;

	public string cardName
	{
		get;
		set;
	}

	public string bmpName
	{
		get;
		set;
	}
	
	/*
		Returns null if not found.
	*/
	public TCardPart getCardPart(int n)
	{
		// Returns the first part that is still unlinked and holds n. Linked parts are skipped, so
		// on a card like [3-3] with part 0 linked, getCardPart(3) returns part 1.
		foreach(TCardPart cardPart in cardParts)
		{
			if(cardPart.cardLink == null)
			if(cardPart.value == n)
			{
				return cardPart;
			}
		}
		return null;
	}

	void setReference()
	{
		if(cardBlack==null)
			cardBlack  = this.transform.FindChild("blackOverlay");
		if(cardPirit==null)
			cardPirit  = this.transform.FindChild("Pirit");
	}

	public void initFromOther(Card cardSource) 
	{
		// The source's values are copied in their current, possibly already swapped, order.
		// flip(false) then only rotates the bitmap without swapping a second time.
		init(cardSource.cardName,cardSource.bmpName,cardSource.cardParts[0].value, cardSource.cardParts[1].value,cardSource.code);
		if(cardSource.isFlipped)
			flip(false);
		else
			this.isFlipped = false;
	}

	/// <summary>
	/// Replaces cardParts with two fresh unlinked parts, so any links this card had before are
	/// dropped. It also hides the overlay and the pirit and puts the pirit back at its offset.
	/// </summary>
	public void init(string cardName,string bmpName,int i, int j,string code)
	{
		this.name     = cardName;
		this.cardName = cardName;
		this.bmpName  = bmpName;
		setReference();
		cardBlack.gameObject.SetActive(false); 
		cardParts = new List<TCardPart>();
		cardParts.Add(new TCardPart());
		cardParts.Add(new TCardPart());
		cardParts[0].value = i;
		cardParts[1].value = j;
		this.code = code;


		cardPirit.gameObject.SetActive(false);
		cardPirit.transform.localPosition = new Vector3(piritOffsetX,piritOffsetY,0); 
		
		this.isBalak = false;
		// Equal values, for example [3-3], mark the card as balak.
		if(i==j)
		{
			this.isBalak = true;
		}
		
		isFlipped  = false; 


		Transform bmpParent = this.transform.FindChild("bitmap");
		// Activates only the child of "bitmap" whose name equals bmpName and deactivates the rest.
		// If no name matches, every child ends up hidden.
		for(int a=0;a<bmpParent.childCount;a++)
		{
			Transform child = bmpParent.GetChild(a);
			child.gameObject.SetActive(true);
			if(child.name!=bmpName) child.gameObject.SetActive(false);
		}

	}
	
	public void hideOverlay()
	{
		this.cardBlack.gameObject.SetActive(false);
	}

	public void showOverlay()
	{
		this.cardBlack.gameObject.SetActive(true);
	}
	
	
	/*
		checks if both card links are null (meaning that this card is the center card, the one that starts the game).
	*/
	bool isCenterCard()
	{
		foreach(TCardPart cardPart in cardParts)
		if(cardPart.cardLink!=null)
		{
			return false;
		}
		return true;
	}
	
	
	/// <summary>
	/// For example, on [2-5] with part 0 linked, getMatchIdx(2) gives -1 and getMatchIdx(5) gives
	/// 1.
	/// </summary>
	public int getMatchIdx(int n)
	{
		//returns the card part idx of this card that matches the number
		for(int a=0;a<cardParts.Count;a++)
		{
			TCardPart cp = cardParts[a];
			if(cp.cardLink==null)
			{
				if(cp.value==n)
				{
					return a;
				}
			} 
		}
		return -1;
	}
	
	/// <summary>
	/// A HEAD card is expected to match on part 0 and a TAIL card on part 1. A match on the other
	/// index asks for a flip. Any other tailOrHead value returns false.
	/// </summary>
	public bool mustFlip(int targetCardIdx)
	{
		bool flip = false;
		if(tailOrHead== HEAD && targetCardIdx==1)
			flip = true;
		else if(tailOrHead== TAIL && targetCardIdx==0)
			flip = true;
		return flip;
	}
	
	
	/// <summary>
	/// Rotates the card bitmap and, if flipValue is set, swaps the values of the two card parts.
	/// </summary>
	/// <param name="flipValue">If set to <c>true</c> flip value.</param>
	public void flip(bool flipValue)
	{
		Transform bitmapParent = this.transform.FindChild("bitmap");
		// The world rotation is set to 180 degrees rather than added to. Repeated calls therefore
		// leave the bitmap at 180 and isFlipped true.
		bitmapParent.rotation    = Quaternion.Euler(0f,0f,180f);
		bitmapParent.localPosition = new Vector3(0,0,0);
		
		if(flipValue)
		{
			int temp = cardParts[0].value;
			cardParts[0].value = cardParts[1].value;
			cardParts[1].value = temp;
			
		}
		isFlipped = true;
		
		headValue = cardParts[0].value;
		tailValue = cardParts[1].value;
		
	}
	
	/*
	this function sets the nodes that forms the domino linkage.
	*/

	public bool addLink(Card targetCard)
	{
		TCardPart myPart = null;
		TCardPart cardTargetPart = null;
		// A HEAD target joins its part 0 to this card's part 1; a TAIL target joins its part 1 to
		// this card's part 0. For example, this [4-6] with HEAD target [6-1] compares 6 with 6 and
		// links. On a mismatch, no link is set and the method returns false.
		if(targetCard.tailOrHead== HEAD)
		{
			 myPart = cardParts[1];
			 cardTargetPart = targetCard.cardParts[0];
		}
		else
		if(targetCard.tailOrHead== TAIL)
		{
			 myPart = cardParts[0];
			 cardTargetPart = targetCard.cardParts[1];
		}
		else
		if(targetCard.tailOrHead== CENTER)
		{
			Util.inst.debugStackTrace("",true);
		}
		else
		{			
			Util.inst.debugStackTrace("",true);
		}
		
		if(myPart.value == cardTargetPart.value)
		{
			myPart.cardLink = targetCard;
			cardTargetPart.cardLink = this;
			return true;
		}
		else
		{			
			Util.inst.debugStackTrace("",true);
			Util.inst.debugStackTrace("",true);
			return false;
		}
	}
	
	public void flipSpecial()
	{
		// Only a TAIL card facing KANAN or BAWAH whose part 0 already has a link gets its values
		// swapped. cardLink is tested through Unity's object-to-bool conversion.
		if(tailOrHead==TAIL )
		{
			if(dir == KANAN)
			{
				if(cardParts[0].cardLink)
				{
					Util.getInst().Log("flip special: kanan, tail, part 0");
					flip(true);
				}
			}
			else
			if(dir == BAWAH)
			{
				if(cardParts[0].cardLink)
				{
					
					Util.getInst().Log("flip special bawah tail part 0");
					flip(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Applies only to balak cards whose dir is neither ATAS nor BAWAH. The bitmap turns 90 degrees
	/// locally and moves 0.25 up for HEAD, or 0.25 down for anything else.
	/// </summary>
	public void setViewAsBalak()
	{
		if(!isBalak)
			return;
		
		if(dir == ATAS)
			return;
		if(dir == BAWAH)
			return;
		
		Transform bitmapParent = this.transform.FindChild("bitmap");
		
		Util.getInst().Log("set view as balak, isBalak "+isBalak+"/dir "+dir);
		if(tailOrHead == HEAD)
		{		
			bitmapParent.localRotation = Quaternion.Euler(0,0,90);
			bitmapParent.localPosition = new Vector3(0,0.25f,0);
			Util.getInst().Log("set view as balak, pos "+bitmapParent.position);
		}
		else
		{
			bitmapParent.localRotation = Quaternion.Euler(0,0,90);
			bitmapParent.localPosition = new Vector3(0,-0.25f,0);
			Util.getInst().Log("set view as balak, pos "+bitmapParent.position);
		}
	}
	
	
	
	/// <summary>
	/// Returns the first unlinked part. When both parts are linked it traces and returns null.
	/// </summary>
	public TCardPart getFreePart()
	{
		for(int a=0;a<cardParts.Count;a++)
		{
			if(cardParts[a].cardLink==null)
			{
				return cardParts[a];
			}
		}
		Util.inst.debugStackTrace("",true);
		return null;
	}
	/// <summary>
	/// Formats the values as, for example, "[3-5]".
	/// </summary>
	public string getNumbers()
	{
		return "["+cardParts[0].value+"-"+cardParts[1].value+"]";
	}
	
	/*
		Goes through the card links until it hits the end, and returns the card.
	*/
	public Card getLinkedCard(int n=-1)
	{
		Card targetCard = null;
		if(tailOrHead== HEAD)
		{
			targetCard = cardParts[1].cardLink;  
		}
		else
		if(tailOrHead== TAIL)
		{
			targetCard = cardParts[0].cardLink;  
		}
		else
		if(tailOrHead== CENTER)
		{
			targetCard = cardParts[n].cardLink; 
		}
		if(targetCard)
		{
			return targetCard.getLinkedCard();
		}
		else
			return this;
	}
	

	/*
		checks if the current card matches the cardTarget, flipping the target when needed.
	*/
	public bool cardMatchAndFlip(Card cardTarget)
	{
		TCardPart partMine = null;
		// A center card compares its part 1 against a HEAD target or its part 0 against a TAIL
		// target. Any other card tries each of its free parts in order, and the first match wins.
		// For example, a free 5 against TAIL target [5-2] matches index 0, so mustFlip swaps the
		// target to [2-5]. Nothing is linked here; that is addLink's job.
		if(this.isCenterCard())
		{
			if(cardTarget.tailOrHead== HEAD)
			{
				partMine = cardParts[1];
			}
			else
			if(cardTarget.tailOrHead== TAIL)
			{
				partMine = cardParts[0];
			}
			else
			Util.getInst().Log("no kesamaan");
			
			int idx = cardTarget.getMatchIdx(partMine.value);
			if(idx !=-1)
			{
				if(cardTarget.mustFlip(idx))
				{
					cardTarget.flip(true);
				}
				return true;
			}
		}
		else
		{
			foreach(TCardPart myPart in cardParts)
			{
				if(myPart.cardLink==null)
				{
					int idx = cardTarget.getMatchIdx(myPart.value);
					if(idx !=-1)//if matched
					{
						if(cardTarget.mustFlip(idx))
						{
							cardTarget.flip(true);
						}
						return true;
					}
				}	
			
			}
		}
		
		return false;
	}
	
	public string toString()
	{
		string s = string.Empty;
		s = "[";
		s+=" code: "+code;
		s = s + " number: "+getNumbers();
		s+=" ,tailOrHead: "+tailOrHead;
		s = s+" ,card part: "+this.cardParts[0].toString()+"-"+this.cardParts[1].toString();
		s+="]";
		return s;
	}

	public void brightAnimate()
	{
	}

	public void QOpen()
	{		

		// Acts only while the pirit is active in the hierarchy. It then marks the card as no
		// longer pirited and sets piritStatusUpdated.
		if(cardPirit.gameObject.activeInHierarchy)
		{		
			cardPirit.gameObject.SetActive(false);
			pirited = false;
			
			piritStatusUpdated = true;
		}
	}
	public void QConvert()
	{
		cardPirit.gameObject.SetActive(true);
	}
	
	public void QSetListener()
	{
	}
	
	public void QMouseDown()
	{
		mouseIsDown = true; 
	}
	
	bool QPiritIsOutsideCardArea()
	{
		// Local bounds: x above 0.252 or below -0.232, or y above 0.198 or below -0.482, count as
		// outside the card.
		if(cardPirit.localPosition.x > 0.252) 							return true;   //Top Right
		if(cardPirit.localPosition.y > 0.198)  							return true;
		if(cardPirit.localPosition.x < -0.232) 							return true;   //Top Left
		if(cardPirit.localPosition.y < -0.482)  						return true;
		return false;
	}
	
	
	public void QMouseUp()
	{
		// A pirit dropped outside is hidden. Otherwise it snaps back to (0.05, 0.05), the same
		// offset Awake sets. moved is set only if QMouseDown recorded a press first.
		if(QPiritIsOutsideCardArea())
		{
			cardPirit.gameObject.SetActive(false);
		}
		else
		{
			cardPirit.gameObject.transform.localPosition = new Vector3(0.05f,0.05f);
		}
		
		if(cardPirit.gameObject.activeInHierarchy==false)
		pirited = false;
		
		
		if(mouseIsDown)
		{
			mouseIsDown = false;
			this.moved  = true;
		}

	}
	
	void QMouseMove()
	{
	}
	
	public void QPlaceOnPlaceMc(bool animated)
	{
		// animated is ignored; the card jumps straight to posDefault.
		this.transform.localPosition = new Vector3(posDefault.x,posDefault.y,posDefault.z);
	}
}
