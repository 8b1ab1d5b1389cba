/*
 * Shifts and narrows lobby controls once, in Start, when the main camera's aspect ratio is
 * strictly between 1.3 and 1.4. A 4:3 screen (about 1.333) qualifies, while 16:9 (about 1.778)
 * leaves everything untouched. In that range, seven side buttons get a fixed x and a horizontal
 * scale of 0.9, and six other elements move 30 units right of wherever they already sit. Every
 * Transform field must be assigned, or Start throws.
 */
using UnityEngine;

public class ScreenAdjust : MonoBehaviour
{
	public Transform shop;
	public Transform inventory;
	public Transform help;
	public Transform friendList;
	public Transform settings;
	public Transform rank;
	public Transform btnWatch;
	public Transform profilePic;
	public Transform name_txt;
	public Transform bet;
	public Transform create;
	public Transform playNow;
	public Transform Tournament;
	// Use this for initialization
	void Start ()
	{
		float aspect = Camera.main.aspect;
		// Both bounds are exclusive, so an aspect of exactly 1.3 or 1.4 keeps the default layout.
		if (aspect < 1.4f && aspect > 1.3f) {
			// btnWatch goes to x 620, while the other six side buttons go to 660; their y
			// positions are kept.
			btnWatch.transform.localPosition = new Vector2 (620, btnWatch.transform.localPosition.y);
			btnWatch.transform.localScale = new Vector2 (0.9f, 1);
			shop.transform.localPosition = new Vector2 (660, shop.transform.localPosition.y);
			shop.transform.localScale = new Vector2 (0.9f, 1);
			inventory.transform.localPosition = new Vector2 (660, inventory.transform.localPosition.y);
			inventory.transform.localScale = new Vector2 (0.9f, 1);
			help.transform.localPosition = new Vector2 (660, help.transform.localPosition.y);
			help.transform.localScale = new Vector2 (0.9f, 1);
			friendList.transform.localPosition = new Vector2 (660, friendList.transform.localPosition.y);
			friendList.transform.localScale = new Vector2 (0.9f, 1);
			settings.transform.localPosition = new Vector2 (660, settings.transform.localPosition.y);
			settings.transform.localScale = new Vector2 (0.9f, 1);
			rank.transform.localPosition = new Vector2 (660, rank.transform.localPosition.y);
			rank.transform.localScale = new Vector2 (0.9f, 1);

			// These moves are relative to the current position, so the elements keep their
			// existing spacing and shift together by 30.
			profilePic.transform.localPosition = new Vector2 (profilePic.transform.localPosition.x + 30, profilePic.transform.localPosition.y);
			name_txt.transform.localPosition = new Vector2 (name_txt.transform.localPosition.x + 30, name_txt.transform.localPosition.y);
			bet.transform.localPosition = new Vector2 (bet.transform.localPosition.x + 30, bet.transform.localPosition.y);
			create.transform.localPosition = new Vector2 (create.transform.localPosition.x + 30, create.transform.localPosition.y);
			playNow.transform.localPosition = new Vector2 (playNow.transform.localPosition.x + 30, playNow.transform.localPosition.y);
			Tournament.transform.localPosition = new Vector2 (Tournament.transform.localPosition.x + 30, Tournament.transform.localPosition.y);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
