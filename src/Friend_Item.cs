/*
 * One row in a friend list. friend_itemUpdate chooses the source. Non-invite rows fetch both
 * picture and name from the Facebook Graph by the given name. Invite rows store the id and name
 * and load only a picture. loadImageUrl resolves a picture URL, from Graph JSON or a user
 * variable, and hands it to loadPicture, which builds the sprite. The invite button toggles a flag
 * and keeps Main.Invitenum in step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using LitJson;
using Sfs2X.Entities;

public class Friend_Item : MonoBehaviour {

    private string _friend_Name;
    private Sprite _friend_Sprite;
    public Text friend_Name_txt;
    public Image friend_pic;
	
	private string _friendUrl;
	private string _id;
    public Sprite disable_invt_btn;
    public Button invite_Btn;
    private bool _invt_btn_clicked = false;
    public bool isInvite = false;
    public bool ingame = false;
    // Use this for initialization
	void Start () 
    {
        _invt_btn_clicked = false;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // The disabled sprite shows while toggled on; a null override falls back to the Image's
        // own sprite.
        invite_Btn.image.overrideSprite = _invt_btn_clicked ? disable_invt_btn : null;
	}

    public void Invite_Btn_Click()
    {
        // Toggling off decrements the shared count, clamped at 0. Toggling on increments it.
        if (_invt_btn_clicked)
        {
            _invt_btn_clicked = false;
            Main.getInst().Invitenum--;

            if (Main.getInst().Invitenum < 0)
            {
                Main.getInst().Invitenum = 0;
            }
        }
        else
        {
            _invt_btn_clicked = true;
            Main.getInst().Invitenum++;

        }

        Util.getInst().Log("Total Bonus === " + Main.getInst().Invitenum);
    }

    public void friend_itemUpdate(string name,string url_pic,string id,User user = null)
    {
        // Here the name argument serves as the Graph id for both the picture and the name lookups.
        if (!isInvite)
        {
            StartCoroutine(loadImageUrl(name, null));
            StartCoroutine(loadNameUrl(name));
        }
        else
        {
            _id = id;
            if(ingame)
            {
                StartCoroutine(loadImageUrl(id, user));

            }
            else
            {
                StartCoroutine(loadImageUrl(url_pic, user));

            }
            _friend_Name = name;
            friend_Name_txt.text = name;
        }
    }

    public IEnumerator loadImageUrl(string name, User user = null)
    {
        WWW www;
        JsonData obj;
        string fbPicUrl;
		// Branch order: non-invite rows use the Graph by name. A user with an "isGoogle" variable
		// gives its googlePic string. No user outside a game means name itself is the picture URL.
		// Otherwise the Graph is asked by name in game, or by user.Name elsewhere.
		if(!isInvite)
		{
			www = new WWW(Util.inst.urlFacebookGraph+name +"/picture?redirect=false&type=large");
			yield return www;
			// a failed graph request (no network, an error status) sets no picture
			if (!string.IsNullOrEmpty(www.error))
			{
				yield break;
			}
			// With redirect=false the Graph answers with JSON whose data.url holds the picture
			// address.
			obj=  JsonMapper.ToObject(www.text);
			fbPicUrl = (string)obj["data"]["url"];
		}
        else if (user != null && user.ContainsVariable("isGoogle"))
        {
            fbPicUrl = user.GetVariable("isGoogle").GetSFSObjectValue().GetUtfString("googlePic");
            Util.getInst().Log("fbPicUrl: " + fbPicUrl);
        }
        else if (user == null && !ingame)
        {
            fbPicUrl = name;
        }
        else
        {
            if (ingame)
            {
                www = new WWW(Util.inst.urlFacebookGraph + name + "/picture?redirect=false&type=large");
            }
            else
            {
                www = new WWW(Util.inst.urlFacebookGraph + user.Name + "/picture?redirect=false&type=large");
            }
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                yield break;
            }
            obj = JsonMapper.ToObject(www.text);
            fbPicUrl = (string)obj["data"]["url"];
        }
        StartCoroutine(loadPicture(fbPicUrl));
    }
    public IEnumerator loadNameUrl(string name)
    {
        WWW www;
        JsonData obj;
        string fbName = "";
        // The name lookup sends Main's access token and reads the "name" field of the reply.
        www = new WWW(Util.inst.urlFacebookGraph + name +"/?access_token="+Main.getInst().fbAccessToken);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }
        obj = JsonMapper.ToObject(www.text);
        fbName = (string)obj["name"];
        friend_Name_txt.text = fbName;
        Util.getInst().Log("name loaded");
    }
    public IEnumerator loadPicture(string fbPicUrl)
    {
        WWW www = new WWW(fbPicUrl);
        yield return www;
        // Each texture read makes a new texture, so it is read once; pivot at the bottom-left corner.
        Texture2D texture = www.texture;
        www.Dispose();
        friend_pic.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
    }
	
    /// <summary>
    /// Sets the flag without touching Main.Invitenum.
    /// </summary>
    public void Set_Invite_Btn(bool click)
    {
        _invt_btn_clicked = click;
    }
    public string get_ID()
    {
        return _id;
    }
    public string get_Name()
    {
        return _friend_Name;
    }
    public bool Get_Invite_Btn()
    {
        return _invt_btn_clicked;
    }
}
