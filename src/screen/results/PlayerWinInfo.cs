/*
 * Holds one player's result-row widgets: texts, stat groups, the portrait image and cardCont,
 * which Result.cardRender fills with card objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace screen.results
{
	public class PlayerWinInfo : MonoBehaviour { public Text name_txt;
		public Text status_txt;
		public Text win_txt;
		public Text win_tourTxt;
		public Text win_bonus_txt;
		public Text xp_txt;
		public Text xp_bonus_txt;
		public Transform TR_stat;
		public Transform nonTR_stat;
		public Transform cardCont;
		public Text win_type;
		public Image img;
        // Use this for initialization
        void Start ()
		{
            
		}
	}
}
