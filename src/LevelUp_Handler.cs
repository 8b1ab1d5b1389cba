/*
 * Shows the level-up popup. Set_LevelUP opens it, fills the level, reward and rank texts, and
 * keeps the level for the share message. The share button is hidden for Google logins, and it
 * hides itself after one share until the popup is set again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUp_Handler : MonoBehaviour {

    public Text reached_level_txt;
    public Text coin_txt;
    public Text diamond_txt;
    public Text rank_txt;

	public Button Share_btn;

	private int _level;

    void Start()
    {
		if(string.Equals(Main.getInst().settings.login, "google")){
			Share_btn.gameObject.SetActive(false);
		}else{
			Share_btn.gameObject.SetActive(true);
		}

    }

    void Update()
    {

    }

    public void Set_LevelUP(int level, int coin, int diamond)
    {
        this.gameObject.SetActive(true);
		// This is checked again on every opening because Start runs only once, and an earlier
		// share may have hidden the button.
		Share_btn.gameObject.SetActive(!string.Equals(Main.getInst().settings.login, "google"));
        coin_txt.text = string.Empty + coin;
        diamond_txt.text = string.Empty + diamond;
		_level = level;

        reached_level_txt.text = "You Reached Level " + level + "!";

        string deg = (level >= 5) ? "World Class" : (level >= 5) ? "Professional" : "Amateur";

        rank_txt.text = deg;
    }

    public void Button_Ok()
    {
        this.gameObject.SetActive(false);
    }

	public void Button_Share(){
		Util.inst.share ("Up!Up!Up!", Main.getInst().player.name + "  has reach level " + _level + ". Come and join the game, a lot of prizes waiting for you. What are you waiting for ?", Util.inst.urlShareImage + "levelup.jpg", Main.getInst ().fbUserId);
		Share_btn.gameObject.SetActive (false);

    }
}
