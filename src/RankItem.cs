using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;

// One ranking row: place (or, in the hall of fame, tournaments won), points, name and picture.
// name is the player's Facebook id, nameID the name to show.
public class RankItem : MonoBehaviour {
	public Text rank_txt;
	public Text poin_txt;
	public Text name_txt;
	public Image photo;

	public void updateItemRank(int id, string poin, string name, int state, string nameID) {
		// id -1 is a single win in the hall of fame: no number shown.
		rank_txt.text = id > 0 ? "" + id : "";
		poin_txt.text = poin;
		name_txt.text = nameID;
		// The friends ranking sends no name: it is read from the graph service by id.
		if (string.IsNullOrEmpty(nameID)) {
			StartCoroutine(loadNameUrl(name));
		}
		StartCoroutine(loadImageUrl(name));
	}

	IEnumerator loadNameUrl(string name) {
		WWW www = new WWW(Util.inst.urlFacebookGraph + name + "/?access_token=" + Main.getInst().fbAccessToken);
		yield return www;
		JsonData obj = JsonMapper.ToObject(www.text);
		name_txt.text = (string)obj["name"];
	}

	IEnumerator loadImageUrl(string name) {
		WWW www = new WWW(Util.inst.urlFacebookGraph + name + "/picture?redirect=false&type=large");
		yield return www;
		JsonData obj = JsonMapper.ToObject(www.text);
		www = new WWW((string)obj["data"]["url"]);
		yield return www;
		photo.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
	}
}
