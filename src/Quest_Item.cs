using UnityEngine;
using UnityEngine.UI;

// One quest row: name, reward, progress and the claim button. A click on a claimable quest only
// raises isClicked; Quest_Page polls it and claims quest index.
public class Quest_Item : MonoBehaviour {
	public Text name_txt;
	public Text bonus_txt;
	public Text progress_txt;
	public Image progress_bar;
	public Button claim_btn;
	public int index;
	public bool isClicked;
	bool canClaim;

	void Start () {
		claim_btn.onClick.AddListener(() => {
			if (canClaim) isClicked = true;
		});
	}

	// notDiamond: the bonus is paid in coins, otherwise in diamonds.
	public void update_item(int id, string name, int bonus, bool notDiamond, int ctNow, int ctEnd, bool claim) {
		index = id;
		canClaim = claim;
		name_txt.text = name;
		bonus_txt.text = Util.getInst().textFormaterWithNumber(bonus) + (notDiamond ? " Coins" : " Diamonds");
		int ct = System.Math.Min(ctNow, ctEnd);
		progress_txt.text = ct + "/" + ctEnd;
		progress_bar.fillAmount = ctEnd > 0 ? (float)ct / ctEnd : 0f;
		claim_btn.interactable = claim;
	}
}
