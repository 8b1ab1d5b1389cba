/*
 * Runs a prize-wheel screen whose spin outcomes come from a SmartFox server. A spin starts in one
 * of two ways: spinWheel uses a remaining bonus, or purchaseOK runs after a paid confirmation.
 * Both send the gactha_spin request and disable the spin button. The response handler stores the
 * winning slot and sets isSpinning, and Update then turns the wheel each frame, starts slowing
 * when the indicator touches the winning paddle, and calls ResultSlot at zero speed. ResultSlot
 * reports the slot back and shows the result page, while setPremium and setFreemium pick the
 * reward table and price through the shared isPremium field.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using screen;

public class Gactha_Page : MonoBehaviour
{

    public Transform first_page;
    public Transform gactha_page;
    public Transform result_page;
    public Transform wheel;
    public Transform indicator;
    public List<Transform> icon_reward;
    public List<Text> text_reward;
    public List<Transform> paddles;
    public Sprite diamond_sprite;
    public Sprite indicator2;
    public Transform result_icon;
        
    public Text result_total;
    public Button spin_btn;
    public Button close_btn;

    public Transform dialogTrans;
    private Dialog dialog;
    
    /// <summary>
    /// Degrees the wheel turns per frame: the spin response sets it to 7, Update can lower it to 6,
    /// and once slowing starts it drops by 0.01 each frame.
    /// </summary>
    private float speed;
    
    /// <summary>
    /// Winning slot index from the server, used both as a paddle index and as a pair index into the
    /// reward tables; -1 until the first spin response arrives.
    /// </summary>
    private int result = -1;
    private string lastPaddle;
    private bool startSlowing;
    /// <summary>
    /// Counts full-speed frames. It is reset to 0 by set_Slot_Var and when slowing begins, and a
    /// spin can only start slowing after this passes 140.
    /// </summary>
    private int spin_timer;
    private bool isPremium;
    /// <summary>
    /// Set by setFreemium; Close_result reads it to close the whole screen once bonus spins run
    /// out.
    /// </summary>
    private bool isFree;
    private bool isSpinning;
    private Sound_Engine Audio_Engine;

    // Use this for initialization
    void Start ()
    {
        this.dialog = this.dialogTrans.GetComponent<Dialog>();
        // Receives every extension response on the shared client, and the handler filters by
        // command name; remove detaches this same delegate.
        Main.getInst().smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, sfOnExtensionResponseSlot);
        this.Audio_Engine = GameObject.FindWithTag("Audio_Source").GetComponent<Sound_Engine>();
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (isSpinning)
        {
            if (!startSlowing)
            {
                // The first test is spin_timer > 50, so any count above 50 takes this branch and
                // sets speed to 6; below that, the starting speed of 7 stays.
                if (spin_timer > 50)
                {
                    speed = 6f;
                }
                else if (spin_timer > 55)
                {
                    speed = 5f;
                }
                else if (spin_timer > 60)
                {
                    speed = 4f;
                }
                else if (spin_timer > 65)
                {
                    speed = 3f;
                }
                else if (spin_timer > 70)
                {
                    speed = 3f;
                }
                else if (spin_timer > 75)
                {
                    speed = 3f;
                }
                else if (spin_timer > 70)
                {
                    speed = 2.9f;
                }
                else if (spin_timer > 80)
                {
                    speed = 2.85f;
                }
                else if (spin_timer > 90)
                {
                    speed = 2.8f;
                }
                else if (spin_timer > 100)
                {
                    speed = 2.79f;
                }
                else if (spin_timer > 110)
                {
                    speed = 2.78f;
                }
                else if (spin_timer > 120)
                {
                    speed = 2.77f;
                }
                else if (spin_timer > 130)
                {
                    speed = 2.76f;
                }
                // The timer only advances before slowing starts, and that count is what the
                // 140-frame check below reads.
                spin_timer ++;
            }
            // Turns the wheel by speed degrees about the z axis in the negative direction each
            // frame.
            wheel.Rotate(new Vector3(0f, 0f, -speed));
            
            bool isIndicating = false;
            // Tests all ten paddles against the indicator's polygon collider, so paddles must hold
            // at least ten entries, each with a BoxCollider2D.
            for (int i = 0; i < 10; i++)
            {
                PolygonCollider2D col = indicator.GetComponent<PolygonCollider2D>();
                if(col.IsTouching(paddles[i].GetComponent<BoxCollider2D>()))
                {
                
                    // Slowing starts only when the winning paddle is under the indicator after
                    // more than 140 full-speed frames. From 2.6 at 0.01 per frame, the wheel then
                    // coasts for about 260 frames before stopping.
                    if (i == result && spin_timer > 140 && !startSlowing)
                    {
                        speed = 2.6f;
                        spin_timer = 0;
                        
                        startSlowing = true;
                    }
                    // The click sound is queued once, only while the first SFX source is idle.
                    foreach(AudioSource a in Main.getInst().SFX_event)
                    {
                        if(a.isPlaying)
                            break;
                        this.Audio_Engine.eventPlay("sfx/sfx_click");
                        break;
                    }
                    
                    isIndicating = true;
                }
            }
            // The indicator shows indicator2 while any paddle touches it and falls back to its own
            // sprite otherwise.
            if (isIndicating)
            {
                indicator.GetComponent<Image>().overrideSprite = indicator2;
            }
            else
            {
                indicator.GetComponent<Image>().overrideSprite = null;
            }
            
            if (startSlowing)
            {
                speed -= 0.01f;
            }
                
            // Zero speed ends the spin; ResultSlot clears isSpinning, so this branch runs once per
            // spin.
            if (speed <= 0f)
            {
                startSlowing = false;
                this.ResultSlot(this.result);
            }
        }
    }
    
    public void show_gactha(bool isPremium)
    {
        
    }
    
    public void Gactha_Clicked()
    {
        // Returns the screen to its entry page, hiding the wheel and result pages.
        first_page.gameObject.SetActive(true);
        gactha_page.gameObject.SetActive(false);
        result_page.gameObject.SetActive(false);
    }
    
    public void Gactha_Close(int index)
    {
        // Index 0 closes the entry and wheel pages, and index 1 goes from the wheel back to the
        // entry page; any other value does nothing, and the result page is never touched here.
        if (index == 0)
        {
            first_page.gameObject.SetActive(false);
            gactha_page.gameObject.SetActive(false);
        }
        else if (index == 1)
        {
            first_page.gameObject.SetActive(true);
            gactha_page.gameObject.SetActive(false);
        }
    }
    
    public void remove()
    {
        // Detaches the listener added in Start; until this runs, the handler stays attached to the
        // shared SmartFox client.
        Main.getInst().smartFox.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, sfOnExtensionResponseSlot);
    }
    
    public void set_Slot_Var(ISFSArray arr)
    {
        // Reads a flat array of pairs: entry 2k is slot k's amount and entry 2k+1 is its currency
        // flag, where nonzero shows the diamond sprite and zero keeps the image's own sprite. For
        // example, [500, 0, 10, 1, ...] shows 500 with the default icon on slot 0 and 10 with a
        // diamond on slot 1. The array needs at least twenty entries.
        text_reward[0].text = "" + Util.inst.textFormaterWithNumber(arr.GetInt(0));
        text_reward[1].text = "" + Util.inst.textFormaterWithNumber(arr.GetInt(2));
        text_reward[2].text = "" + Util.inst.textFormaterWithNumber(arr.GetInt(4));
        text_reward[3].text = "" + Util.inst.textFormaterWithNumber(arr.GetInt(6));
        text_reward[4].text = "" + Util.inst.textFormaterWithNumber(arr.GetInt(8));
        text_reward[5].text = "" + Util.inst.textFormaterWithNumber(arr.GetInt(10));
        text_reward[6].text = "" + Util.inst.textFormaterWithNumber(arr.GetInt(12));
        text_reward[7].text = "" + Util.inst.textFormaterWithNumber(arr.GetInt(14));
        text_reward[8].text = "" + Util.inst.textFormaterWithNumber(arr.GetInt(16));
        text_reward[9].text = "" + Util.inst.textFormaterWithNumber(arr.GetInt(18));

        icon_reward[0].GetComponent<Image>().overrideSprite = arr.GetInt(1) == 0 ? null : diamond_sprite;
        icon_reward[1].GetComponent<Image>().overrideSprite = arr.GetInt(3) == 0 ? null : diamond_sprite;
        icon_reward[2].GetComponent<Image>().overrideSprite = arr.GetInt(5) == 0 ? null : diamond_sprite;
        icon_reward[3].GetComponent<Image>().overrideSprite = arr.GetInt(7) == 0 ? null : diamond_sprite;
        icon_reward[4].GetComponent<Image>().overrideSprite = arr.GetInt(9) == 0 ? null : diamond_sprite;
        icon_reward[5].GetComponent<Image>().overrideSprite = arr.GetInt(11) == 0 ? null : diamond_sprite;
        icon_reward[6].GetComponent<Image>().overrideSprite = arr.GetInt(13) == 0 ? null : diamond_sprite;
        icon_reward[7].GetComponent<Image>().overrideSprite = arr.GetInt(15) == 0 ? null : diamond_sprite;
        icon_reward[8].GetComponent<Image>().overrideSprite = arr.GetInt(17) == 0 ? null : diamond_sprite;
        icon_reward[9].GetComponent<Image>().overrideSprite = arr.GetInt(19) == 0 ? null : diamond_sprite;
        this.spin_timer = 0;
    }
    
    public void spinWheel()
    {
        // A coin-mode bonus is spent locally and the request is sent at once with cost -1. Premium
        // spins, and coin spins with no bonus left, go through a dialog whose OK runs purchaseOK.
        // The disabled button stays off until Close_result.
        if (Main.getInst().gacthaBonus > 0 && !isPremium)
        {
            Main.getInst().gacthaBonus--;
            ISFSObject data = new SFSObject();
            data.PutInt("cost", -1);
            data.PutBool("ispremium", isPremium);
            Main.getInst().smartFox.Send(new ExtensionRequest("fenbevan.gactha_spin", data));
            spin_btn.interactable = false;
        }
        else
        {
            // The price shown is gacthaArr_Cost[1] diamonds in premium mode and gacthaCost coins
            // otherwise.
            Util.inst.showDialog(5, dialog, "Spin for " + Util.inst.textFormaterWithNumber(isPremium ? Main.getInst().gacthaArr_Cost[1] : Main.getInst().gacthaCost) + (isPremium ? " diamond " : " coin ") + "?",
                new DelOk(this.purchaseOK) , null);
        }
    }

    public void spin()
    {
        // Only raises the flag that Update animates; speed and result must already be set, as the
        // spin response does before calling this.
        this.isSpinning = true;
    }
    
    private void sfOnExtensionResponseSlot(BaseEvent e)
    {
        ISFSObject resObj = e.Params["params"] as SFSObject;
        string cmd = e.Params["cmd"] as string;
        if (cmd == "fenbevan.gactha_spin")
        {
            // The server decides the winning slot, and the wheel is only animated to land on it.
            this.result = resObj.GetInt("gactha_result");
            bool isPremium = resObj.GetBool("ispremium");
            this.speed = 7f;
            this.spin();
            if(Main.getInst().gacthaBonus <= 0)
            {
                // With no bonus left, the coin price returns to the base value in
                // gacthaArr_Cost[0].
                Main.getInst().gacthaCost = Main.getInst().gacthaArr_Cost[0];
            }
         }
         else if (cmd == "fenbevan.gactha_res")
         {
            int res = resObj.GetInt("gac_res");
         }
    }
    
    private void ResultSlot(int result)
    {
        // Stops the animation, plays the unlock sound, reports the slot with the mode to the
        // server, then shows the won amount on the result page.
        this.isSpinning = false;
        this.Audio_Engine.eventPlay("sfx/sfx_unlock");
        ISFSObject data = new SFSObject();
        data.PutInt("gac_res", result);
        data.PutBool("ispremium", isPremium);
        Main.getInst().smartFox.Send(new ExtensionRequest("fenbevan.gactha_res", data));
        result_page.gameObject.SetActive(true);
        if (isPremium)
        {
            // Premium entries are not read for a flag. Amounts below 100000 are shown as diamonds
            // and larger ones as coins, so 50000 reads as Diamonds with the diamond icon, while
            // 200000 reads as Coins with no icon override.
            int reward = Main.getInst().gacthaArr_Premium.GetInt(result * 2);
            result_total.text = "" + Util.inst.textFormaterWithNumber(reward) + (reward < 100000 ? " Diamonds" : " Coins");
            result_icon.GetComponent<Image>().overrideSprite = reward < 100000 ? diamond_sprite : null;
        }
        else
        {
            // The odd entry is the slot's currency flag, as set_Slot_Var reads it.
            bool diamond = Main.getInst().gacthaArr_Freemium.GetInt(result * 2 + 1) != 0;
            result_total.text = "" + Util.inst.textFormaterWithNumber(Main.getInst().gacthaArr_Freemium.GetInt(result * 2)) + (diamond ? " Diamonds" : " Coins");
            result_icon.GetComponent<Image>().overrideSprite = diamond ? diamond_sprite : null;
        }
    }
    
    public void Close_result()
    {
        // Re-enables spinning and hides the result page in every case.
        spin_btn.interactable = true;
        // A free session with no bonus spins left also closes the entry and wheel pages and clears
        // isFree. This is the way out of the session, because setFreemium hides the close button
        // while bonuses remain.
        if (isFree && Main.getInst().gacthaBonus < 1)
        {
            first_page.gameObject.SetActive(false);
            gactha_page.gameObject.SetActive(false);
            result_page.gameObject.SetActive(false);
            isFree = false;
            return;
        }
        else if (isFree)
        {
            result_page.gameObject.SetActive(false);
            return;
        }
        result_page.gameObject.SetActive(false);
    }
    
    public void setPremium()
    {
        // Opens the wheel in diamond mode with the premium table, puts the diamond sprite on the
        // button's child 2, and writes the unformatted premium price into child 1's text.
        first_page.gameObject.SetActive(false);
        gactha_page.gameObject.SetActive(true);
        isPremium = true;
        set_Slot_Var(Main.getInst().gacthaArr_Premium);
        spin_btn.transform.GetChild(2).GetComponent<Image>().overrideSprite = diamond_sprite;
        spin_btn.transform.GetChild(1).GetComponent<Text>().text = "" + Main.getInst().gacthaArr_Cost[1];
    }
    
    public void setFreemium(bool free)
    {
        // Opens the wheel in coin mode with the freemium table.
        first_page.gameObject.SetActive(false);
        gactha_page.gameObject.SetActive(true);
        isPremium = false;
        set_Slot_Var(Main.getInst().gacthaArr_Freemium);
        isFree = free;
        // With bonuses left, the button reads Free Spin and both its price icon and the close
        // button are hidden. Otherwise the icon shows with its own sprite, child 1 gets the
        // formatted gacthaCost, and the close button returns.
        if(Main.getInst().gacthaBonus > 0)
        {
            spin_btn.transform.GetChild(2).gameObject.SetActive(false);
            spin_btn.transform.GetChild(1).GetComponent<Text>().text = "Free Spin";
            close_btn.gameObject.SetActive(false);
        }
        else
        {
            spin_btn.transform.GetChild(2).gameObject.SetActive(true);
            spin_btn.transform.GetChild(2).GetComponent<Image>().overrideSprite = null;
            spin_btn.transform.GetChild(1).GetComponent<Text>().text = "" + Util.inst.textFormaterWithNumber(Main.getInst().gacthaCost);
            close_btn.gameObject.SetActive(true);
        }        
    }
    
    protected void purchaseOK()
    {
        // Runs on dialog OK. Balances come from the player's stat user variable, with credit read
        // as a long and diamond as an int; if that variable is missing, nothing happens.
        long c = 0;
        int d = 0;
        User user = Main.getInst().player.user as User;
        if (user.ContainsVariable("stat"))
        {
            ISFSObject stat = user.GetVariable("stat").GetSFSObjectValue();
            c = stat.GetLong("credit");
            d = stat.GetInt("diamond");
        }
        else{
            return;
        }


        // Premium mode checks diamonds against gacthaArr_Cost[1]; coin mode checks credit against
        // gacthaArr_Cost[0].
        if ((this.isPremium && d < Main.getInst().gacthaArr_Cost[1]) || (!this.isPremium && c < Main.getInst().gacthaArr_Cost[0]))
        {
            this.Audio_Engine.eventPlay("sfx/sfx_error");
            Util.inst.showDialog(2, dialog, "You don't have enough " + (isPremium ? "diamond" : "coin") + "\nPlease Buy From more from shop", null, null);
        }
        else{

            // With enough funds, the purchase sound plays and the spin request goes out; the
            // server's response is what starts the wheel.
            this.Audio_Engine.eventPlay("sfx/sfx_buy_item");
            ISFSObject data = new SFSObject();
            // A remaining bonus makes a coin spin free, with -1 sent as the cost; a premium spin is always paid.
            data.PutInt("cost", Main.getInst().gacthaBonus > 0 && !isPremium ? -1 : (isPremium ? Main.getInst().gacthaArr_Cost[1] : Main.getInst().gacthaCost));
            data.PutBool("ispremium", isPremium);
            Main.getInst().smartFox.Send(new ExtensionRequest("fenbevan.gactha_spin", data));
            spin_btn.interactable = false;
        }
    }
}
