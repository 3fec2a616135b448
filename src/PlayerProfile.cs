using System.Collections;
using UnityEngine;

/// <summary>
/// The profile of this device, one static instance for every scene, kept in PlayerPrefs.
/// </summary>
public class PlayerProfile {

	public static PlayerProfile pProfile = new PlayerProfile();

	// A new player can place a bet and pay an undo from the start.
	public const int startingGold = 1000;
	public const int startingDiamond = 50;

	public string name;
	public string id;
	public int level;
	public int totalEarnings;
	public int currentGold;
	public int currentDiamond;
	public int totalWon;
	public int totalGames;
	public int twoPlayerGames;
	public int fourPlayerGames;
	public int winRate;

	/// <summary>
	/// Reads the kept profile; false when there is none.
	/// </summary>
	public bool Load()
	{
		if (!PlayerPrefs.HasKey("profileId"))
			return false;
		name = PlayerPrefs.GetString("profileName");
		id = PlayerPrefs.GetString("profileId");
		level = PlayerPrefs.GetInt("profileLevel");
		totalEarnings = PlayerPrefs.GetInt("profileTotalEarnings");
		currentGold = PlayerPrefs.GetInt("profileCurrentGold");
		currentDiamond = PlayerPrefs.GetInt("profileCurrentDiamond");
		totalWon = PlayerPrefs.GetInt("profileTotalWon");
		totalGames = PlayerPrefs.GetInt("profileTotalGames");
		twoPlayerGames = PlayerPrefs.GetInt("profileTwoPlayerGames");
		fourPlayerGames = PlayerPrefs.GetInt("profileFourPlayerGames");
		winRate = PlayerPrefs.GetInt("profileWinRate");
		return true;
	}

	void Save()
	{
		PlayerPrefs.SetString("profileName", name);
		PlayerPrefs.SetString("profileId", id);
		PlayerPrefs.SetInt("profileLevel", level);
		PlayerPrefs.SetInt("profileTotalEarnings", totalEarnings);
		PlayerPrefs.SetInt("profileCurrentGold", currentGold);
		PlayerPrefs.SetInt("profileCurrentDiamond", currentDiamond);
		PlayerPrefs.SetInt("profileTotalWon", totalWon);
		PlayerPrefs.SetInt("profileTotalGames", totalGames);
		PlayerPrefs.SetInt("profileTwoPlayerGames", twoPlayerGames);
		PlayerPrefs.SetInt("profileFourPlayerGames", fourPlayerGames);
		PlayerPrefs.SetInt("profileWinRate", winRate);
	}

	/// <summary>
	/// Makes and keeps a new profile before the first yield, since the scene that starts it is
	/// left at once.
	/// </summary>
	public IEnumerator CreateNewUser(string name)
	{
		this.name = name;
		id = System.Guid.NewGuid().ToString("N");
		level = 1;
		currentGold = startingGold;
		currentDiamond = startingDiamond;
		totalEarnings = totalWon = totalGames = twoPlayerGames = fourPlayerGames = winRate = 0;
		Save();
		yield return null;
	}

	/// <summary>
	/// The guest's way in: the kept profile, or a new one named Guest; "shouldmove" then tells
	/// FacebookScript to move on.
	/// </summary>
	public void GetProfile()
	{
		if (!Load())
			CreateNewUser("Guest").MoveNext();
		PlayerPrefs.SetInt("shouldmove", 1);
	}

	/// <summary>
	/// Gold won, a positive amount, also adds to totalEarnings.
	/// </summary>
	public void AddGold(int amount)
	{
		currentGold += amount;
		if (amount > 0)
			totalEarnings += amount;
		Save();
	}

	public void AddDiamond(int amount)
	{
		currentDiamond += amount;
		Save();
	}

	/// <summary>
	/// isWin is 1 for a win; mode 0 is a two-player game and mode 1 a four-player game.
	/// </summary>
	public void AddGameResult(int isWin, int mode)
	{
		totalGames++;
		if (isWin == 1)
			totalWon++;
		if (mode == 0)
			twoPlayerGames++;
		else if (mode == 1)
			fourPlayerGames++;
		winRate = totalWon * 100 / totalGames;
		Save();
	}
}
