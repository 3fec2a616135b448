/*
 * Drives the main menu. Panels open by being activated and bounce-scaled to one. They close by
 * scaling to zero, and the Disable callback then deactivates them. The four toggles mirror
 * SettingsManager.settings: LoadSettings copies the settings into the toggles at Start, and the
 * Update methods copy them back. Profile texts are filled from PlayerProfile.pProfile. The
 * navigation methods write PlayerPrefs values before loading the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EventHandler : MonoBehaviour
{

    public float aniTime;
    public GameObject CoinStore;
    public GameObject TicketStore;

    public GameObject friendsPanel;
    public GameObject settings;

    public GameObject exitPanel;

    public GameObject profileInfo;
    public Text nameText;
    public Text profileNameText;
    public Text idText;
    public Text levelText;
    public Text totalEarningsText;
    public Text currentGoldText;
    public Text profileCurrentGoldText;
    public Text currentDiamondText;
    public Text totalWonText;
    public Text twoPlayerGamesText;
    public Text fourPlayerGamesText;
    public Text winRateText;

    /// <summary>
    /// AddTicket writes through this static field, so it must point at a Text before AddTicket
    /// runs.
    /// </summary>
    public static Text ticketCount;

    public Toggle notiToggle;
    public Toggle vibToggle;
    public Toggle chatToggle;
    public Toggle soundToggle;

    /// <summary>
    /// Fills the header with the short profile and sets the toggles from the stored settings.
    /// </summary>
    void Start()
    {
        ShowLessProfile();
        LoadSettings();
    }
    public void LoadSettings()
    {
        soundToggle.isOn = SettingsManager.settings.sound;
        vibToggle.isOn = SettingsManager.settings.vibrate;
        chatToggle.isOn = SettingsManager.settings.chat;
        notiToggle.isOn = SettingsManager.settings.notification;
    }
    public void UpdateSound() {
        SettingsManager.settings.sound = soundToggle.isOn;
    }
    public void UpdateNotification()
    {
        SettingsManager.settings.notification = notiToggle.isOn;
    }
    public void UpdateChat()
    {
        SettingsManager.settings.chat= chatToggle.isOn;
    }
    public void UpdateVibration()
    {
        SettingsManager.settings.vibrate= vibToggle.isOn;
    }
    /// <summary>
    /// Writes all four toggle states back into SettingsManager.settings at once.
    /// </summary>
    public void UpdateSettings() {
        UpdateChat();
        UpdateNotification();
        UpdateVibration();
        UpdateSound();
    }
    /// <summary>
    /// Adds to the "tickets" value, which reads as 0 when the key has never been set. Example: a
    /// stored 2.5 plus 1 saves 3.5 and shows "$3.5".
    /// </summary>
    public static void AddTicket(float amount)
    {
        float tick = PlayerPrefs.GetFloat("tickets");
        tick += amount;
        PlayerPrefs.SetFloat("tickets", tick);
        ticketCount.text = "$" + tick;
    }

    void Animate(GameObject gob, Vector3 scale)
    {
        // The close animation calls this handler's Disable with the panel once done, so panels are
        // only deactivated after shrinking to the target scale.
        iTween.ScaleTo(gob, iTween.Hash("scale", scale, "time", aniTime, "easetype", iTween.EaseType.easeOutBounce, "islocal", true, "oncomplete", "Disable", "oncompleteparams", gob, "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Grows the panel to full size from whatever scale it has, which is zero after an earlier
    /// close; no callback is set, so the panel stays active.
    /// </summary>
    void AnimateWhileEnabeling(GameObject obj)
    {
        iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.one, "time", aniTime, "easetype", iTween.EaseType.easeOutBounce));
    }

    /// <summary>
    /// Target of the close animation's oncomplete.
    /// </summary>
    void Disable(GameObject go)
    {
        go.SetActive(false);
    }

    //Mechanisms !!
    public void Play1On1()
    {
        // Stores a two-player count for the "Modified1On1" scene.
        PlayerPrefs.SetInt("playerCount", 2);
        SceneManager.LoadScene("Modified1On1");
    }

    public void OpenStore(int type)
    {
        if (type == 0)
        {
            CoinStore.SetActive(true);
            AnimateWhileEnabeling(CoinStore);
        }
        else if (type == 1)
        {
            TicketStore.SetActive(true);
            AnimateWhileEnabeling(TicketStore);
        }
    }

    /// <summary>
    /// Records 3 as the previous scene and turns team mode off, except for type 3. LoadScene
    /// finishes on the next frame, so the team flag written after the call is already set when the
    /// scene loads.
    /// </summary>
    public void OpenConfiguration(int type)
    {
        PlayerPrefs.SetInt("previousScene", 3);
        PlayerPrefs.SetInt("isTeamMode", 0);
        if (type == 0)
            SceneManager.LoadScene("GameConfiguration");
        else if (type == 1)
            SceneManager.LoadScene("1On1GameConfiguration");
        else if (type == 2)
            SceneManager.LoadScene("4PlayerGameConfiguration");
        else if (type == 3)
        {
            SceneManager.LoadScene("4PlayerGameConfiguration");
            PlayerPrefs.SetInt("isTeamMode", 1);
            print("Team");
        }
    }

    /// <summary>
    /// Uses the same numbering as OpenStore; any other value does nothing.
    /// </summary>
    public void CloseStore(int type)
    {
        if (type == 0)
            Animate(CoinStore, Vector3.zero);
        else if (type == 1)
            Animate(TicketStore, Vector3.zero);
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
        friendsPanel.SetActive(true);
        AnimateWhileEnabeling(friendsPanel);
    }
    public void ExitGame() {
        Application.Quit();
    }
    public void CloseAddFriends()
    {
        Animate(friendsPanel, Vector3.zero);
    }
    public void ConfirmExit()
    {
        exitPanel.SetActive(true);
        AnimateWhileEnabeling(exitPanel);
    }
    public void CancelExit()
    {
        Animate(exitPanel, Vector3.zero);
    }

    public void ShowLessProfile()
    {
        nameText.text = PlayerProfile.pProfile.name;
        currentGoldText.text = ""+PlayerProfile.pProfile.currentGold;
        currentDiamondText.text = "" + PlayerProfile.pProfile.currentDiamond;
    }

    /// <summary>
    /// The won text reads as "won of total", for example "3 of 5".
    /// </summary>
    public void ShowProfileDetails()
    {
        profileNameText.text = PlayerProfile.pProfile.name;
        idText.text = PlayerProfile.pProfile.id;
        levelText.text = ""+PlayerProfile.pProfile.level;
        totalEarningsText.text = ""+PlayerProfile.pProfile.totalEarnings;
        profileCurrentGoldText.text = ""+PlayerProfile.pProfile.currentGold;
        totalWonText.text = PlayerProfile.pProfile.totalWon + " of " + PlayerProfile.pProfile.totalGames;
        twoPlayerGamesText.text = "" + PlayerProfile.pProfile.twoPlayerGames;
        fourPlayerGamesText.text = "" + PlayerProfile.pProfile.fourPlayerGames;
        winRateText.text = PlayerProfile.pProfile.winRate + "%";
    }

    public void OpenProfileInfo()
    {
        profileInfo.SetActive(true);
        ShowProfileDetails();
        AnimateWhileEnabeling(profileInfo);
    }

    public void CloseProfileInfo()
    {
        Animate(profileInfo, Vector3.zero);
    }

    /// <summary>
    /// Loads the scene at build index 0.
    /// </summary>
    public void GoToRootScene()
    {
        SceneManager.LoadScene(0);
    }
    void Update()
    {

    }
}
