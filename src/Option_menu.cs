/*
 * Drives the options popup. Toggling music or sound effects updates the shared Main flag, the
 * button sprite and the saved settings. The popup also opens help with a newly requested banner
 * and handles logout. Escape closes it and restores the game state from the current screen. Logout
 * clears the remembered login, signs out the matching platform, sends a SmartFox logout, and
 * reloads the Loading scene when the logout event arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class Option_menu : MonoBehaviour {
    public Transform Help_Page;
    
    public Sprite Music_Change;
    public Sprite SFX_Change;
    public Button button_music;
    public Button button_sfx;

    private screen.Dialog dialog;
    public Transform dialogTrans;

    private Sound_Engine Audio_Engine;

    void Start()
    {
        // The scene must hold an object tagged Audio_Source that carries a Sound_Engine.
        dialog = dialogTrans.GetComponent<screen.Dialog>();

        Audio_Engine = GameObject.FindWithTag("Audio_Source").GetComponent<Sound_Engine>();

        // The sprite override marks the off state, and null restores the button's normal image.
        if (!Main.getInst().Music_on)
        {
            button_music.GetComponent<Button>().image.overrideSprite = Music_Change;
        }

        if (!Main.getInst().SFX_on)
        {
            button_sfx.GetComponent<Button>().image.overrideSprite = SFX_Change;
        }
        

    }

    // Update is called once per frame
    void Update ()
    {
        // Deactivating the object stops further Update calls, so holding Escape applies this only
        // once.
        if (Input.GetKey(KeyCode.Escape))
        {
            this.gameObject.SetActive(false);

            if (Main.getInst().Screen_State == config.GAME_STATE.SCREEN_INGAME)
            {
                Main.getInst().Game_State = config.GAME_STATE.STATE_INGAME;
            }
            else
            {
                Main.getInst().Game_State = config.GAME_STATE.STATE_LOBBY;
            }
        }
	}

   

    public void Open_Help_page()
    {
        Help_Page.gameObject.SetActive(true);
        Main.getInst().Game_State = config.GAME_STATE.STATE_HELP;

        // The banner is destroyed and requested again before it is shown, so the help page gets a
        // new banner.
        Main.getInst().adsHandler.HideBanner();
        Main.getInst().adsHandler.DestroyBanner();
        Main.getInst().adsHandler.RequestBanner();
        Main.getInst().adsHandler.ShowBanner();
    }

    public void setMusic()
    {
        if (Main.getInst().Music_on)
        {
            Main.getInst().Music_on = false;
            Util.getInst().Log("set music off");
            button_music.GetComponent<Button>().image.overrideSprite = Music_Change;
            Audio_Engine.BGM_stop();


        }
        else
        {
            Main.getInst().Music_on = true;
            Util.getInst().Log("set music on");
            button_music.GetComponent<Button>().image.overrideSprite = null;
            Audio_Engine.BGM_Play(0);
        }

        // Copied and saved after either branch, so the saved settings always match the flag.
        Main.getInst().settings.isMusicOn = Main.getInst().Music_on;
        Main.getInst().settings.Save();

    }
    public void SetSFX()
    {
        if (Main.getInst().SFX_on) {
            Main.getInst().SFX_on = false;
            Util.getInst().Log("set sfx off");
            button_sfx.GetComponent<Button>().image.overrideSprite = SFX_Change;
        }
        else
        {
            Main.getInst().SFX_on = true;
            Util.getInst().Log("set sfx on");
            button_sfx.GetComponent<Button>().image.overrideSprite = null;
            Audio_Engine.eventPlay("sfx/sfx_click");
        }

        Main.getInst().settings.isSFXOn = Main.getInst().SFX_on;
        Main.getInst().settings.Save();
    }

    public void LogOut_Clicked()
    {
        // LogOut is passed as the dialog's OK delegate, so it runs only when OK is chosen.
        Util.inst.showDialog(5, dialog, "Are you sure you want to LogOut?", new screen.DelOk(this.LogOut), null);

    }

    public void LogOut()
    {

        //remove remember me
        Main.getInst().settings.isRemember = false;
        Main.getInst().settings.Save();


        //indivudually logout platform
        Main.getInst().finishLoading = false;

        if (string.Equals(Main.getInst().settings.login, "facebook"))
        {
           FB.Logout();
        }
        else
        {
            // On the non-Facebook path, a set isRemember2 also logs out Facebook. Social.Active
            // must be a PlayGamesPlatform, or the cast throws.
            if (Main.getInst().settings.isRemember2)
            {
                FB.Logout();
                Main.getInst().settings.isRemember2 = false;
                Main.getInst().settings.Save();
            }
            ((GooglePlayGames.PlayGamesPlatform)UnityEngine.Social.Active).SignOut();
        }

        Main.getInst().settings.isRemember2 = false;
        Main.getInst().settings.Save();

        //push logout into smartfox - global
        Main.getInst().smartFox.Send(new Sfs2X.Requests.LogoutRequest());
        //wait for it
        Main.getInst().smartFox.AddEventListener(Sfs2X.Core.SFSEvent.LOGOUT, sfOnLogout);

    }

    /// <summary>
    /// Replaces the player with a new one before reloading the Loading scene. LogOut already
    /// cleared finishLoading, so loading runs its full flow again.
    /// </summary>
    private void sfOnLogout(Sfs2X.Core.BaseEvent e)
    {
        Main.getInst().player = new Player();
        Application.LoadLevel("Loading");
    }
}
