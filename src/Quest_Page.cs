/*
 * Builds a scrolling list of quest rows from the quest definitions in `Main.questList` and the
 * player's progress in the SmartFox user variable "quest", and turns row clicks into claim
 * requests. `reset` destroys every row and rebuilds the list. `refresh` rewrites the existing rows
 * in place, pairing child i with definition i, so it depends on `reset` having built the rows in
 * definition order. `Update` polls each row's `isClicked` flag every frame and forwards it to
 * `claimClick`.
 */
using UnityEngine;

public class Quest_Page : MonoBehaviour {
  public Transform loadingTrans; 
  public Transform Quest_Content;
  public Transform Quest_ItemPref;

  void Start () {
    reset();
  }

  public void reset () {
    // Each child is detached before Destroy because Destroy only takes effect at the end of the
    // frame; without SetParent(null), childCount would never drop and this loop would not end.
    while (Quest_Content.childCount > 0) {
      Transform t = Quest_Content.GetChild(0);
      t.SetParent(null);
      GameObject.Destroy(t.gameObject);
    }
    int ct = 0;
    Sfs2X.Entities.Data.ISFSArray sfs = new Sfs2X.Entities.Data.SFSArray();
    Sfs2X.Entities.User user = Main.getInst().player.user;
    // Progress entries are looked up by "id_quest" and carry the current count in "ct".
    sfs = user.GetVariable("quest").GetSFSArrayValue();

    for (int i=0; i<Main.getInst().questList.Size(); i++) {
      Transform trans = Instantiate(Quest_ItemPref);
      trans.gameObject.SetActive(true);
      int id = (int)Main.getInst().questList.GetSFSObject(i).GetLong("id");
      string name = Main.getInst().questList.GetSFSObject(i).GetUtfString("name");
      int bonus = (Main.getInst().questList.GetSFSObject(i).GetInt("bonus"));
      // Any bonus_type other than "diamonds" counts as not diamond.
      bool notDiamond = Main.getInst().questList.GetSFSObject(i).GetUtfString("bonus_type") == "diamonds" ? false : true;
      // Progress stays 0 when the player has no entry for this quest, and the first matching entry
      // wins.
      int ctNow = 0;
      for (int j=0; j<sfs.Size(); j++) {
        if (sfs.GetSFSObject(j).GetLong("id_quest") == id) {
          ctNow = (int)sfs.GetSFSObject(j).GetLong("ct");
          break;
        }
      }
      int ctEnd = Main.getInst().questList.GetSFSObject(i).GetInt("amount");
      // A row becomes claimable once progress reaches the target, for example ct 5 of amount 5, or
      // more.
      bool claim = (ctNow >= ctEnd) ? true : false;

      trans.GetComponent<Quest_Item>().update_item(id, name, bonus, notDiamond, ctNow, ctEnd, claim);
      // Rows sit 157 units apart: row 0 at y 0, row 2 at y -314. Passing false to SetParent keeps
      // this local position.
      trans.localPosition = new Vector2(0f, i * -157);
      trans.SetParent(Quest_Content, false);

      ct++;
    }
    // The content height covers every row so the scroll view can reach the last one; three quests
    // give 471.
    Quest_Content.GetComponent<RectTransform>().sizeDelta = new Vector2 (1151f, ct * 157);
  }

  // Update is called once per frame
  void Update () {
    for (int i=0; i<Quest_Content.childCount; i++) {
      Quest_Item script = Quest_Content.GetChild(i).GetComponent<Quest_Item>();
      if (script.isClicked) {
        // The flag is cleared right after sending, so one click produces one claim request.
        claimClick(script.index);
        script.isClicked = false;
      }
    }
  }

  /// <summary>
  /// The list is rebuilt whether the page is being shown or hidden.
  /// </summary>
  public void Show_Quest (bool isShow) {
    gameObject.SetActive(isShow);
    reset();
  }

  public void claimClick (int id) {
    // The loading overlay is switched on here, and nothing in this class switches it off again.
    loadingTrans.gameObject.SetActive(true);
    Sfs2X.Entities.Data.ISFSObject objOut = new Sfs2X.Entities.Data.SFSObject();
    objOut.PutInt("quest", id);
    Main.getInst().smartFox.Send(new Sfs2X.Requests.ExtensionRequest("gogaple.claim_q", objOut));
  } 

  /// <summary>
  /// Only rows that already exist are updated. Quest data is read by child index, so the child
  /// order must still match questList.
  /// </summary>
  public void refresh () {
    Sfs2X.Entities.Data.ISFSArray sfs = new Sfs2X.Entities.Data.SFSArray();
    Sfs2X.Entities.User user = Main.getInst().player.user;
    sfs = user.GetVariable("quest").GetSFSArrayValue();

    for (int i=0; i<Quest_Content.childCount; i++) {
      int id = (int)Main.getInst().questList.GetSFSObject(i).GetLong("id");
      string name = Main.getInst().questList.GetSFSObject(i).GetUtfString("name");
      int bonus = (Main.getInst().questList.GetSFSObject(i).GetInt("bonus"));
      bool notDiamond = Main.getInst().questList.GetSFSObject(i).GetUtfString("bonus_type") == "diamonds" ? false : true;
      int ctNow = 0;
      for (int j=0; j<sfs.Size(); j++) {
        if (sfs.GetSFSObject(j).GetLong("id_quest") == id) {
          ctNow = (int)sfs.GetSFSObject(j).GetLong("ct");
          break;
        }
      }
      int ctEnd = Main.getInst().questList.GetSFSObject(i).GetInt("amount");
      bool claim = (ctNow >= ctEnd) ? true : false;

      Quest_Content.GetChild(i).GetComponent<Quest_Item>().update_item(id, name, bonus, notDiamond, ctNow, ctEnd, claim);
    }
  }
}
