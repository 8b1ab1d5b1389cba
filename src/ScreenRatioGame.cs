/*
 * Shifts the game screen's HUD once, in Start, for one band of screen shapes. When the main
 * camera's aspect lies strictly between 1.3 and 1.4, a band that includes 4:3, the exit, log,
 * music, sfx and inventory buttons move 80 units left, and the coin, diamond, their texts and the
 * shop move 100 units right. The game log gets a fixed position and a smaller scale. Any other
 * aspect keeps the layout as placed in the scene.
 */
using UnityEngine;

	public class ScreenRatioGame : MonoBehaviour {
	
		public Transform exit;
		public Transform log;
		public Transform logGame;
		public Transform music;
		public Transform sfx;
		public Transform inventory;
	
		public Transform coin;
		public Transform diamond;
		public Transform coinText;
		public Transform diamondText;

		public Transform shop;

		
		// Use this for initialization
		void Start () {
			float screenAspectRatio = Camera.main.aspect;
		
			// Both bounds are exclusive, so 16:9 at about 1.78 and 3:2 at 1.5 fall outside and
			// nothing moves.
			if (screenAspectRatio < 1.4f && screenAspectRatio > 1.3f) {
				exit.transform.localPosition = new Vector2 (exit.transform.localPosition.x - 80, exit.transform.localPosition.y);
				log.transform.localPosition = new Vector2 (log.transform.localPosition.x - 80, log.transform.localPosition.y);
				music.transform.localPosition = new Vector2 (music.transform.localPosition.x - 80, music.transform.localPosition.y);
				sfx.transform.localPosition = new Vector2 (sfx.transform.localPosition.x - 80, sfx.transform.localPosition.y);
				inventory.transform.localPosition = new Vector2 (inventory.transform.localPosition.x - 80, inventory.transform.localPosition.y);
				// Unlike its neighbours, this one is set to absolute values, not offset from where
				// it was placed.
				logGame.transform.localPosition = new Vector2 (585, 311);
				logGame.transform.localScale = new Vector2 (0.8f, 0.8f);
			

				coin.transform.localPosition = new Vector2 (coin.transform.localPosition.x + 100, coin.transform.localPosition.y);
				diamond.transform.localPosition = new Vector2 (diamond.transform.localPosition.x + 100, diamond.transform.localPosition.y);
				coinText.transform.localPosition = new Vector2 (coinText.transform.localPosition.x + 100, coinText.transform.localPosition.y);
				diamondText.transform.localPosition = new Vector2 (diamondText.transform.localPosition.x + 100, diamondText.transform.localPosition.y);
				shop.transform.localPosition = new Vector2 (shop.transform.localPosition.x + 100, shop.transform.localPosition.y);
			}
		

		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
