/*
 * Xunit tests that drive the game through the host's commands, one fresh player per test, and
 * check the resulting scene, texts, saved prefs and piece state. Each test either walks in from
 * the login scene as a player would, or sets PlayerPrefs and loads GamePlay directly, then uses
 * Place to set pieces before rolling. Roll fixes the die value with the test panel, so every move
 * and turn change below is deterministic.
 */
using UnityEngine;
using Xunit;

/// <summary>The scenes in the order a player opens them, the configuration, and the offline game.</summary>
public class OfflineGameTests : GameTest
{
    static PieceHandler Piece(string name)
    {
        return Find(name).GetComponent<PieceHandler>();
    }

    static bool DiceLit(string dice)
    {
        // A die counts as lit only when its sprite's green channel is exactly 1; any tint that
        // lowers green reads as unlit.
        return Find(dice).GetComponent<SpriteRenderer>().color.g == 1;
    }

    /// <summary>Puts a piece on its path, out of the yard, as the scripts' own test helpers do.</summary>
    static void Place(string name, int pos)
    {
        PieceHandler ph = Piece(name);
        ph.pos = pos;
        // Setting both flags skips the six needed to leave the yard and the quick-mode lock on the
        // home column; a test that needs the lock clears canGoHome again afterwards.
        ph.isAlive = ph.canGoHome = true;
        // Place sets no tween, so the transform is moved by hand to match pos.
        ph.transform.localPosition = ph.path[pos];
    }

    [Fact]
    public void Scenes_OpenOneFromAnother_AsAPlayerGoes()
    {
        Run("call FacebookScript PlayOffline");
        Assert.Equal("GameConfiguration", Scene());
        Run("call ConfigEventHandler GoBack");
        Assert.Equal("Login", Scene());

        Run("call FacebookScript PlayAsGuest", "wait 0.1");
        Assert.Equal("OnlineWelcomeScene", Scene());
        // Index 3 opens the four-player configuration in its "2 vs 2" form, while index 0 opens
        // the plain GameConfiguration scene.
        Run("call EventHandler OpenConfiguration 3");
        Assert.Equal("4PlayerGameConfiguration", Scene());
        Assert.Equal("2 vs 2", TextOf("GameTypeText"));
        Run("call ConfigEventHandler GoBack", "call EventHandler OpenConfiguration 0");
        Assert.Equal("GameConfiguration", Scene());
        Run("call ConfigEventHandler PlayOffline");
        Assert.Equal("GamePlay", Scene());
        Run("call GameController ExitGame");
        Assert.Equal("OnlineWelcomeScene", Scene());
        Run("call EventHandler GoToRootScene");
        Assert.Equal("Login", Scene());
    }

    [Fact]
    public void Configuration_SetsModeAndPlayerCount_AndTheStoreOpensAgainAfterClosing()
    {
        // Two calls of OnGameModeUpdate are expected to leave mode 2, whose label is "Quick".
        Run("call FacebookScript PlayOffline", "call ConfigEventHandler OnGameModeUpdate", "call ConfigEventHandler OnGameModeUpdate");
        Assert.Equal("Quick", TextOf("ModeText"));
        Assert.Equal(2, PlayerPrefs.GetInt("mode"));

        Run("set 4PlayersToggle true", "call PlayerToggleController UpdateSelection 2");
        Assert.Equal(4, PlayerPrefs.GetInt("playerCount"));
        Assert.NotNull(Find("PlayerSlot4"));

        // Each 0.6 s wait outlasts the store's open or close animation, so the second open shows
        // the store at full scale rather than one still shrinking.
        Run("call ConfigEventHandler OpenStore 0", "wait 0.6", "call ConfigEventHandler CloseStore 0", "wait 0.6");
        Assert.Null(Find("CoinStore"));
        Run("call ConfigEventHandler OpenStore 0", "wait 0.6");
        Assert.Equal(Vector3.one, Find("CoinStore").transform.localScale);
    }

    [Fact]
    public void OfflineGame_ASixBringsAPieceOutAndRollsAgain_AndTwoRollsGiveAChoice()
    {
        Run("call FacebookScript PlayOffline", "call ConfigEventHandler PlayOffline");
        Assert.True(DiceLit("BlueDice"));

        Roll("BlueDice", 6);
        Assert.True(DiceLit("BlueDice"));
        Roll("BlueDice", 3);
        Run("tap BluePiece1", "wait 0.5");
        // The six from the first roll brings the piece out to square 1; the second tap then spends
        // the 3, giving 1 + 3 = 4.
        Assert.Equal(1, Piece("BluePiece1").pos);
        Run("tap BluePiece1", "wait 1");
        Assert.Equal(4, Piece("BluePiece1").pos);
        Assert.Equal(Piece("BluePiece1").path[4], Find("BluePiece1").transform.localPosition);
        Assert.True(DiceLit("GreenDice"));

        Roll("GreenDice", 2);
        Roll("BlueDice", 6);
        Roll("BlueDice", 4);
        Run("tap BluePiece1");
        // With two unused rolls, tapping the piece shows its options panel instead of moving it.
        Assert.Equal(Vector3.one * 0.9375f, Find("BluePiece1Options").transform.localScale);
        // Option 1 is expected to spend the 4, moving the piece from 4 to 8; the 6 left over then
        // brings BluePiece2 out to square 1.
        Run("call BluePiece1 DoTheThing 1", "wait 1");
        Assert.Equal(8, Piece("BluePiece1").pos);
        Run("tap BluePiece2", "wait 0.5");
        Assert.Equal(1, Piece("BluePiece2").pos);
        Assert.True(DiceLit("GreenDice"));

        // A test value with no face on the die is still played: no piece can use it, so the turn passes.
        Roll("GreenDice", 0);
        Assert.True(DiceLit("BlueDice"));
    }

