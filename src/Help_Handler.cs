/*
 * Shows a paged help panel. A chooser opens one of six page prefabs into a content holder, and
 * left and right arrows cycle through them with wraparound. Closing hides the panel, restores the
 * game state and removes the banner ad.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
public class Help_Handler : MonoBehaviour{
	
	public Transform help_content;
	public Transform help_choose;
	public Transform help_menu;
	public List<Transform> help_page_prefabs;
	/// <summary>
	/// Index into help_page_prefabs, kept between 0 and 5 by the arrow methods, so at least six
	/// prefabs are needed.
	/// </summary>
	private int help_page = 0;
	// Use this for initialization
	void Start(){}
	
	// Update is called once per frame
	void Update(){}
	
	public void help_close(){
		help_choose.gameObject.SetActive(false);
		help_menu.gameObject.SetActive(false);
		// Goes back to the in-game state when opened from the game screen, and to the lobby state
		// otherwise.
		if(Main.getInst().Screen_State == config.GAME_STATE.SCREEN_INGAME){
			Main.getInst().Game_State = config.GAME_STATE.STATE_INGAME;
		}
		else{
			Main.getInst().Game_State = config.GAME_STATE.STATE_LOBBY;
		}
		Main.getInst().adsHandler.HideBanner();
		Main.getInst().adsHandler.DestroyBanner();
	}
	
	public void help_open_classic(){
		help_choose.gameObject.SetActive(false);
		help_menu.gameObject.SetActive(true);
		help_page = 0;
		setHelp_Page();
	}
	
	public void help_open_tournament(){
		help_choose.gameObject.SetActive(false);
		help_menu.gameObject.SetActive(true);
		// Tournament help starts at page 3 and classic at page 0; both share the same six-page
		// cycle.
		help_page = 3;
		setHelp_Page();
	}
	
	public void help_right(){
		// Steps forward with 5 wrapping to 0, the mirror of help_left.
		if(help_page == 5){
			help_page = 0;
		}
		else{
			help_page++;
		}
		setHelp_Page();
	}
	
	public void help_left(){
		if(help_page == 0){
			help_page = 5;
		}
		else{
			help_page--;
		}
		setHelp_Page();
	}
	
	public void setHelp_Page(){
		while (help_content.childCount > 0){
			Transform c = help_content.GetChild(0);
			// Detaching first matters because Destroy only takes effect at the end of the frame.
			// Without SetParent(null), childCount would not drop and this loop would not end.
			c.SetParent(null); //Becomes Root
			GameObject.Destroy(c.gameObject);
		}
		Transform p = GameObject.Instantiate(help_page_prefabs[help_page]);
		// Passing false keeps the prefab's local layout under the content holder.
		p.SetParent(help_content,false);
	}
}
