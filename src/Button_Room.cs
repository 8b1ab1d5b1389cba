/*
 * Sets up one room-selection button. init puts the given sprites on the image, shadow, color and
 * highlight layers, then writes the bet, minimum-bet and room-count labels. Type 1 rooms get
 * diamond wording instead. clicked only sets isSelected.
 */
using UnityEngine;
using objs;
using UnityEngine.UI;


public class Button_room : MonoBehaviour {

	public Transform button_image;
	public Transform button_shadow;
	public Transform button_color;
	public Transform button_highlight;
	public Transform button_BG;
	public Transform particle_coin;
	public Transform particle_diamond1;
	public Transform particle_diamond2;
	public Text bet_txt;
	public Text min_bet_txt;

	public int index;
	public int type;
	public int endY;
	public bool isSelected;

	public Text room_count;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void init(int index,Sprite button, Sprite color, Sprite highlight,int bet,int min_bet,int type,int endY,int room)
	{
		this.endY = endY;
		this.type  = type;
		this.button_image.GetComponent<Image>().overrideSprite = button;
		this.button_shadow.GetComponent<Image>().overrideSprite = button;
		// Type 1 reuses the button sprite for the color layer, where every other type uses the
		// separate color sprite.
		if(type == 1) this.button_color.GetComponent<Image>().overrideSprite = button;
		else this.button_color.GetComponent<Image>().overrideSprite = color;

		this.button_highlight.GetComponent<Image>().overrideSprite = highlight;
		// Type 1 shows the bet as a Diamonds amount and hides the minimum-bet label entirely.
		if(type == 1) {
			bet_txt.text = Util.getInst().textFormaterWithNumber(bet) + " Diamonds";
			min_bet_txt.gameObject.SetActive(false);
		}
		else if(bet > 500000)
		{
			bet_txt.text = ""+ Util.getInst().textFormaterWithNumber(bet);
			min_bet_txt.text = "Min " + Util.getInst().textFormaterWithNumber(bet/1000f) +"k";
		}
		else {
			bet_txt.text = ""+ Util.getInst().textFormaterWithNumber(bet);
			// Otherwise the minimum is twenty times the bet, in thousands. For example, bet 10000
			// gives 200000/1000 = 200k. Here bet is at most 500000, so bet*20 stays within int
			// range.
			min_bet_txt.text = "Min " + Util.getInst().textFormaterWithNumber((bet*20)/1000f) +"k";
		}

		room_count.text = ""+room;
	}

	public void clicked()
	{
		isSelected = true;
	}

}