    [Fact]
    public void OfflineGame_ACaptureSendsThePieceToItsYard_AndGivesAnotherTurn()
    {
        // Prefs are set before Load because the scene is built during the frame that Load runs.
        PlayerPrefs.SetInt("playerCount", 2);
        Load("GamePlay");
        Place("BluePiece1", 26);
        Place("GreenPiece1", 3);
        // Square 0 is the yard, so the captured piece must end both at pos 0 and at this position.
        Vector3 yard = Piece("GreenPiece1").path[0];

        Roll("BlueDice", 3);
        Run("tap BluePiece1", "wait 1");

        Assert.Equal(0, Piece("GreenPiece1").pos);
        Assert.Equal(yard, Find("GreenPiece1").transform.localPosition);
        Assert.True(DiceLit("BlueDice"));
        Assert.False(DiceLit("GreenDice"));
    }

    [Fact]
    public void OfflineGame_TheLastPieceHomeShowsTheRanksWithTheTypedNames()
    {
        Run("call FacebookScript PlayOffline", "set PlayerName1 Ann", "set QuickToggle true", "call ModeToggelController UpdateMode 2", "call ConfigEventHandler PlayOffline");
        // 52 plus the roll of 5 gives 57, the end of the path, and Blue's last piece home ends the
        // game.
        Place("BluePiece1", 52);

        Roll("BlueDice", 5);
        Run("tap BluePiece1", "wait 1");

        Assert.NotNull(Find("GameOverPanel"));
        Assert.Equal("Ann", TextOf("Winner1"));
        Assert.Equal("Green", TextOf("Winner2"));
    }

    [Fact]
    public void PieceRules_TheYardNeedsASix_AndQuickModeKeepsTheHomeColumnShutUntilACapture()
    {
        PlayerPrefs.SetInt("playerCount", 2);
        PlayerPrefs.SetInt("mode", 2);
        Load("GamePlay");
        PieceHandler yard = Piece("BluePiece1");
        yard.SetActive(5);
        Assert.False(yard.isActive);
        yard.SetActive(6);
        Assert.True(yard.isActive);

        Place("BluePiece2", 50);
        PieceHandler near = Piece("BluePiece2");
        near.canGoHome = false;
        // With the home column shut, a 3 from square 50 is refused while a 1 is allowed.
        near.SetActive(3);
        Assert.False(near.isActive);
        near.SetActive(1);
        Assert.True(near.isActive);
    }

    /// <summary>Master mode: Blue's pieces 1 and 2 form a joint on this square.</summary>
    static void MasterJoint(int pos)
    {
        PlayerPrefs.SetInt("playerCount", 2);
        PlayerPrefs.SetInt("mode", 1);
        Load("GamePlay");
        Place("BluePiece1", pos);
        Place("BluePiece2", pos);
        // Both pieces already share the square when MakeJoint links them.
        Find("BluePlayer").GetComponent<PlayerController>().MakeJoint(Find("BluePiece1"));
    }

    [Fact]
    public void MasterJoint_MovesHalfTheRollEach_AndHandsTheTurnOnOnce()
    {
        MasterJoint(3);

        Roll("BlueDice", 4);
        Run("tap BluePiece1", "wait 1");

        // A joint splits the roll: 4 gives 2 to each piece, 3 + 2 = 5.
        Assert.Equal(new[] { 5, 5 }, new[] { Piece("BluePiece1").pos, Piece("BluePiece2").pos });
        // playerTurn 1 is Green, so the turn passes once for the joint, not once per piece.
        Assert.Equal(1, Find("GameController").GetComponent<GameContoller>().playerTurn);
        Assert.True(DiceLit("GreenDice"));
        Assert.False(DiceLit("BlueDice"));
    }

    [Fact]
    public void MasterJoint_InTheHomeColumn_CanUseARollThatTakesItHalfwayHome()
    {
        MasterJoint(55);

        Roll("BlueDice", 4);
        Run("tap BluePiece1", "wait 1");

        Assert.True(Piece("BluePiece1").isFinished);
        // Half of 4 is 2, and 55 + 2 = 57 takes both pieces home.
        Assert.True(Piece("BluePiece2").isFinished);
    }
}
