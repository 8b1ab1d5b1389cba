using System;
using System.Collections;
using LitJson;
using UnityEngine;

// Asks the web server for the latest version ({"version":"x.y.z"}) and compares it with the game's.
public class VersionChecker {
	public static string urlMarket = Util.urlWeb + "market";

	private Action newVersion;
	private Action upToDate;

	public VersionChecker(Action newVersion, Action upToDate) {
		this.newVersion = newVersion;
		this.upToDate = upToDate;
	}

	public IEnumerator CheckNewVersion() {
		WWW www = new WWW(Util.inst.urlVersion);
		yield return www;
		// an unreachable web server does not hold the game back: the game server connect reports it
		if (string.IsNullOrEmpty(www.error)
			&& new Version((string)JsonMapper.ToObject(www.text)["version"]) > new Version(screen.Loading_screen.currentVersion)) {
			newVersion();
		} else {
			upToDate();
		}
	}
}
