/*
 * Shows the top three players of the last tournament in a popup. Start posts a signed form to the
 * rank service, and ProcessLast parses the reply for the winners' ids and the tournament total. It
 * then starts one coroutine per winner for the name and another for the picture. The picture path
 * runs in two steps: loadImageUrl resolves the image URL and chains loadPicture, which turns the
 * downloaded texture into a sprite. Each coroutine writes into the slot chosen by its id 1 to 3.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopupLastRank : MonoBehaviour {

	public Transform loadingTrans;
	public Text rank1_name;
	public Text rank2_name;
	public Text rank3_name;
	public Text lasttotal;
	public Text text_reward;
	public Image rank1_photo;
	public Image rank2_photo;
	public Image rank3_photo;
	public Transform shareBtn;
	// Use this for initialization
	void Start () {
		loadingTrans.gameObject.SetActive (true);
		string username = "gaple";

		// The signature is an MD5 of the username, the player's own SmartFox name and a fixed
		// suffix, and that same name is sent as fb_id.
		string sgn = username + Main.getInst ().smartFox.MySelf.Name + "SIGNATURE_SALT";
		sgn = Util.inst.Md5Sum(sgn);	
		WWWForm form = new WWWForm();
		form.AddField( "username", username );  
		form.AddField( "fb_id", Main.getInst().smartFox.MySelf.Name );  
		form.AddField( "signature", sgn );  

		WWW wwwLast = new WWW(Util.inst.urlRankForLast, form );
		// The loading indicator switched on above stays visible until this request finishes.
		StartCoroutine(ProcessLast(wwwLast));

		shareBtn.gameObject.SetActive (true);
		// This is the same login check that ProcessLast uses to read names from the reply instead
		// of looking them up.
		if(System.String.Equals(Main.getInst ().settings.login, "google")
			&& Main.getInst ().settings.isRemember2==false){
			shareBtn.gameObject.SetActive (false);
			}
		}

	public IEnumerator ProcessLast(WWW www){
		yield return www;
		loadingTrans.gameObject.SetActive (false);
		string name1 = System.String.Empty;
		string name2 = System.String.Empty;
		string name3 = System.String.Empty;

		string winner1 = System.String.Empty;
		string winner2 = System.String.Empty;
		string winner3 = System.String.Empty;
		string total = System.String.Empty;

		LitJson.JsonData jsonvale = LitJson.JsonMapper.ToObject(www.text);
		winner1 = (string)jsonvale["winner1"];
		winner2 = (string)jsonvale["winner2"];
		winner3 = (string)jsonvale["winner3"];
		// In the other case, three lookups fill the name slots as each one completes, in any
		// order.
		if(System.String.Equals(Main.getInst ().settings.login, "google") && Main.getInst ().settings.isRemember2==false){
			name1 = (string)jsonvale["nameWinner1"];
			name2 = (string)jsonvale["nameWinner2"];
			name3 = (string)jsonvale["nameWinner3"];		
			rank1_name.text = name1;
			rank2_name.text = name2;
			rank3_name.text = name3;
		}else{
			StartCoroutine(loadNameUrl(winner1,1));
			StartCoroutine(loadNameUrl(winner2,2));
			StartCoroutine(loadNameUrl(winner3,3));
		}
		total = (string)jsonvale["last"];

		// Pictures are fetched by winner id whichever way the names were obtained.
		StartCoroutine(loadImageUrl (winner1,1));
		StartCoroutine(loadImageUrl (winner2,2));
		StartCoroutine(loadImageUrl (winner3,3));	
		lasttotal.text = "TOURNAMENT  "+ total;
	}

	public IEnumerator loadNameUrl(string name, int id){
		WWW www = new WWW (Util.inst.urlFacebookGraph + name + "/?access_token=" + Main.getInst ().fbAccessToken);
		yield return www;
		LitJson.JsonData obj = LitJson.JsonMapper.ToObject(www.text);
		string fbName  = (string)obj["name"];
		// Ids other than 1, 2 and 3 fetch the name but show nothing.
		if(id==1){
			rank1_name.text = fbName;
		}else if(id==2){
			rank2_name.text = fbName;
		}else if(id==3){
			rank3_name.text = fbName;
		}
	}

	public IEnumerator loadImageUrl(string name, int id){
		// With redirect=false the graph returns JSON holding data.url rather than the image bytes.
		WWW www = new WWW (Util.inst.urlFacebookGraph + name + "/picture?redirect=false&type=large");
		yield return www;

		LitJson.JsonData obj = LitJson.JsonMapper.ToObject(www.text);
		string fbPicUrl  = (string)obj["data"]["url"];

		StartCoroutine (loadPicture (fbPicUrl, id));
	}

	public IEnumerator loadPicture(string fbPicUrl, int id){
		WWW www = new WWW (fbPicUrl);
		yield return www;
		// each texture read makes a new texture, so it is read once
		Texture2D texture = www.texture;

		if(id==1){
			// The rect covers the whole texture, so a 200x200 picture gives a 200x200 sprite
			// pivoted at its bottom-left corner.
			rank1_photo.sprite = Sprite.Create(texture,  
				new Rect(0, 0, texture.width, texture.height),  
				new Vector2(0,0));
		}else if(id==2){
			rank2_photo.sprite = Sprite.Create(texture,  
				new Rect(0, 0, texture.width, texture.height),  
				new Vector2(0,0));
		}else if(id==3){
			rank3_photo.sprite = Sprite.Create(texture,  
				new Rect(0, 0, texture.width, texture.height),  
				new Vector2(0,0));
		}
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void close()
	{
		// Only deactivates the popup; Unity does not run Start again when the object is
		// reactivated, so no new request is sent.
		this.gameObject.SetActive (false);
	}

	public void share(){
		Util.inst.share("King of dominoes!", Main.getInst().player.name+"  is the winner of the goGaple tournament. Come and join the game, and don’t let your friends get the prize from you again.", 
			Util.inst.urlShareImage + "hof.jpg",Main.getInst().fbUserId);
	}
}
