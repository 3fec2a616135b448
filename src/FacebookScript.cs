/*
 * Handles sign-in on the start screen. Awake starts the Facebook SDK. A login leads through
 * AuthCallback to a Graph request whose reply ShowUserInfo stores, before loading or creating the
 * profile and switching to OnlineWelcomeScene. Guest play asks PlayerProfile for a profile, and
 * Update polls the shouldmove flag to make the same switch.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

public class FacebookScript : MonoBehaviour {

    public Text loginResult, buttonText;
    public Text feedback;
    public GameObject comingSoon;
    public GameObject blockingPanel;

    private void Awake()
    {

        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);

        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private void Start()
    {
        // PlayerPrefs outlive the app, so a flag left from an earlier run would otherwise switch
        // scenes on the first frame.
        PlayerPrefs.SetInt("shouldmove", 0);
    }


    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            // Continue with Facebook SDK
            if(FB.IsLoggedIn)
            {
                PlayerProfile.pProfile.Load();
                for (int i=0;i<500;i++)
                {

                }
                PlayerPrefs.SetInt("shouldmove", 0);

            }
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    public void PlayAsGuest()
    {
        feedback.text = "Loading...";
        blockingPanel.SetActive(true);
        PlayerProfile.pProfile.GetProfile();
    }

    private void OnHideUnity(bool isGameShown)
    {
        // The SDK reports when its own UI covers the game. timeScale 0 freezes time-based updates
        // until the game is shown again.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void LoginWithFacebook()
    {

        // The same button logs in or logs out, depending on the current session.
        if (!FB.IsLoggedIn)
        {
            blockingPanel.SetActive(true);
            feedback.text = "Loading...";
            List<string> permissions = new List<string>() { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(permissions, AuthCallback);
        }
        else
        {
            LogOut();
        }


    }

    void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            feedback.text = "SignIn successful. Loading game...";
            buttonText.text = "Logged in ";
            Debug.Log(AccessToken.CurrentAccessToken.UserId);


            // The reply arrives in ShowUserInfo, which reads the name field.
            FB.API("/me?fileds=email,name", HttpMethod.GET, ShowUserInfo);

        }
        else
        {
            feedback.text = "User Cancelled Login!";
            blockingPanel.SetActive(false);
            Debug.Log("User cancelled login");
        }
        // This is checked after the login branch, so an error message replaces either earlier
        // text.
        if(result.Error != null)
        {
            feedback.text = "Something went wrong! Please check you internet connection and try again";
            blockingPanel.SetActive(false);
        }

    }

    void ShowUserInfo(IGraphResult result)
    {
        var dic = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

        if (result.Error == null)
        {
            PlayerPrefs.SetString("playerName", "" + (string)dic["name"]);
            // If Load returns false, a new user is created under the Facebook name.
            if (!PlayerProfile.pProfile.Load())
            {
                StartCoroutine(PlayerProfile.pProfile.CreateNewUser((string)dic["name"]));
            }
            SceneManager.LoadScene("OnlineWelcomeScene");
        }
    }



    void LogOut()
    {
        FB.LogOut();
        buttonText.text = "Login with Facebook";
        loginResult.text = "Login with Facebook";
    }

    public void Open()
    {
        comingSoon.SetActive(true);
    }

    public void Close()
    {
        comingSoon.SetActive(false);
    }

    public void PlayOffline()
    {
        SceneManager.LoadScene("GameConfiguration");
        // The scene change takes effect after this frame, so both values are saved before the new
        // scene's scripts start.
        PlayerPrefs.SetInt("isTeamMode", 0);
        PlayerPrefs.SetInt("previousScene", 0);
    }

    // Update is called once per frame
    void Update () {

        if (PlayerPrefs.GetInt("shouldmove") == 1)
        {
            SceneManager.LoadScene("OnlineWelcomeScene");
        }   
    }
}
