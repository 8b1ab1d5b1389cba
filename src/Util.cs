/*
 * One shared instance, inst (also returned by getInst), carries the web addresses, all built from
 * urlWeb when the class initializes. The game server's host and port come from static fields. The
 * other members are stateless helpers that screens call through that instance: logging, dialogs,
 * number text, hashing, Facebook names, card copies and feed posts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Facebook;
using Sfs2X.Entities;
using UnityEngine;
using UnityEngine.UI;
using screen;

// Helpers shared by every screen: log, dialogs, number text, md5, cards, sharing and the web addresses.
public class Util {
	// the web server and the game server come from the settings GAPLE_WEB and GAPLE_SERVER
	public static readonly string urlWeb = (Environment.GetEnvironmentVariable("GAPLE_WEB") ?? "http://127.0.0.1:8080/").TrimEnd('/') + "/";
	static readonly string[] server = (Environment.GetEnvironmentVariable("GAPLE_SERVER") ?? "127.0.0.1:9933").Split(':');
	public static string serverName { get { return server[0]; } }
	public static int serverPort { get { return int.Parse(server[1]); } }

	/// <summary>
	/// Static fields initialize in declaration order, so urlWeb must stay above inst: the url
	/// fields below read it when inst is built.
	/// </summary>
	public static Util inst = new Util();

	public string urlFacebookGraph = urlWeb + "graph/";
	public string urlNPCImage = urlWeb + "images/npc/";
	public string urlShareImage = urlWeb + "images/share/";
	public string urlItemSales = urlWeb + "sales";
	public string urlRankForGlobal = urlWeb + "rank/global";
	public string urlRankForFriend = urlWeb + "rank/friend";
	public string urlRankForCurrent = urlWeb + "rank/current";
	public string urlRankForLast = urlWeb + "rank/last";
	public string urlRankForHOF = urlWeb + "rank/hof";
	public string urlHistory = urlWeb + "history";
	public string urlPaymentMobile = urlWeb + "payment/mobile";
	public string urlVersion = urlWeb + "version";

	public static Util getInst() {
		return inst;
	}

	public void Log(string msg) {
		Debug.Log(msg);
	}

	public void debugStackTrace(string msg, bool withTrace) {
		Log(withTrace ? msg + "\n" + Environment.StackTrace : msg);
	}

	public void showDialog(int kind, Dialog dialog, string msg, DelOk ok, DelCancel cancel = null) {
		dialog.show(kind, msg, ok, cancel);
	}

	// digit groups: 1234567 -> "1,234,567", 2.5 -> "2.5"
	public string textFormaterWithNumber(double value) {
		// Invariant culture keeps commas as group marks on any device, and at most two decimals
		// are kept, so 1234.567 gives "1,234.57".
		return value.ToString("#,0.##", CultureInfo.InvariantCulture);
	}

	public string Md5Sum(string text) {
		// Lowercase hex of the MD5 of the UTF-8 bytes, always 32 characters.
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	public string userGetFbName(User user) {
		if (user.ContainsVariable("fb_name")) {
			return user.GetVariable("fb_name").GetStringValue();
		}
		return user.Name;
	}

	public Text getTextFromButton(Button btn) {
		return btn.GetComponentInChildren<Text>();
	}

	// a new card made from the prefab, shaped like the template with this code (null when none has it)
	public Transform cardCodeToCard(string code, List<Transform> cardLists, Transform cardPrefab, Transform parent = null) {
		// The first template whose Card.code matches wins; the copy takes its name, its bitmap and
		// the values of its first two card parts.
		foreach (Transform c in cardLists) {
			Card card = c.GetComponent<Card>();
			if (card.code == code) {
				Transform res = UnityEngine.Object.Instantiate(cardPrefab);
				res.GetComponent<Card>().init(card.name, card.bmpName, card.cardParts[0].value, card.cardParts[1].value, code);
				if (parent != null) res.SetParent(parent, false);
				return res;
			}
		}
		debugStackTrace("card with code " + code + " is not found", true);
		return null;
	}

	// posts on the player's own Facebook wall
	public void share(string title, string text, string imageUrl, string fbUserId) {
		FB.Feed(toId: fbUserId, linkName: title, linkDescription: text, picture: imageUrl);
	}
}
