using UnityEngine;

/// <summary>
/// The player's settings, one static instance for every scene. Each is kept in PlayerPrefs so that
/// it lasts from one start to the next; all are on for a new player.
/// </summary>
public class SettingsManager {

	public static SettingsManager settings = new SettingsManager();

	public bool sound {
		get { return Get("sound"); }
		set { Set("sound", value); }
	}

	public bool vibrate {
		get { return Get("vibrate"); }
		set { Set("vibrate", value); }
	}

	public bool chat {
		get { return Get("chat"); }
		set { Set("chat", value); }
	}

	public bool notification {
		get { return Get("notification"); }
		set { Set("notification", value); }
	}

	bool Get(string key)
	{
		return PlayerPrefs.GetInt(key, 1) == 1;
	}

	void Set(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
