using UnityEngine;
using UnityEngine.UI;

// One badge: the bitmap of its group of seven levels and the mark of its level. A click only
// raises isClicked; Badge_Page polls and resets it.
public class Badge : MonoBehaviour {
	public Button badge_btn;
	public Image badge_img;
	public Image code_img;
	public int _idBadge;
	public bool isClicked;

	void Start () {
		badge_btn.onClick.AddListener(() => {
			isClicked = true;
		});
	}

	public void init(int lv, Sprite bitmap, Sprite code) {
		_idBadge = lv;
		badge_img.sprite = bitmap;
		code_img.sprite = code;
	}

	// Locked levels are drawn half transparent.
	public void setcolor(Color color) {
		badge_img.color = color;
		code_img.color = color;
	}
}
