using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// The player's saved choices, kept as SettingsGoGaple.xml in the persistent data folder.
// A new one holds the first settings, those Loading_screen.loadSettings writes: music and sound on.
public class Settings {
	public bool isMusicOn = true;
	public bool isSFXOn = true;
	public bool isRemember;
	public bool isRemember2;
	public bool isRateGame;
	public string login = string.Empty;
	public string login2 = string.Empty;
	public int numLogin;

	static string path() {
		return Path.Combine(Application.persistentDataPath, "SettingsGoGaple.xml");
	}

	public void Save() {
		Directory.CreateDirectory(Application.persistentDataPath);
		using (StreamWriter w = new StreamWriter(path())) {
			new XmlSerializer(typeof(Settings)).Serialize(w, this);
		}
	}

	// null when nothing has been saved yet
	public static Settings Load() {
		if (!File.Exists(path())) return null;
		using (StreamReader r = new StreamReader(path())) {
			return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(r);
		}
	}
}
