/*
 * Tests that drive the login, main menu and configuration scenes with `Run` scripts and check the
 * static `PlayerProfile.pProfile`, `SettingsManager.settings`, `PlayerPrefs` and the UI text.
 * Login goes either through the guest path or through a Facebook login whose account name is taken
 * from the `FB_USER` environment variable. The menu panels scale in and out over time, so the
 * tests wait before reading their scale or looking them up.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The login screen, the main menu and the profile and settings behind them.</summary>
public class ProfileTests : GameTest
{
    [Fact]
    public void PlayAsGuest_MakesAGuestProfileAndMovesOn_AndTheNextStartLoadsIt()
    {
        Run("call FacebookScript PlayAsGuest", "wait 0.1");

        Assert.Equal("OnlineWelcomeScene", Scene());
        Assert.Equal("Guest", TextOf("Name"));
        Assert.Equal("" + PlayerProfile.startingGold, TextOf("Gold"));
        string id = PlayerProfile.pProfile.id;

        // A fresh profile drops the in-memory state, so the equal id below shows that the guest
        // profile was loaded from storage rather than made again.
        PlayerProfile.pProfile = new PlayerProfile();
        Load("Login");
        Run("call FacebookScript PlayAsGuest", "wait 0.1");

        Assert.Equal("OnlineWelcomeScene", Scene());
        Assert.Equal(id, PlayerProfile.pProfile.id);
    }

    [Fact]
    public void LoginWithFacebook_MakesAProfileUnderTheAccountName()
    {
        Environment.SetEnvironmentVariable("FB_USER", "Ann Lee");
        try
        {
            Run("wait 0.1", "call FacebookScript LoginWithFacebook", "wait 0.2");
        }
        finally
        {
            // The variable is cleared in `finally` so that later tests find no account, even if
            // `Run` throws.
            Environment.SetEnvironmentVariable("FB_USER", null);
        }

        Assert.Equal("OnlineWelcomeScene", Scene());
        Assert.Equal("Ann Lee", TextOf("Name"));
        // The game must run at normal speed again once login completes.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LoginWithFacebook_WithNoAccount_IsCancelledAndUnblocks()
    {
        Run("wait 0.1", "call FacebookScript LoginWithFacebook", "wait 0.2");

        Assert.Equal("Login", Scene());
        Assert.Equal("User Cancelled Login!", TextOf("Feedback"));
        Assert.Null(Find("BlockingPanel"));
        // A false `Load` means no profile was saved.
        Assert.False(PlayerProfile.pProfile.Load());
    }

    [Fact]
    public void MainMenu_ShowsTheProfile_AndItsDetailsPanelTheRest()
    {
        NewProfile("Bo");
        // Gold 1030 is the starting gold plus 50 minus 20. Total earnings count only the 50 that
        // was added.
        PlayerProfile.pProfile.AddGold(50);
        PlayerProfile.pProfile.AddGold(-20);
        // Of the three results, one is a win, one is a two-player game and two are four-player
        // games, so the win rate is 1 / 3, shown as 33%.
        PlayerProfile.pProfile.AddGameResult(1, 0);
        PlayerProfile.pProfile.AddGameResult(0, 1);
        PlayerProfile.pProfile.AddGameResult(0, 1);
        Load("OnlineWelcomeScene");

        Assert.Equal("Bo", TextOf("Name"));
        Assert.Equal("1030", TextOf("Gold"));
        Assert.Equal("" + PlayerProfile.startingDiamond, TextOf("Diamonds"));

        Run("call EventHandler OpenProfileInfo", "wait 0.6");

        // The 0.6 s wait lets the panel finish scaling up to full size.
        Assert.Equal(Vector3.one, Find("ProfileInfo").transform.localScale);
        Assert.Equal("Bo", TextOf("ProfileName"));
        Assert.Equal(PlayerProfile.pProfile.id, TextOf("Id"));
        Assert.Equal("1", TextOf("Level"));
        Assert.Equal("50", TextOf("TotalEarnings"));
        Assert.Equal("1030", TextOf("ProfileGold"));
        Assert.Equal("1 of 3", TextOf("TotalWon"));
        Assert.Equal("1", TextOf("TwoPlayerGames"));
        Assert.Equal("2", TextOf("FourPlayerGames"));
        Assert.Equal("33%", TextOf("WinRate"));
    }

    [Fact]
    public void MainMenuPanel_IsSwitchedOffOnceClosed_AndOpensAgainAtFullSize()
    {
        NewProfile("Bo");
        Load("OnlineWelcomeScene");
        Run("call EventHandler OpenSetting", "wait 0.6", "call EventHandler CloseSettings", "wait 0.6");
        // Once closed, the panel is switched off, so `Find` no longer returns it.
        Assert.Null(Find("Settings"));

        Run("call EventHandler OpenSetting", "wait 0.6");
        Assert.Equal(Vector3.one, Find("Settings").transform.localScale);
    }

    [Fact]
    public void MainMenuPanel_ReopenedWhileClosing_StaysOpen()
    {
        NewProfile("Bo");
        Load("OnlineWelcomeScene");
        // The reopen comes 0.2 s into the closing animation.
        Run("call EventHandler OpenSetting", "wait 0.6", "call EventHandler CloseSettings", "wait 0.2", "call EventHandler OpenSetting", "wait 0.6");

        Assert.Equal(Vector3.one, Find("Settings").transform.localScale);
    }

    [Fact]
    public void SettingsToggles_LoadTheKeptSettingsAndChangeThem_AndTheDiceVibrateOnlyWhenOn()
    {
        // Vibration is turned off before the scene loads, so the toggle shows the stored value.
        SettingsManager.settings.vibrate = false;
        NewProfile("Bo");
        Load("OnlineWelcomeScene");
        Run("call EventHandler OpenSetting");

        Assert.False(Find("VibrationToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.True(Find("SoundToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);

        Run("set SoundToggle false", "call EventHandler UpdateSettings");
        Assert.False(SettingsManager.settings.sound);
        // The default of 1 passed to `GetInt` means a missing key would fail this check, so a 0
        // was really written.
        Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));

        PlayerPrefs.SetInt("playerCount", 2);
        Load("GamePlay");
        // `output` keeps growing across loads, so the check without vibration has to come before
        // vibration is turned on.
        Assert.DoesNotContain("vibrates", output.ToString());

        SettingsManager.settings.vibrate = true;
        Load("GamePlay");
        Assert.Contains("vibrates", output.ToString());
    }

    [Fact]
    public void AddBet_StaysAboveZeroAndBelowTheGold_AndIsStoredForTheMatch()
    {
        NewProfile("Bo");
        Load("1On1GameConfiguration");

        // The second 500 would make 1000, not below the starting gold, and the −500 would make 0,
        // not above zero. Both are refused, so 500 remains.
        Run("call ConfigEventHandler AddBet 500", "call ConfigEventHandler AddBet 500", "call ConfigEventHandler AddBet -500");

        Assert.Equal("500", TextOf("Bet"));
        Assert.Equal(500, PlayerPrefs.GetInt("bet"));
    }

    [Fact]
    public void EnterLeague_OpensThePanelOnlyBelowLevelFour()
    {
        NewProfile("Bo");
        Load("OnlineWelcomeScene");
        Run("call LeagueController EnterLeague", "wait 1.1");
        Assert.Equal(Vector3.one, Find("LeaguePanel").transform.localScale);

        Run("call LeagueController CloseLeaguePanel", "wait 1.1");
        PlayerProfile.pProfile.level = 4;
        Run("call LeagueController EnterLeague", "wait 1.1");
        // At level 4 the panel stays at zero scale.
        Assert.Equal(Vector3.zero, Find("LeaguePanel").transform.localScale);
    }
}
