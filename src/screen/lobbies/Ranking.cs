/*
 * Runs the leaderboard panel with two top tabs. Global has World and Friend sub-tabs; Tournament
 * has Current, Last and Hall of Fame. Each sub-tab method highlights its button, shows the loading
 * overlay, sets `state`, clears the list, then posts a form signed with an MD5 of "gaple", the
 * SmartFox user name and a salt, and starts a coroutine on the reply. `ProcessRequest` reads
 * `state` to choose which JSON fields to show, so `state` must be set before the request starts.
 * `ProcessLast` fills the three podium slots instead of the list. A request error resets `state`
 * to NONE so the same tab can be fetched again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook;
using LitJson;
using SimpleJSON;

namespace screen.lobbies {
  public class parseJSON {
    public string data;
    public string code;
    public ArrayList tops;
  }

  public class Ranking : MonoBehaviour {
    public Button btnGlobal;
    public Button btnFriend;
    public Button btnClose;

    public Button btnTournament;
    public Button btnWorld;
    public Button btnCurrent;
    public Button btnLastTourney;
    public Button btnHOF;
    public  RectTransform rankingTrans;
    public RectTransform rank_item_prefabs;
    public RectTransform scroll_view_content;

    public RectTransform last_MC;

    public RectTransform loadingTrans;

    public Image rank1_photo;
    public Image rank2_photo;
    public Image rank3_photo;
    public Text rank1_name;
    public Text rank2_name;
    public Text rank3_name;
    public Text lasttotal;

    public Sprite ON_button;
    public Sprite ON_small;

    /// <summary>
    /// The states run from 0 to 5. Each init method returns early when its state is already
    /// current, which avoids refetching the visible tab.
    /// </summary>
    private static int STATE_RANKING_NONE = 0;
    private static int STATE_RANKING_GLOBAL = STATE_RANKING_NONE +1;
    private static int STATE_RANKING_FRIEND = STATE_RANKING_GLOBAL +1;
    private static int STATE_RANKING_CURRENT = STATE_RANKING_FRIEND +1;
    private static int STATE_RANKING_LAST = STATE_RANKING_CURRENT +1;
    private static int STATE_RANKING_HOF = STATE_RANKING_LAST +1;
    private int state;

    public Transform MyRank;
    public Transform MyImage;
    public Text Myrank_txt;
    public Text MyWin_txt;
    
    // Use this for initialization
    void Start () {
      state = STATE_RANKING_NONE;

      // The Friend tab is disabled only for a "google" login with isRemember2 false.
      if (Main.getInst().settings.login == "google" && Main.getInst().settings.isRemember2 == false)
        btnFriend.interactable = false;
      else
        btnFriend.interactable = true;
    }
    
    void Awake() {
    }
    
    void Update() {
      if (Input.GetKeyDown(KeyCode.Escape)) {
        // Escape is ignored unless the ranking screen is the active game state and no request is
        // loading; otherwise it does the same as close.
        if (Main.getInst().Game_State != config.GAME_STATE.STATE_RANK)
          return;

        if (loadingTrans.gameObject.activeSelf)
          return;
        
        rankingTrans.gameObject.SetActive(false);
        Main.getInst().adsHandler.HideBanner();
        Main.getInst().adsHandler.DestroyBanner();
        
        if (Main.getInst().Screen_State == config.GAME_STATE.SCREEN_INGAME)
          Main.getInst().Game_State = config.GAME_STATE.STATE_INGAME;
        else 
          Main.getInst().Game_State = config.GAME_STATE.STATE_LOBBY;
      }
    }

    public void close() {
      rankingTrans.gameObject.SetActive(false); 
      Main.getInst().adsHandler.HideBanner();
      Main.getInst().adsHandler.DestroyBanner();
      
      // The game state goes back to in-game or lobby depending on which screen opened the panel.
      if (Main.getInst().Screen_State == config.GAME_STATE.SCREEN_INGAME)
        Main.getInst().Game_State = config.GAME_STATE.STATE_INGAME;
      else 
        Main.getInst().Game_State = config.GAME_STATE.STATE_LOBBY;
    }

    public void init() {
      initPublic();
    }

    public void reset() {
        // The podium object stays only while the Last Tourney tab is current. Callers set state
        // before calling reset, so switching into that tab does not hide it.
        if (state != STATE_RANKING_LAST)
            last_MC.gameObject.SetActive(false);
        
        for (int i=scroll_view_content.childCount-1; i>=0; i--) {
            Transform trans = scroll_view_content.GetChild(i);
            trans.gameObject.SetActive(false);
            // Detaching makes childCount drop to 0 at once, so getTransform places new rows
            // starting from index 0 even though Destroy is deferred.
            trans.SetParent(null);
            GameObject.Destroy(trans.gameObject);
        }
    }
    
    public void initPublic() {
        btnGlobal.transform.GetComponent<Image>().overrideSprite = ON_button;
        btnGlobal.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
        btnTournament.transform.GetComponent<Image>().overrideSprite = null;
        btnTournament.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        
        if (Main.getInst().settings.login == "google" && Main.getInst().settings.isRemember2 == false)
            btnFriend.interactable = false;
        else
            btnFriend.interactable = true;
        
        btnWorld.gameObject.SetActive (true);
        btnFriend.gameObject.SetActive (true);
        btnCurrent.gameObject.SetActive (false);
        btnLastTourney.gameObject.SetActive (false);
        btnHOF.gameObject.SetActive (false);
        // If state is already GLOBAL, initGlobal returns at once and the existing list stays.
        initGlobal();
    }
    
    public  void initTournament() {
        btnGlobal.transform.GetComponent<Image>().overrideSprite = null;
        btnGlobal.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        btnTournament.transform.GetComponent<Image>().overrideSprite = ON_button;
        btnTournament.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
        
        btnWorld.gameObject.SetActive (false);
        btnFriend.gameObject.SetActive (false);
        btnCurrent.gameObject.SetActive (true);
        btnLastTourney.gameObject.SetActive (true);
        btnHOF.gameObject.SetActive (true);
        initCurrent();
    }
    
    public void initGlobal() {
      if (state == STATE_RANKING_GLOBAL)
        return;
      
      MyRank.gameObject.SetActive(true);
      setUser();
        
      btnWorld.transform.GetComponent<Image>().overrideSprite = ON_small;
      btnWorld.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
      btnFriend.transform.GetComponent<Image>().overrideSprite = null;
      btnFriend.transform.GetChild(0).GetComponent<Text>().color = Color.white;
    
      loadingTrans.gameObject.SetActive(true);
        
      state = STATE_RANKING_GLOBAL;
      reset(); 
        
      // The signature is the MD5 of "gaple", the SmartFox user name and a salt. It goes in the
      // form next to the same user name sent as fb_id.
      string secretPass = "gaple" + Main.getInst().smartFox.MySelf.Name + "SIGNATURE_SALT_PLACEHOLDER";
      secretPass = Util.inst.Md5Sum(secretPass);

      WWWForm form = new WWWForm();
      form.AddField("username", "gaple");
      form.AddField("fb_id", Main.getInst().smartFox.MySelf.Name);
      form.AddField("type", "Gaple");
      form.AddField("signature", secretPass);
      // The request starts when the WWW is created; ProcessRequest only waits for the reply.
      WWW www = new WWW(Util.inst.urlRankForGlobal, form);
      StartCoroutine(ProcessRequest(www)); 
    }
    
    public void initFriend () {
      if (state == STATE_RANKING_FRIEND)
        return;

      MyRank.gameObject.SetActive(true);
      setUser();
      
      btnWorld.transform.GetComponent<Image>().overrideSprite = null;
      btnWorld.transform.GetChild(0).GetComponent<Text>().color = Color.white;
      btnFriend.transform.GetComponent<Image>().overrideSprite = ON_small;
      btnFriend.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
        
      loadingTrans.gameObject.SetActive(true);
        
      state = STATE_RANKING_FRIEND;
      reset(); 
        
      // The ranking request is deferred until the SDK returns the friend list to onFBFriendList.
      FB.API ("/v2.5/me/friends?fields=picture,name", HttpMethod.GET, onFBFriendList);
    }
    
    public void initCurrent() {
      if (state == STATE_RANKING_CURRENT)
        return;

      MyRank.gameObject.SetActive(true);
      setUser();
        
      btnCurrent.transform.GetComponent<Image>().overrideSprite = ON_small;
      btnCurrent.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
      btnLastTourney.transform.GetComponent<Image>().overrideSprite = null;
      btnLastTourney.transform.GetChild(0).GetComponent<Text>().color = Color.white;
      btnHOF.transform.GetComponent<Image>().overrideSprite = null;
      btnHOF.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        
      loadingTrans.gameObject.SetActive(true);
        
      state = STATE_RANKING_CURRENT;
      reset(); 
        
      string secretPass = "gaple" + Main.getInst().smartFox.MySelf.Name + "SIGNATURE_SALT_PLACEHOLDER";
      secretPass = Util.inst.Md5Sum(secretPass);

      WWWForm form = new WWWForm();
      form.AddField("username", "gaple");
      form.AddField("fb_id", Main.getInst().smartFox.MySelf.Name);
      // The tournament id is sent only while a tournament is active; otherwise -1 is sent.
      form.AddField("id_tournament", (TournamentData.active == true) ? TournamentData.id : -1);
      form.AddField("signature", secretPass);
      WWW www = new WWW(Util.inst.urlRankForCurrent, form);
      StartCoroutine(ProcessRequest(www)); 
    }

    public void initLastTourney() {
      if (state == STATE_RANKING_LAST)
        return;

      // Last Tourney and Hall of Fame hide the player's own rank panel.
      MyRank.gameObject.SetActive(false);
      btnCurrent.transform.GetComponent<Image>().overrideSprite = null;
      btnCurrent.transform.GetChild(0).GetComponent<Text>().color = Color.white;
      btnLastTourney.transform.GetComponent<Image>().overrideSprite = ON_small;
      btnLastTourney.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
      btnHOF.transform.GetComponent<Image>().overrideSprite = null;
      btnHOF.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        
      loadingTrans.gameObject.SetActive(true);
        
      state = STATE_RANKING_LAST;
      reset(); 
        
      // The podium is shown only after reset, which would hide it under any other state.
      last_MC.gameObject.SetActive(true);

      string secretPass = "gaple" + Main.getInst().smartFox.MySelf.Name + "SIGNATURE_SALT_PLACEHOLDER";
      secretPass = Util.inst.Md5Sum(secretPass);

      WWWForm form = new WWWForm();
      form.AddField("username", "gaple");
      form.AddField("fb_id", Main.getInst().smartFox.MySelf.Name);
      form.AddField("signature", secretPass);
      WWW www = new WWW(Util.inst.urlRankForLast, form);
      // This reply is parsed by ProcessLast into the three podium slots rather than list rows.
      StartCoroutine(ProcessLast(www));
    }

    public void initHallOfFame() {
      if (state == STATE_RANKING_HOF)
        return;

      MyRank.gameObject.SetActive(false);
      btnCurrent.transform.GetComponent<Image>().overrideSprite = null;
      btnCurrent.transform.GetChild(0).GetComponent<Text>().color = Color.white;
      btnLastTourney.transform.GetComponent<Image>().overrideSprite = null;
      btnLastTourney.transform.GetChild(0).GetComponent<Text>().color = Color.white;
      btnHOF.transform.GetComponent<Image>().overrideSprite = ON_small;
      btnHOF.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
        
      loadingTrans.gameObject.SetActive(true);
        
      state = STATE_RANKING_HOF;
      reset(); 
        
      string secretPass = "gaple" + Main.getInst().smartFox.MySelf.Name + "SIGNATURE_SALT_PLACEHOLDER";
      secretPass = Util.inst.Md5Sum(secretPass);

      WWWForm form = new WWWForm();
      form.AddField("username", "gaple");
      form.AddField("fb_id", Main.getInst().smartFox.MySelf.Name);
      form.AddField("signature", secretPass);
      WWW www = new WWW(Util.inst.urlRankForHOF, form);
      StartCoroutine(ProcessRequest(www));
    }

    public void onFBFriendList (FBResult result) {
      // On an SDK error the overlay is hidden and state goes to NONE, so tapping Friend again
      // retries.
      if (!string.IsNullOrEmpty(result.Error)) {
        loadingTrans.gameObject.SetActive(false);
        state = STATE_RANKING_NONE;
        return;
      }
      JsonData objFriend = JsonMapper.ToObject (result.Text);
      JSONArray friendsList = new JSONArray();
      for (int i=0; i<objFriend["data"].Count; i++)
        friendsList.Add((string)objFriend["data"][i]["id"]);
      
      string secretPass = "gaple" + Main.getInst().smartFox.MySelf.Name + "SIGNATURE_SALT_PLACEHOLDER";
      secretPass = Util.inst.Md5Sum(secretPass);

      WWWForm form = new WWWForm();
      form.AddField("username", "gaple");
      form.AddField("fb_id", Main.getInst().smartFox.MySelf.Name);
      form.AddField("type", "Gaple");
      form.AddField("signature", secretPass);
      form.AddField("friends_fb_id", friendsList.ToString());
      WWW www = new WWW(Util.inst.urlRankForFriend, form);
      StartCoroutine(ProcessRequest(www));
    }

    public IEnumerator ProcessRequest (WWW  www) { 
      yield return www; 
      // The overlay is hidden before the error check, so it also disappears when the request
      // fails.
      loadingTrans.gameObject.SetActive(false);
      if (!string.IsNullOrEmpty(www.error)) {
        state = STATE_RANKING_NONE;
        yield break;
      }

      string poin = string.Empty;
      string name = string.Empty;
      string nameID = string.Empty;

      JsonData jsonvale = JsonMapper.ToObject(www.text);

      Util.getInst().Log(www.text);
        
      int maxArray;
        
      // A friend reply lists its rows under "ranking"; every other reply uses "top".
      if (state == STATE_RANKING_FRIEND) {
        maxArray = jsonvale["ranking"].Count;
      }
      else {
        maxArray = jsonvale["top"].Count;
      }
        
      for (int i=0; i<maxArray; i++) {
        // The displayed rank is 1-based: row i=0 shows 1.
        int id = i+1;

        if (state == STATE_RANKING_GLOBAL) {
          poin = (string)jsonvale["top"][i]["num_win_Gaple"];
          name = (string)jsonvale["top"][i]["fb_user_id"];
          nameID = (string)jsonvale["top"][i]["name"];

          string myRank = string.Empty;
          // In a global reply, "ranking" holds the player's own rank as a single string. It is
          // read again on each row but the value is the same.
          myRank = (string)jsonvale["ranking"];
          Myrank_txt.text = "Rank : " + myRank;
        }
        else if (state == STATE_RANKING_FRIEND) {
          poin = (string)jsonvale["ranking"][i]["num_win_Gaple"];
          name = (string)jsonvale["ranking"][i]["fb_user_id"];
          nameID = string.Empty;

          string playerID = string.Empty + Main.getInst().player.user.Name;
          // A friend rank is the player's position in the returned list; found at index 3, it
          // shows "Rank : 4". If the player is absent, the previous text remains.
          if (name == playerID) {
              int rank = i + 1;
              Myrank_txt.text = "Rank : " + rank.ToString();
          }
        }
        else if (state == STATE_RANKING_CURRENT) {
          poin = (string)jsonvale["top"][i]["poin"];
          name = (string)jsonvale["top"][i]["user_id"];
          nameID = (string)jsonvale["top"][i]["name"];
          Myrank_txt.text = string.Empty;
        }
        else if (state == STATE_RANKING_HOF) {
          int win = int.Parse((string)jsonvale["top"][i]["win"]);
          // A Hall of Fame row shows the win count in place of a rank when it is above 1,
          // otherwise -1: a "win" of "3" gives 3, and "1" gives -1. A "win" that is not integer
          // text makes int.Parse throw, which ends the coroutine.
          id = (win > 1) ? win : -1;
          poin = string.Empty;
          name = (string)jsonvale["top"][i]["user_id"];
          nameID = (string)jsonvale["top"][i]["name"];
        }
        
        Transform transChild = getTransform();
        RankItem script = transChild.GetComponent<RankItem> ();
        script.updateItemRank (id, poin, name, state, nameID);
      } 
      
      // Rows are 73 units tall, so 10 rows give a height of 730.
      scroll_view_content.sizeDelta = new Vector2 (1223f, scroll_view_content.childCount*73);
    }

    public IEnumerator ProcessLast (WWW  www) { 
      yield return www; 
      loadingTrans.gameObject.SetActive(false);
      if (!string.IsNullOrEmpty(www.error)) {
        state = STATE_RANKING_NONE;
        yield break;
      }

      string name1 = string.Empty;
      string name2 = string.Empty;
      string name3 = string.Empty;
      string winner1 = string.Empty;
      string winner2 = string.Empty;
      string winner3 = string.Empty;
      string total = string.Empty;
      
      JsonData jsonvale = JsonMapper.ToObject(www.text);
        
      // The winner fields hold the ids used for the name and picture lookups.
      winner1 = (string)jsonvale["winner1"];
      winner2 = (string)jsonvale["winner2"];
      winner3 = (string)jsonvale["winner3"];

      // With a "google" login and isRemember2 false, names come straight from the reply; otherwise
      // each name is fetched from the graph URL using the stored access token.
      if (Main.getInst().settings.login == "google" && Main.getInst().settings.isRemember2 == false) {
          name1 = (string)jsonvale["nameWinner1"];
          name2 = (string)jsonvale["nameWinner2"];
          name3 = (string)jsonvale["nameWinner3"];
          rank1_name.text = name1;
          rank2_name.text = name2;
          rank3_name.text = name3;
      }
      else {
          StartCoroutine(loadNameUrl(winner1, 1));
          StartCoroutine(loadNameUrl(winner2, 2));
          StartCoroutine(loadNameUrl(winner3, 3));
      }
      
      total = (string)jsonvale["last"];
      
      // Photos are fetched by id for all three winners, whichever way the names were obtained.
      StartCoroutine(loadImageUrl(winner1, 1));
      StartCoroutine(loadImageUrl(winner2, 2));
      StartCoroutine(loadImageUrl(winner3, 3));
        
      lasttotal.text = "TOURNAMENT  " + total;
    }
    
    public IEnumerator loadImageUrl (string name, int id) {
      // redirect=false makes the reply JSON that holds the image address under data.url;
      // loadPicture then downloads that image.
      WWW www = new WWW(Util.inst.urlFacebookGraph + name + "/picture?redirect=false&" + "type=large");
      yield return www;
      
      JsonData obj = JsonMapper.ToObject (www.text);
      string fbPicUrl = (string)obj["data"]["url"];

      StartCoroutine (loadPicture (fbPicUrl, id));
    }

    public IEnumerator loadNameUrl (string name, int id) {
      WWW www = new WWW(Util.inst.urlFacebookGraph + name + "/?access_token=" + Main.getInst().fbAccessToken);
      yield return www;
      
      JsonData obj = JsonMapper.ToObject (www.text);
      string fbName = (string)obj["name"];
          // The id chooses the podium slot; an id outside 1 to 3 changes nothing.
          if (id == 1)
              rank1_name.text = fbName;
          else if (id == 2)
              rank2_name.text = fbName;
          else if (id == 3)
              rank3_name.text = fbName;
    }
    
    public IEnumerator loadPicture (string fbPicUrl, int id) {
      WWW www = new WWW (fbPicUrl);
      yield return www;

      Texture2D texture = www.texture;
      // The sprite covers the whole texture, with its pivot at the bottom-left corner.
      if (id == 1)
        rank1_photo.sprite = Sprite.Create (texture, new Rect (0,0, texture.width, texture.height),new Vector2(0, 0));
      else if (id == 2)
        rank2_photo.sprite = Sprite.Create (texture, new Rect (0,0, texture.width, texture.height),new Vector2(0, 0));
      else if (id == 3)
        rank3_photo.sprite = Sprite.Create (texture, new Rect (0,0, texture.width, texture.height),new Vector2(0, 0));
    } 

    private Transform getTransform () {
      Transform trans;
      int ct=0;
      int ctChild = 0;

      ctChild = scroll_view_content.childCount;
      // The first inactive child is reused if one exists. After reset the list is empty, so each
      // row is normally a new instance.
      for (int i=0; i<scroll_view_content.childCount; i++) {
        trans = scroll_view_content.GetChild(i);
        if (!(trans.gameObject.activeSelf)) {
          trans.gameObject.SetActive(true);
          return trans;
        }
      }
      
      trans = Instantiate (rank_item_prefabs);
      trans.gameObject.SetActive(true);
      // A new row goes below the existing ones: with 0 children it sits at y -35, with 1 at -108.
      trans.transform.localPosition = new Vector3(0, -73 * ctChild - 35, 0);
      trans.SetParent(scroll_view_content, false);
      return trans;
    }

    private void setUser () {
        Sfs2X.Entities.User user = Main.getInst().player.user;
        // Win count and picture are updated only when the user exists and has a "gapleStat"
        // variable; otherwise the previous values stay shown.
        if( user != null && user.ContainsVariable( "gapleStat" )){
            Sfs2X.Entities.Data.ISFSObject stat = user.GetVariable("gapleStat").GetSFSObjectValue();
            int win = stat.GetInt("win");
            MyWin_txt.text = "" + win; 
            MyImage.GetComponent<Image>().sprite = Main.getInst().player.picSprite;
        }
    }

  }
}
