/*
 * Tests that drive the online match scenes through `Run` scripts and then check dice turns, piece
 * positions, profile currencies and UI text. Every seat of the match is played inside this one
 * scene. The helpers look up seat players, dice and cloned pieces by object name. `Place` writes a
 * piece's state and its transform together, so the board matches the state before a roll.
 * `StartMatch` writes the mode, team and seat-count preferences before loading the scene, because
 * the scene reads them as it starts. Each test therefore needs its preferences, loads and
 * placements done before its rolls and taps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The online game: every seat of a match is played on this machine.</summary>
public class OnlineGameTests : GameTest
{
    static PlayerControllerOnline Player(int seat)
    {
        // Seat numbers map onto object names, so seat 0 is `clientPlayer0`, which the full-match
        // test shows is the host seat.
        return Find("clientPlayer" + seat).GetComponent<PlayerControllerOnline>();
    }

    static DiceControllerOnline Dice(string dice)
    {
        return Find(dice).GetComponent<DiceControllerOnline>();
    }

    static PieceHandlerOnline Piece(string name)
    {
        // Pieces are reached through Unity's "(Clone)" suffix on instantiated objects, so `name`
        // is the prefab name, such as `BluePiece1`.
        return Find(name + "(Clone)").GetComponent<PieceHandlerOnline>();
    }

    static int BlueSquaresMoved()
    {
        // A piece still in the yard counts 0. After a 6 brings one piece out to 1 and a 3 moves
        // it, the sum is 4.
        int moved = 0;
        for (int i = 1; i <= 4; i++)
            moved += Piece("BluePiece" + i).pos;
        return moved;
    }

    static void Place(string name, int pos)
    {
        PieceHandlerOnline ph = Piece(name);
        ph.pos = pos;
        // Both flags are set true. The capture test clears `canGoHome` afterwards, so its effect
        // is observed by the capture itself.
        ph.isAlive = ph.canGoHome = true;
        ph.transform.localPosition = ph.path[pos];
    }

    /// <summary>The first device creates the match, each other one joins it.</summary>
    static void StartMatch(int seats, int mode = 0, int team = 0)
    {
        NewProfile("Bo");
        PlayerPrefs.SetInt("mode", mode);
        PlayerPrefs.SetInt("isTeamMode", team);
        PlayerPrefs.SetInt("playerCount", seats);
        // Two seats load the 1-on-1 scene, and any other count loads the four-player scene.
        Load(seats == 2 ? "Modified1On1" : "Modified4Player");
        Run("wait 0.2");
        // The loop runs seats − 1 times, so a four-seat match makes three joins after the host.
        for (int i = 1; i < seats; i++)
            Run("call NetworkManager Start", "wait 0.2");
    }

    [Fact]
    public void TwoDevices_JoinOneMatch_AndBlueRollsFirst()
    {
        NewProfile("Bo");
        Load("OnlineWelcomeScene");
        Run("call EventHandler OpenConfiguration 1", "call ConfigEventHandler Play1On1", "wait 0.2");
        Assert.Equal("Match created! Waiting for other players to join the Match...", TextOf("ProcessingText"));
        // Only the creating seat exists at this point, and seat 1 appears with the second `Start`.
        Assert.Null(Find("clientPlayer1"));

        Run("call NetworkManager Start", "wait 0.2");

        // The joining seat is green, and blue's dice are active first.
        Assert.Equal("greenpiece", Player(1).tag);
        Assert.True(Dice("BlueDice").isDiceActive);
        Assert.False(Dice("GreenDice").isDiceActive);
        Assert.Null(Find("Processing"));
    }

    [Fact]
    public void AFurtherDevice_FindsTheOnlyMatchFull_AndCreatesItsOwn()
    {
        StartMatch(2);
        // This third `Start` meets a match whose two seats are already taken.
        Run("call NetworkManager Start", "wait 0.2");

        // The `Processing` object is taken from the scene roots by name, and its single child
        // holds the status text.
        GameObject processing = SceneManager.GetActiveScene().GetRootGameObjects().First(o => o.name == "Processing");
        Assert.Equal("Match created! Waiting for other players to join the Match...", processing.transform.Cast<Transform>().Single().GetComponent<Text>().text);
        // Its host player is blue too, and in this one scene takes seat 0 again, with that seat's id.
        GameObject seat0 = Find("GameController").GetComponent<GameContollerOnline>().players[0];
        Assert.Equal(0, seat0.GetComponent<PlayerControllerOnline>().messagePanelId);
        Assert.Equal("clientPlayer0", seat0.name);
    }

    [Fact]
    public void MainMenuPlay1On1_OpensATwoSeatMatch_AfterAFourPlayerConfiguration()
    {
        NewProfile("Bo");
        // The stored four-player count must not carry over, because `Play1On1` still yields a
        // two-seat match.
        PlayerPrefs.SetInt("playerCount", 4);
        Load("OnlineWelcomeScene");
        Run("call EventHandler Play1On1", "wait 0.2", "call NetworkManager Start", "wait 0.2");

        Assert.Equal("greenpiece", Player(1).tag);
        Assert.True(Dice("BlueDice").isDiceActive);
    }

    [Fact]
    public void Turns_ASixBringsAPieceOutAndRollsAgain_ThenThePieceMovesAndTheTurnPasses()
    {
        StartMatch(2);

        Roll("BlueDice", 6);
        // A 6 keeps blue's dice active for another roll.
        Assert.True(Dice("BlueDice").isDiceActive);
        Roll("BlueDice", 3);
        // The first tap spends the 6 to bring the piece out to 1. The second tap spends the 3: 1 +
        // 3 = 4.
        Run("tap BluePiece1(Clone)", "wait 1");
        Assert.Equal(1, Piece("BluePiece1").pos);
        Run("tap BluePiece1(Clone)", "wait 1.5");

        Assert.Equal(4, Piece("BluePiece1").pos);
        Assert.Equal(Piece("BluePiece1").path[4], Piece("BluePiece1").transform.localPosition);
        Assert.False(Dice("BlueDice").isDiceActive);
        Assert.True(Dice("GreenDice").isDiceActive);

        // Green has no piece out, so a 2 plays nothing and the turn returns to blue.
        Roll("GreenDice", 2);
        Assert.True(Dice("BlueDice").isDiceActive);
    }

    [Fact]
    public void Capture_InAFourPlayerMatch_SendsThePieceHomeAndOpensTheHomeColumn()
    {
        StartMatch(4, 2);
        // Blue rolls 3 from 26 to 29, and the capture asserted below shows that this lands on
        // green's square at green index 3.
        Place("BluePiece1", 26);
        Piece("BluePiece1").canGoHome = false;
        Place("GreenPiece1", 3);
        // The captured piece must end at index 0 and at its yard position `path[0]`.
        Vector3 yard = Piece("GreenPiece1").path[0];

        Roll("BlueDice", 3);
        Run("tap BluePiece1(Clone)", "wait 1.5");

        Assert.Equal(29, Piece("BluePiece1").pos);
        Assert.Equal(0, Piece("GreenPiece1").pos);
        Assert.Equal(yard, Piece("GreenPiece1").transform.localPosition);
        // The opened home column is read on `BluePiece4`, a piece that `Place` never touched.
        Assert.True(Piece("BluePiece4").canGoHome);
    }

    [Fact]
    public void MasterJoint_TappedOnItsSecondPiece_HandsTheTurnOnOnce()
    {
        StartMatch(2, 1);
        Place("BluePiece1", 3);
        Place("BluePiece2", 3);
        // Both pieces stand on square 3 and are joined under seat 0 before the roll.
        Player(0).MakeJoint(Piece("BluePiece1").gameObject);

        Roll("BlueDice", 4);
        Run("tap BluePiece2(Clone)", "wait 1.5");

        // A roll of 4 takes both joined pieces from 3 to 5, so the pair advanced 2 squares each.
        Assert.Equal(new[] { 5, 5 }, new[] { Piece("BluePiece1").pos, Piece("BluePiece2").pos });
        // If the turn had been handed on twice, it would be back with blue.
        Assert.True(Dice("GreenDice").isDiceActive);
        Assert.False(Dice("BlueDice").isDiceActive);
    }

    [Fact]
    public void Countdowns_ThatRunOut_RollTheDiceAndPlayEachRollLeft()
    {
        StartMatch(2);
        // No tap is made, so the expiring countdown rolls the dice, and `TestDice` fixes the value
        // it gets.
        Run("set TestDice 6", "wait 11");
        Assert.Equal(6, Dice("BlueDice").num);

        // A 6 grants another roll, so the second expiry rolls the 3.
        Run("set TestDice 3", "wait 14");
        Assert.Equal(3, Dice("BlueDice").num);
        // The next expiry plays the 6, bringing a piece out: the squares moved sum to 1.
        Run("wait 11");
        Assert.Equal(1, BlueSquaresMoved());

        // The following expiry plays the 3, giving 1 + 3 = 4, and the turn passes to green.
        Run("wait 11");
        Assert.Equal(4, BlueSquaresMoved());
        Assert.True(Dice("GreenDice").isDiceActive);
    }

    [Fact]
    public void Undo_WithEnoughDiamonds_RerollsAndPays_AndWithoutDoesNothing()
    {
        StartMatch(2);
        // The undo replaces the rolled 6 with a 2 and costs 10 diamonds.
        Run("set TestDice 6", "tap BlueDice", "wait 1.2", "set TestDice 2", "call GameController UndoDice", "wait 2.5");

        Assert.Equal(2, Dice("BlueDice").num);
        Assert.Equal(PlayerProfile.startingDiamond - 10, PlayerProfile.pProfile.currentDiamond);

        PlayerProfile.pProfile.currentDiamond = 5;
        // The `wait 3` lets blue's unplayable 2 hand the turn to green. With 5 diamonds, fewer
        // than the 10 an undo costs, green's 4 stays and no diamonds are taken.
        Run("wait 3", "set TestDice 4", "tap GreenDice", "wait 1.2", "set TestDice 5", "call GameController UndoDice", "wait 2.5");

        Assert.Equal(4, Dice("GreenDice").num);
        Assert.Equal(5, PlayerProfile.pProfile.currentDiamond);
    }

    [Fact]
    public void Chat_ShowsOnTheSendersPanelAndInTheList_ButNotWhenEmpty()
    {
        StartMatch(2);
        Run("call GameController OpenInputPanel", "set InputText hello", "call GameController SendMessage");

        // The message shows on the panel indexed by the sender's `messagePanelId`, not on the
        // panel for its seat number.
        GameObject panel = Find("GameController").GetComponent<GameContollerOnline>().messagePanels[Player(0).messagePanelId];
        Assert.True(panel.activeSelf);
        Assert.Equal("hello", panel.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Equal(1, Find("MessageList").transform.childCount);
        Assert.Null(Find("InputPanel"));

        // An empty input adds nothing to the list and leaves the input panel open.
        Run("call GameController OpenInputPanel", "set InputText", "call GameController SendMessage");
        Assert.Equal(1, Find("MessageList").transform.childCount);
        Assert.NotNull(Find("InputPanel"));
    }

    [Fact]
    public void FinishedMatch_ShowsTheRanks_PaysTheBet_CountsTheGame_AndReturnsToTheLobby()
    {
        // The bet is stored before the scene loads.
        PlayerPrefs.SetInt("bet", 100);
        StartMatch(2, 2);
        // 52 + 5 = 57 finishes the piece, and in mode 2 that ends the match.
        Place("BluePiece1", 52);

        Roll("BlueDice", 5);
        Run("tap BluePiece1(Clone)", "wait 1.5");

        Assert.NotNull(Find("GameOverPanel"));
        Assert.Equal("Blue", TextOf("Winner1"));
        Assert.Equal("Green", TextOf("Winner2"));
        Assert.Equal(PlayerProfile.startingGold + 1800, PlayerProfile.pProfile.currentGold);
        // Both seats are played on this device: Blue's win and Green's loss both count.
        Assert.Equal(1, PlayerProfile.pProfile.totalWon);
        Assert.Equal(2, PlayerProfile.pProfile.twoPlayerGames);

        Run("call GameController ReturnToLobby");
        Assert.Equal("OnlineWelcomeScene", Scene());
    }

    [Theory]
    [InlineData(0, "GreenDice")]
    [InlineData(1, "YellowDice")]
    public void AFinishedPlayersTurn_IsPassedOn_ButInATeamMatchItStillRollsForItsPartner(int team, string next)
    {
        StartMatch(4, 2, team);
        // Seat 1 owns the yellow dice here. On its own, its turn is skipped, so green follows
        // blue. In a team match, yellow's dice still come up so it can play for its partner.
        Player(1).isFinished = true;

        Roll("BlueDice", 2);

        Assert.True(Dice(next).isDiceActive);
    }

    [Fact]
    public void Orientation_InAFourPlayerMatch_TurnsTheBoardPlayersAndProfiles_AndShiftsTheChatPanels()
    {
        StartMatch(4);
        // `show` writes the scene's transforms to `output`, and the rotations below are read from
        // that text.
        Run("show");

        string shown = output.ToString();
        Assert.Contains("Board rotation (0.00, 0.00, 90.00)", shown);
        Assert.Contains("clientPlayer0 rotation (0.00, 0.00, 90.00)", shown);
        Assert.Contains("BlueProfile at (-8.44, -5.27, 0.00) rotation (0.00, 180.00, 90.00)", shown);
        Assert.Contains("RedProfile at (-8.44, 5.27, 0.00) rotation (0.00, 180.00, 270.00)", shown);
        // In four-player orientation, each seat i gets chat panel (i + 3) % 4.
        Assert.Equal(new[] { 3, 0, 1, 2 }, new[] { Player(0).messagePanelId, Player(1).messagePanelId, Player(2).messagePanelId, Player(3).messagePanelId });
    }

    [Fact]
    public void TeamMatch_PairsOppositeSeats_AndEndsWhenBothPartnersAreHome()
    {
        StartMatch(4, 2, 1);
        // Each seat i is partnered with (i + 2) % 4, the opposite seat.
        Assert.Equal(new[] { 2, 3, 0, 1 }, new[] { Player(0).partnerId, Player(1).partnerId, Player(2).partnerId, Player(3).partnerId });

        // Green, at seat 2, has already finished, so blue's finish brings the whole team home: its
        // pair ranks first, with the earlier finisher on top, then the other pair.
        Player(2).isFinished = true;
        Place("BluePiece1", 52);
        Roll("BlueDice", 5);
        Run("tap BluePiece1(Clone)", "wait 1.5");

        Assert.NotNull(Find("GameOverPanel"));
        Assert.Equal(new[] { "Green", "Blue", "Yellow", "Red" }, new[] { TextOf("Winner1"), TextOf("Winner2"), TextOf("Winner3"), TextOf("Winner4") });
    }
}
