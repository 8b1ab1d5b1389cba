/*
 * Opens the Facebook app-request dialog so the player can invite friends, and shows panel while
 * the dialog is open. The request is built from the selector fields: the filter type chosen by
 * FriendFilterSelection, any filter groups, and a comma-separated exclude list. Callback records
 * the outcome in lastResponse and lastResponseTexture, hides panel and logs the response.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Facebook;
using LitJson;
using Sfs2X;
using Sfs2X.Util;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Entities.Match;
using Sfs2X.Entities.Invitation;

namespace screen.invites
{
	public class InviteFbFriend : MonoBehaviour
	{
		
		// This is to be defined/inited by Callback
		protected Texture2D lastResponseTexture;		
		protected string lastResponse = string.Empty;
		
		/// <summary>
		/// Index into FriendFilterTypes. 2 limits the dialog to friends who do not use the app, and
		/// 0 adds no type filter.
		/// </summary>
		private int FriendFilterSelection = 2;
		private string[] FriendFilterTypes = new string[] {
			"None (default)",
			"app_users",
			"app_non_users"
		};
		/// <summary>
		/// Number of filter groups read from FriendFilterGroupNames and FriendFilterGroupIDs; both
		/// lists need at least this many entries.
		/// </summary>
		private int NumFriendFilterGroups = 0;
		private List<string> FriendFilterGroupNames = new List<string> ();
		private List<string> FriendFilterGroupIDs = new List<string> ();
		
		public string FriendSelectorTitle = string.Empty;
		public string FriendSelectorMessage = "Derp";
		public string FriendSelectorData = "{}";
		public string FriendSelectorExcludeIds = string.Empty;
		public string FriendSelectorMax = string.Empty;

		#region Friend Selector/App Request Implementation

		public void CallAppRequestAsFriendSelector()
		{
			Util.getInst().Log("CallAppRequestAsFriendSelector");
			panel.gameObject.SetActive(true);
			// An empty string sends no exclude list, while "a,b" becomes two IDs.
			string[] excludeIds = (this.FriendSelectorExcludeIds == string.Empty) ? null : this.FriendSelectorExcludeIds.Split(',');

			List<object> filters = new List<object>();
			
			if (this.FriendFilterSelection > 0) {
				filters.Add(this.FriendFilterTypes[this.FriendFilterSelection]);
			}
			
			// Each group's IDs are stored as one comma-separated string and split into a list
			// here.
			if (this.NumFriendFilterGroups > 0) {
				for (int i = 0; i < this.NumFriendFilterGroups; i++) {
					filters.Add(new FBAppRequestsFilterGroup(
						FriendFilterGroupNames[i], FriendFilterGroupIDs[i].Split(',').ToList())
						);
				}
			}
			
			FB.AppRequest(
				message: this.FriendSelectorMessage,
				filters: filters.Count > 0 ? filters : null,
				excludeIDs: excludeIds,
				maxRecipients: 100,
				data: this.FriendSelectorData,
				title: this.FriendSelectorTitle,
				callback: this.Callback);
		}

		/// <summary>
		/// Builds and sends the same request as CallAppRequestAsFriendSelector.
		/// </summary>
		public void CallAppRequestAsFriendSelector2()
		{
            Util.getInst().Log("CallAppRequestAsFriendSelector2");
            panel.gameObject.SetActive(true);
			string[] excludeIds = (this.FriendSelectorExcludeIds == string.Empty) ? null : this.FriendSelectorExcludeIds.Split(',');
			
			List<object> filters = new List<object>();
			
			if (this.FriendFilterSelection > 0) {
				filters.Add(this.FriendFilterTypes[this.FriendFilterSelection]);
			}
			
			if (this.NumFriendFilterGroups > 0) {
				for (int i = 0; i < this.NumFriendFilterGroups; i++) {
					filters.Add(new FBAppRequestsFilterGroup(
						FriendFilterGroupNames[i], FriendFilterGroupIDs[i].Split(',').ToList())
						);
				}
			}

            FB.AppRequest(
				message: this.FriendSelectorMessage,
				filters: filters.Count > 0 ? filters : null,
				excludeIDs: excludeIds,
				maxRecipients: 100,
				data: this.FriendSelectorData,
				title: this.FriendSelectorTitle,
				callback: this.Callback);
		}
		#endregion
		public RectTransform panel;
		/// <summary>
		/// Checks the result for an error, then text, then a texture, and the first one present
		/// decides the message. panel is hidden for every outcome.
		/// </summary>
		protected void Callback(FBResult result)
		{
			
			lastResponseTexture = null;
			// Some platforms return the empty string instead of null.
			if (!String.IsNullOrEmpty(result.Error))
			{
				lastResponse = "Error Response:\n" + result.Error;
			}
			else if (!String.IsNullOrEmpty(result.Text))
			{
				lastResponse = "Success Response:\n" + result.Text;
			}
			else if (result.Texture != null)
			{
				lastResponseTexture = result.Texture;
				lastResponse = "Success Response: texture\n";
			}
			else
			{
				lastResponse = "Empty Response\n";
			}

			panel.gameObject.SetActive(false);

            Util.getInst().Log("fb invite friends response " + lastResponse);
		}

	}
}
