/*
 * Holds one player's client-side data: seat and turn state, card list, money, level and profile
 * picture. The picture loads in two coroutine steps. loadImageUrl resolves a URL from the user's
 * Google variable or from the Facebook Graph picture endpoint and sets fbPicUrlLoaded. loadPicture
 * then downloads that URL into picSprite. shouldLoadImage tells callers when the second step is
 * due, and the fbPic flags let them avoid starting it twice. changeAvatarNPC instead loads an NPC
 * picture named by the user's npc variable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

/*
 * this class is used to store the player information
 * its different from the login set (as may have different info type)
 * */

public class Player
{
    //============================== state ========================
    public const string ST_HOME = "home";
    public const string ST_LOBBY = "lobby";
    public const string ST_STAND_UP = "stand_up";
    public const string ST_SIT = "sit";
    public const string ST_WAIT_START = "wait_start";
    public const string ST_KARTU_BAWA = "kartu";
    public const string ST_KARTU_TARUH = "kartu taruh";
    public const string ST_GILIRAN_TUNGGU = "giliran";
    public const string ST_GAME_INTER = "game_inter";
    public const string ST_IDLE = "idle";
    //===============================================================
    public bool fbPicUrlLoaded;
    public bool fbPicUrlLoading;
    public bool fbPicLoading;
    public bool fbPicLoaded;
    public Player()
    {
        init();

    }
    /// <summary>
    /// Example: after loadImageUrl the flags are url=true, loading=false and loaded=false, so this
    /// returns true. Once loadPicture starts, loading=true makes it return false.
    /// </summary>
    public bool shouldLoadImage()
    {
        if (fbPicLoading == true)
        {
            return false;
        }
        if (fbPicLoaded == true)
        {
            return false;
        }
        if (fbPicUrlLoaded == false)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// cards is created only here and reset leaves it alone, so the card transforms stay until
    /// cardClear.
    /// </summary>
    void init()
    {
        cards = new List<Transform>();
        fbPicLoaded = false;
        fbPicUrlLoaded = false;
        fbPicLoading = false;

        reset();
    }

    /// <summary>
    /// Clears only the seat and card counters. Name, money, level and picture state are kept.
    /// </summary>
    public void reset()
    {
        seatIdx = -1;
        seatNumber = 0;
        myTurn = false;
        cardTerbagi = 0;
        cardDataStr = string.Empty;
        cardCount = 0;

    }

    public List<Transform> cards
    {
        get;
        set;
    }
    public string name
    {
        get;
        set;
    }
    public string email
    {
        get;
        set;
    }
    public string cardDataStr
    {
        get;
        set;
    }
    public float money
    {
        get;
        set;
    }
    public float level
    {
        get;
        set;
    }
    public float timer
    {
        get;
        set;
    }
    public float timerStart
    {
        get;
        set;
    }
    public bool myTurn
    {
        get;
        set;
    }
    public User user
    {
        get;
        set;
    }
    public int cardTerbagi
    {
        get;
        set;
    }
    public int cardCount
    {
        get;
        set;
    }
    public int seatIdx
    {
        get;
        set;
    }
    public games.Seat seat
    {
        get;
        set;
    }
    public int seatNumber
    {
        get;
        set;
    }
    public string fbPicUrl
    {
        get;
        set;
    }
    public Sprite picSprite
    {
        get;
        set;
    }

	//load player image url from google or facebook
	public IEnumerator loadImageUrl()
    {
        Util.getInst().Log("loadImageUrl: player load image url , loading start: " + Time.time);
		// A user with an isGoogle variable gets the URL at once, with no download. Any other user
		// is looked up on the Graph API with user.Name in the path.
		if (user != null && user.ContainsVariable("isGoogle"))
		{
            fbPicUrl = user.GetVariable("isGoogle").GetSFSObjectValue().GetUtfString("googlePic");
            Util.getInst().Log("fbPicUrl: " + fbPicUrl);
        }
        else
        {
            // redirect=false makes the endpoint return JSON holding data.url instead of the image
            // itself.
            string url = Util.inst.urlFacebookGraph + user.Name + "/picture?redirect=false&type=large";
            WWW www = new WWW(url);
            yield return www;
            Util.getInst().Log("loadImageUrl: loading end: " + Time.time);
            Util.getInst().Log("loadImageUrl: Data: " + www.text);
            LitJson.JsonData json = LitJson.JsonMapper.ToObject(www.text);
            Util.getInst().Log("loadImageUrl: url Image: " + json["data"]["url"]);
            fbPicUrl = (string)json["data"]["url"];
        }

        // Set in both branches, which lets shouldLoadImage return true.
        fbPicUrlLoaded = true;
        Util.getInst().Log("loadImageUrl: assert should Load image " + shouldLoadImage());
	}

    public IEnumerator loadPicture()
    {
        // Set before the download, so shouldLoadImage returns false while it runs.
        fbPicLoading = true;
        Util.getInst().Log("loadPicture: player load image, loading: " + Time.time);
        Util.getInst().Log("loadPicture: player name: " + name);
        Util.getInst().Log("loadPicture: fbPicUrl: " + fbPicUrl);
        
        WWW www = new WWW(fbPicUrl);
        yield return www;
        Util.getInst().Log("loadPicture: loaded: " + Time.time);
        // Each texture read makes a new texture, so it is read once.
        Texture2D texture = www.texture;
        Util.getInst().Log("loadPicture: www texture: " + texture + "/w-h : " + texture.width + "-" + texture.height);
        // The sprite covers the whole texture, with its pivot at the bottom-left corner (0,0).
        picSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        fbPicLoaded = true;
    }

    /// <summary>
    /// Removes entries from the front one at a time until the list is empty. The Transforms
    /// themselves are not destroyed.
    /// </summary>
    internal void cardClear()
    {
        while (cards.Count > 0)
        {
            cards.RemoveAt(0);
        }
    }

    /// <summary>
    /// Once the URL is known and fbPicLoading is false, this sets fbPicLoading and calls
    /// loadPicture, so later calls skip the branch.
    /// </summary>
    public void update()
    {
        if (fbPicUrlLoaded == true)
        {

            if (fbPicLoading == false)
            {
                fbPicLoading = true;
                loadPicture();
            }
        }
    }

    public IEnumerator changeAvatarNPC()
    {
        string urlPic = string.Empty;
        // Without an npc variable nothing loads, and the picture flags stay as they were.
        if (user.ContainsVariable("npc"))
        {
            urlPic = user.GetVariable("npc").GetSFSObjectValue().GetUtfString("npc_pic");
            WWW www = new WWW(Util.inst.urlNPCImage + string.Empty + urlPic);
            yield return www;
            Util.getInst().Log("www texture" + www.text);
            Texture2D texture = www.texture;
            picSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            // Setting fbPicLoaded makes shouldLoadImage return false afterward.
            fbPicLoaded = true;
        }
    }
}
