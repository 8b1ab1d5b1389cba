/*
 * Switches the profile popup between its profile, inventory, achievement and history tabs. Each
 * Open method shows one tab, hides the other three, and records the index 0 to 3 in
 * Profile_Menu_selected. Escape closes the popup, sets Game_State from Screen_State, and hides and
 * destroys the banner ad.
 */
using UnityEngine;

public class Profile : MonoBehaviour {

    public Transform Profile_Tab;
    public Transform Inventory_Tab;
    public Transform Achievement_Tab;
    public Transform History_Tab;
    public Sprite disableButton;

    public int Profile_Menu_selected = 0;



    void Start ()
    {
	
	}
	
	void Update ()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            this.gameObject.SetActive(false);
            Profile_Tab.gameObject.SetActive(false);
            if (Main.getInst().Screen_State == 2)
            {
                Main.getInst().Game_State = 3;
            }
            else
            {
                Main.getInst().Game_State = 2;

            }
			// The banner is destroyed as well as hidden, so no banner object remains after the
			// popup closes.
			Main.getInst().adsHandler.HideBanner();
			Main.getInst().adsHandler.DestroyBanner();
        }
	}

    public void Open_Profile()
    {
        Profile_Tab.gameObject.SetActive(true);
        Inventory_Tab.gameObject.SetActive(false);
        Achievement_Tab.gameObject.SetActive(false);
        History_Tab.gameObject.SetActive(false);
        Profile_Menu_selected = 0;

        
    }

    public void Open_Inventory()
    {
        // Only this tab also activates the popup itself, so the profile can open straight on the
        // inventory. The other Open methods leave the popup's active state unchanged.
        this.gameObject.SetActive(true);
        Profile_Tab.gameObject.SetActive(false);
        Inventory_Tab.gameObject.SetActive(true);
        Achievement_Tab.gameObject.SetActive(false);
        History_Tab.gameObject.SetActive(false);
        Profile_Menu_selected = 1;

		// Assigned before set_InventPage is called, so the page is set up with the current local
		// player.
		Inventory_Tab.GetComponent<Invent_Tab>().Invent_Player =  Main.getInst().player;
		Inventory_Tab.GetComponent<Invent_Tab>().set_InventPage();
    }

    public void Open_Achievement()
    {
        Profile_Tab.gameObject.SetActive(false);
        Inventory_Tab.gameObject.SetActive(false);
        Achievement_Tab.gameObject.SetActive(true);
        History_Tab.gameObject.SetActive(false);
        Profile_Menu_selected = 2;
    }

    public void Open_History()
    {

        Profile_Tab.gameObject.SetActive(false);
        Inventory_Tab.gameObject.SetActive(false);
        Achievement_Tab.gameObject.SetActive(false);
        History_Tab.gameObject.SetActive(true);
        Profile_Menu_selected = 3;
    }

    /// <summary>
    /// Only records the index; no tab visibility changes.
    /// </summary>
    public void set_ProfileTab(int value)
    {
        Profile_Menu_selected = value;
    }

    public void close_profile()
    {
        this.gameObject.SetActive(false);
    }
}
