/*
 * Drives the game configuration screen: button handlers store the chosen mode, player count, bet
 * and player names in PlayerPrefs, then load a gameplay scene by name. Panels open through
 * AnimateWhileEnabeling, which activates and scales them up, and close through Animate, which
 * shrinks them and lets iTween call Disable to switch them off.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class ConfigEventHandler : MonoBehaviour {
    public float aniTime;
    public GameObject CoinStore, TicketStore, friendsPanel, settings, exitPanel, profileInfo, betButton;
    public int[] prices;
    public Sprite[] tickets;

    public Text modeIndicator, modeText;
    public string[] gameModes;
    public GameObject[] players;

    public Text betText;
    public Text[] playerNames;
    private int betIndex = 0;  


    // Use this for initialization
    void Start () {
        // PlayerPrefs persist between visits, so each scene load starts again from mode 0, two
        // players and no bet.
        PlayerPrefs.SetInt("mode", 0);
        PlayerPrefs.SetInt("playerCount", 2);
        PlayerPrefs.SetInt("bet", 0);
        // GameObject.Find needs an active object named GameType here, or the chained call throws.
        if (PlayerPrefs.GetInt("isTeamMode") == 1)
        {
            GameObject.Find("GameType").GetComponentInChildren<Text>().text = "2 vs 2";
        }
        AnimateWhileEnabeling(GameObject.Find("Config"));
      

    }

    public void Play1On1()
    {
        PlayerPrefs.SetInt("playerCount", 2);
        for (int i = 0; i < 1000; i++)
        {
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene("Modified1On1");
    }


    public void Play4Player()
    {
        PlayerPrefs.SetInt("playerCount", 4);
        for (int i = 0; i < 1000; i++)
        {
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene("Modified4Player");
    }

    public void OnGameModeUpdate()
    {
        // The indicator text holds the current mode and cycles 0 → 1 → 2 → 0, so it must parse as
        // an integer and gameModes needs at least three entries.
        int mode = int.Parse(modeIndicator.text);
        mode = (mode + 1) % 3;
        modeIndicator.text = "" + mode;
        PlayerPrefs.SetInt("mode", mode);
        // Zeroing first makes the label pop, since AnimateWhileEnabeling only tweens toward full
        // size.
        modeText.gameObject.transform.localScale = Vector3.zero;
        modeText.text = gameModes[mode];
        AnimateWhileEnabeling(modeText.gameObject);
    }

    public void OnPlayerCountUpdate(int toggle)
    {
        // Toggle 0, 1, 2 maps to 2, 3, 4 players. Slot 2 shows from three players on and slot 3
        // only at four.
        PlayerPrefs.SetInt("playerCount", toggle + 2);
        if (toggle == 0) {
            Animate(players[2], Vector3.zero);
            Animate(players[3], Vector3.zero);
        }
        if (toggle == 1) {
            AnimateWhileEnabeling(players[2]);
            Animate(players[3], Vector3.zero);

        }
        if (toggle == 2) {
            AnimateWhileEnabeling(players[2]);
            AnimateWhileEnabeling(players[3]);

        }
    }

    public void PlayOffline()
    {
        string playerName = "playerName";
        // Each index is appended to the growing key, so three players are saved under playerName0,
        // playerName01 and playerName012.
        for(int i = 0; i < PlayerPrefs.GetInt("playerCount");i++)
        {
            playerName += i;
            PlayerPrefs.SetString(playerName, playerNames[i].text);
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene("GamePlay");
    }

    public void GoBack()
    {
        // The value is read as a build index. FacebookScript.PlayOffline stores 0 there.
        SceneManager.LoadScene(PlayerPrefs.GetInt("previousScene"));
    }
    /// <summary>
    /// Once shrunk, "Disable" goes to this handler, which switches the target off.
    /// </summary>
    private void Animate(GameObject gob, Vector3 scale) {
        // Disable runs at the end whatever the target scale, so every caller here passes
        // Vector3.zero.
        iTween.ScaleTo(gob, iTween.Hash(
            "scale", scale, "time", aniTime,
            "easetype", iTween.EaseType.easeOutBounce, "islocal", true,
            "oncomplete", "Disable",
            "oncompleteparams", gob,
            "oncompletetarget", gameObject));
    }
    private void AnimateWhileEnabeling(GameObject obj)
    {
        // Panels closed by Animate are inactive, and the tween cannot run until the object is
        // active again.
        obj.SetActive(true);
        iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.one, "time", aniTime, "easetype", iTween.EaseType.easeOutBounce));
    }
    /// <summary>
    /// iTween reaches this only by name through its oncomplete message, so renaming it breaks every
    /// close animation.
    /// </summary>
    private void Disable(GameObject go)
    {
        go.SetActive(false);
    }

    public void OpenStore(int type)
    {
        if (type == 0)
        {
            AnimateWhileEnabeling(CoinStore);
        }
        else if (type == 1)
        {
            AnimateWhileEnabeling(TicketStore);
        }
    }

    public void AddBet(int inc)
    {
        int betValue = int.Parse(betText.text);
        // The new bet must stay above zero and strictly below the player's gold. With 10 shown,
        // inc 5 and 100 gold, the bet becomes 15; with only 15 gold it stays 10.
        if (PlayerProfile.pProfile.currentGold > betValue + inc && betValue  + inc > 0)
        {
            betValue += inc;
            betText.text = "" + betValue;
            PlayerPrefs.SetInt("bet", betValue);
        }
    }

    public void CloseStore(int type)
    {
        if (type == 0)
        {
            Animate(CoinStore, Vector3.zero);
        }
        else if (type == 1)
        {
            Animate(TicketStore, Vector3.zero);
        }
    }
    public void OpenSetting()
    {
        settings.SetActive(true);
        AnimateWhileEnabeling(settings);
    }

    public void CloseSettings()
    {
        Animate(settings, Vector3.zero);

    }

    public void OpenAddFriend()
    {
        AnimateWhileEnabeling(friendsPanel);
    }

    public void CloseAddFriends()
    {
        Animate(friendsPanel, Vector3.zero);
    }

    public void ConfirmExit()
    {
        AnimateWhileEnabeling(exitPanel);
    }

    public void CancelExit()
    {
        Animate(exitPanel, Vector3.zero);
    }

    public void OpenProfileInfo()
    {
        AnimateWhileEnabeling(profileInfo);
    }

    public void CloseProfileInfo()
    {
        Animate(profileInfo, Vector3.zero);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
